using System.CodeDom.Compiler;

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

[GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
internal sealed class ReactiveAttribute : global::System.Attribute
{
    public ReactiveAttribute() {}

    public AccessModifier SetModifier { get; init; }

    public InheritanceModifier Inheritance { get; init; }

    public bool UseRequired { get; init; }
}

[GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
internal sealed class BindableDerivedListAttribute : global::System.Attribute
{
    public BindableDerivedListAttribute(){}
}
