/*
 * Inheritance choices that ReactiveAttribute takes through its Inheritance property.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

internal enum InheritanceModifier
{
    None,
    Virtual,
    Override,
    New,
}
