/*
 * Output document formats accepted by IExcel.Generuj; it has a single member.
 */
namespace QUADARIO.Module.Common.Statics;

public enum DocumentCreateType
{
    XSSFExcel2007
}
