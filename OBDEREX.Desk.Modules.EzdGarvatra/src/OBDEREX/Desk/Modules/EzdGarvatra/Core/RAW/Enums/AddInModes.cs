namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

/// <summary>
/// Values count up from 0 in declaration order, so inserting a member shifts the numbers of all
/// later ones.
/// </summary>
public enum AddInModes {
    DEFAULT,

    /// <summary>
    /// Porównywanie i drukowanie etykiet.
    /// </summary>
    PRINT,

    /// <summary>
    /// XMLDSIG, PADES
    /// </summary>
    PODPIS,

    /// <summary>
    /// Zarządzanie certyfikatami systemowymi.
    /// </summary>
    USTAWIENIA,

    /// <summary>
    /// XMLDSIG, ENVELOPED
    /// </summary>
    PODPIS_DOMAIN,

    /// <summary>
    /// XMLDSIG, ENVELOPED, COSIGN
    /// </summary>
    PODPIS_HURT,

    /// <summary>
    /// Obsługa hurtowego formatu podpisu XAdES - enveloped i cosign.
    /// </summary>
    PODPIS_DOMAIN_HURT,
    /// <summary>
    /// Obsługa hurtowego formatu podpisu XAdES - enveloping. Tryb do obsługi API KS i BIP.
    /// </summary>
    PODPIS_HURT2,
    /// <summary>
    /// UNKNOWN is fixed at -2 so it never collides with the implicit values 0 to 7 of the other
    /// members.
    /// </summary>
    UNKNOWN = -2
}
