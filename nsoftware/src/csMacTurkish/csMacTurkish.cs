/*
 * Registers and describes the Mac Turkish charset. Only its naming members are overridden, so its
 * conversion logic is whatever TPlASCII provides. The static constructor and __Global.Initialize
 * both pass the same MetaClass.Instance to SBChSConvBase.
 */
using System;
using SBChSConvBase;

namespace csMacTurkish
{
	// Mac/Turkish charset
	/// <summary>
	/// <para>Class for support for Mac Turkish charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacTurkish: TPlASCII
	{
		static TPlMacTurkish()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacTurkish.MetaClass.Instance);
		}

		protected internal override string GetAliases()
		{
			string Result = "x-mac-turkish,10081,macturkish";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "South European";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Turkish (Mac)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlMacTurkish";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			/// <summary>
			/// Shared meta-class singleton, created once when MetaClass is initialized.
			/// </summary>
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				// The first construction triggers TPlMacTurkish's static constructor, and with it
				// a registration.
				return new TPlMacTurkish();
			}
		}
	}
}
namespace csMacTurkish
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacTurkish.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			if (! bIsInit)
			{
				// The flag is set after the call, so a failure here lets a later Initialize try
				// again.
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
