/*
 * Runs the signing hand-off as a session: it passes the configured EZD parameter to the argument
 * consumer and closes itself when signing ends. Start rewrites the parameter, reports the
 * PODPIS_INVOKE state to the UI, then runs the consumer on a thread-pool task. Each caught
 * exception is logged and ends the session, either directly or through OnError, which also shows
 * the message to the user.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using ezd.AddIn.Core;
using Serilog;
using Conditions;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session;

public class PodpisInvoker : SessionBase
{
    private readonly ILifetimeScope _container;
    public EzdGarvatraArgumentConsumer ArgumentConsumer { get; }

    public PodpisInvoker(ILifetimeScope container, ILogger logger, EzdGarvatraArgumentConsumer argumentConsumer) :
        base(container, logger)
    {
        if (logger == null)
            throw new ArgumentNullException(nameof(logger));
        if (argumentConsumer == null)
            throw new ArgumentNullException(nameof(argumentConsumer));

        _container = container ?? throw new ArgumentNullException(nameof(container));
        ArgumentConsumer = argumentConsumer ?? throw new ArgumentNullException(nameof(argumentConsumer));
    }

    private static object _syncDomainLock = new object();
    private static Guid _lockGuid = Guid.NewGuid();

    private static List<string> UnloadedDomains = new List<string>();

    public override async Task Start()
    {
        string cmdArgs;
        Logger.Debug("start podpis invoker session");
        try
        {
            cmdArgs = Config.EzdParam;
            // Every literal \a12 becomes \a14\autoclose; verbatim strings keep backslashes as
            // text, so "doc\a12" turns into "doc\a14\autoclose". A null EzdParam throws
            // NullReferenceException here, which none of the catch clauses handle.
            cmdArgs = cmdArgs.Replace(@"\a12", @"\a14\autoclose");
            SetSyncState(SyncState.PODPIS_INVOKE);
            Logger.Verbose("invoke {CmdArgs}", cmdArgs);

            // The consumer runs off the calling thread, and anything it throws is rethrown at this
            // await so the catch clauses below can handle it.
            await Task.Run(() =>
            {
                // The whole parameter goes in as a single argument, prefixed with the literal text
                // ezd:\\.
                ArgumentConsumer.Args(new[] { @"ezd:\\" + cmdArgs });
            });
        }
        catch (ThreadAbortException exception)
        {
            // The session closes without an error shown to the user.
            Logger.Error(exception, "Przerwano wykonywanie startu ThreadAbortException");
            CloseSession();
        }
        catch (PostconditionException precEx)
        {
            Logger.Error(precEx, "Start Conditions.PostconditionException");
            OnError(precEx.Message, true, precEx);
        }
        catch (OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils.PostconditionException precEx)
        {
            Logger.Error(precEx, "Start PostconditionException");
            OnError(precEx.Message, true, precEx);
        }
        catch (OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils.PreconditionException preEx)
        {
            Logger.Error(preEx, "Start PreconditionException");
            OnError(preEx.Message, true, preEx);
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Arguments are joined with single spaces and not quoted, so an argument containing a space
    /// becomes two on the command line. With UseShellExecute the shell resolves fileName. The
    /// caller owns the returned Process.
    /// </summary>
    public Process StartProcess(string fileName, params string[] arguments)
    {
        Logger.Debug("Start Process {fileName} {arguments}", fileName, arguments);
        Process process = new Process
        {
            StartInfo = new ProcessStartInfo(fileName, string.Join(" ", arguments))
            {
                UseShellExecute = true
            }
        };
        process.Start();
        return process;
    }

    /// <summary>
    /// This override does not call the base, so "pin." messages are not stored for this session.
    /// </summary>
    public override void OnMessage(string msg)
    {
        // The message is lowercased first, so "PODPIS.END" also matches; a null message throws.
        if (msg.ToLower() == "podpis.end")
        {
            CloseSession();
        }
    }

    public override void Dispose()
    {
        Logger.Verbose("podpis invoker dispose");
        base.Dispose();
    }
}
