/*
 * Declares TPlISO_8859_7 over TPlASCII, returning fixed strings for aliases, category, description
 * and class name, plus a nested MetaClass singleton that builds instances through @new. That
 * singleton is handed to SBChSConvBase.__Global.RegisterCharset from the static constructor and
 * from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_7
{
	public class TPlISO_8859_7 : TPlASCII
	{
		static TPlISO_8859_7()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-7,csISOLatinGreek,ECMA-118,ELOT_928,greek,greek8,ISO_8859-7,ISO_8859-7:1987,iso-ir-126,28597";
			return a;
		}
		
		public override String GetCategory() {
			String a = "South European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Greek (ISO-8859-7)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_7";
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
				// Each call builds a fresh TPlISO_8859_7, while the MetaClass object making it
				// stays the one Instance.
				return new TPlISO_8859_7();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_7.MetaClass.Instance);
		}
	}
}
