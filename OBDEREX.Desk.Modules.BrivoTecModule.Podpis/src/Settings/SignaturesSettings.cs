/*
 * Root of the persisted signing settings: communication interfaces, default PKCS #11 and CSP
 * settings, and per-certificate PKCS #11 overrides keyed by lowercased serial. The certificate
 * provider checks these overrides before the defaults.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings
{
	using System.Collections.Generic;

	public class SignaturesSettings
    {
	    public IEnumerable<CommunicationInterface> CommunicationInterfaces { get; set; } = Constants.DefaultCommunicationInterfaces;

	    public Pkcs11Settings DefaultPkcs11Settings { get; set; } = new();

	    public CspSettings DefaultCspSettings { get; } = new();

		public IDictionary<string, Pkcs11Settings> CertificatePkcs11Settings { get; set; } = new Dictionary<string, Pkcs11Settings>();
		
		public string DefaultCertificateSerial => string.Empty;
    }
}
