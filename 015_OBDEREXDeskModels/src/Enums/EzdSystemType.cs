namespace OBDEREX.Desk.Models.Enums
{
    /// <summary>
    /// Typ systemu ezd
    /// </summary>
    public enum EzdSystemType
    {
        /// <summary>
        /// Reprezentuje system RP.
        /// </summary>
        RP = 0,

        /// <summary>
        /// Reprezentuje system GARVATRA.
        /// </summary>
        GARVATRA = 1,

        /// <summary>
        /// Reprezentuje nieznany system.
        /// </summary>
        UNKNOWN = 2,
    }
}
