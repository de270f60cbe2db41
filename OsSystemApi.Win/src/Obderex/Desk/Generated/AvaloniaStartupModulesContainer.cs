/*
 * Returns a startup module type list that is always empty, creating a new list on every call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated;

[ExcludeFromCodeCoverage]
// ReSharper disable once UnusedType.Global
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules()
    {
        return new List<Type>();
    }
}
