/*
 * Returns a new, empty list of module types on every call, so each caller gets its own separate
 * list.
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
        List<Type> modules = [
        ];
        return modules;
    }
}
