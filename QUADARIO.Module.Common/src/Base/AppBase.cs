/*
 * Application base that gives each app a Serilog logger scoped to TApp and an Init method that
 * awaits exactly one of two overridable async startup hooks, depending on design mode. Any failure
 * is logged, sent through the message client when one resolves, and rethrown to the caller of
 * Init.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Notifications;
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Models.Enums;
using ReactiveUI;
using Serilog;
using Splat;

namespace QUADARIO.Module.Common.Base;

public abstract class AppBase<TApp> : Application where TApp : Application
{
    protected readonly ILogger Logger;
    private IMessageGroupClient? _messageClient;
    /// <summary>
    /// Resolved from Splat on first use. If no client is registered, the field stays null and the
    /// lookup is retried on the next access.
    /// </summary>
    protected IMessageGroupClient? MessageClient => _messageClient ?? (_messageClient = Locator.Current?.GetService<IMessageGroupClient>());

    protected AppBase()
    {
        Logger = LoggerProvider.Instance.ForContext<TApp>();
    }

    public virtual async Task OnFrameworkInitializationStart()
    {
        Logger?.Debug($"OnFrameworkInitializationStart empty");
                
        await Task.CompletedTask;
    }

    public virtual async Task OnFrameworkInitializationStartInDebug()
    {
        Logger?.Debug($"OnFrameworkInitializationStartInDebug empty");
                
        await Task.CompletedTask;
    }
        
    public async Task Init()
    {
        try
        {
            if (Design.IsDesignMode)
            {
                Logger?.Debug("Design.IsDesignMode");
                await OnFrameworkInitializationStartInDebug();
                // Returning here keeps the runtime startup hook from running inside the designer.
                return;
            }
            
            await OnFrameworkInitializationStart();
        }
        catch (Exception e)
        {
            Logger?.Error(e, "OnFrameworkInitializationCompleted {Type}", typeof(TApp).FullName);
            // The null-coalesce to a completed task avoids awaiting null when no message client is
            // registered.
            await (MessageClient?.SendErrorAsync($"OnFrameworkInitializationCompleted {typeof(TApp).FullName}", e.Message, EzdSystemType.None) ?? Task.CompletedTask);
            throw;
        }
    }
}
