using System.Collections.Generic;

namespace BRIVOTEC.Desktop.Common.Interfaces
{
    /// <summary>
    /// Non-generic label specification: the printer code of the whole label.
    /// </summary>
    public interface ILabelSpecification : IRawCode
    {
    }

    /// <summary>
    /// LabelSections is ordered; the tracking number is read from its first element.
    /// </summary>
    public interface ILabelSpecification<TSpecificationFragment>
        where TSpecificationFragment : class
    {
        List<TSpecificationFragment> LabelSections { get; set; }
    }
}
