/*
 * Field marker whose options can be set only in initializers; unset options fall to the first enum
 * members, Public and None, and UseRequired stays false.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
internal sealed class ReactiveAttribute
    : System.Attribute
{
    public AccessModifier SetModifier { get; init; }

    public InheritanceModifier Inheritance { get; init; }

    public bool UseRequired { get; init; }    
}
