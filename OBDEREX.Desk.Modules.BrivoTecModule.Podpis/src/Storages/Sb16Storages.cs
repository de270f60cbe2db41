/*
 * Provides certificate storages for two generations of the signing library. One storage keeps
 * certificates in memory, with reads and writes guarded by the base class's shared resource. A CSP
 * wrapper searches a Windows store. A PKCS#11 wrapper opens a fresh storage for each Open, with
 * Login building on OpenSession and OpenSession on Open. A fourth class serves both the CSP and
 * the PKCS#11 interface over one component, opening it with connection strings filled in from a
 * settings template.
 */
using BRIVOTEC.Desktop.Common;
using nsoftware.ZalreNo;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;
using SBCustomCertStorage;
using SBPKCS11;
using SBPKCS11Base;
using SBPKCS11CertStorage;
using SBUtils;
using SBWinCertStorage;
using SBX509;
using SBX509Ex;
using System;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages
{
    /// <summary>
    /// Keeps the storage's certificates in its own disposable object list and overrides the
    /// list-based members of the base class.
    /// </summary>
    public class FileMonitorSb16MemoryCertStorage : TElCustomCertStorage
    {
        public FileMonitorSb16MemoryCertStorage(Component owner)
            : base(owner)
        {
            // The list is created here so that every override, including GetCount, can use it
            // right after construction.
            FCertificateList = new TSBDisposableObjectList();
        }


        public FileMonitorSb16MemoryCertStorage() : this(null)
        {
        }

        private TSBDisposableObjectList FCertificateList { get; set; }

        public override TElX509Certificate GetCertificates(int Index)
        {
            // Reads are taken under the read lock, and an out-of-range index gives null instead of
            // an exception.
            this.FSharedResource.WaitToRead();
            try
            {
                return this.IsIndexInRange(Index) ? this.FCertificateList[Index] as TElX509Certificate : null;
            }
            finally
            {
                this.FSharedResource.Done();
            }
        }

        private bool IsIndexInRange(int index)
        {
            return index < 0 ? false : index < this.FCertificateList.Count;
        }

        /// <summary>
        /// Takes certificates out with Extract one at a time from index 0 until the list is empty.
        /// The list itself is then freed through FreeAndNil, which needs an object reference; that
        /// is why a temporary variable is used and written back. base.Destroy runs last.
        /// </summary>
        public override void Destroy()
        {
            while (FCertificateList.Count > 0)
            {
                this.FCertificateList.Extract(this.FCertificateList[0]);
            }
            object fCertificateList = this.FCertificateList;
            SBUtils.__Global.FreeAndNil(ref fCertificateList);
            this.FCertificateList = (TSBDisposableObjectList)fCertificateList;
            base.Destroy();
        }

        /// <summary>
        /// A null certificate is ignored. Otherwise chains are marked for rebuilding, and under the
        /// write lock the certificate gets the storage's crypto provider manager, if there is one,
        /// before the given object goes into the list.
        /// </summary>
        public override void Add(TElX509Certificate x509Certificate, bool copyPrivateKey = true)
        {
            if (x509Certificate == null)
            {
                return;
            }
            SBUtils.__Global.CheckLicenseKey();
            this.FRebuildChains = true;
            this.FSharedResource.WaitToWrite();
            try
            {
                if (this.FCryptoProviderManager != null)
                {
                    x509Certificate.CryptoProviderManager = this.FCryptoProviderManager;
                }
                this.FCertificateList.Add(x509Certificate);
            }
            finally
            {
                this.FSharedResource.Done();
            }
        }

        /// <summary>
        /// An index outside the list removes nothing, but FRebuildChains is still set.
        /// </summary>
        public override void Remove(int index)
        {
            SBUtils.__Global.CheckLicenseKey();
            this.FSharedResource.WaitToWrite();
            try
            {
                if (index >= 0 && index < this.FCertificateList.Count)
                {
                    this.FCertificateList.RemoveAt(index);
                }
                this.FRebuildChains = true;
            }
            finally
            {
                this.FSharedResource.Done();
            }
        }

        protected override int GetCount()
        {
            return this.FCertificateList.Count;
        }
    }
    /// <summary>
    /// Wraps a Windows certificate storage. Opened is always true and Close does nothing; Open only
    /// selects the system store named in the settings.
    /// </summary>
    public class Sb16CspCertificateStorage : ICspCertificateStorage<TElX509CertificateEx>
    {
        private readonly TElWinCertStorage _certStorage;

        public Sb16CspCertificateStorage(TElWinCertStorage certStorage)
        {
            _certStorage = certStorage;
        }

        public bool Opened => true;

        public TElX509CertificateEx FindCertificate(string serialNumber)
        {
            // Looks through the certificates in order and takes the first one whose serial
            // matches. The match is cloned into a new object for the caller, and null is returned
            // when nothing matches.
            var cert = Enumerable
                .Range(0, _certStorage.Count)
                .Select(x => _certStorage.Certificates[x]).FirstOrDefault(x => Helpers.CompareCertificateSerial(x, serialNumber));
            if (cert == null)
            {
                return null;
            }
            var certificate = new TElX509CertificateEx();
            cert.Clone(certificate);
            return certificate;
        }
        public void Close() { }

        public void Open(Settings.CspSettings settings)
        {
            this._certStorage.SystemStores.Text = settings.Store;
        }
    }
    /// <summary>
    /// Each Open builds a new PKCS#11 storage through the factory. OpenSession calls Open and Login
    /// calls OpenSession, so Login alone opens the module, opens the slot session and logs in.
    /// </summary>
    public class Sb16Pkcs11CertificateStorage : IPkcs11CertificateStorage<TElX509CertificateEx>
    {
        private readonly Func<TElPKCS11CertStorage> _createStorage;
        private TElPKCS11CertStorage _pkcs11CertStorage;
        private TElPKCS11SessionInfo _pkcsSession;
        private TElPKCS11SlotInfo _currentSlot;

        public Sb16Pkcs11CertificateStorage(Func<TElPKCS11CertStorage> createStorage)
        {
            _createStorage = createStorage;
        }

        /// <summary>
        /// With no storage or slot opened, these give false, 0 and false.
        /// </summary>
        public bool Opened => this._pkcs11CertStorage?.Opened ?? false;
        public int SlotsCount => this._pkcs11CertStorage?.Module?.SlotCount ?? 0;
        public bool TokenPresent => this._currentSlot?.TokenPresent ?? false;

        public void Open(string driver, Settings.Pkcs11Settings settings)
        {
            _pkcs11CertStorage = this._createStorage();
            _pkcs11CertStorage.DLLName = driver;
            _pkcs11CertStorage.Open();
        }

        public void OpenSession(string driver, int slot, Settings.Pkcs11Settings settings)
        {
            this.Open(driver, settings);
            _pkcsSession = _pkcs11CertStorage.OpenSession(slot);
            _currentSlot = _pkcs11CertStorage.Module.Slot[slot];
        }

        public void Login(string driver, int slot, string pin, Settings.Pkcs11Settings settings)
        {
            this.OpenSession(driver, slot, settings);

            // The user type is 1 only when settings.User equals "user" exactly, case-sensitively;
            // any other value gives 0.
            _pkcsSession?.Login("user".Equals(settings.User) ? 1 : 0, pin);
        }

        /// <summary>
        /// Returns the position of the first certificate with a matching serial, or -1 when none
        /// matches.
        /// </summary>
        public int FindCertificateIndex(string serialNumber)
        {
            for (var i = 0; i < _pkcs11CertStorage.Count; i++)
            {
                if (Helpers.CompareCertificateSerial(_pkcs11CertStorage.Certificates[i], serialNumber))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A negative index, such as -1 from FindCertificateIndex, gives null. Otherwise a new
        /// certificate is returned, and it stays empty if the storage or the entry is null.
        /// </summary>
        public TElX509CertificateEx GetCertificate(int index)
        {
            if (index < 0)
            {
                return null;
            }
            var certificate = new TElX509CertificateEx();
            _pkcs11CertStorage?.Certificates[index]?.Clone(certificate);
            return certificate;
        }

        /// <summary>
        /// Tears down in order: logout, close the sessions on the current slot, close the storage,
        /// then dispose. The crypto provider is read before Close so it can still be disposed
        /// afterwards. All fields are then cleared, so Opened, SlotsCount and TokenPresent fall
        /// back to their defaults.
        /// </summary>
        public void Close()
        {
            this._pkcsSession?.Logout();
            if (this._currentSlot != null)
            {
                this._pkcs11CertStorage?.CloseAllSessions(this._currentSlot);
            }
            SBCryptoProv.TElCustomCryptoProvider cryptoProvider = this._pkcs11CertStorage?.CryptoProvider;
            this._pkcs11CertStorage?.Close();
            cryptoProvider?.Dispose();
            this._pkcs11CertStorage?.Dispose();
            this._pkcsSession?.Dispose();
            this._pkcsSession = null;
            this._pkcs11CertStorage = null;
            this._currentSlot = null;
        }
    }
    /// <summary>
    /// Serves both interfaces over one Certificatestorage. _currentSlot is -1 until OpenSession or
    /// Login sets it, and Close resets it to -1.
    /// </summary>
    public class Sb20Certificatestorage : IPkcs11CertificateStorage<Certificate>, ICspCertificateStorage<Certificate>
    {
        private readonly Certificatestorage _certificateStorage;
        private int _currentSlot = -1;

        public Sb20Certificatestorage(Certificatestorage certificatestorage)
        {
            _certificateStorage = certificatestorage;
        }

        public bool Opened => _certificateStorage.Opened;
        public int SlotsCount => Convert.ToInt32(_certificateStorage.Config("PKCS11SlotCount"));
        /// <summary>
        /// Queries the token state for the current slot. For slot 2 the key is
        /// "PKCS11SlotTokenPresent[2]".
        /// </summary>
        public bool TokenPresent => Convert.ToBoolean(_certificateStorage.Config($"PKCS11SlotTokenPresent[{_currentSlot}]"));

        public void Close()
        {
            this._currentSlot = -1;
            _certificateStorage.Close(false);
        }

        public Certificate FindCertificate(string serialNumber)
        {
            return _certificateStorage.Certificates.Cast<Certificate>().FirstOrDefault(x => Helpers.CompareCertificateSerial(x, serialNumber));
        }

        public void Open(CspSettings settings)
        {
            // The number of allowed authentication attempts is configured before the store is
            // opened.
            this.SetAuthAttempts(settings.AuthAttempts);
            _certificateStorage.Open(settings.Store);
        }

        public int FindCertificateIndex(string serialNumber)
        {
            // Pairs each certificate with its position and returns the position of the first
            // match, or -1.
            var certs = _certificateStorage.Certificates.Cast<Certificate>().Select((v, i) => new { v, i }).FirstOrDefault(x => Helpers.CompareCertificateSerial(x.v, serialNumber));
            return certs?.i ?? -1;
        }

        public Certificate GetCertificate(int index)
        {
            return index < 0 ? null : _certificateStorage.Certificates[index];
        }

        public void Open(string driver, Pkcs11Settings settings)
        {
            this.SetAuthAttempts(settings.AuthAttempts);
            // Opens the module with no pin, slot "-1" and login "no", so no slot session is
            // chosen.
            var connectionString = ParseConnectionString(string.Empty, driver, "-1", "no", settings);
            _certificateStorage.Open(connectionString);
        }

        public void OpenSession(string driver, int slot, Pkcs11Settings settings)
        {
            var connectionString = ParseConnectionString(string.Empty, driver, slot.ToString(), "no", settings) ??
                                   throw new ArgumentException();
            _certificateStorage?.Open(connectionString);
            this._currentSlot = slot;
        }

        public void Login(string driver, int slot, string pin, Pkcs11Settings settings)
        {
            // Unlike OpenSession, this passes the pin and login "yes".
            var connectionString = ParseConnectionString(pin, driver, slot.ToString(), "yes", settings) ??
                                       throw new ArgumentException();
            _certificateStorage.Open(connectionString);
            this._currentSlot = slot;
        }

        private void SetAuthAttempts(int attempts)
        {
            _certificateStorage.Config($"AuthAttempts={attempts}");
        }

        /// <summary>
        /// Fills the placeholders in the settings template; {readonly} is always "1". For example,
        /// the template "{driver};{slot};{login}" with driver "p.dll", slot "0" and login "yes"
        /// gives "p.dll;0;yes".
        /// </summary>
        private string ParseConnectionString(string pin, string driver, string slot, string login, Pkcs11Settings settings)
        {
            return settings.ConnectionString.Replace("{user}", settings.User)
                                            .Replace("{pin}", pin)
                                            .Replace("{driver}", driver)
                                            .Replace("{slot}", slot)
                                            .Replace("{readonly}", "1")
                                            .Replace("{login}", login);
        }
    }
}
