/*
 * Holds the byte patterns and helpers shared by the SAML bindings: the markers that the POST
 * binding's Detect searches for, a query-string splitter, a chunked base64 encoder and a parameter
 * decoder. Each helper is static and keeps no state between calls.
 */
using System.IO;
using SBUtils;
using SBStringList;

using SBEncoding;
using SBConstants;

namespace SBXMLSAMLBind
{
	public class __Global
	{
		/// <summary>
		/// Byte patterns used by Detect. Only lowercase and uppercase spellings exist, so
		/// mixed-case markup is not matched. The quoted patterns match an attribute value such as
		/// name="SAMLResponse".
		/// </summary>
		internal static readonly TByteArrayConst SB_FORM_START_L = (TByteArrayConst)"<form "; // Do not localize
        
        internal static readonly TByteArrayConst SB_FORM_START_H = (TByteArrayConst)"<FORM "; // Do not localize
        
        internal static readonly TByteArrayConst SB_FORM_END_L = (TByteArrayConst)"</form>"; // Do not localize
        
        internal static readonly TByteArrayConst SB_FORM_END_H = (TByteArrayConst)"</FORM>"; // Do not localize
        
        internal static readonly TByteArrayConst SB_SAML_RESP = (TByteArrayConst)"=\"SAMLResponse\""; // Do not localize
        
        internal static readonly TByteArrayConst SB_SAML_REQ = (TByteArrayConst)"=\"SAMLRequest\""; // Do not localize
        
        internal static readonly TByteArrayConst SB_SAML_RESP_P = (TByteArrayConst)"SAMLResponse="; // Do not localize
        
        internal static readonly TByteArrayConst SB_SAML_REQ_P = (TByteArrayConst)"SAMLRequest="; // Do not localize
        

        /// <summary>
        /// Drops one leading '?' and splits on '&amp;' into name=value entries. For
        /// ?SAMLRequest=abc&amp;RelayState=xyz, Output gains SAMLRequest=abc and RelayState=xyz.
        /// Values are not URL-decoded here; the caller does that.
        /// </summary>
        public static void ParseHTTPParameters(string S, SBStringList.TElStringList Output)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "", "ParseHTTPParameters", "S: " + S);
            }
            
            string temp = null;
            if (S != null && S.Length > 0 && S[0] == '?')
            {
                S = SBStrUtils.__Global.StringSubstring(S, 1);
            }
            
            {
                TElStringTokenizer Tokenizer = new TElStringTokenizer();
                try
                {
                    Tokenizer.Delimiters = "&";
                    Tokenizer.SourceString = S;
                    while (Tokenizer.GetNext(ref temp))
                    {
                        Output.Add(temp);
                    }
                }
                finally
                {
                    object TempObj;
                    TempObj = Tokenizer;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Tokenizer = (SBStringList.TElStringTokenizer)TempObj;
                }
            }
            
        }

        /// <summary>
        /// Base64-encodes Input to Output with no line breaks, reading 102400 bytes at a time. The
        /// shared context carries partial groups between chunks, which matters because 102400
        /// leaves a remainder of 1 when divided by 3.
        /// </summary>
        internal static void Base64EncodeStream(Stream Input, Stream Output)
        {
            TSBBase64Context context;
            byte[] bin1 = null;
            byte[] bout1 = null;
            TSBBase64Context _tmp_context = new TSBBase64Context();
            context = _tmp_context;
            context.Initialize();
            SBEncoding.__Global.B64InitializeEncoding(ref context, 0, SBTypes.TSBEOLMarker.emNone, false);
            SBUtils.__Global.SetLength(ref bin1, 102400);
            int BytesRead, szOut;
            do
            {
                BytesRead = Input.Read(bin1, 0, bin1.Length);
                if (BytesRead > 0)
                {
                    szOut = SBEncoding.__Global.B64EstimateEncodedSize(context, BytesRead);
                    SBUtils.__Global.SetLength(ref bout1, szOut);
                    SBEncoding.__Global.B64Encode(ref context, bin1, 0, BytesRead, ref bout1, 0, ref szOut);
                    Output.Write(bout1, 0, szOut);
                    SBUtils.__Global.ReleaseArray(ref bout1);
                }
            }
            while (!(BytesRead == 0));
            // The first finalize call, given an empty buffer, reports in szOut the size needed for
            // the trailing bytes. The buffer is sized to that, and the second call writes them.
            szOut = 0;
            SBUtils.__Global.SetLength(ref bout1, 0);
            SBEncoding.__Global.B64FinalizeEncoding(ref context, ref bout1, 0, ref szOut);
            SBUtils.__Global.SetLength(ref bout1, szOut);
            SBEncoding.__Global.B64FinalizeEncoding(ref context, ref bout1, 0, ref szOut);
            
            if (szOut > 0)
            {
                Output.Write(bout1, 0, szOut);
            }
            
            SBUtils.__Global.ReleaseArray(ref bout1);
        }

        /// <summary>
        /// URL-decodes S, and if that leaves it unchanged, decodes XML entities instead, so a value
        /// is decoded one way and never both. For /a?x=1&amp;amp;y=2, URL decoding changes nothing
        /// and entity decoding gives /a?x=1&amp;y=2.
        /// </summary>
        internal static string DecodeParam(string S)
        {
            string Result = SBEncoding.__Global.URLDecode(S, false);
            if (SBStrUtils.__Global.StringEquals(S, Result))
            {
                Result = SBXMLUtils.__Global.DecodeXMLEntities(S);
            }
            
            return Result;
        }

        /// <summary>
        /// Returns the index of the first zero byte at or after StartOffset, or Buf.Length when
        /// there is none. For the bytes 5,0,7 the result is 1 with offset 0, and 3 with offset 2.
        /// </summary>
        internal static int FindZero(byte[] Buf, int StartOffset)
        {
            int i = StartOffset;
            while ((i < Buf.Length) && (Buf[i] != 0))
            {
                i++;
            }
            
            return i;
        }
    }
}
