using System;

namespace OBDEREX.Desk.IO;

/// <summary>
/// One lazily created <typeparamref name="TImpl"/> shared as <typeparamref name="TI"/>.
/// </summary>
public class LazyBase<TI, TImpl> where TImpl : TI, new()
{
    private static readonly Lazy<TI> _instance = new(() => new TImpl());

    public static TI Instance => _instance.Value;
}
