namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

/// <summary>
/// Request to show a message window (IMainFormDesign); its callers read no member of it.
/// </summary>
public class ShowMessageRequestModel
{
}
