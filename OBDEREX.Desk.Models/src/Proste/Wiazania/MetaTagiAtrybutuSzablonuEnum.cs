namespace OBDEREX.Desk.Models.Proste.Wiazania
{
    /// <summary>
    /// Typy metatagów atrybutu szablonu
    /// </summary>
    public enum MetaTagiAtrybutuSzablonuEnum
    {
        /// <summary>
        /// Zewnetrzne is the default type used by DodajMetaTag and by tags found in template text.
        /// </summary>
        Zewnetrzne = 0,
        Wewnetrzne = 1,
    }
}
