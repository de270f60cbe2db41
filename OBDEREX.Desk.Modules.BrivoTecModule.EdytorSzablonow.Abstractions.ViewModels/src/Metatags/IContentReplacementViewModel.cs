using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.Metatags;

/// <summary>
/// Represents a view model for a content replacement object.
/// </summary>
public interface IContentReplacementViewModel : IContentReplacementObject
{
    /// <summary>
    /// Gets or sets a value indicating whether the content replacement is highlighted.
    /// </summary>
    public bool IsHighlighted { get; set; }
}
