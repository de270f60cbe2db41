/*
 * String constants naming each kind of template field, so code compares and assigns one shared
 * value instead of repeating literals.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Consts;

public static class FieldTypes
{
    public const string Line = "Linia";
    public const string QrCode = "Kod QR";
    public const string BarCode = "Kod kreskowy";
    public const string TextField = "Pole tekstowe";
    public const string Rectangle = "Prostokąt";
    public const string ZplFont = "ZplFont";
    public const string Coordinates = "Koordynaty";
}
