using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated;

/// <summary>
/// A module to locate all Avalonia StartupModules types used within an Avalonia Application.
/// </summary>
[ExcludeFromCodeCoverage]
public static class AvaloniaStartupModulesContainer
{
    /// <summary>
    /// Returns all the modules within the application.
    /// </summary>
    /// <returns>
    /// A list of startup modules.
    /// </returns>
    public static List<Type> ReturnModules()
    {
        // Always returns a new, empty list, so callers get no startup modules from here.
        return new();

    }
}
