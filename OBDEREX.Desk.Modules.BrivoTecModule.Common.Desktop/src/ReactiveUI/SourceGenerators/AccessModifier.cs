using System.Diagnostics.CodeAnalysis;

#pragma warning disable SA1600 // Elements should be documented

namespace ReactiveUI.SourceGenerators;

/// <summary>
/// AccessModifier enum.
/// </summary>
[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:Fields should be private", Justification = "An attribute of an enum")]
internal enum AccessModifier
{
    /// <summary>
    /// Public
    /// </summary>
    Public,

    /// <summary>
    /// Protected
    /// </summary>
    Protected,

    /// <summary>
    /// Internal
    /// </summary>
    Internal,

    /// <summary>
    /// Private
    /// </summary>
    Private,

    /// <summary>
    /// Internal or Protected
    /// </summary>
    InternalProtected,

    /// <summary>
    /// Private or Protected
    /// </summary>
    PrivateProtected,

    /// <summary>
    /// Init
    /// </summary>
    Init,
}
