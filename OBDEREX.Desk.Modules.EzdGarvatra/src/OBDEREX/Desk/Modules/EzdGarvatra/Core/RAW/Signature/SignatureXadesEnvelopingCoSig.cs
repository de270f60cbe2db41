/*
 * Co-signs an existing enveloping signature. When the loaded document's root is itself an XML-DSig
 * Signature element, that root is the node to sign under; otherwise the enveloped base class picks
 * it. Before delegating to the base MakeSignature, the input stream is replaced by its
 * Base64-decoded bytes.
 */
using System.IO;
using SBXMLCore;
using System;
using System.Diagnostics;
using OBDEREX.Desk.Models;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature
{
    public class SignatureXadesEnvelopingCoSig : SignatureXadesEnvelopedCoSig
    {
        public SignatureXadesEnvelopingCoSig(ISignatureInputData inputData, bool includeTimestampFromTSA)
            : base(inputData, includeTimestampFromTSA)
        {
        }

        protected override TElXMLDOMNode GetSignNode()
        {
            var rootNode = XmlComponent.Document?.DocumentElement;
            // Checking both the XML-DSig namespace and the local name means a prefixed Signature
            // root still matches, while a Signature element from another namespace falls through
            // to the base choice.
            if (rootNode is {NamespaceURI: "http://www.w3.org/2000/09/xmldsig#", LocalName: "Signature" })
            {
                return rootNode;
            }
            else
            {
                return base.GetSignNode();
            }
        }

        protected override void MakeSignature()
        {
            // For these two names the stream goes through one more Base64 decoding pass than other
            // inputs before the general pass below.
            if (InputData.NazwaPliku == "notatka" || InputData.NazwaPliku == "opinia")
            {
                Logger.Debug("pre sig {0}", InputData.NazwaPliku);
                try
                {
                    using (MemoryStream fs = new MemoryStream())
                    {
                        InputData.FileByteStream.CopyTo(fs);
                        // Rewinding is needed because CopyTo leaves fs at its end, and the reader
                        // would otherwise read an empty string.
                        fs.Seek(0, SeekOrigin.Begin);
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            Byte[] res = Convert.FromBase64String(sr.ReadToEnd());
                            var ret = new MemoryStream(res);
                            InputData.FileByteStream = ret;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "create over stream");
                }
            }
            try
            {
                using (MemoryStream fs = new MemoryStream())
                {
                    InputData.FileByteStream.CopyTo(fs);
                    fs.Seek(0, SeekOrigin.Begin);
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        Byte[] res = Convert.FromBase64String(sr.ReadToEnd());
                        var ret = new MemoryStream(res);
                        InputData.FileByteStream = ret;
                    }
                }
            }
            catch (Exception e)
            {
                // A decoding failure is only logged; InputData.FileByteStream is not replaced and
                // signing continues with the existing stream.
                Logger.Error(e, "create over stream");
            }
            base.MakeSignature();
        }
    }
}
