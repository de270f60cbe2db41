using OBDEREX.Desk.Models.Proste.Wiazania.Base;
using System.Collections.Generic;

namespace OBDEREX.Desk.Models.Proste.Wiazania.AtrybutyWiazania
{
    /// <summary>
    /// Reprezentacja atrybutu szablonu wykrytego w szablonie (WartoscLiczbowa)
    /// </summary>
    public class AtrybutSzablonuWartosciLiczbowej : WiazanieAtrybutBase<AtrybutSzablonuWartosciLiczbowej>
    {
        #region Publiczne parametry atrybutu szablonu

        //Lista metatagów atrybutu szablonu
        public override Dictionary<string, MetaTagAtrybutuSzablonu> MetaTagi { get; } = new Dictionary<string, MetaTagAtrybutuSzablonu>();

        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="wiazanieSzablonu"></param>
        public AtrybutSzablonuWartosciLiczbowej(WiazanieSzablonu wiazanieSzablonu) : base(wiazanieSzablonu)
        {

        }

        /// <summary>
        /// Domyslna wartosc liczbowa
        /// </summary>
        public int? Domyslna { get; set; }

        /// <summary>
        /// Metoda ustawiająca domyślną wartość liczbową
        /// </summary>
        /// <param name="domyslna"></param>
        /// <returns></returns>
        public AtrybutSzablonuWartosciLiczbowej DomyslnaWartosc(int? domyslna)
        {
            // Null means no default value.
            Domyslna = domyslna;
            return this;
        }
    }
}
