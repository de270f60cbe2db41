namespace ReactiveUI.SourceGenerators;

/// <summary>
/// All possible inheritance modifiers for an ObservableProperty.
/// </summary>
internal enum InheritanceModifier
{
    /// <summary>
    /// None means no modifier is emitted.
    /// </summary>
    None,
    Virtual,
    Override,
    New
}
