/*
 * Holds one named group of template bindings: an id checked at construction, an optional
 * description and display name, and the list Pola of WiazanieSzablonu children. NoweWiazanie
 * creates each child with a reference back to this object. The child's fluent methods can
 * therefore return here, and a chain continues at the group level.
 */
using OBDEREX.Desk.Models.Proste.Wiazania.AtrybutyWiazania;
using OBDEREX.Desk.Models.Proste.Wiazania.Interface;

namespace OBDEREX.Desk.Models.Proste.Wiazania
{
    public class Wiazania
    {
        internal string WiazanieId { get; private set; }
        internal string Opis { get; private set; } = string.Empty;
        internal string NazwaWyswietlana { get; private set; }
        internal  List<WiazanieSzablonu> Pola { get; private set; } = new List<WiazanieSzablonu>();
        /// <summary>
        /// Null, empty or whitespace-only ids throw ArgumentException, while the description and
        /// display name may be empty.
        /// </summary>
        public Wiazania(string wiazanieId, string opis = "", string nazwaWyswietlana = "")
        {
            if (string.IsNullOrWhiteSpace(wiazanieId))
            {
                throw new ArgumentException("Wartość id wymagana.", nameof(wiazanieId));
            }

            Opis = opis;
            WiazanieId = wiazanieId;
            NazwaWyswietlana = nazwaWyswietlana;
        }
        public string GetNazwaWyswietlana()
        {
            return NazwaWyswietlana;
        }
        /// <summary>
        /// Returns the list itself rather than a copy, so callers that add or remove items change
        /// this object's bindings.
        /// </summary>
        public List<WiazanieSzablonu> GetPola()
        {
            return Pola;
        }
        public Wiazania DodajNazweWyswietlana(string nazwaWyswietlana)
        {
            NazwaWyswietlana = nazwaWyswietlana;
            return this;
        }

        public Wiazania DodajOpis(string opis)
        {
            Opis = opis;
            return this;
        }

        public Wiazania NoweWiazanie(string idWiazanie, Action<WiazanieSzablonu> wiazanie)
        {
            return NoweWiazanie(idWiazanie, string.Empty, wiazanie);
        }

        /// <summary>
        /// The child is added to Pola before the callback runs. It is therefore already in the list
        /// while it is being configured, and it stays there even if the callback throws.
        /// </summary>
        public Wiazania NoweWiazanie(string idWiazanie, string opis, Action<WiazanieSzablonu> wiazanie)
        {
            var ws = new WiazanieSzablonu(this).DodajIdWiazaniaSzablonu(idWiazanie).DodajOpis(opis);
            Pola.Add(ws);
            wiazanie(ws);

            return this;
        }

        public string GetWiazanieId()
        {
            return WiazanieId;
        }

        public string GetOpis()
        {
            return Opis ?? string.Empty;
        }
    }
}
