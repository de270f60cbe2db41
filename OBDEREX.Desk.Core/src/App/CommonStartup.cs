using System;
using System.Collections.Generic;
using OBDEREX.Desk.Common.Providers;
using OsSystemApi.Common;
using Serilog;

namespace OBDEREX.Desk.App.Common;

/// <summary>
/// What a platform's start supplies: its system services, its modules and the steps around the
/// single-instance decision.
/// </summary>
public abstract class CommonStartup<T> where T : CommonStartup<T>
{
    public ISystem System { get; protected set; }

    protected ILogger Logger => LoggerProvider.Instance.ForContext<T>();

    public virtual List<Type> RegisterModules() => [];

    /// <summary>Runs in the first instance, once the container is built, before the UI starts.</summary>
    public virtual void BeforeStartSingleInstance()
    {
    }

    /// <summary>Runs in a later instance, which then exits.</summary>
    public virtual void BeforeStartMultiInstance()
    {
    }

    /// <summary>Runs when the first instance ends.</summary>
    public virtual void Finally()
    {
    }
}
