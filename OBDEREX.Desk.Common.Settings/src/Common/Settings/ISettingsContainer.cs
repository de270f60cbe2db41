/*
 * Contract for a keyed store of Setting objects. Typed add, add-or-update and get methods cover
 * string, int, bool, long, DateTime and double. It also offers a lock check and saving to and
 * loading from a JSON file. Every operation reports success as a bool, and the getters return
 * their value through out parameters.
 */
using System.Collections.Concurrent;
using OsSystemApi.Common;

namespace OBDEREX.Desk.Common.Settings;

public interface ISettingsContainer
{
    /// <summary>
    /// A ConcurrentDictionary allows concurrent readers and writers, and the setter lets the whole
    /// store be replaced at once.
    /// </summary>
    ConcurrentDictionary<string, Setting> Settings { get; set; }

    void InitializeSettingsFromSettingsKeysClassOfConstants();

    bool AddSetting(string key, string value);

    bool AddSettingInt(string key, int value);

    bool AddSettingBool(string key, bool value);

    bool AddSettingLong(string key, long value);

    bool AddSettingDateTime(string key, DateTime value);

    bool AddSettingDouble(string key, double value);

    bool AddOrUpdateSetting(string key, string value);

    bool AddOrUpdateSettingInt(string key, int value);

    bool AddOrUpdateSettingBool(string key, bool value);

    bool AddOrUpdateSettingLong(string key, long value);

    bool AddOrUpdateSettingDateTime(string key, DateTime value);

    bool AddOrUpdateSettingDouble(string key, double value);

    bool GetSetting(string key, out Setting setting);

    bool GetSetting(string key, out string value);

    bool GetSettingBool(string key, out bool value);

    bool GetSettingInt(string key, out int value);
    bool IsLocked(string key);

    bool GetSettingLong(string key, out long value);

    bool GetSettingDateTime(string key, out DateTime value);

    bool GetSettingDouble(string key, out double value);

    bool SaveSettingsToJsonFile(string path);

    /// <summary>
    /// The flag and the ISystem argument both have defaults, so a caller may pass only the file
    /// path.
    /// </summary>
    bool LoadSettingsFromJsonFileIfFileExists(
        string filePath,
        bool disableInitializeSettingsFromSettingsKeysClassOfConstants = false,
        ISystem? system = null);
}
