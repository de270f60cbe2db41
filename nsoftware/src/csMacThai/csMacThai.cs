/*
 * Supplies the Mac Thai charset's names and category on top of a TPlASCII base.
 * TPlMacThai.MetaClass.Instance, the shared meta-class object, is registered with SBChSConvBase
 * when the type's static constructor runs and when __Global.Initialize first runs.
 */
using System;
using SBChSConvBase;

namespace csMacThai
{
	// Mac/Thai charset
	/// <summary>
	/// <para>Class for support for Mac Thai charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacThai: TPlASCII
	{
		static TPlMacThai()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacThai.MetaClass.Instance);
		}

		/// <summary>
		/// Returns three aliases joined by commas, without spaces.
		/// </summary>
		protected internal override string GetAliases()
		{
			string Result = "x-mac-thai,10021,macthai";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "South-West Asian";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Thai (Mac)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlMacThai";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			/// <summary>
			/// Because the constructor is protected, this field is the only instance outside
			/// subclasses.
			/// </summary>
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				return new TPlMacThai();
			}
		}
	}
}
namespace csMacThai
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacThai.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			// Skips registration once bIsInit is true.
			if (! bIsInit)
			{
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
