using System.ComponentModel;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

/// <summary>
/// Each Description value matches the matching UrlProtocolParams key in Constants, e.g. "9" for
/// SaveChunkSize and "a" for DeleteInterval.
/// </summary>
public static class AppConfig {
    /// <summary>
    /// Rozmiar pakietu wykorzysratnego do wysyłania dokumentu
    /// </summary>
    [Description("9")]
    public const int SaveChunkSize = 4096;

    /// <summary>
    /// Jak często program próbuje usunąć plik cache
    /// </summary>
    [Description("a")]
    public const int DeleteInterval = 3000;

    /// <summary>
    /// Ile razy program ma próbować robić szybką kopię
    /// aby uniknąć dodania kolejnego po modyfikacji
    /// </summary>
    [Description("d")]
    public const int CreateDuplicateTest = 3;

    /// <summary>
    /// Jak często program ma próbować robić szybką kopię
    /// aby uniknąć dodania kolejnego po modyfikacji
    /// </summary>
    [Description("e")]
    public const int CreateDuplicateTestInterval = 2500;
}
