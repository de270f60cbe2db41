/*
 * Registers the TPlCP1006 MetaClass singleton with RegisterCharset; Initialize does so only while
 * bIsInit is false.
 */
using System.Runtime.CompilerServices;



namespace csCP1006
{
    public static class __Global
    {
        
        internal static bool bIsInit = false;
        public static void Initialize()
        {
            if (!bIsInit)
            {
                InternalInitialize();
                // The flag is set after the call, so a registration that throws is retried by the
                // next Initialize.
                bIsInit = true;
            }
        }

        internal static void InternalInitialize()
        {
            SBChSConvBase.__Global.RegisterCharset(csCP1006.TPlCP1006.MetaClass.Instance);
        }
    }
}
