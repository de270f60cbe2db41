/*
 * Keeps one shared, thread-safe map of typed settings, each found by its name. The map is filled
 * from a JSON file, from values in the Windows registry or environment, and from defaults declared
 * as SettingDescription attributes on SettingsKeys. A separate INI file, read by
 * LoadGlobalSettings, names the root folder for settings, and each JSON save writes it back from
 * the main application path setting. The typed getters look in the map first, then in the registry
 * under LocalMachine, then under CurrentUser, then in an environment variable. Writes update the
 * map and, outside tests, the CurrentUser registry key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBDEREX.Desk.Common;
using OBDEREX.Desk.Common.Settings.Attributes;

using System.Text.Json;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;
using OsSystemApi.Common;
using Microsoft.Win32;
using Salaros.Configuration;
using Splat;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.AccessControl;
using static System.Collections.Specialized.BitVector32;
using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Common.Settings
{
    /// <summary>
    /// Every caller shares one instance through Instance. The static members hold the declared key
    /// metadata and the global INI state, which are independent of any instance.
    /// </summary>
    public class SettingsContainer : ISettingsContainer
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode builds the single instance once, in a thread-safe
        /// way, the first time Instance is read.
        /// </summary>
        private static readonly Lazy<SettingsContainer> Lazy = new Lazy<SettingsContainer>(() => new SettingsContainer());
        /// <summary>
        /// The same subkey path is read under both LocalMachine and CurrentUser, but it is written
        /// only under CurrentUser.
        /// </summary>
        private  const string SubKeyPath = @"Software\OBDEREX.Desk\Settings";
        private static readonly SettingsKeys Klucze = new SettingsKeys();
        /// <summary>
        /// Each pair holds a SettingDescription attribute and the key name it is declared on.
        /// Item2, the name, is what the map, the registry and the environment lookups are keyed by.
        /// </summary>
        private static readonly List<Tuple<SettingDescriptionAttribute, string>> Atrybuty = Klucze.GetAttributes<SettingDescriptionAttribute>();
        /// <summary>
        /// Starts null. IsKeyLocked fills it on its first call and reuses it after that.
        /// </summary>
        private static List<Tuple<LockedAttribute, string>> LockedKeys { get;  set; }
        /// <summary>
        /// Stays null until LoadGlobalSettings or GlobalConfigurationSave assigns it.
        /// </summary>
        public static GlobalSettings? GlobalSettings { get; private set; } = null;
        /// <summary>
        /// Set only after an INI file was found and parsed. GlobalConfigurationSave falls back to
        /// it when it is given no path.
        /// </summary>
        public static string GlobalPath = string.Empty;
        /// <summary>
        /// Reads the INI file at path and picks the root folder from [Path] InstallPath.
        /// ProgramData maps to CommonApplicationData, AppDataFolder to LocalApplicationData and
        /// AppDataFolderRoaming to ApplicationData. Any other non-empty value maps to
        /// CommonApplicationData, and a missing key maps to LocalApplicationData. An empty path or
        /// a missing file returns without setting GlobalSettings or calling the callback.
        /// </summary>
        public static void LoadGlobalSettings(string path, Action afterSettingsLoaded)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                if (File.Exists(path))
                {
                    // GlobalConfigurationSave builds its parser with these same settings, so the
                    // file it writes parses the same way here.
                    var parser = new ConfigParser(File.ReadAllText(path), new ConfigParserSettings() { Culture = new CultureInfo("pl-PL"), MultiLineValues = MultiLineValues.QuoteDelimitedValues | MultiLineValues.AllowValuelessKeys });
                    // The null default makes a missing section or key come back as null, which
                    // leaves the LocalApplicationData default in place.
                    var pathFromConfig = parser.GetValue("Path", "InstallPath", null);
                    var rootPath = Environment.SpecialFolder.LocalApplicationData;
                    if (!string.IsNullOrEmpty(pathFromConfig))
                    {
                        rootPath = pathFromConfig switch
                        {
                            "ProgramData" => Environment.SpecialFolder.CommonApplicationData,
                            "AppDataFolder" => Environment.SpecialFolder.LocalApplicationData,
                            "AppDataFolderRoaming" => Environment.SpecialFolder.ApplicationData,
                            _ => Environment.SpecialFolder.CommonApplicationData
                        };
                    }
                    GlobalSettings = new GlobalSettings() { RootPath = Environment.GetFolderPath(rootPath) };
                    GlobalPath = path;
                    // The callback runs only after GlobalSettings and GlobalPath are set. An
                    // exception from the callback lands in the catch below, which replaces
                    // RootPath with LocalApplicationData.
                    afterSettingsLoaded();
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or parsing falls back to the current user's local
                // application data folder. In that case the callback is not invoked.
                GlobalSettings = new GlobalSettings() { RootPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) };
            }
        }
        public static SettingsContainer Instance => Lazy.Value;

        /// <summary>
        /// The dictionary uses its default comparer, so keys here match case-sensitively. The
        /// Locked attribute lookup in IsKeyLocked ignores case.
        /// </summary>
        public ConcurrentDictionary<string, Setting> Settings { get; set; } = new ConcurrentDictionary<string, Setting>();

        private SettingsContainer()
        {
        }
        /// <summary>
        /// Merges the declared keys into the map. A key already in the map is left as it is. A
        /// missing key is built from the registry or environment value, or from the attribute
        /// default when there is none. At the end, every key that has no SettingDescription
        /// attribute is removed.
        /// </summary>
        public void InitializeSettingsFromSettingsKeysClassOfConstants()
        {
            foreach (var key in Atrybuty)
            {
                if (!Settings.ContainsKey(key.Item2))
                {
                    // isPrivate comes back true only when a non-empty value was found in either
                    // registry hive.
                    var valueFromRegistry = GetSettingRegistryEnvironment(SubKeyPath, key.Item2, out var isPrivate);
                    var setting = ConvertFromRegistry(key, valueFromRegistry);
                    // A null here means the attribute's Typ is not one of the six names
                    // ConvertFromRegistry handles. Keys processed before it stay added, and the
                    // removal step at the end of the method does not run.
                    if (setting == null)
                    {
                        throw new SettingTypeNotSupported(key.Item1.Typ);
                    }
                    // Locked is touched only when an outside value exists, so a setting built from
                    // its default keeps its own Locked value.
                    if (valueFromRegistry != null)
                    {
                        setting.Locked = isPrivate;
                        setting.SetValue(valueFromRegistry);
                    }

                    this.Settings.TryAdd(key.Item2, setting);
                }
            }
            // The key list is copied with ToList before anything is removed. For example, a key
            // loaded from the JSON file that is no longer declared on SettingsKeys is dropped
            // here, and so is one added through AddSetting.
            Settings.Select(x => x.Key).Except(Atrybuty.Select(x => x.Item2)).ToList().ForEach(x => this.Settings.TryRemove(x, out _));

        }

        /// <summary>
        /// Chooses the setting class by the attribute's full type name. The value comes from the
        /// outside value if there is one, else the attribute's DefaultValue, else a literal
        /// fallback. For example, Typ "System.Int32" with no outside value and DefaultValue "15"
        /// gives an IntSetting of 15. The numeric, boolean and date parses use the current culture
        /// and throw on text they cannot parse.
        /// </summary>
        private static Setting? ConvertFromRegistry(Tuple<SettingDescriptionAttribute, string> key, string? value)
        {
            return key.Item1.Typ switch
            {
                "System.String" => new StringSetting(key.Item2, value ?? key.Item1?.DefaultValue ?? string.Empty),
                "System.Int32" => new IntSetting(key.Item2, int.Parse(value ?? key.Item1?.DefaultValue ?? "0")),
                "System.Boolean" => new BoolSetting(key.Item2, bool.Parse(value ?? key.Item1?.DefaultValue ?? "false")),
                "System.Int64" => new LongSetting(key.Item2, long.Parse(value ?? key.Item1?.DefaultValue ?? "0")),
                "System.Double" => new DoubleSetting(key.Item2, double.Parse(value ?? key.Item1?.DefaultValue ?? "0")),
                "System.DateTime" => new DateTimeSetting(key.Item2, DateTime.Parse(value ?? key.Item1?.DefaultValue ?? "0")),
                _ => null,
            };
        }

        /// <summary>
        /// Adds a new setting to the settings collection.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting.</param>
        /// <returns>True if the setting is added successfully, false if the setting already exists.</returns>
        /// <exception cref="ArgumentException">Thrown when the key is null or empty.</exception>
        public bool AddSetting(string key, string value)
        {
            // The registry write below happens before the map insert, and its result is ignored.
            // The return value therefore reports only whether TryAdd succeeded.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }
            if (Settings.ContainsKey(key))
            {
                return false;
            }
            var setting = new StringSetting(key, value);
            SetRegistryValue(key, setting);
            return this.Settings.TryAdd(key, setting);
        }
        /// <summary>
        /// Same flow as AddSetting, but it stores an IntSetting. The following Add methods differ
        /// only in the setting class they create.
        /// </summary>
        public bool AddSettingInt(string key, int value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }
            if (Settings.ContainsKey(key))
            {
                return false;
            }
            var setting = new IntSetting(key, value);
            SetRegistryValue(key, setting);
            return this.Settings.TryAdd(key, setting);
        }
        public bool AddSettingBool(string key, bool value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }
            if (Settings.ContainsKey(key))
            {
                return false;
            }
            var setting = new BoolSetting(key, value);
            SetRegistryValue(key, setting);
            return this.Settings.TryAdd(key, setting);
        }
        public bool AddSettingLong(string key, long value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }

            if (Settings.ContainsKey(key))
            {
                return false;
            }
            var setting = new LongSetting(key, value);
            SetRegistryValue(key, setting);
            return this.Settings.TryAdd(key, setting);
        }
        public bool AddSettingDateTime(string key, DateTime value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }

            if (Settings.ContainsKey(key))
            {
                return false;
            }
            var setting = new DateTimeSetting(key, value);
            SetRegistryValue(key, setting);
            return this.Settings.TryAdd(key, setting);
        }
        public bool AddSettingDouble(string key, double value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }
            if (Settings.ContainsKey(key))
            {
                return false;
            }
            var setting = new DoubleSetting(key, value);
            SetRegistryValue(key, setting);
            return this.Settings.TryAdd(key, setting);
        }

        /// <summary>
        /// Adds or updates a setting in the settings collection.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting.</param>
        /// <returns>True if the setting is added or updated successfully, false otherwise.</returns>
        /// <exception cref="ArgumentException">Thrown when the key is null or empty.</exception>
        public bool AddOrUpdateSetting(string key, string value)
        {
            if (this.GetSetting<StringSetting>(key, out var setting))
            {
                setting.Value = value;
                SetRegistryValue(key, setting);
                return true;
            }
            var newSetting = new StringSetting(key, value);
            SetRegistryValue(key, newSetting);
            return this.Settings.TryAdd(key, newSetting);
        }
        /// <summary>
        /// Same update-or-insert flow as AddOrUpdateSetting, with an IntSetting. The methods down
        /// to AddOrUpdateSettingDouble differ only in the setting class.
        /// </summary>
        public bool AddOrUpdateSettingInt(string key, int value)
        {
            if (this.GetSetting(key, out IntSetting setting))
            {
                setting.Value = value;
                SetRegistryValue(key, setting);
                return true;
            }
            var newSetting = new IntSetting(key, value);
            SetRegistryValue(key, newSetting);
            return this.Settings.TryAdd(key, newSetting);
        }
        public bool AddOrUpdateSettingBool(string key, bool value)
        {
            if (this.GetSetting(key, out BoolSetting setting))
            {
                setting.Value = value;
                SetRegistryValue(key, setting);
                return true;
            }
            var newSetting = new BoolSetting(key, value);
            SetRegistryValue(key, newSetting);
            return this.Settings.TryAdd(key, newSetting);
        }
        public bool AddOrUpdateSettingLong(string key, long value)
        {
            if (this.GetSetting(key, out LongSetting setting))
            {
                setting.Value = value;
                SetRegistryValue(key, setting);
                return true;
            }
            var newSetting = new LongSetting(key, value);
            SetRegistryValue(key, newSetting);
            return this.Settings.TryAdd(key, newSetting);
        }
        public bool AddOrUpdateSettingDateTime(string key, DateTime value)
        {
            if (this.GetSetting(key, out DateTimeSetting setting))
            {
                setting.Value = value;
                SetRegistryValue(key, setting);
                return true;
            }
            var newSetting = new DateTimeSetting(key, value);
            SetRegistryValue(key, newSetting);
            return this.Settings.TryAdd(key, newSetting);
        }
        public bool AddOrUpdateSettingDouble(string key, double value)
        {
            if (this.GetSetting(key, out DoubleSetting setting))
            {
                setting.Value = value;
                SetRegistryValue(key, setting);
                return true;
            }
            var newSetting = new DoubleSetting(key, value);
            SetRegistryValue(key, newSetting);
            return this.Settings.TryAdd(key, newSetting);
        }

        /// <summary>
        /// Gets the setting value associated with the specified key.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="setting">The output parameter that will contain the setting value.</param>
        /// <returns>True if the setting exists; otherwise, false.</returns>
        /// <exception cref="ArgumentException">Thrown when the specified key is empty or null.</exception>
        public bool GetSetting(string key, out Setting setting)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }

            return this.Settings.TryGetValue(key, out setting);
        }

        /// <summary>
        /// Returns the DefaultValue of the Locked attribute on the key, matched without regard to
        /// case, or null when the key has none. A non-empty result acts as a forced value:
        /// GetSetting writes it into the setting, and IsLocked reports true.
        /// </summary>
        private static string? IsKeyLocked(string key)
        {
            if (LockedKeys == null)
            {
                LockedKeys = new SettingsKeys().GetAttributes<LockedAttribute>();
            }
            if (LockedKeys == null || LockedKeys.Count == 0)
            {
                return null;
            };
            return LockedKeys.FirstOrDefault(x => x.Item2.Equals(key, StringComparison.InvariantCultureIgnoreCase))?.Item1?.DefaultValue;
        }
        /// <summary>
        /// Tries the map first, then the registry and environment, and otherwise returns false. On
        /// a map hit of the right type, a forced value from a Locked attribute overwrites the
        /// stored value before it is returned. A setting loaded from the registry on the second
        /// path does not get that override.
        /// </summary>
        private bool GetSetting<TType>(string key, out TType setting) where TType : Setting
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }
            var sprawdzMnieZBlokady = IsKeyLocked(key);
            //collection
            if (this.Settings.TryGetValue(key, out Setting? value))
            {
                // An entry that exists under another setting type does not return here. Control
                // falls through to the registry lookup.
                if (value is TType set)
                {
                    setting = set;
                    if (!string.IsNullOrEmpty(sprawdzMnieZBlokady))
                    {
                        setting.SetValue(sprawdzMnieZBlokady);
                    }
                    return true;
                }
            }
            var valueFromRegistry = GetSettingRegistryEnvironment(SubKeyPath, key, out var isPrivate);
            if (!string.IsNullOrEmpty(valueFromRegistry))
            {
                // When the key has no SettingDescription attribute, keyDescription is null and
                // nothing is converted, so only declared keys can be read in from the registry or
                // the environment here.
                var keyDescription = Atrybuty.FirstOrDefault(x => x.Item2 == key);
                var settingFromStore = keyDescription == null ? null : ConvertFromRegistry(keyDescription, valueFromRegistry);
                if (settingFromStore != null)
                {
                    settingFromStore.Locked = isPrivate;
                    // This replaces the map entry even when the converted type does not match
                    // TType. In that case the method still returns false, but the map now holds
                    // the converted setting.
                    Settings[key] = settingFromStore;
                    if (settingFromStore is TType settingFromRegistry)
                    {
                        settingFromRegistry.SetValue(valueFromRegistry);
                        setting = settingFromRegistry;
                        return true;
                    }
                }

            }
            // setting is null on this path. Callers read it only when the method returns true.
            setting = default;
            return false;
        }


        /// <summary>
        /// The assignment relies on the conversion from StringSetting to string that the
        /// StringSetting class provides.
        /// </summary>
        public bool GetSetting(string key, out string? value)
        {
            if (this.GetSetting<StringSetting>(key, out var setting))
            {
                value = setting;
                return true;
            }
            value = null;
            return false;
        }
        /// <summary>
        /// On a miss, value is false. The Int, Long and Double getters give 0 and the DateTime
        /// getter gives DateTime.MinValue, so callers must check the return value to tell a miss
        /// from a stored default.
        /// </summary>
        public bool GetSettingBool(string key, out bool value)
        {
            if (this.GetSetting(key, out BoolSetting setting))
            {
                value = setting;
                return true;
            }
            value = false;
            return false;
        }
        public bool GetSettingInt(string key, out int value)
        {
            if (this.GetSetting(key, out IntSetting setting))
            {
                value = setting;
                return true;
            }
            value = 0;
            return false;
        }
        /// <summary>
        /// Looks only at the map, so a key that is not loaded returns false even if it has a Locked
        /// attribute. A non-empty Locked attribute value returns true and also sets the setting's
        /// Locked flag.
        /// </summary>
        public bool IsLocked(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }
            if (this.Settings.TryGetValue(key, out Setting? setting))
            {
                if (setting != null)
                {
                    if (!string.IsNullOrEmpty(IsKeyLocked(key)))
                    {
                        setting.Locked = true;
                        return true;
                    }
                    return setting.Locked;
                }

            }
            return false;
        }
        public bool GetSettingLong(string key, out long value)
        {
            if (this.GetSetting(key, out LongSetting setting))
            {
                value = setting;
                return true;
            }
            value = 0;
            return false;
        }
        public bool GetSettingDateTime(string key, out DateTime value)
        {
            if (this.GetSetting(key, out DateTimeSetting setting))
            {
                value = setting;
                return true;
            }
            value = DateTime.MinValue;
            return false;
        }
        public bool GetSettingDouble(string key, out double value)
        {
            if (this.GetSetting(key, out DoubleSetting setting))
            {
                value = setting;
                return true;
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// Saves the settings to a JSON file.
        /// </summary>
        /// <param name="path">The path of the JSON file to save the settings to.</param>
        /// <returns>True if the settings are successfully saved to the file; otherwise, false.</returns>
        /// <exception cref="ArgumentException">Thrown if the specified path is null or empty.</exception>
        public bool SaveSettingsToJsonFile(string path)
        {
            // Under test the path is replaced before the empty check, so an empty path is accepted
            // in tests.
            if (TestEnvironment.IsUnderTest)
            {
                path = Path.Combine(Directory.GetCurrentDirectory(), "settings.json");
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(path));
            }

            // The JSON file holds the setting objects as a list, not the dictionary.
            // LoadSettingsFromJson reads that same list shape back.
            FileHelper.SerializeToStreamFile(path, this.Settings.Select(x => x.Value).ToList());

            // When the file still does not exist after the FileHelper write, the same list is
            // written again as indented Newtonsoft JSON.
            if (!File.Exists(path))
            {
                File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(this.Settings.Select(x => x.Value).ToList(), Newtonsoft.Json.Formatting.Indented));
            };
            GlobalConfigurationSave();
            // Every setting is mirrored to the CurrentUser registry key. Under test each write
            // returns false at once, and an empty ValueString is skipped.
            foreach (var item in this.Settings)
            {
                SetRegistryValue(item.Key, item.Value);
            }

            // Returns true whenever no exception escapes; a failure shows up only as an exception.
            return true;
        }

        /// <summary>
        /// Writes the setting's ValueString as a string value named keyName and returns whether the
        /// write happened. An empty ValueString is not written, so clearing a setting to an empty
        /// string leaves any earlier registry value in place. When no base key is given, it writes
        /// under CurrentUser.
        /// </summary>
        private static bool SetRegistryValue<TType>(string keyName, TType keyValue, string subKeyPath = SubKeyPath, [AllowNull] RegistryKey? baseKey = null) where TType : Setting
        {
            if (TestEnvironment.IsUnderTest)
            {
                return false;
            }

            if (string.IsNullOrEmpty(keyName) || string.IsNullOrEmpty(keyValue.ValueString) || string.IsNullOrEmpty(subKeyPath))
            {
                return false;
            }
            if (baseKey == null)
            {
                baseKey = Registry.CurrentUser;
            }

            try
            {
                // The key is opened writable, and the subkey is created when it does not exist
                // yet.
                using (var key = baseKey.OpenSubKey(subKeyPath, true))
                {
                    // Create a subkey if it does not exist
                    var subkey = key ?? baseKey.CreateSubKey(subKeyPath, true);

                    // Set the registry value
                    subkey.SetValue(keyName, keyValue.ValueString, RegistryValueKind.String);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A registry failure is logged to the console and reported as false, not thrown.
                Console.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the value converted with ToString, so a numeric registry value comes back as its
        /// decimal text. A missing subkey, a missing value or a read error gives null, and so does
        /// headless mode or a test run.
        /// </summary>
        private static string? GetRegistryValue(RegistryKey baseKey, string subKeyPath, string settingName)
        {
            if (HeadlessPlatform.IsInHeadlessMode)
            {
                return null;
            }
            if (TestEnvironment.IsUnderTest)
            {
                return null;
            }
            try
            {
                using (RegistryKey? key = baseKey.OpenSubKey(subKeyPath))
                {
                    if (key != null)
                    {
                        Object? registryValue = key.GetValue(settingName);
                        if (registryValue != null)
                        {
                            return registryValue.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while reading the registry: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// An explicit path takes precedence over GlobalPath.
        /// </summary>
        private static void GlobalConfigurationSave(string path = "")
        {
            // With no path given and GlobalPath empty, nothing is written.
            if (string.IsNullOrEmpty(path))
            {
                if (!string.IsNullOrEmpty(GlobalPath))
                {
                    path = GlobalPath;
                }
            }
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            // The global file is rewritten only when the main application path setting is
            // non-empty; the file is marked hidden after every write. It is written back as the INI
            // that LoadGlobalSettings reads: [Path] InstallPath names the root folder; any other
            // path is written as it is, which the loader reads as CommonApplicationData; every
            // other key of the file stays.
            if (Instance.GetSetting(SettingsKeys.GlownaSciezkaAplikacji, out string? setting) && !string.IsNullOrEmpty(setting))
            {
                if (GlobalSettings != null)
                {
                    // GlobalSettings is updated in memory whether or not the file write below
                    // succeeds.
                    GlobalSettings.RootPath = Path.Combine(setting);
                }
                else
                {
                    GlobalSettings = new GlobalSettings { RootPath = Path.Combine(setting) };
                }
                var parser = new ConfigParser(File.Exists(path) ? File.ReadAllText(path) : string.Empty, new ConfigParserSettings() { Culture = new CultureInfo("pl-PL"), MultiLineValues = MultiLineValues.QuoteDelimitedValues | MultiLineValues.AllowValuelessKeys });
                // When the path setting equals one of the three known folders, its token is
                // written in its place. For example, the roaming application data folder is
                // written as AppDataFolderRoaming. When nothing matches, FirstOrDefault returns a
                // default tuple whose Item1 is null, and the raw path is written.
                parser.SetValue("Path", "InstallPath", new[] { ("ProgramData", Environment.SpecialFolder.CommonApplicationData), ("AppDataFolder", Environment.SpecialFolder.LocalApplicationData), ("AppDataFolderRoaming", Environment.SpecialFolder.ApplicationData) }.FirstOrDefault(x => Environment.GetFolderPath(x.Item2) == setting).Item1 ?? setting);
                // A hidden file cannot be overwritten on Windows, so the mark from the last save is
                // taken off before writing.
                if (File.Exists(path))
                {
                    File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.Hidden);
                }
                File.WriteAllText(path, parser.ToString());
                //lets hide the global configuration file, which contains root path for settings
                File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.Hidden);
            }


        }
        /// <summary>
        /// Loads the settings from a JSON file if the file exists.
        /// </summary>
        /// <param name="filePath">The path of the JSON file.</param>
        /// <param name="system">
        /// A static instance of the system class to run different commands in the operating system.
        /// When creating the object, it is created once from the container.
        /// Then, later in the day, when the user opens the printer settings, GetPrinters is performed several times.
        /// </param>
        /// <returns>True if the settings are loaded successfully, false otherwise.</returns>
        /// <exception cref="ArgumentException">Thrown if the file path is null or empty.</exception>
        public bool LoadSettingsFromJsonFileIfFileExists(string filePath, bool disableInitializeSettingsFromSettingsKeysClassOfConstants = false, ISystem? system = null)
        {
            if (TestEnvironment.IsUnderTest)
            {
                filePath = Path.Combine(Directory.GetCurrentDirectory(), "settings.json");
            }
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(filePath));
            }
            if (!File.Exists(filePath))
            {
                if (!disableInitializeSettingsFromSettingsKeysClassOfConstants)
                {
                    InitializeSettingsFromSettingsKeysClassOfConstants();

                }
                return false;
            }

            try
            {
                // This clears the map and rebuilds it from the file. Unless that step is disabled,
                // it then merges in the declared keys and drops the undeclared ones.
                return LoadSettingsFromJson(filePath, disableInitializeSettingsFromSettingsKeysClassOfConstants, system);
            }
            catch (Exception ex)
            {
                // A file that cannot be read is removed, so a corrupt settings file is dropped
                // rather than failing on every start.
                if (File.Exists(filePath) && !IsSettingsFileReadable(filePath))
                {
                    // A file that parses and builds cleanly is kept. For example, when the failure
                    // came from a missing printer service, the file stays, and the retry fails the
                    // same way.
                    File.Delete(filePath);
                }
                Console.WriteLine(ex);
                // The retry may run after the file was deleted, so
                // FileHelper.DeserializeFromStreamFile must cope with a missing file; any
                // exception it throws here is not caught and reaches the caller.
                return LoadSettingsFromJson(filePath, disableInitializeSettingsFromSettingsKeysClassOfConstants, system);
            }
        }
        
        /// <summary>
        /// Returns true only when every entry deserializes and builds without an exception.
        /// </summary>
        private static bool IsSettingsFileReadable(string filePath)
        {
            try
            {
                // Each entry is built as the load builds it; the printer list and the registry,
                // which are outside the file, are left out.
                foreach (var setting in FileHelper.DeserializeFromStreamFile<List<Setting>>(filePath) ?? new List<Setting>())
                {
                    BuildSetting(setting);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Setting.Type must be a type name that Type.GetType can resolve to a Setting class with a
        /// public parameterless constructor. The value, the key and the default are then copied
        /// from the deserialized entry in that order.
        /// </summary>
        private static Setting BuildSetting(Setting setting)
        {
            var settingObject = Activator.CreateInstance(Type.GetType(setting.Type)) as Setting;
            settingObject.SetValue(setting.ValueString);
            settingObject.SetKey(setting.Key);
            settingObject.SetDefaultValue(setting.DefaultValueString);
            return settingObject;
        }

        /// <summary>
        /// Looks first under LocalMachine, then under CurrentUser, then in an environment variable
        /// of the same name. For example, an empty LocalMachine value and "5" under CurrentUser
        /// give "5" with isPrivate true. When neither hive has a value, the environment value is
        /// returned with isPrivate false.
        /// </summary>
        private static string? GetSettingRegistryEnvironment(string subKeyPath, string settingName, out bool isPrivate)
        {
            var settingValue = GetRegistryValue(Registry.LocalMachine, subKeyPath, settingName);
            if (settingValue == null || string.IsNullOrEmpty(settingValue))
            {
                settingValue = GetRegistryValue(Registry.CurrentUser, subKeyPath, settingName);
                isPrivate = !string.IsNullOrEmpty(settingValue);
            }
            else
            {
                isPrivate = true;
            }
            // Only null triggers the environment lookup. An empty string under CurrentUser is
            // returned as it is.
            if (settingValue == null)
            {
                try
                {
                    settingValue = Environment.GetEnvironmentVariable(settingName);
                }
                catch (ArgumentNullException ex)
                {
                    Console.WriteLine(ex);
                }
                catch (System.Security.SecurityException ex2)
                {
                    Console.WriteLine(ex2);
                }
            }
            return settingValue;
        }
        /// <summary>
        /// A null result from deserialization is treated as an empty list. The map is therefore
        /// cleared, and it then holds only the declared keys, unless that step is disabled.
        /// </summary>
        private bool LoadSettingsFromJson(string filePath, bool disableInitializeSettingsFromSettingsKeysClassOfConstants = false, ISystem? system = null)
        {
            var settings = FileHelper.DeserializeFromStreamFile<List<Setting>>(filePath);
            if (settings == null)
            {
                settings = new List<Setting>();
            }
            this.Settings.Clear();
            foreach (var setting in settings)
            {
                // An empty value for this key is filled with a suggested printer. The first choice
                // is a printer whose lowercased name contains one of the listed substrings.
                // Failing that it takes the first printer, and failing that the stored default.
                if (setting.Key == "Domyslna.Drukarka" && string.IsNullOrEmpty(setting.ValueString))
                {
                    if (system == null)
                    {
                        // When no ISystem is passed in, it is taken from the Splat service
                        // locator.
                        system = Locator.Current.GetService<ISystem>();
                    }
                    if (system == null)
                    {
                        throw new ArgumentNullException(nameof(system));
                    }

                    var value = setting.DefaultValueString;
                    // Any exception while listing printers is swallowed, and the value stays the
                    // stored default string.
                    try
                    {
                        var suggestion =
                                 system?.GetPrinters()?
                                    .Where(x => x.ToLower().Contains("zpl") ||
                                                x.ToLower().Contains("epl") ||
                                                x.ToLower().Contains("bemark") ||
                                                x.ToLower().Contains("seiko") ||
                                                x.ToLower().Contains("etykiet") ||
                                                x.ToLower().Contains("casio") ||
                                                x.ToLower().Contains("dymo") ||
                                                x.ToLower().Contains("godex") ||
                                                x.ToLower().Contains("zebra")).FirstOrDefault() ??
                                system?.GetPrinters()?.FirstOrDefault()
                                ?? setting.DefaultValueString;

                        value = suggestion;
                    }
                    catch (Exception ex)
                    { }

                    setting.ValueString = value;
                }
                var settingObject = BuildSetting(setting);
                // When the file repeats a key, TryAdd keeps the first entry and ignores the later
                // ones.
                this.Settings.TryAdd(setting.Key, settingObject);
            }
            if (!disableInitializeSettingsFromSettingsKeysClassOfConstants)
            {
                InitializeSettingsFromSettingsKeysClassOfConstants();
            }

            return true;


        }
    }
    /// <summary>
    /// Thrown by InitializeSettingsFromSettingsKeysClassOfConstants. The message is the declared
    /// type name that ConvertFromRegistry could not handle.
    /// </summary>
    public class SettingTypeNotSupported : Exception
    {
        public SettingTypeNotSupported(string? typeName) : base(typeName)
        {
        }
    }
}
