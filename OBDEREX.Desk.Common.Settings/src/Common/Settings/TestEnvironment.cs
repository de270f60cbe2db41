namespace OBDEREX.Desk.Common.Settings;

/// <summary>
/// Wspólne wykrywanie środowiska testowego dla całej aplikacji.
/// </summary>
public static class TestEnvironment
{
    /// <summary>
    /// Określa, czy aplikacja jest uruchomiona w środowisku testowym.
    /// </summary>
    public static bool IsUnderTest => _isUnderTest;

    // Static cache the result to avoid repeated detections
    private static readonly bool _isUnderTest = DetectIfUnderTest();

    // Helper method to detect if running under test
    private static bool DetectIfUnderTest()
    {
        try
        {
            // The process name is lower-cased so that the substring checks match regardless of
            // case.
            string processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLowerInvariant();
            if (processName.Contains("vstest") || processName.Contains("testhost") ||
                processName.Contains("xunit") || processName.Contains("nunit") ||
                processName.Contains("mstest"))
            {
                // A side effect: detection also switches the UI platform into headless mode before
                // returning true.
                HeadlessPlatform.IsInHeadlessMode = true;
                return true;
            }

            // Check for test framework assemblies in the current domain
            if (AppDomain.CurrentDomain.GetAssemblies().Any(a =>
                    a.FullName.StartsWith("xunit", StringComparison.OrdinalIgnoreCase) ||
                    a.FullName.StartsWith("nunit", StringComparison.OrdinalIgnoreCase) ||
                    a.FullName.StartsWith("mstest", StringComparison.OrdinalIgnoreCase)))
            {
                HeadlessPlatform.IsInHeadlessMode = true;
                return true;
            }

            // The result is cached in a static readonly field, so assemblies loaded after the
            // first access are never seen.
            return false;
        }
        catch
        {
            // If any part of detection fails, assume not in test environment
            return false;
        }
    }
}
