namespace ReactiveUI.SourceGenerators;

/// <summary>
/// All possible access modifiers for an ObservableProperty.
/// </summary>
internal enum AccessModifier
{
    Public,
    Protected,
    Internal,
    Private,
    InternalProtected,
    PrivateProtected,
    /// <summary>
    /// Init is listed alongside the access modifiers, but it is an accessor kind.
    /// </summary>
    Init
}
