/*
 * Declares a class-only marker attribute whose constructor takes a baseType string; it is allowed
 * once per class.
 */
#pragma warning disable
#nullable enable
namespace ReactiveUI.SourceGenerators.WinForms
{
    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.RoutedControlHostGenerator", "1.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class RoutedControlHostAttribute : global::System.Attribute
    {
        /// <summary>
        /// The baseType argument is not stored, so the instance carries no data.
        /// </summary>
        public RoutedControlHostAttribute(string baseType)
        {
        }
    }
}
#pragma warning restore
