/*
 * Maps a template setting key to a short code and lists template files whose names carry that code
 * between '@' signs, searching every subfolder of the local templates folder. The folder comes
 * from the Szablon_PATH_LOCAL setting. When that setting is missing or names a directory that does
 * not exist, the path from PathsProvider is written back into the settings and used instead. An
 * unknown key, a missing folder or no matching files gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Common.Providers;

namespace OBDEREX.Desk.ViewModels.Providers;

public static class TemplateNamesLoadHelper
{
    private static Dictionary<string, string> TemplateKeyRelations = new Dictionary<string, string>() {
        { SettingsKeys.Domyslny_Szablon_KK, "Sklad_KK" },
        { SettingsKeys.Domyslny_Szablon_Rpw, "RPW" },
        { SettingsKeys.Domyslny_Szablon_RKW_Etykieta, "RKW_E" },
        { SettingsKeys.Domyslny_Szablon_RKW_Koperta, "RKW_K" },
        { SettingsKeys.Domyslny_Szablon_RKW_Wkladka, "RKW_W" },
        { SettingsKeys.Domyslny_Szablon_RKW_Zwrotka, "RKW_Z" },
        { SettingsKeys.Domyslny_Szablon_RKW_ZwrotkaBlank, "RKW_ZB" },
        { SettingsKeys.Domyslny_Szablon_SCK, "E_SCK" },
        { SettingsKeys.Domyslny_Szablon_WEW, "WEW" },
        { SettingsKeys.Domyslny_Szablon_R, "NNR" },
    };

    public static List<string> FindTemplatesBySettingKey(string key)
    {
        if (TemplateKeyRelations.TryGetValue(key, out var result))
        {
            var sciezka = LoadTemplatePath();
            // If RestoreSetting could not store the fallback it returns an empty string, which
            // fails this check, so the caller gets an empty list.
            if (Directory.Exists(sciezka))
            {
                return GetListTemplateNames(result, sciezka);
            }
        }
        return new List<string>();
    }

    private static string LoadTemplatePath()
    {
        // The value read here is kept only when the read succeeds and the directory exists;
        // otherwise it is replaced.
        if (!SettingsContainer.Instance.GetSetting(SettingsKeys.Szablon_PATH_LOCAL, out string szablonPath) || !Directory.Exists(szablonPath))
        {
            // The fallback is stored even if its directory does not exist; the Directory.Exists
            // check in the caller then yields an empty list.
            szablonPath = RestoreSetting(SettingsKeys.Szablon_PATH_LOCAL, PathsProvider.Instance.PathToSzablony());
        }
        return szablonPath;
    }

    /// <summary>
    /// Metoda służy do pobrania listy szablonów wymuszonych klasą klucznia
    /// </summary>
    /// <param name="kluczSzablonu">
    /// Klucz szablonu wymuszony przez klasę kluczsystemuagent
    /// </param>
    /// <param name="katalogSzablonow">
    /// Katalog szablonów lokalnych
    /// </param>
    /// <returns>
    /// Lista dostępnych szabolnów
    /// </returns>
    /// <exception cref="ArgumentException"></exception>
    private static List<string> GetListTemplateNames(string kluczSzablonu, string katalogSzablonow)
    {
        if (string.IsNullOrEmpty(kluczSzablonu))
        {
            throw new ArgumentException("Value cannot be null or empty.", nameof(kluczSzablonu));
        }

        if (string.IsNullOrEmpty(katalogSzablonow) || !Directory.Exists(katalogSzablonow))
        {
            return new List<string>();
        }

        var wszystkieSzablony = Directory
            .GetFiles(Path.Combine(katalogSzablonow), $"*@{kluczSzablonu}@*.txt", new EnumerationOptions
            {
                MatchCasing = MatchCasing.CaseInsensitive,
                RecurseSubdirectories = true,
            })
            ?.Select(x => new FileInfo(x).Name)
            ?.Where(x => x.Split("@").Count().Equals(3))
            ?.ToList()
            ?? new List<string>();

        if (!wszystkieSzablony.Any())
        {
            return new List<string>();
        }

        return wszystkieSzablony;
    }

    /// <summary>
    /// Stores the value in SettingsContainer.Instance and returns it, or returns an empty string
    /// when the container reports that it did not store it.
    /// </summary>
    private static string RestoreSetting(string settingKey, string settingValue)
    {
        if (!SettingsContainer.Instance.AddOrUpdateSetting(settingKey, settingValue))
        {
            return string.Empty;
        }

        return settingValue;
    }
}
