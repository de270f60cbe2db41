using System.Diagnostics.CodeAnalysis;
using Autofac;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Persistence.SqlLite;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;

namespace OBDEREX.Desk.Modules.Persistence;

/// <summary>
/// The SQLite database and its repositories. The database is created and migrated when the
/// container is built; repositories are new per resolve and disposed by their callers.
/// </summary>
[ExcludeFromCodeCoverage(Justification = "Stratup module")]
public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        builder.RegisterInstance(DatabaseBootstrap.Default).As<IDatabaseBootstrap>();
        builder.RegisterBuildCallback(scope => scope.Resolve<IDatabaseBootstrap>().Initjalize());
        builder.RegisterType<LogRepository>().AsImplementedInterfaces().ExternallyOwned();
        builder.RegisterType<InternalConfigRepository>().AsImplementedInterfaces().ExternallyOwned();
        builder.RegisterType<ClientMessageModelRepository>().AsImplementedInterfaces().ExternallyOwned();
    }
}
