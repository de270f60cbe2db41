using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Core.Containers;

/// <summary>
/// Modules for init startup services
/// </summary>
[ExcludeFromCodeCoverage(Justification = "StartupModuleContainer")]
public static class StartupModuleContainer
{
    /// <summary>
    /// Types of the modules to initialise at startup; starts empty.
    /// </summary>
    public static List<Type> Modules { get; set; } = new();
}
