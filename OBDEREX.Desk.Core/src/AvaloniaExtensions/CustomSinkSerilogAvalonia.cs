/*
 * Adapts Avalonia's log sink interface to a Serilog logger. Each Avalonia log call is filtered by
 * minimum level and area, tagged with the source object's type when one is given, and written with
 * its level translated to Serilog's.
 */
using Avalonia.Logging;
using Serilog;

namespace OBDEREX.Desk.Core.AvaloniaExtensions
{
    public class CustomSinkSerilogAvalonia : ILogSink
    {
        public CustomSinkSerilogAvalonia(LogEventLevel level, string[] areas, ILogger logger)
        {
            Level = level;
            Areas = areas;
            Logger = logger;
        }

        public LogEventLevel Level { get; }

        public string[] Areas { get; }

        public ILogger Logger { get; }

        public bool IsEnabled(LogEventLevel level, string area)
        {
            // A call passes when its level is at or above the minimum and its area is listed, and
            // an empty area list lets every area through. With Level set to Warning and no areas,
            // an Error from any area passes, while Information never does.
            return level >= Level && (Areas.Length == 0 || Areas.Contains(area));
        }

        public void Log(LogEventLevel level, string area, object source, string messageTemplate)
        {
            if (!IsEnabled(level, area))
            {
                return;
            }

            // ForContext with the source's runtime type sets Serilog's SourceContext, so events
            // carry the emitting class.
            var logger = source == null ? Logger : Logger.ForContext(source.GetType());
            logger.Write(Convert(level), messageTemplate);
        }

        public void Log(LogEventLevel level, string area, object source, string messageTemplate, params object[] propertyValues)
        {
            if (!IsEnabled(level, area))
            {
                return;
            }

            var logger = source == null ? Logger : Logger.ForContext(source.GetType());
            logger.Write(Convert(level), messageTemplate, propertyValues);
        }

        private Serilog.Events.LogEventLevel Convert(LogEventLevel eventLevel)
        {
            // Verbose, and any level not matched below, both become Verbose.
            return eventLevel switch
            {
                LogEventLevel.Information => Serilog.Events.LogEventLevel.Information,
                LogEventLevel.Debug => Serilog.Events.LogEventLevel.Debug,
                LogEventLevel.Fatal => Serilog.Events.LogEventLevel.Fatal,
                LogEventLevel.Warning => Serilog.Events.LogEventLevel.Warning,
                LogEventLevel.Error => Serilog.Events.LogEventLevel.Error,
                _ => Serilog.Events.LogEventLevel.Verbose,
            };
        }
    }
}
