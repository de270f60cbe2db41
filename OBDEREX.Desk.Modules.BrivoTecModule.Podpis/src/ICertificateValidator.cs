/*
 * Produces a validation message for a certificate of either supported certificate type.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
	using SBX509;
	using nsoftware.ZalreNo;

	public interface ICertificateValidator
    {
	    string ValidationMessage(TElX509Certificate certificate);
	    string ValidationMessage(Certificate certificate);
    }
}
