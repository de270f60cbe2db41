/*
 * Loads signing settings from a JSON file once and caches them, creating the directory and a file
 * of defaults on first use. After deserializing, the configured placeholder mappings are
 * substituted into each default PKCS #11 driver path. Per-certificate entries are not mapped on
 * load. SaveSettingsForCertificate changes the cached object in place and rewrites the whole file,
 * so the default driver paths are written back in their substituted form.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings
{
	using Common.Desktop.Extensions;
	using Common.Desktop.Interfaces;
	using Podpis.Storages;
	using Serilog;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	public class JsonSettingsManager : ISettingsManager
	{
		private readonly IJsonSerializer _jsonSerializer;
		private readonly ILogger _logger;
		private readonly SignaturesSettings _defaultSettings;
		private readonly string _settingsFilePath;
		private readonly IDictionary<string, string> _filePathMappings;
		/// <summary>
		/// Null until the first GetSettings call; after that, all calls and saves share this one
		/// instance.
		/// </summary>
		private SignaturesSettings _settings;
		public JsonSettingsManager(IJsonSerializer jsonSerializer, ILogger logger, SignaturesSettings defaultSettings, string settingsFilePath, IDictionary<string, string> filePathMappings)
		{
			_jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_defaultSettings = defaultSettings ?? throw new ArgumentNullException(nameof(defaultSettings));
			_settingsFilePath = settingsFilePath ?? throw new ArgumentNullException(nameof(settingsFilePath));
			_filePathMappings = filePathMappings ?? throw new ArgumentNullException(nameof(filePathMappings));
		}
		public SignaturesSettings GetSettings()
		{
			if (_settings is null)
			{
				_logger.Verbose(Logs.GetSettingsData);
				if (!File.Exists(_settingsFilePath))
				{
					var settingsDirectoryPath = Path.GetDirectoryName(_settingsFilePath);
					if (!Directory.Exists(settingsDirectoryPath))
					{
						_logger.Verbose(Logs.CreateSettingsDirectory, settingsDirectoryPath);
						Directory.CreateDirectory(settingsDirectoryPath ?? string.Empty);
					}

					_logger.Verbose(Logs.CreateSettingsFile, _settingsFilePath);
					// The defaults are written and then read back, so a fresh file goes through
					// the same deserialization and path mapping as an existing one.
					SaveSettingsToFile(_defaultSettings);
				}

				_logger.Verbose(Logs.LoadSettingsFile, _settingsFilePath);
				var settingsFileContents = File.ReadAllText(_settingsFilePath);
				_logger.Verbose(Logs.SettingsFileLoaded, settingsFileContents);
				_settings = _jsonSerializer.Deserialize<SignaturesSettings>(settingsFileContents);

				_logger.Verbose(Logs.ParsingPkcs11DriversSettings);
				// Mapping special characters with local (filesystem-related) meaning.
				_settings.DefaultPkcs11Settings.Drivers = _settings.DefaultPkcs11Settings.Drivers.Select(ParseDriverPath).ToArray();
				_logger.Verbose(Logs.Pkcs11DriversSettingsParsed, string.Join(';', _settings.DefaultPkcs11Settings.Drivers));
			}
			_logger.Verbose(Logs.ReturnSettingsData);
			return _settings;
		}

		public void SaveSettingsForCertificate(string certificateSerial, Pkcs11Settings settings)
		{
			if (string.IsNullOrWhiteSpace(certificateSerial))
				throw new ArgumentNullException(nameof(certificateSerial));
			if (settings is null)
				throw new ArgumentNullException(nameof(settings));

			SignaturesSettings currentSettings = GetSettings();

			currentSettings.CertificatePkcs11Settings ??= new Dictionary<string, Pkcs11Settings>();

			_logger.Verbose(Logs.AddingPkcs11SettingsForCertificate, certificateSerial);
			// Lowercasing matches the provider's lookup. Serials that differ only in case
			// therefore share one entry, and a later save replaces the earlier one.
			currentSettings.CertificatePkcs11Settings[certificateSerial.ToLower()] = settings;
			SaveSettingsToFile(currentSettings);
		}

		private void SaveSettingsToFile(SignaturesSettings settings)
		{
			var serializedSettings = _jsonSerializer.Serialize(settings);
			_logger.Verbose(Logs.SaveSettingsToFile, serializedSettings, _settingsFilePath);
			File.WriteAllText(_settingsFilePath, serializedSettings);
		}

		private string ParseDriverPath(string driverPath)
		{
			_logger.Verbose(Logs.ParsingPkcs11DriverPathInput, driverPath);
			// Mappings are applied one after another in dictionary order, and each replaces every
			// occurrence in the previous result. Example: key %LIB% with value C:\Drivers turns
			// %LIB%\p11.dll into C:\Drivers\p11.dll. A value that contains another key can be
			// replaced again by a mapping applied after it.
			driverPath = _filePathMappings.Aggregate(driverPath,
				(current, vk) =>
				{
					return current.Replace(vk.Key, vk.Value);
				});
			_logger.Verbose(Logs.ParsingPkcs11DriverPathOutput, driverPath);
			return driverPath;
		}
	}
}
