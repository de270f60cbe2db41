/*
 * Passes the TPlCP1250 MetaClass singleton to RegisterCharset; Initialize does so only while
 * bIsInit is false.
 */
using System.Runtime.CompilerServices;



namespace csCP1250
{
    public static class __Global
    {
        
        internal static bool bIsInit = false;
        public static void Initialize()
        {
            if (!bIsInit)
            {
                InternalInitialize();
                // Because the flag is set after the call, a registration that throws is retried by
                // the next Initialize.
                bIsInit = true;
            }
        }

        internal static void InternalInitialize()
        {
            SBChSConvBase.__Global.RegisterCharset(csCP1250.TPlCP1250.MetaClass.Instance);
        }
    }
}
