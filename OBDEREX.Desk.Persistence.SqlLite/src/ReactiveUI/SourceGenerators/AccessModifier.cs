namespace ReactiveUI.SourceGenerators;

/// <summary>
/// Access modifiers that can be applied to a generated member.
/// </summary>
internal enum AccessModifier
{
    /// <summary>
    /// Values are explicit so the numeric mapping stays fixed if members are reordered.
    /// </summary>
    Public = 0,
    Protected = 1,
    Internal = 2,
    Private = 3,
    InternalProtected = 4,
    PrivateProtected = 5,
    Init = 6,
}
