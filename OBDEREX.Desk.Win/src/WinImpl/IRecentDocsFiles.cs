using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Win.WinImpl;

/// <summary>
/// The file system and shell calls RecentDocsWin makes, so it can be tested without them.
/// </summary>
public interface IRecentDocsFiles
{
    string SessionDirectory { get; }

    string EnvironmentGetFolderPath(Environment.SpecialFolder folder);

    bool FileExists(string path);

    List<string> DirectoryGetFiles(string recentPath);

    void FileDelete(string path);

    bool DirectoryExists(string recentPath);

    List<string> FilterAndSort(List<Tuple<string, string>> files);

    Task ShAddToRecentDocs(ShellAddToRecentDocsFlags flag, string path, CancellationToken cancellationToken = default);

    string ResolveShortcut(string shortcutPath);
}

/// <summary>
/// What the path argument of SHAddToRecentDocs is.
/// </summary>
public enum ShellAddToRecentDocsFlags
{
    Pidl = 1,
    PathA = 2,
    PathW = 3,
}

/// <summary>
/// The shell's link object (CLSID_ShellLink).
/// </summary>
[ComImport]
[Guid("00021401-0000-0000-C000-000000000046")]
public class ShellLink
{
}
