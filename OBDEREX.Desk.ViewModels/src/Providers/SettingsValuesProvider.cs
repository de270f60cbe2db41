/*
 * Supplies the list of values a setting can offer. Template keys get file names from
 * TemplateNamesLoadHelper. The string-typed default printer key gets printer names from the
 * ISystem service. Any other key, or a failure, gives an empty list. The settings window view
 * model calls it through Instance when a multiselect string setting declares no values of its own.
 */
using QUADARIO.Module.Common.Contracts.Providers;
using QUADARIO.Module.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using OBDEREX.Desk.IO;
using OBDEREX.Desk.Common.Settings;
using OsSystemApi.Common;
using Splat;

namespace OBDEREX.Desk.ViewModels.Providers;

public class SettingsValuesProvider : LazyBase<SettingsValuesProvider>
{
    /// <summary>
    /// Membership here sends a key to TemplateNamesLoadHelper; these keys match the keys of its
    /// TemplateKeyRelations map, and a key listed here without an entry there would get an empty
    /// list.
    /// </summary>
    private static string[] TemplateListKeys = new string[] {
        SettingsKeys.Domyslny_Szablon_Rpw,
        SettingsKeys.Domyslny_Szablon_KK,
        SettingsKeys.Domyslny_Szablon_SCK,
        SettingsKeys.Domyslny_Szablon_RKW_Etykieta,
        SettingsKeys.Domyslny_Szablon_RKW_Koperta,
        SettingsKeys.Domyslny_Szablon_RKW_Wkladka,
        SettingsKeys.Domyslny_Szablon_RKW_Zwrotka,
        SettingsKeys.Domyslny_Szablon_RKW_ZwrotkaBlank,
        SettingsKeys.Domyslny_Szablon_WEW,
        SettingsKeys.Domyslny_Szablon_R,
    };

    /// <summary>
    /// Static, so a value set through any instance is seen by all; while unset, the getter asks the
    /// Splat locator on every read without caching, and throws SystemException if nothing is
    /// registered.
    /// </summary>
    private static ISystem? _system;
    public ISystem System
    {
        get => _system ?? Locator.Current.GetService<ISystem>() ?? throw new SystemException("System not found");
        set => _system = value;
    }

    public List<string> GetSettings(string key, string type)
    {
        // Template keys are checked first, so for them the type argument is ignored.
        if (TemplateListKeys.Contains(key))
        {
            return TemplateNamesLoadHelper.FindTemplatesBySettingKey(key);
        }
        else if (type == "System.String")
        {
            if (key == "Domyslna.Drukarka")
            {
                var drukarki = new List<string>();
                try
                {
                    // The getter's SystemException when no ISystem is registered is caught below
                    // as well, so a missing service also ends in a logged error and an empty list;
                    // a null printer list also becomes an empty list.
                    drukarki = System?.GetPrinters() ?? new List<string>();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error while getting printers");
                    return new List<string>();
                }

                return drukarki;
            }
        }

        return new List<string>();
    }
}
