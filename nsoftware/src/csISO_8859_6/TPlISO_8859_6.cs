/*
 * Sets up TPlISO_8859_6 on TPlASCII with constant alias, category, description and class-name
 * strings and a nested MetaClass whose single Instance creates objects via @new. The static
 * constructor and __Global.Initialize each pass that Instance to
 * SBChSConvBase.__Global.RegisterCharset.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_6
{
	public class TPlISO_8859_6 : TPlASCII
	{
		static TPlISO_8859_6()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Eight comma-separated names, the last a purely numeric entry; being protected
			// internal, the method is reachable from this assembly and from subclasses.
			String a = "iso-8859-6,arabic,csISOLatinArabic,ECMA-114,ISO_8859-6,ISO_8859-6:1987,iso-ir-127,28596";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Arabic";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Arabic (ISO-8859-6)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_6";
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
				return new TPlISO_8859_6();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_6.MetaClass.Instance);
		}
	}
}
