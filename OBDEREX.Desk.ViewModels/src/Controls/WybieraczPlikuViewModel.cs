/*
 * Lets the user pick a file through a dialog and tracks whether the chosen path names an existing
 * file. Every change to SciezkaDoPliku recomputes IsValid. The pick command is enabled only while
 * DomyslnaSciezka is a non-empty existing directory, and the constructor sets that path to the
 * desktop folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using OBDEREX.Desk.Abstraction.Interfaces;
using QUADARIO.Module.Common.Helpers;
using ReactiveUI;

namespace OBDEREX.Desk.ViewModels.Controls;

public class WybieraczPlikuViewModel : ReactiveObject, IViewModelValidation
{
    private string sciezkaDoPliku;
    private string domyslnaSciezka;
    private TopLevel topLevel;

    public string SciezkaDoPliku
    {
        get => sciezkaDoPliku;
        set => this.RaiseAndSetIfChanged(ref sciezkaDoPliku, value);
    }

    public ReactiveCommand<Unit, Task> WczytajPlik { get; set; }

    public string DomyslnaSciezka
    {
        get => domyslnaSciezka;
        set => this.RaiseAndSetIfChanged(ref domyslnaSciezka, value);
    }

    /// <summary>
    /// Plain property: it is recomputed on each path change but raises no change notification.
    /// </summary>
    public bool IsValid { get; set; }

    public TopLevel TopLevel
    {
        get => topLevel;
        set => this.RaiseAndSetIfChanged(ref topLevel, value);
    }

    public ReactiveCommand<Unit, Task> WybierzPlik { get; private set; }

    public WybieraczPlikuViewModel()
    {
        IsValid = false;

        // WhenAnyValue also emits the initial null path, and File.Exists(null) returns false, so
        // IsValid starts false.
        this.WhenAnyValue(x => x.SciezkaDoPliku)
            .Subscribe((path) =>
            {
                IsValid = File.Exists(path);
            });

        var canPickFile = this.WhenAnyValue(x => x.DomyslnaSciezka,
            sciezka => !string.IsNullOrEmpty(sciezka) && Directory.Exists(sciezka));

        DomyslnaSciezka = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        // Create with a Task-returning method makes the command's output the Task itself, hence
        // ReactiveCommand<Unit, Task>; the command starts PickFile without awaiting it.
        WybierzPlik = ReactiveCommand.Create(PickFile, canPickFile);
    }

    private async Task PickFile()
    {
        var files = await FileDialogHelper.OpenFileDialogAsync(
            FileDialogHelper.SetExtensions(FileDialogHelper.CreateOpenFileDialog(), FilePickerFileTypes.All)
        );

        // A cancelled dialog gives null or no files, so the current path stays unchanged.
        var file = files?.FirstOrDefault();


        if (file != null)
        {
            SciezkaDoPliku = file.Path.LocalPath;
        }
    }
}
