/*
 * Provides the Mac Greek charset as a TPlASCII subclass that overrides only its naming members.
 * Registration with SBChSConvBase happens through the MetaClass singleton, from the static
 * constructor or from __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csMacGreek
{
	// Mac/Greek charset
	/// <summary>
	/// <para>Class for support for Mac Greek charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacGreek: TPlASCII
	{
		static TPlMacGreek()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacGreek.MetaClass.Instance);
		}

		/// <summary>
		/// Three aliases are returned as a single string, separated by commas without spaces.
		/// </summary>
		protected internal override string GetAliases()
		{
			string Result = "x-mac-greek,10006,macgreek";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "South European";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Greek (Mac)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlMacGreek";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			/// <summary>
			/// Single shared meta-class; the protected constructor stops other code from creating
			/// more.
			/// </summary>
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				return new TPlMacGreek();
			}
		}
	}
}
namespace csMacGreek
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacGreek.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			// The guard keeps repeated Initialize calls from registering again through this path.
			if (! bIsInit)
			{
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
