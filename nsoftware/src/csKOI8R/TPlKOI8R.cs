/*
 * Defines TPlKOI8R, a TPlASCII subclass whose overrides return constant alias, category,
 * description and class-name strings. A nested MetaClass keeps one Instance that makes objects
 * with @new, and the static constructor and __Global.Initialize pass it to
 * SBChSConvBase.__Global.RegisterCharset.
 */
using System;
using SBChSConvBase;

namespace csKOI8R
{
	public class TPlKOI8R : TPlASCII
	{
		static TPlKOI8R()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Six comma-separated names in one literal, the last a purely numeric entry.
			String a = "koi8-r,csKOI8R,koi,koi8,koi8r,20866";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Cyrillic";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Cyrillic (KOI8-R)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlKOI8R";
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
				return new TPlKOI8R();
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
			SBChSConvBase.__Global.RegisterCharset(TPlKOI8R.MetaClass.Instance);
		}
	}
}
