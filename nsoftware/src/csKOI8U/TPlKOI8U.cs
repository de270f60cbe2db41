/*
 * Provides TPlKOI8U, a TPlASCII subclass returning constant alias, category, description and
 * class-name text, and a nested MetaClass singleton that makes instances via @new.
 * SBChSConvBase.__Global.RegisterCharset receives the singleton from the static constructor and
 * from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csKOI8U
{
	public class TPlKOI8U : TPlASCII
	{
		static TPlKOI8U()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Four comma-separated names, the last a purely numeric entry.
			String a = "koi8-u,csKOI8U,koi8u,21866";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Cyrillic";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Cyrillic/Ukrainian (KOI8-U)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlKOI8U";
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
				return new TPlKOI8U();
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
			SBChSConvBase.__Global.RegisterCharset(TPlKOI8U.MetaClass.Instance);
		}
	}
}
