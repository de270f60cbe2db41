using System;

namespace ReactiveUI.SourceGenerators;

#nullable enable

#pragma warning disable

/// <summary>
/// A [<see cref="T:System.Attribute" />] that indicates that the annotated field will trigger
/// generation of a fully-featured observable list implementation that wraps the provided list.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006")]
[global::System.AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
sealed class BindableDerivedListAttribute : global::System.Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReactiveUI.SourceGenerators.BindableDerivedListAttribute" /> class.
    /// </summary>
    public BindableDerivedListAttribute()
    {
    }
}
