using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Communication.Dto;

/// <summary>HTTP Argument transfer object.</summary>
[ExcludeFromCodeCoverage(Justification = "Dto")]
public class HttpArgumentsDto
{
    /// <summary>Gets or sets the arguments string.</summary>
    /// <value>The arguments.</value>
    public string Arguments { get; set; }
}
