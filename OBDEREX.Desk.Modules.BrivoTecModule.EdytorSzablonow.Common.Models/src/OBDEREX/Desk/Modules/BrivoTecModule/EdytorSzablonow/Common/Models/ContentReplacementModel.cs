/*
 * Holds one named replacement, with its value and a Required flag, and exposes it through
 * IContentReplacementObject. The copying constructor takes the name and value from another model,
 * but Required comes only from its own argument, which defaults to false.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models;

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
    /// A null viewModel throws NullReferenceException here, because its properties are read before
    /// the chained constructor runs.
    /// </summary>
    public ContentReplacementModel(ContentReplacementModel viewModel, bool required = false) : this(viewModel.ReplacementName, viewModel.ReplacementValue, required)
    {
    }
}
