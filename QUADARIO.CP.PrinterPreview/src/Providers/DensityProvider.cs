/*
 * Supplies a fixed list of printer densities, each in dots per millimetre with its dots per inch.
 * The second entry, 8 dpmm / 203 dpi, is the default.
 */
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.CP.PrinterPreview.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QUADARIO.CP.PrinterPreview.Providers
{
    public class DensityProvider : IDensityProvider
    {
        private List<DensityToDpi> DensityOptions = new List<DensityToDpi>()
        {
          new DensityToDpi() { Dpmm = 6, Dpi = 152 }, 
          new DensityToDpi() { Dpmm = 8, Dpi = 203 },
          new DensityToDpi() { Dpmm = 12, Dpi = 300 },
            new DensityToDpi() { Dpmm = 24, Dpi = 600 },
        };

        public DensityToDpi DefaultDensity => DensityOptions[1];

        public List<DensityToDpi> GetDensityOptions()
        {
            // Returns the live list rather than a copy, so any change a caller makes is seen by
            // later callers and by DefaultDensity.
            return DensityOptions;
        }

        public string Id => "DensityProvider";

        public Task<List<DensityToDpi>> GetAsync(params object[] args)
        {
            return Task.FromResult(GetDensityOptions());
        }
    }
}
