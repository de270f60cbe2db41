/*
 * Class-level marker that carries the type argument T but no fields; it is allowed once per class
 * and is not inherited.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class IViewForAttribute<T>
    : System.Attribute
{
    public IViewForAttribute()
    {
    }
}
