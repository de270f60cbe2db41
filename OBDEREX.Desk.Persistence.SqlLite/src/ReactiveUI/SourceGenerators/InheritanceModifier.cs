namespace ReactiveUI.SourceGenerators;

/// <summary>
/// Inheritance modifiers that can be applied to a generated member.
/// </summary>
internal enum InheritanceModifier
{
    /// <summary>
    /// None is zero, so a default value means no inheritance modifier.
    /// </summary>
    None = 0,
    Virtual = 1,
    Override = 2,
    New = 3,
}
