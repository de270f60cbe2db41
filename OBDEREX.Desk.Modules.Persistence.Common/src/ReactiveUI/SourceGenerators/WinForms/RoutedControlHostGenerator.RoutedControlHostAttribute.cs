namespace ReactiveUI.SourceGenerators.WinForms
{
    [System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.RoutedControlHostGenerator", "1.1.0.0")]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class RoutedControlHostAttribute: System.Attribute
    {
        public RoutedControlHostAttribute(string baseType)
        {
        }
    }
}
