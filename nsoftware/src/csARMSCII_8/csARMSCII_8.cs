/*
 * Adds the Armenian ARMSCII-8 charset as a TPlASCII subclass that changes only its alias and
 * display strings. It keeps ASCII's extra mappings, but through its own name and class string it
 * loads the table stored under "armscii-8:TPlARMSCII_8".
 */
namespace csARMSCII_8
{
	public class TPlARMSCII_8 : SBChSConvBase.TPlASCII
	{
		static TPlARMSCII_8()
		{
			SBChSConvBase.__Global.RegisterCharset(MetaClass.Instance);
		}

		//
		// Public class
		//
		public
			class MetaClass : SBChSConvBase.TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance;
			protected MetaClass() { }
			static MetaClass()
			{
				Instance = new MetaClass();
			}
			public override object @new() { return new TPlARMSCII_8(); }
		}
		protected internal override string GetAliases()
		{
			string result = "armscii-8";
			return result;
		}

		public override string GetCategory()
		{
			string result = "South European";
			return result;
		}
		public override string GetDescription()
		{
			string result = "Armenian (ARMSCII-8)";
			return result;
		}
		public override string GetClassNameStr()
		{
			string result = "TPlARMSCII_8";
			return result;
		}
		public TPlARMSCII_8() : base()
		{
		}
	}

	public static class __Global
	{
		internal static bool bIsInit = false;

		/// <summary>
		/// bIsInit stops repeated calls, and RegisterCharset skips a class that the static
		/// constructor has already added.
		/// </summary>
		public static void Initialize()
		{
			if (!bIsInit)
			{
				InternalInitialize();
				bIsInit = true;
			}
		}

		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlARMSCII_8.MetaClass.Instance);
		}
	}
}
