using System.CodeDom.Compiler;

namespace ReactiveUI.SourceGenerators;

/// <summary>
/// An attribute created for each field that should generate a bindable derived list.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
#pragma warning disable CS9113 // Parameter is unread.
[GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
#pragma warning restore CS9113 // Parameter is unread.
internal sealed class BindableDerivedListAttribute : Attribute;
