/*
 * Registers the TPlMacCyrillic meta-class with SBChSConvBase through Initialize, whose bIsInit
 * flag skips repeat calls.
 */
using SBChSConvBase;

namespace csMacCyrillic
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacCyrillic.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			if (! bIsInit)
			{
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
