/*
 * The handler may replace the validator by reference for this certificate.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESCertValidatorPreparedEvent(object Sender, ref SBCertValidator.TElX509CertificateValidator CertValidator, SBX509.TElX509Certificate Cert);

}
