/*
 * Sets up a local working copy of a downloaded document. SessionInitialization creates a hidden,
 * timestamp-named temp folder under the first base path that works. It then reserves an empty file
 * there, named after the document or, failing that, after its id. Save streams the download into
 * that file, after which callers can mark it read-only, copy it to a ".tmp" duplicate, hash either
 * copy with MD5, delete the duplicate and watch the file for changes. DirPath, FileName, FilePath
 * and IsValid are set by initialization and read by every later method, so initialization must
 * succeed first; Config, resolved at construction, supplies the chunk size and the retry count and
 * interval.
 */
using Autofac;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using Serilog;
using Serilog.Events;
using garvatra.proxy.service;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW
{
    public class DiskFileSession : IDisposable
    {
        /// <summary>
        /// Created once by StartMonitoring and released in Dispose; while it is non-null, further
        /// StartMonitoring calls return without doing anything.
        /// </summary>
        private FileSystemWatcher _watcher;

        /// <summary>
        /// True only after initialization reserved a file that exists; Save later resets it to
        /// whether the written file exists.
        /// </summary>
        public bool IsValid { get; protected set; }
        protected SessionConfig Config { get; set; }
        public ILifetimeScope Container { get; protected set; }
        public ILogger Logger { get; set; }
        public string DirPath { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// Derived from FilePath on every read, e.g. "C:\t\doc.pdf" gives "C:\t\doc.pdf.tmp"; with
        /// FilePath null the result is just ".tmp".
        /// </summary>
        public string FileDuplicatePath
        {
            get
            {
                return $"{FilePath}.tmp";
            }
        }
        /// <summary>
        /// Runs on the watcher's event thread, not the caller's; it must be set before
        /// StartMonitoring or monitoring is not started.
        /// </summary>
        public Action OnFileChanged { get; set; }

        /// <summary>
        /// SessionConfig is resolved once here, so a container without that registration makes
        /// construction throw.
        /// </summary>
        public DiskFileSession(ILifetimeScope container, ILogger logger)
        {
            Container = container ?? throw new ArgumentNullException(nameof(container));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            Config = container.Resolve<SessionConfig>();
        }

        /// <summary>
        /// Only a null document throws; every other failure is logged and swallowed, so callers
        /// must check IsValid. Only IsValid is reset; DirPath, FileName and FilePath keep earlier
        /// values unless a step replaces them.
        /// </summary>
        public void SessionInitialization(AddInSprawdzDaneResponse dokument)
        {
            if (dokument is null)
                throw new ArgumentNullException(nameof(dokument), $"Brak informacji o dokumencie");
            Logger.Debug("disk session init DokumentId:{DokumentId}", dokument.DokumentId);
            try
            {
                IsValid = false;

                // 1

                string basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Default base path, used unless the user-scope variable below is set.
                basePath = Path.Combine(basePath, "Temp", "ezdpuw");
                try
                {
                    // Any non-null value replaces the default; an error while reading it is logged
                    // and the default is kept.
                    var tempDirFromEnvVariable = Environment.GetEnvironmentVariable("TEMP_FORPUW", EnvironmentVariableTarget.User);
                    if (tempDirFromEnvVariable is { })
                    {
                        Logger.Debug("TEMP_FORPUW: {TempEzdGarvatra}", tempDirFromEnvVariable);
                        basePath = tempDirFromEnvVariable;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Warning(ex, "TEMP_FORPUW");
                }
                // Up to three base paths are tried in order, each getting a new subfolder; a path
                // counts only if the folder really exists afterwards.
                var dstDirPath = TryCreateDstDir(basePath, 1);
                if (!Directory.Exists(dstDirPath))
                {
                    // Second attempt uses the process TEMP variable.
                    basePath = Environment.GetEnvironmentVariable("TEMP");
                    basePath = Path.Combine(basePath, "ezdpuw");
                    dstDirPath = TryCreateDstDir(basePath, 2);
                }
                if (!Directory.Exists(dstDirPath))
                {
                    basePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    basePath = Path.Combine(basePath, "ezdpuw");
                    dstDirPath = TryCreateDstDir(basePath, 3);
                }
                if (Directory.Exists(dstDirPath))
                {
                    DirPath = dstDirPath;
                }
                else
                {
                    // Leaves IsValid false and DirPath unchanged, so no file is reserved.
                    Logger.Warning("temp dir failed");
                    return;
                }
                Logger.Debug("temp dir dst path {0}", DirPath);

                // 2

                string destFileName = GetValidFileName(dokument.DokumentNazwa);
                string ext = string.Empty;
                try
                {
                    ext = Path.GetExtension(destFileName);

                }
                catch (Exception ex)
                {
                    Logger.Warning(ex, "get extension {DokumentNazwa}", destFileName);
                }
                // The fallback runs only when Path.GetExtension yields nothing or throws; an empty
                // extension is only logged and does not stop file creation.
                if (string.IsNullOrEmpty(ext))
                {
                    ext = GetExtension(destFileName);
                }
                if (string.IsNullOrEmpty(ext))
                {
                    Logger.Warning(@"file extension not found {0} {1}", dokument.DokumentNazwa, destFileName);
                }
                // First attempt uses the cleaned document name; TryCreateDstPath refuses a file
                // that already exists, so an existing file is never reused here.
                var filePath = TryCreateDstPath(destFileName, DirPath, 1);
                if (!string.IsNullOrEmpty(filePath))
                {
                    IsValid = File.Exists(filePath);
                    if (IsValid)
                    {
                        FileName = destFileName;
                        FilePath = filePath;
                    }
                }

                // 3

                if (!IsValid)
                {
                    // 3.1
                    destFileName = $"{dokument.DokumentId}.{ext}";
                    // With an empty extension the name ends in a dot, so the bare id is used, e.g.
                    // id 42 gives "42." and then "42".
                    if (destFileName.EndsWith("."))
                    {
                        destFileName = dokument.DokumentId.ToString();
                    }
                    filePath = TryCreateDstPath(destFileName, DirPath, 2);
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        IsValid = File.Exists(filePath);
                        if (IsValid)
                        {
                            FileName = destFileName;
                            FilePath = filePath;
                        }
                    }
                }

                if (IsValid)
                {
                    Logger.Information("dst path {0}", FilePath);
                }
                else
                {
                    Logger.Error("no temp dst path");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "init disk session {Dokument}", dokument == null ? -1 : dokument.DokumentId);
            }
        }

        /// <summary>
        /// Returns the created folder path or an empty string; an empty result makes the caller's
        /// Directory.Exists check fail, so it moves on to the next base path. The folder name is
        /// the local time to the millisecond, as 17 digits.
        /// </summary>
        private string TryCreateDstDir(string dirBasePath, int attempt)
        {
            try
            {
                string dirName = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                string dirPath = Path.Combine(dirBasePath, dirName);

                EnsureDir(dirPath);

                Logger.Debug("try temp dir #{2} {1} {0}", dirPath, Directory.Exists(dirPath), attempt);
                if (Directory.Exists(dirPath))
                {
                    return dirPath;
                }
                else
                {
                    Logger.Debug("temp dir not exists");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "try temp dir #{1} {0}", dirBasePath, attempt);
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates an empty placeholder and disposes the handle at once so Save can reopen the
        /// file. Returns an empty string if the file already exists or creation fails; attempt is
        /// used only in log messages.
        /// </summary>
        private string TryCreateDstPath(string fileName, string dirBasePath, int attempt)
        {
            try
            {
                string filePath = Path.Combine(dirBasePath, fileName);
                if (!File.Exists(filePath))
                {
                    Logger.Verbose("try temp file #{1} {0}", filePath, attempt);
                    File.Create(filePath).Dispose();
                    if (File.Exists(filePath))
                    {
                        return filePath;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "try temp file #{1} {0}", fileName, attempt);
            }
            return string.Empty;
        }

        /// <summary>
        /// A name made only of invalid characters becomes empty; Path.Combine then yields the
        /// folder itself, File.Create fails and is logged, and initialization falls back to the
        /// id-based name.
        /// </summary>
        private static string GetValidFileName(string fileName)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            var validChars = fileName.Where(x => !invalidChars.Contains(x));
            return new string(validChars.ToArray());
        }

        /// <summary>
        /// Creates the folder and marks it Hidden and NotContentIndexed through the DirectoryInfo
        /// initializer; errors are only logged, and the caller decides by checking whether the
        /// folder exists.
        /// </summary>
        private void EnsureDir(string dirPath)
        {
            try
            {
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                    var di = new DirectoryInfo(dirPath)
                    {
                        Attributes = FileAttributes.Directory | FileAttributes.NotContentIndexed | FileAttributes.Hidden
                    };
                    di.Create();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"ensure dir {dirPath}");
            }
        }

        /// <summary>
        /// Trims the name and returns the text after the last dot without the dot, lower-cased: "
        /// Report.PDF " gives "pdf", "name." gives an empty string.
        /// </summary>
        static string GetExtension(string fileName)
        {
            fileName = fileName == null ? string.Empty : fileName.Trim();
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            if (fileName.Contains("."))
            {
                var dotIndex = fileName.LastIndexOf('.');
                if (dotIndex >= 0)
                {
                    return fileName.Substring(dotIndex + 1).ToLower();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A null argument throws from the logging line before the try. A null stream or any write
        /// failure is logged and returns false. True means the stream was read to its end.
        /// FileMode.Create truncates the placeholder reserved during initialization, and the source
        /// stream is not disposed here.
        /// </summary>
        public bool Save(AddInDownloadFileResponse dokumentDownload)
        {
            Logger.Debug("save {0} {1} {2} {3}", dokumentDownload.FileByteStream is { }, dokumentDownload.FileLength, FileName, File.Exists(FilePath));
            try
            {
                Stream sr = dokumentDownload.FileByteStream;
                using (var fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
                {
                    // A chunk size of zero makes the first Read return 0, leaving an empty file
                    // and returning true; a negative size throws on allocation and returns false.
                    int chunkSize = Config.SaveChunkSize;
                    byte[] chunk = new byte[chunkSize];
                    int totalBytes = 0;
                    while (true)
                    {
                        int readBytes = sr.Read(chunk, 0, chunkSize);
                        // The check skips formatting the per-chunk message when verbose logging is
                        // off, since this runs once per chunk.
                        if (Logger.IsEnabled(LogEventLevel.Verbose))
                        {
                            Logger.Verbose("save rb {0} tb {1}", readBytes, totalBytes.ToString());
                        }
                        if (readBytes == 0)
                        {
                            break;
                        }
                        fs.Write(chunk, 0, readBytes);
                        totalBytes += readBytes;
                    }
                    // Closed before FileInfo is read so the logged length covers all written
                    // bytes; the using block's later dispose is harmless.
                    fs.Close();

                    Logger.Verbose($"save file complete");

                    var fiSrc = new FileInfo(FilePath);
                    IsValid = fiSrc.Exists;
                    Logger.Verbose("saved file status {0} {1} {2}", IsValid, fiSrc.Exists, fiSrc.Length);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "save file");
            }
            return false;
        }

        /// <summary>
        /// Replaces every attribute with Archive and ReadOnly, clearing any others; a later Save to
        /// this path then fails to open the file and returns false.
        /// </summary>
        public void SetReadOnly()
        {
            try
            {
                Logger.Verbose("file set read-only");
                File.SetAttributes(FilePath, FileAttributes.Archive | FileAttributes.ReadOnly);
                var atts = File.GetAttributes(FilePath);
                bool isReadOnly = (atts & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                bool isArchive = (atts & FileAttributes.Archive) == FileAttributes.Archive;
                Logger.Verbose($"file atts {atts} {isReadOnly} {isArchive}");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "file set read-only");
            }
        }

        /// <summary>
        /// Copies while the duplicate is missing, up to CreateDuplicateTest times; an existing
        /// duplicate is not recopied but judged as it is. Success means the duplicate exists and is
        /// at least as long as the source; with a count of zero no copy is tried.
        /// </summary>
        public async Task<bool> CreateDuplicate()
        {
            try
            {
                var triesLeft = Config.CreateDuplicateTest;
                Logger.Verbose($"try duplicate '{FileDuplicatePath}'");
                if (File.Exists(FileDuplicatePath))
                {
                    Logger.Warning("duplicate already exists");
                }
                // An interval outside 0 to 5000 ms is replaced by 5000 and written back to Config,
                // so later calls, including DeleteDuplicateFile, use it too.
                if (Config.CreateDuplicateTestInterval < 0 || Config.CreateDuplicateTestInterval > 5000)
                {
                    Logger.Warning("CreateDuplicateTestInterval is out of range [0, 1000]");
                    Config.CreateDuplicateTestInterval = 5000;
                }
                // Post-decrement: with a count of 3, the checks see 3, 2 and 1, so there are at
                // most three copies; the delay runs only when another try remains.
                while (!(File.Exists(FileDuplicatePath)) && triesLeft-- > 0)
                {
                    File.Copy(FilePath, FileDuplicatePath, true);
                    if (!File.Exists(FileDuplicatePath) && triesLeft > 0)
                    {
                        Logger.Warning("duplicate not exists F:{FilePath} D:{FileDuplicatePath}", FilePath, FileDuplicatePath);
                        await Task.Delay(Config.CreateDuplicateTestInterval);
                    }
                }
            }
            catch (IOException ex)
            {
                Logger.Error(ex, "IO error create duplicate F:{FilePath} D:{FileDuplicatePath}", FilePath, FileDuplicatePath);
            }

            var fi = new FileInfo(FilePath);
            var fid = new FileInfo(FileDuplicatePath);
            return fid.Exists && fid.Length >= fi.Length;
        }

        /// <summary>
        /// Hashing runs synchronously and is wrapped in a completed task; an empty string means the
        /// hash failed.
        /// </summary>
        public Task<string> MD5Duplicate()
        {
            try
            {
                return Task.FromResult(HashHelper.FileMD5(FileDuplicatePath));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "md5 duplicate");
            }
            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// Same as MD5Duplicate but for the main file, also returning an empty string on failure.
        /// </summary>
        public string MD5File()
        {
            try
            {
                return HashHelper.FileMD5(FilePath);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "md5 file");
            }
            return string.Empty;
        }

        /// <summary>
        /// Retries with a blocking Thread.Sleep between tries, unlike CreateDuplicate. Returns true
        /// whenever no duplicate remains, including when none existed, and false after the tries
        /// run out or on an unexpected error.
        /// </summary>
        public bool DeleteDuplicateFile()
        {
            try
            {
                Logger.Verbose("try delete duplicate");
                var triesLeft = Config.CreateDuplicateTest;
                while (File.Exists(FileDuplicatePath) && triesLeft-- > 0)
                {
                    try
                    {
                        File.Delete(FileDuplicatePath);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex, "delete duplicate");
                    }
                    // Waits only if the file is still there and another try remains, so the last
                    // failed try returns without sleeping.
                    if (File.Exists(FileDuplicatePath) && triesLeft > 0)
                    {
                        Thread.Sleep(Config.CreateDuplicateTestInterval);
                    }
                }
                return !(File.Exists(FileDuplicatePath));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "delete duplicate");
            }
            return false;
        }

        /// <summary>
        /// The extension checks lower-case the whole path, so ".XLS" matches too, and they return
        /// false before initialization sets FilePath.
        /// </summary>
        public bool IsXls()
        {
            return !string.IsNullOrEmpty(FilePath) && FilePath.ToLower().EndsWith(".xls");
        }

        public bool IsZipx()
        {
            return !string.IsNullOrEmpty(FilePath) && FilePath.ToLower().EndsWith(".zipx");
        }

        public bool IsXml()
        {
            return !string.IsNullOrEmpty(FilePath) && FilePath.ToLower().EndsWith(".xml");
        }

        /// <summary>
        /// Watches only FileName inside DirPath, so it needs a successful initialization; a missing
        /// or invalid folder makes the watcher setup throw, which is logged. Renamed events are not
        /// subscribed.
        /// </summary>
        public void StartMonitoring()
        {
            Logger.Debug("start monitoring {0}", FilePath);
            try
            {
                if (OnFileChanged == null)
                {
                    Logger.Warning("no file changed action");
                    return;
                }
                if (_watcher != null)
                {
                    Logger.Debug("watcher exists");
                    return;
                }
                _watcher = new FileSystemWatcher();
                _watcher.Path = DirPath;
                _watcher.Filter = FileName;
                _watcher.NotifyFilter =
                    NotifyFilters.FileName |
                    NotifyFilters.LastWrite |
                    NotifyFilters.Size |
                    NotifyFilters.Attributes |
                    NotifyFilters.LastAccess |
                    NotifyFilters.CreationTime |
                    NotifyFilters.Security;
                _watcher.Changed += OnChanged;
                _watcher.Created += OnChanged;
                _watcher.Deleted += OnChanged;
                _watcher.EnableRaisingEvents = true;
                Logger.Verbose("watcher enabled {0}", _watcher.Path);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "start monitoring");
            }
        }

        /// <summary>
        /// A single save can raise several events, each calling OnFileChanged again; exceptions
        /// from the callback are logged so they do not escape the watcher's event thread.
        /// </summary>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                Logger.Debug("file changed event {1} {0}", FilePath, e.ChangeType);
                if (OnFileChanged != null)
                {
                    OnFileChanged();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "file changed event");
            }
        }

        /// <summary>
        /// Drops the container and Config references without disposing the container, stops the
        /// watcher and clears the callback; the temp folder and files stay on disk.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logger.Verbose("disk session dispose");
                if (Container is not null)
                {
                    Container = null;
                    Config = null;
                }
                if (_watcher != null)
                {
                    _watcher.Dispose();
                    _watcher = null;
                }
                OnFileChanged = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
