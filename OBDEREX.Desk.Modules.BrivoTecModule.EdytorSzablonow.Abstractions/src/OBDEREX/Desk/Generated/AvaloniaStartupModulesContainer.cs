/*
 * ReturnModules hands callers a new, empty list of startup module types on every call.
 */
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated;

[ExcludeFromCodeCoverage]
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules()
    {
        return [];
    }
}
