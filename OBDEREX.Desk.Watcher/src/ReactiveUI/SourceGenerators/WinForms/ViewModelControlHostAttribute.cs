/*
 * Declares a class-only marker attribute whose constructor takes a baseType string; it is not
 * inherited.
 */
#pragma warning disable
#nullable enable
namespace ReactiveUI.SourceGenerators.WinForms
{
    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ViewModelControlHostGenerator", "1.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class ViewModelControlHostAttribute : global::System.Attribute
    {
        /// <summary>
        /// The baseType argument is not stored, so the instance carries no data.
        /// </summary>
        public ViewModelControlHostAttribute(string baseType)
        {
        }
    }
}
#pragma warning restore
