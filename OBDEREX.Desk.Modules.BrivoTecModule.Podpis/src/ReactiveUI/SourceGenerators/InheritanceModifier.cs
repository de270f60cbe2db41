/*
 * Lists the inheritance keywords a member can carry, with None meaning none.
 */
namespace ReactiveUI.SourceGenerators;

internal enum InheritanceModifier
{
    None,
    Virtual,
    Override,
    New,
}
