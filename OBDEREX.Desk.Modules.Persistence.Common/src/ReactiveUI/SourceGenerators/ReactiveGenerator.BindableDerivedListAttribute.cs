namespace ReactiveUI.SourceGenerators
{
    [System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveGenerator", "2.1.0.0")]
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class BindableDerivedListAttribute: System.Attribute
    {
        public BindableDerivedListAttribute()
        {
        }
    }
}
