/*
 * Internal enums naming C# access modifiers, including init, and inheritance modifiers.
 */
using Microsoft.CodeAnalysis;
using ReactiveUI.SourceGenerators.Extensions;

namespace ReactiveUI.SourceGenerators;

internal enum AccessModifier
{
    Public,
    Protected,
    Internal,
    Private,
    InternalProtected,
    PrivateProtected,
    Init
}

internal enum InheritanceModifier
{
    None,
    Virtual,
    Override,
    New
}
