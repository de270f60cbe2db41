/*
 * Carries SAML messages over the HTTP POST binding in two directions, chosen by the mode field,
 * which is client by default. In server mode, Save turns a DOM document into an auto-submitting
 * HTML form that carries the base64 message, and Load reads a URL-encoded name=value body. In
 * client mode, Save builds such a name=value body from the stored Body, and Load pulls the action
 * URL, message and RelayState out of an HTML form, either through the parse-form handler or with a
 * built-in tag scanner. The four public Save/Load overrides only pick the field name, SAMLRequest
 * or SAMLResponse. The static Detect sniffs raw bytes for a form or a query string, and for a form
 * it parses it with a throwaway instance to report the message root's local name.
 */
using System;
using System.IO;
using SBUtils;
using SBXMLCore;
using SBXMLSAMLCore;
using SBStringList;

namespace SBXMLSAMLBind
{
	public class TElSAMLPOSTBinding : TElSAMLBinding
	{
		/// <summary>
		/// Form action target. Client-mode Load fills it from the parsed form, server-mode Load
		/// clears it, and server-mode Save HTML-encodes it into the form.
		/// </summary>
		private string FURL;

        /// <summary>
        /// Shared by Save and Load: Save writes it out as the RelayState field, and Load replaces
        /// it with the decoded value it finds.
        /// </summary>
        private string FRelayState;

        /// <summary>
        /// HTML containing the %URL%, %RelayState%, %SAMLType% and %SAML% placeholders that
        /// server-mode Save fills in.
        /// </summary>
        private string FFormTemplate;

        /// <summary>
        /// Message as found in a parsed form, still encoded. Client-mode Save sends it URL-encoded
        /// exactly as stored and does not re-encode the document.
        /// </summary>
        private string FBody;

        /// <summary>
        /// Selects the branch that Save and Load take; only spmServer is tested, so every other
        /// value behaves as client.
        /// </summary>
        private TSBSAMLPOSTBindingMode FMode;

        /// <summary>
        /// Optional handler that, when set, replaces the built-in form scanner in client-mode Load.
        /// </summary>
        private TSBSAMLPOSTBindingParseForm FOnParseForm;

        /// <summary>
        /// Serializes a message for sending; QS is the form field or parameter name. In client mode
        /// Doc is only logged, and the output is built from FBody and FRelayState instead.
        /// </summary>
        private string Save(TElXMLDOMDocument Doc, string QS)
        {
            // Doc.InnerXML is evaluated only when a dumper is active at a level other than none.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Save", "Doc: " + Doc.InnerXML);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Save", "QS: " + QS);
            }
            
            string Result = null;
            if (FMode == TSBSAMLPOSTBindingMode.spmServer)
            {
                {
                    MemoryStream MSInput = new MemoryStream();
                    MemoryStream MSOutput = new MemoryStream();
                    try
                    {
                        // Canonical outer XML of the root element is passed to the DoXMLPrepared
                        // hook before encoding, so the hook sees exactly the text that gets sent.
                        string Temp = Doc.DocumentElement.GetOuterXMLCanonical((short)1);
                        TElSAMLPOSTBinding p = this;
                        p.DoXMLPrepared(Temp);
                        // The UTF-8 bytes are base64-encoded through two memory streams; the input
                        // stream is rewound before encoding, and the output stream before it is
                        // read back as text.
                        byte[] StrArr = SBStrUtils.__Global.StrToUTF8(Temp);
                        SBUtils.__Global.ReleaseString(ref Temp);
                        MSInput.Write(StrArr, 0, StrArr.Length);
                        SBUtils.__Global.ReleaseArray(ref StrArr);
                        MSInput.Position = 0;
                        __Global.Base64EncodeStream(MSInput, MSOutput);
                        MSOutput.Position = 0;
                        Temp = SBXMLSAMLCore.__Global.StreamToStr(MSOutput);
                        Result = FFormTemplate;
                        // URL and RelayState are HTML-encoded because they land inside
                        // double-quoted attributes; the base64 text and the field name are
                        // inserted as they are.
                        Result = SBStrUtils.__Global.StringReplace(Result, "%URL%", System.Net.WebUtility.HtmlEncode(FURL));
                        Result = SBStrUtils.__Global.StringReplace(Result, "%RelayState%", System.Net.WebUtility.HtmlEncode(FRelayState));
                        Result = SBStrUtils.__Global.StringReplace(Result, "%SAMLType%", QS);
                        Result = SBStrUtils.__Global.StringReplace(Result, "%SAML%", Temp);
                        SBUtils.__Global.ReleaseString(ref Temp);
                    }
                    finally
                    {
                        // Both streams are freed even when encoding or template filling throws.
                        object TempObj;
                        TempObj = MSInput;
                        SBUtils.__Global.FreeAndNil(ref TempObj);
                        MSInput = (MemoryStream)TempObj;
                        TempObj = MSOutput;
                        SBUtils.__Global.FreeAndNil(ref TempObj);
                        MSOutput = (MemoryStream)TempObj;
                    }
                }
                
            }
            else
            {
                {
                    // Client mode yields a urlencoded body such as SAMLResponse=<encoded
                    // Body>&RelayState=<encoded state>; the RelayState pair is left out when the
                    // state is empty.
                    Result = QS + "=" + SBEncoding.__Global.URLEncode(FBody);
                    if (SBStrUtils.__Global.StringLength(FRelayState) > 0)
                    {
                        Result = Result + "&RelayState=" + SBEncoding.__Global.URLEncode(FRelayState);
                    }
                }
                
            }
            
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Save", "Result: " + Result);
            }
            
            return Result;
        }

        /// <summary>
        /// Parses received data and returns the message text. As side effects it sets FURL and
        /// FRelayState, and in client mode also FBody, which the public properties then expose.
        /// </summary>
        private string Load(string Input, string QS)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Load", "Input: " + Input);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Load", "QS: " + QS);
            }
            
            string Result = null;
            if (FMode == TSBSAMLPOSTBindingMode.spmServer)
            {
                {
                    // Server-side input carries no form, so any URL left from an earlier call is
                    // cleared.
                    FURL = SBStrUtils.__Global.EmptyString;
                    TElStringList SL = new TElStringList();
                    try
                    {
                        // Splits the input into name=value entries so the message and RelayState
                        // can be looked up by name; a missing or empty message field raises
                        // EElSAMLError.
                        __Global.ParseHTTPParameters(Input, SL);
                        string Req = SL.Value(QS);
                        if (SBStrUtils.__Global.StringIsEmpty(Req))
                        {
                            throw new EElSAMLError("Wrong redirect data format");
                        }
                        
                        // The field value is URL-decoded and then base64-decoded, so the result is
                        // the message XML text.
                        Result = SBEncoding.__Global.Base64DecodeString(SBEncoding.__Global.URLDecode(Req, false));
                        SBUtils.__Global.ReleaseString(ref Req);
                        FRelayState = SBEncoding.__Global.URLDecode(SL.Value("RelayState"), false);
                    }
                    finally
                    {
                        object TempObj;
                        TempObj = SL;
                        SBUtils.__Global.FreeAndNil(ref TempObj);
                        SL = (TElStringList)TempObj;
                    }
                }
            }
            else if (FOnParseForm != null)
            {
                {
                    // The handler receives the raw input and the field name and must fill both URL
                    // and Body, while RelayState may stay empty. Its Body is returned with no URL
                    // or base64 decoding, unlike the result of the built-in scanner below.
                    FOnParseForm(this, Input, QS, ref FURL, ref FBody, ref FRelayState);
                    if (((FURL == null) || (FURL.Length == 0)) || ((FBody == null) || (FBody.Length == 0)))
                    {
                        throw new EElSAMLError("Wrong HTML form format");
                    }
                    Result = FBody;
                }
                
            }
            else
            {
                {
                    // Only the exact lowercase or uppercase tag is recognized; mixed case such as
                    // <Form counts as no form.
                    int pos = SBStrUtils.__Global.StringIndexOf(Input, "<form ");
                    if (pos < 0)
                    {
                        pos = SBStrUtils.__Global.StringIndexOf(Input, "<FORM ");
                    }
                    if (pos < 0)
                    {
                        throw new EElSAMLError("Wrong HTML form format");
                    }
                    
                    int pos2 = SBStrUtils.__Global.StringIndexOf(Input, "</form>");
                    if (pos2 < 0)
                    {
                        pos2 = SBStrUtils.__Global.StringIndexOf(Input, "</FORM>");
                    }
                    if (pos2 < 0)
                    {
                        throw new EElSAMLError("Wrong HTML form format");
                    }
                    
                    // The closing tag must come after the opening one. S then runs from the
                    // opening tag up to, but not including, </form>.
                    if (pos2 <= pos)
                    {
                        throw new EElSAMLError("Wrong HTML form format");
                    }
                    
                    var S = SBStrUtils.__Global.StringSubstring(Input, pos, pos2 - pos);
                    // The action value is copied up to its closing quote, and 8 is the length of
                    // action=". For action="/acs?a=1&amp;b=2", URL decoding changes nothing, so
                    // DecodeParam decodes entities instead and yields /acs?a=1&b=2.
                    int pos3 = SBStrUtils.__Global.StringIndexOf(S, "action=\"");
                    if (pos3 < 0)
                    {
                        pos3 = SBStrUtils.__Global.StringIndexOf(S, "ACTION=\"");
                    }
                    if (pos3 < 0)
                    {
                        throw new EElSAMLError("Wrong HTML form format");
                    }
                    
                    string S2 = SBStrUtils.__Global.EmptyString;
                    pos3 += 8;
                    while ((S[pos3] != '\"') && (pos3 < pos2))
                    {
                        S2 += new string(S[pos3], 1);
                        pos3++;
                    }
                    FURL = __Global.DecodeParam(S2);
                    // Scanning for inputs resumes after the action value; from here on pos2 is an
                    // index into S, not into Input.
                    pos2 = pos3;
                    do
                    {
                        // query for parameters 
                        pos = SBStrUtils.__Global.StringIndexOf(S, "<input ", pos2);
                        if (pos < 0)
                        {
                            pos = SBStrUtils.__Global.StringIndexOf(S, "<INPUT ", pos2);
                        }
                        // Each <input tag is cut out up to, but excluding, its '>'. The 7 skips
                        // past "<input ", and pos2 moves to that '>' so the next search starts
                        // after this tag.
                        if (pos >= 0)
                        {
                            pos2 = SBStrUtils.__Global.StringIndexOf(S, '>', pos + 7);
                            if (pos2 < 0)
                            {
                                throw new EElSAMLError("Wrong HTML form format");
                            }
                            
                            S2 = SBStrUtils.__Global.StringSubstring(S, pos, pos2 - pos);
                            bool IsBody = false;
                            // A tag that names the message field anywhere after its first
                            // character holds the body. Failing that, a tag mentioning RelayState
                            // holds the relay state. Any other input, such as the submit button,
                            // is skipped: continue goes to the loop test with pos still
                            // non-negative.
                            if (SBStrUtils.__Global.StringIndexOf(S2, QS) > 0)
                            {
                                IsBody = true;
                            }
                            else
                            {
                                if (SBStrUtils.__Global.StringIndexOf(S2, "RelayState") > 0)
                                {
                                    IsBody = false;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            
                            // The value is copied up to its closing quote, and 7 is the length of
                            // value=". A later matching input overwrites an earlier one.
                            pos3 = SBStrUtils.__Global.StringIndexOf(S2, "value=\"");
                            if (pos3 < 0)
                            {
                                pos3 = SBStrUtils.__Global.StringIndexOf(S2, "VALUE=\"");
                            }
                            if (pos3 < 0)
                            {
                                throw new EElSAMLError("Wrong HTML form format");
                            }
                            
                            string Value = SBStrUtils.__Global.EmptyString;
                            pos3 += 7;
                            while ((S2[pos3] != '\"') && (pos3 < S2.Length))
                            {
                                Value += new string(S2[pos3], 1);
                                pos3++;
                            }
                            if (IsBody) 
                            {
                                FBody = Value;
                            }
                            else 
                            {FRelayState = Value;}
                            
                            // RelayState is decoded once, right after its own input is read.
                            if (!IsBody && (SBStrUtils.__Global.StringLength(FRelayState) > 0))
                            {
                                FRelayState = __Global.DecodeParam(FRelayState);
                            }
                            
                            SBUtils.__Global.ReleaseString(ref S2);
                        }
                    }
                    while (pos >= 0);
                    
                    // The loop ends once no further <input is found, and the body is then
                    // URL-decoded and base64-decoded into the message text. If no message input
                    // was seen, FBody keeps whatever it held before this call.
                    Result = SBEncoding.__Global.Base64DecodeString(SBEncoding.__Global.URLDecode(FBody, false));
                    SBUtils.__Global.ReleaseString(ref S);
                }
                
            }
            
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Load", "Result: " + Result);
            }
            
            return Result;
        }

        private void SetRelayState(string Value)
        {
            FRelayState = Value;
        }

        /// <summary>
        /// Starts in client mode with an empty URL, RelayState and Body. The default template posts
        /// the form to %URL% when the page loads and also contains a Continue submit button.
        /// </summary>
        public TElSAMLPOSTBinding()
            : base()
        {
            FURL = SBStrUtils.__Global.EmptyString;
            FRelayState = SBStrUtils.__Global.EmptyString;
            FFormTemplate = "<html><head></head><body onload=\"document.createElement('form').submit.call(document.getElementById('sbb'))\">" +
                "<form id=\"sbb\" name=\"sbb\" action=\"%URL%\" method=\"post\">" +
                "<input type=\"hidden\" name=\"RelayState\" value=\"%RelayState%\"/>" +
                "<input type=\"hidden\" name=\"%SAMLType%\" value=\"%SAML%\"/>" +
                "<input type=\"submit\" value=\"Continue\"/>" +
                "</form></body></html>";
            FBody = SBStrUtils.__Global.EmptyString;
            FMode = TSBSAMLPOSTBindingMode.spmClient;
        }

        /// <summary>
        /// Releases the four string fields.
        /// </summary>
        public override void Destroy()
        {
            SBUtils.__Global.ReleaseString(ref FURL);
            SBUtils.__Global.ReleaseString(ref FRelayState);
            SBUtils.__Global.ReleaseString(ref FFormTemplate);
            SBUtils.__Global.ReleaseString(ref FBody);
        }

        /// <summary>
        /// Classifies raw received bytes as a SAML request, a response or neither. For an HTML form
        /// it also returns the message root's local name in Proto; in every other case Proto stays
        /// empty.
        /// </summary>
        public static TSBSAMLDataType Detect(byte[] Buf, out string Proto)
        {
            Proto = SBStrUtils.__Global.EmptyString;
            
            bool check;
            TSBSAMLDataType Result = TSBSAMLDataType.sdtNone;
            byte[] ba;
            // A form is recognized by an exact lowercase or uppercase "<form " with a matching
            // closing tag after it; otherwise the bytes are searched as a query string below.
            int pos = SBStrUtils.__Global.SBPos(__Global.SB_FORM_START_L, Buf, 0);
            if (pos < 0)
            {
                pos = SBStrUtils.__Global.SBPos(__Global.SB_FORM_START_H, Buf, 0);
            }
            check = (pos >= 0);
            if (check)
            {
                {
                    int Size = SBStrUtils.__Global.SBPos(__Global.SB_FORM_END_L, Buf, 0);
                    if (Size < 0)
                    {
                        Size = SBStrUtils.__Global.SBPos(__Global.SB_FORM_END_H, Buf, 0);
                    }
                    if (Size < 0)
                    {
                        return Result;
                    }
                    
                    // A closing tag at or before the opening one means there is no valid form, so
                    // sdtNone is returned.
                    if (Size <= pos)
                    {
                        return Result;
                    }
                    
                    ba = SBStrUtils.__Global.SBCopy(Buf, pos, Size - pos);
                    // Only the form bytes are searched, and the response field is checked first,
                    // so a form naming both is reported as a response. A match must start after
                    // index 0, which holds the <form tag itself.
                    pos = SBStrUtils.__Global.SBPos(__Global.SB_SAML_RESP, ba, 0);
                    if (pos > 0)
                    {
                        Result = TSBSAMLDataType.sdtResponse;
                    }
                    else
                    {
                        pos = SBStrUtils.__Global.SBPos(__Global.SB_SAML_REQ, ba, 0);
                        if (pos > 0)
                        {
                            Result = TSBSAMLDataType.sdtRequest;
                        }
                    }
                    
                    SBUtils.__Global.ReleaseArray(ref ba);
                    if (Result != TSBSAMLDataType.sdtNone)
                    {
                        {
                            // A temporary binding in its default client mode reuses Load's form
                            // scanner to extract Body. Its decoded return value is discarded, and
                            // Body is decoded again below. Errors thrown by the scanner are not
                            // caught here and reach the caller.
                            TElSAMLPOSTBinding SAMLPOSTBinding = new TElSAMLPOSTBinding();
                            try
                            {
                                string s = SBUtils.__Global.StringOfBytes(Buf);
                                if (Result == TSBSAMLDataType.sdtRequest)
                                {
                                    SAMLPOSTBinding.LoadRequest(s);
                                }
                                else
                                {
                                    SAMLPOSTBinding.LoadResponse(s);
                                }
                                
                                SBUtils.__Global.ReleaseString(ref s);
                                
                                {
                                    TElXMLDOMDocument XMLDocument = new TElXMLDOMDocument();
                                    try
                                    {
                                        TElXMLDOMElement XMLNode = null;
                                        try
                                        {
                                            MemoryStream MIS = new MemoryStream();
                                            try
                                            {
                                                // First attempt: base64-decode Body to bytes and
                                                // load them as a whole document. A failure is logged
                                                // and leaves XMLNode null.
                                                ba = SBEncoding.__Global.Base64DecodeArray(SAMLPOSTBinding.Body);
                                                MIS.Write(ba, 0, ba.Length);
                                                SBUtils.__Global.ReleaseArray(ref ba);
                                                MIS.Position = 0;
                                                XMLDocument.LoadFromStream(MIS);
                                                XMLNode = XMLDocument.DocumentElement;
                                            }
                                            finally
                                            {
                                                object TempObj;
                                                TempObj = MIS;
                                                SBUtils.__Global.FreeAndNil(ref TempObj);
                                                MIS = (MemoryStream)TempObj;
                                            }
                                        }
                                        catch (Exception E)
                                        {
                                            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
                                            {
                                                SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Detect", E);
                                            }
                                            
                                            XMLNode = null;
                                        }
                                        
                                        // Fallback: decode Body to a string and parse only the
                                        // element into the same document. If this fails too, the
                                        // detected type is still returned but Proto stays empty.
                                        if (XMLNode == null)
                                        {
                                            try
                                            {
                                                s = SBEncoding.__Global.Base64DecodeString(SAMLPOSTBinding.Body);
                                                XMLNode = SBXMLUtils.__Global.ParseElementFromXMLString(s, XMLDocument);
                                                SBUtils.__Global.ReleaseString(ref s);
                                            }
                                            catch (Exception E)
                                            {
                                                if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
                                                {
                                                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLPOSTBinding", "Detect", E);
                                                }
                                                
                                                return Result;
                                            }
                                            
                                        }
                                        
                                        // The local name drops any prefix, so samlp:Response gives
                                        // Response.
                                        Proto = XMLNode.LocalName;
                                    }
                                    finally
                                    {
                                        object TempObj2;
                                        TempObj2 = XMLDocument;
                                        SBUtils.__Global.FreeAndNil(ref TempObj2);
                                        XMLDocument = (TElXMLDOMDocument)TempObj2;
                                    }
                                }
                                
                            }
                            finally
                            {
                                object TempObj3;
                                TempObj3 = SAMLPOSTBinding;
                                SBUtils.__Global.FreeAndNil(ref TempObj3);
                                SAMLPOSTBinding = (TElSAMLPOSTBinding)TempObj3;
                            }
                        }
                        
                    }
                    
                }
                
            }
            else
            {
                {
                    // Without a form, a SAMLResponse= or SAMLRequest= parameter anywhere in the
                    // bytes decides the type, with response checked first, and Proto is left
                    // empty.
                    pos = SBStrUtils.__Global.SBPos(__Global.SB_SAML_RESP_P, Buf, 0);
                    if (pos >= 0)
                    {
                        Result = TSBSAMLDataType.sdtResponse;
                    }
                    else
                    {
                        pos = SBStrUtils.__Global.SBPos(__Global.SB_SAML_REQ_P, Buf, 0);
                        if (pos >= 0)
                        {
                            Result = TSBSAMLDataType.sdtRequest;
                        }
                    }
                    
                }
                
            }
            
            return Result;
        }

        /// <summary>
        /// Requests and responses differ only in the field name written into the form or body.
        /// </summary>
        public override string SaveRequest(TElXMLDOMDocument Doc)
        {
            TElSAMLPOSTBinding p = this;
            string Result = p.Save(Doc, "SAMLRequest");
            
            return Result;
        }

        public override string SaveResponse(TElXMLDOMDocument Doc)
        {
            TElSAMLPOSTBinding p = this;
            string Result = p.Save(Doc, "SAMLResponse");
            return Result;
        }

        /// <summary>
        /// Returns the decoded message text and, as a side effect, updates URL, RelayState and
        /// Body.
        /// </summary>
        public override string LoadRequest(string Request)
        {
            TElSAMLPOSTBinding p = this;
            string Result = p.Load(Request, "SAMLRequest");
            return Result;
        }

        public override string LoadResponse(string Response)
        {
            TElSAMLPOSTBinding p = this;
            string Result = p.Load(Response, "SAMLResponse");
            return Result;
        }

        /// <summary>
        /// Write-only; sets the action target that server-mode Save puts into the form.
        /// </summary>
        public string URL {
            set {
                FURL = value;
            }
        }

        public string RelayState 
        {
            get {
                return FRelayState;
            }
            set {
                TElSAMLPOSTBinding p = this;
                p.SetRelayState(value);
            }
        }

        /// <summary>
        /// The message as last found by client-mode Load, still encoded; Detect base64-decodes it
        /// to find the root element.
        /// </summary>
        public string Body {
            get {
                return FBody;
            }
        }

        /// <summary>
        /// Must be set before Save or Load, since it decides both the output format and how input
        /// is parsed.
        /// </summary>
        public TSBSAMLPOSTBindingMode Mode {
            set {
                FMode = value;
            }
        }

    }
}
