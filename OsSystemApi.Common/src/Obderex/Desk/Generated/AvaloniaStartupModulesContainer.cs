/*
 * Holds a static method that returns a new, empty list of module types on each call.
 */
using System;
using System.Collections.Generic;

namespace Obderex.Desk.Generated
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        public static List<Type> ReturnModules() => [];
    }
}
