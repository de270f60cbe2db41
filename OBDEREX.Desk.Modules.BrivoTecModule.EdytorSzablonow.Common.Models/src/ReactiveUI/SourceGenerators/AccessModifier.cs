/*
 * Accessor visibilities that ReactiveAttribute can ask for through its SetModifier property.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

internal enum AccessModifier
{
    Public,
    Protected,
    Internal,
    Private,
    InternalProtected,
    PrivateProtected,
    Init,
}
