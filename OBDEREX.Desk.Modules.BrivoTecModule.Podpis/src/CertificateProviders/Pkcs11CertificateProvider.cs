/*
 * Finds a certificate by serial number on a PKCS #11 token. It tries each configured driver file
 * that exists on disk and, within a driver, each slot starting from the configured one. The
 * password provider is asked for the PIN only after a slot is found that holds the certificate. A
 * successful find saves the working driver and slot through the settings manager. The single
 * storage object is shared state: every slot probe first closes what was open, and a found
 * certificate leaves the storage logged in until Dispose or the next search closes it.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders
{
	using Common.Desktop.Extensions;
	using Podpis.Settings;
	using Podpis.Storages;
	using Serilog;
	using SBX509;
	using System;
	using System.Configuration;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;

	public class Pkcs11CertificateProvider<TCertificate> : ICertificateProvider<TCertificate>, IDisposable
	{
		private readonly IPkcs11CertificateStorage<TCertificate> _certificateStorage;
		
		private readonly ILogger _logger;
		private readonly IPasswordProvider _passwordProvider;
		private readonly ISettingsManager _settingsManager;

		public Pkcs11CertificateProvider(
			ILogger logger,
			IPkcs11CertificateStorage<TCertificate>
				certificateStorage,
			IPasswordProvider passwordProvider,
			ISettingsManager settingsManager)
		{
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_certificateStorage = certificateStorage ?? throw new ArgumentNullException(nameof(certificateStorage));
			_passwordProvider = passwordProvider ?? throw new ArgumentNullException(nameof(passwordProvider));
			_settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager));
		}
		
		/// <summary>
		/// Drivers are tried in their configured order, and the first one that yields a certificate
		/// wins. When none does, the method returns the default of TCertificate instead of
		/// throwing.
		/// </summary>
		public async Task<TCertificate> FindAsync(string serialNumber, SignaturesSettings settings)
		{
			Pkcs11Settings pkcs11Settings = GetPkcs11SettingsForCertificate(settings, serialNumber);
			IEnumerable<string> existingDrivers = pkcs11Settings.Drivers.Where(File.Exists);
			if (existingDrivers.IsNullOrEmpty())
				throw new ConfigurationErrorsException(Errors.Pkcs11DriversNotFound);
			_logger.Verbose(Logs.ListExistingPkcs11Drivers, string.Join(';', existingDrivers));
			foreach (string driver in existingDrivers)
			{
				_logger.Verbose(Logs.CurrentPkcs11Driver, driver);
				var cert = await FindUsingDriver(serialNumber, driver, pkcs11Settings);
				if (cert is not null)
					return cert;
			}
			
			return default;
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// The serial is looked up lowercased, which matches how JsonSettingsManager stores
		/// entries. An entry that is present but null falls back to the defaults, the same as a
		/// missing one.
		/// </summary>
		private Pkcs11Settings GetPkcs11SettingsForCertificate(SignaturesSettings settings, string certificateSerialNumber)
		{
			var certificateKey = certificateSerialNumber?.ToLower();
			if (settings?.CertificatePkcs11Settings?.ContainsKey(certificateKey) == true)
				return settings.CertificatePkcs11Settings[certificateKey] ??
				       settings.DefaultPkcs11Settings;

			return settings.DefaultPkcs11Settings;
		}

		/// <summary>
		///     Attemps to find a certificate given the serial number, driver path and certificate settings
		/// </summary>
		/// <param name="serialNumber">Certificate serial number</param>
		/// <param name="driver">Driver path to use</param>
		/// <param name="settings">PKCS #11 certificate settings</param>
		private async Task<TCertificate> FindUsingDriver(string serialNumber, string driver,
			Pkcs11Settings settings)
		{
			TCertificate result = default;
			
			// First open a connection to the token, determining whether to close the session or not afterwards.
			try
			{
				_logger.Verbose(Logs.ConnectionWithPkcs11Token);
				// Only exceptions that the helper treats as a reason to skip to the next driver
				// are swallowed here, and this driver then yields default. Any other exception
				// ends the whole search.
				_certificateStorage.Open(driver, settings);
			}
			catch (Exception ex) when (Helpers.PrzejdzDoNastepnegoSterownikaPkcs11(ex))
			{
				_logger.Warning(ex, Logs.ConnectionWithPkcs11TokenFailure, driver);
				return default;
			}

			_logger.Verbose(Logs.GettingPkcs11SlotCount);
			var slotCount = _certificateStorage.SlotsCount;
			_logger.Verbose(Logs.Pkcs11SlotCount, slotCount);
			// The configured slot is probed first, then the others in order, wrapping around, so
			// Slot=2 with 3 slots probes 2, 0 and 1.
			var slots = Enumerable.Range(0, slotCount).Select(i => (settings.Slot + i) % slotCount);
			// After login has been attempted, the catch filter no longer matches. A failure in
			// Login or GetCertificate therefore propagates instead of moving on to the next slot.
			var logInAttempted = false;
			foreach (int slot in slots)
			{
				try
				{
					_logger.Verbose(Logs.CurrentPkcs11Slot, slot);

					// Close previous session before opening a new one.
					Close();
					_logger.Verbose(Logs.PreviousPkcs11SessionClosed);

					_certificateStorage.OpenSession(driver, slot, settings);
					_logger.Verbose(Logs.NewPkcs11SessionOpened);

					if (settings.TokenPresenceVerification && !_certificateStorage.TokenPresent)
					{
						_logger.Verbose(Logs.Pkcs11TokenNotPresent);
						continue;
					}

					var certificateIndex = _certificateStorage.FindCertificateIndex(serialNumber);
					if (certificateIndex < 0)
					{
						_logger.Verbose(Logs.Pkcs11CertificateNotFound);
						continue;
					}

					// when the certificate is found in a given slot, logout, get the password and re-login
					Close();
					_logger.Verbose(Logs.GettingPinForPkcs11Token);
					// The PIN is requested only after a match, so there is no prompt for slots or
					// drivers that lack the certificate.
					var pin = await _passwordProvider.PobierzHaslo();
					_logger.Verbose(Logs.PinForPkcs11TokenAcquired);
					logInAttempted = true;
					_certificateStorage.Login(driver, slot, pin, settings);
					_logger.Verbose(Logs.SignupToPkcs11TokenSuccessful);

					var certificate = _certificateStorage.GetCertificate(certificateIndex);
					if (certificate is null)
						throw new KeyNotFoundException("Wystąpił problem z pobieraniem znalezionego certyfikatu.");

					result = certificate;
					// The next search for this serial reads this per-certificate entry. Example:
					// defaults Drivers [a, b] and Slot 0, with the certificate found via b in slot
					// 1, save Drivers [b] and Slot 1, so only b is tried and slot 1 is probed
					// first.
					SaveNewSettingsForCertificate(serialNumber, settings, driver, slot);
					break;
				}
				catch (Exception ex) when (Helpers.PrzejdzDoNastepnegoSlotuPkcs11(ex) && !logInAttempted)
				{
					_logger.Warning(ex, Logs.SearchingForCertificatesOnPkcs11SlotFailed, slot, driver);
				}
			}

			return result;
		}

		/// <summary>
		/// Nothing is written when both the slot and the first configured driver already match,
		/// because the search starts there anyway. Otherwise the new entry keeps only the working
		/// driver and copies User, AuthAttempts and ConnectionString.
		/// </summary>
		private void SaveNewSettingsForCertificate(string certificateSerial, Pkcs11Settings currentSettings,
			string driver, int slot)
		{
			if (currentSettings.Slot == slot
			    && string.Equals(driver, currentSettings.Drivers.FirstOrDefault()))
				return;

			var updatedSettings = new Pkcs11Settings
			{
				Drivers = new[] { driver },
				Slot = slot,
				User = currentSettings.User,
				AuthAttempts = currentSettings.AuthAttempts,
				ConnectionString = currentSettings.ConnectionString
			};
			
			_settingsManager.SaveSettingsForCertificate(certificateSerial, updatedSettings);
		}

		/// <summary>
		/// The Opened guard lets this run before each session, before login and from Dispose
		/// without closing an already closed storage.
		/// </summary>
		private void Close()
		{
			if (_certificateStorage?.Opened == true)
				_certificateStorage?.Close();
		}
	}
}
