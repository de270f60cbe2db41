using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using Serilog;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;

[ExcludeFromCodeCoverage]
public static partial class RawPrinterHelper
{
    // Structure and API declarions:
    [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

    [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool ClosePrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

    [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool EndDocPrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool StartPagePrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool EndPagePrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);

    private static Encoding NonDiacriticsEncoding { get; set; }
    private static Encoding DiacriticsEncoding { get; set; }

    /// <summary>
    /// The code-page provider must be registered before either GetEncoding call, otherwise code
    /// page 852 is not available on .NET 8 and these lookups throw.
    /// </summary>
    static RawPrinterHelper()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        DiacriticsEncoding = Encoding.GetEncoding(852);
        NonDiacriticsEncoding = Encoding.GetEncoding("Cyrillic");
    }

    public static List<PrinterData> GetPrinterList()
    {
        var printers = new List<PrinterData>();
        // Query text and property names come from DaneAplikacji; the casts below throw if a
        // property is missing or has another type.
        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(DaneAplikacji.PRINTER_HELPER_PROPERTY_QUERY))
        {
            foreach (ManagementObject printer in searcher.Get())
            {
                printers.Add(
                    new PrinterData()
                    { 
                        Name = (string)printer.GetPropertyValue(DaneAplikacji.PRINTER_HELPER_PROPERTY_NAME),
                        Status = (string)printer.GetPropertyValue(DaneAplikacji.PRINTER_HELPER_PROPERTY_STATUS),
                        IsDefault = (bool)printer.GetPropertyValue(DaneAplikacji.PRINTER_HELPER_PROPERTY_DEFAULT),
                        IsNetworkPrinter = (bool)printer.GetPropertyValue(DaneAplikacji.PRINTER_HELPER_PROPERTY_NETWORK),
                    });
            }
        }
        // Sorted by name so the list order does not depend on the order the query returns
        // printers.
        return printers.OrderBy(x => x.Name).ToList();
    }


    // SendStringToPrinter()
    // Function: Used to send string to printer. Converts the string to pointer and calls the SendBytesToPrinter.
    // Parameter:szPrinterName - Printer share name
    // szString - string to print
    // Return Value: true on success, false on failure
    public static bool SendStringToPrinter(string szPrinterName, string szString, string codePage)
    {
        IntPtr pBytes = 0;
        Int32 dwCount = 0;
        switch (codePage)
        {
            case "Z znakami diakrytycznymi":
                // Byte count is taken from the encoded array, which matches what is written even
                // when a character encodes to several bytes.
                byte[] bytesDiakrytyczne = DiacriticsEncoding.GetBytes(szString);
                dwCount = bytesDiakrytyczne.Length;
                // Allocated with CoTaskMem so that the single FreeCoTaskMem below releases it in
                // every branch.
                pBytes = AllocUnmanagedBytes(bytesDiakrytyczne);
                break;
            case "Bez znaków diakrytycznych":
                byte[] bytesBezDiakrytykow = NonDiacriticsEncoding.GetBytes(szString);
                dwCount = bytesBezDiakrytykow.Length;
                pBytes = AllocUnmanagedBytes(bytesBezDiakrytykow);
                break;
            default:
                // How many bytes the ANSI text takes: one a character in Windows' ANSI code page,
                // more for some in the UTF-8 used off Windows.
                dwCount = OperatingSystem.IsWindows() ? szString.Length : Encoding.UTF8.GetByteCount(szString);
                // Assume that the printer is expecting ANSI text, and then convert
                // the string to ANSI text.
                pBytes = Marshal.StringToCoTaskMemAnsi(szString);
                break;
        }
        // Send the converted ANSI string to the printer.
        bool result = SendBytesToPrinter(szPrinterName, pBytes, dwCount);
        // Freed after sending whether or not the send succeeded.
        Marshal.FreeCoTaskMem(pBytes);
        return result;
    }

    /// <summary>
    /// Sends the text as ANSI with no code-page choice; same as the default case of the overload
    /// above.
    /// </summary>
    public static bool SendStringToPrinter(string szPrinterName, string szString)
    {
        IntPtr pBytes;
        Int32 dwCount;
        // How many bytes the ANSI text takes (see the overload above).
        dwCount = OperatingSystem.IsWindows() ? szString.Length : Encoding.UTF8.GetByteCount(szString);
        // Assume that the printer is expecting ANSI text, and then convert
        // the string to ANSI text.
        pBytes = Marshal.StringToCoTaskMemAnsi(szString);
        // Send the converted ANSI string to the printer.
        bool result = SendBytesToPrinter(szPrinterName, pBytes, dwCount);
        Marshal.FreeCoTaskMem(pBytes);
        return result;
    }

    /// <summary>
    /// Copies the bytes to CoTaskMem memory; the caller owns the buffer and must release it with
    /// Marshal.FreeCoTaskMem.
    /// </summary>
    private static IntPtr AllocUnmanagedBytes(Byte[] data)
    {
        IntPtr buffer = Marshal.AllocCoTaskMem(data.Length);
        Marshal.Copy(data, 0, buffer, data.Length);
        return buffer;
    }

    // SendBytesToPrinter()
    // Function: Opens the printer frees the resources at the end.
    public static bool SendBytesToPrinter(string szPrinterName, IntPtr pBytes, Int32 dwCount)
    {
        try
        {
            Int32 dwError = 0, dwWritten = 0;
            IntPtr hPrinter = new IntPtr(0);
            DOCINFOA di = new DOCINFOA();
            bool bSuccess = false; // Assume failure unless you specifically succeed.
            di.pDocName = "PrintDocument";
            // RAW makes the spooler pass the bytes to the printer unchanged, so the text must
            // already be in the printer's command language.
            di.pDataType = "RAW";
            // Open the printer.
            if (OpenPrinter(szPrinterName.Normalize(), out hPrinter, IntPtr.Zero))
            {
                // Start a document.
                if (StartDocPrinter(hPrinter, 1, di))
                {
                    // Start a page.
                    if (StartPagePrinter(hPrinter))
                    {
                        // Write your bytes.
                        bSuccess = WritePrinter(hPrinter, pBytes, dwCount, out dwWritten);
                        // Each End call runs only when its matching Start succeeded, keeping opens
                        // and closes paired.
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                ClosePrinter(hPrinter);
            }
            // If you did not succeed, GetLastError may give more information
            // about why not.
            if (bSuccess == false)
            {
                dwError = Marshal.GetLastWin32Error();
            }
            return bSuccess;

        }
        catch(Exception ex)
        {
            Log.Error(ex, string.Empty);
        }

        return false;
    }

    private static string RemoveDiacritics(string text)
    {
        // FormD splits accented letters into base letter plus combining mark, so dropping
        // non-spacing marks leaves the base letter; for example "ą" becomes "a".
        var normalizedString = text.Normalize(NormalizationForm.FormD);
        var stringBuilder = new StringBuilder(normalizedString.Length);

        for (int i = 0; i < normalizedString.Length; i++)
        {
            char c = normalizedString[i];
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                stringBuilder.Append(c);
        }

        return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
    }
}
