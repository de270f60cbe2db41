/*
 * Short codes naming template kinds. The template-choice settings in SettingsKeys pass the same
 * codes as literals, so renaming a constant here does not change those settings' defaults.
 */
namespace OBDEREX.Desk.Common.Settings;

public static class TemplateTypeKeys
{
    /// <summary>
    /// E_ZPO, E_SCD, Sklad_RPW and E_SCW have no template-choice setting in SettingsKeys.
    /// </summary>
    public const string EtykietaZPO = "E_ZPO";
    public const string EtykietaRPW = "RPW";
    public const string EtykietaRKW = "RKW_E";
    public const string EtykietaWEW = "WEW";
    public const string KopertaRKW = "RKW_K";
    public const string ZwrotkaRKW = "RKW_Z";
    public const string WkladkaRKW = "RKW_W";
    public const string ZwrotkaRKW_Blank = "RKW_ZB";
    public const string EtykietaSklad_KodKreskowy = "Sklad_KK";
    public const string EtykietaSklad_DokumentWSkladzie = "E_SCD";
    public const string EtykietaSklad_Karton = "E_SCK";
    public const string EtykietaSklad_RPW = "Sklad_RPW";
    public const string EtykietaSklad_Wewnetrzny = "E_SCW";
    public const string EtykietaR = "NNR";
}
