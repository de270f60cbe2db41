/*
 * Response carrying Tokeny as a string sequence, plus the NumerSeryjnyCertyfikatu and
 * UrlSerweraTSA strings, on top of ResponseBase.
 */
using System.Collections.Generic;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

public class DaneHurtowePodpisuResponse : ResponseBase
{
    public IEnumerable<string> Tokeny { get; set; }

    public string NumerSeryjnyCertyfikatu { get; set; }

    public string UrlSerweraTSA { get; set; }
}
