/*
 * Passes the TPlCP1131 MetaClass singleton to RegisterCharset; Initialize does so only while
 * bIsInit is false.
 */
using System.Runtime.CompilerServices;



namespace csCP1131
{
    public static class __Global
    {
        
        internal static bool bIsInit = false;
        public static void Initialize()
        {
            if (!bIsInit)
            {
                InternalInitialize();
                // Setting the flag after the call lets a registration that throws be retried by
                // the next Initialize.
                bIsInit = true;
            }
        }

        internal static void InternalInitialize()
        {
            SBChSConvBase.__Global.RegisterCharset(csCP1131.TPlCP1131.MetaClass.Instance);
        }
    }
}
