/*
 * Packs the log folder into a zip through the log view model's command. The test points the data
 * home at a temporary folder and writes one log file there. It runs the command inside a headless
 * session, then polls for the archive until it opens. TestApp supplies the headless application
 * that this file and the view test start.
 */
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Headless;
using ICSharpCode.SharpZipLib.Zip;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.LogModule.Helper;
using OBDEREX.Desk.Modules.LogModule.ViewModels;
using Splat;

namespace Persistence.Tests;

public class TestApp : Application
{
    /// <summary>
    /// HeadlessUnitTestSession.StartNew(typeof(TestApp)) builds the application from this method,
    /// on the headless platform with default options.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

public class PackLogsTests
{
    [Fact]
    public async Task Spakuj_logi_packs_the_log_folder_into_a_zip()
    {
        using var db = new TempDatabase();
        // Reset in the finally block below, whatever the test outcome.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", db.Directory);
        try
        {
            PathsProvider.Instance.CreateDirectories();
            // The only file in the log folder, so the archive should hold exactly this one entry.
            File.WriteAllText(Path.Combine(PathsProvider.Instance.AppConfigurationLogs(), "log20261213.txt"), "wpis");
            Locator.CurrentMutable.RegisterConstant(new PaginatorModel());
            Locator.CurrentMutable.RegisterConstant<IZipLogStarter>(new ZipLogStarter(new ZipLogHelper()));
            using var session = HeadlessUnitTestSession.StartNew(typeof(TestApp));

            var entries = await session.Dispatch(async () =>
            {
                var vm = new LogViewModel();
                using var active = vm.Activator.Activate();
                // The archive can still be absent or half written after the command returns, which
                // is why the loop below polls.
                await vm.ZipCommand.Execute();
                // Up to 200 tries at 50 ms, about 10 seconds. An archive that fails to open is
                // tried again.
                for (var i = 0; i < 200; i++)
                {
                    var zip = Directory.GetFiles(PathsProvider.Instance.AppConfigurationPath(), "Logi_*.zip").SingleOrDefault();
                    if (zip != null)
                    {
                        try
                        {
                            using var file = new ZipFile(zip);
                            return file.Cast<ZipEntry>().Select(x => x.Name).ToList();
                        }
                        catch (Exception e) when (e is ZipException or IOException)
                        {
                            // still being written
                        }
                    }
                    await Task.Delay(50);
                }
                // No readable archive in time: the empty list then fails the assertion below.
                return new List<string>();
            }, CancellationToken.None);

            // The entry is the bare file name, with no folder path inside the archive.
            Assert.Equal(new[] { "log20261213.txt" }, entries);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        }
    }
}
