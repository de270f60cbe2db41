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
        XAdES_Detached = 4
    }
}
