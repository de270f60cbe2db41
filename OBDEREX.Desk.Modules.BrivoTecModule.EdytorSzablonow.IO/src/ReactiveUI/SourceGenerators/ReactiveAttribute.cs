using System;

namespace ReactiveUI.SourceGenerators;

#nullable enable

#pragma warning disable

/// <summary>
/// A [<see cref="T:System.Attribute" />] that indicates that the annotated field will trigger generation
/// of a notifying property that gets/sets the field.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006")]
[global::System.AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
sealed class ReactiveAttribute : global::System.Attribute
{
    /// <summary>
    /// Gets the access modifier that should be used for the property's set accessor.
    /// </summary>
    public AccessModifier SetModifier
    {
        // Applies only to the set accessor; the getter keeps the property's own access.
        get;
        init;
    }

    /// <summary>
    /// Gets the inheritance modifier that should be used for the property.
    /// </summary>
    public InheritanceModifier Inheritance
    {
        get;
        init;
    }

    /// <summary>
    /// Gets a value indicating whether the generated property should be marked as required.
    /// </summary>
    public bool UseRequired
    {
        // When true the generated property carries the required modifier, so initializers must set
        // it.
        get;
        init;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReactiveUI.SourceGenerators.ReactiveAttribute" /> class.
    /// </summary>
    public ReactiveAttribute()
    {
    }
}
