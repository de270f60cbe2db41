/*
 * Reads a file's bytes through a temporary copy instead of the original.
 * CopyFileAndGetCopiedFileInfo copies the file into the temp directory under a new GUID name,
 * retrying as needed. GetBinaryContent reads that copy and then removes it through DeleteFile. The
 * caller's locker object guards both the copy loop and the read, so callers sharing one locker
 * never run those steps concurrently.
 */
using System.Diagnostics.CodeAnalysis;
using OBDEREX.Desk.Common.Providers;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;

[ExcludeFromCodeCoverage]
public static class WatchedFileDataExtensions
{
    private static readonly ILogger _logger = LoggerProvider.Instance.ForContext("SourceContext", nameof(WatchedFileDataExtensions));

    public static byte[] GetBinaryContent(this FileInfo data, object locker)
    {
        byte[] result;
        // A null result from the copy step means the source was missing or every retry failed.
        // That case yields an empty array, not an exception.
        var copiedFile = CopyFileAndGetCopiedFileInfo(data, locker);

        if (copiedFile is not { Exists: true })
        {
            return [];
        }

        lock (locker)
        {
            using var fs = new FileStream(copiedFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var br = new BinaryReader(fs);
            result = br.ReadBytes((int)fs.Length);
        }

        // Deletion runs after the lock is released. A failed delete is only logged, so the
        // temporary copy can remain on disk.
        DeleteFile(copiedFile);

        return result;
    }

    /// <summary>
    /// Returns true only when the file existed and was deleted. A missing file, or an exception
    /// (which is logged), gives false.
    /// </summary>
    public static bool DeleteFile(this FileInfo file)
    {
        try
        {
            if (file.Exists)
            {
                File.Delete(file.FullName);
                return true;
            }
        }
        catch (Exception ex)
        {
            _logger?.Warning(ex, "Nie udało się usunąć pliku {0}", file.FullName);
        }

        return false;
    }

    public static FileInfo CopyFileAndGetCopiedFileInfo(this FileInfo fileInfo, object locker)
    {
        if (fileInfo is null || !fileInfo.Exists)
        {
            _logger?.Warning("Brak pliku {0}", fileInfo?.FullName);
            return null;
        }

        if (fileInfo.DirectoryName != null)
        {
            var tempFileName = PathsProvider.PathCombine(PathsProvider.Temp(), $"{Guid.NewGuid()}.{fileInfo.Extension}");

            lock (locker)
            {
                var counter = 0;

                // The loop makes up to 11 attempts, with counter running from 0 to 10, and waits 2
                // seconds after each failed attempt. A source that never copies therefore blocks
                // the thread and holds the lock for about 22 seconds, then falls through to the
                // null return.
                do
                {
                    try
                    {
                        File.Copy(fileInfo.FullName, tempFileName, true);
                        var sourceFile = new FileInfo(tempFileName);
                        var originalFile = new FileInfo(fileInfo.FullName);

                        // A fresh FileInfo rereads the source's current length. A copy shorter
                        // than the source at that moment counts as a failed attempt.
                        if (sourceFile.Exists && (sourceFile.Length >= originalFile.Length))
                        {
                            _logger?.Debug("Skopiowano plik {0} do {1}", fileInfo.FullName, tempFileName);
                            return sourceFile;
                        }
                    }
                    catch (IOException ioex)
                    {
                        // Only IOException is caught and retried; any other exception leaves the
                        // method.
                        _logger?.Warning(ioex, "Błąd podczas kopiowania pliku {0} do {1}", fileInfo.FullName, tempFileName);
                    }

                    counter++;
                    Task.Delay(2000).Wait();
                }
                while (counter <= 10);
            }
        }

        _logger?.Warning("Brak ścieżki do pliku {0}", fileInfo.FullName);
        return null;
    }
}
