/*
 * Declares a member-less marker attribute for fields, allowed once per field and not inherited.
 */
#pragma warning disable
#nullable enable
namespace ReactiveUI.SourceGenerators
{
    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    internal sealed class BindableDerivedListAttribute : global::System.Attribute
    {
    }
}
#pragma warning restore
