/*
 * Pairs a printer density in dots per millimetre with its dots per inch.
 */
using ReactiveUI;

namespace QUADARIO.CP.PrinterPreview.Models
{
    public class DensityToDpi : ReactiveObject
    {
        public int Dpmm { get; set; }
        public int Dpi { get; set; }
    }
}
