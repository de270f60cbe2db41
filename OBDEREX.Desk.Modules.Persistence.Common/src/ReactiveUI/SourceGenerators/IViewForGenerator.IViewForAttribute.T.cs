namespace ReactiveUI.SourceGenerators
{
    [System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.IViewForGenerator", "1.1.0.0")]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class IViewForAttribute<T>: System.Attribute
    {
        public IViewForAttribute()
        {
        }
    }
}
