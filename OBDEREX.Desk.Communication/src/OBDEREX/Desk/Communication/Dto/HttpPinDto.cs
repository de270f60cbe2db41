using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Communication.Dto;

/// <summary>HTTP Pin transfer object.</summary>
[ExcludeFromCodeCoverage(Justification = "Dto")]
public class HttpPinDto
{
    /// <summary>Gets or sets the pin string.</summary>
    /// <value>The pin string.</value>
    public string Pin { get; set; }
}
