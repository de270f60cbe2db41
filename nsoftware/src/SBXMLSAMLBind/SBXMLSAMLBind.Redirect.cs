/*
 * Converts SAML messages to and from redirect URLs and back again. The outgoing path for requests
 * and responses removes any XML Signature from the document, then deflates, Base64-encodes and
 * URL-encodes the canonical XML into one query parameter. RelayState and, when signing, SigAlg and
 * Signature parameters follow. Loading reverses this: it splits the URL at the question mark,
 * rebuilds the signed query text from the raw parameter values, checks the signature, then decodes
 * and inflates the message. Artifacts travel unsigned and uncompressed in SAMLart. FURL,
 * FRelayState and FSignatureAlg are shared by both directions, so a load overwrites what the next
 * save will use.
 */
namespace SBXMLSAMLBind
{
	using System;
	using System.IO;
	using System.Text;

	using SBXMLSAMLCore;
	using SBXMLCore;
	using SBConstants;
	using SBSimpleBaseLibTypes;
	using SBUtils;
	using SBStrUtils;
	using SBDumper;
	using SBStringList;
	using SBMIMEUtils;
	using SBPublicKeyCrypto;
	using SBPKCS7;
	using SBPKCS7Utils;
	using SBMIME;
	using SBX509;
	using SBEncoding;
	using SBHTTPUtils;
	using SBXMLDefs;
	using SBXMLCrypt;
	using SBSAML;
	using SBSAMLUtils;

    public class TElSAMLRedirectBinding : TElSAMLBinding
    {
        /// <summary>
        /// Hash identifiers that GetSignatureAlgorithm assigns to the crypto object's
        /// HashAlgorithm, one for each supported signature URI.
        /// </summary>
        private const int DigestSHA1 = 28929;

        private const int DigestSHA256 = 28932;

        private const int DigestSHA384 = 28933;

        private const int DigestSHA512 = 28934;

        private const int DigestSHA224 = 28935;

        private const int DigestRIPEMD160 = 28937;

        private const int DigestWhirlpool = 28941;

        /// <summary>
        /// Prefix placed before '?' in every generated URL; Load and LoadArtifact overwrite it with
        /// the part of the incoming URL before the question mark.
        /// </summary>
        private string FURL;

        private string FEncoding;

        /// <summary>
        /// Appended as RelayState when non-empty. An incoming URL replaces it only when it carries
        /// a RelayState, so an absent parameter leaves the previous value in place.
        /// </summary>
        private string FRelayState;

        /// <summary>
        /// Signature algorithm URI that drives GetSignatureAlgorithm and is sent as SigAlg. Load
        /// overwrites it with the incoming SigAlg value, even when that value is empty.
        /// </summary>
        private string FSignatureAlg;

        /// <summary>
        /// When true, Save appends SigAlg and Signature even if the document had no ds:Signature
        /// element.
        /// </summary>
        private bool FForceSign;

        /// <summary>
        /// Key used both by Sign and by Verify; either one throws if it is null when needed.
        /// </summary>
        private SBPublicKeyCrypto.TElPublicKeyMaterial FKeyMaterial;

        /// <summary>
        /// When false, Verify accepts every signature without touching the key; Detect relies on
        /// this to probe URLs it cannot verify.
        /// </summary>
        private bool FVerifySignatures;

        /// <summary>
        /// Optional handler that replaces the built-in Sign; it receives the query text after '?'
        /// and the algorithm URI, and returns raw signature bytes.
        /// </summary>
        private TSBSAMLRedirectBinderSign FOnRedirectBinderSign;

        /// <summary>
        /// Optional handler that replaces the built-in Verify; a false return makes Load throw
        /// "Wrong redirect signature".
        /// </summary>
        private TSBSAMLRedirectBinderVerify FOnRedirectBinderVerify;

        /// <summary>
        /// Deflates Input into Output in 10 KB chunks. Each chunk's encoded bytes are written as
        /// they come, and a final zero-length EncodeData call flushes what the processor still
        /// holds. For example, 25 KB of input is read as 10240, 10240 and 5120 bytes; the read of 0
        /// ends the loop, and the flush call follows.
        /// </summary>
        private void CompressStream(System.IO.Stream Input, System.IO.Stream Output, int CompLevel)
        {
            SBXMLSAMLCore.TElSAMLCompressedProcessor
                Processor = default(SBXMLSAMLCore.TElSAMLCompressedProcessor);
            byte[] Buffer = null;
            int Btr = 0;
            byte[] Res = null;

            // Trace logging runs only when a global dumper exists and its level is not dmpNone;
            // every method here guards its logging the same way.
            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind",
                    "TElSAMLRedirectBinding", "CompressStream", "CompLevel: " + SBStrUtils.__Global.IntToStr(CompLevel));
                if (Input != null)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "CompressStream", "Input:");
                    SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "CompressStream", Input);
                }
            }
            Processor = new SBXMLSAMLCore.TElSAMLCompressedProcessor() ;
            Processor.Deflated = true;
            Processor.CompressionLevel = CompLevel;
            // Initialize(true) selects compression mode; DecompressStream passes false for the
            // inverse.
            Processor.Initialize(true);
            try
            {
                SBUtils.__Global.SetLength(ref Buffer, 10 * 1024);
                do
                {
                    // The loop stops on the first read that returns 0 or less, so Input must
                    // already be positioned at the data to compress.
                    Btr = Input.Read(Buffer, 0, (Buffer != null) ? Buffer.Length : 0);
                    if (Btr > 0)
                    {
                        SBUtils.__Global.ReleaseArray(ref Res);
                        Res = Processor.EncodeData(Buffer, 0, Btr);
                        Output.Write(Res, 0, (Res != null) ? Res.Length : 0);
                    }
                }
                while (!(Btr <= 0));
                SBUtils.__Global.ReleaseArray(ref Res);
                // The empty call emits the remaining compressed tail; without it Output would hold
                // a truncated deflate stream.
                Res = Processor.EncodeData(Buffer, 0, 0);
                Output.Write(Res, 0, (Res != null) ? Res.Length : 0);
                SBUtils.__Global.ReleaseArray(ref Res);
            }
            finally
            {
				{
					// FreeAndNil takes a ref object, so the processor goes through an object
					// variable and the cleared result is cast back; the same pattern frees every
					// helper object in this class.
					object tempObj = Processor;
					SBUtils.__Global.FreeAndNil(ref tempObj);
					Processor = ((SBXMLSAMLCore.TElSAMLCompressedProcessor)tempObj);
				}
            }

			// Output is dumped after compression, with its position left wherever the writes
			// ended.
			if ((((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))) &&
                    (Output != null)))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "CompressStream", "Output:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "CompressStream", Output);
            }
        }

        /// <summary>
        /// Inflates Input into Output chunk by chunk. Pos and StreamEnd are carried by reference
        /// across DecodeData calls, so the decoder keeps its state between the 10 KB reads. No
        /// final flush call is made, unlike CompressStream.
        /// </summary>
        private void DecompressStream(System.IO.Stream Input, System.IO.Stream Output)
        {
            SBXMLSAMLCore.TElSAMLCompressedProcessor Processor = default(SBXMLSAMLCore.TElSAMLCompressedProcessor);
            byte[] Buffer = null;
            int Btr = 0;
            byte[] Res = null;
            int Pos = 0;
            bool StreamEnd = false;

            if ((((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))) &&
                    (Input != null)))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "DecompressStream", "Input:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "DecompressStream", Input);
            }
            Processor = new SBXMLSAMLCore.TElSAMLCompressedProcessor() ;
            Processor.Deflated = true;
            Processor.Initialize(false);
            try
            {
                SBUtils.__Global.SetLength(ref Buffer, 10 * 1024);
                do
                {
                    Btr = Input.Read(Buffer, 0, (Buffer != null) ? Buffer.Length : 0);
                    if (Btr > 0)
                    {
                        SBUtils.__Global.ReleaseArray(ref Res);
                        // Pos and StreamEnd persist between iterations; resetting them inside the
                        // loop would lose the decoder's position in the stream.
                        Res = Processor.DecodeData(Buffer, 0, Btr, ref Pos, ref StreamEnd);
                        Output.Write(Res, 0, (Res != null) ? Res.Length : 0);
                    }
                }
                while (!(Btr <= 0));
            }
            finally
            {
				{
					object tempObj2 = Processor;
					SBUtils.__Global.FreeAndNil(ref tempObj2);
					Processor = ((SBXMLSAMLCore.TElSAMLCompressedProcessor)tempObj2);
				}
            }

			if ((((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))) &&
                    (Output != null)))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "DecompressStream", "Output:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "DecompressStream", Output);
            }
        }

        /// <summary>
        /// Builds the redirect URL for one message under the parameter name QS. The caller's
        /// document is changed: every ds:Signature child of its root is removed before encoding.
        /// Their presence is remembered, however, and triggers a query-string signature. The result
        /// has the form URL?QS=value[&amp;RelayState=…][&amp;SigAlg=…&amp;Signature=…].
        /// </summary>
        private string Save(SBXMLCore.TElXMLDOMDocument Doc, string QS)
        {
            string Result;
            MemoryStream DataStream = default(MemoryStream);
            MemoryStream cStream = default(MemoryStream);
            string Data = null;
            string Buf = null;
            byte[] Raw = null;
            byte[] SigValue = null;
            SBXMLCore.TElXMLNamespaceMap Map = new SBXMLCore.TElXMLNamespaceMap() ;
            SBXMLCore.TElXMLNodeSet Signatures = default(SBXMLCore.TElXMLNodeSet);
            int i;
            bool SignPresent;

            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Save", "Doc: " + Doc.InnerXML);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Save", "QS: " + QS);
            }
            try
            {
                // The ds prefix is bound to the XML-DSig namespace so the XPath finds signature
                // elements in that namespace only.
                Map.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                // Only direct children of the document element are selected; signatures nested
                // deeper stay in the document.
                Signatures = Doc.DocumentElement.SelectNodes("ds:Signature", Map);
                SignPresent = Signatures.Count > 0;
                i = 0;
                // Each selected element is detached from its own parent, so after this loop the
                // XML encoded below carries no enveloped signature.
                while (i <= (Signatures.Count - 1))
                {
                    (Signatures.get_NodeDefault(i) as SBXMLCore.TElXMLDOMElement).ParentNode.RemoveChild(Signatures.get_NodeDefault(i));
                    i++;
                }
            }
            finally
            {
				{
					object tempObj3 = Signatures;
					SBUtils.__Global.FreeAndNil(ref tempObj3);
					Signatures = ((SBXMLCore.TElXMLNodeSet)tempObj3);
				}
            {
					object tempObj4 = Map;
					SBUtils.__Global.FreeAndNil(ref tempObj4);
					Map = ((SBXMLCore.TElXMLNamespaceMap)tempObj4);
				}
            }

			DataStream = new System.IO.MemoryStream() ;
			try
			{
				// Canonical UTF-8 serialisation of the root element is what gets compressed, so
				// the receiver sees the same bytes the signature step indirectly covers.
				Buf = Doc.DocumentElement.GetOuterXMLCanonical(SBXMLDefs.TSBXMLEncoding.xeUTF8);
				// The prepared XML text is handed to the base class hook before it is encoded.
				DoXMLPrepared(Buf);
				Raw = SBStrUtils.__Global.StrToUTF8(Buf);
				SBUtils.__Global.ReleaseString(ref Buf);
				DataStream.Write(Raw, 0, (Raw != null) ? Raw.Length : 0);
				SBUtils.__Global.ReleaseArray(ref Raw);
				DataStream.Position = 0;
				cStream = new System.IO.MemoryStream() ;
				try
				{
					// Compression level 9 is passed to the processor; the deflated bytes land in
					// cStream.
					CompressStream(DataStream, cStream, 9);
					cStream.Position = 0;
					// DataStream is emptied and reused to hold the Base64 text of the compressed
					// bytes.
					DataStream.SetLength(0);
					__Global.Base64EncodeStream(cStream, DataStream);
					DataStream.Position = 0;
				}
				finally
				{
					{
						object tempObj5 = cStream;
						SBUtils.__Global.FreeAndNil(ref tempObj5);
						cStream = ((System.IO.MemoryStream)tempObj5);
					}
				}

				Data = SBXMLSAMLCore.__Global.StreamToStr(DataStream);
				// The Base64 text is URL-encoded because characters such as '+', '/' and '=' would
				// otherwise be altered in a query string.
				Result = FURL + "?" + QS + "=" + SBEncoding.__Global.URLEncode(Data);
				SBUtils.__Global.ReleaseString(ref Data);
				// RelayState comes right after the message parameter; Load rebuilds the signed
				// text in the same order, so this ordering must stay in step with it.
				if (!string.IsNullOrEmpty(FRelayState))
				{
					Result = Result + "&RelayState=" + SBEncoding.__Global.URLEncode(FRelayState);
				}
			}
			finally
			{
				{
					object tempObj6 = DataStream;
					SBUtils.__Global.FreeAndNil(ref tempObj6);
					DataStream = ((System.IO.MemoryStream)tempObj6);
				}
			}

			// A signature is added when the document had one or when FForceSign is set; otherwise
			// the URL goes out unsigned.
			if ((SignPresent || FForceSign))
            {
                Result = Result + "&SigAlg=" + SBEncoding.__Global.URLEncode(FSignatureAlg);
                Data = SBStrUtils.__Global.StringSubstring(Result, SBStrUtils.__Global.StringIndexOf(Result, '?') + 1);
                // The event handler, when assigned, takes over signing entirely and FKeyMaterial
                // is not consulted.
                if (FOnRedirectBinderSign != null)
                {
                    SigValue = FOnRedirectBinderSign(this, Data, FSignatureAlg);
                }
                else
                {
                    SigValue = Sign(Data);
                }
                SBUtils.__Global.ReleaseString(ref Data);
                // The raw signature bytes are Base64-encoded and then URL-encoded so that they
                // survive as a query value.
                Result = Result + "&Signature=" + SBEncoding.__Global.URLEncode(SBEncoding.__Global.Base64EncodeArray(SigValue, false));
                SBUtils.__Global.ReleaseArray(ref SigValue);
            }
            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Save", "Result: " + Result);
            }
            return Result;
        }

        /// <summary>
        /// Parses a redirect URL and returns the decoded message text, throwing EElSAMLError when
        /// the format or signature does not match. The signed text is rebuilt from the raw, still
        /// URL-encoded values in the order QS, RelayState, SigAlg, mirroring Save. The message is
        /// returned only when Decompress is true; otherwise the method returns an empty string.
        /// FURL, FRelayState and FSignatureAlg are updated as side effects.
        /// </summary>
        private string Load(string Input, string QS, bool Decompress)
        {
            string Result = SBStrUtils.__Global.EmptyString;
            int idx;
            MemoryStream DataStream = default(MemoryStream);
            MemoryStream DStream = default(MemoryStream);
            SBStringList.TElStringList QSL = default(SBStringList.TElStringList);
            string AllQS;
            string Data;
            string Sig;
            byte[] _type;

            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Load", "Input: "
                        + Input);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Load", "QS: " + QS);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Load", "Decompress: "
                        + SBUtils.__Global.SBBoolToStr(Decompress));
            }
            // Only the first '?' splits the URL; any later '?' characters remain part of the query
            // text.
            idx = SBStrUtils.__Global.StringIndexOf(Input, '?');
            if (idx < 0)
            {
                throw new SBXMLSAMLCore.EElSAMLError("Wrong redirect data format");
            }
            // The base URL of the incoming message replaces FURL, so a following Save targets the
            // same endpoint.
            FURL = SBStrUtils.__Global.StringSubstring(Input, 0, idx - 0);
            Data = SBStrUtils.__Global.StringSubstring(Input, idx + 1);
            try
            {
                QSL = new SBStringList.TElStringList() ;
                try
                {
                    // The query string is split into name/value pairs and looked up by parameter
                    // name below.
                    __Global.ParseHTTPParameters(Data, QSL);
                    AllQS = QSL.Value(QS);
                    // A missing or empty message parameter is the format error that Detect uses to
                    // rule out a request or a response.
                    if (SBStrUtils.__Global.StringIsEmpty(AllQS))
                    {
                        throw new SBXMLSAMLCore.EElSAMLError("Wrong redirect data format");
                    }
                    // The signed text must use the value exactly as it arrived, before
                    // URL-decoding, or a correct signature would not match.
                    Sig = QS + "=" + AllQS;
                    Data = SBEncoding.__Global.URLDecode(AllQS, false);
                    SBUtils.__Global.ReleaseString(ref AllQS);
                    _type = SBEncoding.__Global.Base64DecodeArray(Data);
                    SBUtils.__Global.ReleaseString(ref Data);
                    // Base64 decoding always happens, but inflating and producing Result happen
                    // only when Decompress is set.
                    if (Decompress)
                    {
                        DataStream = new System.IO.MemoryStream();
                        try
                        {
                            DataStream.Write(_type, 0, (_type != null) ? _type.Length : 0);
                            SBUtils.__Global.ReleaseArray(ref _type);
                            DataStream.Position = 0;
                            DStream = new System.IO.MemoryStream();
                            try
                            {
                                DecompressStream(DataStream, DStream);
                                DStream.Position = 0;
                                Result = SBXMLSAMLCore.__Global.StreamToStr(DStream);
                            }
                            finally
                            {
								{
									object tempObj7 = DStream;
									SBUtils.__Global.FreeAndNil(ref tempObj7);
									DStream = ((System.IO.MemoryStream)tempObj7);
								}
                            }
						}
                        finally
                        {
							{
								object tempObj8 = DataStream;
								SBUtils.__Global.FreeAndNil(ref tempObj8);
								DataStream = ((System.IO.MemoryStream)tempObj8);
							}
                        }
                    }
                    // RelayState joins the signed text only when present, matching Save, which
                    // appends it only when non-empty.
                    AllQS = QSL.Value("RelayState");
                    if (SBStrUtils.__Global.StringIsEmpty(AllQS) == false)
                    {
                        Sig = Sig + "&RelayState=" + AllQS;
                        FRelayState = SBEncoding.__Global.URLDecode(AllQS, false);
                        SBUtils.__Global.ReleaseString(ref AllQS);
                    }
                    // SigAlg is appended to the signed text unconditionally, but that text is used
                    // only when SigAlg turns out non-empty.
                    AllQS = QSL.Value("SigAlg");
                    Sig = Sig + "&SigAlg=" + AllQS;
                    // The incoming algorithm replaces FSignatureAlg, so Verify and later Saves use
                    // the sender's algorithm.
                    FSignatureAlg = SBEncoding.__Global.URLDecode(AllQS, false);
                    SBUtils.__Global.ReleaseString(ref AllQS);
                    // An empty SigAlg means the URL is treated as unsigned and no check is made.
                    if (SBStrUtils.__Global.StringIsEmpty(FSignatureAlg) == false)
                    {
                        // A SigAlg without a Signature is rejected as a format error rather than
                        // accepted as unsigned.
                        AllQS = QSL.Value("Signature");
                        if (SBStrUtils.__Global.StringIsEmpty(AllQS) == false)
                        {
                            _type = SBEncoding.__Global.Base64DecodeArray(SBEncoding.__Global.URLDecode(AllQS, false));
                            SBUtils.__Global.ReleaseString(ref AllQS);
                            // The event handler, when assigned, decides on its own and Verify,
                            // including its VerifySignatures switch, is skipped.
                            if (FOnRedirectBinderVerify != null)
                            {
                                if (!FOnRedirectBinderVerify(this, Sig, FSignatureAlg, _type))
                                {
                                    throw new SBXMLSAMLCore.EElSAMLError("Wrong redirect signature");
                                }
                            }
                            else if (!Verify(Sig, _type))
                            {
                                throw new SBXMLSAMLCore.EElSAMLError("Wrong redirect signature");
                            }
                            SBUtils.__Global.ReleaseArray(ref _type);
                        }
                        else
                        {
                            throw new SBXMLSAMLCore.EElSAMLError("Wrong redirect data format");
                        }
                    }
                }
                finally
                {
					{
						object tempObj9 = QSL;
						SBUtils.__Global.FreeAndNil(ref tempObj9);
						QSL = ((SBStringList.TElStringList)tempObj9);
					}
                }
            }
            finally
            {
                // Data is released here because it still holds the query text when an exception
                // leaves the inner block early.
                SBUtils.__Global.ReleaseString(ref Data);
            }
            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Load", "Result: " + Result);
            }
            return Result;
        }

        /// <summary>
        /// Signs the UTF-8 bytes of Input with FKeyMaterial, using the algorithm chosen by
        /// FSignatureAlg, and returns the detached signature bytes. It throws when no key material
        /// has been set.
        /// </summary>
        private byte[] Sign(string Input)
        {
            byte[] Result;
            SBPublicKeyCrypto.TElPublicKeyCrypto cry = default(SBPublicKeyCrypto.TElPublicKeyCrypto);
            byte[] Str = null;
            int Len = 0;

            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Sign", "Input: "
                        + Input);
            }
            if (FKeyMaterial == null)
            {
                throw new SBXMLSAMLCore.EElSAMLError("No key material set for signing procedure");
            }
            // The crypto object returned here is owned by this method and freed in the finally
            // block.
            cry = GetSignatureAlgorithm(FSignatureAlg);
            try
            {
                cry.KeyMaterial = FKeyMaterial;
                Result = SBStrUtils.__Global.StrToUTF8(Input);
                // The first SignDetached call starts with a zero length and no buffer, and the
                // length it reports is used to size Str. The second call then fills Str, and Str
                // is trimmed to the length actually written.
                Len = 0;
                cry.SignDetached(Result, 0, (Result != null) ? Result.Length : 0, 
                    ref Str, 0, ref Len);
                SBUtils.__Global.SetLength(ref Str, Len);
                cry.SignDetached(Result, 0, (Result != null) ? Result.Length : 0, 
                    ref Str, 0, ref Len);
                SBUtils.__Global.SetLength(ref Str, Len);
                SBUtils.__Global.ReleaseArray(ref Result);
            }
            finally
            {
				{
					object tempObj10 = cry;
					SBUtils.__Global.FreeAndNil(ref tempObj10);
					cry = ((SBPublicKeyCrypto.TElPublicKeyCrypto)tempObj10);
				}
            }
            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Sign", "Result:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding",
                        "Sign", Str, 0, (Str != null) ? Str.Length : 0);
            }
            return Str;
        }

        /// <summary>
        /// Checks a detached signature over the UTF-8 bytes of Input with FKeyMaterial. The result
        /// is true only when the crypto object reports pkvrSuccess.
        /// </summary>
        private bool Verify(string Input, byte[] Sign)
        {
            bool Result;
            SBPublicKeyCrypto.TElPublicKeyCrypto cry = default(SBPublicKeyCrypto.TElPublicKeyCrypto);
            byte[] Str = null;
            SBPublicKeyCrypto.TSBPublicKeyVerificationResult Res = default(SBPublicKeyCrypto.TSBPublicKeyVerificationResult);

            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Verify", "Input: "
                        + Input);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Verify", "Sign:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding",
                        "Verify", Sign, 0, (Sign != null) ? Sign.Length : 0);
            }
            // With verification turned off, every signature is accepted and no key material is
            // required.
            if (FVerifySignatures == false)
            {
                Result = true;
                return Result;
            }
			// Once verification is on, a missing key is an exception rather than a false result.
			if (FKeyMaterial == null)
			{
				throw new SBXMLSAMLCore.EElSAMLError("No key material set for signing procedure");
			}
			cry = GetSignatureAlgorithm(FSignatureAlg);
			try
			{
				cry.KeyMaterial = FKeyMaterial;
				Str = SBStrUtils.__Global.StrToUTF8(Input);
				Res = cry.VerifyDetached(Str, 0, (Str != null) ? Str.Length : 0, Sign, 0, 
					(Sign != null) ? Sign.Length : 0);
				// Any verification outcome other than pkvrSuccess counts as failure.
				Result = Res == SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrSuccess;
				SBUtils.__Global.ReleaseArray(ref Str);
			}
			finally
			{
				{
					object tempObj11 = cry;
					SBUtils.__Global.FreeAndNil(ref tempObj11);
					cry = ((SBPublicKeyCrypto.TElPublicKeyCrypto)tempObj11);
				}
			}

			if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Verify", "Result: "
                                + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Maps the signature URI to a new DSA or RSA crypto object with a matching hash. Both the
        /// hash and the key type are chosen by comparing FSignatureAlg, while Alg is only written
        /// to the log. Unknown URIs throw. The caller owns and must free the returned object.
        /// </summary>
        private SBPublicKeyCrypto.TElPublicKeyCrypto GetSignatureAlgorithm(string Alg)
        {
            SBPublicKeyCrypto.TElPublicKeyCrypto Result;
            int HashAlg = 0;

            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "GetSignatureAlgorithm", "Alg: "
                        + Alg);
            }
            if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2000/09/xmldsig#dsa-sha1"))
            {
                HashAlg = DigestSHA1;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2009/xmldsig11#dsa-sha256"))
            {
                HashAlg = DigestSHA256;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2000/09/xmldsig#rsa-sha1"))
            {
                HashAlg = DigestSHA1;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2007/05/xmldsig-more#rsa-sha224"))
            {
                HashAlg = DigestSHA224;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256"))
            {
                HashAlg = DigestSHA256;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha384"))
            {
                HashAlg = DigestSHA384;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512"))
            {
                HashAlg = DigestSHA512;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2001/04/xmldsig-more#rsa-ripemd160"))
            {
                HashAlg = DigestRIPEMD160;
            }
            else if (SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2007/05/xmldsig-more#rsa-whirlpool"))
            {
                HashAlg = DigestWhirlpool;
            }
            else
            {
                throw new SBXMLSAMLCore.EElSAMLError("Unknown signing algorithm");
            }
            // Second pass: pick the key type. The two dsa-* URIs give a DSA object, and the seven
            // rsa-* URIs give an RSA object; the rsa-sha256 example above therefore yields an RSA
            // object with DigestSHA256.
            if ((SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2000/09/xmldsig#dsa-sha1") ||
                                SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2009/xmldsig11#dsa-sha256")))
            {
                Result = new SBPublicKeyCrypto.TElDSAPublicKeyCrypto() ;
            }
            else if ((SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2000/09/xmldsig#rsa-sha1") || (SBStrUtils.__Global.StringEquals(FSignatureAlg,
                                        "http://www.w3.org/2007/05/xmldsig-more#rsa-sha224") || (SBStrUtils.__Global.StringEquals(FSignatureAlg,
                                                    "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256") || (SBStrUtils.__Global.StringEquals(FSignatureAlg,
                                                                "http://www.w3.org/2001/04/xmldsig-more#rsa-sha384") || (SBStrUtils.__Global.StringEquals(FSignatureAlg,
                                                                            "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512") || (SBStrUtils.__Global.StringEquals(FSignatureAlg,
                                                                                        "http://www.w3.org/2001/04/xmldsig-more#rsa-ripemd160") || SBStrUtils.__Global.StringEquals(FSignatureAlg, "http://www.w3.org/2007/05/xmldsig-more#rsa-whirlpool"))))))))
            {
                Result = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto() ;
            }
            else
            {
                throw new SBXMLSAMLCore.EElSAMLError("Unknown signing algorithm");
            }
            // The hash is set on whichever object was created, so the same digest constant serves
            // both DSA and RSA.
            Result.HashAlgorithm = HashAlg;
            return Result;
        }

        /// <summary>
        /// Rejects relay states longer than 80 characters by string length. A value of 80
        /// characters is accepted, 81 throws, and null counts as length 0 and is stored.
        /// </summary>
        private void SetRelayState(string Value)
        {
            if (((Value != null) ? Value.Length : 0) > 80)
            {
                throw new SBXMLSAMLCore.EElSAMLError("Relay state must not exceed 80 bytes");
            }
            FRelayState = Value;
        }

        /// <summary>
        /// Defaults give DEFLATE URL encoding, DSA-SHA1 as the signature algorithm, no forced
        /// signing and signature checking turned on.
        /// </summary>
        public TElSAMLRedirectBinding() : base()
        {
            FURL = SBStrUtils.__Global.EmptyString;
            FEncoding = "urn:oasis:names:tc:SAML:2.0:bindings:URL-Encoding:DEFLATE";
            FRelayState = SBStrUtils.__Global.EmptyString;
            FSignatureAlg = "http://www.w3.org/2000/09/xmldsig#dsa-sha1";
            FForceSign = false;
            FVerifySignatures = true;
        }

        /// <summary>
        /// Releases the string fields; the key material and the event handlers are not touched.
        /// </summary>
        public override void Destroy()
        {
            SBUtils.__Global.ReleaseString(ref FURL);
            SBUtils.__Global.ReleaseString(ref FEncoding);
            SBUtils.__Global.ReleaseString(ref FRelayState);
            SBUtils.__Global.ReleaseString(ref FSignatureAlg);
        }

        /// <summary>
        /// Works out what a redirect URL carries by trying, in order, SAMLRequest, SAMLResponse and
        /// then SAMLart on a temporary binding. The first parse that does not throw decides the
        /// result, and every failure is only logged. For a request or response, Proto receives the
        /// local name of the decoded XML root. For example, a URL holding only SAMLart fails the
        /// first two attempts, returns sdtArtifact and leaves Proto empty.
        /// </summary>
        public static TSBSAMLDataType Detect(string Buf, out string Proto)
        {
            TSBSAMLDataType Result = TSBSAMLDataType.sdtNone;
            TElSAMLRedirectBinding Binding = default(TElSAMLRedirectBinding);
            SBXMLCore.TElXMLDOMDocument Doc = default(SBXMLCore.TElXMLDOMDocument);
            SBXMLCore.TElXMLDOMElement Element = default(SBXMLCore.TElXMLDOMElement);
            MemoryStream MStream = default(MemoryStream);
            string Base64Data = null;
            byte[] Arti;

            Proto = SBStrUtils.__Global.EmptyString;
            Binding = new TElSAMLRedirectBinding() ;
            try
            {
                // Signatures are not checked, so a signed URL is classified even without key
                // material. A URL with SigAlg but no Signature still fails Load, however.
                Binding.VerifySignatures = false;
                try
                {
                    // Despite its name, Base64Data receives the inflated XML text returned by
                    // Load.
                    Base64Data = Binding.Load(Buf, "SAMLRequest", true);
                    Result = TSBSAMLDataType.sdtRequest;
                }
                catch (Exception E)
                {
                    if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
                    {
                        SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Detect", E);
                    }
                }
                if (Result == TSBSAMLDataType.sdtNone)
                {
                    try
                    {
                        Base64Data = Binding.Load(Buf, "SAMLResponse", true);
                        Result = TSBSAMLDataType.sdtResponse;
                    }
                    catch (Exception E)
                    {
                        if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
                        {
                            SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Detect", E);
                        }
                    }
                }
                if (Result == TSBSAMLDataType.sdtNone)
                {
                    try
                    {
                        Arti = Binding.LoadArtifact(Buf);
                        SBUtils.__Global.ReleaseArray(ref Arti);
                        Result = TSBSAMLDataType.sdtArtifact;
                    }
                    catch (Exception E)
                    {
                        if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
                        {
                            SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Detect", E);
                        }
                    }
                }
                // The XML is parsed only for a request or response with non-empty text; artifacts
                // leave Proto empty.
                if ((((Base64Data != null) ? Base64Data.Length : 0) > 0) && ((Result == TSBSAMLDataType.sdtRequest) || (Result == TSBSAMLDataType.sdtResponse)))
                {
                    Doc = new SBXMLCore.TElXMLDOMDocument() ;
                    try
                    {
                        try
                        {
                            // When parsing from the string fails, the same text is converted to
                            // bytes and loaded through a stream as a second attempt.
                            Element = SBXMLUtils.__Global.ParseElementFromXMLString(Base64Data, Doc);
                        }
                        catch (Exception E)
                        {
                            if (((SBDumper.__Global.Dumper != null) && ((SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dmpNone))))
                            {
                                SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLRedirectBinding", "Detect", E);
                            }
                            MStream = new System.IO.MemoryStream();
                            try
                            {
                                Arti = SBUtils.__Global.BytesOfString(Base64Data);
                                MStream.Write(Arti, 0, (Arti != null) ? Arti.Length : 0);
                                MStream.Position = 0;
                                SBUtils.__Global.ReleaseArray(ref Arti);
                                Doc.LoadFromStream(MStream);
                                Element = Doc.DocumentElement;
                            }
                            finally
                            {
								{
									object tempObj12 = MStream;
									SBUtils.__Global.FreeAndNil(ref tempObj12);
									MStream = ((System.IO.MemoryStream)tempObj12);
								}
                            }
                        }
                        // Proto stays empty when neither parsing attempt produced an element.
                        if (Element != null)
                        {
                            Proto = Element.LocalName;
                        }
                    }
                    finally
                    {
						{
							object tempObj13 = Doc;
							SBUtils.__Global.FreeAndNil(ref tempObj13);
							Doc = ((SBXMLCore.TElXMLDOMDocument)tempObj13);
						}
                    }
                }
            }
            finally
            {
				{
					object tempObj14 = Binding;
					SBUtils.__Global.FreeAndNil(ref tempObj14);
					Binding = ((TElSAMLRedirectBinding)tempObj14);
					SBUtils.__Global.ReleaseString(ref Base64Data);
				}
            }
            return Result;
        }

        /// <summary>
        /// Encodes the document under the SAMLRequest parameter; Save removes any ds:Signature
        /// children of its root.
        /// </summary>
        public override string SaveRequest(SBXMLCore.TElXMLDOMDocument Doc)
        {
            string result;

            result = Save(Doc, "SAMLRequest");
			
            return result;
        }

        /// <summary>
        /// Encodes the document under the SAMLResponse parameter; as with SaveRequest, root-level
        /// signatures are removed from Doc.
        /// </summary>
        public override string SaveResponse(SBXMLCore.TElXMLDOMDocument Doc)
        {
            string result;

            result = Save(Doc, "SAMLResponse");
			
            return result;
        }

        /// <summary>
        /// Builds URL?SAMLart=… with an optional RelayState. Artifacts are never compressed or
        /// signed here.
        /// </summary>
        public override string SaveArtifact(byte[] Artifact)
        {
            string Result;

            // The artifact bytes are turned into a string byte for byte and then URL-encoded, so
            // bytes that are not printable survive the query string.
            Result = FURL + "?SAMLart=" + SBEncoding.__Global.URLEncode(SBUtils.__Global.StringOfBytes(Artifact));
            if (!string.IsNullOrEmpty(FRelayState))
            {
                Result = Result + "&RelayState=" + SBEncoding.__Global.URLEncode(FRelayState);
            }
            return Result;
        }

        /// <summary>
        /// Decodes and inflates a SAMLRequest redirect URL, checking its signature as configured.
        /// </summary>
        public override string LoadRequest(string Request)
        {
            string result;


            result = Load(Request, "SAMLRequest", true);
			
            return result;
        }

        /// <summary>
        /// Decodes and inflates a SAMLResponse redirect URL, checking its signature as configured.
        /// </summary>
        public override string LoadResponse(string Response)
        {
            string result;

            result = Load(Response, "SAMLResponse", true);
			
            return result;
        }

        /// <summary>
        /// Reads the SAMLart value from a redirect URL and returns its bytes, updating FURL and,
        /// when present, FRelayState. Any signature parameters are ignored.
        /// </summary>
        public override byte[] LoadArtifact(string Artifact)
        {
            byte[] Result;
            SBStringList.TElStringList QSL = default(SBStringList.TElStringList);
            string[] Parts;
            string AllQS;
            string Data;

            // Unlike Load, the URL must split into exactly two parts; "a?b?c" gives three and is
            // rejected.
            Parts = SBStrUtils.__Global.StringSplit(Artifact, '?');
            if (((Parts != null) ? Parts.Length : 0) != 2)
            {
                throw new SBXMLSAMLCore.EElSAMLError("Wrong redirect data format");
            }
            FURL = Parts[0];
            Data = Parts[1];
            QSL = new SBStringList.TElStringList() ;
            try
            {
                __Global.ParseHTTPParameters(Data, QSL);
                AllQS = QSL.Value("SAMLart");
                if (SBStrUtils.__Global.StringIsEmpty(AllQS))
                {
                    throw new SBXMLSAMLCore.EElSAMLError("Wrong redirect data format");
                }
                // URL-decoding followed by BytesOfString reverses the encoding done in
                // SaveArtifact.
                Result = SBUtils.__Global.BytesOfString(SBEncoding.__Global.URLDecode(AllQS, false));
                SBUtils.__Global.ReleaseString(ref AllQS);
                AllQS = QSL.Value("RelayState");
                // As in Load, a missing RelayState keeps the value already stored.
                if (SBStrUtils.__Global.StringIsEmpty(AllQS) == false)
                {
                    FRelayState = SBEncoding.__Global.URLDecode(AllQS, false);
                    SBUtils.__Global.ReleaseString(ref AllQS);
                }
            }
            finally
            {
				{
					object tempObj15 = QSL;
					SBUtils.__Global.FreeAndNil(ref tempObj15);
					QSL = ((SBStringList.TElStringList)tempObj15);
				}
            }
            SBUtils.__Global.ReleaseString(ref Data);
            return Result;
        }

        /// <summary>
        /// Write-only; sets the base URL used by the Save methods until the next load replaces it.
        /// </summary>
        public string URL
        {
            set
            {
                FURL = value;
            }
        }

        /// <summary>
        /// The setter goes through SetRelayState, so values over 80 characters throw instead of
        /// being stored.
        /// </summary>
        public string RelayState
        {
            get
            {
                return FRelayState;
            }
            set
            {
                SetRelayState(value);
            }
        }

        /// <summary>
        /// Write-only; the same key serves Sign when saving and Verify when loading.
        /// </summary>
        public SBPublicKeyCrypto.TElPublicKeyMaterial KeyMaterial
        {
            set
            {
                FKeyMaterial = value;
            }
        }

        /// <summary>
        /// Write-only switch read by Verify; it has no effect when a verify handler is assigned.
        /// </summary>
        public bool VerifySignatures
        {
            set
            {
                FVerifySignatures = value;
            }
        }
    }
}
