/*
 * Gives TPlISO_8859_13, a TPlASCII subclass, fixed strings for its aliases, category, description
 * and class name, plus a nested MetaClass singleton whose @new builds new instances. Two paths
 * pass that singleton to SBChSConvBase.__Global.RegisterCharset: the class's static constructor on
 * first use of the type, and __Global.Initialize behind the bIsInit flag.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_13
{
	public class TPlISO_8859_13 : TPlASCII
	{
		static TPlISO_8859_13()
		{
			// Reading MetaClass.Instance runs MetaClass's static constructor first, so the value
			// passed here is already set, not null.
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-13,iso_8859-13:1998,iso_8859-13,latin7,l7";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Central European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Baltic (ISO-8859-13)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_13";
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
				return new TPlISO_8859_13();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_13.MetaClass.Instance);
		}
	}
}
