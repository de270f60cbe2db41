using Serilog;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

public static class LoggerExtensions
{
    /// <summary>
    /// A logger whose events carry the given name as their SourceContext.
    /// </summary>
    public static ILogger ForContext(this ILogger logger, string sourceContext)
    {
        return logger.ForContext(Serilog.Core.Constants.SourceContextPropertyName, sourceContext);
    }
}
