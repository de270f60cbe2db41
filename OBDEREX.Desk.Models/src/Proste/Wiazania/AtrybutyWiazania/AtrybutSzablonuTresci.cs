using OBDEREX.Desk.Models.Proste.Wiazania.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OBDEREX.Desk.Models.Proste.Wiazania.AtrybutyWiazania
{
    /// <summary>
    /// Reprezentacja atrybutu szablonu wykrytego w szablonie
    /// </summary>
    public class AtrybutSzablonuTresci : WiazanieAtrybutBase<AtrybutSzablonuTresci>
    {
        #region Publiczne parametry atrybutu szablonu

        //Lista metatagów atrybutu szablonu
        public override Dictionary<string, MetaTagAtrybutuSzablonu> MetaTagi { get; } = new Dictionary<string, MetaTagAtrybutuSzablonu>();

        #endregion

        #region Prywatne parametry atrybutu szablonu

        /// <summary>
        /// treść szablonu
        /// </summary>
        internal string? Szablon { get; private set; }

        /// <summary>
        /// Odniesienie do instancji WiazanieSzablonu do której należy atrybut szablonu.
        /// </summary>
        internal new WiazanieSzablonu WiazanieSzablonu => base.WiazanieSzablonu;

        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="wiazanieSzablonu"></param>
        public AtrybutSzablonuTresci(WiazanieSzablonu wiazanieSzablonu) : base(wiazanieSzablonu)
        {
        }

        /// <summary>
        /// Metoda konfigurująca id atrybutu szablonu
        /// </summary>
        /// <param name="idWiazaniaAtrybut"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public new AtrybutSzablonuTresci DodajIdWiazaniaAtrybut(string idWiazaniaAtrybut)
        {
            // Rejects null and empty ids before storing, unlike the base method this hides.
            if (string.IsNullOrEmpty(idWiazaniaAtrybut))
            {
                throw new ArgumentException("Wartość id wymagana.", nameof(idWiazaniaAtrybut));
            }

            this.IdWiazaniaAtrybut = idWiazaniaAtrybut;

            return this;
        }

        /// <summary>
        /// Metoda ustawiająca część szablonu
        /// </summary>
        /// <param name="szablon"></param>
        /// <returns></returns>
        public AtrybutSzablonuTresci SetSzablon(string szablon)
        {
            this.Szablon = szablon;
            return this;
        }

        /// <summary>
        /// Metoda stosowana w programistycznej konfiguracji wiązania szablonu. 
        /// Przerywa konfigurowanie pozostałych atrybutów i powraca do konfigurowania szablonu.
        /// </summary>
        /// <returns></returns>
        public override WiazanieSzablonu Dodaj()
        {
            // A template shorter than three characters cannot hold a tag of the form @x@, so
            // scanning is skipped and only the binding is returned.
            if (!string.IsNullOrEmpty(Szablon) && Szablon.Contains("@") && Szablon.Length >= 3)
            {
                var znalezioneAtrybuty = new List<string>();

                // Each match is one @...@ pair including both @ signs, and the pairs do not
                // overlap, so "@a@b@" yields only "@a@".
                foreach (Match match in Regex.Matches(Szablon, @"(@[^@]+@)"))
                {
                    // Skips names already collected, so a tag repeated in the template is added
                    // once.
                    if (!match.Success || znalezioneAtrybuty.Contains(match.Groups[1].Value)) continue;

                    // Tags configured earlier through DodajMetaTag keep their own default value
                    // and type and are not replaced.
                    if (MetaTagi.ContainsKey(match.Groups[1].Value)) continue;

                    znalezioneAtrybuty.Add(match.Groups[1].Value);
                }

                // The list is already free of duplicates from the checks above, so this step
                // changes nothing.
                znalezioneAtrybuty = znalezioneAtrybuty.Distinct().ToList();

                //Dodajemy atrybuty ze szablonu do metatagow wiazania
                znalezioneAtrybuty.ForEach(metatag =>
                {
                    if (!MetaTagi.ContainsKey(metatag))
                    {
                        // Tags found in the template get an empty default value and the Zewnetrzne
                        // type.
                        MetaTagi.Add(metatag, new MetaTagAtrybutuSzablonu().DodajNazwe(metatag, "").DodajTypMetaTagu(MetaTagiAtrybutuSzablonuEnum.Zewnetrzne));
                    }
                });
            }

            return this.WiazanieSzablonu;
        }

    }
}
