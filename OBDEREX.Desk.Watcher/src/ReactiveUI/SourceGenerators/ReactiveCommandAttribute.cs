#pragma warning disable
#nullable enable
namespace ReactiveUI.SourceGenerators
{
    /// <summary>
    /// Both expressions are strings, so a typo is not caught by the compiler here.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveCommandGenerator", "1.1.0.0")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    internal sealed class ReactiveCommandAttribute : global::System.Attribute
    {
        /// <summary>
        /// Gets a expression to determine if we can invoke the command.
        /// </summary>
        public string? CanExecute { get; init; } = null;

        /// <summary>
        /// Gets a expression for the output result schedule.
        /// </summary>
        public string? OutputScheduler { get; init; } = null;
    }
}
#pragma warning restore
