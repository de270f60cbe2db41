/*
 * Enumerates member access levels plus Init; Public is zero.
 */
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
