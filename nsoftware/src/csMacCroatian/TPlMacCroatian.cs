/*
 * Sets up TPlMacCroatian on TPlASCII with constant alias, category, description and class-name
 * strings and a nested MetaClass whose single Instance creates objects via @new. That Instance
 * goes to SBChSConvBase.__Global.RegisterCharset from the static constructor and from
 * __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csMacCroatian
{
	public class TPlMacCroatian : TPlASCII
	{
		static TPlMacCroatian()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Three comma-separated names, with the purely numeric entry in second place.
			String a = "x-mac-croatian,10082,maccroatian";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Central European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Croatian (Mac)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlMacCroatian";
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
				return new TPlMacCroatian();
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
			SBChSConvBase.__Global.RegisterCharset(TPlMacCroatian.MetaClass.Instance);
		}
	}
}
