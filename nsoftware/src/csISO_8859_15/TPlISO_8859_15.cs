/*
 * Declares TPlISO_8859_15 over TPlASCII, whose overrides return fixed strings for aliases,
 * category, description and class name. A nested MetaClass keeps one Instance that makes objects
 * via @new. That Instance is handed to SBChSConvBase.__Global.RegisterCharset by the static
 * constructor and also by __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_15
{
	public class TPlISO_8859_15 : TPlASCII
	{
		static TPlISO_8859_15()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-15,iso_8859-15:1998,iso_8859-15,latin9,l9,Latin-9";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Western European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Western European (ISO-8859-15)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_15";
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
				// The result is typed Object, so a caller holding MetaClass.Instance must cast it
				// to reach TPlISO_8859_15 members.
				return new TPlISO_8859_15();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_15.MetaClass.Instance);
		}
	}
}
