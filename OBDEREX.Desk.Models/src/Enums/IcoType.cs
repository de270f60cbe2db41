namespace OBDEREX.Desk.Models.Enums
{
    /// <summary>
    /// Typy wykorzystywanych ikon na aplikacji(np.w kolejkach).
    /// </summary>
    public enum IcoType
    {
        /// <summary>
        /// Ikona nie określona.
        /// </summary>
        UNKNOWN = 0,
        /// <remarks>
        /// Ikona stosowana np. w powiadomieniach.
        /// </remarks>
        DEFAULT = 1,

        /// <summary>
        /// Informacja.
        /// </summary>
        Information = 2,

        /// <summary>
        /// Ostrzeżenie lub przestroga.
        /// </summary>
        Warning = 3,

        /// <summary>
        /// Błąd.
        /// </summary>
        Error = 4,

        /// <summary>
        /// Błąd negatywny niemalże śmiertelny.
        /// </summary>
        Fatal = 5,

        /// <summary>
        /// Informacje dla twórców aplikacji (D).
        /// </summary>
        Debug = 6,

        /// <summary>
        /// Informacje diagnostyczne.
        /// </summary>
        Verbose = 7,
        /// <summary>
        /// Values after this one are numbered implicitly: Drukowanie is 9 and Podpisywanie is 10.
        /// Inserting a member before them renumbers them, which changes any stored numeric value.
        /// </summary>
        EdycjaPliku = 8,
        Drukowanie,
        Podpisywanie,
        Info = Information,
        Success = 11,
        Edit = 12,
        DiagnosticError = 13,
        DiagnosticWarning = 14
    }
}
