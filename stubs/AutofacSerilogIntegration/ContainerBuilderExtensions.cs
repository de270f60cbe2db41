// Stand-in for AutofacSerilogIntegration (not served by the registry): registers Serilog's ILogger
// in Autofac; only the member the program calls.
using Autofac;
using Autofac.Core;
using Autofac.Core.Resolving.Pipeline;
using Serilog;

namespace AutofacSerilogIntegration;

public static class ContainerBuilderExtensions
{
    /// <summary>
    /// Registers <paramref name="logger"/> (the global Serilog logger when null, read at resolve
    /// time) as ILogger; a component that takes an ILogger gets it ForContext of its own type (put
    /// first, before one handed down by a collection the component is resolved in).
    /// </summary>
    public static void RegisterLogger(this ContainerBuilder builder, ILogger logger = null)
    {
        builder.Register(_ => logger ?? Log.Logger).As<ILogger>().ExternallyOwned();
        builder.ComponentRegistryBuilder.Registered += (_, e) => e.ComponentRegistration.PipelineBuilding += (_, pipeline) =>
            pipeline.Use(PipelinePhase.ParameterSelection, (context, next) =>
            {
                context.ChangeParameters(context.Parameters.Prepend(new ResolvedParameter((p, _) => p.ParameterType == typeof(ILogger),
                    (_, c) => c.Resolve<ILogger>().ForContext(e.ComponentRegistration.Activator.LimitType))));
                next(context);
            });
    }
}
