using System.CodeDom.Compiler;

namespace ReactiveUI.SourceGenerators;

/// <summary>
/// An attribute that can be used to create
/// properties based on an observable or task expression.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
#pragma warning disable CS9113 // Parameter is unread.
[GeneratedCode("ReactiveUI.SourceGenerators.ObservableAsPropertyGenerator", "1.1.0.0")]
#pragma warning restore CS9113 // Parameter is unread.
internal sealed class ObservableAsPropertyAttribute : Attribute
{
    /// <summary>
    /// Gets or sets the name of the property created.
    /// </summary>
    public string? PropertyName { get; init; }

    /// <summary>
    /// Gets or sets a value indicating whether to use protected modifier.
    /// When False, the public modifier is used. Default to False.
    /// </summary>
    public bool UseProtected { get; init; }

    /// <summary>
    /// Gets or sets a value indicating whether or not a readonly property should be generated.
    /// If False, a regular property will be generated.
    /// </summary>
    public bool ReadOnly { get; init; } = true;
}
