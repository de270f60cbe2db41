/*
 * Describes a list-selection input of a language group, where SourceOfValues holds the choices and
 * Value the selection, serialized as a data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Models.Proste.WiazaniaJezykowe
{
    /// <summary>
    /// Model do danych uzupełnianego parametru typu lista wraz z wartośćią
    /// </summary>
    [DataContract]
    public class InputSelectPropertyModel : GrupaJezykowaInput
    {
        /// <summary>
        /// Non-nullable strings here start empty, not null.
        /// </summary>
        [DataMember]
        public string ValueToAdd { get; set; } = string.Empty;

        [DataMember]
        public string? Description { get; set; }

        /// <summary>
        /// A copy made by Clone shares this list with its source.
        /// </summary>
        [DataMember]
        public List<string> SourceOfValues { get; set; } = new List<string>();

        [DataMember]
        public string Value { get; set; } = string.Empty;

        [DataMember]
        public string Nazwa { get; set; } = string.Empty;
    }
}
