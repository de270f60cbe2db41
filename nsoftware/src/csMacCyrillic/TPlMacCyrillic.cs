/*
 * Supplies TPlMacCyrillic on TPlASCII with fixed alias, category, description and class-name
 * strings and a nested MetaClass singleton whose @new builds instances. In this file the static
 * constructor is the sole caller of SBChSConvBase.__Global.RegisterCharset.
 */
using System;
using SBChSConvBase;

namespace csMacCyrillic
{
	/// <summary>
	/// Converter for Mac Cyrillic, on TPlASCII.
	/// </summary>
	public class TPlMacCyrillic : TPlASCII
	{
		static TPlMacCyrillic()
		{
			// Qualified, because an unqualified __Global binds to this namespace's own class.
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}
	
		protected internal override String GetAliases() {
			// Eight names with two purely numeric entries; the ukraine-named entries are returned
			// by this same class.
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
