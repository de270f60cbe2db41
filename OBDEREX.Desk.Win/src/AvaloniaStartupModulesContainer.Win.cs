/*
 * Returns a new list with AvaloniaStartupModuleWin as the only Windows startup module type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Win;

[ExcludeFromCodeCoverage]
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules()
    {
        return
        [
            typeof(AvaloniaStartupModuleWin),
        ];
    }
}
