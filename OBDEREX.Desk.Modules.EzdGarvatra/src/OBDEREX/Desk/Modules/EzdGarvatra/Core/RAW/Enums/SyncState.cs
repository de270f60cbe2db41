/*
 * Lists the states of the module's work, each with a Polish Description text. The states cover
 * download, editing, upload, label printing, document comparison, signing and certificate
 * settings. IUiMessaging.SetState receives these values.
 */
using System.ComponentModel;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

/// <summary>
/// Values are implicit and count from START = 0 in declaration order, so inserting or moving a
/// member renumbers every member after it.
/// </summary>
public enum SyncState {
    [Description("Program uruchomiony")]
    START,
    [Description("Odczytywanie parametrów")]
    INICJALIZACJA_PARAMETROW,
    [Description("Pobieranie informacji o dokumencie")]
    POBIERANIE_INFORMACJI_O_DOKUMENCIE,
    [Description("Tworzenie miejsca na dokument")]
    TWORZENIE_MIEJSCA_NA_DOKUMENT,
    [Description("Pobieranie dokumentu z EZD")]
    SCIAGANIE_DOKUMENTU,
    [Description("Zapisywanie dokumentu na dysku")]
    ZAPIS_DOKUMENTU,
    [Description("Otwieranie dokumentu")]
    OTWIERANIE_DOKUMENTU,
    [Description("Monitorowanie zmian w dokumencie")]
    MONITOROWANIE_ZMIAN_DOKUMENTU,
    [Description("Dokument został otworzony")]
    BEZCZYNNOSC,
    [Description("Weryfikacja zmian w dokumencie")]
    WYCHWYCONO_ZMIANE_DOKUMENTU,
    [Description("Wysyłanie dokumentu do EZD")]
    WYSYLANIE_DOKUMENTU,
    [Description("Kończenie programu")]
    KONCZENIE_PROGRAMU,
    /// <summary>
    /// BLAD gets its value, 12, from its position, like every other member here.
    /// </summary>
    [Description("Wystąpił problem")]
    BLAD,
    [Description("Pobieranie informacji do drukowania")]
    POBIERANIE_INFORMACJI_DRUKOWANIE_ETYKIET,
    [Description("Drukowanie etykiet")]
    DRUKOWANIE_ETYKIET,
    [Description("Porównywanie dokumentów")]
    POROWNYWANIE_DOKUMENTOW,
    [Description("Pobieranie do porownywania dokumentów")]
    POBIERANIE_DO_POROWNYWANIA_DOKUMENTOW,
    [Description("Pobieranie danych do podpisu")]
    PODPIS_POBIERANIE_DANYCH,
    [Description("Przygotowanie podpisu")]
    PODPIS_PRZYGOTOWANIE,
    [Description("Składanie podpisu")]
    PODPIS_SKLADANIE,
    [Description("Wysyłanie podpisanych danych do EZD")]
    PODPIS_WYSLANIE,
    [Description("Wyświetlenie listy certyfikatów systemowych")]
    USTAWIENIA_CERTYFIKAT_LISTA,
    [Description("Wysyłanie informacji o wybranym certyfikacie do EZD")]
    USTAWIENIA_CERTYFIKAT_WYSYLANIE,
    [Description("Uruchamianie modułu do podpisu")]
    PODPIS_INVOKE,
    [Description("")]
    WYBOR,
    [Description("Pobranie kodu PIN")]
    WYBOR_PIN,
    [Description("Zadanie wykonane pomyślnie")]
    SUKCES,
}
