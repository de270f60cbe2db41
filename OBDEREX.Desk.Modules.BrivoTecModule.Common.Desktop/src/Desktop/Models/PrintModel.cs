namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

/// <summary>
/// Document sent to the inner print API for a PDF preview (WindowsPrinterManager).
/// </summary>
public class PrintModel
{
    public string DocumentPath { get; set; }
}
