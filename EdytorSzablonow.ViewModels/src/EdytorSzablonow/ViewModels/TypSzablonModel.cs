/*
 * Data-contract model of a template type holding a key, a name, and a decimal width and height,
 * with no behavior.
 */
using System.Runtime.Serialization;

namespace EdytorSzablonow.ViewModels;

[DataContract]
public class TypSzablonModel
{
    [DataMember]
    public string Key { get; set; }

    [DataMember]
    public string Nazwa { get; set; }

    [DataMember]
    public decimal Szerokosc { get; set; }

    [DataMember]
    public decimal Wysokosc { get; set; }
}
