/*
 * Class-level marker that takes a base type name; the constructor keeps nothing, so baseType
 * exists only in attribute metadata.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators.WinForms;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.RoutedControlHostGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class RoutedControlHostAttribute
    : System.Attribute
{
    public RoutedControlHostAttribute(string baseType)
    {
    }
}
