/*
 * Makes TPlISO_8859_8i a subclass of csISO_8859_8.TPlISO_8859_8 rather than of TPlASCII, so it
 * keeps that class's behaviour and replaces only the alias, category, description and class-name
 * strings. Its own MetaClass singleton is passed to SBChSConvBase.__Global.RegisterCharset from
 * the static constructor and from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_8i
{
	public class TPlISO_8859_8i : csISO_8859_8.TPlISO_8859_8
	{
		static TPlISO_8859_8i()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-8-i,logical,38598";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Hebrew";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Hebrew-Logical (ISO-8859-8-i)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_8i";
			return a;
		}
		
		
		public new class MetaClass : csISO_8859_8.TPlISO_8859_8.MetaClass
		{
			public static new readonly MetaClass Instance;
			protected MetaClass() {}
			static MetaClass()
			{
				Instance = new MetaClass();
			}
			public override Object @new()
			{
				return new TPlISO_8859_8i();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_8i.MetaClass.Instance);
		}
	}
}
