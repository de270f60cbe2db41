/*
 * Defines a fixed catalog of seven label template types. Each type has a display name, a short
 * key, a default height and width, and the list of placeholder fields it offers. Each field is
 * wrapped in a new ContentReplacementModel together with a true or false flag. The field
 * definitions are private static fields that several types share. GetRequiredTemplateReplacements
 * finds a type by its display name and returns the ReplacementValue of each of its fields whose
 * Required flag is set. Static initializers run in textual order, so the definitions must stay
 * above TemplateTypes; otherwise they would still be null when the list is built.
 */
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.ContentReplacement;

public static class TemplateContentReplacements
{
    /// <summary>
    /// Matches templateType against Name, not Key, using ordinal, case-sensitive equality. For
    /// example, "Etykieta RPW" finds the last entry, while "E_RPW" finds nothing. If two types
    /// share a name, the first one in TemplateTypes wins.
    /// </summary>
    public static List<string> GetRequiredTemplateReplacements(string templateType)
    {
        // FirstOrDefault yields null for an unknown name, so reading ContentReplacementModels then
        // throws NullReferenceException. The TemplateTypeModel getter turns a null list into an
        // empty one, so a type without fields gives an empty result. Where keeps list order and
        // does not drop duplicates.
        return TemplateTypes
            .FirstOrDefault(x => x.Name == templateType)
                .ContentReplacementModels
                .Where(x => x.Required)
                    .Select(x => x.ReplacementValue)
                    .ToList();
    }

    #region ContentReplacementObjects
    #region Common
    /// <summary>
    /// Each definition takes a display label and a second string. The second strings mix initial
    /// case, for example "NumerRPW" and "rodzajKorespondencji", so keep them exactly as written.
    /// E_ZPO, E_SCD, E_RKW and E_RPW all use this one, each passed with true.
    /// </summary>
    private static ContentReplacementModel _kodKreskowy = new ContentReplacementModel("Kod kreskowy", "KodKreskowy");
    /// <summary>
    /// This field and the next two are used only by E_RPW, each passed with true.
    /// </summary>
    private static ContentReplacementModel _numerRPW = new ContentReplacementModel("Numer RPW", "NumerRPW");
    private static ContentReplacementModel _dataWplywu = new ContentReplacementModel("Data wpływu", "DataWplywu");
    private static ContentReplacementModel _nazwaInstytucji = new ContentReplacementModel("Nazwa instytucji", "NazwaInstytucji");
    /// <summary>
    /// Used only by E_RPW, passed with false; it is the only false entry in that type.
    /// </summary>
    private static ContentReplacementModel _dataRejestracji = new ContentReplacementModel("Data rejestracji", "DataRejestracji");
    /// <summary>
    /// Used only by E_ZPO, passed with false.
    /// </summary>
    private static ContentReplacementModel _rodzajKorespondencji = new ContentReplacementModel("Rodzaj korespondencji", "rodzajKorespondencji");
    /// <summary>
    /// This field and the address below are used by E_ZPO and E_RKW, passed with true in both.
    /// </summary>
    private static ContentReplacementModel _odbiorca_Nazwa = new ContentReplacementModel("Nazwa odbiorcy", "nazwaOdbiorcy");
    private static ContentReplacementModel _odbiorca_Adres = new ContentReplacementModel("Adres odbiorcy", "adresOdbiorcy");

    /// <summary>
    /// Used only by E_RKW, passed with true.
    /// </summary>
    private static ContentReplacementModel _numerRKW = new ContentReplacementModel("Numer RKW", "NumerRKW");
    /// <summary>
    /// This field and the next are used only by E_RKW, both passed with false.
    /// </summary>
    private static ContentReplacementModel _rodzajPrzesylki = new ContentReplacementModel("Rodzaj przesylki", "RodzajPrzesylki");
    /// <summary>
    /// Its label and second string both name a contract number.
    /// </summary>
    private static ContentReplacementModel _rodzajUmowyZPoczta = new ContentReplacementModel("Numer umowy z Pocztą Polską", "NumerUmowyPocztaPolska");
    /// <summary>
    /// Passed with true by E_ZPO but with false by E_RKW.
    /// </summary>
    private static ContentReplacementModel _dodatkoweInformacje = new ContentReplacementModel("Dodatkowe informacje", "dodatkoweInformacje");
    /// <summary>
    /// Passed with true by both E_ZPO and E_RKW.
    /// </summary>
    private static ContentReplacementModel _znakSprawy = new ContentReplacementModel("Znak sprawy", "znakSprawy");
    /// <summary>
    /// Used only by E_RKW, passed with false.
    /// </summary>
    private static ContentReplacementModel _logoInstytucji = new ContentReplacementModel("Logo instytucji", "logoInstytucji");
    /// <summary>
    /// Passed with true by E_ZPO and E_RKW.
    /// </summary>
    private static ContentReplacementModel _priorytet = new ContentReplacementModel("Priorytet", "Priorytet");
    /// <summary>
    /// Used only by E_RKW, passed with true.
    /// </summary>
    private static ContentReplacementModel _polecony = new ContentReplacementModel("Polecony", "Polecony");
    #endregion

    #region Skład
    /// <summary>
    /// Despite the region, this field and the next three serve only E_ZPO and E_RKW. Both R fields
    /// are passed with true in E_ZPO and with false in E_RKW.
    /// </summary>
    private static ContentReplacementModel _numerR = new ContentReplacementModel("Numer R", "NumerR");
    private static ContentReplacementModel _kodKreskowyR = new ContentReplacementModel("Kod kreskowy R", "KodKreskowyR");
    /// <summary>
    /// Both sender fields are passed with false in E_ZPO and in E_RKW.
    /// </summary>
    private static ContentReplacementModel _nadawca_Adres = new ContentReplacementModel("Adres nadawcy", "AdresNadawcy");
    private static ContentReplacementModel _nadawca_Nazwa = new ContentReplacementModel("Nazwa nadawcy", "NazwaNadawcy");

    /// <summary>
    /// This field and the six below form a common block. It is listed first, in the same order and
    /// with true, in E_SCK, E_SCR and E_SCW.
    /// </summary>
    private static ContentReplacementModel _nazwaPodmiotu = new ContentReplacementModel("Nazwa podmiotu", "NazwaPodmiotu");
    private static ContentReplacementModel _sklad_nazwaKomorkiOrganizacyjnej = new ContentReplacementModel("Nazwa komórki organizacyjnej obsługującej skład", "NazwaKomorkaOrganizacyjna");
    private static ContentReplacementModel _sklad_rokWplywu = new ContentReplacementModel("Rok wpływu przesyłek w EZD/rejestracji dokumentu w składzie", "RokWplywu");
    private static ContentReplacementModel _sklad_odwzorowanie = new ContentReplacementModel("Informacja o odwzorowaniu", "Odwzorowanie");
    private static ContentReplacementModel _sklad_Symbol = new ContentReplacementModel("Symbol składu", "SkladSymbol");
    private static ContentReplacementModel _sklad_NazwaLokalizacji = new ContentReplacementModel("Nazwa lokalizacji składu", "SkladLokalizacjaNazwa");
    private static ContentReplacementModel _sklad_AdresLokalizacji = new ContentReplacementModel("Adres lokalizacji składu", "SkladLokalizacjaAdres");
    /// <summary>
    /// This field and the next are used only by E_SCD, after the barcode field, each passed with
    /// true.
    /// </summary>
    private static ContentReplacementModel _sklad_Numer = new ContentReplacementModel("Numer w składzie chronologicznym", "NumerWSKladzie");
    private static ContentReplacementModel _sklad_Lokalizacja = new ContentReplacementModel("Lokalizacja skladu", "LokalizacjaSkladu");
    /// <summary>
    /// The first-and-last RPW pair is used only by E_SCR, where it follows the common block with
    /// true.
    /// </summary>
    private static ContentReplacementModel _sklad_RPW_Pierwszy = new ContentReplacementModel("Pierwszy numer RPW przesyłki w kartonie", "SkladRPWPierwszy");
    private static ContentReplacementModel _sklad_RPW_Ostatni = new ContentReplacementModel("Ostatni numer RPW przesyłki w kartonie", "SkladRPWOstatni");
    /// <summary>
    /// From here to the end of the region, every field is used only by E_SCW, after the common
    /// block, each passed with true.
    /// </summary>
    private static ContentReplacementModel _sklad_Wewn_Pierwszy = new ContentReplacementModel("Pierwszy numer dokumentu składu w kartonie", "SkladWewnetrznyPierwszy");
    private static ContentReplacementModel _sklad_Wewn_Ostatni = new ContentReplacementModel("Ostatni numer dokumentu składu w kartonie", "SkladWewnetrznyOstatni");
    private static ContentReplacementModel _dataWydruku = new ContentReplacementModel("Data wydruku", "DataWydruku");
    private static ContentReplacementModel _drukujacy_Imie = new ContentReplacementModel("Imię pracownika drukującego", "PracownikImie");
    private static ContentReplacementModel _drukujacy_Nazwisko = new ContentReplacementModel("Nazwisko pracownika drukującego", "PracownikNazwisko");
    private static ContentReplacementModel _drukujacy_Komorka = new ContentReplacementModel("Komórka organizacyjna pracownika drukującego", "PracownikKomorkaOrganizacyjna");
    private static ContentReplacementModel _drukujacy_Stanowisko = new ContentReplacementModel("Stanowisko pracownika drukującego", "PracownikStanowisko");
    private static ContentReplacementModel _karton_Nazwa = new ContentReplacementModel("Nazwa kartonu", "KartonNazwa");
    private static ContentReplacementModel _karton_LiczbaDokumentow = new ContentReplacementModel("Liczba dokumentów w kartonie", "KartonIloscDokumentow");
    #endregion
    #endregion

    /// <summary>
    /// There are seven types in lookup order. E_ZPO has height 120 and width 80, with 8 of its 11
    /// fields passed true. E_SCD, E_SCK, E_SCR and E_SCW are also 120 by 80, with every field true
    /// (3, 7, 9 and 16 fields). E_RKW is 50 by 80, with 7 of 15 fields true. E_RPW is 50 by 80,
    /// with 4 of 5 fields true. The list is public and mutable, and GetRequiredTemplateReplacements
    /// reads it on each call, so runtime edits affect later lookups.
    /// </summary>
    public static List<TemplateTypeModel> TemplateTypes = new List<TemplateTypeModel>
    {
        new TemplateTypeModel(
            name: "Etykieta ZPO",
            key: "E_ZPO",
            defaultHeight: 120,
            defaultWidth: 80,
            contentReplacementObjects: new List<ContentReplacementModel>
            {
                new ContentReplacementModel(_kodKreskowy, true),
                new ContentReplacementModel(_odbiorca_Nazwa, true),
                new ContentReplacementModel(_odbiorca_Adres, true),
                new ContentReplacementModel(_nadawca_Adres, false),
                new ContentReplacementModel(_nadawca_Nazwa, false),
                new ContentReplacementModel(_znakSprawy, true),
                new ContentReplacementModel(_dodatkoweInformacje, true),
                new ContentReplacementModel(_numerR, true),
                new ContentReplacementModel(_kodKreskowyR, true),
                new ContentReplacementModel(_priorytet, true),
                new ContentReplacementModel(_rodzajKorespondencji, false)
            }),
        #region Skład
        new TemplateTypeModel(
            name: "Skład chronologiczny - dokument w składzie",
            key: "E_SCD",
            defaultHeight: 120,
            defaultWidth: 80,
            contentReplacementObjects: new List<ContentReplacementModel>()
            {
                new ContentReplacementModel(_kodKreskowy, true),
                new ContentReplacementModel(_sklad_Numer, true),
                new ContentReplacementModel(_sklad_Lokalizacja, true),
            }),
        new TemplateTypeModel(
            name: "Skład chronologiczny - karton",
            key: "E_SCK",
            defaultHeight: 120,
            defaultWidth: 80,
            contentReplacementObjects: new List<ContentReplacementModel>()
            {
                new ContentReplacementModel(_nazwaPodmiotu, true),
                new ContentReplacementModel(_sklad_nazwaKomorkiOrganizacyjnej, true),
                new ContentReplacementModel(_sklad_rokWplywu, true),
                new ContentReplacementModel(_sklad_odwzorowanie, true),
                new ContentReplacementModel(_sklad_Symbol, true),
                new ContentReplacementModel(_sklad_NazwaLokalizacji, true),
                new ContentReplacementModel(_sklad_AdresLokalizacji, true),
            }),
        new TemplateTypeModel(
            name: "Skład chronologiczny - RPW",
            key: "E_SCR",
            defaultHeight: 120,
            defaultWidth: 80,
            contentReplacementObjects: new List<ContentReplacementModel>()
            {
                new ContentReplacementModel(_nazwaPodmiotu, true),
                new ContentReplacementModel(_sklad_nazwaKomorkiOrganizacyjnej, true),
                new ContentReplacementModel(_sklad_rokWplywu, true),
                new ContentReplacementModel(_sklad_odwzorowanie, true),
                new ContentReplacementModel(_sklad_Symbol, true),
                new ContentReplacementModel(_sklad_NazwaLokalizacji, true),
                new ContentReplacementModel(_sklad_AdresLokalizacji, true),
                new ContentReplacementModel(_sklad_RPW_Pierwszy, true),
                new ContentReplacementModel(_sklad_RPW_Ostatni, true),
            }),
        new TemplateTypeModel(
            name: "Skład chronologiczny - wewnętrzny",
            key: "E_SCW",
            defaultHeight: 120,
            defaultWidth: 80,
            contentReplacementObjects: new List<ContentReplacementModel>()
            {
                new ContentReplacementModel(_nazwaPodmiotu, true),
                new ContentReplacementModel(_sklad_nazwaKomorkiOrganizacyjnej, true),
                new ContentReplacementModel(_sklad_rokWplywu, true),
                new ContentReplacementModel(_sklad_odwzorowanie, true),
                new ContentReplacementModel(_sklad_Symbol, true),
                new ContentReplacementModel(_sklad_NazwaLokalizacji, true),
                new ContentReplacementModel(_sklad_AdresLokalizacji, true),
                new ContentReplacementModel(_sklad_Wewn_Pierwszy, true),
                new ContentReplacementModel(_sklad_Wewn_Ostatni, true),
                new ContentReplacementModel(_dataWydruku, true),
                new ContentReplacementModel(_drukujacy_Imie, true),
                new ContentReplacementModel(_drukujacy_Nazwisko, true),
                new ContentReplacementModel(_drukujacy_Komorka, true),
                new ContentReplacementModel(_drukujacy_Stanowisko, true),
                new ContentReplacementModel(_karton_Nazwa, true),
                new ContentReplacementModel(_karton_LiczbaDokumentow, true),
            }),
        #endregion
        new TemplateTypeModel(
            name: "Etykieta RKW",
            key: "E_RKW",
            defaultHeight: 50,
            defaultWidth: 80,
            contentReplacementObjects: new List<ContentReplacementModel>
            {
                new ContentReplacementModel(_kodKreskowy, true),
                new ContentReplacementModel(_odbiorca_Nazwa, true),
                new ContentReplacementModel(_odbiorca_Adres, true),
                new ContentReplacementModel(_numerRKW, true),
                new ContentReplacementModel(_rodzajPrzesylki, false),
                new ContentReplacementModel(_rodzajUmowyZPoczta, false),
                new ContentReplacementModel(_nadawca_Adres, false),
                new ContentReplacementModel(_nadawca_Nazwa, false),
                new ContentReplacementModel(_dodatkoweInformacje, false),
                new ContentReplacementModel(_znakSprawy, true),
                new ContentReplacementModel(_logoInstytucji, false),
                new ContentReplacementModel(_priorytet, true),
                new ContentReplacementModel(_polecony, true),
                new ContentReplacementModel(_numerR, false),
                new ContentReplacementModel(_kodKreskowyR, false)
            }),
        new TemplateTypeModel(
            name: "Etykieta RPW",
            key: "E_RPW",
            defaultHeight: 50,
            defaultWidth: 80,
            contentReplacementObjects: new List<ContentReplacementModel>
            {
                new ContentReplacementModel(_kodKreskowy, true),
                new ContentReplacementModel(_numerRPW, true),
                new ContentReplacementModel(_dataWplywu, true),
                new ContentReplacementModel(_nazwaInstytucji, true),
                new ContentReplacementModel(_dataRejestracji, false),
            }),
    };
}
