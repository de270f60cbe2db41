using OBDEREX.Desk.Models.Enums;
using System.Collections.Generic;

namespace OBDEREX.Desk.Models.Proste.Wiazania.Interface
{
    /// <summary>
    /// Interfejs dla zapisu obiektów
    /// </summary>
    public interface IWiazanieAtrybut
    {
        //Lista metatagów atrybutu szablonu
        Dictionary<string, MetaTagAtrybutuSzablonu> MetaTagi { get; }

        /// <summary>
        /// Metadane mapowane z atrybutu szablonu.
        /// </summary>
        MetaTagAtrybutuSzablonu? AtrybutWypelnienia { get; }

        /// <summary>
        /// Identyfikator atrybutu szablonu tylko do odczytu
        /// </summary>
        /// <remarks>
        /// Wartość null, jeżeli atrybut nie jest gotowy do użycia.
        /// </remarks>
        string? IdWiazaniaAtrybut { get; }

        /// <summary>
        /// Metoda stosowana w programistycznej konfiguracji wiązania szablonu. 
        /// Przerywa konfigurowanie pozostałych atrybutów i powraca do konfigurowania szablonu.
        /// </summary>
        /// <returns>Wracamy do konfigurowania szablonu.</returns>
        WiazanieSzablonu Dodaj();

        /// <summary>
        /// Implemented in WiazanieAtrybutBase as returning IdWiazaniaAtrybut, which may be null.
        /// </summary>
        string? GetWiazanieId();

        /// <summary>
        /// Base implementation falls back to the id when no name is set.
        /// </summary>
        string? GetNazwaWyswietlana();
        /// <summary>
        /// Base implementation falls back to the display name and then the id.
        /// </summary>
        string? GetOpis();
    }

    /// <summary>
    /// Interfejs dla zapisu obiektów
    /// </summary>
    /// <typeparam name="TType"></typeparam>
    public interface IWiazanieAtrybut<out TType> : IWiazanieAtrybut
    {
        /// <summary>
        /// Metoda konfigurująca id 
        /// atrybutu szablonu
        /// </summary>
        /// <param name="idWiazaniaAtrybut"></param>
        /// <returns>Zwracany jest typ dziedziczący po tej klasie</returns>
        public TType DodajIdWiazaniaAtrybut(string idWiazaniaAtrybut);

        /// <summary>
        /// Metoda konfigurująca MetaTag atrybutu szablonu
        /// </summary>
        /// <param name="metaTag"></param>
        /// <returns>Zwracany jest typ dziedziczący po tej klasie</returns>
        public TType DodajMetaTag(MetaTagAtrybutuSzablonu metaTag);

        /// <summary>
        /// Metoda konfigurująca MetaTag atrybutu szablonu
        /// </summary>
        /// <param name="nazwa"></param>
        /// <param name="wartoscDomyslna"></param>
        /// <param name="typMetaTagu"></param>
        /// <returns>Zwracany jest typ dziedziczący po tej klasie</returns>
        public TType DodajMetaTag(string nazwa, string wartoscDomyslna = "", MetaTagiAtrybutuSzablonuEnum typMetaTagu = MetaTagiAtrybutuSzablonuEnum.Zewnetrzne);
    }
}
