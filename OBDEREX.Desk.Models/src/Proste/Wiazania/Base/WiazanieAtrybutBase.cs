using OBDEREX.Desk.Models.Proste.Wiazania.AtrybutyWiazania;
using OBDEREX.Desk.Models.Proste.Wiazania.Interface;
using System;
using System.Collections.Generic;

namespace OBDEREX.Desk.Models.Proste.Wiazania.Base
{
    /// <summary>
    /// Bazowa reprezentacja atrybutu szablonu do wiązania
    /// </summary>
    /// <typeparam name="TType">Typ dziedziczący za <seealso cref="WiazanieAtrybutBase{TType}"/></typeparam>
    public abstract class WiazanieAtrybutBase<TType> : IWiazanieAtrybut<TType> where TType : class
    {
        /// <summary>
        /// Konstruktor tylko z parametrem idWiazania
        /// </summary>
        /// <param name="idWiazania"></param>
        /// <param name="wiazanieSzablonu"></param>
        /// <exception cref="ArgumentException"></exception>
        protected WiazanieAtrybutBase(string idWiazania, WiazanieSzablonu wiazanieSzablonu)
        {
            // An empty or null id is rejected here, so an attribute built with this constructor
            // always has an id; the other constructor leaves IdWiazaniaAtrybut null until
            // DodajIdWiazaniaAtrybut is called.
            if (string.IsNullOrEmpty(idWiazania))
            {
                throw new ArgumentException("Wartość id wymagana.", nameof(idWiazania));
            }

            this.IdWiazaniaAtrybut = idWiazania;
            this.WiazanieSzablonu = wiazanieSzablonu;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="wiazanieSzablonu"></param>
        protected WiazanieAtrybutBase(WiazanieSzablonu wiazanieSzablonu)
        {
            // No id is set here, so IdWiazaniaAtrybut stays null and GetNazwaWyswietlana and
            // GetOpis return null until an id or name is given.
            this.WiazanieSzablonu = wiazanieSzablonu;
        }

        /// <summary>
        /// Odniesienie do instancji WiazanieSzablonu do której należy atrybut szablonu.
        /// </summary>
        internal WiazanieSzablonu WiazanieSzablonu { get; }

        /// <summary>
        /// Mapa meta tagów atrybutu.
        /// </summary>
        public abstract Dictionary<string, MetaTagAtrybutuSzablonu> MetaTagi { get; }
        /// <summary>
        /// Czy atrybut wymagany obecny w szablonie HTML?
        /// </summary>
        public bool Wymagany { get; private set; }

        /// <summary>
        /// Label atrybutu szablonu.
        /// </summary>
        public string? NazwaWyswietlana { get; private set; }

        /// <summary>
        /// Opis (podpowiedź z szablonu).
        /// </summary>
        public string? Opis { get; set; }

        /// <summary>
        /// Metadane mapowane z atrybutu szablonu.
        /// </summary>
        public MetaTagAtrybutuSzablonu? AtrybutWypelnienia { get; private set; }

        /// <summary>
        /// Identyfikator atrybutu szablonu tylko do odczytu
        /// </summary>
        /// <remarks>
        /// Wartość null, jeżeli atrybut nie jest gotowy do użycia.
        /// </remarks>
        public string? IdWiazaniaAtrybut { get; internal set; }

        /// <summary>
        /// Metoda stosowana w programistycznej konfiguracji wiązania szablonu.
        /// Przerywa konfigurowanie pozostałych atrybutów i powraca do konfigurowania szablonu.
        /// </summary>
        /// <returns>Wracamy do konfigurowania szablonu.</returns>
        public virtual WiazanieSzablonu Dodaj() => this.WiazanieSzablonu;

        public string? GetWiazanieId() => this.IdWiazaniaAtrybut;
        /// <summary>
        /// Falls back to the id when no display name was set.
        /// </summary>
        public string? GetNazwaWyswietlana() => this.NazwaWyswietlana ?? this.IdWiazaniaAtrybut;
        /// <summary>
        /// Falls back in order Opis, NazwaWyswietlana, id; SetOpis stores an empty string rather
        /// than null, so after SetOpis the fallback never applies.
        /// </summary>
        public string? GetOpis() => this.Opis ?? NazwaWyswietlana ?? IdWiazaniaAtrybut;

        /// <summary>
        /// The base version accepts null or empty ids; AtrybutSzablonuTresci hides this with a
        /// checking version, but a call through IWiazanieAtrybut&lt;TType&gt; reaches this one.
        /// </summary>
        public virtual TType DodajIdWiazaniaAtrybut(string idWiazaniaAtrybut)
        {
            this.IdWiazaniaAtrybut = idWiazaniaAtrybut;
            // The cast yields null if the runtime type is not TType, so derived classes must pass
            // themselves as TType.
            return this as TType;
        }

        public virtual TType DodajMetaTag(MetaTagAtrybutuSzablonu metaTag)
        {
            // Dictionary.Add throws ArgumentException when a meta tag with the same Nazwa is
            // already present, so each name may be added only once.
            this.MetaTagi.Add(metaTag.Nazwa, metaTag);

            return this as TType;
        }

        public virtual TType DodajMetaTag(string nazwa, string wartoscDomyslna = "", MetaTagiAtrybutuSzablonuEnum typMetaTagu = MetaTagiAtrybutuSzablonuEnum.Zewnetrzne)
        {
            this.DodajMetaTag(new MetaTagAtrybutuSzablonu().DodajNazwe(nazwa, wartoscDomyslna).DodajTypMetaTagu(typMetaTagu));

            return this as TType;
        }

        public virtual TType SetNazwaWyswietlana(string nazwaWyswietlana)
        {
            this.NazwaWyswietlana = nazwaWyswietlana;

            return this as TType;
        }

        public virtual TType SetOpis(string opis)
        {
            // A null argument is stored as an empty string.
            this.Opis = opis ?? string.Empty;

            return this as TType;
        }

        public virtual TType AtrybutMetaTaguWypelnienia(MetaTagAtrybutuSzablonu atrybutWypelnienia)
        {
            this.AtrybutWypelnienia = atrybutWypelnienia;

            return this as TType;
        }

        public virtual TType AtrybutMetaTaguWypelnienia(string nazwa, string wartoscDomyslna = "",
            MetaTagiAtrybutuSzablonuEnum typMetaTagu = MetaTagiAtrybutuSzablonuEnum.Zewnetrzne, bool wymagany = false)
        {
            // Replaces any earlier fill meta tag; only one is kept per attribute.
            this.AtrybutMetaTaguWypelnienia(new MetaTagAtrybutuSzablonu().DodajNazwe(nazwa, wartoscDomyslna)
                                                      .DodajTypMetaTagu(typMetaTagu)
                                                      .WartoscWymagana(wymagany));

            return this as TType;
        }

        public virtual void AtrybutWymagany()
        {
            // Once set, Wymagany is never reset to false by this class.
            this.Wymagany = true;
        }
    }
}
