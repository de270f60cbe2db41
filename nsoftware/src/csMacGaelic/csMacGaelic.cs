/*
 * Defines a Mac Gaelic charset type that supplies only names, a category and registration, and
 * inherits all other behaviour from TPlASCII. Its MetaClass singleton is passed to
 * SBChSConvBase.__Global.RegisterCharset both from the static constructor and from
 * __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csMacGaelic
{
	// Mac Gaelic charset
	/// <summary>
	/// <para>Class for support for Mac/Gaelic charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacGaelic: TPlASCII
	{
		static TPlMacGaelic()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacGaelic.MetaClass.Instance);
		}

		/// <summary>
		/// All aliases are returned as one comma-separated string with no spaces.
		/// </summary>
		protected internal override string GetAliases()
		{
			string Result = "x-mac-gaelic,macgaelic";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "North European";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Gaelic (Mac)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlMacGaelic";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			/// <summary>
			/// Returns a new charset object on each call; the first such construction also runs the
			/// static constructor's registration.
			/// </summary>
			public override Object @new()
			{
				return new TPlMacGaelic();
			}
		}
	}
}
namespace csMacGaelic
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacGaelic.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			// bIsInit is set only after InternalInitialize returns, so a throw leaves it false and
			// the next call tries again.
			if (! bIsInit)
			{
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
