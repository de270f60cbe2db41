/*
 * Two process-wide ConcurrentQueue<string> instances held in static fields, usable from several
 * threads at once without locking.
 */
using System.Collections.Concurrent;

namespace QUADARIO.Module.Common.Models;

public static class RelayQue
{
    public static ConcurrentQueue<string> Pin = new ConcurrentQueue<string>();
    public static ConcurrentQueue<string> Args = new ConcurrentQueue<string>();
}
