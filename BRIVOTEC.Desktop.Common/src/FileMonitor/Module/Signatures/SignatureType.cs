namespace FileMonitor.Module.Signatures
{
    /// <summary>
    /// Enumerator typu podpisu.
    /// </summary>
    public enum SignatureType
    {
        /// <summary>
        /// Podpis typu PAdES.
        /// </summary>
        PAdES = 1,
        /// <summary>
        /// Podpis typu XadES enveloping.
        /// </summary>
        XAdES_Enveloping = 2,

        /// <summary>
        /// Podpis typu XadES enveloped.
        /// </summary>
        XAdES_Enveloped = 3,

        /// <summary>
        /// Podpis typu XadES detached.
        /// </summary>
        XAdES_Detached = 4,

        /// <summary>Podpis PAdES (klucz podpisującego).</summary>
        PADES = PAdES,
        /// <summary>XAdES enveloping (postać w podpisującym XAdES).</summary>
        Enveloping = XAdES_Enveloping,
        /// <summary>XAdES enveloped (postać w podpisującym XAdES).</summary>
        Enveloped = XAdES_Enveloped,
        /// <summary>XAdES detached (postać w podpisującym XAdES).</summary>
        Detached = XAdES_Detached,
        /// <summary>XAdES-BES (klucz podpisującego XAdES dla postaci enveloping).</summary>
        XADES_BES = XAdES_Enveloping,
        /// <summary>XAdES-T (klucz podpisującego XAdES dla postaci enveloped).</summary>
        XADES_T = XAdES_Enveloped,
        /// <summary>XAdES-XL (klucz podpisującego XAdES dla postaci detached).</summary>
        XADES_XL = XAdES_Detached
    }
}
