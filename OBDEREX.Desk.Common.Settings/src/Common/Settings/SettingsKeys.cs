/*
 * Declares every setting as a public static string property whose value is its storage key, while
 * the attributes supply description, group, default text, type name and choices. A key often
 * differs from its property name; PoziomLogowania, for example, is stored under
 * "Poziom.Logowania". The type has only static properties, and Type.GetProperties without flags
 * also returns public static members, so GetAttributes called on an instance still finds them all.
 * Attribute constructors run when the attributes are read, so an empty description or group throws
 * at that reflection call, not at compile time. The static setters let a key be changed while the
 * program runs.
 */
using OBDEREX.Desk.Common.Settings.Attributes;
using static OBDEREX.Desk.Common.Settings.GroupNames;

namespace OBDEREX.Desk.Common.Settings;

public class SettingsKeys
{
    private const string DefaultTemplateName = "Default";
    /// <summary>
    /// Default text for the template-editor API address setting further down; no attribute
    /// validates it as an address.
    /// </summary>
    private const string DefaultLabelaryApiUrl = "http://api.labelary.com/v1/printers/8dpmm/labels/4x6/0/";

    /// <summary>
    /// Defaults are written as text beside a type name; here "20000" goes with Int32 in a group
    /// taken from GroupNames.
    /// </summary>
    [SettingDescription("Timeout żądania http do API EZD RP w milisekundach", Api, "20000", SettingType.Int32)]
    public static string HttpRequestTimeoutBrivoTec { get; set; } = "HttpRequestTimeoutBrivoTec";

    [SettingDescription("Opis zakładki pin", Zakladki, "Pin", SettingType.String)]
    public static string OpisPinTab { get; set; } = "Opis.Pin.Tab";

    /// <summary>
    /// The only setting marked Locked. Its locked value and its description default are both "175",
    /// but they are separate arguments, so editing one leaves the other as it was.
    /// </summary>
    [SettingDescription("File Monitor Patch domyślna wartość 175 (zablokowane ustawienie)", FileMonitor, "175", SettingType.Int32)]
    [Locked("175")]
    public static string File_Monitor_Patch { get; set; } = "File.Monitor.Patch";

    [SettingDescription("Wysyłaj i odbiera  pliki do API EZD RP strumieniami", Api, "true", SettingType.Boolean)]
    public static string StreamUploadBrivoTec { get; set; } = "StreamUploadBrivoTec";

    /// <summary>
    /// This delay and the next four are Int32 values in milliseconds: 500 for doc, xls and all
    /// other files, and 0 for docx and xlsx.
    /// </summary>
    [SettingDescription("Opóźnienie przy wysyłce rozszerzenia „doc” w milisekundach", EdytorPlikow, "500", SettingType.Int32)]
    public static string DocWysylkaOpoznienie { get; set; } = "DocWysylkaOpoznienie";

    [SettingDescription("Opóźnienie przy wysyłce rozszerzenia „docx” w milisekundach", EdytorPlikow, "0", SettingType.Int32)]
    public static string DocxWysylkaOpoznienie { get; set; } = "DocxWysylkaOpoznienie";

    [SettingDescription("Opóźnienie przy wysyłce rozszerzenia „xls” w milisekundach", EdytorPlikow, "500", SettingType.Int32)]
    public static string XlsWysylkaOpoznienie { get; set; } = "XlsWysylkaOpoznienie";

    [SettingDescription("Opóźnienie przy wysyłce rozszerzenia „xlsx” w milisekundach", EdytorPlikow, "0", SettingType.Int32)]
    public static string XlsxWysylkaOpoznienie { get; set; } = "XlsxWysylkaOpoznienie";

    /// <summary>
    /// A Boolean defaulting to "true", grouped with the per-extension delays.
    /// </summary>
    [SettingDescription("Ignoruje pierwszą zmianę dokumentu od Office 2016 wzwyż powinno być włączone, w starszych wersjach powinno być wyłączone lub LibreOffice", EdytorPlikow, "true", SettingType.Boolean)]
    public static string IgnorujPierwszaZmiane { get; set; } = "IgnorujPierwszaZmiane";

    [SettingDescription("Opóźnienie przy wysyłce  wszytkie inne pliki w milisekundach", EdytorPlikow, "500", SettingType.Int32)]
    public static string WszystkieWysylkaOpoznienie { get; set; } = "WszystkieWysylkaOpoznienie";

    /// <summary>
    /// Both path settings use a literal group equal to GroupNames.EdytorSzablonow and an empty
    /// default, which is accepted because only a null default is rejected.
    /// </summary>
    [UrlSettingDescription("Ścieżka do szablonów zdalnych", "Edytor szablonów", "")]
    public static string Szablon_PATH_UNC { get; set; } = "Szablony.Sciezki.UNC";

    [UrlSettingDescription("Ścieżka do lokalnych szablonów", "Edytor szablonów", "")]
    public static string Szablon_PATH_LOCAL { get; set; } = "Szablony.Sciezki.LOCAL";

    [UrlSettingDescription("Labelary Adres API", "Edytor szablonów", DefaultLabelaryApiUrl)]
    public static string labelary_FORCE_Url { get; set; } = "labelary_FORCE_Url";

    [TemplateNameSettingDescription("Wybór szablonu druku - RPW", "RPW")]
    public static string Domyslny_Szablon_Rpw { get; set; } = "Szablony.RPW.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - RKW / Koperta", "RKW_K")]
    public static string Domyslny_Szablon_RKW_Koperta { get; set; } = "Szablony.RKW_Koperta.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - RKW / Etykieta", "RKW_E")]
    public static string Domyslny_Szablon_RKW_Etykieta { get; set; } = "Szablony.RKW_Etykieta.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - RKW / Zwrotka", "RKW_Z")]
    public static string Domyslny_Szablon_RKW_Zwrotka { get; set; } = "Szablony.RKW_Zwrotka.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - RKW / Zwrotka-Blank", "RKW_ZB")]
    public static string Domyslny_Szablon_RKW_ZwrotkaBlank { get; set; } = "Szablony.RKW_ZwrotkaBlank.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - RKW / Wkładka", "RKW_W")]
    public static string Domyslny_Szablon_RKW_Wkladka { get; set; } = "Szablony.RKW_Wkladka.Szablon";

    /// <summary>
    /// Key Sklad_KK equals TemplateTypeKeys.EtykietaSklad_KodKreskowy, and E_SCK below equals
    /// EtykietaSklad_Karton.
    /// </summary>
    [TemplateNameSettingDescription("Wybór szablonu druku - Skład chronologiczny (dokument)", "Sklad_KK")]
    public static string Domyslny_Szablon_KK { get; set; } = "Szablony.KK.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - Skład chronologiczny (karton)", "E_SCK")]
    public static string Domyslny_Szablon_SCK { get; set; } = "Szablony.SCK.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - Etykieta pism wewnętrznych", "WEW")]
    public static string Domyslny_Szablon_WEW { get; set; } = "Szablony.WEW.Szablon";

    [TemplateNameSettingDescription("Wybór szablonu druku - Numer nadawczy R", "NNR")]
    public static string Domyslny_Szablon_R { get; set; } = "Szablony.R.Szablon";

    /// <summary>
    /// A Boolean defaulting to "true" in the same literal template-editor group as the settings
    /// above.
    /// </summary>
    [SettingDescription("Wymuś podgląd w labelary service", "Edytor szablonów", "true", SettingType.Boolean)]
    public static string labelary_FORCE { get; set; } = "labelary_FORCE";

    /// <summary>
    /// A single string argument selects the string overload, so the text splits on '|' into five
    /// choices, and the default "Warning" is one of them.
    /// </summary>
    [MultiSelectSettingDescription("Poziom logowania zdarzeń aplikacji", LoggerAplikacji, "Warning", "Verbose|Debug|Warning|Error|Fatal")]
    public static string PoziomLogowania { get; set; } = "Poziom.Logowania";

    [SettingDescription("Nazwa pliku logowania zdarzeń aplikacji", LoggerAplikacji, "obderex.desk.txt", SettingType.String)]
    public static string LogowaniePlikNazwa { get; set; } = "Poziom.Logowania.Plik.Nazwa";

    /// <summary>
    /// An empty default passes the null-only check on the default value.
    /// </summary>
    [SettingDescription("Ścieżka do folderu logowania zdarzeń aplikacji", LoggerAplikacji, "", SettingType.String)]
    public static string LogowanieSciezka { get; set; } = "Poziom.Logowania.Sciezka.Logowania";

    /// <summary>
    /// Multiselect is true but no values are passed, so Values stays empty.
    /// </summary>
    [SettingDescription("Domyślna drukarka", OpcjeDrukarki, "", SettingType.String, multiselect: true)]
    public static string DomyslnaDrukara { get; set; } = "Domyslna.Drukarka";

    /// <summary>
    /// The leading '|' yields an empty first choice, giving "", "EPL" and "ZPL", so the empty
    /// default is itself one of the choices.
    /// </summary>
    [MultiSelectSettingDescription("Tryb wydruku na domyślnej drukarce (EPL/ZPL)", OpcjeDrukarki, "", "|EPL|ZPL")]
    public static string DomyslnaDrukarkaTyp { get; set; } = "Domyslna.Drukarka.Typ";

    /// <summary>
    /// The type argument is omitted, so it defaults to SettingType.String.
    /// </summary>
    [SettingDescription("Komunikat wyświetlany w przypadku braku domyślnej drukarki", OpcjeDrukarki, "Brak domyślnej drukarki. Proszę skonfigurować ją w Ustawieniach")]
    public static string KomunikatBrakDrukarki { get; set; } = "KomunikatBrakDrukarki";

    /// <summary>
    /// The collection expression binds to the params overload, which joins the three items with '|'
    /// for the base to split back into three choices.
    /// </summary>
    [MultiSelectSettingDescription("Kodowanie znaków", OpcjeDrukarki, "ANSI", ["ANSI", "Bez znaków diakrytycznych", "Ze znakami diakrytycznymi"])]
    public static string DrukStronaKodowa { get; set; } = "Druk.CP";

    /// <summary>
    /// An Int32 default of 5 in the Podpisy group.
    /// </summary>
    [SettingDescription("Widget PAdES - rozmiar czcionki danych sygnatariusza", Podpisy, "5", SettingType.Int32)]
    public static string PodpisyPadesWidgetCzcionkaRozmiarSygnatariusz { get; set; } = "Podpisy.Pades.Widget.Czcionka.Rozmiar.Sygnatariusz";

    /// <summary>
    /// This setting and the next two use the literal group "Ponawianie", which has no GroupNames
    /// constant. It is a Boolean that defaults to "true".
    /// </summary>
    [SettingDescription("Ponawianie zapytania do API BRIVOTEC w momencie błędu", "Ponawianie", "true", SettingType.Boolean)]
    public static string PollyRepeat { get; set; } = "POLLY_REPEAT";

    /// <summary>
    /// An Int32 count defaulting to 5.
    /// </summary>
    [SettingDescription("Ile razy ma ponawiać wykonanie zapytania do API BRIVOTEC", "Ponawianie", "5", SettingType.Int32)]
    public static string PollyRepeatCount { get; set; } = "POLLY_REPEAT_COUNT";

    /// <summary>
    /// An Int32 interval in seconds defaulting to 5.
    /// </summary>
    [SettingDescription("Czas odstępu pomiędzy ponowieniami wykonania zapytania w sekundach", "Ponawianie", "5", SettingType.Int32)]
    public static string PollyRepeatTime { get; set; } = "POLLY_REPEAT_TIME";

    /// <summary>
    /// The default text holds the numbered placeholders {0} and {1}, and the description repeats
    /// {0}.
    /// </summary>
    [SettingDescription("Komunikat o uruchomieniu wydruku na domyślnej drukarce {0}. Wydrukowane zostały następujące numery RPW", Powiadomienia, "Uruchomiono wydruk na domyślnej drukarce {0}. Wydrukowane zostały następujące numery RPW : {1}")]
    public static string Komunikat_CORE_THREAD_DRUKOWANIE_ETYKIET_DRUK_WYSYLKA_OK { get; set; } = "Komunikat_CORE_THREAD_DRUKOWANIE_ETYKIET_DRUK_WYSYLKA_OK";

    /// <summary>
    /// Unlike its neighbours, this default uses a named placeholder, {PrinterName}, rather than a
    /// numbered one.
    /// </summary>
    [SettingDescription("Komunikat o problemie z wysłaniem dokumentu na domyślną drukarkę.", Powiadomienia, "Wystąpił problem z wysłaniem dokumentu na domyślną drukarkę {PrinterName}")]
    public static string Komunikat_CORE_THREAD_DRUKOWANIE_ETYKIET_DRUK_WYSYLKA_BLAD_T { get; set; } = "Komunikat_CORE_THREAD_DRUKOWANIE_ETYKIET_DRUK_WYSYLKA_BLAD_T";

    /// <summary>
    /// The default carries two numbered placeholders, {0} and {1}.
    /// </summary>
    [SettingDescription("Komunikat wyświetlany, gdy instancja przekaże nierozpoznawalny typ operacji", Powiadomienia, "Instancja {0} przekazała nierozpoznawalny typ operacji {1}")]
    public static string Komunikat_CORE_THREAD_OPERACJA_BLAD_K { get; set; } = "Komunikat_CORE_THREAD_OPERACJA_BLAD_K";

    /// <summary>
    /// An Int32 default of 100 stored under the dotted key
    /// "NotificationMessageClient.ConsumptionDelay".
    /// </summary>
    [SettingDescription("Maksymalna liczba powiadomień", Powiadomienia, "100", SettingType.Int32)]
    public static string ConsumptionDelay { get; set; } = "NotificationMessageClient.ConsumptionDelay";

    /// <summary>
    /// The type is omitted, so this is a String with an empty default; the Boolean switch follows.
    /// </summary>
    [SettingDescription("Wymuszenie proxy EZD RP adres URL", Proxy, "")]
    public static string FORCE_PROXY_URL { get; set; } = "FORCE_PROXY_URL";


    [SettingDescription("Wymuszenie proxy EZD RP", Proxy, "false", SettingType.Boolean)]
    public static string FORCE_PROXY { get; set; } = "FORCE_PROXY";

    /// <summary>
    /// The offsets default to 0 and 20 and the multiplier to 4, all Int32 in the System group.
    /// </summary>
    [SettingDescription("Message Offset X", GroupNames.System, "0", SettingType.Int32)]
    public static string MessegeOffsetX { get; set; } = "MessegeOffsetX";

    [SettingDescription("Message Offset Y", GroupNames.System, "20", SettingType.Int32)]
    public static string MessegeOffsetY { get; set; } = "MessegeOffsetY";

    [SettingDescription("Message Times Osx X", GroupNames.System, "4", SettingType.Int32)]
    public static string MessegeTimesOsxX { get; set; } = "MessegeTimesOsxX";

    /// <summary>
    /// Boolean defaults are written as "False" here and as "false" or "true" elsewhere, so
    /// comparing them as exact text would treat them differently.
    /// </summary>
    [SettingDescription("Zamykanie aplikacji po naciśnięciu X", GroupNames.System, "False", SettingType.Boolean)]
    public static string CloseOnClickX { get; set; } = "Close.On.Click.X";

    [SettingDescription("Stare powiadomienia przez system", GroupNames.System, "False", SettingType.Boolean)]
    public static string EnableOldNotifications { get; set; } = "Enable.Old.Notifications";

    /// <summary>
    /// These four window settings are Booleans: taskbar ones default to "false" and topmost ones to
    /// "true".
    /// </summary>
    [SettingDescription("Czy główne okno ma pojawiać się na pasku zadań", GroupNames.System, "false", SettingType.Boolean)]
    public static string GlowneOkno_ShowInTaskbar { get; set; } = "GlowneOkno_ShowInTaskbar";

    [SettingDescription("Czy główne okno ma pojawiać się nad wszystkimi oknami", GroupNames.System, "true", SettingType.Boolean)]
    public static string GlowneOkno_Topmost { get; set; } = "GlowneOkno_Topmost";

    [SettingDescription("Czy okno powiadomień ma pojawiać się na pasku zadań", GroupNames.System, "false", SettingType.Boolean)]
    public static string MessageWindow_ShowInTaskbar { get; set; } = "MessageWindow_ShowInTaskbar";

    [SettingDescription("Czy okno powiadomień ma pojawiać się nad wszystkimi oknami", GroupNames.System, "true", SettingType.Boolean)]
    public static string MessageWindow_Topmost { get; set; } = "MessageWindow_Topmost";


    /// <summary>
    /// The only property marked SaveInRegistryWindows; its type is omitted, so it is a String, and
    /// its default is empty.
    /// </summary>
    [SettingDescription("Zmiana lokalizacja przetrzymywania danych aplikacji efekty po restarcie aplikacji", GroupNames.System, "")]
    [SaveInRegistryWindows]
    public static string GlownaSciezkaAplikacji { get; set; } = "Glowna_Sciezka_Aplikacji";

    /// <summary>
    /// A Boolean defaulting to "false".
    /// </summary>
    [SettingDescription("Czy kreator etykiet włączony.", GroupNames.System, "false", SettingType.Boolean)]
    public static string CzyKreatorEtykietWlaczony { get; set; } = "Kreator_Etykiet_Wlaczony";

    /// <summary>
    /// The key contains Polish diacritic letters, unlike most other keys.
    /// </summary>
    [SettingDescription("Czy edytor języków włączony.", GroupNames.System, "false", SettingType.Boolean)]
    public static string CzyEdytorJezykowWlaczony { get; set; } = "Czy_Edytor_Języków_Włączony";


    /// <summary>
    /// The EPL label size defaults are 80 by 50 mm at 203 dpi, all Int32.
    /// </summary>
    [SettingDescription("Szerokość domyślnej etykiety (w mm) [Wymaga @EPLSzerokosc@]", WydrukiEpl, "80", SettingType.Int32)]
    public static string EPL_Szerokosc { get; set; } = "EPL.Default.Szerokosc";

    [SettingDescription("Wysokość domyślnej etykiety (w mm) [Wymaga @EPLWysokosc@]", WydrukiEpl, "50", SettingType.Int32)]
    public static string EPL_Wysokosc { get; set; } = "EPL.Default.Wysokosc";

    [SettingDescription("Rozdzielczość wydruku etykiety (w dpi) [Skaluje @EPLWysokosc@, @EPLSzerokosc@]", WydrukiEpl, "203", SettingType.Int32)]
    public static string EPL_Rozdzielczosc { get; set; } = "EPL.Default.Rozdzielczosc";
    

    /// <summary>
    /// A Boolean defaulting to "false" in the ZPL group.
    /// </summary>
    [SettingDescription("Używaj czcionki bitmapowej [Wymaga @ZPLFont@]", WydrukiZpl, "false", SettingType.Boolean)]
    public static string ZPL_Czcionka { get; set; } = "ZPL.Default.Czcionka";

    /// <summary>
    /// The type is omitted, so this is a String with an empty default.
    /// </summary>
    [SettingDescription("Adres drukarki w formacie IPv4 np.: '203.0.113.123' wykorzystywany do podglądu w edytorze etykiet port jest akceptowalny, ale nie wymagany.", WydrukiZpl, "")]
    public static string ZPL_PrinterIp { get; set; } = "ZPL.Default.PrinterIp";

    /// <summary>
    /// An Int32 timeout in milliseconds defaulting to 10000.
    /// </summary>
    [SettingDescription("Maksymalny czas oczekiwania na połączenie się z usługą podglądu wydruku w milisekundach (wartość 0 wyłącza usługę)", WydrukiZpl, "10000", SettingType.Int32)]
    public static string ZPL_PrinterTimeout { get; set; } = "ZPL.Default.Timeout";
}
