/*
 * Holds one named group of input fields for data-contract serialization, and copies it so the copy
 * gets its own Inputs list holding a copy of each input. The KnownType attributes let the
 * serializer read and write the derived input types stored in Inputs.
 */
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Models.Proste.WiazaniaJezykowe
{
    /// <summary>
    /// Model do danych grupy parametrów
    /// </summary>
    [DataContract]
    [KnownType(typeof(InputPropertyModel))]
    [KnownType(typeof(InputSelectPropertyModel))]
    [KnownType(typeof(InputTextPropertyModel))]
    [KnownType(typeof(InputRangePropertyModel))]
    [KnownType(typeof(InputSeparatorPropertyModel))]
    public class GrupaJezykowa : System.ICloneable
    {
        [DataMember]
        public string? Nazwa { get; set; }

        [DataMember]
        public string? Ikona { get; set; }

        [DataMember]
        public string? PrefixStart { get; set; }

        [DataMember]
        public string? PrefixStop { get; set; }

        [DataMember]
        public string? SeparatorTag { get; set; }

        [DataMember]
        public string? Podglad { get; set; }

        [DataMember]
        public TypPola? WybranyTypPola { get; set; }

        /// <summary>
        /// Lista inputow (pol wymaganych do uzupelnienia)
        /// </summary>
        [DataMember]
        public List<GrupaJezykowaInput> Inputs { get; set; } = new List<GrupaJezykowaInput>();

        /// <summary>
        /// Tworzenie kopii wartości grupy atrybutów wraz z jej inputami (polami wewnętrznymi).
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies each field shallowly, so at this point the clone shares the
            // Inputs list and the WybranyTypPola object with the source.
            GrupaJezykowa clonedGrupa = (GrupaJezykowa)MemberwiseClone();
            // Give the clone a new list first; otherwise the adds below would append to the
            // source's own list.
            clonedGrupa.Inputs = [];

            foreach (GrupaJezykowaInput input in Inputs)
            {
                // Each input's Clone is a MemberwiseClone of its runtime type, so list fields
                // inside derived inputs, such as SourceOfValues, stay shared with the source.
                clonedGrupa.Inputs.Add((GrupaJezykowaInput)input.Clone());
            }

            return clonedGrupa;
        }
    }
}
