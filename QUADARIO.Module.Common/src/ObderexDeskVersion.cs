/*
 * Answers two yes-or-no questions, each computed once and then cached in a nullable field.
 * IsProduction treats an even third dot-separated part of Version as production. IsObderexPc looks
 * for fixed substrings in the machine name and the user domain name. Version and the name fields
 * must therefore be set before the first call.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUADARIO.Module.Common
{
    public static class ObderexDeskVersion
    {
        internal static bool? _isProduction;

        public static bool IsProduction()
        {
            if (_isProduction.HasValue) return _isProduction!.Value;

            // Example: "1.2.4" gives 4, which is even, so the result is true. "1.2.3" gives false,
            // and a null Version falls back to "1", so false. A non-numeric part gives false.
            // Fewer than three parts throws IndexOutOfRangeException and caches nothing.
            if (int.TryParse(Version?.Split(".")[2] ?? "1", out var value)) _isProduction ??= value % 2 == 0;
            else _isProduction ??= false;

            return _isProduction!.Value;
        }

        internal static bool? _isObderexPc;

        public static bool IsObderexPc
        {
            get
            {
                if (_isObderexPc.HasValue) return _isObderexPc.Value;
                _isObderexPc = MachineName?.Contains("obderex", StringComparison.OrdinalIgnoreCase) == true
                            || (UserDomainName.Contains("OBDEREX", StringComparison.OrdinalIgnoreCase) || UserDomainName.Contains("BELBERO", StringComparison.OrdinalIgnoreCase));
                return _isObderexPc.Value;
            }
        }

        [ExcludeFromCodeCoverage(Justification = "Wersja aplikacji ustawiana w czasie uruchomienia")]
        public static string? Version { get; set; } = null;

        /// <summary>
        /// These fields are internal and writable, so they can be replaced before the first
        /// IsObderexPc read.
        /// </summary>
        internal static string MachineName = Environment.MachineName;
        internal static string UserDomainName = Environment.UserDomainName;
    }
}
