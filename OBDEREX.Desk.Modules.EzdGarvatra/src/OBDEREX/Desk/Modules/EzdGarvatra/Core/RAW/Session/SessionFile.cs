#region ncrunch
// ncrunch: rdi off
#endregion

using Autofac;


using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

using garvatra.proxy.service;

using Serilog;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session
{
    /// <summary>
    /// Runs one document session against the EZD proxy: it fetches the document's metadata,
    /// downloads the file to a local DiskFileSession, and then does one of two things. If a
    /// comparison token is configured, it downloads a second document and launches an external diff
    /// tool. Otherwise it opens the file in its associated application and, in write mode, watches
    /// it and uploads changes back through a dedicated upload thread. Start must run first, because
    /// Open, OnMessage and the file-change callbacks all rely on Dokument1Info and
    /// Dokument1DiskSession set there. Two flag-and-lock pairs keep change checks and uploads from
    /// overlapping, and OnUploadEnd always reports the unlock to SessionManager.
    /// </summary>
    public class SessionFile : SessionBase
    {
        /// <summary>
        /// Set while CheckUploadFile is evaluating a change. It is tested both before and inside
        /// syncTryUploadLock, so concurrent change notifications return at once instead of queueing
        /// on the lock.
        /// </summary>
        private bool isTryUploading;
        /// <summary>
        /// syncUploadLock guards creation of _uploadThread in StartUploadFile; syncTryUploadLock
        /// serializes CheckUploadFile.
        /// </summary>
        private object syncUploadLock = new object();
        private object syncTryUploadLock = new object();

        /// <summary>
        /// Non-null from StartUploadFile until OnUploadEnd clears it. IsLocked reports this, and
        /// StartUploadFile refuses a second upload while it is set.
        /// </summary>
        private Thread _uploadThread;

        /// <summary>
        /// Checksum of the initial or last uploaded content. While it is empty, the MD5 skip in
        /// InternalUploadThread and the recheck in OnUploadEnd are both bypassed; an upload made
        /// without an MD5 check stores the empty string here.
        /// </summary>
        private string lastChangeMD5 = string.Empty;
        /// <summary>
        /// Ticks of the most recent change notification. InternalUploadThread waits for a quiet
        /// period measured from it, and OnUploadEnd compares it with the duplicate's creation time.
        /// </summary>
        private long LastChangeTime;

        /// <summary>
        /// Container and logger go to the base class; a null uiMessaging throws
        /// ArgumentNullException.
        /// </summary>
        public SessionFile(ILifetimeScope container, ILogger logger, IUiMessaging uiMessaging) : base(container, logger)
        {
            UiMessaging = uiMessaging ?? throw new ArgumentNullException(nameof(uiMessaging));
        }

        /// <summary>
        /// Native shell32 lookup of the application associated with a file; it is called only
        /// through the string overload further down, which interprets the return code.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("shell32.dll", EntryPoint = "FindExecutable")]
        private static extern long FindExecutable(string lpFile, string lpDirectory, System.Text.StringBuilder lpResult);

        private IUiMessaging UiMessaging { get; }

        /// <summary>
        /// Primary document: metadata from the proxy and its local file, both set during Start and
        /// cleared in Dispose.
        /// </summary>
        private AddInSprawdzDaneResponse Dokument1Info { get; set; }
        private DiskFileSession Dokument1DiskSession { get; set; }

        /// <summary>
        /// Second document, used only on the comparison path.
        /// </summary>
        private AddInSprawdzDaneResponse Dokument2Info { get; set; }
        private DiskFileSession Dokument2DiskSession { get; set; }

        /// <summary>
        /// Reports a lock only while an upload thread reference exists.
        /// </summary>
        public override bool IsLocked => _uploadThread != null;

        /// <summary>
        /// Fetches metadata, downloads the primary file, then either opens it or runs the
        /// comparison. Errors caught as PreconditionException or PostconditionException are
        /// reported through OnError with the flag true. A ThreadAbortException closes the session,
        /// and any other exception is logged and rethrown to the caller.
        /// </summary>
        public override async Task Start()
        {
            Logger.Debug("start file session");

            try
            {
                Logger.Verbose("tworzenie klienta proxy");
                // The proxy client is resolved from the container and reused for every request in
                // this method.
                var proxy = Container.Resolve<ProxyClient>();

                // An invalid proxy ends Start here with an error, before any state change or
                // download.
                if (!proxy.IsValid)
                {
                    Logger.Debug("proxy invalid");
                    OnError("Brak możliwości pobrania informacji o dokumencie", true);
                    return;
                }

                // pobranie informacji o dokumencie
                Logger.Verbose("pobieranie informacji z EZD {0}", Config.Auth);
                SetSyncState(SyncState.POBIERANIE_INFORMACJI_O_DOKUMENCIE);

                // The parameterless request describes the primary document; the comparison request
                // below passes Config.AuthPorownanie instead.
                Dokument1Info = await proxy.AddInSprawdzDaneAsync(new AddInSprawdzDaneRequest());
                Check.Ensure(Dokument1Info is not null, "Nie pobrano informacji o dokumencie");
                // Status 0 counts as success; any other value turns the server's Message into the
                // error text.
                Check.Ensure(Dokument1Info.Status is 0, Dokument1Info.Message);

                UiMessaging.LoadSprawdzDane(Dokument1Info);

                // Must complete before Open or the comparison, because both read
                // Dokument1DiskSession.FilePath.
                await Download1();

                // Without a comparison token the primary document is opened normally. The
                // comparison path never calls Open, so no monitoring or upload happens there.
                if (string.IsNullOrEmpty(Config.AuthPorownanie))
                {
                    Open();
                    return;
                }

                #region porownanie dokumentow


                // pobranie informacji o dokumencie do porownania
                Logger.Verbose("pobieranie informacji z EZD {0}", Config.AuthPorownanie);

                var sdRequest = new AddInSprawdzDaneRequest(Config.AuthPorownanie, string.Empty);
                Dokument2Info = await proxy.AddInSprawdzDaneAsync(sdRequest);
                Check.Ensure(Dokument2Info is not null, "Nie pobrano informacji o dokumencie do porównania");
                Check.Ensure(Dokument2Info.Status is 0, Dokument2Info.Message);

                UiMessaging.LoadSprawdzDane(Dokument2Info);

                // stworz lokaliacje plikowa przeznaczona pod dokument
                Logger.Verbose("tworzenie miejsca w systemie 2");
                SetSyncState(SyncState.TWORZENIE_MIEJSCA_NA_DOKUMENT);

                // A separate DiskFileSession is resolved for the second document, so the two files
                // get independent locations.
                Dokument2DiskSession = Container.Resolve<DiskFileSession>();
                Dokument2DiskSession.SessionInitialization(Dokument2Info);
                Check.Ensure(Dokument2DiskSession.IsValid, "Nie udało się przygotować miejsca na dokument do porównania w systemie");

                // pobranie dokumentu
                Logger.Verbose("pobieranie dokumentu 2");
                SetSyncState(SyncState.SCIAGANIE_DOKUMENTU);

                var req = new AddInDownloadFileRequest(sdRequest.AuthToken, string.Empty);
                var res = await proxy.AddInDownloadFileAsync(req);
                Check.Ensure(res is not null, "Wystąpił problem z pobraniem dokumentu do porównania z EZD");
                // The server's message is preferred as error text; the fixed text is used only
                // when it is empty.
                Check.Ensure(res.FileByteStream is not null, string.IsNullOrEmpty(res.Message) ? "Pobrany dokument do porównania z EZD jest pusty" : res.Message);

                // zapis dokumentu
                Logger.Verbose("zapis dokumentu 2");
                SetSyncState(SyncState.ZAPIS_DOKUMENTU);
                // Both the Save result and the session's IsValid afterwards must hold before the
                // comparison starts.
                Check.Ensure(Dokument2DiskSession.Save(res), "Wystąpił problem z zapisaniem dokumentu do porównania w systemie");
                Check.Ensure(Dokument2DiskSession.IsValid, "Zapisany dokument do porównania jest nieprawidłowy lub nie istnieje");


                #endregion




                #region porownywanie dokumentow
                Logger.Verbose("before porownywanie");
                // The boolean result is ignored; failures are already logged inside the method.
                porownywanie_dokumentow(Dokument1DiskSession.FilePath, Dokument2DiskSession.FilePath);
                Logger.Verbose("after porownywanie");

                #endregion

            }
            catch (ThreadAbortException ex)
            {
                Logger.Error(ex, "Przerwano wykonywanie startu");
                // An aborted start closes the session instead of reporting an error.
                CloseSession();
            }
            catch (PostconditionException ex)
            {
                OnError(ex.Message, true, ex);
            }
            catch (PreconditionException ex)
            {
                OnError(ex.Message, true, ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Wystąpił nieobsłużony wyjątek");
                // Unexpected exceptions, including file and directory errors thrown by Open, are
                // rethrown after logging.
                throw;
            }
        }

        /// <summary>
        /// Chooses the diff tool by the first file's extension alone: ".pdf" uses diffpdf.exe,
        /// anything else uses the VBS script. Both come from the application base directory. It
        /// returns true once Start has been called and false after logging any exception, including
        /// a missing tool or input file.
        /// </summary>
        private bool porownywanie_dokumentow(string dok1, string dok2)
        {

            try
            {
                Logger.Verbose("exe porownanie {0} {1}", dok1, dok2);

                var dir = AppDomain.CurrentDomain.BaseDirectory;
                var proc = new Process();
                // Shell execution lets the .vbs file be started through its Windows file
                // association rather than as an executable.
                proc.StartInfo.UseShellExecute = true;

                // ToLower makes the match case-insensitive, so "REPORT.PDF" also selects
                // diffpdf.exe.
                if (dok1.ToLower().EndsWith(".pdf"))
                {
                    // pdf
                    var exe = Path.Combine(dir, "diffpdf.exe");
                    proc.StartInfo.FileName = exe;
                    if (!File.Exists(exe))
                    {
                        throw new FileNotFoundException("Diff pdf not exists", exe);
                    }
                }
                else
                {
                    // doc,docx,odt,rtf
                    var scrpt = Path.Combine(dir, "skryptDoPorownaniaPlikow.vbs");
                    proc.StartInfo.FileName = Path.Combine(dir, "skryptDoPorownaniaPlikow.vbs");
                    if (!File.Exists(scrpt))
                    {
                        throw new FileNotFoundException("VBS not exists", scrpt);
                    }
                }

                if (!File.Exists(dok1))
                {
                    throw new FileNotFoundException("File1 not exists", dok1);
                }

                if (!File.Exists(dok2))
                {
                    throw new FileNotFoundException("File2 not exists", dok2);
                }

                // Each path is wrapped in quotes so paths with spaces stay single arguments, e.g.
                // ` "C:\a b\x.pdf" "C:\c\y.pdf"`.
                proc.StartInfo.Arguments = string.Format(" \"{0}\" \"{1}\"", dok1, dok2);
                bool resExe = proc.Start();

                Logger.Verbose("exe porownanie result {0}", resExe);

                // The tool is not waited on; the comparison runs on its own after this returns.
                return true;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "Porownywanie in");
            }
            return false;
        }

        /// <summary>
        /// Prepares the local location for the primary document, downloads it with the default
        /// request and saves it. Every step is checked, so a failure throws out to Start's
        /// handlers.
        /// </summary>
        private async Task Download1()
        {
            // stworz lokaliacje plikowa przeznaczona pod dokument
            Logger.Verbose("tworzenie miejsca w systemie");
            SetSyncState(SyncState.TWORZENIE_MIEJSCA_NA_DOKUMENT);

            Dokument1DiskSession = Container.Resolve<DiskFileSession>();
            Dokument1DiskSession.SessionInitialization(Dokument1Info);
            Check.Ensure(Dokument1DiskSession.IsValid, "Nie udało się przygotować miejsca na dokument w systemie");

            // pobranie dokumentu
            Logger.Verbose("pobieranie dokumentu");
            SetSyncState(SyncState.SCIAGANIE_DOKUMENTU);

            var proxy = Container.Resolve<ProxyClient>();
            var response = await proxy.AddInDownloadFileAsync(new AddInDownloadFileRequest());
            Check.Ensure(response is not null, "Wystąpił problem z pobraniem dokumentu z EZD");
            Check.Ensure(response.FileByteStream is not null, string.IsNullOrEmpty(response.Message) ? "Pobrany dokument z EZD jest pusty" : response.Message);

            // zapis dokumentu
            Logger.Verbose("zapis dokumentu");
            SetSyncState(SyncState.ZAPIS_DOKUMENTU);
            Check.Ensure(Dokument1DiskSession.Save(response), "Wystąpił problem z zapisaniem dokumentu w systemie");
            Check.Ensure(Dokument1DiskSession.IsValid, "Zapisany dokument jest nieprawidłowy lub nie istnieje");
        }

        /// <summary>
        /// Arguments are joined with single spaces and not quoted, so callers must quote paths
        /// themselves, as the "-updater" calls do. With shell execution, fileName may be a
        /// document, which then opens in its associated application. The caller owns the returned
        /// Process.
        /// </summary>
        public Process StartProcess(string fileName, params string[] arguments)
        {
            Logger.Debug("Start Process {fileName} {arguments}", fileName, arguments);
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, String.Join(" ", arguments));
            startInfo.UseShellExecute = true;
            Process p = new Process();
            p.StartInfo = startInfo;
            p.Start();
            return p;
        }

        /// <summary>
        /// Records the initial checksum, applies read-only mode, launches the right application for
        /// the file type, then sets up change monitoring or idles depending on DokumentTryb.
        /// </summary>
        private void Open()
        {
            // The initial checksum lets the first upload be skipped when the saved content has not
            // actually changed.
            if (Config.MD5ChangeEnabled)
            {
                lastChangeMD5 = Dokument1DiskSession.MD5File();
                Logger.Information("Initial MD5 checksum: " + lastChangeMD5);
            }

            // Mode 1 is the read mode; the file is made read-only before any application opens it.
            if (Dokument1Info.DokumentTryb is 1)
            {
                Dokument1DiskSession.SetReadOnly();
            }

            // otworzenie dokumentu
            Logger.Verbose("otwieranie dokumentu");

            Process p = null;
            SetSyncState(SyncState.OTWIERANIE_DOKUMENTU);

            // Files other than .zipx are opened straight through the shell; AppPath and
            // documentPath are only logged here.
            if (!Dokument1DiskSession.IsZipx())
            {
                //znajdz czym otworzyc

                //dokument inny niz zipx
                string AppPath = FindExecutable(Dokument1DiskSession.FilePath);
                string documentPath = Dokument1DiskSession.FilePath;

                Logger.Debug("app path isZipx isXml {0} {1} {2} {3}", AppPath, documentPath, Dokument1DiskSession.IsZipx(), Dokument1DiskSession.IsXml());
                Logger.Verbose("open file - simple");
                p = StartProcess(Dokument1DiskSession.FilePath);

                //dla systemu operacyjnego File Explorer nie jest wymagany sleep(100) poniewaz dostepy do plikow sa zamykane wczesniej
                if (!Dokument1DiskSession.IsXml())
                    Thread.Sleep(100);
            }
            else
            {
                //znajdz czym otworzyc
                string AppPath = FindExecutable(Dokument1DiskSession.FilePath);
                string documentPath = Dokument1DiskSession.FilePath;

                Logger.Debug("app path isZipx isXml {0} {1} {2} {3}", AppPath, documentPath, Dokument1DiskSession.IsZipx(), Dokument1DiskSession.IsXml());

                // For .zipx files, an associated Legislator or EAP UI executable is launched
                // directly with the "-updater" switch and the quoted file path.
                if (!string.IsNullOrEmpty(AppPath))
                {
                    var AppPath_ToLower = AppPath.ToLower();
                    // The path is lowercased, so the executable names match regardless of case.
                    if (File.Exists(AppPath) && (AppPath_ToLower.Contains("legislator.exe") || AppPath_ToLower.Contains("eap.ui.exe")))
                    {
                        // rozpakuj appego wywolaniem 
                        Logger.Verbose("open file - zipx");
                        p = StartProcess(AppPath, string.Format("-updater \"{0}\"", Dokument1DiskSession.FilePath));
                    }
                    else
                    {
                        // wywolaj typowe wywolanie / wytlumacz sie do operacji na serwerze

                        Logger.Verbose("open file - try reg");
                        // zobacz w rejestrze pod kluczem 'Open' slowa Legislator.exe / EAP.UI.exe, wyczysc temp i shellexecute wywolaj to
                        var regKey = Microsoft.Win32.Registry.ClassesRoot;
                        regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(".zipx" + "\\shell\\Open\\Command", true);
                        if (regKey == null)
                        {
                            // na serwerze niestety zmieniamy otwieranie bezposrednio na lokalnego sterownika
                            regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Applications\\Legislator.exe\\shell\\open\\command", true);

                            if (regKey != null)
                            {
                                // A missing default value yields the literal "value". Example:
                                // `"C:\P\Legislator.exe" "%1"` becomes `C:\P\Legislator.exe %1`
                                // without quotes, then `C:\P\Legislator.exe` after removing %1 and
                                // trimming, then `C:\P\EAP.UI.exe`.
                                var legislatorAppPath = (regKey.GetValue("", "value")).ToString();
                                legislatorAppPath = legislatorAppPath.Replace("\"", "").Replace("%1", "").TrimEnd(' ');
                                legislatorAppPath = legislatorAppPath.Replace("Legislator.exe", "EAP.UI.exe");

                                // Every *.xml file under LocalApplicationData\Temp\Legislator is
                                // deleted before the launch. A deletion failure is rethrown as
                                // FileNotFoundException, and a missing folder throws
                                // DirectoryNotFoundException; both leave Open without starting
                                // anything.
                                var legislatorDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp", "Legislator");

                                if (Directory.Exists(legislatorDir) == true)
                                {
                                    try
                                    {
                                        string[] files = Directory.GetFiles(legislatorDir, "*.xml");
                                        foreach (var item in files)
                                        {
                                            File.Delete(item);
                                            Logger.Verbose("Deleting " + item);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Debug(ex.Message);
                                        throw new FileNotFoundException(ex.Message);
                                    }
                                }
                                else
                                {
                                    throw new DirectoryNotFoundException("Brak tymczasowego folderu Legislatora " + legislatorDir);
                                }

                                Logger.Verbose("open file from reg {0}", legislatorAppPath);
                                StartProcess(legislatorAppPath, "-updater \"" + Dokument1DiskSession.FilePath + "\"");
                            }
                        }
                        if (regKey == null)
                        {
                            // na serwerze niestety zmieniamy otwieranie bezposrednio na lokalnego sterownika
                            regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("zipx_auto_file\\shell\\Open\\command", true);

                            if (regKey != null)
                            {
                                var zipxAppPath = (regKey.GetValue("", "value")).ToString();
                                // The placeholder `"%1"`, all quote characters and all backslash
                                // characters are removed, and the executable name is swapped
                                // before launching.
                                zipxAppPath = zipxAppPath.Replace("\"%1\"", "").Replace("\"", "").Replace("\\", "").Replace("Legislator.exe", "EAP.UI.exe");
                                Logger.Verbose("open file from reg {0}", zipxAppPath);
                                StartProcess(zipxAppPath, string.Format("-updater \"{0}\"", Dokument1DiskSession.FilePath));
                            }
                        }

                        if (regKey == null)
                        {
                            Logger.Verbose("open file - reg simple");
                            StartProcess(Dokument1DiskSession.FilePath);
                        }
                    }
                }
                else
                {
                    // With no associated application found, the file itself is shell-opened with a
                    // bare "-updater" argument.
                    Logger.Warning("open file - no exec app");
                    p = StartProcess(Dokument1DiskSession.FilePath, "-updater");
                }
            }

            // Only processes assigned to p are disposed: the simple open, the direct
            // Legislator/EAP launch and the no-app case. Disposing releases the handle and leaves
            // the application running.
            if (p != null)
            {
                Logger.Debug("file process {0}", (p != null));
                p.Dispose();
                p = null;
            }

            switch (Dokument1Info.DokumentTryb)
            {
                // Write mode: change notifications feed CheckUploadFile, either directly or, for
                // spreadsheets, through FrequentEvent.
                case 0:
                    // w trybie zapisu monitoruj katalog

                    SetSyncState(SyncState.MONITOROWANIE_ZMIAN_DOKUMENTU);

                    // The handler returned by EventExtensions.Debounce wraps OnEvent with a
                    // two-second span and is the only subscriber to FrequentEvent.
                    var handler = EventExtensions.Debounce(TimeSpan.FromSeconds(2), OnEvent);
                    FrequentEvent += handler;

                    // The callback is assigned before monitoring starts, so the first change
                    // already reaches OnFileChanged.
                    Dokument1DiskSession.OnFileChanged = OnFileChanged;

                    // Watch file
                    Dokument1DiskSession.StartMonitoring();

                    break;

                // Read mode starts no monitoring; an upload can then only be triggered by a
                // matching message in OnMessage.
                case 1:
                    // w trybie odczytu czekaj na wiadomosc o zakonczeniu
                    SetSyncState(SyncState.BEZCZYNNOSC);

                    break;

                default:
                    // Any other DokumentTryb value is reported as an error, and no monitoring
                    // starts.
                    OnError("Nie rozpoznano tryb dokumentu", true);
                    break;

            }
        }

        /// <summary>
        /// Raised only by OnFileChanged for spreadsheets and subscribed only in write mode.
        /// </summary>
        private event EventHandler FrequentEvent;

        public void OnEvent(object obj, EventArgs e)
        {
            CheckUploadFile();
        }

        /// <summary>
        /// Uses a 1024-character buffer. A native return value of 32 or less signals failure and
        /// yields an empty string, which sends a .zipx file to the no-app branch of Open.
        /// </summary>
        private static string FindExecutable(string path)
        {
            StringBuilder buffer = new StringBuilder(1024);
            if (FindExecutable(path, string.Empty, buffer) < 32)
                return string.Empty;
            else
                return buffer.ToString();
        }

        /// <summary>
        /// The lowercased message must equal "yes.{PismoId}.{DokumentId}"; for PismoId 12 and
        /// DokumentId 34 that is "yes.12.34". A match starts an upload; anything else, or any
        /// message before Start or after Dispose, goes to the base handler.
        /// </summary>
        public override void OnMessage(string msg)
        {
            if (!(Dokument1Info is null) && (msg.ToLower().CompareTo(string.Format("yes.{0}.{1}", Dokument1Info.PismoId, Dokument1Info.DokumentId)) is 0))
            {
                StartUploadFile();
                return;
            }

            base.OnMessage(msg);
        }


        /// <summary>
        /// Stamps LastChangeTime on every notification so the upload thread keeps waiting while
        /// edits continue. Spreadsheet changes go through the debounced event on a pool thread;
        /// other types go straight to CheckUploadFile.
        /// </summary>
        private void OnFileChanged()
        {
            Logger.Verbose("file changed");
            LastChangeTime = DateTime.Now.Ticks;

            if (Dokument1DiskSession.IsXls())
            {
                // eksplorator tylko pod exceli
                Logger.Verbose("xls frequent event");

                ThreadPool.QueueUserWorkItem((se) =>
                {
                    FrequentEvent(null, EventArgs.Empty);
                });
                return;
            }
            CheckUploadFile();
        }

        /// <summary>
        /// Decides what to do about a change. A spreadsheet or .zipx file whose creation and write
        /// times differ prompts the user by switching the UI to WYBOR. Other file types upload
        /// immediately. Spreadsheet or .zipx files with equal times do nothing.
        /// </summary>
        private void CheckUploadFile()
        {
            if (isTryUploading == true)
            {
                Logger.Verbose("already try upload #1");
                return;
            }

            lock (syncTryUploadLock)
            {
                try
                {
                    if (isTryUploading == true)
                    {
                        Logger.Verbose("already try upload #2");
                        return;
                    }

                    isTryUploading = true;

                    var fileInfo = new FileInfo(Dokument1DiskSession.FilePath);

                    // Both times are compared as default-formatted strings, which show whole
                    // seconds, so differences within the same second count as equal.
                    if (fileInfo.CreationTime.ToString() != fileInfo.LastWriteTime.ToString())
                    {
                        if (Dokument1DiskSession.IsXls() || Dokument1DiskSession.IsZipx())
                        {
                            // excele: sterowanie uzytkownikiem
                            Logger.Verbose("XLS ZIPX choice");

                            UiMessaging.LoadSprawdzDane(Dokument1Info);
                            // The UI state change is awaited synchronously while syncTryUploadLock
                            // is held, so other checks return early until it finishes.
                            UiMessaging.SetState(SyncState.WYBOR).GetAwaiter().GetResult();

                            return;
                        }
                    }

                    if (!Dokument1DiskSession.IsXls() && !Dokument1DiskSession.IsZipx())
                    {
                        //inne typy niz excele: od razu wysylaj
                        StartUploadFile();
                    }
                    else
                    {
                        Logger.Verbose("no upload");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "try upload file");
                }
                finally
                {
                    // Runs on every exit, including the early returns above, so the flag never
                    // stays set.
                    isTryUploading = false;
                }
            }
        }

        /// <summary>
        /// Starts at most one upload thread. The reference is checked before and inside
        /// syncUploadLock, and it stays set until OnUploadEnd clears it. Errors while starting are
        /// only logged.
        /// </summary>
        private void StartUploadFile()
        {
            try
            {
                if (_uploadThread != null)
                {
                    Logger.Verbose("already uploading #1");
                    return;
                }

                lock (syncUploadLock)
                {
                    if (_uploadThread != null)
                    {
                        Logger.Verbose("already uploading #2");
                        return;
                    }

                    _uploadThread = new Thread(() => InternalUploadThread());
                    Logger.Verbose("start upload thread");
                    _uploadThread.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "start upload file");
            }
        }

        /// <summary>
        /// Waits until edits settle, copies the file to a duplicate and skips the upload if its MD5
        /// matches the last upload. Otherwise it uploads the duplicate, adopts a server-assigned
        /// document id and deletes the copy. Every path, including errors, ends in OnUploadEnd.
        /// </summary>
        private async Task InternalUploadThread()
        {
            var ticksSave = 0L;

            try
            {
                try
                {
                    Logger.Information("upload started");

                    // Extra pause before the quiet-period check: 500 ms for spreadsheets and 1500
                    // ms for .zipx files.
                    if (Dokument1DiskSession.IsXls())
                    {
                        Thread.Sleep(500);
                    }
                    else if (Dokument1DiskSession.IsZipx())
                    {
                        Thread.Sleep(1500);
                    }

                    SetSyncState(SyncState.WYCHWYCONO_ZMIANE_DOKUMENTU);

                    var curTime = DateTime.Now.Ticks;
                    // The tick difference is divided by Constants.TicksPerMillisecond and compared
                    // with Config.SaveCheckMaxTime. For example, with a maximum of 3000 and a diff
                    // of 1200, the loop sleeps SaveCheckInterval and recomputes, and any new
                    // change resets LastChangeTime and extends the wait.
                    var diff = (curTime - LastChangeTime) / Constants.TicksPerMillisecond;

                    Logger.Debug("upload last change {0} {1} {2}", diff, curTime, LastChangeTime);

                    while (diff < Config.SaveCheckMaxTime)
                    {
                        Logger.Verbose("upload change sleep {0} {1}", diff, LastChangeTime);

                        Thread.Sleep(Config.SaveCheckInterval);
                        curTime = DateTime.Now.Ticks;
                        diff = (curTime - LastChangeTime) / Constants.TicksPerMillisecond;
                    }

                    // The copy is what gets hashed and uploaded, so the editor can keep the
                    // original open.
                    if (await Dokument1DiskSession.CreateDuplicate() is false)
                    {
                        // nie udalo sie utworzyc duplikatu dokumentu
                        OnError("Wystapił problem z utworzeniem kopii dokumentu", false);
                        return;
                    }

                    // This timestamp lets OnUploadEnd tell whether the file changed after the copy
                    // was taken; it stays 0 if the upload stopped earlier.
                    ticksSave = DateTime.Now.Ticks;

                    var currentChangeMD5 = string.Empty;

                    // Compared only when MD5 checking is enabled and a previous checksum exists;
                    // equal hashes, ignoring case, mean nothing new to send.
                    if (Config.MD5ChangeEnabled is true && !string.IsNullOrEmpty(lastChangeMD5))
                    {
                        Logger.Verbose("upload MD5 checking");

                        currentChangeMD5 = await Dokument1DiskSession.MD5Duplicate();

                        Logger.Information($"currentChangeMD5: {currentChangeMD5} lastChangeMD5: {lastChangeMD5}");

                        if (string.Compare(currentChangeMD5.ToLower(), lastChangeMD5.ToLower(), StringComparison.Ordinal) is 0)
                        {
                            Logger.Information("upload MD5 already uploaded");

                            var res = Dokument1DiskSession.DeleteDuplicateFile();
                            Logger.Verbose($"duplicate deleted: {res}");

                            SetSyncState(SyncState.MONITOROWANIE_ZMIAN_DOKUMENTU);
                            return;
                        }
                    }

                    var uploadReq = new AddInUploadFileRequest
                    {
                        FileByteStream = File.OpenRead(Dokument1DiskSession.FileDuplicatePath),
                    };

                    if (uploadReq.FileByteStream is null)
                    {
                        OnError("Wystąpił problem z odczytaniem kopii dokumentu", false);
                        var res = Dokument1DiskSession.DeleteDuplicateFile();
                        Logger.Verbose($"duplicate deleted: {res}");
                        return;
                    }

                    Logger.Verbose("upload file...");
                    SetSyncState(SyncState.WYSYLANIE_DOKUMENTU);

                    // The proxy is resolved fresh from the container for each upload.
                    var uploadRes = await Container.Resolve<ProxyClient>().AddInUploadFile(uploadReq);
                    if (uploadRes is null)
                    {
                        OnError("Wystąpił problem z otrzymaniem potwierdzenia zaktualizowania dokumentu", false);
                        var res = Dokument1DiskSession.DeleteDuplicateFile();
                        Logger.Verbose($"duplicate deleted: {res}");
                        return;
                    }
                    try
                    {
                        // The stream is closed once a response has arrived, and any error while
                        // closing is ignored.
                        uploadReq.FileByteStream.Close();
                        uploadReq.FileByteStream.Dispose();
                    }
                    catch
                    { }

                    // A non-zero status leaves lastChangeMD5 unchanged, so the same content is not
                    // treated as already uploaded next time.
                    if (uploadRes.Status is not 0)
                    {
                        OnError($"Wystąpił problem z aktualizacją dokumentu w EZD: {Environment.NewLine}{uploadRes.Message}", false);
                        var res = Dokument1DiskSession.DeleteDuplicateFile();
                        Logger.Verbose($"duplicate deleted: {res}");
                        return;
                    }

                    // The server's id is adopted only when the local id is unset, which also
                    // changes the message OnMessage expects.
                    if (uploadRes.IdDokumentu > 0 && Dokument1Info.DokumentId <= 0)
                    {
                        Dokument1Info.DokumentId = uploadRes.IdDokumentu;
                    }

                    // Remembered so the next upload of identical content is skipped.
                    lastChangeMD5 = currentChangeMD5;
                    Logger.Verbose($"upload duplicate md5 {lastChangeMD5}");

                    var res1 = Dokument1DiskSession.DeleteDuplicateFile();
                    Logger.Verbose($"upload delete duplicate {res1}");

                    SetSyncState(SyncState.MONITOROWANIE_ZMIAN_DOKUMENTU);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "upload thread");
                }
            }
            finally
            {
                // Runs even after early returns and caught exceptions, always handing over the
                // duplicate's timestamp.
                await OnUploadEnd(ticksSave);
            }
        }

        /// <summary>
        /// Clears the upload reference first so StartUploadFile can run again. If
        /// CheckChangeAfterUpload is on and the file changed after the duplicate was taken, it
        /// hashes a fresh duplicate and starts another upload when the hash differs. SessionManager
        /// is notified of the unlock in every case.
        /// </summary>
        private async Task OnUploadEnd(long lastDuplicateTicks)
        {
            try
            {
                _uploadThread = null;
                if (Config.CheckChangeAfterUpload)
                {
                    // Example: a duplicate taken at tick T and an edit at T+5 give
                    // lastDuplicateTicks < LastChangeTime, so the file is checked again.
                    if (!string.IsNullOrEmpty(lastChangeMD5) && lastDuplicateTicks < LastChangeTime)
                    {
                        if (await Dokument1DiskSession.CreateDuplicate() is true)
                        {
                            var cacheMD5 = await Dokument1DiskSession.MD5Duplicate();

                            if (!string.IsNullOrEmpty(cacheMD5) && string.Compare(lastChangeMD5.ToLower(), cacheMD5.ToLower(), StringComparison.Ordinal) is not 0)
                            {
                                Logger.Information("upload change after upload");
                                StartUploadFile();
                                return;
                            }
                        }
                    }
                }

                Logger.Verbose("on upload end");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "on end upload thread");
            }
            finally
            {
                // Called even when a follow-up upload was just started or an error occurred.
                Container.Resolve<SessionManager>().OnSessionUnlock(this);
            }
        }

        /// <summary>
        /// Clearing these references makes OnMessage ignore later confirmation messages before the
        /// base class disposes.
        /// </summary>
        public override void Dispose()
        {
            Logger.Verbose("file dispose");

            Dokument1DiskSession = null;
            Dokument1Info = null;
            Dokument2Info = null;

            base.Dispose();
        }
    }
}
