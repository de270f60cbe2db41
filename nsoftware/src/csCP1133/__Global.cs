/*
 * Hands the TPlCP1133 MetaClass singleton to RegisterCharset; Initialize does this only while
 * bIsInit is false.
 */
using System.Runtime.CompilerServices;



namespace csCP1133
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
            SBChSConvBase.__Global.RegisterCharset(csCP1133.TPlCP1133.MetaClass.Instance);
        }
    }
}
