/*
 * Internal group labels passed as the group argument of setting descriptions. SettingsKeys imports
 * them with using static, though some of its attributes repeat a label as a literal string instead
 * of the constant.
 */
namespace OBDEREX.Desk.Common.Settings;

internal static class GroupNames
{
    internal const string Powiadomienia = "Powiadomienia";

    internal const string Zakladki = "Zakładki";

    /// <summary>
    /// Callers write GroupNames.System so that the name is not taken for the System namespace.
    /// </summary>
    internal const string System = "System";

    internal const string OpcjeDrukarki = "Opcje drukarki";

    internal const string Proxy = "Proxy";

    internal const string EdytorSzablonow = "Edytor szablonów";

    internal const string LoggerAplikacji = "Rejestracja zdarzeń aplikacji";

    internal const string WydrukiEpl = "Ustawienia wydruku EPL";

    internal const string WydrukiZpl = "Ustawienia wydruku ZPL";

    internal const string Api = "API";

    internal const string FileMonitor = "File Monitor";

    internal const string EdytorPlikow = "Edytor Plików";

    internal const string Podpisy = "Podpisy";
}
