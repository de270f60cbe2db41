/*
 * Declares two same-named marker attributes for classes: a generic form and a non-generic form
 * taking a viewModelType string.
 */
#pragma warning disable
#nullable enable
namespace ReactiveUI.SourceGenerators
{
    /// <summary>
    /// Generic form, allowed once per class and not inherited by derived classes.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class IViewForAttribute<T> : global::System.Attribute
    {
    }

    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class IViewForAttribute : global::System.Attribute
    {
        /// <summary>
        /// No field keeps the argument, so an attribute instance exposes nothing of it at run time.
        /// </summary>
        public IViewForAttribute(string viewModelType)
        {
        }
    }
}
#pragma warning restore
