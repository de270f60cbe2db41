/*
 * Represents a named replacement value for template content, with a Required flag.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;
public interface IContentReplacementObject
{
    string ReplacementName { get; set; }
    string ReplacementValue { get; set; }
    bool Required { get; set; }
}
