/*
 * Supplies TPlISO_8859_5, a TPlASCII subclass with fixed category, description, class-name and
 * alias strings, and a nested MetaClass singleton whose @new makes instances. That singleton is
 * given to SBChSConvBase.__Global.RegisterCharset by the static constructor and by
 * __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_5
{
	public class TPlISO_8859_5 : TPlASCII
	{
		static TPlISO_8859_5()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		/// <summary>
		/// Aliases are comma-separated. This list claims only the Cyrillic names, so a lookup by
		/// those names resolves to this set.
		/// </summary>
		protected internal override String GetAliases() {
			String a = "iso-8859-5,csISOLatinCyrillic,cyrillic,ISO_8859-5,ISO_8859-5:1988,iso-ir-144,28595";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Cyrillic";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Cyrillic (ISO-8859-5)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_5";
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
				return new TPlISO_8859_5();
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
		/// <summary>
		/// bIsInit guards only the Initialize path; the static constructor of TPlISO_8859_5 calls
		/// RegisterCharset without reading or setting it, so both calls can occur.
		/// </summary>
		internal static bool bIsInit = false;
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_5.MetaClass.Instance);
		}
	}
}
