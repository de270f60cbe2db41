/*
 * Gives TPlISO_8859_9 on TPlASCII fixed alias, category, description and class-name strings and a
 * nested MetaClass singleton whose @new creates instances. The static constructor and
 * __Global.Initialize both pass that singleton to SBChSConvBase.__Global.RegisterCharset.
 */
using System;
using SBChSConvBase;

namespace csISO_8859_9
{
	public class TPlISO_8859_9 : TPlASCII
	{
		static TPlISO_8859_9()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		/// <summary>
		/// Comma-separated aliases. "latin5" and "l5" belong to this set (Latin-5), not to
		/// ISO-8859-5.
		/// </summary>
		protected internal override String GetAliases() {
			String a = "iso-8859-9,csISOLatin5,ISO_8859-9,ISO_8859-9:1989,iso-ir-148,l5,latin5,28599";
			return a;
		}
		
		public override String GetCategory() {
			String a = "South European";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Turkish (ISO-8859-9)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlISO_8859_9";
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
				return new TPlISO_8859_9();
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
				// The flag is set after the call, so a throw leaves it false and a later
				// Initialize repeats the attempt, while calls after a success do nothing.
				bIsInit = true;
			}
		}
		internal static bool bIsInit = false;
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_9.MetaClass.Instance);
		}
	}
}
