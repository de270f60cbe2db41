using System.Runtime.Serialization;

namespace OBDEREX.Desk.Models.Proste.WiazaniaJezykowe
{
    /// <summary>
    /// Model do danych uzupełnianego parametru
    /// </summary>
    [DataContract]
    public class InputPropertyModel : GrupaJezykowaInput
    {
        [DataMember]
        public string Value { get; set; } = string.Empty;

        [DataMember]
        public string? Description { get; set; }

        [DataMember]
        public string Nazwa { get; set; } = string.Empty;
    }

    /// <summary>
    /// Model do danych uzupełnianego parametru typu tekst
    /// </summary>
    [DataContract]
    public class InputTextPropertyModel : InputPropertyModel
    {
    }

    /// <summary>
    /// Model do danych separatora (nowa linia albo tag separatora grupy)
    /// </summary>
    [DataContract]
    public class InputSeparatorPropertyModel : InputPropertyModel
    {
        [DataMember]
        public bool IsnNewLine { get; set; }
    }
}
