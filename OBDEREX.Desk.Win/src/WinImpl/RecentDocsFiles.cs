/*
 * Performs, on the real system, the file, folder, environment and shell calls that RecentDocsWin
 * requests through IRecentDocsFiles. These include SHAddToRecentDocs through P/Invoke and reading
 * .lnk targets through the shell link COM interfaces.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.Common.Providers;

namespace OBDEREX.Desk.Win.WinImpl;

/// <summary>
/// Wrapper for System.IO and other classes with File system
/// </summary>
[ExcludeFromCodeCoverage(Justification = "WinApi")]
internal class RecentDocsFiles : IRecentDocsFiles
{
    private static string? _sessionDirectory;

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern void SHAddToRecentDocs(ShellAddToRecentDocsFlags flag, string path);

    public string EnvironmentGetFolderPath(Environment.SpecialFolder folder)
    {
        return Environment.GetFolderPath(folder);
    }

    /// <summary>
    /// Read from PathsProvider once, then served from the static field for every instance.
    /// </summary>
    public string SessionDirectory => _sessionDirectory ??= PathsProvider.Instance.SessionDirectory();

    public bool FileExists(string path) => File.Exists(path);

    public List<string> DirectoryGetFiles(string recentPath)
    {
        return Directory.GetFiles(recentPath)?.ToList() ?? [];
    }

    public void FileDelete(string path) => File.Delete(path);

    public bool DirectoryExists(string recentPath)
    {
        return Directory.Exists(recentPath);
    }

    /// <summary>
    /// Drops entries with blank or no longer existing targets and orders the rest by last write
    /// time, oldest first, returning full paths. A null list yields an empty one.
    /// </summary>
    public List<string> FilterAndSort(List<Tuple<string, string>> files)
    {
        return files?
            .Where(x => !string.IsNullOrWhiteSpace(x.Item2))
            .Select(x => new FileInfo(x.Item2))
            .Where(x=>x.Exists)
            .OrderBy(x=>x.LastWriteTime)
            .Select(x => x.FullName)
            .ToList() ?? [];
    }

    public Task ShAddToRecentDocs(ShellAddToRecentDocsFlags flag, string path, CancellationToken cancellationToken = default)
    {
        // Runs the native call on the thread pool. The token is checked only before the call
        // starts.
        return Task.Run(() =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            SHAddToRecentDocs(flag, path);
        }, cancellationToken);
    }
    
    public string ResolveShortcut(string shortcutPath)
    {
        // Only an existing file ending in .lnk, in any letter case, is opened; anything else
        // resolves to an empty string.
        if (!shortcutPath.ToLower().EndsWith(".lnk") || !File.Exists(shortcutPath))
        {
            return string.Empty;
        }

        var link = new ShellLink() as IShellLink;
        (link as IPersistFile)?.Load(shortcutPath, 0);
        var sb = new StringBuilder(260);
        link?.GetPath(sb, sb.Capacity, IntPtr.Zero, 0);
        return sb.ToString();
    }
}
