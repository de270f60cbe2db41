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
        /// Operacja odczytu pliku.
        /// </summary>
        OdczytPliku = 1,
        /// <summary>
        /// Operacja edycji pliku.
        /// </summary>
        EdycjaPliku = 2,
        /// <summary>
        /// Operacja wydruku pliku
        /// </summary>
        Wydruk = 3,
        /// <summary>
        /// Operacja wydruku etykiet RPW.
        /// </summary>
        WydrukEtykietRPW = 31,
        /// <summary>
        /// Operacja porównania plików.
        /// </summary>
        PorownaniePlikow = 4,
        /// <summary>
        /// Operacja podpisywania pliku.
        /// </summary>
        PodpisywaniePlikow = 5,
        /// <summary>
        /// Operacja zapisywania certyfikatu.
        /// </summary>
        ZapisywanieCertyfikatow = 6,
        /// <summary>
        /// Operacja wydruku etykiet KK.
        /// </summary>
        WydrukEtykietKK = 7,
        /// <summary>
        /// Operacja wydruku etykiet SCD.
        /// </summary>
        WydrukEtykietSCD = 71,
        /// <summary>
        /// Operacja wydruku etykiet SCK.
        /// </summary>
        WydrukEtykietSCK = 72,
        /// <summary>
        /// Operacja wydruku etykiet RKW.
        /// </summary>
        WydrukEtykietRKW = 81,
        /// <summary>
        /// Operacja wydruku koperty RKW.
        /// </summary>
        WydrukKopertyRKW = 82,
        /// <summary>
        /// Operacja wydruku zwrotki RKW.
        /// </summary>
        WydrukZwrotkiRKW = 83,
        /// <summary>
        /// Operacja wydruku wkładki RKW.
        /// </summary>
        WydrukWkladkiRKW = 84,
        /// <summary>
        /// Operacja wydruku ZPO RKW.
        /// </summary>
        WydrukZPORKW = 85,
        /// <summary>
        /// Operacja wydruku numeru R
        /// </summary>
        WydrukNumeruR = 86,
        /// <summary>
        /// Operacja wydruku WEW
        /// </summary>
        WydrukWEW = 91
    }
}
