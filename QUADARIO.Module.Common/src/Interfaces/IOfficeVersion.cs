/*
 * Contract returning an Office version as a nullable double and a LibreOffice version as a string.
 */
namespace QUADARIO.Module.Common.Interfaces
{
    public interface IOfficeVersion
    {
        double? GetOfficeVersion();
        string GetLibreOfficeVersion();
    }
}
