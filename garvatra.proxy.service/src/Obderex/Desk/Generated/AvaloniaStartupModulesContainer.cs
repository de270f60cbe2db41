/*
 * Supplies the list of startup module types, which is always empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated;

[ExcludeFromCodeCoverage]
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules()
    {
        // Each call builds a new list, so one caller's additions never reach another.
        return new List<Type>();
    }
}
