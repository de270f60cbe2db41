using System.CodeDom.Compiler;

namespace ReactiveUI.SourceGenerators.WinForms;

[GeneratedCode("ReactiveUI.SourceGenerators.RoutedControlHostGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class RoutedControlHostAttribute : global::System.Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RoutedControlHostAttribute"/> class.
    /// Defines the options for using attributes on classes.
    /// </summary>
    /// <param name="baseType">Type used to setup the base class.</param>
    public RoutedControlHostAttribute(string baseType)
    {
    }
}

[GeneratedCode("ReactiveUI.SourceGenerators.ViewModelControlHostGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class ViewModelControlHostAttribute : global::System.Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ViewModelControlHostAttribute"/> class.
    /// Defines the options for using attributes on classes.
    /// </summary>
    /// <param name="baseType">Type used to setup the base class.</param>
    public ViewModelControlHostAttribute(string baseType)
    {
    }
}
