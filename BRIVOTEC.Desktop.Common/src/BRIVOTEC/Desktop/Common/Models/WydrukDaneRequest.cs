/*
 * Request that passes a token to RequestBase and adds a TypOperacji, set at construction and
 * settable afterwards.
 */
using System.Diagnostics.CodeAnalysis;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common.Models;

[ExcludeFromCodeCoverage]
public class WydrukDaneRequest : RequestBase
{
    public WydrukDaneRequest(string token, TypOperacji typOperacji) : base(token)
    {
        TypOperacji = typOperacji;
    }

    public TypOperacji TypOperacji { get; set; }
}
