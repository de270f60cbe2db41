using System.Diagnostics;
using OBDEREX.Desk.Common.Providers;

namespace OBDEREX.Desk.Modules.LogModule.Helper;

public interface IZipLogStarter
{
    /// <summary>
    /// Packs the log folder into a new zip in the configuration folder and returns its path.
    /// </summary>
    Task<string> Start(CancellationToken token);

    /// <summary>
    /// Opens the folder that holds the zip with the system's file browser.
    /// </summary>
    void ShowInFolder(string zipFilePath);
}

public class ZipLogStarter : IZipLogStarter
{
    private readonly IZipLogHelper _zipLogHelper;

    public ZipLogStarter(IZipLogHelper zipLogHelper)
    {
        _zipLogHelper = zipLogHelper ?? throw new ArgumentNullException(nameof(zipLogHelper));
    }

    public Task<string> Start(CancellationToken token)
    {
        var zipFilePath = PathsProvider.PathCombine(PathsProvider.Instance.AppConfigurationPath(), $"Logi_{DateTime.Now:yyyyMMdd_HHmmss}.zip");
        return Task.Run(() => _zipLogHelper.CreateZip(PathsProvider.Instance.AppConfigurationLogs(), zipFilePath), token);
    }

    public void ShowInFolder(string zipFilePath)
    {
        Process.Start(new ProcessStartInfo(Path.GetDirectoryName(zipFilePath)!) { UseShellExecute = true });
    }
}
