/*
 * Shows the main window's file pickers for opening and saving a label template, both limited to
 * XML and starting on the Desktop. Each returns the chosen local path, or null when the dialog is
 * cancelled.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;

public static class FileDialogHelper
{
    /// <summary>
    /// The open filter and the save type choices use this same list.
    /// </summary>
    private static List<FilePickerFileType> filter = new List<FilePickerFileType>
    {
        new FilePickerFileType("Dane szablonu etykiety XML") {Patterns = new[] {"*.xml"}}
    };

    private static string Read = "Odczytywanie szablonu etykiety";
    private static string Write = "Zapisywanie szablonu etykiety";

    public static async Task<string> CreateOpenTemplateWindow()
    {
        var storage = GetWindow().StorageProvider;
        var result = await storage.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = Read, FileTypeFilter = filter, AllowMultiple = false,
            SuggestedStartLocation = await storage.TryGetWellKnownFolderAsync(WellKnownFolder.Desktop)
        });

        // A cancelled dialog gives an empty list, and FirstOrDefault turns that into null;
        // TryGetLocalPath is also null for an item with no local path.
        return result.FirstOrDefault()?.TryGetLocalPath();
    }

    public static async Task<string> CreateSaveTemplateWindow()
    {
        var storage = GetWindow().StorageProvider;
        // DefaultExtension is added to a typed file name that has no extension.
        var result = await storage.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = Write, FileTypeChoices = filter, DefaultExtension = "xml",
            SuggestedStartLocation = await storage.TryGetWellKnownFolderAsync(WellKnownFolder.Desktop)
        });

        // The save picker returns null when cancelled.
        return result?.TryGetLocalPath();
    }


    /// <summary>
    /// Works only with a classic desktop application lifetime, since the cast result is used
    /// without a null check.
    /// </summary>
    private static Window GetWindow()
    {
        return (Application.Current.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime).MainWindow;
    }
}
