/*
 * Runs Quartz jobs one after another. The first job added is scheduled with its own trigger. Each
 * later job is stored without a trigger, and its key is handed to a nested job listener. The
 * listener is registered for every job group when the scheduler is first created. After any job
 * finishes, it waits until a key is queued, triggers that job and then removes the key, so each
 * completion starts the next queued job. Keys already stored in the scheduler are skipped, and the
 * lastAddedJob field decides which of the two paths an added job takes.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using Quartz.Listener;
using ILogger = Serilog.ILogger;


namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.SystemWatcher.QueueWorkers;

public sealed class SchedulerQueueWorker :
    IParametrizedQueueWorker<(IJobDetail, ITrigger)>
{
    #region Fields

    private static readonly ILogger _logger = LoggerProvider.Instance.ForContext(typeof(SchedulerQueueWorker));
    /// <summary>
    /// Registered with the scheduler as a listener on every job group; it holds the keys of jobs
    /// waiting to be triggered, in the order they were added.
    /// </summary>
    private readonly JobQueueListener _chaining;

    #endregion

    #region Properties

    /// <summary>
    /// Counts only jobs running right now, not stored jobs waiting in the listener's queue, and
    /// blocks on the asynchronous call to get the count.
    /// </summary>
    public bool QueueIsEmpty => this.Scheduler.GetCurrentlyExecutingJobs().Result.Count == 0;

    /// <summary>
    /// True once any job has been added without a SchedulerException; from then on new jobs go to
    /// the listener's queue instead of getting their own trigger.
    /// </summary>
    public bool FirstElementRunned => this.lastAddedJob != null;

    #endregion

    private IScheduler _scheduler;

    /// <summary>
    /// Creates the default scheduler once and attaches the listener at that moment, so every later
    /// access reuses the same instance and listener.
    /// </summary>
    private IScheduler Scheduler
    {
        get
        {
            if (this._scheduler == null)
            {
                _logger.Verbose(OpisyLogow.QUEUE_WORKER_SCHEDULER_INIT);

                this._scheduler = StdSchedulerFactory.GetDefaultScheduler()
                    .Result;

                // AnyGroup makes the listener fire after every executed job, which is what
                // advances the chain.
                this._scheduler.ListenerManager.AddJobListener(this._chaining, GroupMatcher<JobKey>.AnyGroup());
            }

            if (this._scheduler.IsStarted)
                this._scheduler.Start();

            return this._scheduler;
        }
    }

    private JobKey lastAddedJob;

    public SchedulerQueueWorker()
    {
        this._chaining = new JobQueueListener(DaneAplikacji.QUEUE_WORKER_NAME, _logger);
    }

    #region IJobQueueWorker

    public async Task AddToQueueAsync((IJobDetail, ITrigger) element)
    {
        if (!this.Scheduler.IsStarted)
            await this.RunAsync();

        // A key already in the scheduler is ignored, so adding the same job twice leaves one copy.
        if (!(await this.Scheduler.CheckExists(element.Item1.Key)))
            try
            {
                // The first job runs from its own trigger, and its completion calls the listener,
                // which starts the chain.
                if (!this.FirstElementRunned)
                {
                    await this.Scheduler.ScheduleJob(element.Item1, element.Item2);
                }
                else
                {
                    // The job is stored before its key is queued, so the listener never triggers
                    // a key that is not stored yet, and a job that fails to store is not queued.
                    await this.Scheduler.AddJob(element.Item1, true);
                    this._chaining.AddNewJob(element.Item1.Key);
                }

                // Set only after the job is stored, so a first attempt that throws keeps the next
                // job on the trigger path.
                this.lastAddedJob = element.Item1.Key;
            }
            catch (SchedulerException)
            {
            }
    }

    /// <summary>
    /// Elements are added one at a time in array order, which is also the order in which the
    /// listener triggers the queued ones.
    /// </summary>
    public async Task AddToQueueAsync(params (IJobDetail, ITrigger)[] elements)
    {
        foreach (var element in elements)
            await this.AddToQueueAsync(element);
    }

    public async Task RunAsync()
    {
        await this.Scheduler.Start();
    }

    public async Task StopAsync()
    {
        await this.Scheduler.Shutdown();
    }

    #endregion

    /// <summary>
    /// Holds keys in FIFO order; only AddNewJob fills the queue and only JobWasExecuted empties it.
    /// </summary>
    private sealed class JobQueueListener : JobListenerSupport
    {
        #region Fields

        private readonly ILogger _logger;

        private readonly ConcurrentQueue<JobKey> queue = new();

        #endregion

        #region Properties

        public override string Name { get; }

        private Stopwatch watch = new();

        #endregion

        public JobQueueListener(
            string name,
            ILogger logger)
        {
            this._logger = logger ?? throw new ArgumentNullException(nameof(logger));

            this.Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        #region Methods

        /// <summary>
        /// A null key, or a key with an empty name or group, is logged and dropped and never
        /// queued.
        /// </summary>
        public void AddNewJob(JobKey job)
        {
            if (job is null)
            {
                this._logger.Fatal(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_ADD_JOB_BLAD_PUSTE);
                return;
            }

            if (new[] { job.Name, job.Group }.Any(t => string.IsNullOrEmpty(t)))
            {
                this._logger.Fatal(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_ADD_JOB_BLAD_IDENTYFIKACJA);
                return;
            }

            this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_ADD_JOB_INFO, job.Group, job.Name);

            this.queue.Enqueue(job);
        }

        /// <summary>
        /// After any job ends, whether or not it succeeded, this waits until a key is queued,
        /// triggers that job through the executing job's scheduler, and only then dequeues it. A
        /// key whose trigger call throws is therefore not removed and stays at the head of the
        /// queue.
        /// </summary>
        public override async Task JobWasExecuted(IJobExecutionContext context,
            JobExecutionException jobException,
            CancellationToken cancellationToken = default)
        {
            this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_EXECUTED, context.JobDetail.Key,
                string.Join(", ", context.JobDetail.JobDataMap.AsEnumerable().Select(t =>
                    string.Format(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_EXECUTED_MAP_INFO, t.Key,
                        t.Value))));

            this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB);
            var job = await this.WaitForNextJob();

            this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_KEY, job.Group, job.Name);

            try
            {
                this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_TRIGGER,
                    job.Group, job.Name);
                await context.Scheduler.TriggerJob(job, cancellationToken)
                    .ConfigureAwait(false);

                this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_TRIGGER_OK,
                    job.Group, job.Name);

                this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_DEQUEUE_INFO,
                    job.Group, job.Name);

                // Removes the head, which is the key just triggered as long as nothing else
                // dequeues in between.
                if (this.queue.TryDequeue(out job))
                    this._logger.Verbose(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_DEQUEUE_OK,
                        job.Group, job.Name);
                else
                    this._logger.Error(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_DEQUEUE_BLAD,
                        job.Group, job.Name);

            }
            catch (Exception e)
            {
                this._logger.Fatal(e, OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_TRIGGER_BLAD,
                    job.Group, job.Name, e);
            }
        }

        /// <summary>
        /// Peeks without removing, looping on a pool thread, so the caller waits until AddNewJob
        /// supplies a key; the stopwatch measures that wait for the debug log.
        /// </summary>
        private async Task<JobKey> WaitForNextJob()
        {
            return await Task.Run(() =>
            {
                this.watch.Start();
                
                this._logger.Debug(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_WAIT_START);
                JobKey job;
                while (!this.queue.TryPeek(out job))
                {
                }

                this.watch.Stop();
                this._logger.Debug(OpisyLogow.QUEUE_WORKER_LISTENER_JOB_NEXT_JOB_WAIT_KONIEC,
                    job.Group,
                    job.Name,
                    this.watch.ElapsedMilliseconds);
                // Reset so the next wait is timed from zero, since the one stopwatch is reused for
                // every call.
                this.watch.Reset();

                return job;
            });
        }

        #endregion
    }
}
