using System.Collections.Generic;

namespace BRIVOTEC.Desktop.Common.Interfaces
{
    /// <summary>
    /// LabelSections is ordered; the tracking number is read from its first element.
    /// </summary>
    public interface ILabelSpecification<TSpecificationFragment>
        where TSpecificationFragment : class
    {
        List<TSpecificationFragment> LabelSections { get; set; }
    }
}
