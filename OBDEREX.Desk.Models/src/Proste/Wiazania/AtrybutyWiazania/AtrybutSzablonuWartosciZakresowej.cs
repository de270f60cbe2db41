using OBDEREX.Desk.Models.Proste.Wiazania.Base;
using System.Collections.Generic;

namespace OBDEREX.Desk.Models.Proste.Wiazania.AtrybutyWiazania
{
    /// <summary>
    /// Reprezentacja atrybutu szablonu wykrytego w szablonie (WartosciZakresowe)
    /// </summary>
    public class AtrybutSzablonuWartosciZakresowej : WiazanieAtrybutBase<AtrybutSzablonuWartosciZakresowej>
    {
        #region Publiczne parametry atrybutu szablonu

        //Lista metatagów atrybutu szablonu
        public override Dictionary<string, MetaTagAtrybutuSzablonu> MetaTagi { get; } = new Dictionary<string, MetaTagAtrybutuSzablonu>();

        #endregion

        #region Parametry zakresu atrybutu szablonu

        /// <summary>
        /// Metatagów atrybutu zakresowego - startu zakresu.
        /// </summary>
        public MetaTagAtrybutuSzablonu? Start { get; private set; }

        /// <summary>
        /// Metatagów atrybutu zakresowego - Konica zakresu.
        /// </summary>
        public MetaTagAtrybutuSzablonu? Stop { get; private set; }

        #endregion


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="wiazanieSzablonu"></param>
        public AtrybutSzablonuWartosciZakresowej(WiazanieSzablonu wiazanieSzablonu) : base(wiazanieSzablonu)
        {

        }

        /// <summary>
        /// Metoda konfigurująca metatag startu zakresu
        /// </summary>
        /// <param name="atrybutWypelnienia"></param>
        /// <returns>Atrybut wiązania zakresowego</returns>
        public AtrybutSzablonuWartosciZakresowej AtrybutMetaTaguWypelnieniaStartZakresu(MetaTagAtrybutuSzablonu atrybutWypelnienia)
        {
            // Replaces any earlier start meta tag; these are stored apart from MetaTagi and
            // AtrybutWypelnienia.
            this.Start = atrybutWypelnienia;

            return this;
        }

        /// <summary>
        /// Sets the meta tag for the end of the range; a later call replaces the earlier value. No
        /// order between Start and Stop is checked.
        /// </summary>
        public AtrybutSzablonuWartosciZakresowej AtrybutMetaTaguWypelnieniaStopZakresu(MetaTagAtrybutuSzablonu atrybutWypelnienia)
        {
            this.Stop = atrybutWypelnienia;

            return this;
        }

    }
}
