/*
 * Method marker with two optional string options, CanExecute and OutputScheduler, both null when
 * the usage leaves them out.
 */
#nullable enable
namespace ReactiveUI.SourceGenerators;

[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveCommandGenerator", "1.1.0.0")]
[global::System.AttributeUsage(global::System.AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
internal sealed class ReactiveCommandAttribute
    : System.Attribute
{
    public string? CanExecute { get; init; }

    public string? OutputScheduler { get; init; }
}
