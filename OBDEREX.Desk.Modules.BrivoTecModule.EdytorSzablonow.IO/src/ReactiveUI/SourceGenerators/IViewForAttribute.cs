using System;

namespace ReactiveUI.SourceGenerators;

#nullable enable

#pragma warning disable

/// <summary>
/// A [<see cref="T:System.Attribute" />] used to signal that the code generator should produce an implementation of <see cref="T:ReactiveUI.IViewFor`1" />
/// for the given view model type.
/// </summary>
/// <typeparam name="T">The type of view model.</typeparam>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
sealed class IViewForAttribute<T> : global::System.Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReactiveUI.SourceGenerators.IViewForAttribute`1" /> class.
    /// </summary>
    public IViewForAttribute()
    {
    }
}

/// <summary>
/// A [<see cref="T:System.Attribute" />] used to signal that the code generator should produce an implementation of <see cref="T:ReactiveUI.IViewFor`1" />
/// for a specific view model type.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006")]
[global::System.AttributeUsage(global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
sealed class IViewForAttribute : global::System.Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReactiveUI.SourceGenerators.IViewForAttribute" /> class.
    /// </summary>
    /// <param name="viewModelType">The type of the view model that the attribute should be assigned to.</param>
    public IViewForAttribute(string viewModelType)
    {
    }
}
