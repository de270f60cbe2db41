/*
 * Wraps SAML messages in SOAP envelopes and unwraps them. Saving clones the message root into the
 * body of a new envelope of the configured SOAP version and returns the canonical envelope text.
 * Loading parses an envelope, falling back from string parsing to byte-stream loading, and returns
 * the body's inner XML. Requests and responses take identical paths. The static Detect parses a
 * string and classifies its single body entry by the entry's element name.
 */
using System;
using System.IO;
using SBUtils;
using SBXMLCore;
using SBXMLSOAP;
using SBXMLUtils;

namespace SBXMLSAMLBind
{
	public class TElSAMLSOAPBinding : TElSAMLBinding
	{
        /// <summary>
        /// SOAP version passed to CreateEnvelope; the constructor sets it to 1.
        /// </summary>
        private short FVersion;

        /// <summary>
        /// Optional hook that runs after the body is filled and before serialization, so it can add
        /// headers or alter the envelope.
        /// </summary>
        private TSBSAMLBeforeSOAPEnvelope FOnBeforeEnvelope;

        public TElSAMLSOAPBinding()
            : base()
        {
            FVersion = 1;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Parses Buf as XML and loads it as a SOAP message. Only a body with exactly one entry is
        /// classified, and any parse or load error is logged and gives sdtNone.
        /// </summary>
        public static TSBSAMLDataType Detect(string Buf, out string Proto)
        {
            Proto = SBStrUtils.__Global.EmptyString;
            TSBSAMLDataType Result = TSBSAMLDataType.sdtNone;
            try
            {
                TElXMLDOMDocument XML = new TElXMLDOMDocument();
                try
                {
                    TElXMLDOMElement Elem = SBXMLUtils.__Global.ParseElementFromXMLString(Buf, XML);
                    
                    TElXMLSOAPMessage Msg = new TElXMLSOAPMessage(null);
                    try
                    {
                        Msg.LoadFromXML(Elem);
                        if (Msg.Envelope.Body.EntryCount == 1)
                        {
                            // Proto is the qualified node name with its prefix, unlike the local
                            // name the POST binding reports. Response is checked first, so
                            // samlp:ArtifactResponse is a response, while samlp:ArtifactResolve or
                            // samlp:AuthnRequest is a request. Other names keep sdtNone, with
                            // Proto still set.
                            Proto = Msg.Envelope.Body[0].XMLElement.NodeName;
                            if (SBStrUtils.__Global.StringIndexOf(Proto, "Response") >= 0)
                            {
                                Result = TSBSAMLDataType.sdtResponse;
                            }
                            else if (SBStrUtils.__Global.StringIndexOf(Proto, "Request") >= 0 || SBStrUtils.__Global.StringIndexOf(Proto, "Resolve") >= 0)
                                Result = TSBSAMLDataType.sdtRequest;
                        }
                        
                    }
                    finally
                    {
                        object TempObj;
                        TempObj = Msg;
                        SBUtils.__Global.FreeAndNil(ref TempObj);
                        Msg = (TElXMLSOAPMessage)TempObj;
                    }
                    
                }
                finally
                {
                    object TempObj2;
                    TempObj2 = XML;
                    SBUtils.__Global.FreeAndNil(ref TempObj2);
                    XML = (TElXMLDOMDocument)TempObj2;
                }
                
            }
            catch (Exception E)
            {
                if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
                {
                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLSOAPBinding", "Detect", E);
                }
                
            }
            
            return Result;
        }

        /// <summary>
        /// Builds a SOAP envelope around Doc's root element and returns its canonical text.
        /// </summary>
        public override string SaveRequest(TElXMLDOMDocument Doc)
        {
            TElSAMLSOAPBinding p = this;
            string Result = null;
            {
                TElXMLSOAPMessage SOAP = new TElXMLSOAPMessage(null);
                try
                {
                    // This canonical text only feeds the DoXMLPrepared hook and is then released;
                    // the envelope is built from the DOM, not from this string.
                    string Temp = Doc.DocumentElement.GetOuterXMLCanonical((short)0);
                    p.DoXMLPrepared(Temp);
                    SBUtils.__Global.ReleaseString(ref Temp);
                    
                    {
                        TElXMLDOMDocument XML = new TElXMLDOMDocument();
                        try
                        {
                            // Header and body are created empty before the message is added, so
                            // the before-envelope hook can fill the header.
                            SOAP.CreateEnvelope(XML, FVersion);
                            SOAP.Envelope.CreateHeader();
                            SOAP.Envelope.CreateBody();
                            // A deep clone into the envelope's own document leaves Doc unchanged
                            // and gives AppendChild a node owned by the target document.
                            TElXMLDOMElement XMLElement = Doc.DocumentElement.CloneNode(true, SOAP.Envelope.Body.XMLElement.OwnerDocument) as TElXMLDOMElement;
                            SOAP.Envelope.Body.XMLElement.AppendChild(XMLElement);
                            if (FOnBeforeEnvelope != null)
                            {
                                FOnBeforeEnvelope(this, SOAP);
                            }
                            
                            // The envelope is serialized before the finally blocks free the
                            // temporary document and message.
                            Result = SOAP.Envelope.XMLElement.GetOuterXMLCanonical((short)1);
                        }
                        finally
                        {
                            object TempObj;
                            TempObj = XML;
                            SBUtils.__Global.FreeAndNil(ref TempObj);
                            XML = (TElXMLDOMDocument)TempObj;
                        }
                    }
                    
                }
                finally
                {
                    object TempObj2;
                    TempObj2 = SOAP;
                    SBUtils.__Global.FreeAndNil(ref TempObj2);
                    SOAP = (TElXMLSOAPMessage)TempObj2;
                }
            }
            
            return Result;
        }

        /// <summary>
        /// Responses are wrapped exactly like requests.
        /// </summary>
        public override string SaveResponse(TElXMLDOMDocument Doc)
        {
            string Result = SaveRequest(Doc);
            return Result;
        }

        /// <summary>
        /// Returns the body content of a SOAP envelope as XML text.
        /// </summary>
        public override string LoadRequest(string Request)
        {
            string Result = null;
            {
                TElXMLDOMDocument XML = new TElXMLDOMDocument();
                try
                {
                    TElXMLDOMElement Element = null;
                    try
                    {
                        // String parsing is tried first. On failure the error is logged and the
                        // same text is loaded as bytes into a full document; an error in this
                        // fallback is not caught and propagates.
                        Element = SBXMLUtils.__Global.ParseElementFromXMLString(Request, XML);
                    }
                    catch (Exception E)
                    {
                        if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
                        {
                            SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLBind", "TElSAMLSOAPBinding", "LoadRequest", E);
                        }
                        
                        {
                            MemoryStream MIS = new MemoryStream();
                            try
                            {
                                byte[] BA = SBUtils.__Global.BytesOfString(Request);
                                MIS.Write(BA, 0, BA.Length);
                                MIS.Position = 0;
                                SBUtils.__Global.ReleaseArray(ref BA);
                                XML.LoadFromStream(MIS);
                                Element = XML.DocumentElement;
                            }
                            finally
                            {
                                object TempObj;
                                TempObj = MIS;
                                SBUtils.__Global.FreeAndNil(ref TempObj);
                                MIS = (MemoryStream)TempObj;
                            }
                        }
                        
                    }
                    
                    TElXMLSOAPMessage SOAP = new TElXMLSOAPMessage(null);
                    try
                    {
                        SOAP.LoadFromXML(Element);
                        // InnerXML joins every child of the body, so a body with several entries
                        // returns all of them.
                        Result = SOAP.Envelope.Body.XMLElement.InnerXML;
                    }
                    finally
                    {
                        object TempObj2;
                        TempObj2 = SOAP;
                        SBUtils.__Global.FreeAndNil(ref TempObj2);
                        SOAP = (TElXMLSOAPMessage)TempObj2;
                    }
                    
                }
                finally
                {
                    object TempObj3;
                    TempObj3 = XML;
                    SBUtils.__Global.FreeAndNil(ref TempObj3);
                    XML = (TElXMLDOMDocument)TempObj3;
                }
            }
            
            return Result;
        }

        public override string LoadResponse(string Response)
        {
            string Result = LoadRequest(Response);
            return Result;
        }
	}
}
