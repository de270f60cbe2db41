/*
 * Downloads a single certificate over HTTP or HTTPS: it issues a GET through FHTTPClient into a
 * memory stream and parses the body. This class never creates FHTTPClient itself, so
 * RetrieveCertificate returns null until a subclass assigns a client, as
 * TElHTTPIntCertificateRetriever does in its constructor.
 */
using System;
using MemoryStream = System.IO.MemoryStream;

using Exception = System.Exception;

namespace SBHTTPCertRetriever
{
    /// <include file='SBHTTPCertRetriever.xml' path='TElHTTPCertificateRetriever_Methods/class[@name="TElHTTPCertificateRetriever"]/doc/*'/>
    public class TElHTTPCertificateRetriever : SBCertRetriever.TElCustomCertificateRetriever
    {
        protected SBHTTPSClient.TElHTTPSClient FHTTPClient;

        /// <include file='SBHTTPCertRetriever.xml' path='TElHTTPCertificateRetriever_Methods/method[@name="Destroy"]/doc/*'/>
        public override void Destroy()
        {
            // Only drops the reference. The subclass that creates the client frees it before
            // calling this method.
            FHTTPClient = null;
            
            base.Destroy();
        }

        public override bool SupportsLocation(SBX509Ext.TSBGeneralName NameType, string URI)
        {
            // checks to see whether this retriever can process HTTP URLs
            bool Result = (SBStrUtils.__Global.StringStartsWith(URI, "http://", true) || SBStrUtils.__Global.StringStartsWith(URI, "https://", true));
            return Result;
        }

        public override SBX509.TElX509Certificate RetrieveCertificate(SBX509.TElX509Certificate Certificate,
            SBX509Ext.TSBGeneralName NameType, string URL)
        {
            // An empty URL or a missing client leaves nothing to fetch, so null is returned
            // without sending any request.
            if (URL == null || URL.Length == 0 || FHTTPClient == null)
                return null;

            MemoryStream OutputStream = new MemoryStream();
            try
            {
                FHTTPClient.OutputStream = OutputStream;

                int RCode;
                try
                {
                    RCode = FHTTPClient.Get(URL);
                }
                catch (SBHTTPSClient.EElHTTPSConnectionShutdownError E)
                {
                    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)
                        SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPCertRetriever",
                            "TElHTTPCertificateRetriever", "RetrieveCertificate", E);

                    return null;
                }
                // Any status other than 200 yields null, even when a body was received.
                if (RCode != 200)
                    return null;

                var Result = new SBX509.TElX509Certificate(null);
                try
                {
                    // Get leaves the stream positioned after the written body, so it is rewound
                    // before parsing.
                    OutputStream.Position = 0;
                    Result.LoadFromStreamAuto(OutputStream, "", 0);
                }
                catch (Exception E)
                {
                    // When DefaultExceptionHandler returns false, the parse error is swallowed.
                    // The partly loaded certificate is released through FreeAndNil, and the method
                    // returns whatever Result holds afterwards.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;

                    object CertObj = Result;
                    SBUtils.__Global.FreeAndNil(ref CertObj);
                    Result = (SBX509.TElX509Certificate)CertObj;
                }

                return Result;
            }
            finally
            {
                // Runs on every exit path, including the early null returns, so the buffer is
                // released each time.
                object StreamObj = OutputStream;
                SBUtils.__Global.FreeAndNil(ref StreamObj);
                OutputStream = (MemoryStream)StreamObj;
            }
        }

        public SBHTTPSClient.TElHTTPSClient HTTPClient { get {return FHTTPClient;} }

      
    }
}
