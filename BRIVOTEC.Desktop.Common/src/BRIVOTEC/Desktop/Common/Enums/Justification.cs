/*
 * Three text alignment choices: left, right or automatic.
 */
namespace BRIVOTEC.Desktop.Common.Enums
{
    public enum Justification
    {
        Left = 0,
        Right = 1,
        Auto = 2
    }
}
