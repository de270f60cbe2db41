/*
 * Defines TPlISO_8859_3 on TPlASCII with fixed strings for aliases, category, description and
 * class name, plus a nested MetaClass whose one Instance builds objects through @new. Both the
 * static constructor and __Global.Initialize pass that Instance to
 * SBChSConvBase.__Global.RegisterCharset.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_3
{
	public class TPlISO_8859_3 : TPlASCII
	{
		static TPlISO_8859_3()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-3,csISOLatin3,ISO_8859-3,ISO_8859-3:1988,iso-ir-109,l3,latin3,28593";
			return a;
		}
		
		public override String GetCategory() {
			String a = "South European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "South European (ISO-8859-3)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_3";
			return a;
		}
		
		
		public class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance;
			protected MetaClass() {}
			/// <summary>
			/// Runs once, before the type's first use, and fills the readonly Instance, which
			/// nothing can reassign afterwards.
			/// </summary>
			static MetaClass()
			{
				Instance = new MetaClass();
			}
			public override Object @new()
			{
				return new TPlISO_8859_3();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_3.MetaClass.Instance);
		}
	}
}
