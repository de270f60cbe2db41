namespace ReactiveUI.SourceGenerators
{
    [System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveCommandGenerator", "1.1.0.0")]
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    internal sealed class ReactiveCommandAttribute: System.Attribute
    {
        public ReactiveCommandAttribute()
        {
        }

        public string CanExecute { get; init; }

        public string OutputScheduler { get; init; }
    }
}
