/*
 * Builds TPlISO_8859_16 on TPlASCII with literal alias, category, description and class-name
 * strings and a nested MetaClass singleton that creates instances through @new. The singleton is
 * passed to SBChSConvBase.__Global.RegisterCharset from the static constructor and from
 * __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_16
{
	public class TPlISO_8859_16 : TPlASCII
	{
		static TPlISO_8859_16()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-16,iso_8859-16:2001,iso_8859-16,latin10,l10,iso-ir-226";
			return a;
		}
		
		public override String GetCategory() {
			String a = "South European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Romanian (ISO-8859-16)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_16";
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
				return new TPlISO_8859_16();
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
				// Set only after InternalInitialize returns: if that call throws, bIsInit stays
				// false and the next Initialize tries again.
				bIsInit = true;
			}
		}
		internal static bool bIsInit = false;
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_16.MetaClass.Instance);
		}
	}
}
