/*
 * Returns a new list on each call, holding one startup module type: this assembly's
 * AvaloniaStartupModule.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated;

[ExcludeFromCodeCoverage]
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules() => new() { typeof(OBDEREX.Desk.Models.AvaloniaStartupModule) };
}
