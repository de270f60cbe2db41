// Stand-in for SecureBlackbox (stubs/SecureBlackbox): certificates, certificate storages, crypto
// providers and PKCS#11. Own code written from the callers in 017 and 029. Certificates and the
// system store do their real work with System.Security.Cryptography; adding to a memory storage
// and everything that touches a PKCS#11 token are licence-guarded and refuse here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using SBBaseClasses;
using SBCryptoProv;
using SBUtils;

namespace SBX509
{
    /// <summary>A distinguished name with the parts the program reads.</summary>
    public class TName
    {
        private readonly X500DistinguishedName _name;

        internal TName(X500DistinguishedName name)
        {
            _name = name;
        }

        public string CommonName => Part("2.5.4.3");

        public string Country => Part("2.5.4.6");

        private string Part(string oid)
        {
            if (_name == null)
                return string.Empty;
            foreach (var rdn in _name.EnumerateRelativeDistinguishedNames())
            {
                if (rdn.GetSingleElementType().Value == oid)
                    return rdn.GetSingleElementValue() ?? string.Empty;
            }
            return string.Empty;
        }

        public override string ToString() => _name?.Name ?? string.Empty;
    }

    /// <summary>An X.509 certificate (wraps System.Security.Cryptography's certificate).</summary>
    public class TElX509Certificate : TSBDisposableBase
    {
        public TElX509Certificate()
        {
        }

        public TElX509Certificate(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        /// <summary>The wrapped certificate; null for a blank certificate.</summary>
        public X509Certificate2 Certificate { get; internal set; }

        /// <summary>Loads a DER or PEM certificate from bytes.</summary>
        public void LoadFromBuffer(byte[] buffer)
        {
            Certificate = X509CertificateLoader.LoadCertificate(buffer);
        }

        /// <summary>Serial number bytes, most significant first.</summary>
        public byte[] SerialNumber => Certificate == null ? Array.Empty<byte>() : Convert.FromHexString(Certificate.SerialNumber);

        public TName SubjectName => new TName(Certificate?.SubjectName);

        public TName IssuerName => new TName(Certificate?.IssuerName);

        public DateTime ValidFrom => Certificate?.NotBefore.ToUniversalTime() ?? DateTime.MinValue;

        public DateTime ValidTo => Certificate?.NotAfter.ToUniversalTime() ?? DateTime.MinValue;

        /// <summary>True when the private key is at hand, so the certificate can sign.</summary>
        public bool CanSign => Certificate?.HasPrivateKey ?? false;

        public TElCustomCryptoProviderManager CryptoProviderManager { get; set; }

        /// <summary>One of SBConstants.Unit.SB_CERT_ALGORITHM_*; -1 for another key type.</summary>
        public int PublicKeyAlgorithm
        {
            get
            {
                switch (Certificate?.PublicKey.Oid.Value)
                {
                    case "1.2.840.113549.1.1.1": return SBConstants.Unit.SB_CERT_ALGORITHM_ID_RSA_ENCRYPTION;
                    case "1.2.840.10045.2.1": return SBConstants.Unit.SB_CERT_ALGORITHM_EC;
                    case "1.2.840.10040.4.1": return SBConstants.Unit.SB_CERT_ALGORITHM_ID_DSA;
                    default: return -1;
                }
            }
        }

        /// <summary>Key size in bits, 0 when unknown.</summary>
        public int GetPublicKeySize()
        {
            if (Certificate == null)
                return 0;
            using (var rsa = Certificate.GetRSAPublicKey())
                if (rsa != null) return rsa.KeySize;
            using (var ec = Certificate.GetECDsaPublicKey())
                if (ec != null) return ec.KeySize;
            using (var dsa = Certificate.GetDSAPublicKey())
                if (dsa != null) return dsa.KeySize;
            return 0;
        }

        /// <summary>Copies this certificate (with its private key link) into dest.</summary>
        public void Clone(TElX509Certificate dest)
        {
            if (dest == null)
                throw new ArgumentNullException(nameof(dest));
            dest.Certificate = Certificate == null ? null : new X509Certificate2(Certificate);
            dest.CryptoProviderManager = CryptoProviderManager;
        }

        public override void Dispose()
        {
            Certificate?.Dispose();
            Certificate = null;
            base.Dispose();
        }
    }
}

namespace SBX509Ex
{
    public class TElX509CertificateEx : SBX509.TElX509Certificate
    {
        public TElX509CertificateEx()
        {
        }
    }
}

namespace SBCryptoProv
{
    public abstract class TElCustomCryptoProvider : TSBDisposableBase
    {
    }

    public class TElCustomCryptoProviderManager : TSBDisposableBase
    {
    }
}

namespace SBCryptoProvPKCS11
{
    /// <summary>Crypto provider that works through a PKCS#11 module.</summary>
    public class TElPKCS11CryptoProvider : TElCustomCryptoProvider
    {
    }
}

namespace SBCustomCertStorage
{
    using SBX509;

    /// <summary>Lock of a storage; Done releases what WaitToRead or WaitToWrite took.</summary>
    public class TElSharedResource
    {
        private readonly object _lock = new object();

        /// <summary>
        /// WaitToRead takes the same exclusive monitor as WaitToWrite, so in this stub two readers
        /// block each other, whereas the library's shared resource admits several readers at once
        /// and shuts out the others only for a writer.
        /// </summary>
        public void WaitToRead() => Monitor.Enter(_lock);

        public void WaitToWrite() => Monitor.Enter(_lock);

        public void Done() => Monitor.Exit(_lock);
    }

    /// <summary>Certificates[i] of a storage.</summary>
    public class TElCertificateIndexer
    {
        private readonly TElCustomCertStorage _storage;

        internal TElCertificateIndexer(TElCustomCertStorage storage)
        {
            _storage = storage;
        }

        public TElX509Certificate this[int index] => _storage.GetCertificates(index);
    }

    /// <summary>Base of the certificate storages.</summary>
    public abstract class TElCustomCertStorage : TSBDisposableBase
    {
        protected TElSharedResource FSharedResource = new TElSharedResource();
        protected bool FRebuildChains;
        protected TElCustomCryptoProviderManager FCryptoProviderManager;

        protected TElCustomCertStorage()
        {
        }

        protected TElCustomCertStorage(Component owner)
        {
        }

        public int Count => GetCount();

        public TElCertificateIndexer Certificates => new TElCertificateIndexer(this);

        public TElX509Certificate get_Certificates(int index) => GetCertificates(index);

        public abstract TElX509Certificate GetCertificates(int index);

        protected abstract int GetCount();

        /// <summary>Adding is licence-guarded.</summary>
        public virtual void Add(TElX509Certificate certificate, bool copyPrivateKey = true)
        {
            SBUtils.__Global.CheckLicenseKey();
        }

        /// <summary>Removing is licence-guarded.</summary>
        public virtual void Remove(int index)
        {
            SBUtils.__Global.CheckLicenseKey();
        }

        /// <summary>Removes every certificate (nothing to do for an empty storage).</summary>
        public void Clear()
        {
            while (Count > 0)
                Remove(0);
        }

        public virtual void Destroy()
        {
        }

        public override void Dispose()
        {
            Destroy();
            base.Dispose();
        }
    }

    /// <summary>Certificate storage kept in memory.</summary>
    public class TElMemoryCertStorage : TElCustomCertStorage
    {
        private readonly List<TElX509Certificate> _certificates = new List<TElX509Certificate>();

        public TElMemoryCertStorage()
        {
        }

        public TElMemoryCertStorage(Component owner) : base(owner)
        {
        }

        public override TElX509Certificate GetCertificates(int index)
        {
            FSharedResource.WaitToRead();
            try
            {
                return index >= 0 && index < _certificates.Count ? _certificates[index] : null;
            }
            finally
            {
                FSharedResource.Done();
            }
        }

        protected override int GetCount() => _certificates.Count;

        public override void Add(TElX509Certificate certificate, bool copyPrivateKey = true)
        {
            SBUtils.__Global.CheckLicenseKey();
            if (certificate == null)
                return;
            FSharedResource.WaitToWrite();
            try
            {
                var copy = new TElX509Certificate();
                certificate.Clone(copy);
                _certificates.Add(copy);
                FRebuildChains = true;
            }
            finally
            {
                FSharedResource.Done();
            }
        }

        public override void Remove(int index)
        {
            SBUtils.__Global.CheckLicenseKey();
            FSharedResource.WaitToWrite();
            try
            {
                if (index >= 0 && index < _certificates.Count)
                {
                    _certificates[index].Dispose();
                    _certificates.RemoveAt(index);
                }
                FRebuildChains = true;
            }
            finally
            {
                FSharedResource.Done();
            }
        }

        public override void Destroy()
        {
            foreach (var certificate in _certificates)
                certificate.Dispose();
            _certificates.Clear();
            base.Destroy();
        }
    }
}

namespace SBWinCertStorage
{
    using SBCustomCertStorage;
    using SBX509;

    /// <summary>A list of strings with its text form (one name a line).</summary>
    public class TElStringList
    {
        private string _text = string.Empty;

        internal event Action Changed;

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? string.Empty;
                Changed?.Invoke();
            }
        }

        public IEnumerable<string> Lines => _text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0);
    }

    /// <summary>
    /// The system certificate stores named in SystemStores (e.g. "MY"), of the current user,
    /// read through X509Store.
    /// </summary>
    public class TElWinCertStorage : TElCustomCertStorage
    {
        private readonly List<TElX509Certificate> _certificates = new List<TElX509Certificate>();

        public TElWinCertStorage()
        {
            SystemStores = new TElStringList();
            SystemStores.Changed += Reload;
        }

        public TElWinCertStorage(Component owner) : this()
        {
        }

        public TElStringList SystemStores { get; }

        public override TElX509Certificate GetCertificates(int index) =>
            index >= 0 && index < _certificates.Count ? _certificates[index] : null;

        protected override int GetCount() => _certificates.Count;

        private void Reload()
        {
            ClearCertificates();
            foreach (var storeName in SystemStores.Lines)
            {
                using var store = new X509Store(storeName, StoreLocation.CurrentUser);
                try
                {
                    store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                }
                catch (CryptographicException)
                {
                    // A store that does not exist holds no certificates.
                    continue;
                }
                foreach (var certificate in store.Certificates)
                    _certificates.Add(new TElX509Certificate(certificate));
            }
        }

        private void ClearCertificates()
        {
            foreach (var certificate in _certificates)
                certificate.Dispose();
            _certificates.Clear();
        }

        public override void Destroy()
        {
            ClearCertificates();
            base.Destroy();
        }
    }
}

namespace SBPKCS11
{
    /// <summary>PKCS#11 return values the library names in its error messages.</summary>
    public static class __Global
    {
        public const uint CKR_TOKEN_NOT_PRESENT = 0xE0;
        public const uint CKR_TOKEN_NOT_RECOGNIZED = 0xE1;
        public const uint CKR_USER_NOT_LOGGED_IN = 0x101;
    }
}

namespace SBPKCS11Base
{
    public class EElPKCS11Error : EZalreNoError
    {
        public EElPKCS11Error(int errorCode, string message) : base(errorCode, message) { }
    }

    /// <summary>A slot of a PKCS#11 module.</summary>
    public class TElPKCS11SlotInfo : TSBDisposableBase
    {
        public bool TokenPresent { get; internal set; }
    }

    public class TElPKCS11SlotIndexer
    {
        private readonly TElPKCS11Module _module;

        internal TElPKCS11SlotIndexer(TElPKCS11Module module)
        {
            _module = module;
        }

        public TElPKCS11SlotInfo this[int index] => _module.get_Slot(index);
    }

    /// <summary>A loaded PKCS#11 module with its slots.</summary>
    public class TElPKCS11Module : TSBDisposableBase
    {
        internal readonly List<TElPKCS11SlotInfo> Slots = new List<TElPKCS11SlotInfo>();

        public int SlotCount => Slots.Count;

        public TElPKCS11SlotIndexer Slot => new TElPKCS11SlotIndexer(this);

        public TElPKCS11SlotInfo get_Slot(int index)
        {
            if (index < 0 || index >= Slots.Count)
                throw new EElPKCS11Error(88104, "Index out of bounds");
            return Slots[index];
        }
    }

    /// <summary>A session opened on a slot; logging in is licence-guarded.</summary>
    public class TElPKCS11SessionInfo : TSBDisposableBase
    {
        public void Login(int userType, string pin)
        {
            SBUtils.__Global.CheckLicenseKey();
        }

        public void Logout()
        {
        }
    }
}

namespace SBPKCS11CertStorage
{
    using SBCustomCertStorage;
    using SBPKCS11Base;
    using SBX509;

    /// <summary>
    /// Certificates on a PKCS#11 token. Opening the module (loading the driver named by DLLName) and
    /// opening sessions are licence-guarded, so with no licence the storage never opens.
    /// </summary>
    public class TElPKCS11CertStorage : TElCustomCertStorage
    {
        public TElPKCS11CertStorage()
        {
        }

        public TElPKCS11CertStorage(Component owner) : base(owner)
        {
        }

        public TElCustomCryptoProvider CryptoProvider { get; set; }

        public string DLLName { get; set; }

        public bool Opened { get; private set; }

        /// <summary>The module; null until the storage is open.</summary>
        public TElPKCS11Module Module { get; private set; }

        public void Open()
        {
            SBUtils.__Global.CheckLicenseKey();
        }

        public TElPKCS11SessionInfo OpenSession(int slotIndex, bool readOnly = true)
        {
            // The licence check always throws here, so the null below is never returned; in the
            // library this call gives back a session opened on the chosen slot.
            SBUtils.__Global.CheckLicenseKey();
            return null;
        }

        public void CloseAllSessions(TElPKCS11SlotInfo slot)
        {
        }

        public void Close()
        {
            Opened = false;
            Module?.Dispose();
            Module = null;
        }

        /// <summary>
        /// In this stub no certificate is ever given and Count below is always 0, whereas the
        /// library's storage lists the certificates it finds on the token once it is opened.
        /// </summary>
        public override TElX509Certificate GetCertificates(int index) => null;

        protected override int GetCount() => 0;

        public override void Destroy()
        {
            Close();
            base.Destroy();
        }
    }
}
