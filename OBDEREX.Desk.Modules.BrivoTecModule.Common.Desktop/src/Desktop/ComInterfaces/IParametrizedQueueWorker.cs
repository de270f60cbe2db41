/*
 * Declares an asynchronous worker over TQueueElement. Elements are enqueued one at a time or in
 * batches. RunAsync and StopAsync start and end processing.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface IParametrizedQueueWorker<TQueueElement>
{
    bool QueueIsEmpty { get; }

    bool FirstElementRunned { get; }

    Task AddToQueueAsync(TQueueElement element);

    Task AddToQueueAsync(params TQueueElement[] elements);

    Task RunAsync();

    Task StopAsync();
}
