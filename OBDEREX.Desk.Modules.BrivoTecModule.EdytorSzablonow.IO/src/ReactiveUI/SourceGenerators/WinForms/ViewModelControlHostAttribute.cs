using System;

namespace ReactiveUI.SourceGenerators.WinForms;

#nullable enable

#pragma warning disable

/// <summary>
/// An [<see cref="T:System.Attribute" />] used to signal that the code generator should produce a
/// view model control host for the annotated class.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ViewModelControlHostGenerator", "1.1.0.0")]
sealed class ViewModelControlHostAttribute : global::System.Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReactiveUI.SourceGenerators.WinForms.ViewModelControlHostAttribute" /> class.
    /// </summary>
    /// <param name="baseType">The base type that should be used for the generated control.</param>
    public ViewModelControlHostAttribute(string baseType)
    {
    }
}
