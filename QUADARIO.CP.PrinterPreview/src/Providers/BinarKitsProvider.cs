/*
 * Renders ZPL into PNG bytes in-process with the BinaryKits.Zpl.Viewer library. GetBitmapAsync
 * forwards to GetAsync. GetAsync returns an empty array when density or size is missing or the
 * code is not framed by ^XA…^XZ. Otherwise it analyzes the code and draws only the first label
 * found, at the given millimetre size and dots-per-millimetre density.
 */
using BinaryKits.Zpl.Viewer;
using BinaryKits.Zpl.Viewer.ElementDrawers;
using System;
using System.Linq;
using System.Threading.Tasks;
using BinaryKits.Zpl.Viewer.Models;
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.CP.PrinterPreview.Models;
using SkiaSharp;

namespace QUADARIO.CP.PrinterPreview.Providers
{
    public class BinarKitsProvider : IZplProvider
    {
        public string Id => "BinaryKits";

        public bool IsEnabled()
        {
            return true;
        }

        public bool IgnoreSizes { get; set; }

        public string Name => "Binary zpl viewer";

        public string Description =>
            "BinaryKits.Zpl.Viewer to narzędzie do generowania obrazów z kodów ZPL 'wewnętrzna usługa' eksperymentalna wersja";

        public Task<byte[]> GetBitmapAsync(string zplCode, DensityToDpi density, WidthAndHeightWithMiara widthAndHeight)
        {
            return GetAsync(zplCode, density, widthAndHeight);
        }

        /// <summary>
        /// Expects args to hold code, density and size in that order. A wrong type becomes null
        /// through as, and the code must not be null because it is trimmed before any check.
        /// </summary>
        public Task<byte[]> GetAsync(params object[] args)
        {
            var zplCode = args[0] as string;
            var density = args[1] as DensityToDpi;
            var widthAndHeight = args[2] as WidthAndHeightWithMiara;
            var zplCodeTrimmed = zplCode.Trim();

            if (density is null)
            {
                return Task.FromResult(System.Array.Empty<byte>());
            }

            if (widthAndHeight is null)
            {
                return Task.FromResult(System.Array.Empty<byte>());
            }

            // The trimmed code is checked, the same code that gets rendered.
            if (!zplCodeTrimmed.StartsWith("^XA") || !zplCodeTrimmed.EndsWith("^XZ"))
            {
                return Task.FromResult(System.Array.Empty<byte>());
            }

            // A new PrinterStorage is created for each call and shared by the drawer and the
            // analyzer, so nothing is kept between renders.
            var printerStorage = new PrinterStorage();
            var drawer = new ZplElementDrawer(printerStorage,
                new DrawerOptions { RenderFormat = SkiaSharp.SKEncodedImageFormat.Png, RenderQuality = 1 });
            var analyzer = new ZplAnalyzer(printerStorage);

            var analysis = analyzer.Analyze(zplCodeTrimmed);
            var labelInfos = analysis.LabelInfos.FirstOrDefault();
            // Sizes are rounded to two decimals of a millimetre, so 50.8333 becomes 50.83. When
            // the analysis finds no label, Draw receives a null element list.
            return Task.FromResult(drawer.Draw(labelInfos?.ZplElements,
                Math.Round(widthAndHeight.Width.Milimeters, 2), Math.Round(widthAndHeight.Height.Milimeters, 2), density.Dpmm));
        }

        public int DisplayOrder { get; set; } = 2;
        public int Throttle { get; set; } = 100;
    }
}
