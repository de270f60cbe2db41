/*
 * Writes downloaded content into a fresh per-session directory and records each written path in a
 * log file for later cleanup. Every write strips invalid filename characters, asks PathHelper for
 * a directory built from the id plus a GUID without dashes, and shortens the base name to fit the
 * path budget. PathHelper then writes the content, and the path it returns is appended as one line
 * to the file named by PathsProvider. Both overloads follow the same steps and differ only in how
 * the content is passed and awaited.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.IO;
using OBDEREX.Desk.IO.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using Serilog;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Providers
{
    [ExcludeFromCodeCoverage(Justification = "IO system operations")]   
    public class StorageProvider : IStorageProvider
    {
        private ILogger _logger;
        /// <summary>
        /// Budget for the directory path plus the file name combined; the truncation in
        /// WriteFileToPath is measured against it.
        /// </summary>
        private static int MaxFilePathLength = 255;
        private readonly string _fileLog;
        
        public StorageProvider(ILogger logger)
        {            
            _logger = logger;
            _fileLog = PathsProvider.Instance.AppConfigurationPathFileLogging();
        }

        /// <summary>
        /// Creates the log file if it is missing, then appends the path followed by a newline.
        /// Missing-directory, access and not-supported errors are logged and swallowed, so a failed
        /// record does not fail the write that came before it. Other exceptions, such as
        /// IOException, still propagate. An empty path is skipped.
        /// </summary>
        private async Task AppendForCleanup(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                await Task.CompletedTask;
                return;
            }

            try
            {
                if (!File.Exists(_fileLog))
                {
                    var file = File.Create(_fileLog, 0, FileOptions.None);
                    await file.DisposeAsync();
                }

                await File.AppendAllTextAsync(_fileLog, $"{filePath}" + Environment.NewLine, new CancellationToken());
            }
            catch (DirectoryNotFoundException e)
            {
                _logger.Error(e, "Directory not found file : {File}", _fileLog);
            }
            catch (UnauthorizedAccessException e)
            {
                _logger.Error(e, "Unauthorized to append file : {File}", _fileLog);
            }
            catch (NotSupportedException e)
            {
                _logger.Error(e, "Not supported to append file : {File}", _fileLog);
            }
        }

        /// <summary>
        /// Rejects null and empty input before PathHelper builds the directory from the parts.
        /// </summary>
        public string GetOrCreateSessionDirectory(params string[] parametry)
        {
            ArgumentNullException.ThrowIfNull(parametry, nameof(parametry));
            if (parametry.Length == 0)
            {
                throw new ArgumentException($"Value cannot be an empty collection.", nameof(parametry));
            }

            return PathHelper.Instance.SessionDirectory(parametry);
        }

        private string RemoveInvalidChars(string filename)
        {
            // Splitting on the invalid characters and joining the pieces drops them. For example,
            // "a/b.txt" becomes "ab.txt", since '/' is invalid on every platform.
            return string.Concat(filename.Split(Path.GetInvalidFileNameChars()));
        }

        public async Task<string> WriteFileToPath(byte[] content, string id, string fileName)
        {
            fileName = RemoveInvalidChars(fileName);

            var path = GetOrCreateSessionDirectory(id, Guid.NewGuid().ToString().Replace(@"-", string.Empty));

            var fileInfo = new FileInfo(fileName);
            // Worked example: a path of 200 characters and the extension ".pdf" give 255 - 200 - 4
            // = 51. A 60-character base name is then cut to 51, giving a name of 55 characters. If
            // the path and extension alone exceed 255, the value is negative and Substring throws
            // ArgumentOutOfRangeException.
            int maxBaseNameLength = MaxFilePathLength - path.Length - fileInfo.Extension.Length;

            if (fileName.Length - fileInfo.Extension.Length > maxBaseNameLength)
            {
                var baseName = fileName.Substring(0, fileName.Length - fileInfo.Extension.Length);

                fileName = baseName.Substring(0, maxBaseNameLength) + fileInfo.Extension;
            }

            var file = await PathHelper.Instance.WriteFileToPath(content, path, fileName);

            // Records the path only after the write has finished, so failed writes are never
            // listed.
            await AppendForCleanup(file);

            return file;
        }

        public Task<string> WriteFileToPath(Stream content, string id, string fileName)
        {
            fileName = RemoveInvalidChars(fileName);

            var path = GetOrCreateSessionDirectory(id, Guid.NewGuid().ToString().Replace(@"-", string.Empty));

            var fileInfo = new FileInfo(fileName);
            int maxBaseNameLength = MaxFilePathLength - path.Length - fileInfo.Extension.Length;

            if (fileName.Length - fileInfo.Extension.Length > maxBaseNameLength)
            {
                var baseName = fileName.Substring(0, fileName.Length - fileInfo.Extension.Length);

                fileName = baseName.Substring(0, maxBaseNameLength) + fileInfo.Extension;
            }

            // ContinueWith with an async lambda yields a nested task, and Unwrap flattens it. The
            // returned task therefore completes only after the cleanup record is appended. A
            // failed write surfaces through t.Result as an AggregateException.
            return PathHelper.Instance.WriteFileToPath(content, path, fileName)
                .ContinueWith(async (t) =>
                {
                    var file = t.Result;

                    await AppendForCleanup(file);

                    return file;
                }).Unwrap();          
        }
    }
}
