/*
 * Defines TPlMacCentralEuropean over TPlASCII with fixed alias, category, description and
 * class-name strings, plus a nested MetaClass singleton whose @new creates instances. The static
 * constructor and __Global.Initialize each pass that singleton to
 * SBChSConvBase.__Global.RegisterCharset.
 */
using System;
using SBChSConvBase;

namespace csMacCentralEuropean
{
	public class TPlMacCentralEuropean : TPlASCII
	{
		static TPlMacCentralEuropean()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Eight names in one comma-separated literal, with a single purely numeric entry among
			// them; a change here alters every name this class reports.
			String a = "x-mac-ce,mac-ce,x-mac-centeuro,cmac,macce,maccentraleurope,10029,x-mac-latin2";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Central European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Central European (Mac)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlMacCentralEuropean";
			return a;
		}
		
		
		public class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance;
			protected MetaClass() {}
			static MetaClass()
			{
				Instance = new MetaClass();
			}
			public override Object @new()
			{
				return new TPlMacCentralEuropean();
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
			SBChSConvBase.__Global.RegisterCharset(TPlMacCentralEuropean.MetaClass.Instance);
		}
	}
}
