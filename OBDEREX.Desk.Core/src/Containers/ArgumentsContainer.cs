/*
 * Holds the process's startup arguments for global access, starting as an empty array rather than
 * null.
 */
using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Core.Containers
{
    [ExcludeFromCodeCoverage]
    public static class ArgumentsContainer
    {
        public static string[] StartupArguments { get; set; } = Array.Empty<string>();
    }
}
