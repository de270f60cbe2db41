/*
 * Tests the PKCS#11 certificate provider with a scripted three-slot reader whose certificate sits
 * on one chosen slot. The reader records each slot it opens a session on, and the PIN passed to
 * Login. Its certificate text names the slot it came from, so a test can see where the search went
 * and what it found. SignaturesSettings are made without running their constructor. The tests
 * check the slot order, the PIN, the remembered slot, and the error when no driver file exists.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Moq;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages;
using Xunit;

namespace Signing.Tests;

public class Pkcs11ProviderTests
{
    /// <summary>A token reader with three slots; the certificate sits on one of them.</summary>
    private sealed class Reader : IPkcs11CertificateStorage<string>
    {
        /// <summary>
        /// The slot that holds the certificate. Finding works only while _slot equals it.
        /// </summary>
        private readonly int _certificateSlot;
        /// <summary>
        /// Slot of the last OpenSession or Login; -1 until one of them runs.
        /// </summary>
        private int _slot = -1;

        public Reader(int certificateSlot) => _certificateSlot = certificateSlot;

        /// <summary>
        /// Filled only by OpenSession, so Login calls do not appear in the probe order.
        /// </summary>
        public List<int> ProbedSlots { get; } = new();
        public string LoggedInPin { get; private set; }
        public bool Opened { get; private set; }
        public int SlotsCount => 3;
        public bool TokenPresent => true;

        public void Open(string driver, Pkcs11Settings settings) => Opened = true;

        public void OpenSession(string driver, int slot, Pkcs11Settings settings)
        {
            Opened = true;
            _slot = slot;
            ProbedSlots.Add(slot);
        }

        public void Login(string driver, int slot, string pin, Pkcs11Settings settings)
        {
            Opened = true;
            _slot = slot;
            LoggedInPin = pin;
        }

        /// <summary>
        /// 0 is the certificate's index on the right slot; -1 means it is not on this one.
        /// </summary>
        public int FindCertificateIndex(string serialNumber) => _slot == _certificateSlot ? 0 : -1;

        /// <summary>
        /// Names the current slot, so the result shows which slot was read.
        /// </summary>
        public string GetCertificate(int index) => $"certyfikat ze slotu {_slot}";

        public void Close() => Opened = false;
    }

    /// <summary>
    /// Settings without the constructor's Windows defaults (Constants lists Windows driver
    /// folders, which cannot be built off Windows).
    /// </summary>
    private static SignaturesSettings Settings(Pkcs11Settings pkcs11)
    {
        // Every other member stays at its default, null or zero; only DefaultPkcs11Settings is
        // set.
        var settings = (SignaturesSettings)RuntimeHelpers.GetUninitializedObject(typeof(SignaturesSettings));
        settings.DefaultPkcs11Settings = pkcs11;
        return settings;
    }

    private static Pkcs11CertificateProvider<string> Provider(Reader reader, Mock<ISettingsManager> settingsManager)
    {
        var password = new Mock<IPasswordProvider>();
        // Every provider built here gets this PIN, and the first test checks that it reaches
        // Login.
        password.Setup(p => p.PobierzHaslo()).ReturnsAsync("1234");
        return new Pkcs11CertificateProvider<string>(Serilog.Core.Logger.None, reader, password.Object, settingsManager.Object);
    }

    [Fact]
    public async Task Search_starts_at_the_configured_slot_and_still_reaches_the_slots_below_it()
    {
        // A real empty file, so the driver path exists on disk. It is deleted in finally.
        var driver = Path.GetTempFileName();
        try
        {
            var reader = new Reader(certificateSlot: 0);
            var settingsManager = new Mock<ISettingsManager>();
            var settings = Settings(new Pkcs11Settings { Drivers = new[] { driver }, Slot = 2 });

            // The configured slot 2 is probed first and fails. The search then probes slot 0,
            // finds the certificate and stops, so slot 1 is never probed.
            var certificate = await Provider(reader, settingsManager).FindAsync("0a1b", settings);

            Assert.Equal("certyfikat ze slotu 0", certificate);
            Assert.Equal(new[] { 2, 0 }, reader.ProbedSlots);
            Assert.Equal("1234", reader.LoggedInPin);
            // The slot that worked is remembered for the certificate.
            settingsManager.Verify(m => m.SaveSettingsForCertificate("0a1b", It.Is<Pkcs11Settings>(s => s.Slot == 0)));
        }
        finally
        {
            File.Delete(driver);
        }
    }

    [Fact]
    public async Task Without_any_driver_on_disk_the_search_fails_with_the_configuration_error()
    {
        // The only listed driver path does not exist on disk.
        var settings = Settings(new Pkcs11Settings { Drivers = new[] { "/nie/ma/sterownika.so" } });

        var error = await Assert.ThrowsAsync<ConfigurationErrorsException>(() =>
            Provider(new Reader(0), new Mock<ISettingsManager>()).FindAsync("0a1b", settings));

        Assert.Contains("PKCS#11", error.Message);
    }
}
