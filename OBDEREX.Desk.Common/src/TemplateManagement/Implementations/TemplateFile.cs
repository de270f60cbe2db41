/*
 * A plain template file record; Info builds a new FileInfo from the stored name on every read, so
 * it reflects the current disk state.
 */
using System.IO;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;

namespace OBDEREX.Desk.Common.TemplateManagement.Implementations;

public class TemplateFile : ITemplateFile
{
    private string _fileName;
    public string LanguageType { get; set; }

    public string FileName
    {
        get => _fileName;
        set => _fileName = value;
    }

    public FileInfo Info => new FileInfo(_fileName);
}
