using Autofac;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Modules.MessageModule.Clients;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Modules.MessageModule;

/// <summary>
/// The clients every user message goes to through IMessageGroupClient (the popup, the toast and the
/// stored list) and the messages screen.
/// </summary>
public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        builder.RegisterType<EventMessagesClient>().As<IEventMessagesClient>().As<IMessageClient>().SingleInstance();
        builder.RegisterType<NotificationMessageClient>().As<IMessageClient>().SingleInstance();
        builder.RegisterType<StoredMessagesClient>().As<IMessageClient>().SingleInstance();
    }
}
