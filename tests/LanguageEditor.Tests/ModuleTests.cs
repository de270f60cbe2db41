/*
 * Builds a container the way the module is started: a logger and a silent message client first,
 * then PreConfigure, then ConfigureAutofac. It then checks that the editor view model, one shared
 * ILanguagesProvider, a mapper, the designer's template IO provider and the views for both view
 * models can be resolved.
 */
using System.Reflection;
using Autofac;
using AutoMapper;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using Serilog;

namespace LanguageEditor.Tests;

/// <summary>
/// The 030 module as the program's start registers it (assembly scan, then its own registrations).
/// </summary>
public class ModuleTests
{
    [Fact]
    public void Module_registers_the_editor_and_the_designer_with_their_services_and_views()
    {
        var builder = new ContainerBuilder();
        builder.RegisterInstance(new LoggerConfiguration().CreateLogger()).As<ILogger>();
        // DispatchProxy yields an IMessageGroupClient whose Task members complete at once and
        // whose other members return null.
        builder.RegisterInstance(DispatchProxy.Create<IMessageGroupClient, SilentMessageClient>()).As<IMessageGroupClient>();
        var module = new AvaloniaStartupModule();
        module.PreConfigure(builder);
        module.ConfigureAutofac(builder);
        using var container = builder.Build();

        Assert.NotNull(container.Resolve<EditorViewModel>());
        // Two resolves giving the same instance means the provider is registered as a single
        // instance.
        Assert.Same(container.Resolve<ILanguagesProvider>(), container.Resolve<ILanguagesProvider>());
        Assert.NotNull(container.Resolve<IMapper>());
        Assert.IsType<TemplateIOProvider<TemplateCreatorViewModel>>(container.Resolve<ITemplateIOProvider<TemplateCreatorViewModel>>());
        Assert.True(container.IsRegistered<IViewFor<EditorViewModel>>());
        Assert.True(container.IsRegistered<IViewFor<TemplateCreatorViewModel>>());
    }
}
