using System.CodeDom.Compiler;

namespace ReactiveUI.SourceGenerators.WinForms;

/// <summary>
/// Marker attribute to generate a view model control host.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
#pragma warning disable CS9113 // Parameter is unread.
[GeneratedCode("ReactiveUI.SourceGenerators.ViewModelControlHostGenerator", "1.1.0.0")]
#pragma warning restore CS9113 // Parameter is unread.
internal sealed class ViewModelControlHostAttribute(string baseType) : Attribute;
