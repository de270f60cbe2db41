/*
 * Declares print calls that each report success as a bool. One pair sends raw output to a named
 * printer in a given mode; the other pair requests a PDF preview through an API port. Each pair
 * has a single-item form and a sequence form.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface IPrinterManager
{
    Task<bool> WydrukTypuRaw(string szablonXml, string printerName, string printerMode);

    Task<bool> WydrukTypuRaw(
        IEnumerable<string> etykiety,
        string printerName,
        string printerMode);

    Task<bool> WydrukPodgladPDF(string szablonXml, int portAPI);

    Task<bool> WdyrukPodgladPDF(IEnumerable<string> szablonyXml, int portAPI);
}
