/*
 * Events accepts any host value, ignores it and always returns the default NullEvents value.
 */
namespace ReactiveMarbles.ObservableEvents;

internal static class ObservableGeneratorExtensions
{
    public static NullEvents Events<T>(this T eventHost)
    {
        return default;
    }
}
