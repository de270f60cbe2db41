/*
 * Renders a two-by-one-inch ZPL label with BinarKitsProvider and checks the image header and pixel
 * size, while EPL code yields an empty array.
 */
using System.Threading.Tasks;
using QUADARIO.CP.PrinterPreview.Models;
using QUADARIO.CP.PrinterPreview.Providers;

namespace TemplateEditor.Tests;

/// <summary>037's BinaryKits provider over the renderer stand-in.</summary>
public class ProviderTests
{
    /// <summary>
    /// 8 dots per mm and 203 dpi describe the same density, since 8 × 25.4 = 203.2.
    /// </summary>
    private static readonly DensityToDpi Density = new() { Dpmm = 8, Dpi = 203 };

    private static WidthAndHeightWithMiara Size(double w, double h) => new()
    {
        Width = new MiaraInchesMilimiters { Inches = w, Milimeters = w * 25.4 },
        Height = new MiaraInchesMilimiters { Inches = h, Milimeters = h * 25.4 }
    };

    [Fact]
    public async Task BinaryKits_draws_zpl_at_the_label_size_and_refuses_other_code()
    {
        var provider = new BinarKitsProvider();

        var png = await provider.GetBitmapAsync("^XA^FO20,20^FDTekst^FS^XZ", Density, Size(2, 1));
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png[..4]);
        // PNG width and height (big-endian) at 8 dots per millimetre.
        Assert.Equal(406, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        // 2 inches is 50.8 mm, or 406.4 dots at 8 per mm, and 1 inch is 203.2 dots, so the image
        // is 406 by 203 pixels.
        Assert.Equal(203, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);

        Assert.Empty(await provider.GetBitmapAsync("N\nP1", Density, Size(2, 1)));
    }
}
