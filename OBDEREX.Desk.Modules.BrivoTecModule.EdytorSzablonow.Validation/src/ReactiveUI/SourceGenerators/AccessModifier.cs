/*
 * Lists access modifiers as enum values, including the combined forms and Init.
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
