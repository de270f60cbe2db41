/*
 * Reports the validator, the certificate, the resulting validity and an integer reason once
 * validation is done.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESCertValidatorFinishedEvent(object Sender, SBCertValidator.TElX509CertificateValidator CertValidator, SBX509.TElX509Certificate Cert, SBX509.TSBCertificateValidity Validity, int Reason);

}
