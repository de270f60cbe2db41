using System;
using System.Xml.Serialization;

namespace FileMonitor.Common.Enums
{
    /// <summary>
    /// Enumerator typu dla kodu kreskowego.
    /// </summary>
    [Serializable]
    public enum BarCodeType
    {
        /// <summary>
        /// Kod kreskowy typu Standard lub Extended.
        /// </summary>
        [XmlEnum("Code39")]
        Code39StdOrExtended = 0,
        /// <summary>
        /// Kod kreskowy Code39 z sumą kontrolną.
        /// </summary>
        [XmlEnum("Code39_WC")]
        Code39WithCheckDigit = 1,
        /// <summary>
        /// Kod kreskowy typu Code93.
        /// </summary>
        [XmlEnum("Code93")]
        Code93 = 2,
        /// <summary>
        /// Kod kreskowy Code128 UCC Serial Shipping Conatiner Code
        /// </summary>
        [XmlEnum("3")]
        Code128UCCSerialShippingContainerCode = 3,
        /// <summary>
        /// Kod kreskowy Code128 z automatycznym wyborem pomiędzy trybami A,B,C
        /// </summary>
        [XmlEnum("Code128")]
        Code128AutoABCModes = 4,
        /// <summary>
        /// Kod krewskowy Code128 w trybie A.
        /// </summary>
        [XmlEnum("Code128A")]
        Code128ModeA = 5,
        /// <summary>
        /// Kod kreskowy Code128 w trybie B.
        /// </summary>
        [XmlEnum("Code128B")]
        Code128ModeB = 6,
        /// <summary>
        /// Kod kreskowy Code128 w trybie C.
        /// </summary>
        [XmlEnum("Code128C")]
        Code128ModeC = 7,
        /// <summary>
        /// Kod kreskowy 8 cyfrowego EAN.
        /// </summary>
        [XmlEnum("EAN8")]
        EAN8 = 8,
        /// <summary>
        /// Kod kreskowy 8 cyfrowego EAN z 2 cyfrowym dopełnieniem.
        /// </summary>
        [XmlEnum("EAN8_2")]
        EAN8_2DigitAddOn = 9,
        /// <summary>
        /// Kod kreskowy 8 cyfrowego EAN z 5 cyfrowym uzupełnieniem.
        /// </summary>
        [XmlEnum("EAN8_5")]
        EAN8_5DigitAddOn = 10,
        /// <summary>
        /// Kod kreskowy 13 cyfrowego EAN.
        /// </summary>
        [XmlEnum("EAN13")]
        EAN13 = 11,
        /// <summary>
        /// Kod kreskowy 13 cyfrowego EAN z 2 cyfrowym dopełnieniem.
        /// </summary>
        [XmlEnum("EAN13_2")]
        EAN13_2DigitAddOn = 12,
        /// <summary>
        /// Kod kreskowy 13 cyfrowego EAN z 5 cyfrowym dopełnieniem.
        /// </summary>
        [XmlEnum("EAN13_5")]
        EAN13_5DigitAddOn = 13,
        /// <summary>
        /// Kod kreskowy Code128 German Post Code - Obsługa została dodana w wersji 2.14.0.0 kontroler wymagany dla obsługi kodu.
        /// </summary>
        [XmlEnum("GPC")]
        GermanPostCode = 14,
        /// <summary>
        /// Kod kreskowy 2 z 5 z przeplotem.
        /// </summary>
        [XmlEnum("Interleaved2_5")]
        Interleaved2of5 = 15,
        /// <summary>
        /// Kod kreskowy 2 z 5 z przeplotem ze sprawdzaniem sumy kontrolnej mod10.
        /// </summary>
        [XmlEnum("Interleaved2_5%10")]
        Interleaved2of5WidthMode10CheckDigit = 16,
        /// <summary>
        /// Kod kreskowy 2 z 5 z przeplotem z podaniem czytelnej  sumy kontrolnej.
        /// </summary>
        [XmlEnum("Interleaved2_5HR")]
        Interleaved2of5WithHumanReadableCheckDigit = 17,
        /// <summary>
        /// Kod kreskowy pocztowy 5, 9, 11 lub 13 cyfrowy.
        /// </summary>
        [XmlEnum("PostnetDigit")]
        Postnet5_9_11_13Digit = 18,
        /// <summary>
        /// Kod kreskowy Code128 Japanese Postnet wymagany kontroler dla obsługi kodu.
        /// </summary>
        [XmlEnum("JapanesePostnet")]
        JapanesePostnet = 19,
        /// <summary>
        /// Kod kreskowy UCC EAN 128 w trybie testowym (deprecated)
        /// </summary>
        [XmlEnum("UCC_EAN_128")]
        UCC_EAN_128 = 20,
        /// <summary>
        /// Kod kreskowy UPC-A
        /// </summary>
        [XmlEnum("UPCA")]
        UPC_A = 21,
        /// <summary>
        /// Kod kreskowy UPC-A z 2 cyfrowym dopełnieniem.
        /// </summary>
        [XmlEnum("UPCA_2")]
        UPC_A_2DigitAddOn = 22,
        /// <summary>
        /// Kod kreskowy UPC-A z 5 cyfrowym dopełnieniem.
        /// </summary>
        [XmlEnum("UPCA_5")]
        UPC_A_5DigitAddOn = 23,
        /// <summary>
        /// Kod kreskowy UPC-E
        /// </summary>
        [XmlEnum("UPCE")]
        UPC_E = 24,
        /// <summary>
        /// Kod kreskowy UPC-E z 2 cyfrowym dopełnieniem
        /// </summary>
        [XmlEnum("UPCE_2")]
        UPC_E_2DigitAddOn = 25,
        /// <summary>
        /// Kod kreskowy UPC-E z 5 cyfrowym dopełnieniem.
        /// </summary>
        [XmlEnum("UPCE_5")]
        UPC_E_5DigitAddOn = 26,
        /// <summary>
        /// Kod kreskowy UPC 2 z 5 z przeplotem.
        /// </summary>
        [XmlEnum("UPCInterleaved2_5")]
        UPC_Interleaved2Of5 = 27,
        /// <summary>
        /// Kod Kreskowy MSI 1 ze sprawdzeniem 1 cyfry kontrolnej.
        /// </summary>
        [XmlEnum("MSI1%10")]
        MSI_1_WithMod10CheckDigit = 28,
        /// <summary>
        /// Kod kreksowy MSI 3 ze sprawdzeniem 1 cyfry kontrolnej.
        /// </summary>
        [XmlEnum("MSI3%10")]
        MSI_3_WithMod10CheckDigit = 29
    }
}
