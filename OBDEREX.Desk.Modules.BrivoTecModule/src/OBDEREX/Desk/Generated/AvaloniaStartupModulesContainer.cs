/*
 * Returns the startup module types to load; the list holds only AvaloniaStartupModule and is built
 * anew on each call.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using OBDEREX.Desk.Modules.BrivoTecModule;

namespace Obderex.Desk.Generated
{
    [ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        public static List<Type> ReturnModules()
        {
            return new List<Type>
            {
                typeof(AvaloniaStartupModule)
            };
        }
    }
}
