/*
 * Contract for objects that carry a nullable patch number and a token.
 */
namespace BRIVOTEC.Desktop.Common.Interfaces
{
    public interface IFileMonitorPatchDto
    {
        int? Patch { get; set; }
        string Token { get; set; }
    }
}
