/*
 * Carries one printer's name, status text, and default and network flags.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;

public class PrinterData
{
    public string Name { get; set; }
    public string Status { get; set; }
    public bool IsDefault { get; set; }
    public bool IsNetworkPrinter { get; set; }
}
