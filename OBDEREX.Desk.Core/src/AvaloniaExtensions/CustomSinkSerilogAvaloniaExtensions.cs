/*
 * Installs the Serilog-backed sink as Avalonia's process-wide log sink, replacing any earlier one,
 * and returns the builder unchanged so calls can chain.
 */
using Avalonia;
using Avalonia.Logging;

namespace OBDEREX.Desk.Core.AvaloniaExtensions
{
    public static class CustomSinkSerilogAvaloniaExtensions
    {
        public static AppBuilder LogToSerilog(this AppBuilder builder, Serilog.ILogger logger, LogEventLevel level = LogEventLevel.Warning, params string[] areas)
        {
            Logger.Sink = new CustomSinkSerilogAvalonia(level, areas, logger);
            return builder;
        }
    }
}
