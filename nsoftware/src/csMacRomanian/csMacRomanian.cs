/*
 * Represents the Mac Romanian charset as a TPlASCII subclass with its own aliases, category,
 * description and class name. The nested MetaClass singleton builds instances and is handed to
 * SBChSConvBase.__Global.RegisterCharset both by the static constructor and by
 * __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csMacRomanian
{
	// Mac/Romanian charset
	/// <summary>
	/// <para>Class for support for Mac Romanian charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacRomanian: TPlASCII
	{
		/// <summary>
		/// Runs before the first TPlMacRomanian is created or any of its static members is used.
		/// </summary>
		static TPlMacRomanian()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacRomanian.MetaClass.Instance);
		}

		protected internal override string GetAliases()
		{
			string Result = "x-mac-romanian,10010,macromania";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "South European";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Romanian (Mac)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlMacRomanian";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			/// <summary>
			/// Each call builds a separate TPlMacRomanian instead of reusing one.
			/// </summary>
			public override Object @new()
			{
				return new TPlMacRomanian();
			}
		}
	}
}
namespace csMacRomanian
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacRomanian.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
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
