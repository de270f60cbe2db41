/*
 * Declares the Mac Hebrew charset, whose own members are only its names, category and description;
 * everything else comes from TPlASCII. Its MetaClass.Instance is registered with SBChSConvBase by
 * the static constructor and by __Global.Initialize.
 */
using System;
using SBChSConvBase;

namespace csMacHebrew
{
	// Mac/Hebrew charset
	/// <summary>
	/// <para>Class for support for Mac Hebrew charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacHebrew: TPlASCII
	{
		/// <summary>
		/// Runs before the first TPlMacHebrew is constructed, so objects built by MetaClass.@new
		/// also lead to a registration.
		/// </summary>
		static TPlMacHebrew()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacHebrew.MetaClass.Instance);
		}

		protected internal override string GetAliases()
		{
			string Result = "x-mac-hebrew,10005,machebrew";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "Hebrew";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Hebrew (Mac)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlMacHebrew";
			return Result;
		}

		/// <summary>
		/// Hides the base MetaClass with new, so TPlMacHebrew.MetaClass.Instance yields this type's
		/// factory.
		/// </summary>
		public new class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				return new TPlMacHebrew();
			}
		}
	}
}
namespace csMacHebrew
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacHebrew.MetaClass.Instance);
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
