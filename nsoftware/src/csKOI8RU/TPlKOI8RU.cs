/*
 * Sets up TPlKOI8RU on TPlASCII with literal strings for its aliases, category, description and
 * class name, plus a nested MetaClass singleton whose @new builds instances. That singleton
 * reaches SBChSConvBase.__Global.RegisterCharset from the static constructor and from
 * __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csKOI8RU
{
	public class TPlKOI8RU : TPlASCII
	{
		static TPlKOI8RU()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Three comma-separated names; unlike several sibling classes, the list has no purely
			// numeric entry.
			String a = "koi8-ru,csKOI8RU,koi8ru";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Cyrillic";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Cyrillic/Russian-Belarusian-Ukrainian (KOI8-RU)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlKOI8RU";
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
				return new TPlKOI8RU();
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
			SBChSConvBase.__Global.RegisterCharset(TPlKOI8RU.MetaClass.Instance);
		}
	}
}
