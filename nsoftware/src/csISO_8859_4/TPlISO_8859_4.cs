/*
 * Gives TPlISO_8859_4 over TPlASCII literal alias, category, description and class-name strings,
 * and a nested MetaClass singleton whose @new returns new instances.
 * SBChSConvBase.__Global.RegisterCharset receives that singleton from the static constructor and
 * from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_4
{
	public class TPlISO_8859_4 : TPlASCII
	{
		static TPlISO_8859_4()
		{
			// Also reached when MetaClass.@new first builds a TPlISO_8859_4, so this call can
			// happen even if __Global.Initialize is never called.
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-4,csISOLatin4,ISO_8859-4,ISO_8859-4:1988,iso-ir-110,l4,latin4,28594";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Central European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Baltic (ISO-8859-4)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_4";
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
				return new TPlISO_8859_4();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_4.MetaClass.Instance);
		}
	}
}
