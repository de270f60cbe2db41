/*
 * Describes one metatag of a template attribute: its type, whether a value is required, its name
 * and its default value. Setters are private, so state changes only through the builder methods,
 * and each of them returns the same instance so calls can be chained.
 */
using OBDEREX.Desk.Models.Proste.Wiazania.Interface;

namespace OBDEREX.Desk.Models.Proste.Wiazania
{
    public class MetaTagAtrybutuSzablonu
    {

        
        public MetaTagiAtrybutuSzablonuEnum TypMetaTagu { get; private set; }
        public bool Wymagane { get; private set; } = false;
        public string Nazwa { get; private set; } = string.Empty;
        public string WartoscDomyslna { get; private set; } = string.Empty;
        
        public bool GetCzyWymagane()
        {
            return Wymagane;
        }
        
        /// <summary>
        /// The parameter defaults to true, so a bare call marks the metatag as required.
        /// </summary>
        public MetaTagAtrybutuSzablonu WartoscWymagana(bool wymagane = true)
        {
            Wymagane = wymagane;
            return this;
        }
        
        public MetaTagAtrybutuSzablonu DodajTypMetaTagu(MetaTagiAtrybutuSzablonuEnum typMetaTagu)
        {
            
            TypMetaTagu = typMetaTagu;
            return this;
        }
        /// <summary>
        /// This also overwrites WartoscDomyslna. Calling DodajWartoscDomyslna first and then
        /// DodajNazwe with only a name resets the default to an empty string, so set the default
        /// after the name or pass it here.
        /// </summary>
        public MetaTagAtrybutuSzablonu DodajNazwe(string nazwa, string wartoscDomyslna = "")
        {
            Nazwa = nazwa;
            WartoscDomyslna = wartoscDomyslna;
            return this;
        }
        
            public MetaTagAtrybutuSzablonu DodajWartoscDomyslna(string wartoscDomyslna)
        {
            WartoscDomyslna = wartoscDomyslna;
            return this;
        }
        
        
    }
}
