using System;
using System.Linq;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Converters;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers
{
    /// <summary>
    /// Saves and reads a designer's template (019's ITemplateIOProvider): the file is chosen in the
    /// file dialog (FileDialogHelper), written and read through the async reader / writer, and moved
    /// into and out of the view model by the converter. A cancelled dialog does nothing. Written from
    /// its registration in the 030 module and TemplateCreatorViewModel's Save / Read.
    /// </summary>
    public class TemplateIOProvider<TViewModel> : ITemplateIOProvider<TViewModel>
        where TViewModel : class, new()
    {
        public TemplateIOProvider(IAsyncTemplateReaderProvider reader, IAsyncTemplateWriterProvider writer,
            ITemplateConverterProvider<TViewModel> converter)
        {
            TemplateReader = reader ?? throw new ArgumentNullException(nameof(reader));
            TemplateWriter = writer ?? throw new ArgumentNullException(nameof(writer));
            TemplateConverter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public IAsyncTemplateReaderProvider TemplateReader { get; }

        public IAsyncTemplateWriterProvider TemplateWriter { get; }

        public ITemplateConverterProvider<TViewModel> TemplateConverter { get; }

        /// <summary>
        /// Chooses the file; FileDialogHelper by default.
        /// </summary>
        public Func<Task<string>> ChooseSavePath { get; set; } = FileDialogHelper.CreateSaveTemplateWindow;

        public Func<Task<string>> ChooseReadPath { get; set; } = FileDialogHelper.CreateOpenTemplateWindow;

        public async Task WriteTemplateAsync(TViewModel destination)
        {
            var path = await ChooseSavePath();
            if (string.IsNullOrEmpty(path))
                return;
            await TemplateWriter.WriteFileAsync(path, await TemplateConverter.ExportAsync(destination));
        }

        public async Task ReadTemplateAsync(TViewModel source)
        {
            var path = await ChooseReadPath();
            if (string.IsNullOrEmpty(path))
                return;
            var template = await TemplateReader.ReadDataFromFileAsync(path);
            if (template != null)
                await TemplateConverter.ImportAsync(template, source);
        }
    }

    /// <summary>
    /// Moves a TemplateCreatorViewModel's name, type, size and elements into 019's XML
    /// PrintTemplate and back. Written from TemplateIOProvider&lt;TemplateCreatorViewModel&gt;.
    /// </summary>
    public class TemplateCreatorConverterProvider : ITemplateConverterProvider<TemplateCreatorViewModel>
    {
        public Task ImportAsync(IPrintTemplate templateElement, TemplateCreatorViewModel receiver)
        {
            receiver.TemplateName = templateElement.TemplateName;
            // The type sets its default size, so the stored size is set after it.
            receiver.TemplateType = templateElement.TemplateType;
            receiver.DesignWidth = templateElement.DesignWidth;
            receiver.DesignHeight = templateElement.DesignHeight;
            receiver.TemplateElements.Clear();
            foreach (var item in templateElement.TemplateObjects ?? new())
                receiver.StoreTemplateElement(TemplateElementHelper.CopyTemplateElement(item));
            return Task.CompletedTask;
        }

        public Task<IPrintTemplate> ExportAsync(TemplateCreatorViewModel viewModel)
        {
            IPrintTemplate template = new PrintTemplate
            {
                TemplateName = viewModel.TemplateName,
                TemplateType = viewModel.TemplateType,
                DesignWidth = viewModel.DesignWidth,
                DesignHeight = viewModel.DesignHeight,
                TemplateObjects = viewModel.TemplateElements.Select(ToTemplateObject).ToList()
            };
            return Task.FromResult(template);
        }

        private static TemplateObjectBase ToTemplateObject(IPrintTemplateObject element) => element switch
        {
            IBarCodeTemplateObject x => TemplateObjectConverter.Convert<BarCodeTemplateObject>(x),
            IQRCodeTemplateObject x => TemplateObjectConverter.Convert<QRCodeTemplateObject>(x),
            ITextBoxTemplateObject x => TemplateObjectConverter.Convert<TextBoxTemplateObject>(x),
            ILineTemplateObject x => TemplateObjectConverter.Convert<LineTemplateObject>(x),
            IRectangleTemplateObject x => TemplateObjectConverter.Convert<RectangleTemplateObject>(x),
            _ => throw new ArgumentException($"Nieobsługiwany element {element?.GetType().Name}", nameof(element))
        };
    }
}
