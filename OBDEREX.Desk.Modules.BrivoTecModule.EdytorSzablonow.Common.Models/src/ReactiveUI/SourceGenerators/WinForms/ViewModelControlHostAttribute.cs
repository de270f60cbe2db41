/*
 * Class-level marker whose constructor takes a base type name and stores nothing, so the string is
 * readable only from attribute metadata.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators.WinForms;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ViewModelControlHostGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class ViewModelControlHostAttribute
    : System.Attribute
{
    public ViewModelControlHostAttribute(string baseType)
    {
    }
}
