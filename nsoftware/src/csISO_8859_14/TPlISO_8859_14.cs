/*
 * Sets up TPlISO_8859_14 on TPlASCII with constant strings for its aliases, category, description
 * and class name, and a nested MetaClass whose single Instance creates objects through @new. That
 * Instance reaches SBChSConvBase.__Global.RegisterCharset from the static constructor and again
 * from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_14
{
	public class TPlISO_8859_14 : TPlASCII
	{
		static TPlISO_8859_14()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Seven comma-separated names in one literal; editing an entry changes the names this
			// class reports to its callers.
			String a = "iso-8859-14,iso_8859-14:1998,iso_8859-14,latin8,l8,iso-celtic,iso-ir-199";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Western European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Celtic (ISO-8859-14)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_14";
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
				return new TPlISO_8859_14();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_14.MetaClass.Instance);
		}
	}
}
