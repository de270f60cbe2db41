/*
 * Holds the fixed template names for each document type as const strings. Because they are const,
 * C# copies their values into any assembly that uses them when it compiles, so changing one means
 * rebuilding those assemblies.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Consts;

/// <summary>
/// Stałe nazwy szablonów dla typów dokumentu. 
/// </summary>
public class TemplateTypeNames
{
    public const string EtykietaZPO = "Etykieta ZPO";
    public const string EtykietaRPW = "Etykieta RPW";
    public const string EtykietaWEW = "Etykieta - Pismo Wewnętrzne";
    /// <summary>
    /// The five Sklad constants all start with "Skład chronologiczny - " and differ only in the
    /// text after it.
    /// </summary>
    public const string EtykietaSklad_KodKreskowy = "Skład chronologiczny - kod kreskowy";
    public const string EtykietaSklad_DokumentWSkladzie = "Skład chronologiczny - dokument w składzie";
    public const string EtykietaSklad_Karton = "Skład chronologiczny - karton";
    public const string EtykietaSklad_RPW = "Skład chronologiczny - RPW";
    public const string EtykietaSklad_Wewnetrzny = "Skład chronologiczny - wewnętrzny";
    public const string EtykietaRKW = "Etykieta RKW";
    public const string KopertaRKW = "Koperta RKW";
    public const string ZwrotkaRKW = "Zwrotka RKW";
    public const string ZwrotkaRKW_Blank = "Zwrotka RKW Blank";
    public const string WkladkaRKW = "Wkładka RKW";
    public const string EtykietaR = "Etykieta R";
}
