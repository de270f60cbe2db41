/*
 * Maintains the Windows recent-documents list through the IRecentDocsFiles wrapper. RecentDocsWin
 * adds paths and clears the whole list. It also purges every Recent shortcut pointing into the
 * session directory, then rebuilds the list from the remaining targets. The container hands out
 * the decorator, which logs and swallows any exception from these steps.
 */
using Serilog;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Buffers;
using System.Linq;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Interfaces;

namespace OBDEREX.Desk.Win.WinImpl;

public class RecentDocsWin: IRecentDocs
{
    private readonly IRecentDocsFiles _recentDocsFiles;

    public RecentDocsWin(IRecentDocsFiles recentDocsFiles)
    {
        _recentDocsFiles = recentDocsFiles;
    }
    
    public async Task AddFile(string path)
    {
        await _recentDocsFiles.ShAddToRecentDocs(ShellAddToRecentDocsFlags.PathW, path);
    }
    public async Task ClearAll()
    {
        // A Pidl flag with a null path empties the whole recent-documents list, and RemoveFile
        // depends on this before re-adding.
        await _recentDocsFiles.ShAddToRecentDocs(ShellAddToRecentDocsFlags.Pidl, null);
    }

    /// <summary>
    /// This field is static, so the Recent folder path is looked up once and shared by every
    /// instance.
    /// </summary>
    private static string? _recentPath;

    public async Task RemoveFile(string path)
    {
        var fileInfo = new FileInfo(path);
        // The given path only gates the purge. If it does not exist nothing happens; otherwise the
        // removal below is not limited to that path.
        if (!_recentDocsFiles.FileExists(path))
        {
            return;
        }

        if (_recentPath == null) 
            _recentPath = _recentDocsFiles.EnvironmentGetFolderPath(Environment.SpecialFolder.Recent);
        if (!_recentDocsFiles.DirectoryExists(_recentPath))
        {
            return;
        }

        var pathOfApp = _recentDocsFiles.SessionDirectory;
        var files = _recentDocsFiles.DirectoryGetFiles(_recentPath)?.ToList() ?? [];
        if (files is { Count: <= 0 })
        {
            return;
        }

        // Pairs each Recent entry with its shortcut target. Non-.lnk files and missing shortcuts
        // resolve to an empty string.
        var list = files?.Select(x=>new Tuple<string, string>(x,_recentDocsFiles.ResolveShortcut(x)))?.ToList() ?? [];
        var removed = false;
        if (list is { Count: > 0 })
        {
            foreach (var keyValue in list)
            {
                // The prefix match ignores case. For example, target "c:\app\session\a.docx"
                // matches session directory "C:\App\Session", so that shortcut file is deleted.
                if (!string.IsNullOrEmpty(keyValue.Item2)
                    && keyValue.Item2.ToLower().StartsWith(pathOfApp.ToLower()))
                {
                    removed = true;
                    _recentDocsFiles.FileDelete(keyValue.Item1);
                }
            }
        }

        if (!removed)
        {
            return;
        }

        // The list is emptied and rebuilt from the remaining targets. FilterAndSort narrows these
        // to existing files, oldest first, so the newest is added last.
        await ClearAll();
        list.RemoveAll(x => x.Item2.ToLower().StartsWith(pathOfApp.ToLower()));
        if (list is { Count: > 0 })
        {
            foreach (var item in _recentDocsFiles.FilterAndSort(list))
            {
                await AddFile(item);
            }
        }
    }
}

[ExcludeFromCodeCoverage]
public class RecentDocsLogDecorator: IRecentDocs
{
    private static ILogger? _logger;
    private readonly IRecentDocs _recentDocs;

    private ILogger Logger
    {
        get
        {
            if (_logger == null)
                _logger = Log.ForContext<RecentDocsLogDecorator>();
            return _logger;
        }
    }

    public RecentDocsLogDecorator(IRecentDocs recentDocs)
    {
        _recentDocs = recentDocs ?? throw new ArgumentNullException(nameof(recentDocs));
    }

    public async Task AddFile(string path)
    {
        try
        {
            await _recentDocs.AddFile(path);
        }
        catch (Exception e)
        {
            Logger.Error(e, "Error in AddFile {Path}", path);
        }
    }

    public async Task ClearAll()
    {
        try
        {
            await _recentDocs.ClearAll();
        }
        catch (Exception e)
        {
            Logger.Error(e, "Error in ClearAll");
        }
    }

    public async Task RemoveFile(string path)
    {
        try
        {
            await _recentDocs.RemoveFile(path);
        }
        catch (Exception e)
        {
            Logger.Error(e, "Error in RemoveFile {Path}", path);
        }
    }
} 
