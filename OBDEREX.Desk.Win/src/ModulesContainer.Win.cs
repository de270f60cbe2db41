/*
 * Builds the ordered list of startup module types that WinStartup hands back from RegisterModules,
 * ending with the Windows-specific module.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Win;

/// <summary>
/// Holds no state; the list is rebuilt from the type names below on every call.
/// </summary>
[ExcludeFromCodeCoverage]
internal static class ModulesContainer
{
    /// <summary>
    /// Feature modules loaded at startup. The Windows module is last, so its registrations come
    /// after those of the shared modules.
    /// </summary>
    internal static List<Type> ReturnModules()
    {
        // The collection expression creates a new list each call, so a caller can change it
        // without affecting later calls. The global:: prefix keeps these same-named
        // AvaloniaStartupModule types from being looked up relative to the OBDEREX.Desk.Win
        // namespace.
        return
        [
            typeof(global::OBDEREX.Desk.Modules.EzdGarvatra.Core.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.MessageModule.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.Persistence.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.LogModule.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Xwpf.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.Podpis.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.AvaloniaStartupModule),
            typeof(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO.AvaloniaStartupModule),
            typeof(global::EdytorSzablonow.Module.AvaloniaStartupModule),
            typeof(AvaloniaStartupModuleWin)
        ];
    }
}
