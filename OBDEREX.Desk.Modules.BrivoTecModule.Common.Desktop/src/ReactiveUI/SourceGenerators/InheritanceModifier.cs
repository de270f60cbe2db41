using System.Diagnostics.CodeAnalysis;

#pragma warning disable SA1600 // Elements should be documented

namespace ReactiveUI.SourceGenerators;

/// <summary>
/// InheritanceModifier enum.
/// </summary>
[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:Fields should be private", Justification = "An attribute of an enum")]
internal enum InheritanceModifier
{
    /// <summary>
    /// None
    /// </summary>
    None,

    /// <summary>
    /// Virtual
    /// </summary>
    Virtual,

    /// <summary>
    /// Override
    /// </summary>
    Override,

    /// <summary>
    /// New
    /// </summary>
    New,
}
