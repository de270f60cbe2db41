namespace ReactiveUI.SourceGenerators;

/// <summary>
/// The access modifier of a generated property setter.
/// </summary>
internal enum AccessModifier
{
    /// <summary>
    /// Numeric values are fixed explicitly so reordering members does not change them.
    /// </summary>
    Public = 0,
    Protected = 1,
    Internal = 2,
    Private = 3,
    InternalProtected = 4,
    PrivateProtected = 5,
    Init = 6,
}
