/*
 * Finds a certificate by serial number in a CSP-backed storage given to the constructor. Each
 * lookup first opens that storage with the default CSP settings taken from the signature settings.
 * The storage stays open after the lookup, and Dispose closes it only if it reports being open.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages;
using System;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders
{
    /// <summary>
    /// Obsługa certyfikatu dostarczanego
    /// za pośrednicwem dostawcy usług
    /// kryptograficznych (CSP)
    /// </summary>
    class CspCertificateProvider<TCertificate> : ICertificateProvider<TCertificate>, IDisposable
    {
        private readonly ICspCertificateStorage<TCertificate> _certificateStorage;

        public CspCertificateProvider(ICspCertificateStorage<TCertificate> certificateStorage)
        {
            _certificateStorage = certificateStorage ?? throw new ArgumentNullException(nameof(certificateStorage));
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(_certificateStorage?.Opened ?? false)
                {
                    _certificateStorage?.Close();
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public Task<TCertificate> FindAsync(string serialNumber, SignaturesSettings settings)
        {
            _certificateStorage.Open(settings.DefaultCspSettings);
            // The lookup runs synchronously, and its result is returned inside an already
            // completed task.
            return Task.FromResult(_certificateStorage.FindCertificate(serialNumber));
        }
    }
}
