using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;

public static class FileDialogHelper
{
    private static List<FileDialogFilter> filter = new List<FileDialogFilter>
    {
        new FileDialogFilter {Extensions = new() {"xml"}, Name = "Dane szablonu etykiety XML"}
    };

    private static string Read = "Odczytywanie szablonu etykiety";
    private static string Write = "Zapisywanie szablonu etykiety";

    public static async Task<string> CreateOpenTemplateWindow()
    {
        // The filter only offers XML. Both dialogs open on the user's Desktop folder.
        var result = CallDialogInternal<OpenFileDialog>(Read);
        result.AllowMultiple = false;

        // Resolves to null when the dialog is cancelled, because there is no first item.
        return (await result.ShowAsync(GetWindow())).FirstOrDefault();
    }

    public static async Task<string> CreateSaveTemplateWindow()
    {
        var result = CallDialogInternal<SaveFileDialog>(Write);
        // Added to a typed file name that has no extension.
        result.DefaultExtension = "xml";

        return await result.ShowAsync(GetWindow());
    }


    private static TFileDialog CallDialogInternal<TFileDialog>(string title) where TFileDialog : FileDialog, new()
    {
        var fileDialog = new TFileDialog();
        fileDialog.Title = title;
        // Both dialog types share the same filter list instance.
        fileDialog.Filters = filter;
        fileDialog.Directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        return fileDialog;
    }

    private static Window GetWindow()
    {
        // Assumes a classic desktop lifetime. Under any other lifetime the cast gives null and
        // this line throws.
        return (Application.Current.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime).MainWindow;
    }
}
