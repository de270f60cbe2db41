/*
 * Declares TPlKOI8T over TPlASCII with fixed alias, category, description and class-name strings
 * and a nested MetaClass whose single Instance creates objects through @new. The static
 * constructor and __Global.Initialize both hand that Instance to
 * SBChSConvBase.__Global.RegisterCharset.
 */
using System;
using SBChSConvBase;

namespace csKOI8T
{
	public class TPlKOI8T : TPlASCII
	{
		static TPlKOI8T()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// A single alias, so this string holds no comma at all.
			String a = "koi8-t";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Cyrillic";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Cyrillic/Tajik (KOI8-T)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlKOI8T";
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
				return new TPlKOI8T();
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
			SBChSConvBase.__Global.RegisterCharset(TPlKOI8T.MetaClass.Instance);
		}
	}
}
