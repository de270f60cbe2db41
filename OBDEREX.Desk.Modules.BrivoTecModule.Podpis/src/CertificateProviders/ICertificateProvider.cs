using System;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders;

/// <summary>
/// Common interface for certificate providers (i.e Pkcs11, Cng, Csp)
/// </summary>
/// <typeparam name="T">Type of search result (certificate or its serial number)</typeparam>
public interface ICertificateProvider<T> : IDisposable
{
    /// <summary>
    /// Find certificate by serial number
    /// </summary>
    /// <param name="serialNumber"></param>
    /// <param name="settings"></param>
    /// <returns></returns>
    Task<T> FindAsync(string serialNumber, SignaturesSettings settings);
}
