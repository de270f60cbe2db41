/*
 * Two internal enums: C# access modifiers, including combined forms and Init, and inheritance
 * modifiers, starting with None.
 */
namespace ReactiveUI.SourceGenerators
{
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
}
