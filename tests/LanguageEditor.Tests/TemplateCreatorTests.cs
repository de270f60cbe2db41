/*
 * Tests TemplateCreatorViewModel with real reader, writer and converter providers over one
 * XMLPrinterSerializer, registered in Splat's Locator by NewDesigner. A temporary szablon.xml
 * stands in for the file dialogs. Elements are added by setting ElementType and running
 * AddTemplateElementCommand, and saving and reading go through the commands to the same file. The
 * checks cover a full save and read-back, refusal of templates with no name or zero width,
 * validation messages for an empty design or missing required replacements, and copying and
 * removing elements by id.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Validators;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.ContentReplacement;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Providers.XML;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using Splat;

namespace LanguageEditor.Tests;

/// <summary>A message client that accepts every message (Task members complete at once).</summary>
public class SilentMessageClient : DispatchProxy
{
    /// <summary>
    /// Returns a completed Task for methods whose return type is exactly Task and null for all
    /// others, including Task&lt;T&gt; and value-returning members.
    /// </summary>
    protected override object Invoke(MethodInfo targetMethod, object[] args) =>
        targetMethod.ReturnType == typeof(Task) ? Task.CompletedTask : null;
}

/// <summary>
/// The XML template designer (030 TemplateCreatorViewModel) with the services the 030 module
/// registers for it; the file dialog is replaced by a fixed path.
/// </summary>
[Collection("app data")]
public class TemplateCreatorTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder, which Dispose removes together with the
    /// file.
    /// </summary>
    private readonly string _file = Path.Combine(Directory.CreateTempSubdirectory("designer").FullName, "szablon.xml");

    public void Dispose() => Directory.Delete(Path.GetDirectoryName(_file), true);

    private TemplateCreatorViewModel NewDesigner()
    {
        // Runs main-thread scheduled work on the current thread, so commands and property updates
        // finish inside the test.
        RxApp.MainThreadScheduler = System.Reactive.Concurrency.CurrentThreadScheduler.Instance;
        // Splat returns the latest registration for a single resolve, so a second NewDesigner in
        // the same test uses the providers it has just registered.
        Locator.CurrentMutable.RegisterConstant(DispatchProxy.Create<IMessageGroupClient, SilentMessageClient>());
        Locator.CurrentMutable.RegisterConstant<IPrintTemplateValidator>(new GeneralTemplateValidator());
        var serializer = new XMLPrinterSerializer();
        // The reader and writer share one serializer, so what is saved is read back in the same
        // XML format.
        var io = new TemplateIOProvider<TemplateCreatorViewModel>(
            new PrintTemplateDataReaderProviderMessageAdapter(new PrintTemplateDataReaderProvider(serializer)),
            new PrintTemplateDataWriterProviderMessageAdapter(new PrintTemplateDataWriterProvider(serializer), null, new GeneralTemplateValidator()),
            new TemplateCreatorConverterProvider())
        {
            // Both path choosers return the test file, so save and read use the same path with no
            // dialog.
            ChooseSavePath = () => Task.FromResult(_file),
            ChooseReadPath = () => Task.FromResult(_file)
        };
        Locator.CurrentMutable.RegisterConstant<ITemplateIOProvider<TemplateCreatorViewModel>>(io);
        var vm = new TemplateCreatorViewModel();
        // Activates the view model as a view would, before any command or validation is used.
        vm.Activator.Activate();
        return vm;
    }

    private static void Add(TemplateCreatorViewModel vm, string elementType)
    {
        vm.ElementType = elementType;
        // Wait blocks until the command completes, so the new element is already in
        // TemplateElements on return.
        vm.AddTemplateElementCommand.Execute().Wait();
    }

    [Fact]
    public async Task Designed_template_is_saved_as_XML_and_read_back()
    {
        var vm = NewDesigner();
        vm.TemplateName = "Etykieta testowa";
        vm.TemplateType = TemplateContentReplacements.TemplateTypes[0].Name;
        vm.DesignWidth = 90;
        Add(vm, "Pole tekstowe");
        Add(vm, "Kod kreskowy");
        Add(vm, "Linia");
        // Joins every required replacement value with spaces to form the text box content, so
        // validation finds all of them.
        var required = string.Join(" ", vm.ContentReplacements.Where(x => x.Required).Select(x => x.ReplacementValue));
        ((TextBoxElementViewModel)vm.TemplateElements[0]).Content = required;
        ((Code128ElementViewModel)vm.TemplateElements[1]).Content = "@KodKreskowy@";
        vm.TemplateElements[1].StartPositionX = 40;
        Assert.True(vm.CanSaveTemplate, vm.ValidationErrors);

        // The command's result is itself a task, hence the double await: the first waits for the
        // command and the second for the save task it yields.
        await await vm.SaveTemplateCommand.Execute();
        Assert.Contains("Etykieta testowa", File.ReadAllText(_file));

        var read = NewDesigner();
        await await read.ReadTemplateCommand.Execute();

        // Name, type, width and height must survive the write to XML and the read back.
        Assert.Equal(("Etykieta testowa", vm.TemplateType, 90, vm.DesignHeight), (read.TemplateName, read.TemplateType, read.DesignWidth, read.DesignHeight));
        Assert.Equal(new[] { typeof(TextBoxElementViewModel), typeof(Code128ElementViewModel), typeof(LineElementViewModel) },
            read.TemplateElements.Select(x => x.GetType()));
        Assert.Equal(required, ((TextBoxElementViewModel)read.TemplateElements[0]).Content);
        Assert.Equal(40, read.TemplateElements[1].StartPositionX);
        Assert.Equal(vm.TemplateElements.Select(x => x.FragmentName), read.TemplateElements.Select(x => x.FragmentName));
    }

    [Fact]
    public async Task Template_without_a_name_or_with_a_wrong_size_is_not_written()
    {
        var vm = NewDesigner();
        vm.TemplateType = TemplateContentReplacements.TemplateTypes[0].Name;
        Add(vm, "Linia");

        // With no name the save faults. After naming, a width of 0 faults too, and neither attempt
        // leaves a file.
        await Assert.ThrowsAnyAsync<Exception>(async () => await await vm.SaveTemplateCommand.Execute());
        vm.TemplateName = "Nazwa";
        vm.DesignWidth = 0;
        await Assert.ThrowsAnyAsync<Exception>(async () => await await vm.SaveTemplateCommand.Execute());
        Assert.False(File.Exists(_file));
    }

    [Fact]
    public void Empty_design_and_missing_required_replacements_cannot_be_saved()
    {
        var vm = NewDesigner();
        vm.TemplateType = TemplateContentReplacements.TemplateTypes[0].Name;

        // An empty design cannot be saved even with a template type chosen, and it reports that it
        // has no elements.
        Assert.False(vm.CanSaveTemplate);
        Assert.Contains("Projekt nie posiada żadnych elementów", vm.ValidationErrors);

        Add(vm, "Pole tekstowe");
        var required = vm.ContentReplacements.First(x => x.Required);
        // A missing required replacement is listed under its quoted name in ValidationErrors until
        // an element's content holds its value.
        Assert.Contains($"\"{required.ReplacementName}\"", vm.ValidationErrors);

        ((TextBoxElementViewModel)vm.TemplateElements[0]).Content = required.ReplacementValue;
        Assert.DoesNotContain($"\"{required.ReplacementName}\"", vm.ValidationErrors);
        // Once a replacement appears in content, it is marked as highlighted.
        Assert.True(required.IsHighlighted);
    }

    [Fact]
    public void Copy_and_remove_act_on_the_chosen_element()
    {
        var vm = NewDesigner();
        Add(vm, "Kod QR");
        var first = vm.TemplateElements[0];
        first.StartPositionY = 77;

        // The copy gets a new Id but keeps the source's position, here StartPositionY 77.
        vm.CopyTemplateElementCommand.Execute(first.Id).Wait();
        Assert.Equal(2, vm.TemplateElements.Count);
        Assert.NotEqual(first.Id, vm.TemplateElements[1].Id);
        Assert.Equal(77, vm.TemplateElements[1].StartPositionY);

        // Removing by the first element's Id takes out that instance and not its copy.
        vm.RemoveTemplateElementCommand.Execute(first.Id).Wait();
        Assert.DoesNotContain(first, vm.TemplateElements);
    }
}
