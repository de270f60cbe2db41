#pragma warning disable
#nullable enable
namespace ReactiveUI.SourceGenerators
{
    /// <summary>
    /// Values are read by the generator by name; reordering or renaming members changes what
    /// existing attribute usages mean.
    /// </summary>
    internal enum AccessModifier
    {
        Public,
        Protected,
        Internal,
        Private,
        InternalProtected,
        PrivateProtected,
        Init
    }

    /// <summary>
    /// None is the default value, so an attribute that omits Inheritance gets no modifier.
    /// </summary>
    internal enum InheritanceModifier
    {
        None,
        Virtual,
        Override,
        New
    }

    /// <summary>
    /// SetModifier defaults to Public, so omitting it yields a public setter.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    internal sealed class ReactiveAttribute : global::System.Attribute
    {
        /// <summary>
        /// Gets whether the 'set' method of the generated property.
        /// </summary>
        public AccessModifier SetModifier { get; init; } = AccessModifier.Public;

        /// <summary>
        /// Gets the inheritance modifier for the generated property.
        /// </summary>
        public InheritanceModifier Inheritance { get; init; }

        /// <summary>
        /// Gets whether to set the 'required' modifier for the generated property.
        /// </summary>
        public bool UseRequired { get; init; }
    }
}
#pragma warning restore
