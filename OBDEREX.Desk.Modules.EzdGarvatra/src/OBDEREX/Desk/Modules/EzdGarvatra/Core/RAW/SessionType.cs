namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

/// <summary>
/// The session kinds; AvaloniaStartupModule registers each session under its member name.
/// </summary>
public enum SessionType
{
    SessionFile,
    SessionPrintBarcode,
    SessionUstawienia,
    SessionPodpisInvoker,
    SessionPodpis,
    SessionPodpisHInvoker,
    SessionPodpisHurt,
    SessionPodpisHurtV2,
}
