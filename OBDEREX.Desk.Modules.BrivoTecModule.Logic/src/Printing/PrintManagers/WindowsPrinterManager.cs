/*
 * Sends label templates to a printer according to the printer mode. Each XML template is checked
 * for content and handed to the ILabelPrinterService as a ZPL or EPL specification. A list of
 * templates is printed in order and stops at the first failure. A PDF template is instead
 * deserialized into sections, and each section's print model is posted as a document path to an
 * HTTP API. That API's address is built from DaneAplikacji.INNER_API_HOST and the given port, and
 * its response body is read as a boolean.
 */
using BRIVOTEC.Desktop.Common.Interfaces;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Specification;
using BRIVOTEC.Desktop.Common.LabelPrinting.PDF.Specification;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Specification;

using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;

using System.Diagnostics.CodeAnalysis;
using ILogger = Serilog.ILogger;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.Printing.PrintManagers;

/// <summary>
/// Manager odpowiadający za wydruk etykiet / kodów kreskowych na drukarce dla systemów Windows
/// </summary>
public class WindowsPrinterManager : IPrinterManager
{
   private readonly ILabelPrinterService _printerService;

   private static readonly ILogger _logger = LoggerProvider.Instance.ForContext(typeof(WindowsPrinterManager));

    public WindowsPrinterManager(ILabelPrinterService printerService, ICommonMethods commonMethods)
    {
        // Null is rejected at construction, so later calls need no check; the second constructor
        // argument is not stored.
        _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
    }

    /// <inheritdoc />
    public async Task<bool> WydrukTypuRaw(string szablonXml, string printerName, string printerMode)
    {
        // An empty template fails before anything is logged or printed.
        if (!SprawdzStanSzablonu(szablonXml))
            return false;

        var drukarka = printerName;

        _logger.Verbose(OpisyLogow.PRINTER_MANAGER_WYDRUK_JEDNA, szablonXml, drukarka);

        // Matching is exact and case-sensitive: "ZPL" and "EPL" choose the specification type,
        // while anything else, such as "zpl", logs an error and returns false.
        switch (printerMode)
        {
           case "ZPL":
              // The service call runs synchronously, and Task.FromResult only wraps its finished
              // result.
              return await Task.FromResult(_printerService
                  .PrintLabelFromXmlText<ZPLLabelSpecification>(drukarka, szablonXml));

           case "EPL":
              return await Task.FromResult(_printerService
                  .PrintLabelFromXmlText<EPLLabelSpecification>(drukarka, szablonXml));

           default:
              _logger.Error(OpisyLogow.PRINTER_MANAGER_WYDRUK_NIEOBSLUGIWANY_TYP_WYDRUKU);
              return false;
        }
    }

    public async Task<bool> WydrukTypuRaw(IEnumerable<string> etykiety, string printerName, string printerMode)
    {
        // A null or empty list counts as a failure, not as nothing to do.
        if (etykiety is null || !etykiety.Any()) return false;

        var drukarka = printerName;

        _logger.Verbose(OpisyLogow.PRINTER_MANAGER_WYDRUK_WIELE, drukarka);
        _logger.Information(OpisyLogow.PRINTER_MANAGER_WYDRUK_DANE, etykiety?.Count(), drukarka);

        // Templates print in order, and the first failure returns false without sending the rest,
        // so earlier labels may already be printed.
        foreach (var etykieta in etykiety ?? new List<string>())
        {
            if (await WydrukTypuRaw(etykieta, printerName, printerMode) is false)
                return false;
        }

        return true;
    }

    [Obsolete("Obsolete")]
    public async Task<bool> WydrukPodgladPDF(string szablonXml, int portAPI)
    {
        if (!SprawdzStanSzablonu(szablonXml))
            return false;

        // A failed deserialization gives null and a false result.
        var pdfLabel = _printerService.ReadLabelSpecification<PDFLabelSpecification>(szablonXml);
        if (pdfLabel is null)
            return false;

        // The PrintModel text of each section becomes the DocumentPath of a PrintModel that is
        // sent to the preview API.
        foreach (var printModel in pdfLabel.LabelSections
            .Select(x => x.PrintModel())
            .Select(t => new PrintModel() { DocumentPath = t }))
        {
            return await PokazPodgladPdf(printModel, portAPI);
        }

        return false;
    }

    public async Task<bool> WdyrukPodgladPDF(IEnumerable<string> szablonyXml, int portAPI)
    {
        // Previews stop at the first failing template; unlike the raw list print, an empty
        // sequence returns true.
        foreach (var szablon in szablonyXml)
        {
            if (await WydrukPodgladPDF(szablon, portAPI) is false)
                return false;
        }

        return true;
    }

    private async Task<bool> PokazPodgladPdf(PrintModel model, int portAPI)
    {
        // The host format string takes the port as its argument, the INNER_API_PRINT endpoint is
        // appended, and the model goes in the request.
        var res = await RestSharpHelper.GetResponse(
            RestSharpHelper.CreateRequest(
                string.Format(DaneAplikacji.INNER_API_HOST, portAPI),
                Endpointy.INNER_API_PRINT,
                model),
            _logger);

        // An empty or whitespace body means failure; any other body goes to Convert.ToBoolean,
        // which accepts "True" or "False" in any case and throws FormatException for other text.
        return (!string.IsNullOrWhiteSpace(res.Content)) && Convert.ToBoolean(res.Content);
    }

    /// <summary>
    /// Only a null or empty string counts as missing, so a template of only whitespace passes.
    /// </summary>
    private bool SprawdzStanSzablonu(string szablonXml)
    {
        if (string.IsNullOrEmpty(szablonXml))
        {
            _logger.Error(OpisyLogow.PRINTER_MANAGER_WYDRUK_BRAK_SZABLONU);
            return false;
        }

        return true;
    }
}
