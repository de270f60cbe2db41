/*
 * Provides TPlISO_8859_2, a TPlASCII subclass whose overrides return fixed alias, category,
 * description and class-name text. Its nested MetaClass holds one Instance that creates objects
 * with @new, and that Instance goes to SBChSConvBase.__Global.RegisterCharset from the static
 * constructor and from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_2
{
	public class TPlISO_8859_2 : TPlASCII
	{
		static TPlISO_8859_2()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-2,csISOLatin2,iso_8859-2,iso_8859-2:1987,iso8859-2,iso-ir-101,l2,latin2,28592";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Central European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Central European (ISO-8859-2)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_2";
			return a;
		}
		
		
		public class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance;
			/// <summary>
			/// Protected, so code outside this class and its subclasses cannot make a second
			/// MetaClass; the static constructor makes the one kept in Instance.
			/// </summary>
			protected MetaClass() {}
			static MetaClass()
			{
				Instance = new MetaClass();
			}
			public override Object @new()
			{
				return new TPlISO_8859_2();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_2.MetaClass.Instance);
		}
	}
}
