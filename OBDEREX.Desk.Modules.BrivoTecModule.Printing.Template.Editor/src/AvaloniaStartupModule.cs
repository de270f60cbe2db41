/*
 * Registers the template editor's serializer, reader and writer providers, message adapters,
 * converter, validator and language services with Autofac under their interfaces. The language
 * provider and an AutoMapper mapper are shared single instances.
 */
using AutoMapper;
using Autofac;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Providers.XML;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor;
public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        // AsImplementedInterfaces exposes a type only through its interfaces, so it cannot be
        // resolved by its concrete class; with no lifetime given, Autofac creates a new instance
        // for each dependency.
        builder.RegisterType<XMLPrinterSerializer>().AsImplementedInterfaces();
        builder.RegisterType<PrintTemplateDataReaderProvider>().AsImplementedInterfaces();
        builder.RegisterType<PrintTemplateDataWriterProvider>().AsImplementedInterfaces();
        builder.RegisterType<PrintTemplateDataWriterProviderMessageAdapter>().AsImplementedInterfaces();
        builder.RegisterType<PrintTemplateDataReaderProviderMessageAdapter>().AsImplementedInterfaces();
        // The generic provider is closed over TemplateCreatorViewModel, so only that variant is
        // registered.
        builder.RegisterType<TemplateIOProvider<TemplateCreatorViewModel>>().AsImplementedInterfaces();
        builder.RegisterType<TemplateCreatorConverterProvider>().AsImplementedInterfaces();
        builder.RegisterType<GeneralTemplateValidator>().AsImplementedInterfaces();
        builder.RegisterType<LanguagesProvider>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<LanguageInitializer>().AsImplementedInterfaces();
        // The mapper is built once with only the languages profile, so mapping types outside that
        // profile through this IMapper fails at run time.
        builder.Register(_ => new MapperConfiguration(cfg => cfg.AddProfile<LanguagesMappingProfile>()).CreateMapper())
            .As<IMapper>().SingleInstance();
    }
}
