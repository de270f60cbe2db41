/*
 * Defines the US-ASCII charset as a table-driven charset. Its static constructor registers the
 * class's metaclass singleton with the global charset list. Its overrides supply the alias list,
 * the display strings and the extra Unicode-to-byte data held in __Global.ASCIIAdditionalFromUCS.
 */
namespace SBChSConvBase
{
	public class TPlASCII : TPlTableCharset
	{
		static TPlASCII()
		{
			__Global.RegisterCharset(MetaClass.Instance);
		}

		//
		// Protected methods
		//
		protected internal override string GetAliases()
		{
			// The first alias, us-ascii, becomes GetName's result, so GetResID gives the table ID
			// "us-ascii:TPlASCII".
			string result = "us-ascii,ansi_x3.4-1968,ANSI_X3.4-1986,ISO_646.irv:1991,ASCII,ISO646-US,us,IBM367,cp367,csASCII,iso-ir-6,20127";
			return result;
		}

		protected internal override byte[] GetAdditionalFromUCS()
		{
			var result = (byte[])(__Global.ASCIIAdditionalFromUCS);
			return result;
		}

		//
		// Public methods
		//

		public override string GetCategory()
		{
			string result = "United States";
			return result;
		}
		public override string GetDescription()
		{
			string result = "US-ASCII (7 bit)";
			return result;
		}
		public override string GetClassNameStr()
		{
			string result = "TPlASCII";
			return result;
		}

		//
		// Public class
		//
		public
			class MetaClass : TPlTableCharset.MetaClass
		{
			public static readonly MetaClass Instance;
			protected MetaClass() { }
			static MetaClass()
			{
				Instance = new MetaClass();
			}
			public override object @new() { return new TPlASCII(); }
		}


		public TPlASCII() : base()
		{
		}
	}
}
