namespace BRIVOTEC.Desktop.Common
{
    /// <summary>
    /// Numeric values are not in order: printing subtypes use two-digit codes grouped by the
    /// leading digit, e.g. 31 under 3 and 81 to 86 under 8.
    /// </summary>
    public enum TypOperacji
    {
        /// <summary>
        /// Nieznany typ operacji.
        /// </summary>
        UNKNOWN = -1,
        /// <summary>
        /// Nieznana operacja (nazwa tytułów powiadomień).
        /// </summary>
        Nieznana = UNKNOWN,
        /// <summary>
        /// Brak operacji (sesja bez operacji).
        /// </summary>
        Brak = 0,
        /// <summary>
        /// Tryb pracy modułu (bez tytułu powiadomienia).
        /// </summary>
        TrybPracyModulu = 100,
        /// <summary>
        /// Operacja odczytu pliku.
        /// </summary>
        OdczytPliku = 1,
        /// <summary>
        /// Pobranie pliku (nazwa dyspozytora CoreThread dla odczytu pliku).
        /// </summary>
        Pobieranie = OdczytPliku,
        /// <summary>
        /// Podgląd pliku (nazwa tytułów powiadomień dla odczytu pliku).
        /// </summary>
        Podglad = OdczytPliku,
        /// <summary>
        /// Operacja edycji pliku.
        /// </summary>
        EdycjaPliku = 2,
        /// <summary>
        /// Edycja pliku na serwerze (nazwa dyspozytora CoreThread dla edycji pliku).
        /// </summary>
        EdytowanieMetaDanych = EdycjaPliku,
        /// <summary>
        /// Edycja pliku (nazwa tytułów powiadomień).
        /// </summary>
        Edycja = EdycjaPliku,
        /// <summary>
        /// Bieżąca edycja pliku (zadanie wysyłki zmian).
        /// </summary>
        Biezace = EdycjaPliku,
        /// <summary>
        /// Archiwizacja pisma po zapisie zmian edytowanego pliku.
        /// </summary>
        ARCHIWIZACJA_PISMO = EdycjaPliku,
        /// <summary>
        /// Operacja wydruku pliku
        /// </summary>
        Wydruk = 3,
        /// <summary>
        /// Operacja wydruku etykiet RPW.
        /// </summary>
        WydrukEtykietRPW = 31,
        /// <summary>
        /// Wydruk etykiet RPW ze specyfikacji serwera.
        /// </summary>
        WydrukEtykietRpwLegacy = WydrukEtykietRPW,
        /// <summary>
        /// Wydruk etykiet RPW z lokalnego szablonu.
        /// </summary>
        WydrukRPW_Updated = 32,
        /// <summary>
        /// Operacja porównania plików.
        /// </summary>
        PorownaniePlikow = 4,
        /// <summary>
        /// Porównanie plików (nazwa dyspozytora CoreThread).
        /// </summary>
        Porownywanie = PorownaniePlikow,
        /// <summary>
        /// Porównanie plików (nazwa tytułów powiadomień).
        /// </summary>
        Porownanie = PorownaniePlikow,
        /// <summary>
        /// Operacja podpisywania pliku.
        /// </summary>
        PodpisywaniePlikow = 5,
        /// <summary>
        /// Podpisywanie plików (nazwa dyspozytora CoreThread).
        /// </summary>
        Podpisywanie = PodpisywaniePlikow,
        /// <summary>
        /// Podpisywanie plików (nazwa tytułów powiadomień).
        /// </summary>
        EPodpis = PodpisywaniePlikow,
        /// <summary>
        /// Podpis pliku (powiadomienia menedżera podpisów).
        /// </summary>
        Podpis = PodpisywaniePlikow,
        /// <summary>
        /// Operacja zapisywania certyfikatu.
        /// </summary>
        ZapisywanieCertyfikatow = 6,
        /// <summary>
        /// Zapisywanie certyfikatów (nazwa dyspozytora CoreThread).
        /// </summary>
        Certyfikaty = ZapisywanieCertyfikatow,
        /// <summary>
        /// Wysyłka certyfikatu na serwer (powiadomienia).
        /// </summary>
        Wysylka = ZapisywanieCertyfikatow,
        /// <summary>
        /// Operacja wydruku etykiet KK.
        /// </summary>
        WydrukEtykietKK = 7,
        /// <summary>
        /// Wydruk etykiet KK ze specyfikacji serwera.
        /// </summary>
        WydrukEtykietKkLegacy = WydrukEtykietKK,
        /// <summary>
        /// Operacja wydruku etykiet SCD.
        /// </summary>
        WydrukEtykietSCD = 71,
        /// <summary>
        /// Wydruk etykiet składu dokumentu.
        /// </summary>
        WydrukSkladDokumentu = WydrukEtykietSCD,
        /// <summary>
        /// Operacja wydruku etykiet SCK.
        /// </summary>
        WydrukEtykietSCK = 72,
        /// <summary>
        /// Wydruk etykiet składu kartonu.
        /// </summary>
        WydrukSkladKartonu = WydrukEtykietSCK,
        /// <summary>
        /// Operacja wydruku etykiet RKW.
        /// </summary>
        WydrukEtykietRKW = 81,
        /// <summary>
        /// Wydruk z lokalnego szablonu (klucz sesji).
        /// </summary>
        WydrukRKWEtykieta = WydrukEtykietRKW,
        /// <summary>
        /// Operacja wydruku koperty RKW.
        /// </summary>
        WydrukKopertyRKW = 82,
        /// <summary>
        /// Wydruk z lokalnego szablonu (klucz sesji).
        /// </summary>
        WydrukRKWKoperta = WydrukKopertyRKW,
        /// <summary>
        /// Operacja wydruku zwrotki RKW.
        /// </summary>
        WydrukZwrotkiRKW = 83,
        /// <summary>
        /// Wydruk z lokalnego szablonu (klucz sesji).
        /// </summary>
        WydrukRKWZwrotka = WydrukZwrotkiRKW,
        /// <summary>
        /// Operacja wydruku wkładki RKW.
        /// </summary>
        WydrukWkladkiRKW = 84,
        /// <summary>
        /// Wydruk z lokalnego szablonu (klucz sesji).
        /// </summary>
        WydrukRKWWkladka = WydrukWkladkiRKW,
        /// <summary>
        /// Operacja wydruku ZPO RKW.
        /// </summary>
        WydrukZPORKW = 85,
        /// <summary>
        /// Wydruk z lokalnego szablonu (klucz sesji).
        /// </summary>
        WydrukRKWZwrotkaBlank = WydrukZPORKW,
        /// <summary>
        /// Operacja wydruku numeru R
        /// </summary>
        WydrukNumeruR = 86,
        /// <summary>
        /// Wydruk z lokalnego szablonu (klucz sesji).
        /// </summary>
        WydrukR = WydrukNumeruR,
        /// <summary>
        /// Operacja wydruku WEW
        /// </summary>
        WydrukWEW = 91,
        /// <summary>
        /// Eksportowanie (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        Eksportowanie = 10,
        /// <summary>
        /// Opcje modułu (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        Opcje = 11,
        /// <summary>
        /// Lokalna wersja pliku (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        Lokalna_wersja_pliku = 12,
        /// <summary>
        /// Lokalna wersja pliku skorygowanego (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        Lokalna_wersja_pliku_skorygowany = 13,
        /// <summary>
        /// Edytowanie na serwerze (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        EdytowanieNaSerwerze = 14,
        /// <summary>
        /// Tworzenie wersji szkicu na serwerze (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        TworzenieWersjiSzkicuNaSerwerze = 15,
        /// <summary>
        /// Utworzenie szkicu dokumentu (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        UtworzenieSzkicuDokumentu = 16,
        /// <summary>
        /// Edycja szkicu dokumentu (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        EdycjaSzkicuDokumentu = 17,
        /// <summary>
        /// Wycofanie funkcji edycji na serwerze (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        WycofanieFunkcjiEdycjiNaSerwerze = 18,
        /// <summary>
        /// Edytowanie metadanych szkicu dokumentu (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        Edytowanie_Metadanych_Szkicu_Dokumentu = 19,
        /// <summary>
        /// Certyfikat EZD (operacja dyspozytora CoreThread bez sesji w module).
        /// </summary>
        CertyfikatEzd = 20
    }
}
