/*
 * Response holding Etykiety, initialised to an empty list. Each Etykieta is a flat record of a
 * DataRejestracji DateTime and five strings: KodKreskowy, NazwaInstytucji, Ulica, KodPocztowy and
 * Miasto.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

[ExcludeFromCodeCoverage]
public class WydrukKorespondencjiWychodzacejResponse : ResponseBase
{
    public IEnumerable<Etykieta> Etykiety { get; set; } = new List<Etykieta>();

    public class Etykieta
    {
        public DateTime DataRejestracji { get; set; }
        public string KodKreskowy { get; set; }
        public string NazwaInstytucji { get; set; }
        public string Ulica { get; set; }
        public string KodPocztowy { get; set; }
        public string Miasto { get; set; }
    }
}
