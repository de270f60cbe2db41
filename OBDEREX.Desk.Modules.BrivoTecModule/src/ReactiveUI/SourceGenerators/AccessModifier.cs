namespace ReactiveUI.SourceGenerators;

/// <summary>
/// Defines access modifiers that can be used to determine accessibility of members, such as the getter of generated observable properties.
/// </summary>
internal enum AccessModifier
{
    /// <summary>
    /// The target member has public access.
    /// </summary>
    Public,

    /// <summary>
    /// The target member has protected access.
    /// </summary>
    Protected,

    /// <summary>
    /// The target member has internal access.
    /// </summary>
    Internal,

    /// <summary>
    /// The target member has private access.
    /// </summary>
    Private,

    /// <summary>
    /// The target member has internal and protected access.
    /// </summary>
    InternalProtected,

    /// <summary>
    /// The target member has private and protected access.
    /// </summary>
    PrivateProtected,

    /// <summary>
    /// The target member is init-only.
    /// </summary>
    Init
}
