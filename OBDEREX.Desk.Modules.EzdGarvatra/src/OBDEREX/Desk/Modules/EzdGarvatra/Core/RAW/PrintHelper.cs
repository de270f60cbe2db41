/*
 * Turns a serialized print request into printer output and also provides a text hash helper. Print
 * first collects [HX:..] escape codes from the raw text, then XML-deserializes the request into
 * PrintData and swaps each code in DataEPL for the character it encodes. When the request has no
 * Proxy, DataEPL is sent to the named printer as one RAW spooler job. Failures are logged and do
 * not propagate; the method returns whatever result it has reached.
 */
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;
using Serilog;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW
{
    public static class PrintHelper
    {
        private static readonly ILogger Log = Common.Providers.LoggerProvider.Instance.ForContext("PrintHelper");
        /// <summary>
        /// Returns the SHA-1 of the ASCII bytes of res as 40 uppercase hex characters (20 bytes,
        /// two digits each); any exception while hashing, such as one caused by a null input,
        /// yields null instead.
        /// </summary>
        public static string GetHValue(string res)
        {
            try
            {
                try
                {
                    // Get ASCII bytes of the string   
                    byte[] bArr = null;
                    bArr = System.Text.Encoding.ASCII.GetBytes(res);
                    // Get the SHA1 hash value  
                    System.Security.Cryptography.SHA1 sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                    byte[] bHash = sha.ComputeHash(bArr);
                    // Convert it to a string         

                    return GetString(bHash);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Formats each byte as two uppercase hex digits, so the bytes 0x0A and 0xFF become "0AFF".
        /// </summary>
        private static string GetString(byte[] sr)
        {
            try
            {
                var sb = new System.Text.StringBuilder(sr.Length);
                for (int i = 0; i < sr.Length; i++)
                    sb.Append(sr[i].ToString("X2"));
                return sb.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static Data.PrintData Print(string doc)
        {
            Data.PrintData result = null;
            List<string> hexCodes = new List<string>();
            try
            {
                if (doc.Contains("[HX:"))
                {
                    // Splitting "A[HX:1B]B[HX:0D]C" gives "A", "1B]B" and "0D]C". The first part
                    // comes before any token, so the loop starts at 1 and keeps the text up to
                    // each ']', giving "1B" and "0D", each kept only once.
                    var parts = doc.Split(new string[] { "[HX:" }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts != null && parts.Length > 1)
                    {
                        for (var i = 1; i < parts.Length; i++)
                        {
                            // A part with no closing bracket makes IndexOf return -1 and Substring
                            // throw, and the first catch then ends the call.
                            string val = parts[i].Substring(0, parts[i].IndexOf(']'));
                            if (!hexCodes.Contains(val)) hexCodes.Add(val);
                        }
                    }
                }

                dynamic res;
                Log.Verbose($"deserializing {typeof(Data.PrintData).FullName}");
                var ser = new System.Xml.Serialization.XmlSerializer(typeof(Data.PrintData));
                using (System.IO.TextReader tr = new System.IO.StringReader(doc))
                {
                    res = ser.Deserialize(tr);
                }
                result = res as Data.PrintData;

                if (result != null)
                {
                    for (int i = 0; i < hexCodes.Count; i++)
                    {
                        // Each code is read as hexadecimal and replaced by that character, so
                        // [HX:1B] becomes the single character 0x1B; only DataEPL is rewritten,
                        // although the codes were gathered from the whole document.
                        result.DataEPL = result.DataEPL.Replace("[HX:" + hexCodes[i] + "]", Convert.ToChar(int.Parse(hexCodes[i], System.Globalization.NumberStyles.HexNumber)).ToString());
                    }
                }
                else
                {
                    Log.Warning("deserialized not printed {0} {1}", res, res == null ? string.Empty : res.GetType().FullName);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, string.Format("print {0}", doc));
                // Failures in parsing, deserializing or replacing end here, before any printing is
                // tried, and return null unless deserialization had already succeeded.
                return result;
            }

            try
            {
                if (result != null)
                {
                    Log.Verbose($"print data: {result.Dump()}");

                    // A non-empty Proxy skips local printing entirely; the data is still returned.
                    if (string.IsNullOrEmpty(result.Proxy))
                    {
                        IntPtr hPrinter = new IntPtr(0);
                        IntPtr pBytes;
                        int dwWritten = 0;
                        RawPrinterHelper.DOCINFOA di = new RawPrinterHelper.DOCINFOA();
                        di.pDocName = "EZD Barcode";
                        di.pDataType = "RAW";
                        // The spooler calls follow the order it expects: open the printer, start a
                        // document and a page, write the bytes, then end the page, end the
                        // document and close the handle.
                        RawPrinterHelper.OpenPrinter(result.Printer, out hPrinter, IntPtr.Zero);
                        RawPrinterHelper.StartDocPrinter(hPrinter, 1, di);
                        RawPrinterHelper.StartPagePrinter(hPrinter);
                        pBytes = System.Runtime.InteropServices.Marshal.StringToCoTaskMemAnsi(result.DataEPL);
                        // The length is the byte count of the marshalled text: the ANSI code page
                        // has one byte per character, the UTF-8 used off Windows may have more.
                        RawPrinterHelper.WritePrinter(hPrinter, pBytes, OperatingSystem.IsWindows() ? result.DataEPL.Length : System.Text.Encoding.UTF8.GetByteCount(result.DataEPL), out dwWritten);
                        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pBytes);
                        RawPrinterHelper.EndPagePrinter(hPrinter);
                        RawPrinterHelper.EndDocPrinter(hPrinter);
                        RawPrinterHelper.ClosePrinter(hPrinter);
                    }

                    return result;
                }
                else
                {
                    // This branch is reached when deserialization gave no PrintData; the catch
                    // just below logs it, so the caller gets null.
                    throw new Exception("Brak danych do wydruku." + doc);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, string.Format("print#2 {0}", doc));
            }

            return result;
        }
    }
}
