/*
 * Response holding EtykietyXml strings, initialised to an empty list. ToString prefixes the type
 * name, joins the strings with newlines and treats a null list as empty.
 */
using System;
using System.Collections.Generic;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

public class WydrukKorespondencjiPrzychodzacejResponse : ResponseBase
{
    public List<string> EtykietyXml { get; set; } = new List<string>();

    public override string ToString()
    {
        return "WydrukKorespondencjiPrzychodzacejResponse " +
               string.Join(Environment.NewLine, EtykietyXml ?? new List<string>());
    }
}
