/*
 * Sends labels to Windows printers that are chosen by name. XML text is checked, stripped of its
 * declaration and deserialized into a label specification of the requested type. The specification
 * then renders its PrintModel text. PDF specifications pass that text to
 * PrintLabelFromExternalRepository, and all other types send it raw through RawPrinterHelper.
 * Every entry point that takes a printer name and text first requires both to pass the
 * AnyStringNullOrEmpty guard, and one static Serilog logger records each step.
 */
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;

using System.Collections;
using System.Diagnostics.CodeAnalysis;
using ILogger = Serilog.ILogger;
using BRIVOTEC.Desktop.Common.Helpers;
using BRIVOTEC.Desktop.Common.Interfaces;
using BRIVOTEC.Desktop.Common.LabelPrinting.PDF.Specification;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.Printing.LabelPrinters;

[ExcludeFromCodeCoverage]
public partial class WindowsLabelPrinterService : ILabelPrinterService
{
   /// <summary>
   /// One logger is shared by all instances and tagged with this type as its source context.
   /// </summary>
   private static readonly ILogger Logger = LoggerProvider.Instance.ForContext(typeof(WindowsLabelPrinterService));

   public virtual IList GetAllPrinters() => RawPrinterHelper.GetPrinterList();

   public virtual bool PrintLabelFromXmlText<TLabelSpecification>(string printerName, string xmlData) 
       where TLabelSpecification : class, ILabelSpecification
   {
      // A blank printer name or blank XML returns false here, before any deserialization or
      // logging of the payload.
      if (IsPrinterAndDataValid(printerName, xmlData))
      {
         Logger?.Verbose(OpisyLogow.PRINTER_SERVICE_PRINT_XML_INFO, xmlData, printerName);
         // This can be null when deserialization fails; PrintLabelFromSpecificationObject turns
         // null into a false result.
         var specObject = ReadLabelSpecification<TLabelSpecification>(xmlData);
         return PrintLabelFromSpecificationObject(printerName, specObject);
      }
      return false;
   }

   public virtual bool PrintLabelFromSpecificationObject<TLabelSpecification>(string printerName, TLabelSpecification data) 
       where TLabelSpecification : class, ILabelSpecification
   {
      Logger.Verbose(OpisyLogow.PRINTER_SERVICE_PRINT_SPEC_INFO, printerName);
      // A null specification, such as one from a failed deserialization, is logged as fatal and
      // prints nothing.
      if (data is null)
      {
         Logger.Fatal(OpisyLogow.PRINTER_SERVICE_PRINT_TRANSLACJA_INFO);
         return false;
      }
      // PDF specifications take the asynchronous external-repository path, and its task is waited
      // on synchronously here; every other specification type is sent as raw text.
      if (data is PDFLabelSpecification)
         return PrintLabelFromExternalRepository(printerName, data.PrintModel()).GetAwaiter().GetResult();

      return PrintLabelFromRawText(printerName, data.PrintModel());
   }


   public virtual bool PrintLabelFromRawText(string printerName, string textToPrint, string codePageSetting)
   {
      // The && short-circuits, so the printer is contacted only when the guard passes; this
      // overload also hands the code page setting to RawPrinterHelper.
      return IsPrinterAndDataValid(printerName, textToPrint)
         && RawPrinterHelper.SendStringToPrinter(printerName, textToPrint, codePageSetting);
   }

   public virtual bool PrintLabelFromRawText(string printerName, string textToPrint)
   {
      // Same guard as the overload above, but the text is sent without a code page setting.
      return IsPrinterAndDataValid(printerName, textToPrint)
         && RawPrinterHelper.SendStringToPrinter(printerName, textToPrint);
   }

   public virtual TLabelSpecification? ReadLabelSpecification<TLabelSpecification>(string xmlData) 
       where TLabelSpecification : class, ILabelSpecification
   {
      Logger?.Verbose(OpisyLogow.PRINTER_SERVICE_PRINT_TRANSLACJA_INFO, xmlData);

      // Everything up to and including the first "?>" is removed, so the XML declaration is not
      // passed to the deserializer. For example, "<?xml version=\"1.0\"?><Label/>" becomes
      // "<Label/>"; XML without a declaration is passed whole.
      var declarationEnd = xmlData.IndexOf("?>", StringComparison.Ordinal);
      var spec = XMLSerializerHelper<TLabelSpecification>.TryDeserializeModelFromText(declarationEnd < 0 ? xmlData : xmlData[(declarationEnd + 2)..]);

      Logger?.Verbose(OpisyLogow.PRINTER_SERVICE_PRINT_TRANSLACJA_KONIEC, xmlData);

      return spec;
   }

   /// <summary>
   /// Both values go through a single AnyStringNullOrEmpty check; a failure is logged as an error,
   /// so the log shows why a print call returned false.
   /// </summary>
   private bool IsPrinterAndDataValid(string? printerName, string? data)
   {
      Logger.Verbose(OpisyLogow.PRINTER_SERVICE_WALIDACJA_INFO);
      if (new [] { printerName, data }.AnyStringNullOrEmpty()) {
         Logger.Error(OpisyLogow.PRINTER_SERVICE_WALIDACJA_BLAD);
         return false;
      }
      Logger.Verbose(OpisyLogow.PRINTER_SERVICE_WALIDACJA_OK);
      return true;
   }
}
