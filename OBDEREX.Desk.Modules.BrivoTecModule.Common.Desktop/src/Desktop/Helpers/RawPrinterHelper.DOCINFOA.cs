/*
 * Marshals to the native document-info structure. Sequential layout and ANSI strings keep the
 * three fields in native order, so they must not be reordered.
 */
using System.Runtime.InteropServices;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;

public static partial class RawPrinterHelper
{
    /// <summary>
    /// winspool DOC_INFO_1A: the document passed to StartDocPrinterA.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class DOCINFOA
    {
        [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
        [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
        [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
    }
}
