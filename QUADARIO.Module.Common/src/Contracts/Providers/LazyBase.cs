using System;
using OBDEREX.Desk.Common.Providers;

namespace QUADARIO.Module.Common.Contracts.Providers;

/// <summary>
/// One lazily created <typeparamref name="T"/> with its own logger.
/// </summary>
public class LazyBase<T> where T : class, new()
{
    private static readonly Lazy<T> _instance = new(() => new T());

    public static T Instance => _instance.Value;

    protected ILogger Logger { get; } = LoggerProvider.Instance.ForContext<T>();
}
