/*
 * Menu item identifiers. Several English names are aliases that share a value with an earlier
 * member, and DeskHub and SYSTEM are pinned to 100 and 101.
 */
namespace QUADARIO.Module.Common.Models;

public enum DeskMenuItemType
{
    WYBOR_PIN,
    CERTYFIKATY_VIEW,
    EDYTOR_JEZYKOW,
    POWIADOMIENIA,
    USTAWIENIA_VIEW,
    LOG_VIEW,
    EDYTOR_POLACZEN,
    LANGUAGE_CONNECTOR,
    BINARY_VIEWER,
    PDF_VIEWER,
    DOCK_VIEWER,
    EDITOR,
    XML_PREVIEW,
    EDYTOR_SZABLONOW_New,
    EDYTOR_SZABLONOW,
    EDYTOR_SZABLONOW_NEWONE,
    /// <summary>
    /// Aliases add no new values, so a switch with cases for both Pin and WYBOR_PIN would not
    /// compile.
    /// </summary>
    Pin = WYBOR_PIN,
    Messages = POWIADOMIENIA,
    Settings = USTAWIENIA_VIEW,
    Logi = LOG_VIEW,
    DeskEditor = EDYTOR_JEZYKOW,
    KreatorEtykiet = EDYTOR_SZABLONOW,
    DeskHub = 100,
    SYSTEM = 101
}
