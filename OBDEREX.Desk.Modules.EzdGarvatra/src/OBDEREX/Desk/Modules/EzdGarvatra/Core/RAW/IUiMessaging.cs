/*
 * Callbacks to the UI that load check data, show an error message and report the current SyncState
 * asynchronously.
 */
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using garvatra.proxy.service;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

public interface IUiMessaging {

    void LoadSprawdzDane(AddInSprawdzDaneResponse dane);

    void ShowError(string message);

    Task SetState(SyncState ostatniStan);
}
