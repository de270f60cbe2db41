/*
 * A settable implementation of a template package, filled in by TemplateManager.
 */
using System.Collections.Generic;
using System.Linq;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;

namespace OBDEREX.Desk.Common.TemplateManagement.Implementations;

public class TemplatePackage : ITemplatePackage
{
    public string TemplateName { get; set; }
    
    public string TemplateType { get; set; }
    
    public List<ITemplateFile> Templates { get; set; }
    
    public string GetFileNameFor(string language)
    {
        // The language must match exactly and case-sensitively; the result is the first such
        // file's name, or null when none matches.
        return Templates.FirstOrDefault(x => x.LanguageType == language)?.FileName;
    }
}
