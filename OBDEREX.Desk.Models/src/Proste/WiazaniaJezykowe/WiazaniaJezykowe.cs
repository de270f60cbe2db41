/*
 * Top-level serializable container that names a set of language bindings and holds their groups.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Models.Proste.WiazaniaJezykowe
{
    /// <summary>
    /// Model do danych wiązań jezykowych
    /// </summary>
    [DataContract]
    public class WiazaniaJezykowe
    {
        [DataMember]
        public string? Nazwa { get; set; }

        /// <summary>
        /// Stored separately and not derived from GrupyJezykowe.Count.
        /// </summary>
        [DataMember]
        public int Ilosc { get; set; }

        [DataMember]
        public List<GrupaJezykowa> GrupyJezykowe { get; set; } = new List<GrupaJezykowa>();
    }
}
