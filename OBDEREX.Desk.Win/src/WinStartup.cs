/*
 * Handles Windows startup: it sets the working folder and system layer, supplies the module list,
 * and runs the named pipe that links app instances. The single instance starts a pipe server keyed
 * by the user name and stops it in Finally. A later launch instead sends its arguments through a
 * pipe client to the running instance.
 */
using System;
using Autofac;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OBDEREX.Desk.App.Common;
using OBDEREX.Desk.Communication;
using OBDEREX.Desk.Communication.Dto;
using OBDEREX.Desk.Common;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Core;
using OBDEREX.Desk.Core.Containers;
using OBDEREX.Desk.Modules.BrivoTecModule;
using OBDEREX.Desk.Win.WinImpl;
using OBDEREX.Desk.Xwpf;
using OsSystemApi.Win;
using Serilog;
using Splat;

namespace OBDEREX.Desk.Win;

[ExcludeFromCodeCoverage]
public class WinStartup : CommonStartup<WinStartup>
{
    public WinStartup()
    {
        // The program's own files (Data/*.json, ExampleTemplates/) are read relative to the working
        // folder, which is the caller's when started from a link or a desktop entry.
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        System = new SystemWin();
    }

    private IPipeServer? Server { get; set; }

    public override List<Type> RegisterModules()
    {
        return ModulesContainer.ReturnModules();
    }

    public override void BeforeStartSingleInstance()
    {
        Server = Locator.Current.GetService<IPipeServer>();
        Server?.Start(PathsProvider.Instance.Username());
    }

    public override void BeforeStartMultiInstance()
    {
        Logger?.Information("Send arguments to existing app {Ar}", ArgumentsContainer.StartupArguments);
        var pipeClient = new PipeClient();
        // Arguments are joined with spaces and trimmed; for example, ["--open", "a.docx"] becomes
        // "--open a.docx".
        pipeClient.SendDto(new HttpArgumentsDto()
        {
            Arguments = string.Join(" ", ArgumentsContainer.StartupArguments).Trim()
        }, PathsProvider.Instance.Username());
        Logger?.Information("Exiting app {Ar}", ArgumentsContainer.StartupArguments);
    }

    public override void Finally()
    {
        // Server is set only on the single-instance path, so after BeforeStartMultiInstance this
        // does nothing.
        Server?.Stop();
    }
}
