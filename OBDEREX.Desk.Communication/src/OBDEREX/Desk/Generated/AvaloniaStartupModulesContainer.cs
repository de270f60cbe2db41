using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated
{
    /// <summary>
    /// Container responsible for returning a list of Avalonia startup modules.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        /// <summary>
        /// Returns a list of Avalonia startup modules.
        /// </summary>
        /// <returns>A list of types representing Avalonia startup modules.</returns>
        public static List<Type> ReturnModules()
        {
            // Return an empty list of types as there are no Avalonia startup modules.
            return new List<Type>();
        }
    }
}
