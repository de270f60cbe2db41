/*
 * Internal enum of member access modifiers, with Init listed among them.
 */
namespace ReactiveUI.SourceGenerators;

enum AccessModifier
{
    Public,
    Protected,
    Internal,
    Private,
    InternalProtected,
    PrivateProtected,
    Init
}
