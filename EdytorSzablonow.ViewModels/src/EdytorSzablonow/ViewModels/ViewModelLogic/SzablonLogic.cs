/*
 * Resolves the template directory when constructed and saves a template as a JSON file plus a
 * raw-code text file.
 */
using System.IO;
using Newtonsoft.Json;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;

namespace EdytorSzablonow.ViewModels.ViewModelLogic;

public class SzablonLogic
{
    /// <summary>
    /// Sciezka do katalogu z szablonami lub folderu w ktorym znajduje sie katalog z szablonami
    /// </summary>
    /// <returns>Sciezka do katalogu z szablonami</returns>
    private string SciezkaDoKataloguZSzablonami { set; get; }

    public SzablonLogic()
    {
        // The stored setting is used only when it names an existing directory. Otherwise the
        // PathsProvider directory is used and stored, and if storing fails the empty path makes
        // the check below throw.
        if (!SettingsContainer.Instance.GetSetting(SettingsKeys.Szablon_PATH_LOCAL,
                out string path) || !Directory.Exists(path))
        {
            path = PathsProvider.Instance.PathToSzablony();
            if (!SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.Szablon_PATH_LOCAL,
                    path))
            {
                path = string.Empty;
            }
        }

        SciezkaDoKataloguZSzablonami = path;
        if (!Directory.Exists(SciezkaDoKataloguZSzablonami))
        {
            throw new Exception("Brak katalogu z szablonami");
        }
    }

    public bool ZapiszSzablon(SzablonZDysku szablon)
    {
        // Nothing is written when RawCode is null or empty; a null szablon throws here.
        if (string.IsNullOrEmpty(szablon.RawCode)) return false;

        // Newtonsoft.Json honors DataContract attributes, so only DataMember properties are
        // written and Zapisany and ValidationContext are left out.
        var jsonData = JsonConvert.SerializeObject(szablon);

        // Existing files are overwritten: the JSON goes to Sciezka and the trimmed raw code to
        // SciezkaRawSzablon, and WriteAllText throws if either path is null or empty.
        File.WriteAllText(szablon.Sciezka, jsonData);
        File.WriteAllText(szablon.SciezkaRawSzablon, szablon.RawCode.Trim());
        return true;
    }
}
