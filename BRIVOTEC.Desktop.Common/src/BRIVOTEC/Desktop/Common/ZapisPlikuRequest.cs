using System.Diagnostics.CodeAnalysis;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

[ExcludeFromCodeCoverage]
public class ZapisPlikuRequest : RequestBase
{
    /// <summary>
    /// Parameterless constructor kept for serializers.
    /// </summary>
    public ZapisPlikuRequest()
    {
    }

    /// <summary>
    /// Request of a streamed upload: the content travels separately, not in File.
    /// </summary>
    public ZapisPlikuRequest(string token) : base(token)
    {
    }

    public ZapisPlikuRequest(string token, string file) : base(token)
    {
        File = file;
    }

    public string File { get; set; }
}
