using System;

namespace ReactiveUI.SourceGenerators
{
    [System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class ReactiveAttribute: System.Attribute
    {
        public ReactiveAttribute()
        {
        }

        public AccessModifier SetModifier {get;  init; }

        public InheritanceModifier Inheritance {get;  init; }

        public bool UseRequired {get;  init; }
    }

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

    internal enum InheritanceModifier
    {
        None,
        Virtual,
        Override,
        New,
    }
}
