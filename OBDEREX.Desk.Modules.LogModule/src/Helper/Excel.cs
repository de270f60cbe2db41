/*
 * Builds the whole workbook in memory, then writes it to path in one go, replacing any existing
 * file. Only the 2007 format is accepted; other values throw NotSupportedException before anything
 * is written.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Statics;

namespace OBDEREX.Desk.Modules.LogModule.Helper;

/// <summary>
/// IExcel through NPOI: one sheet, a header row of the public property names of TType, then one
/// row per item.
/// </summary>
public class Excel : IExcel
{
    public Task Generuj<TType>(List<TType> data, DocumentCreateType documentCreateType, string path)
    {
        IWorkbook workbook = documentCreateType switch
        {
            DocumentCreateType.XSSFExcel2007 => new XSSFWorkbook(),
            _ => throw new NotSupportedException(documentCreateType.ToString())
        };
        var sheet = workbook.CreateSheet(typeof(TType).Name);
        var properties = typeof(TType).GetProperties();

        var header = sheet.CreateRow(0);
        for (var i = 0; i < properties.Length; i++)
            header.CreateCell(i).SetCellValue(properties[i].Name);

        for (var r = 0; r < data.Count; r++)
        {
            var row = sheet.CreateRow(r + 1);
            for (var i = 0; i < properties.Length; i++)
            {
                var value = properties[i].GetValue(data[r]);
                // Every cell is text. Dates become yyyy-MM-dd HH:mm:ss, null becomes an empty
                // cell, and other values use their ToString, so numbers are not stored as numbers.
                row.CreateCell(i).SetCellValue(value is DateTime date ? date.ToString("yyyy-MM-dd HH:mm:ss") : value?.ToString() ?? string.Empty);
            }
        }

        using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            workbook.Write(stream);
        }

        // The work runs synchronously; the returned task is already complete.
        return Task.CompletedTask;
    }
}
