/*
 * Message client that also raises events for incoming ClientMessage batches and for progress
 * values, and exposes methods to report progress and completion.
 */
using System;
using OBDEREX.Desk.Models.Reactive;

namespace QUADARIO.Module.Common.Models;

public interface IEventMessagesClient : IMessageClient
{
    event EventHandler<ClientMessage[]> MessageEvent;

    event EventHandler<long> ProgressEvent;

    void UpdateProgress(long value);

    void Complete();
}
