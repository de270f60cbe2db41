using System;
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
    public class GrupaJezykowaInput : System.ICloneable
    {
        /// <summary>
        /// Tworzenie kopii wartości inputa(pola wewnętrznego).
        /// </summary>
        public object Clone()
        {
            // This is a shallow copy: list properties of derived inputs, such as SourceOfValues,
            // stay shared with the original.
            return this.MemberwiseClone();
        }
    }
}
