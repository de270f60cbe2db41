// Written from its caller (009 ModulesContainer names EdytorSzablonow.Module.AvaloniaStartupModule):
// the template editor's module. It scans the editor's view models (001), views (002), the code
// editor (036) and the preview (037), and registers the parser and the preview providers that those
// resolve through the locator.
using System.Reflection;
using Autofac;
using EdytorSzablonow.ViewModels;
using OBDEREX.Desk.Abstraction;
using QUADARIO.CP.Abstraction;
using QUADARIO.CP.CodeEditor;
using QUADARIO.CP.CodeEditor.Extensions;
using QUADARIO.CP.PrinterPreview;
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.CP.PrinterPreview.Parsers;
using QUADARIO.CP.PrinterPreview.Providers;

namespace EdytorSzablonow.Module;

public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override Assembly[] SetAssemblyScan() =>
    [
        typeof(EdytorSzablonowMainViewModel).Assembly,
        typeof(CodeEditorViewModel).Assembly,
        typeof(CodePreviewViewModel).Assembly,
    ];

    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        builder.RegisterCodeEditorInAutofacContainer();
        // CodePreviewViewModel asks for the parser by its class, CodeEditorViewModel by its interface.
        builder.RegisterType<ZplEplParser>().AsSelf().As<IZplEplParser>().SingleInstance();
        builder.RegisterType<DensityProvider>().As<IDensityProvider>().SingleInstance();
        builder.RegisterType<ZplLabelaryProvider>().As<IZplProvider>().SingleInstance();
        builder.RegisterType<BinarKitsProvider>().As<IZplProvider>().SingleInstance();
        builder.RegisterType<PrinterProvider>().As<IZplProvider>().SingleInstance();
    }
}
