#pragma warning disable
#nullable enable
namespace ReactiveUI.SourceGenerators
{
    /// <summary>
    /// Marker for a generator; the init-only properties are read from the attribute usage, not at
    /// run time.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ObservableAsPropertyGenerator", "1.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    internal sealed class ObservableAsPropertyAttribute : global::System.Attribute
    {
        /// <summary>
        /// Gets whether to specify the name of the property that will be created.
        /// </summary>
        /// <remarks>
        /// If not specified, the property name will follow the 'Property' + '&lt;source property&gt;' pattern.
        /// </remarks>
        public string? PropertyName { get; init; }

        /// <summary>
        /// Gets whether the generated property will be marked as protected.
        /// </summary>
        public bool UseProtected { get; init; }

        /// <summary>
        /// Gets whether the generated property will be read-only.
        /// </summary>
        public bool ReadOnly { get; init; } = true;
    }
}
#pragma warning restore
