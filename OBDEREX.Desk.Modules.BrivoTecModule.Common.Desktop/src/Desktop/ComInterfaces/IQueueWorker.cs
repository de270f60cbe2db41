/*
 * Declares the synchronous counterpart of IParametrizedQueueWorker: it enqueues one or many
 * elements, then runs or stops processing.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface IQueueWorker<TQueueElement>
{
    bool QueueIsEmpty { get; }

    void AddToQueue(TQueueElement element);

    void AddToQueue(params TQueueElement[] elements);

    void Run();

    void Stop();
}
