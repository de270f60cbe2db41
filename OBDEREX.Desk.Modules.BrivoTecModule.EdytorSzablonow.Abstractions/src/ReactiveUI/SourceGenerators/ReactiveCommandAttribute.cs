using System.CodeDom.Compiler;

namespace ReactiveUI.SourceGenerators;

/// <summary>
/// An attribute that can be used to create a ReactiveCommand.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
#pragma warning disable CS9113 // Parameter is unread.
[GeneratedCode("ReactiveUI.SourceGenerators.ReactiveCommandGenerator", "1.1.0.0")]
#pragma warning restore CS9113 // Parameter is unread.
internal sealed class ReactiveCommandAttribute : Attribute
{
    /// <summary>
    /// Gets or sets the 'can execute' expression of the command. Returns true by default.
    /// </summary>
    public string? CanExecute { get; init; }

    /// <summary>
    /// Gets or sets the output scheduler, which defaults to 'RxApp.MainThreadScheduler'.
    /// </summary>
    public string? OutputScheduler { get; init; }
}
