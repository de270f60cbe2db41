using System.CodeDom.Compiler;

namespace ReactiveUI.SourceGenerators;

/// <summary>
/// Marker attribute to automatically generate / wire stuff for a view.
/// </summary>
/// <typeparam name="T">The view model type.</typeparam>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
#pragma warning disable CS9113 // Parameter is unread.
[GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
#pragma warning restore CS9113 // Parameter is unread.
internal sealed class IViewForAttribute<T> : Attribute;
