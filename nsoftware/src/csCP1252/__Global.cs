/*
 * Passes the TPlCP1252 MetaClass singleton to RegisterCharset; Initialize does so only while
 * bIsInit is false.
 */
using System.Runtime.CompilerServices;



namespace csCP1252
{
    public static class __Global
    {
        
        internal static bool bIsInit = false;
        public static void Initialize()
        {
            if (!bIsInit)
            {
                InternalInitialize();
                // Setting the flag after the call means a registration that throws is retried by
                // the next Initialize.
                bIsInit = true;
            }
        }

        internal static void InternalInitialize()
        {
            SBChSConvBase.__Global.RegisterCharset(csCP1252.TPlCP1252.MetaClass.Instance);
        }
    }
}
