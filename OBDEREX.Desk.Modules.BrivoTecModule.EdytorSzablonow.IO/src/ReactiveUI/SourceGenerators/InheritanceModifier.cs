/*
 * Enumerates inheritance modifiers; None, value zero, is the default.
 */
namespace ReactiveUI.SourceGenerators;

internal enum InheritanceModifier
{
    None,
    Virtual,
    Override,
    New,
}
