using System.Runtime.Serialization;

namespace OBDEREX.Desk.Models.Proste.WiazaniaJezykowe
{
    /// <summary>
    /// Model do danych typu grupy parametrów
    /// </summary>
    [DataContract]
    public class TypPola
    {
        /// <summary>
        /// Referenced from GrupaJezykowa.WybranyTypPola; cloning the group shares this instance.
        /// </summary>
        [DataMember]
        public string? Nazwa { get; set; }

        [DataMember]
        public string? Ikona { get; set; }
    }
}
