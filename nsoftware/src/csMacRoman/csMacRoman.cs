/*
 * Gives the Mac Roman charset its aliases, category, description and class name, and leaves all
 * other behaviour to TPlASCII. Registration passes MetaClass.Instance to SBChSConvBase from two
 * places: the static constructor and __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csMacRoman
{
	// Mac/Roman charset
	/// <summary>
	/// <para>Class for support for Mac Roman charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacRoman: TPlASCII
	{
		static TPlMacRoman()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacRoman.MetaClass.Instance);
		}

		/// <summary>
		/// Seven aliases are returned in one string, separated by commas with no spaces.
		/// </summary>
		protected internal override string GetAliases()
		{
			string Result = "macintosh,x-mac-roman,csMacintosh,mac,macroman,applemac,10000";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "Western European";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Roman (Mac)";
			return Result;
		}

		/// <summary>
		/// The class name comes from a literal, so renaming the class means editing this string as
		/// well.
		/// </summary>
		public override string GetClassNameStr()
		{
			string Result = "TPlMacRoman";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				return new TPlMacRoman();
			}
		}
	}
}
namespace csMacRoman
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacRoman.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		/// <summary>
		/// Once bIsInit is true, repeat calls do nothing.
		/// </summary>
		static public void Initialize()
		{
			if (! bIsInit)
			{
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
