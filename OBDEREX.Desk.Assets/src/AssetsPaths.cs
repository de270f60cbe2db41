using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Assets;

/// <summary>
/// Class containing static members that are fixed paths to various icons and images.
/// </summary>
[ExcludeFromCodeCoverage]
public static class AssetsPaths
{
    /// <summary>
    /// Must stay above Icon: static initializers run in textual order, so Icon would lose this
    /// prefix.
    /// </summary>
    private static string CurrentAssembly { get; } = "avares://OBDEREX.Desk.Assets/Assets/";

    /// <summary>
    /// Gets the path to the OBDEREX Desk icon file.
    /// </summary>
    public static readonly string Icon = CurrentAssembly + "obderexIco.ico";
}
