namespace ReactiveUI.SourceGenerators.WinForms
{
    [System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ViewModelControlHostGenerator", "1.1.0.0")]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ViewModelControlHostAttribute: System.Attribute
    {
        public ViewModelControlHostAttribute(string baseType)
        {
        }
    }
}
