/*
 * A ready-to-use HTTP retriever: it owns its own TElHTTPSClient with a socket timeout of 5000. It
 * routes the client's TLS certificate check to an optional TElX509CertificateValidator that the
 * factory sets.
 */
using System;

namespace SBHTTPCertRetriever
{
    /// <include file='SBHTTPIntCertRetriever.xml' path='TElHTTPIntCertificateRetriever_Methods/class[@name="TElHTTPIntCertificateRetriever"]/doc/*'/>
    [SBTypes.PopulateAsyncMethods(false)]
    internal class TElHTTPIntCertificateRetriever : TElHTTPCertificateRetriever
    {
        protected internal SBCertValidator.TElX509CertificateValidator FValidator;

        protected internal void HTTPClientCertificateValidate(object Sender, SBX509.TElX509Certificate Certificate, ref SBX509.TSBCertificateValidity Validity, ref int Reason)
        {
            // Defaults to cvInvalid with reason 0, and that stays the outcome when no validator
            // was supplied.
            Validity = SBX509.TSBCertificateValidity.cvInvalid;
            Reason = 0;
            if (FValidator != null)
            {
                // A full ValidateForSSL run, in the server role at the current UTC time, happens
                // only for a certificate with no chain or one that is first in its chain. Any
                // other certificate in the chain is reported as cvOk here.
                if (Certificate.Chain == null || Certificate.Chain[0].Equals(Certificate))
                {
                    FValidator.ValidateForSSL(Certificate, "", "", SBTypes.TSBHostRole.hrServer, null, true, DateTime.UtcNow, true,
                        ref Validity, ref Reason);
                }
                else
                {
                    Validity = SBX509.TSBCertificateValidity.cvOk;
                }
            }
        }

        /// <include file='SBHTTPIntCertRetriever.xml' path='TElHTTPIntCertificateRetriever_Methods/method[@name="Create"]/doc/*'/>
        public TElHTTPIntCertificateRetriever()
            : base()
        {
            FHTTPClient = new SBHTTPSClient.TElHTTPSClient(null);
            FHTTPClient.SocketTimeout = 5000;
            FHTTPClient.OnCertificateValidate += HTTPClientCertificateValidate;
        }

        /// <include file='SBHTTPIntCertRetriever.xml' path='TElHTTPIntCertificateRetriever_Methods/method[@name="Destroy"]/doc/*'/>
        public override void Destroy()
        {
            // The client is freed here, before base.Destroy, which then clears the field again.
            object Obj = FHTTPClient;
            SBUtils.__Global.FreeAndNil(ref Obj);
            FHTTPClient = (SBHTTPSClient.TElHTTPSClient)Obj;
            FValidator = null;

            base.Destroy();
        }
    }
}
