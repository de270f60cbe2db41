/*
 * Holds the settings for an Aztec symbol in five settable properties. The constructor defaults are
 * scaling 1, layer-or-correction level 0 and all three switches off. The constructor stores each
 * argument as given, with no range check.
 */
namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes
{
    public class AztecCodeAttributes
    {
        public AztecCodeAttributes(int symbolScalling = 1, int symbolLayerOrCorrectionLevel = 0, bool enableFlgFormat = false, bool enablesSupportMenuOption = false, bool selectsAnInverseImageOfBarCode = false)
        {
            SymbolScalling = symbolScalling;
            SymbolLayerOrCorrectionLevel = symbolLayerOrCorrectionLevel;
            EnableFlgFormat = enableFlgFormat;
            EnablesSupportMenuOption = enablesSupportMenuOption;
            SelectsAnInverseImageOfBarCode = selectsAnInverseImageOfBarCode;
        }

        public int SymbolScalling { get; set; }

        public int SymbolLayerOrCorrectionLevel { get; set; }

        public bool EnableFlgFormat { get; set; }

        public bool EnablesSupportMenuOption { get; set; }

        public bool SelectsAnInverseImageOfBarCode { get; set; }
    }
}
