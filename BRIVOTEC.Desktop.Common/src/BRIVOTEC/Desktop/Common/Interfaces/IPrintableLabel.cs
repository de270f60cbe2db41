/*
 * Contract for objects that build a label specification on request.
 */
namespace BRIVOTEC.Desktop.Common.Interfaces
{
    public interface IPrintableLabel
    {
        ILabelSpecification ComposeLabel();
    }
}
