/*
 * Gives TPlMacCeltic on TPlASCII literal strings for aliases, category, description and class
 * name, and a nested MetaClass whose one Instance builds objects through @new. That Instance is
 * passed to SBChSConvBase.__Global.RegisterCharset by the static constructor and by
 * __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csMacCeltic
{
	public class TPlMacCeltic : TPlASCII
	{
		static TPlMacCeltic()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "x-mac-celtic,macceltic";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Central European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Celtic (Mac)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlMacCeltic";
			return a;
		}
		
		
		public class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance;
			protected MetaClass() {}
			static MetaClass()
			{
				// Built once, when MetaClass is first touched; every later read of Instance
				// returns this same object.
				Instance = new MetaClass();
			}
			public override Object @new()
			{
				return new TPlMacCeltic();
			}
		}
   	}

	public static class __Global
	{
		public static void Initialize()
		{
			if ( !bIsInit )
			{
				InternalInitialize();
				bIsInit = true;
			}
		}
		internal static bool bIsInit = false;
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacCeltic.MetaClass.Instance);
		}
	}
}
