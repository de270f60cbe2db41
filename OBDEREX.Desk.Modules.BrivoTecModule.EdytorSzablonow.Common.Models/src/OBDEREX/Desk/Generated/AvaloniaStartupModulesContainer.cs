/*
 * ReturnModules returns a new, empty list of types on every call, so callers always get zero
 * modules.
 */
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated;

[ExcludeFromCodeCoverage()]
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules()
    {
        return new List<Type>();
    }
}
