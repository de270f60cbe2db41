/*
 * Builds Avalonia file-picker options through chained extension calls and then opens an open or
 * save dialog on the main window's storage provider. Every setter writes one property and returns
 * the same instance it received, so calls chain from CreateOpenFileDialog or CreateSaveFileDialog.
 * The dialog methods come last in a chain, because they hand the finished options to the provider
 * and return its task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;

namespace QUADARIO.Module.Common.Helpers
{
    /// <summary>
    /// Fluent helpers that build Avalonia picker options and open dialogs on the main window's
    /// storage provider.
    /// </summary>
    public static class FileDialogHelper
    {
        /// <summary>
        /// Resolved once, when the class is first used.
        /// </summary>
        private static string Desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        public static FilePickerSaveOptions CreateSaveFileDialog() => new();

        public static FilePickerOpenOptions CreateOpenFileDialog() => new();

        /// <summary>
        /// The generic constraint keeps the concrete options type through the chain, e.g.
        /// CreateSaveFileDialog().SetTitle("Save").SetInitialFileName("a.txt").SaveFileDialogAsync()
        /// still type-checks at the last call.
        /// </summary>
        public static TPickerOptions SetTitle<TPickerOptions>(this TPickerOptions data, string title)
                where TPickerOptions : PickerOptions, new()
        {
            // The fallback instance is only a local copy; a null data still fails on the next
            // line.
            data.CreatePickerOptions();
            data.Title = title;
            return data;
        }

        public static TPickerOptions SetInitialDirectory<TPickerOptions>(this TPickerOptions data, IStorageFolder directory)
                where TPickerOptions : PickerOptions, new()
        {
            data.CreatePickerOptions();
            data.SuggestedStartLocation = directory;
            return data;
        }

        /// <summary>
        /// Calling AllowMultipleSelection() with no argument turns multiple selection on; pass
        /// false to turn it off.
        /// </summary>
        public static FilePickerOpenOptions AllowMultipleSelection(this FilePickerOpenOptions data, bool value = true)
        {
            data.CreatePickerOptions();
            data.AllowMultiple = value;
            return data;
        }

        public static FilePickerOpenOptions SetExtensions(this FilePickerOpenOptions data, params FilePickerFileType[] extensions)
        {
            data.CreatePickerOptions();
            // The params array is copied into a new list, so later edits to the array do not reach
            // the options; calling with no arguments sets an empty filter.
            data.FileTypeFilter = extensions.ToList();
            return data;
        }

        public static FilePickerSaveOptions SetExtensions(this FilePickerSaveOptions data, params FilePickerFileType[] extensions)
        {
            data.CreatePickerOptions();
            // The save dialog takes the same file types as choices rather than as an open filter.
            data.FileTypeChoices = extensions.ToList();
            return data;
        }

        public static FilePickerSaveOptions SetInitialFileName(this FilePickerSaveOptions data, string initalFileName)
        {
            data.CreatePickerOptions();
            data.SuggestedFileName = initalFileName;
            return data;
        }

        public static Task<IReadOnlyList<IStorageFile>> OpenFileDialogAsync(this FilePickerOpenOptions data)
        {
            data.CreatePickerOptions();
            // The provider is looked up only at this point, so an options object can be built
            // before the main window exists.
            return GetStorageProvider().OpenFilePickerAsync(data);
        }

        public static Task<IStorageFile?> SaveFileDialogAsync(this FilePickerSaveOptions data)
        {
            data.CreatePickerOptions();
            // The nullable result type lets the provider return no file.
            return GetStorageProvider().SaveFilePickerAsync(data);
        }

        /// <summary>
        /// Works only under the classic desktop lifetime with a main window; any other lifetime
        /// throws.
        /// </summary>
        private static IStorageProvider GetStorageProvider()
        {
            if (Application.Current is not null)
            {
                // A missing application falls through to the ArgumentException below, and so does
                // a lifetime other than the classic desktop one.
                if (Application.Current.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                {
                    // Throws when the main window is not yet set, e.g. before startup completes.
                    return desktop.MainWindow?.StorageProvider ?? throw new ArgumentNullException(nameof(desktop.MainWindow));
                }
            }

            throw new ArgumentException("provider unavailable");
        }

        private static TPickerOptions CreatePickerOptions<TPickerOptions>(this TPickerOptions data) where TPickerOptions : PickerOptions, new()
        {
            // The new instance replaces only this method's own parameter; callers ignore the
            // return value.
            data = data ?? new TPickerOptions();
            return data;
        }
    }
}
