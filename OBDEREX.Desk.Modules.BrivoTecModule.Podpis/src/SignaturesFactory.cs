using System.Collections.Generic;
using System.Linq;
using Autofac.Features.Indexed;
using FileMonitor.Module.Signatures;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    /// <summary>
    /// Hands out the certificate providers and signers that ContainerConfig registers keyed by
    /// communication interface and by signature type.
    /// </summary>
    public class SignaturesFactory<TCertificate>
    {
        private readonly IIndex<CommunicationInterface, ICertificateProvider<TCertificate>> _certificateProviders;
        private readonly IIndex<SignatureType, ISigner<TCertificate>> _signers;

        public SignaturesFactory(
            IIndex<CommunicationInterface, ICertificateProvider<TCertificate>> certificateProviders,
            IIndex<SignatureType, ISigner<TCertificate>> signers)
        {
            _certificateProviders = certificateProviders ?? throw new System.ArgumentNullException(nameof(certificateProviders));
            _signers = signers ?? throw new System.ArgumentNullException(nameof(signers));
        }

        /// <summary>
        /// Providers in the order of the interfaces given; an interface with no registered provider
        /// is skipped.
        /// </summary>
        public IEnumerable<ICertificateProvider<TCertificate>> GetCertificateProviders(IEnumerable<CommunicationInterface> communicationInterfaces)
        {
            foreach (var communicationInterface in communicationInterfaces.Distinct())
            {
                if (_certificateProviders.TryGetValue(communicationInterface, out var provider))
                    yield return provider;
            }
        }

        /// <summary>The signer registered for the type; a type without one is not supported.</summary>
        public ISigner<TCertificate> GetSigner(SignatureType signatureType)
        {
            if (_signers.TryGetValue(signatureType, out var signer))
                return signer;
            throw new System.NotSupportedException(string.Format(Errors.InvalidXadesTypeMessage, signatureType));
        }
    }
}
