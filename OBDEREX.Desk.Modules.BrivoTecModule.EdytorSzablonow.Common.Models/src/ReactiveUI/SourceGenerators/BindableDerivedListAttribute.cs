/*
 * Marker attribute allowed once per field and not inherited; it carries no data and its
 * constructor does nothing.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
internal sealed class BindableDerivedListAttribute
    : System.Attribute
{
    public BindableDerivedListAttribute()
    {
    }
}
