/*
 * Internal enum of inheritance modifiers, with None as the default value 0.
 */
namespace ReactiveUI.SourceGenerators;

enum InheritanceModifier
{
    None,
    Virtual,
    Override,
    New
}
