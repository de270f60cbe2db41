/*
 * Shared string constants naming icons, so callers refer to one value each.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Consts;

public static class IconNames
{
    public const string Text = "FormatFont";
    public const string Barcode = "BarcodeScan";
    public const string Braces = "ApplicationBraces";
}
