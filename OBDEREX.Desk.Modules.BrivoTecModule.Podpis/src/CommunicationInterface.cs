/*
 * Selects the signing back end: a PKCS #11 token or a CSP certificate store.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
	public enum CommunicationInterface
	{
		Pkcs11 = 1,
		Csp = 2
	}
}
