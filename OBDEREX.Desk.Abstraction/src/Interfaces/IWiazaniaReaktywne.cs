/*
 * Property contract with string type, id and display fields, a count, a required flag and a
 * Material icon kind.
 */
using Material.Icons;

namespace OBDEREX.Desk.Abstraction.Interfaces;

public interface IWiazaniaReaktywne
{
  public string Type { get; set; }
  public string WiazanieId { get; set; }
  public string NazwaWyswietlana { get; set; }
  public string Opis { get; set; }
  public int Count { get; set; }
  public bool Wymagane { get; set; }
  public MaterialIconKind Ico { get; set; }
}
