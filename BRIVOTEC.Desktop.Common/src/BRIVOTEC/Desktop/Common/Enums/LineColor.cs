/*
 * Two line colours, black and white, numbered zero and one.
 */
namespace BRIVOTEC.Desktop.Common.Enums
{
    public enum LineColor
    {
        Black = 0,
        White = 1
    }
}
