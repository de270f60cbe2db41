namespace ReactiveUI.SourceGenerators;

/// <summary>
/// Defines inheritance modifiers that can be used to determine how generated members should support inheritance.
/// </summary>
internal enum InheritanceModifier
{
    /// <summary>
    /// The target member is not inherited and cannot be overridden by derived types.
    /// </summary>
    None,

    /// <summary>
    /// The target member provides an implementation that can be overridden.
    /// </summary>
    Virtual,

    /// <summary>
    /// The target member overrides an implementation defined in a base type.
    /// </summary>
    Override,

    /// <summary>
    /// The target member defines a new implementation that will shadow a base implementation.
    /// </summary>
    New
}
