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

        Unknown = UNKNOWN,
        EzdGarvatra = GARVATRA,
        Ezd = 3,
        Ezd3 = Ezd,
        BrivoTec = 4,
        BrivoTecFm = BrivoTec,
        Desk = 5,
        ND_Desk = 6,
        System = 7,
        Drukarnia = 8,
        AutoProg = 9,
        Cp = 10,
        Eod = 11,
        GK = 12,
        Local = 13,
        RobotProces = 14,
        RobotProces1 = RobotProces,
        ZarzadzanieKorespondencja = 15,
        None = 16,
        Null = 17,

        /// <summary>
        /// Wszystkie systemy (filtr).
        /// </summary>
        All = 100,
    }
}
