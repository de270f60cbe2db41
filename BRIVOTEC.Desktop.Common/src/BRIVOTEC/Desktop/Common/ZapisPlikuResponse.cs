/*
 * Response that adds a single UrlDoFileRepository string to ResponseBase.
 */
using System.Diagnostics.CodeAnalysis;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

[ExcludeFromCodeCoverage]
public class ZapisPlikuResponse : ResponseBase
{
    public string UrlDoFileRepository { get; set; }
}
