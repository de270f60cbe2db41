namespace ReactiveUI.SourceGenerators
{
    [System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ObservableAsPropertyGenerator", "1.1.0.0")]
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class ObservableAsPropertyAttribute: System.Attribute
    {
        public bool ReadOnly { get; init; } = true;

        public string PropertyName { get; init; }

        public bool UseProtected { get; init; }
    }
}
