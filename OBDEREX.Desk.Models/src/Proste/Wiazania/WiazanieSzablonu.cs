/*
 * Represents one binding inside a Wiazania group and collects its attributes in AtrybutyWiazania.
 * Attributes are built in two steps. A factory method creates an attribute bound to this object
 * and adds it to the list. The overloads taking an Action then run the caller's configuration,
 * call the attribute's Dodaj and return the parent Wiazania, so one fluent chain can move from
 * group to binding to attribute and back.
 */
using OBDEREX.Desk.Models.Proste.Wiazania.AtrybutyWiazania;

namespace OBDEREX.Desk.Models.Proste.Wiazania
{
    public class WiazanieSzablonu
    {
        public WiazanieSzablonu(Wiazania wiazania, string idWiazaniaSzablonu = "", string opis = "")
        {
            _wiazania = wiazania;
            OpisSzablonu = opis;
            IdWiazaniaSzablonu = idWiazaniaSzablonu;
        }
        /// <summary>
        /// Parent group returned by Dodaj and by the Action-based attribute methods; it is set once
        /// at construction.
        /// </summary>
        private readonly Wiazania _wiazania;
        internal string IdWiazaniaSzablonu { get; private set; }
        internal string OpisSzablonu { get; private set; }
        internal List<OBDEREX.Desk.Models.Proste.Wiazania.Interface.IWiazanieAtrybut> AtrybutyWiazania { get; private set; } =
            new();
        internal string NazwaWyswietlana { get; private set; }
        public List<OBDEREX.Desk.Models.Proste.Wiazania.Interface.IWiazanieAtrybut> GetAtrybutyWiazania()
        {
            return AtrybutyWiazania;
        }

        public WiazanieSzablonu DodajIdWiazaniaSzablonu(string idWiazaniaSzablonu)
        {
            this.IdWiazaniaSzablonu = idWiazaniaSzablonu;
            return this;
        }
        public WiazanieSzablonu DodajAtrybutSzablonu(OBDEREX.Desk.Models.Proste.Wiazania.Interface.IWiazanieAtrybut atrybut)
        {
            this.AtrybutyWiazania.Add(atrybut);
            return this;
        }

        /// <summary>
        /// The attribute joins the list as soon as it is created, before the caller configures it,
        /// so an attribute left unconfigured still counts.
        /// </summary>
        public AtrybutSzablonuTresci DodajAtrybutSzablonuTresci()
        {
            var a = new AtrybutSzablonuTresci(this);
            DodajAtrybutSzablonu(a);
            return a;
        }

        public WiazanieSzablonu DodajOpis(string opis)
        {
            OpisSzablonu = opis;
            return this;
        }

        public WiazanieSzablonu SetNazwaWyswietlana(string nazwaWyswietlana)
        {
            NazwaWyswietlana = nazwaWyswietlana;
            return this;
        }


        /// <summary>
        /// A null akcja is allowed; the attribute is then added and finished with Dodaj without any
        /// configuration. The return value is the parent group rather than this binding, so further
        /// calls in the chain act on the group.
        /// </summary>
        public Wiazania DodajAtrybutSzablonuTresci(Action<AtrybutSzablonuTresci>? akcja)
        {
            var a = DodajAtrybutSzablonuTresci();
            if (akcja != null)
            {
                akcja(a);
            }

            a.Dodaj();
            return this._wiazania;
        }


        public AtrybutSzablonuWartosciLiczbowej DodajAtrybutSzablonuWartosciLiczbowejTresci()
        {
            var a = new AtrybutSzablonuWartosciLiczbowej(this);
            DodajAtrybutSzablonu(a);
            return a;
        }

        public Wiazania DodajAtrybutWartosciLiczbowej(Action<AtrybutSzablonuWartosciLiczbowej>? akcja)
        {
            var a = DodajAtrybutSzablonuWartosciLiczbowejTresci();
            if (akcja != null)
            {
                akcja(a);
            }

            a.Dodaj();
            return this._wiazania;
        }


        public AtrybutSzablonuWartosciZakresowej DodajAtrybutSzablonuWartosciZakresowejTresci()
        {
            var a = new AtrybutSzablonuWartosciZakresowej(this);
            DodajAtrybutSzablonu(a);
            return a;
        }

        public Wiazania DodajAtrybutWartosciZakresowej(Action<AtrybutSzablonuWartosciZakresowej>? akcja)
        {
            var a = DodajAtrybutSzablonuWartosciZakresowejTresci();
            if (akcja != null)
            {
                akcja(a);
            }

            a.Dodaj();
            return this._wiazania;
        }

        /// <summary>
        /// Ends a chain at binding level and steps back up to the parent group without changing
        /// anything.
        /// </summary>
        public Wiazania Dodaj()
        {
            return this._wiazania;
        }

        public string GetWiazanieId()
        {
            return IdWiazaniaSzablonu;
        }  
        /// <summary>
        /// Falls back to the id only when no display name was set (null); an empty display name is
        /// returned as it is. For example, with id "adres" and no SetNazwaWyswietlana call, the
        /// result is "adres".
        /// </summary>
        public string GetNazwaWyswietlana()
        {
            return NazwaWyswietlana ?? (IdWiazaniaSzablonu ?? string.Empty);
        }
        public string GetOpis()
        {
            return OpisSzablonu;
        }
    }
}
