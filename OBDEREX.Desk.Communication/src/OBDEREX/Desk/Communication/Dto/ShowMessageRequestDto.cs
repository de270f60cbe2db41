using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Communication.Dto;

/// <summary>Show Message Request transfer object.</summary>
[ExcludeFromCodeCoverage(Justification = "Dto")]
public class ShowMessageRequestDto
{
    /// <summary>Gets or sets the category.</summary>
    /// <value>The category.</value>
    public virtual string Category { get; set; } = string.Empty;

    /// <summary>Gets or sets the state.</summary>
    /// <value>The state.</value>
    public virtual string State { get; set; } = string.Empty;

    /// <summary>Gets or sets the text.</summary>
    /// <value>The text.</value>
    public virtual string Text { get; set; } = string.Empty;

    /// <summary>Gets or sets a list of texts.</summary>
    /// <value>Represents the texts.</value>
    public virtual IList<string> Texts { get; set; } = new List<string>();

    /// <summary>Gets or sets the type.</summary>
    /// <value>The type.</value>
    public virtual string Type { get; set; } = string.Empty;
}
