/*
 * Registers the template services of this assembly with Autofac, each as a single instance that
 * every resolve shares. Most are registered by type, so Autofac supplies their constructor
 * arguments; the string replacement tool is built by a delegate because its constructor takes a
 * flag, passed as true here.
 */
using Autofac;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;
using OBDEREX.Desk.Common.TemplateManagement.Implementations;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO.Serializers;
using System.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        builder.RegisterType<MetaTagDataBase>().As<IMetaTagDataBase>().SingleInstance();
        builder.RegisterType<TemplateMetaTagReplacementTool>().As<IMetaTagReplacementTool<IPrintTemplate>>().SingleInstance();
        // Kept behind a tool registered before it (018's raw-code tool, which its applier hands template text).
        builder.Register(_ => new FromFileMetaTagReplacementTool(true)).As<IMetaTagReplacementTool<string>>().SingleInstance().PreserveExistingDefaults();
        builder.RegisterType<XmlPrintTemplateSerializer>().As<IPrintTemplateSerializer>().SingleInstance();
        builder.RegisterType<PrintTemplateDataReaderProvider>().As<IAsyncTemplateReaderProvider>().SingleInstance();
        builder.RegisterType<PrintTemplateDataWriterProvider>().As<IAsyncTemplateWriterProvider>().SingleInstance();
        // The service is the closed interface over FileInfo, so this synchronizer is resolved only
        // as ITemplateSynchronizer of FileInfo.
        builder.RegisterType<DefaultTemplateSynchronizer>().As<ITemplateSynchronizer<FileInfo>>().SingleInstance();
    }
}
