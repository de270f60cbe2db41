/*
 * One template file on disk: its language, full file name and FileInfo.
 */
using System.IO;

namespace OBDEREX.Desk.Common.TemplateManagement.Abstractions;

public interface ITemplateFile
{
    public string LanguageType { get; set; }
    
    public string FileName { get; set; }

    public FileInfo Info { get; }
}
