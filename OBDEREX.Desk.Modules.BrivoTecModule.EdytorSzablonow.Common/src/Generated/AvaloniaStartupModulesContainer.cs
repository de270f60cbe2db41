/*
 * Supplies the startup module types as a list; each call returns a new, empty list.
 */
namespace Obderex.Desk.Generated;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules()
    {
        return [];
    }
}
