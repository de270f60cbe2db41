using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Signing.Tests;

internal static class TestCertificates
{
    /// <summary>Self-signed RSA certificate with a private key.</summary>
    public static X509Certificate2 Create(string commonName, DateTimeOffset notBefore, DateTimeOffset notAfter)
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest($"CN={commonName}, C=PL", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = request.CreateSelfSigned(notBefore, notAfter);
        // Exported and loaded again so the key stays usable after rsa is disposed.
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable);
    }

    public static X509Certificate2 CreateValid(string commonName) =>
        Create(commonName, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));

    /// <summary>Leaves the current user's personal store behind: on Linux only adding a certificate creates it.</summary>
    public static void EnsurePersonalStore() => AddToPersonalStore(CreateValid("Store")).Dispose();

    /// <summary>Adds the certificate to the current user's personal store until disposed.</summary>
    public static IDisposable AddToPersonalStore(X509Certificate2 certificate)
    {
        using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
        }
        return new Removal(certificate);
    }

    private sealed class Removal : IDisposable
    {
        private readonly X509Certificate2 _certificate;

        public Removal(X509Certificate2 certificate) => _certificate = certificate;

        public void Dispose()
        {
            using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(_certificate);
        }
    }
}
