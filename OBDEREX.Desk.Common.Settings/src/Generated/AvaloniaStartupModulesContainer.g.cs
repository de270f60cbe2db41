using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated
{
    [ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        public static List<Type> ReturnModules() => [];
    }
}
