/*
 * A named, typed group of template files with a lookup from a language to its file name.
 */
using System.Collections.Generic;

namespace OBDEREX.Desk.Common.TemplateManagement.Abstractions
{
    public interface ITemplatePackage
    {
        string TemplateName { get; }

        string TemplateType { get; }

        List<ITemplateFile> Templates { get; }

        string GetFileNameFor(string language);
    }
}
