using Splat;
using ReactiveUI;

namespace QUADARIO.Module.Common.Exceptions
{
    /// <summary>
    /// Shortcuts that read services from the Splat locator through any ReactiveObject.
    /// </summary>
    public static class ReactiveObjectExtensions
    {
        /// <summary>
        /// Zwraca obiekt z Splat przekazanego w sygnaturze
        /// </summary>
        /// <typeparam name="TType">Typ obiektu do odebrania</typeparam>
        /// <param name="reactiveObject">Viewmodel/obiekt dziedziczy ReactiveObject</param>
        /// <returns>Obiekt z Splat</returns>
        public static TType Resolve<TType>(this ReactiveObject reactiveObject)
        {
            // The object itself is not used; the value comes from the global locator and may be
            // null when nothing is registered.
            return Locator.Current.GetService<TType>();
        }

        /// <summary>
        /// Zwraca aktualny IScreen
        /// </summary>
        /// <returns>głowna klasa na któej operuje aplikacja</returns>
        public static IScreen ResolveScreen(this ReactiveObject reactiveObject)
        {
            return Locator.Current.GetService<IScreen>();
        }
    }
}
