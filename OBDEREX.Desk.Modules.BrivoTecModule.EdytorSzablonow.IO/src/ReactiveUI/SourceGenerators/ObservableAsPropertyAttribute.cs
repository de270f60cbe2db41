using System;

namespace ReactiveUI.SourceGenerators;

#nullable enable

#pragma warning disable

/// <summary>
/// An [<see cref="T:System.Attribute" />] used to signal that the code generator should produce an ObservableAsProperty
/// implementation where the source for the parent is specified by the observable-returning method that this attribute is
/// annotating.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006")]
[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ObservableAsPropertyGenerator", "1.1.0.0")]
sealed class ObservableAsPropertyAttribute : global::System.Attribute
{
    /// <summary>
    /// Gets the name that should be used for the property that is created.
    /// </summary>
    public string? PropertyName
    {
        // Null leaves the generated property name to the generator's own naming.
        get;
        init;
    }

    /// <summary>
    /// Gets a value indicating whether the generated property should be read-only.
    /// </summary>
    public bool ReadOnly
    {
        // Defaults to true, so a generated property is read-only unless the attribute sets
        // ReadOnly = false.
        get;
        init;
    } = true;

    /// <summary>
    /// Gets a value indicating whether the generated property should be protected.
    /// </summary>
    public bool UseProtected
    {
        get;
        init;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReactiveUI.SourceGenerators.ObservableAsPropertyAttribute" /> class.
    /// </summary>
    public ObservableAsPropertyAttribute()
    {
    }
}
