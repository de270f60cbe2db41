/*
 * Builds an Autofac container the way the program's start does, with a do-nothing
 * IMessageGroupClient registered first, and then checks what the module added. IsRegistered only
 * looks a registration up, but Resolve also constructs the parser, the density provider and the
 * preview providers, so their dependencies must be satisfiable.
 */
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using EdytorSzablonow.ViewModels;
using EdytorSzablonow.Views;
using QUADARIO.CP.Abstraction;
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.Module.Common.Models;

namespace TemplateEditor.Tests;

/// <summary>The template editor's module as the program's start runs it (PreConfigure, then ConfigureAutofac).</summary>
public class ModuleTests
{
    public class SilentClient : DispatchProxy
    {
        /// <summary>
        /// Each proxied call gets a completed task when its return type is exactly Task; any other
        /// type, Task&lt;T&gt; included, gets null.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.ReturnType == typeof(Task) ? Task.CompletedTask : null;
    }

    [Fact]
    public void Module_registers_the_editor_screen_parser_and_preview_providers()
    {
        var builder = new ContainerBuilder();
        builder.RegisterInstance(DispatchProxy.Create<IMessageGroupClient, SilentClient>()).As<IMessageGroupClient>();
        var module = new EdytorSzablonow.Module.AvaloniaStartupModule();
        module.PreConfigure(builder);
        module.ConfigureAutofac(builder);
        using var container = builder.Build();

        Assert.True(container.IsRegistered<EdytorSzablonowMainViewModel>());
        Assert.True(container.IsRegistered<EdytorSzablonowMainView>());
        Assert.True(container.IsRegistered<NewEdytorSzablonowView>());
        Assert.NotNull(container.Resolve<IZplEplParser>());
        Assert.NotNull(container.Resolve<IDensityProvider>());
        // Resolving an array yields every IZplProvider registration in registration order, so this
        // also checks the order of the ids.
        Assert.Equal(new[] { "Labelary", "BinaryKits", "ConfiguredZplZebraPrinter" },
            container.Resolve<IZplProvider[]>().Select(x => x.Id));
    }
}
