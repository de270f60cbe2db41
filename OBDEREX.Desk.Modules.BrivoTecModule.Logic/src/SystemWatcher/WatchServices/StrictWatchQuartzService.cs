/*
 * Watches single files and, when one changes, queues a Quartz job for it. Starting observation
 * opens the file in its default shell program. It also pairs the file with a one-shot 500 ms timer
 * and a FileSystemWatcher in a WatcherElement kept in the Watchers list. Each file event restarts
 * that timer, so a burst of events ends in one Elapsed call. That handler finds the element by the
 * timer's hash code, sends a user notification and builds a FileUpdateJob with the element's
 * transport data, which it hands to the queue worker. Ending observation removes the element and
 * disposes its watcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.SystemWatcher.Jobs;
using Quartz;
using Quartz.Impl;
using ILogger = Serilog.ILogger;


namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.SystemWatcher.WatchServices;

public class StrictWatchQuartzService : IWatchService
{
    #region Fields

    /// <summary>
    /// Static, so ScheduleTask calls from the timers of every service instance run one at a time.
    /// </summary>
    private static readonly object LockObject = new();

    private readonly ILogger _jobLogger;
    private readonly ILogger _logger = LoggerProvider.Instance
        .ForContext<StrictWatchQuartzService>();

    private readonly IIceApiIntegration _iceIntegration;

    private readonly ICommonMethods _commonMethods;

    private readonly IParametrizedQueueWorker<(IJobDetail, ITrigger)> _queueWorker;

    #endregion

    #region Properties

    public ILogger Logger { get; }

    /// <summary>
    /// Null only if the worker is null, which the constructor rules out.
    /// </summary>
    public bool? QueueIsEmpty => _queueWorker?.QueueIsEmpty;

    #endregion

    private List<WatcherElement> Watchers { get; set; }

    public StrictWatchQuartzService(
        IIceApiIntegration iceIntegration,
        ICommonMethods commonMethods,
        IParametrizedQueueWorker<(IJobDetail, ITrigger)> queueWorker,
        ILogger logger)
    {
        this.Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // The same logger is also passed to each job through its data map.
        this._jobLogger = logger;

        this._iceIntegration = iceIntegration
                               ?? throw new ArgumentNullException(nameof(iceIntegration));

        this._commonMethods = commonMethods
                              ?? throw new ArgumentNullException(nameof(commonMethods));

        this._queueWorker = queueWorker
                            ?? throw new ArgumentNullException(nameof(queueWorker));

        this.Watchers = new List<WatcherElement>();
    }

    #region Methods

    /// <summary>
    /// Every failure, including a missing file or a token or URL rejected by WatcherElement, is
    /// logged and not rethrown, so callers see a completed task either way.
    /// </summary>
    public virtual async Task ObserwujPlik(string sciezkaDoPliku, string apiToken, string apiUrl, string proxyUrl)
    {
        System.Timers.Timer timer = null;
        try
        {
            _logger.Information(OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO, sciezkaDoPliku);

            // The timer is created before the existence check and is linked to an element only
            // when the file exists.
            timer = SetupTimer();

            _logger.Information(
                OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO_CZY_PLIK_ISTNIEJE, sciezkaDoPliku);

            if (PathsProvider.File.Exists(sciezkaDoPliku))
            {
                _logger.Verbose(OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO_PRYWATNE_SKLADOWE,
                    sciezkaDoPliku);

                await Task.Run(() =>
                {
                    _logger.Verbose(OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO_DODAWANIE_OBSERWATORA_INFO,
                        sciezkaDoPliku, "***", apiUrl);

                    var element = WatcherElement.CreateInstance(sciezkaDoPliku, apiToken, apiUrl, proxyUrl, timer,
                        Logger.ForContext<WatcherElement>());

                    // The element is added before the process starts, so events caused by the
                    // launched program already find it in Watchers.
                    this.Watchers.Add(element);

                    _logger.Verbose(OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO_DODAWANIE_OBSERWATORA_OK, sciezkaDoPliku,
                        "***", apiUrl, element.TimerHashCode);

                    _logger.Information(
                        OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO_PROCESS_START, sciezkaDoPliku);

                    // Opens the file with its associated program rather than running any job; jobs
                    // come only from later file events.
                    this.LaunchProcess(element);
                });
            }
            else
                throw new InvalidOperationException(
                    string.Format(OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO_PLIK_NIE_ISTNIEJE_E, sciezkaDoPliku));
        }
        catch (Exception e)
        {
            _logger.Error(e, OpisyLogow.WATCH_SERVICE_OBSERWUJ_INFO_BLAD, sciezkaDoPliku);
        }
    }

    /// <summary>
    /// Matches by suffix, so a bare file name finds the first watched file whose full path ends
    /// with it; only that one element is removed.
    /// </summary>
    public async Task ZakonczObserwacje(string sciezkaDoPliku)
    {
        await Task.Run(() =>
        {
            var element = this.Watchers?.FirstOrDefault(x => x.FullFileName.EndsWith(sciezkaDoPliku));
            if (element != null)
            {
                this.Watchers?.Remove(element);
                element.Dispose();
            }
        });
    }

    public virtual async Task<List<string>> PobierzListeObserwowanychPlikow()
    {
        return await Task.Run(() => this.Watchers?.Select(x => x.FullFileName)
            .ToList());
    }

    /// <summary>
    /// UseShellExecute lets the operating system choose the program registered for the file type.
    /// </summary>
    internal virtual void LaunchProcess(WatcherElement element)
    {
        if (element != null)
        {
            var startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = element.FullFileName
            };

            _logger.Verbose(OpisyLogow.WATCH_LAUNCH_PROCESS_START, element.FullFileName);
            Process.Start(startInfo);
            _logger.Verbose(OpisyLogow.WATCH_LAUNCH_PROCESS_DZIALA, element.FullFileName);
        }
    }

    /// <summary>
    /// The job key and the trigger key both use the full file name as name and the current time
    /// formatted by TIME_PATTERN as group. Two changes whose times format alike therefore give the
    /// same key, and a worker that skips existing keys, such as SchedulerQueueWorker, drops the
    /// second one.
    /// </summary>
    internal virtual async Task ScheduleTask(WatcherElement element)
    {
        if (element != null)
        {
            var now = DateTime.Now;

            // The job receives live service objects and the element's Locker, not only strings; a
            // missing proxy is passed as an empty string.
            var jobData = new JobDataMap
            {
                { DaneAplikacji.JOB_DATA_METHODS, _commonMethods },
                { DaneAplikacji.JOB_DATA_API, _iceIntegration },
                { DaneAplikacji.JOB_DATA_URI, element.BrivotecUri.AbsoluteUri },
                { DaneAplikacji.JOB_DATA_FILEINFO, element.FullFileName },
                { DaneAplikacji.JOB_DATA_LOGGER, _jobLogger },
                { DaneAplikacji.JOB_DATA_TOKEN, element.ApiToken },
                { DaneAplikacji.JOB_DATA_PORT, 999 },
                { DaneAplikacji.JOB_DATA_LOCKER, element.Locker },
                { DaneAplikacji.JOB_DATA_PROXY, element.ProxyUri?.AbsoluteUri ?? string.Empty }
            };

            var jobKey = new JobKey(element.FullFileName, now.ToString(DaneAplikacji.TIME_PATTERN));
            var triggerKey = new TriggerKey(element.FullFileName, now.ToString(DaneAplikacji.TIME_PATTERN));

            var builder = JobBuilder.Create<FileUpdateJob>()
                .SetJobData(jobData)
                .WithIdentity(jobKey);

            // Once the worker has a first job, later jobs are stored without a trigger, and Quartz
            // accepts a trigger-less job in AddJob only when it is durable.
            if (_queueWorker.FirstElementRunned)
                builder = builder.StoreDurably(true);

            var job = builder.Build();
            var trigger = TriggerBuilder.Create()
                .WithIdentity(triggerKey)
                .StartNow()
                .Build();

            await _queueWorker.AddToQueueAsync((job, trigger));
        }
    }

    #endregion

    #region Timers

    private System.Timers.Timer SetupTimer()
    {
        // AutoReset false makes the timer fire once per Start; File_Changed restarts it, so it
        // fires 500 ms after the last event.
        var timer = new System.Timers.Timer(500) { AutoReset = false };
        timer.Elapsed += Timer_Elapsed;
        return timer;
    }

    internal virtual void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        // The element is matched through the timer's hash code because the handler receives only
        // the timer as sender; an element already removed by ZakonczObserwacje is not found, so a
        // late tick does nothing.
        var element = this.Watchers.FirstOrDefault(x => x.TimerHashCode == sender.GetHashCode());
        if (element != null)
        {
            _logger.Verbose(OpisyLogow.WATCH_SERVICE_TIMER, element.FullFileName);
            _commonMethods.WyslijPowiadomienieUzytkownikowi(TypOperacji.ARCHIWIZACJA_PISMO,
                OpisyLogow.WATCH_SERVICE_WIADOMOSC_WYSLANIE);

            // Wait keeps the lock until the job has been handed to the worker, so scheduling from
            // several timers happens one element at a time.
            lock (LockObject)
                this.ScheduleTask(element).Wait();
        }
    }

    #endregion

    #region Observe

    /// <summary>
    /// Ties one file to its watcher, debounce timer, API token and URIs, plus a per-file Locker
    /// object that is handed to jobs.
    /// </summary>
    internal sealed class WatcherElement : IDisposable
    {
        private WatcherElement(
            string file, string apiToken, string apiUrl, string proxyUrl, System.Timers.Timer timer, ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // Throws FileNotFoundException when the file is missing, before the locker, watcher or
            // timer are assigned.
            var info = new FileInfo(file);
            if (!PathsProvider.File.Exists(file))
            {
                throw new FileNotFoundException(
                    string.Format(OpisyLogow.WATCHER_ELEMENT_PLIK_NIE_ISTNIEJE_E, file));
            }

            this.Locker = new object();
            this.FileInfo = info;
            this.Watcher = this.CreateFileWatcher(this.FileInfo);
            this.Timer = timer ?? throw new ArgumentNullException(nameof(timer));
            this.Logger = logger;

            if (string.IsNullOrEmpty(apiToken))
            {
                throw new ArgumentNullException(nameof(apiToken));
            }

            this.ApiToken = apiToken;

            if (string.IsNullOrEmpty(apiUrl))
                throw new ArgumentNullException(nameof(apiUrl));
            // new Uri throws on a string that is not an absolute URI, while the proxy below is
            // optional: an unparsable proxyUrl leaves ProxyUri null.
            this.BrivotecUri = new Uri(apiUrl);

            if (Uri.TryCreate(proxyUrl, UriKind.Absolute, out var uriproxy))
            {
                this.ProxyUri = uriproxy;
            }
        }

        #region Properties

        private System.Timers.Timer Timer { get; set; }

        public string FullFileName => this.FileInfo.FullName;

        internal object Locker { get; }

        #region Transport

        internal Uri BrivotecUri { get; private set; }
        internal string ApiToken { get; }

        internal Uri ProxyUri { get; set; }

        #endregion

        /// <summary>
        /// Matches the hash code that Timer_Elapsed gets from its sender, as long as Timer still
        /// refers to the same timer.
        /// </summary>
        internal int TimerHashCode => this.Timer.GetHashCode();

        public ILogger Logger { get; }

        private FileInfo FileInfo { get; }

        private FileSystemWatcher Watcher { get; }

        #endregion

        #region Methods

        public static WatcherElement CreateInstance(
            string file, string apiToken, string apiUrl, string proxyUrl, System.Timers.Timer timer, ILogger logger)
        {
            return new WatcherElement(file, apiToken, apiUrl, proxyUrl, timer, logger);
        }

        /// <summary>
        /// Disposing the watcher stops new file events; the Timer and BrivotecUri references are
        /// cleared along with it.
        /// </summary>
        public void Dispose()
        {
            this.Watcher?.Dispose();
            this.Timer = null;
            this.BrivotecUri = null;

            GC.SuppressFinalize(this);
        }

        #endregion

        #region FileWatcher

        /// <summary>
        /// Stop then Start restarts the countdown, so events at 0, 200 and 400 ms give one Elapsed
        /// at about 900 ms.
        /// </summary>
        private void File_Changed(object sender, FileSystemEventArgs ea)
        {
            this.Logger?.Verbose("File_Changed {sender} {ea}", sender, ea);

            this.Timer.Stop();
            this.Timer.Start();
        }

        /// <summary>
        /// The filter is the file's own name in its directory, without subdirectories, so only that
        /// file's create, change, rename and delete events arrive. With no directory name the
        /// element has no watcher, and Dispose allows for that with its null check.
        /// </summary>
        private FileSystemWatcher CreateFileWatcher(FileInfo file)
        {
            if (file?.DirectoryName != null)
            {
                FileSystemWatcher watcher = new(file?.DirectoryName, file?.Name)
                {
                    IncludeSubdirectories = false,
                    NotifyFilter = NotifyFilters.FileName |
                                   NotifyFilters.DirectoryName |
                                   NotifyFilters.Size |
                                   NotifyFilters.LastWrite,
                };

                watcher.Created += File_Changed;
                watcher.Changed += File_Changed;

                watcher.Renamed += File_Changed;
                watcher.Deleted += File_Changed;

                // Events flow only after this is set, so the handlers are attached first.
                watcher.EnableRaisingEvents = true;

                return watcher;
            }

            return null;
        }

        #endregion
    }

    #endregion
}
