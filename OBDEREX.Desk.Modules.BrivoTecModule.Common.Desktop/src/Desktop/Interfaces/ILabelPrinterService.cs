using BRIVOTEC.Desktop.Common.Interfaces;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

/// <summary>
/// Prints labels to a named printer; the bool results report print success.
/// </summary>
public interface ILabelPrinterService
{
    /// <summary>
    /// Drukuje etykietę z podanego pliku (tekstu zawierającego Label Specification)
    /// </summary>
    bool PrintLabelFromRawText(string printerName, string textToPrint);

    /// <summary>
    /// Drukuje tekst z zastosowaniem uprzednio ustaswionej strony kodowej (tekstu zawierającego Label Specification)
    /// </summary>
    bool PrintLabelFromRawText(string printerName, string textToPrint, string codePage);

    /// <summary>
    /// Drukuje etykietę z podanego pliku (tekstu zawierającego Label Specification)
    /// </summary>
    bool PrintLabelFromXmlText<TLabelSpecification>(string printerName, string xmlData)
        where TLabelSpecification : class, ILabelSpecification;

    /// <summary>
    /// Deserializuje treść dostarczonego tekstu
    /// </summary>
    TLabelSpecification ReadLabelSpecification<TLabelSpecification>(string xmlData)
        where TLabelSpecification : class, ILabelSpecification;

    /// <summary>
    /// Pobiera i drukuje oznakowanie z zewnętrznego repozytorium
    /// </summary>
    Task<bool> PrintLabelFromExternalRepository(string printerName, string filePath, string proxy = default);

    /// <summary>
    /// Drukuje etykietę z przekazanej klasy Label Specification
    /// </summary>
    bool PrintLabelFromSpecificationObject<TLabelSpecification>(string printerName, TLabelSpecification data)
        where TLabelSpecification : class, ILabelSpecification;

    /// <summary>
    /// Returns the printers available for label printing.
    /// </summary>
    System.Collections.IList GetAllPrinters();
}
