/*
 * Provides TPlISO_8859_8 on TPlASCII with literal alias, category, description and class-name text
 * and a nested MetaClass whose one Instance creates objects through @new. That Instance goes to
 * SBChSConvBase.__Global.RegisterCharset from the static constructor and from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_8
{
	/// <summary>
	/// TPlISO_8859_8i in csISO_8859_8i derives from this class and from its MetaClass, so edits
	/// here carry over to it wherever it does not override them.
	/// </summary>
	public class TPlISO_8859_8 : TPlASCII
	{
		static TPlISO_8859_8()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			String a = "iso-8859-8,csISOLatinHebrew,hebrew,ISO_8859-8,ISO_8859-8:1988,iso-ir-138,visual,28598";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Hebrew";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Hebrew-Visual (ISO-8859-8)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_8";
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
				return new TPlISO_8859_8();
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
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_8.MetaClass.Instance);
		}
	}
}
