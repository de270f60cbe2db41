/*
 * Class-level marker whose constructor discards viewModelType, so that string survives only in the
 * attribute's metadata, not in any field.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class IViewForAttribute
    : System.Attribute
{
    public IViewForAttribute(string viewModelType)
    {
    }
}
