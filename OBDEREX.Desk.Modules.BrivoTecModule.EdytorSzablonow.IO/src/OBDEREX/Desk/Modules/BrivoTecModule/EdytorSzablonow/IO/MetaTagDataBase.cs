/*
 * Builds a fixed catalogue of print template types and answers lookups for the metatags each one
 * offers. Private static ContentReplacementModel fields define the tags once, and public static
 * TemplateTypeModel fields combine copies of them into ordered per-template lists. The catalogue
 * is read in two ways: through reflection over every public TemplateTypeModel field
 * (TemplateTypes, GetRequiredTemplateReplacements), and through a hand-written subset of ten types
 * keyed by Key (GetTemplateTypes, GetMetatagsByTypeName, GetMetatagsByTemplate). All data is
 * static, so every instance sees the same objects, and no call depends on an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{

    /// <summary>
    /// Instances hold no fields of their own; every instance member reads the static catalogue
    /// below, so any instance returns the same template objects as any other.
    /// </summary>
    public class MetaTagDataBase : IMetaTagDataBase
    {
        #region Content replacement
        /// <summary>
        /// Static field initialisers run in textual order, so every tag field must stay above the
        /// TemplateTypeModel fields that copy it; a tag declared below a template that uses it
        /// would still be null when that template's list is built.
        /// </summary>
        private static ContentReplacementModel _body = new ContentReplacementModel("Body", "Body", false);
        private static ContentReplacementModel _rozmiar = new ContentReplacementModel("Rozmiar", "Rozmiar", false);
        /// <summary>
        /// This field and _kodKreskowyM share the display text and differ only in the case of the
        /// second string; RKW templates use the lower-case one and the RPW, storage, NNR and
        /// internal-letter templates use this one, so a case-sensitive match treats them as two
        /// different tags.
        /// </summary>
        private static ContentReplacementModel _kodKreskowy = new ContentReplacementModel("Kod kreskowy", "KodKreskowy", false);
        private static ContentReplacementModel _kodKreskowyM = new ContentReplacementModel("Kod kreskowy", "kodKreskowy", false);
        private static ContentReplacementModel _numerR = new ContentReplacementModel("Numer R", "numerR", false);
        /// <summary>
        /// _kodKreskowyR further down has the same display text but a different second string; only
        /// this field is used by any template here.
        /// </summary>
        private static ContentReplacementModel _kodKreskowy2 = new ContentReplacementModel("Kod kreskowy R", "kodKreskowy2", false);
        private static ContentReplacementModel _numerRPW = new ContentReplacementModel("Numer RPW", "NumerRPW", false);
        private static ContentReplacementModel _dataWplywu = new ContentReplacementModel("Data wpływu", "DataWplywu", false);
        private static ContentReplacementModel _nazwaInstytucji = new ContentReplacementModel("Nazwa instytucji", "NazwaInstytucji", false);
        private static ContentReplacementModel _dataRejestracji = new ContentReplacementModel("Data rejestracji", "DataRejestracji", false);
        /// <summary>
        /// Same pairing as the bar-code fields: this lower-case variant goes into the RKW
        /// templates, while _dataRejestracji goes into etykietaRPW and EtykietaSklad_KodKreskowy.
        /// </summary>
        private static ContentReplacementModel _dataRejestracjiM = new ContentReplacementModel("Data rejestracji", "dataRejestracji", false);
        private static ContentReplacementModel _rodzajKorespondencji = new ContentReplacementModel("Rodzaj korespondencji", "rodzajKorespondencji", false);
        private static ContentReplacementModel _adresat_Nazwa = new ContentReplacementModel("Nazwa adresata", "nazwaAdresata", false);
        private static ContentReplacementModel _adresat_Adres = new ContentReplacementModel("Adres adresata", "adresAdresata", false);
        private static ContentReplacementModel _numerRKW = new ContentReplacementModel("Numer RKW", "nrRkw", false);
        private static ContentReplacementModel _rodzajPrzesylki = new ContentReplacementModel("Rodzaj przesylki", "RodzajPrzesylki", false);
        private static ContentReplacementModel _umowaZPocztaPolska = new ContentReplacementModel("Numer umowy z Pocztą Polską", "umowaZPocztaPolska", false);
        private static ContentReplacementModel _dodatkoweInformacje = new ContentReplacementModel("Dodatkowe informacje", "dodatkoweInformacje", false);
        private static ContentReplacementModel _znakSprawy = new ContentReplacementModel("Znak sprawy", "znakSprawy", false);
        private static ContentReplacementModel _logoInstytucji = new ContentReplacementModel("Logo instytucji", "logoInstytucji", false);
        private static ContentReplacementModel _priorytet = new ContentReplacementModel("Priorytet", "Priorytet", false);
        private static ContentReplacementModel _polecony = new ContentReplacementModel("Polecony", "Polecony", false);
        private static ContentReplacementModel _kodKreskowyR = new ContentReplacementModel("Kod kreskowy R", "KodKreskowyR", false);
        private static ContentReplacementModel _nadawca_Adres = new ContentReplacementModel("Adres nadawcy", "AdresNadawcy", false);
        private static ContentReplacementModel _adresInstytucji = new ContentReplacementModel("Adres instytucji", "adresInstytucji", false);
        private static ContentReplacementModel _nadawca_Nazwa = new ContentReplacementModel("Nazwa nadawcy", "NazwaNadawcy", false);
        private static ContentReplacementModel _nazwaPodmiotu = new ContentReplacementModel("Nazwa podmiotu", "NazwaPodmiotu", false);
        private static ContentReplacementModel _sklad_nazwaKomorkiOrganizacyjnej = new ContentReplacementModel("Nazwa komórki organizacyjnej obsługującej skład", "KomorkaOrganizacyjna", false);
        private static ContentReplacementModel _sklad_rokWplywu = new ContentReplacementModel("Rok wpływu przesyłek w EZD/rejestracji dokumentu w składzie", "RokWplywu", false);
        private static ContentReplacementModel _sklad_odwzorowanie = new ContentReplacementModel("Informacja o odwzorowaniu", "Odwzorowanie", false);
        private static ContentReplacementModel _sklad_Symbol = new ContentReplacementModel("Symbol składu", "SkladSymbol", false);
        private static ContentReplacementModel _sklad_NazwaLokalizacji = new ContentReplacementModel("Nazwa lokalizacji składu", "SkladLokalizacjaNazwa", false);
        private static ContentReplacementModel _sklad_AdresLokalizacji = new ContentReplacementModel("Adres lokalizacji składu", "SkladLokalizacjaAdres", false);
        private static ContentReplacementModel _sklad_Numer = new ContentReplacementModel("Numer w składzie chronologicznym", "NumerWSKladzie", false);
        private static ContentReplacementModel _sklad_Lokalizacja = new ContentReplacementModel("Lokalizacja skladu", "LokalizacjaSkladu", false);

        /// <summary>
        /// These two RPW range fields appear only in EtykietaSklad_RPW.
        /// </summary>
        private static ContentReplacementModel _sklad_RPW_Pierwszy = new ContentReplacementModel("Pierwszy numer RPW przesyłki w kartonie", "SkladRPWPierwszy", false);
        private static ContentReplacementModel _sklad_RPW_Ostatni = new ContentReplacementModel("Ostatni numer RPW przesyłki w kartonie", "SkladRPWOstatni", false);

        /// <summary>
        /// These two internal-number range fields appear only in EtykietaSklad_Wewnetrzny, together
        /// with the printing-employee and carton fields that follow.
        /// </summary>
        private static ContentReplacementModel _sklad_Wewn_Pierwszy = new ContentReplacementModel("Pierwszy numer dokumentu składu w kartonie", "SkladWewnetrznyPierwszy", false);
        private static ContentReplacementModel _sklad_Wewn_Ostatni = new ContentReplacementModel("Ostatni numer dokumentu składu w kartonie", "SkladWewnetrznyOstatni", false);

        private static ContentReplacementModel _dataWydruku = new ContentReplacementModel("Data wydruku", "DataWydruku", false);
        private static ContentReplacementModel _drukujacy_Imie = new ContentReplacementModel("Imię pracownika drukującego", "PracownikImie", false);
        private static ContentReplacementModel _drukujacy_Nazwisko = new ContentReplacementModel("Nazwisko pracownika drukującego", "PracownikNazwisko", false);
        private static ContentReplacementModel _drukujacy_Komorka = new ContentReplacementModel("Komórka organizacyjna pracownika drukującego", "PracownikKomorkaOrganizacyjna", false);
        private static ContentReplacementModel _drukujacy_Stanowisko = new ContentReplacementModel("Stanowisko pracownika drukującego", "PracownikStanowisko", false);

        private static ContentReplacementModel _karton_Nazwa = new ContentReplacementModel("Nazwa kartonu", "KartonNazwa", false);
        private static ContentReplacementModel _karton_LiczbaDokumentow = new ContentReplacementModel("Liczba dokumentów w kartonie", "KartonIloscDokumentow", false);

        /// <summary>
        /// This field and the four _sklad_KK_ fields below are used only by
        /// EtykietaSklad_KodKreskowy.
        /// </summary>
        private static ContentReplacementModel _zarejestrowal = new ContentReplacementModel("Osoba rejestrująca", "Zarejestrowal", false);
        private static ContentReplacementModel _sklad_KK_Zarejestrowal = new ContentReplacementModel("Osoba rejestrujaca w Składzie", "ZarejestrowalSC", false);
        private static ContentReplacementModel _sklad_KK_dataRejestracji = new ContentReplacementModel("Data rejestracji SC", "DataRejestracjiSC", false);
        private static ContentReplacementModel _sklad_KK_Nazwa = new ContentReplacementModel("Nazwa dokumentu w skladzie", "DokumentSC", false);
        private static ContentReplacementModel _sklad_KK_PodmiotSkrot = new ContentReplacementModel("Skrót podmiotu", "SkrotPodmiotSC", false);
        #endregion

        #region TemplateFormatsModels
        /// <summary>
        /// These tags feed the RKW templates and EtykietaEPW; like the region above, they must be
        /// declared before any template that copies them.
        /// </summary>
        private static ContentReplacementModel _prowadzacySprawe = new ContentReplacementModel("Prowadzący sprawę", "prowadzacySprawe", false);
        private static ContentReplacementModel _stanowisko = new ContentReplacementModel("Stanowisko", "stanowisko", false);
        private static ContentReplacementModel _komorkaOrganizacyjna = new ContentReplacementModel("Komorka organizacyjna", "komorkaOrganizacyjna", false);
        private static ContentReplacementModel _informacjeNaWydruku = new ContentReplacementModel("Informacje na wydruku", "informacjeNaWydruku", false);
        private static ContentReplacementModel _zawartosc = new ContentReplacementModel("Zawartość", "zawartosc", false);
        private static ContentReplacementModel _numerEPW = new ContentReplacementModel("Numer z rejestru", "NumerWEW", false);

        #endregion


        /// <summary>
        /// The list is built on each use (the fields below are set only after this member's place in
        /// the static initialisation order) from the public static fields of type TemplateTypeModel. GetTemplateTypes and the name lookups below do not read it; they use
        /// their own hand-written list.
        /// </summary>
        private static List<ITemplateTypeObject> templateTypes => new List<ITemplateTypeObject>(typeof(MetaTagDataBase)
            .GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
            .Where(x => x.FieldType == typeof(TemplateTypeModel))
            .Select(x => (TemplateTypeModel)x.GetValue(null))
            .ToList());
        #region Models

        #region RKW
        /// <summary>
        /// Each template wraps the shared tag fields with the two-argument constructor instead of
        /// holding them directly, and the boolean varies per template rather than per tag:
        /// _kodKreskowy, for example, is wrapped with true in etykietaRPW and with false in
        /// EtykietaNNR. List order is kept, so it is also the order GetMetatagsByTypeName returns.
        /// </summary>
        public static TemplateTypeModel etykietaRKW = new TemplateTypeModel("Etykieta RKW", "RKW_E", 50, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowyM, false),
            new ContentReplacementModel(_adresat_Nazwa, false),
            new ContentReplacementModel(_adresat_Adres, false),
            new ContentReplacementModel(_numerRKW, false),
            new ContentReplacementModel(_znakSprawy, false),
            new ContentReplacementModel(_dataRejestracjiM, false),
            new ContentReplacementModel(_priorytet, false),
            new ContentReplacementModel(_dodatkoweInformacje, false),
            new ContentReplacementModel(_rodzajKorespondencji, false),
            new ContentReplacementModel(_kodKreskowy2, false),
            new ContentReplacementModel(_numerR, false),
        });
        /// <summary>
        /// WkladkaRKW holds the same tags as this template except _dodatkoweInformacje, but in a
        /// different order (_numerRKW comes second there, sixth here), so the two return
        /// differently ordered lists.
        /// </summary>
        public static TemplateTypeModel kopertaRKW = new TemplateTypeModel("Koperta RKW", "RKW_K", 50, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowyM, false),
            new ContentReplacementModel(_kodKreskowy2, false),
            new ContentReplacementModel(_numerR, false),
            new ContentReplacementModel(_adresat_Nazwa, false),
            new ContentReplacementModel(_adresat_Adres, false),
            new ContentReplacementModel(_numerRKW, false),
            new ContentReplacementModel(_znakSprawy, false),
            new ContentReplacementModel(_dataRejestracjiM, false),
            new ContentReplacementModel(_adresInstytucji, false),
            new ContentReplacementModel(_priorytet, false),
            new ContentReplacementModel(_dodatkoweInformacje, false),
            new ContentReplacementModel(_rodzajKorespondencji, false),
            new ContentReplacementModel(_prowadzacySprawe, false),
            new ContentReplacementModel(_stanowisko, false),
            new ContentReplacementModel(_komorkaOrganizacyjna, false),
            new ContentReplacementModel(_umowaZPocztaPolska, false),
        });
        /// <summary>
        /// The only template that offers _informacjeNaWydruku and _zawartosc.
        /// </summary>
        public static TemplateTypeModel ZPO = new TemplateTypeModel("Etykieta ZPO", "E_ZPO", 120, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowyM, false),
            new ContentReplacementModel(_adresat_Nazwa, false),
            new ContentReplacementModel(_adresat_Adres, false),
            new ContentReplacementModel(_numerRKW, false),
            new ContentReplacementModel(_kodKreskowy2, false),
            new ContentReplacementModel(_numerR, false),
            new ContentReplacementModel(_znakSprawy, false),
            new ContentReplacementModel(_adresInstytucji, false),
            new ContentReplacementModel(_informacjeNaWydruku, false),
            new ContentReplacementModel(_zawartosc, false),
        });
        /// <summary>
        /// Its eight tags all also appear in WkladkaRKW, which adds the registration date,
        /// priority, correspondence type, case-handler and contract tags.
        /// </summary>
        public static TemplateTypeModel ZwrotkaRKW_Blank = new TemplateTypeModel("Zwrotka RKW Blank", "RKW_ZB", 120, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowyM, false),
            new ContentReplacementModel(_numerRKW, false),
            new ContentReplacementModel(_numerR, false),
            new ContentReplacementModel(_kodKreskowy2, false),
            new ContentReplacementModel(_adresat_Nazwa, false),
            new ContentReplacementModel(_adresat_Adres, false),
            new ContentReplacementModel(_znakSprawy, false),
            new ContentReplacementModel(_adresInstytucji, false),
        });
        public static TemplateTypeModel WkladkaRKW = new TemplateTypeModel("Wkładka RKW", "RKW_W", 120, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowyM, false),
            new ContentReplacementModel(_numerRKW, false),
            new ContentReplacementModel(_numerR, false),
            new ContentReplacementModel(_kodKreskowy2, false),
            new ContentReplacementModel(_adresat_Nazwa, false),
            new ContentReplacementModel(_adresat_Adres, false),
            new ContentReplacementModel(_znakSprawy, false),
            new ContentReplacementModel(_dataRejestracjiM, false),
            new ContentReplacementModel(_adresInstytucji, false),
            new ContentReplacementModel(_priorytet, false),
            new ContentReplacementModel(_rodzajKorespondencji, false),
            new ContentReplacementModel(_prowadzacySprawe, false),
            new ContentReplacementModel(_stanowisko, false),
            new ContentReplacementModel(_komorkaOrganizacyjna, false),
            new ContentReplacementModel(_umowaZPocztaPolska, false),

        });

        /// <summary>
        /// Unlike the other RKW templates, this one uses the upper-case _kodKreskowy rather than
        /// _kodKreskowyM.
        /// </summary>
        public static TemplateTypeModel EtykietaNNR = new TemplateTypeModel("Etykieta R", "NNR", 120, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowy, false),
            new ContentReplacementModel(_numerR, false)
        });
        #endregion

        #region RPW
        /// <summary>
        /// The only template that mixes true and false flags: the RPW number, bar code, institution
        /// name and receipt date are wrapped with true, and the sender name and registration date
        /// with false.
        /// </summary>
        public static TemplateTypeModel etykietaRPW = new TemplateTypeModel("Etykieta RPW", "RPW", 50, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_numerRPW, true),
            new ContentReplacementModel(_kodKreskowy, true),
            new ContentReplacementModel(_nazwaInstytucji, true),
            new ContentReplacementModel(_nadawca_Nazwa, false),
            new ContentReplacementModel(_dataRejestracji, false),
            new ContentReplacementModel(_dataWplywu, true),
        });


        #endregion

        #region Sklad
        /// <summary>
        /// This template, EtykietaSklad_RPW and EtykietaSklad_Wewnetrzny are absent from the list
        /// in GetAllTemplateTypes, so they can be reached only through TemplateTypes and
        /// GetRequiredTemplateReplacements.
        /// </summary>
        public static TemplateTypeModel EtykietaSklad_DokumentWSkladzie = new TemplateTypeModel("Skład chronologiczny - dokument w składzie", "E_SCD", 120, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowy, true),
            new ContentReplacementModel(_sklad_Numer, true),
            new ContentReplacementModel(_sklad_Lokalizacja, true),
        });
        public static TemplateTypeModel EtykietaSklad_Karton = new TemplateTypeModel("Skład chronologiczny - karton", "E_SCK", 120, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_nazwaPodmiotu, true),
            new ContentReplacementModel(_sklad_nazwaKomorkiOrganizacyjnej, true),
            new ContentReplacementModel(_sklad_rokWplywu, true),
            new ContentReplacementModel(_sklad_odwzorowanie, true),
            new ContentReplacementModel(_sklad_Symbol, true),
            new ContentReplacementModel(_sklad_NazwaLokalizacji, true),
            new ContentReplacementModel(_sklad_AdresLokalizacji, true),
        });
        /// <summary>
        /// Repeats the seven carton tags of EtykietaSklad_Karton in the same order and appends the
        /// first and last RPW numbers.
        /// </summary>
        public static TemplateTypeModel EtykietaSklad_RPW = new TemplateTypeModel("Skład chronologiczny - RPW", "Sklad_RPW", 120, 80, new List<ContentReplacementModel>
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

        });
        /// <summary>
        /// Also starts with the seven carton tags, then adds the internal number range, print date,
        /// printing employee and carton fields, sixteen entries in all.
        /// </summary>
        public static TemplateTypeModel EtykietaSklad_Wewnetrzny = new TemplateTypeModel("Skład chronologiczny - wewnętrzny", "E_SCW", 120, 80, new List<ContentReplacementModel>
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
        });
        /// <summary>
        /// The only storage template that is part of the keyed catalogue besides
        /// EtykietaSklad_Karton.
        /// </summary>
        public static TemplateTypeModel EtykietaSklad_KodKreskowy = new TemplateTypeModel("Skład chronologiczny - kod kreskowy", "Sklad_KK", 50, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowy, true),
            new ContentReplacementModel(_nazwaPodmiotu, true),
            new ContentReplacementModel(_sklad_KK_PodmiotSkrot, true),
            new ContentReplacementModel(_dataWplywu, true),
            new ContentReplacementModel(_dataRejestracji, true),
            new ContentReplacementModel(_zarejestrowal, true),
            new ContentReplacementModel(_sklad_KK_dataRejestracji, true),
            new ContentReplacementModel(_sklad_KK_Zarejestrowal, true),
            new ContentReplacementModel(_sklad_KK_Nazwa, true),
        });
        #endregion

        #region Pismo Wewnetrzne
        /// <summary>
        /// The internal-letter label pairs the upper-case bar code with _numerEPW, both wrapped
        /// with false.
        /// </summary>
        public static TemplateTypeModel EtykietaEPW = new TemplateTypeModel("Etykieta - Pismo Wewnętrzne", "WEW", 50, 80, new List<ContentReplacementModel>
        {
            new ContentReplacementModel(_kodKreskowy, false),
            new ContentReplacementModel(_numerEPW, false),
        });
        #endregion

        #endregion


        /// <summary>
        /// Goes through the reflection-built list, so all thirteen template fields are searchable
        /// here, and that list is rebuilt on every call. The match is by Name with ordinal,
        /// case-sensitive ==, not by Key, and the first match wins. It returns null when no type
        /// has that Name or the matched type's ContentReplacementModels is null; otherwise it
        /// returns the ReplacementValue of each entry whose Required is set, in list order, which
        /// is an empty list when none is.
        /// </summary>
        public static List<string> GetRequiredTemplateReplacements(string templateType) => templateTypes
            .FirstOrDefault(x =>
                x.Name == templateType)?
            .ContentReplacementModels?
            .Where(x =>
                x.Required)
            .Select(x =>
                x.ReplacementValue)
            .ToList()
            ?? null;

        /// <summary>
        /// Returns a new list on every read, so adding or removing items changes nothing in the
        /// catalogue, but the items are the same objects the static fields hold.
        /// </summary>
        public List<ITemplateTypeObject> TemplateTypes => templateTypes;

        /// <summary>
        /// Completes synchronously; the Task only wraps a dictionary built fresh on each call.
        /// </summary>
        public Task<Dictionary<string, ITemplateTypeObject>> GetTemplateTypes() =>
            Task.FromResult(GetAllTemplateTypes());

        private Dictionary<string, ITemplateTypeObject> GetAllTemplateTypes()
        {
            // A fixed subset of ten of the thirteen public template fields; a new template field
            // is picked up by the reflection-based members automatically, but appears here only if
            // it is added to this list.
            var types = new List<ITemplateTypeObject> {
                etykietaRKW,
                kopertaRKW,
                WkladkaRKW,
                ZwrotkaRKW_Blank,
                ZPO,
                etykietaRPW,
                EtykietaSklad_Karton,
                EtykietaSklad_KodKreskowy,
                EtykietaEPW,
                EtykietaNNR
        };

            // ToDictionary throws ArgumentException if two listed types share a Key, so each entry
            // here needs its own Key.
            return (from templateType in types
                    select new
                    {
                        // The anonymous member takes its name, Key, from the property, which is
                        // what the ToDictionary key selector reads.
                        templateType.Key,
                        templateType
                    })
                .ToDictionary(x => x.Key, x => x.templateType);
        }

        public List<string> GetMetatagsByTypeName(string name)
        {
            // Searches the keyed subset by Name, not by Key. When nothing matches, FirstOrDefault
            // yields a default KeyValuePair whose Value is null, the ?. chain stops and result is
            // null. If a match has a null ContentReplacementModels, Select throws instead, because
            // the ?. guards only Value. The list holds every ReplacementValue, required or not:
            // for EtykietaNNR it is the two values of _kodKreskowy and _numerR, in that order.
            var result = GetAllTemplateTypes().FirstOrDefault(x => x.Value.Name == name).Value?
                .ContentReplacementModels.Select(x => x.ReplacementValue).ToList() ?? null;

            if(result == null)
            {
                // ArgumentNullException's one-string constructor takes a parameter name, so this
                // text ends up in ParamName.
                throw new ArgumentNullException("Nie ma takiego typu wydruku");
            }

            return result;
        }

        public List<string> GetMetatagsByTemplate(IPrintTemplate template)
        {
            // A null template and a null or empty TemplateType both land here, before any lookup
            // runs.
            if (string.IsNullOrEmpty(template?.TemplateType))
            {
                throw new ArgumentNullException(nameof(template));
            }


            // TemplateType must hold a template's Name, as GetMetatagsByTypeName compares against
            // Name; a name outside the ten keyed types throws there.
            return GetMetatagsByTypeName(template.TemplateType);
        }
    }
}
