using System.Collections.Concurrent;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.SystemWatcher.QueueWorkers;
using Quartz;
using Quartz.Impl;

namespace BrivoTec.Tests;

/// <summary>
/// The upload queue of the edit watch: the first job runs on its trigger, each later one when the
/// job before it has finished.
/// </summary>
public class QueueWorkerTests
{
    public sealed class RecordingJob : IJob
    {
        public static readonly ConcurrentQueue<string> Ran = new();
        public static readonly SemaphoreSlim LastMayEnd = new(0);

        public async Task Execute(IJobExecutionContext context)
        {
            Ran.Enqueue(context.JobDetail.Key.Name);
            if (context.JobDetail.Key.Name == "third")
                await LastMayEnd.WaitAsync(TimeSpan.FromSeconds(30));
        }
    }

    private static (IJobDetail, ITrigger) Job(string name, bool durable) =>
        (JobBuilder.Create<RecordingJob>().WithIdentity(name, "queue-tests").StoreDurably(durable).Build(),
            TriggerBuilder.Create().WithIdentity(name, "queue-tests").StartNow().Build());

    [Fact]
    public async Task Job_added_after_one_the_store_refused_still_runs()
    {
        var worker = new SchedulerQueueWorker();
        try
        {
            await worker.AddToQueueAsync(Job("first", false));
            Assert.True(await TestEnvironment.WaitFor(() => RecordingJob.Ran.Contains("first")));

            await worker.AddToQueueAsync(Job("second", false)); // a job stored without a trigger must be durable
            await worker.AddToQueueAsync(Job("third", true));

            Assert.True(await TestEnvironment.WaitFor(() => RecordingJob.Ran.Contains("third"), 10));
        }
        finally
        {
            // The chaining listener waits for a next key after each job; it is taken off before the
            // last job ends, so no wait is left running.
            (await StdSchedulerFactory.GetDefaultScheduler()).ListenerManager.RemoveJobListener(DaneAplikacji.QUEUE_WORKER_NAME);
            RecordingJob.LastMayEnd.Release();
            await worker.StopAsync();
        }
    }
}
