using Serilog;

namespace OBDEREX.Desk.Common.Providers;

/// <summary>
/// Holds the program's Serilog logger; the start sets it up, until then the global logger serves.
/// </summary>
public static class LoggerProvider
{
    private static ILogger _instance;

    public static ILogger Instance
    {
        get => _instance ?? Log.Logger;
        set => _instance = value;
    }
}
