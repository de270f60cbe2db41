/*
 * Passes the TPlCP037 MetaClass singleton to RegisterCharset, and Initialize does so only while
 * bIsInit is false.
 */
using System.Runtime.CompilerServices;



namespace csCP037
{
    public static class __Global
    {
        
        internal static bool bIsInit = false;
        public static void Initialize()
        {
            if (!bIsInit)
            {
                InternalInitialize();
                // Setting the flag only after the call means a failed registration is tried again
                // on the next Initialize.
                bIsInit = true;
            }
        }

        internal static void InternalInitialize()
        {
            SBChSConvBase.__Global.RegisterCharset(csCP037.TPlCP037.MetaClass.Instance);
        }
    }
}
