/*
 * Holds one named replacement value for template content, with a flag marking it as required.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.ContentReplacement;

public class ContentReplacementModel : IContentReplacementObject
{
    public string ReplacementName { get; set; }
    public string ReplacementValue { get; set; }
    public bool Required { get; set; }

    public ContentReplacementModel(string replacementName, string replacementValue, bool required = false)
    {
        ReplacementName = replacementName;
        ReplacementValue = replacementValue;
        Required = required;
    }

    /// <summary>
    /// The copied model's Required flag is not carried over: the copy gets the argument here, which
    /// defaults to false.
    /// </summary>
    public ContentReplacementModel(ContentReplacementModel viewModel, bool required = false) : this(
        viewModel.ReplacementName, viewModel.ReplacementValue, required)
    {
    }
}
