using OBDEREX.Desk.Watcher;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Managers;

/// <summary>
/// Menadżer zdarzeń dostarczanych przez obserwatora pliku lub katalogu.
/// </summary>
public partial interface ISystemWatcherManager
{
}
