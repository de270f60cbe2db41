/*
 * Response returning a Token, the TypOperacji and Wydruki, a list in which each entry is a
 * string-to-string dictionary.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common.Models;

[ExcludeFromCodeCoverage]
public class WydrukDaneResponse : ResponseBase
{
    public string Token { get; set; }

    public TypOperacji TypOperacji { get; set; }

    public List<Dictionary<string, string>> Wydruki { get; set; }
}
