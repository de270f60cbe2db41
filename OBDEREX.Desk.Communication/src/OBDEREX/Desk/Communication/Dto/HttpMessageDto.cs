using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Communication.Dto;

/// <summary>HTTP Message transfer object version 2.</summary>
[ExcludeFromCodeCoverage(Justification = "Dto")]
public class HttpMessageDto
{
    /// <summary>Gets or sets the body of the message.</summary>
    /// <value>The body.</value>
    public string[] Body { get; set; } = [];

    /// <summary>Gets or sets a value indicating whether to request a pin dialogue.</summary>
    /// <value><c>true</c> if [request pin]; otherwise, <c>false</c>.</value>
    public bool RequestPin { get; set; }

    /// <summary>Gets or sets the message category.</summary>
    /// <value>The category.</value>
    public MessageCategory category { get; set; }

    /// <summary>Gets or sets the title.</summary>
    /// <value>The title.</value>
    public string Title { get; set; } = "";
}
