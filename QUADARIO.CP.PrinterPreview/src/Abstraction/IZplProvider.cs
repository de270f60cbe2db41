// Written from its callers (CodePreviewViewModel) and implementations (ZplLabelaryProvider,
// BinarKitsProvider, PrinterProvider): a source of preview images for ZPL code.
using System.Threading.Tasks;
using QUADARIO.CP.PrinterPreview.Models;

namespace QUADARIO.CP.PrinterPreview.Abstraction
{
    public interface IZplProvider
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        int DisplayOrder { get; set; }

        /// <summary>Milliseconds the preview waits after the last change before asking.</summary>
        int Throttle { get; set; }

        bool IgnoreSizes { get; set; }

        bool IsEnabled();

        Task<byte[]> GetBitmapAsync(string zplCode, DensityToDpi density, WidthAndHeightWithMiara widthAndHeight);

        Task<byte[]> GetAsync(params object[] args);
    }
}
