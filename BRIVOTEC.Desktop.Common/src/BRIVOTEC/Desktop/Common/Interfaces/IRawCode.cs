/*
 * Contract for objects that return their printable code as a string.
 */
namespace BRIVOTEC.Desktop.Common.Interfaces
{
    public interface IRawCode
    {
        string PrintModel();
    }
}
