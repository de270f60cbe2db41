/*
 * Window that starts packing as soon as it opens and reports the result in its status text. Pack
 * gets the zip starter from the Splat locator and awaits it with a token that closing the window
 * cancels. Only on success does it store ZipFilePath and enable the folder button. Any failure,
 * including a missing registration or cancellation, is logged and shown instead.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.LogModule.Helper;
using Splat;

namespace OBDEREX.Desk.Modules.LogModule.Views;

/// <summary>
/// "Spakuj logi": packs the log folder into a zip as soon as the window opens, then shows where
/// the zip is and offers to open its folder or send the logs by e-mail (the DataContext's Wyslij).
/// </summary>
public class PackLogs : Window
{
    private readonly TextBlock _status;
    private readonly Button _otworzFolder;
    private readonly CancellationTokenSource _cancellation = new();

    public string? ZipFilePath { get; private set; }

    /// <summary>
    /// The pack started on Opened, kept so callers can await it; it stays null until the window has
    /// opened.
    /// </summary>
    public Task? Packing { get; private set; }

    public PackLogs()
    {
        AvaloniaXamlLoader.Load(this);
        _status = this.FindControl<TextBlock>("Status")!;
        _otworzFolder = this.FindControl<Button>("OtworzFolder")!;
        // Pack enables this button only after ZipFilePath is set. ShowInFolder errors are logged
        // and shown in the status text, not thrown.
        _otworzFolder.Click += (_, _) =>
        {
            try
            {
                Locator.Current.GetService<IZipLogStarter>()?.ShowInFolder(ZipFilePath!);
            }
            catch (Exception e)
            {
                LoggerProvider.Instance.ForContext<PackLogs>().Error(e, "ShowInFolder");
                _status.Text = $"Nie można otworzyć folderu {Path.GetDirectoryName(ZipFilePath)}: {e.Message}";
            }
        };
        this.FindControl<Button>("Zamknij")!.Click += (_, _) => Close();
        Opened += (_, _) => Packing = Pack();
        Closed += (_, _) => _cancellation.Cancel();
    }

    private async Task Pack()
    {
        var logger = LoggerProvider.Instance.ForContext<PackLogs>();
        try
        {
            var starter = Locator.Current.GetService<IZipLogStarter>() ?? throw new InvalidOperationException("IZipLogStarter is not registered");
            ZipFilePath = await starter.Start(_cancellation.Token);
            _status.Text = $"Logi spakowano do pliku {ZipFilePath}";
            _otworzFolder.IsEnabled = true;
        }
        catch (Exception e)
        {
            logger.Error(e, "PackLogs");
            _status.Text = $"Błąd podczas pakowania logów: {e.Message}";
        }
    }
}
