/*
 * Describes a numeric range input of a language group, with bounds Start and End, a current Value
 * and optional listed numbers, serialized as a data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Models.Proste.WiazaniaJezykowe
{
    /// <summary>
    /// Model do danych uzupełnianego parametru typu range
    /// </summary>
    [DataContract]
    public class InputRangePropertyModel : GrupaJezykowaInput
    {
        [DataMember]
        public int Start { get; set; }

        [DataMember]
        public int End { get; set; }

        [DataMember]
        public int Value { get; set; }

        [DataMember]
        public string? Description { get; set; }

        [DataMember]
        public string? Nazwa { get; set; }

        /// <summary>
        /// Starts empty, so a new instance never holds a null list.
        /// </summary>
        [DataMember]
        public List<int> SourceOfValues { get; set; } = new List<int>();
    }
}
