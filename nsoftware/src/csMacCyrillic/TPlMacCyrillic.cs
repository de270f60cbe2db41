using System;
using SBChSConvBase;

namespace csMacCyrillic
{
	/// <summary>
	/// Converter for Mac Cyrillic, on TPlASCII. This namespace defines no __Global class of its
	/// own.
	/// </summary>
	public class TPlMacCyrillic : TPlASCII
	{
		static TPlMacCyrillic()
		{
			// Unqualified __Global resolves to SBChSConvBase.__Global through the using directive,
			// because this namespace declares none. Adding a local __Global would change what this
			// call binds to.
			__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// One set covers both Cyrillic and Ukrainian Mac names, including the numeric aliases
			// 10007 and 10017.
			String a = "x-mac-cyrillic,10007,maccyrillic,maccyr,x-mac-ukraine,10017,macukraine,macukr";
			return a;
		}
		
		public override String GetCategory() {
			String a = "Cyrillic";
			return a;
		}
		
		public override String GetDescription() {
			String a = "Cyrillic (Mac)";
			return a;
		}
		
		public override String GetClassNameStr() {
			String a = "TPlMacCyrillic";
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
				return new TPlMacCyrillic();
			}
		}
   	}
}
