using System.Runtime.InteropServices;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.Printing.LabelPrinters;

/// <summary>
/// The other half of the partial WindowsLabelPrinterService: a document kept in an external
/// repository is downloaded and sent to the printer as a raw job.
/// </summary>
public partial class WindowsLabelPrinterService
{
   public virtual async Task<bool> PrintLabelFromExternalRepository(string printerName, string filePath, string proxy = default)
   {
      if (!IsPrinterAndDataValid(printerName, filePath))
         return false;

      var content = await Task.Run(() => filePath.DownloadData());
      if (content is null || content.Length == 0)
      {
         Logger.Error("Brak dokumentu do wydruku {FilePath}", filePath);
         return false;
      }

      IntPtr buffer = Marshal.AllocCoTaskMem(content.Length);
      try
      {
         Marshal.Copy(content, 0, buffer, content.Length);
         return RawPrinterHelper.SendBytesToPrinter(printerName, buffer, content.Length);
      }
      finally
      {
         Marshal.FreeCoTaskMem(buffer);
      }
   }
}
