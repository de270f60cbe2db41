// Written from its caller (CodePreviewViewModel) and implementation (DensityProvider): the printer
// densities offered by the preview.
using System.Collections.Generic;
using System.Threading.Tasks;
using QUADARIO.CP.PrinterPreview.Models;

namespace QUADARIO.CP.PrinterPreview.Abstraction
{
    public interface IDensityProvider
    {
        string Id { get; }

        DensityToDpi DefaultDensity { get; }

        List<DensityToDpi> GetDensityOptions();

        Task<List<DensityToDpi>> GetAsync(params object[] args);
    }
}
