/*
 * Returns a new, empty list of module types on every call and is left out of code-coverage
 * measurement.
 */
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated
{
    [ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        public static List<Type> ReturnModules()
        {
            return new List<Type>();
        }
    }
}
