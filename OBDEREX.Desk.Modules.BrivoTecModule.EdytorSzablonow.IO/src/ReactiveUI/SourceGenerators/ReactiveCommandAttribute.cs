using System;

namespace ReactiveUI.SourceGenerators;

#nullable enable

#pragma warning disable

/// <summary>
/// An [<see cref="T:System.Attribute" />] used to signal that the code generator should produce a
/// ReactiveCommand from the target method. This method will be called whenever the
/// command is executed.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006")]
[global::System.AttributeUsage(global::System.AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
[global::System.CodeDom.Compiler.GeneratedCode("ReactiveUI.SourceGenerators.ReactiveCommandGenerator", "1.1.0.0")]
sealed class ReactiveCommandAttribute : global::System.Attribute
{
    /// <summary>
    /// Gets the name of the member that tells whether the command can execute.
    /// </summary>
    public string? CanExecute
    {
        // Names a member on the same type; null means the command can always execute.
        get;
        init;
    }

    /// <summary>
    /// Gets the name of the member that provides the output scheduler.
    /// </summary>
    public string? OutputScheduler
    {
        // Names a member supplying the scheduler for results; null leaves the default scheduler.
        get;
        init;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReactiveUI.SourceGenerators.ReactiveCommandAttribute" /> class.
    /// </summary>
    public ReactiveCommandAttribute()
    {
    }
}
