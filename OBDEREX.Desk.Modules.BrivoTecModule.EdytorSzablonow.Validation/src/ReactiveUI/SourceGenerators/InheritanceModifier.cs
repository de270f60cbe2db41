/*
 * Lists the inheritance modifiers a member may carry, with None meaning no modifier.
 */
namespace ReactiveUI.SourceGenerators;

internal enum InheritanceModifier
{
    None,
    Virtual,
    Override,
    New,
}
