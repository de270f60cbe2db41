// Stand-in for AutofacSerilogIntegration (not served by the registry): registers Serilog's ILogger
// in Autofac; only the member the program calls.
using Autofac;
using Serilog;

namespace AutofacSerilogIntegration;

public static class ContainerBuilderExtensions
{
    /// <summary>
    /// Registers <paramref name="logger"/> (the global Serilog logger when null, read at resolve
    /// time) as ILogger.
    /// </summary>
    public static void RegisterLogger(this ContainerBuilder builder, ILogger logger = null) =>
        builder.Register(_ => logger ?? Log.Logger).As<ILogger>().ExternallyOwned();
}
