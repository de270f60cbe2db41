/*
 * Marks a method, field or property, with an optional PropertyName and a UseProtected flag that
 * can be set only in initializers. ReadOnly stays true unless the usage sets it to false.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ObservableAsPropertyGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Field | global::System.AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
internal sealed class ObservableAsPropertyAttribute
    : System.Attribute
{
    public string? PropertyName { get; init; }

    public bool UseProtected { get; init; }

    public bool ReadOnly { get; init; } = true;
}
