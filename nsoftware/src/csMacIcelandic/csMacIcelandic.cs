/*
 * Adds the Mac Icelandic charset on top of TPlASCII and overrides only the strings that name and
 * classify it. A single MetaClass instance acts as the factory, and both the static constructor
 * and __Global.Initialize register it with SBChSConvBase.
 */
using System;
using SBChSConvBase;

namespace csMacIcelandic
{
	// Mac/Icelandic charset
	/// <summary>
	/// <para>Class for support for Mac Icelandic charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlMacIcelandic: TPlASCII
	{
		static TPlMacIcelandic()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacIcelandic.MetaClass.Instance);
		}

		/// <summary>
		/// Several aliases share one string, separated by commas.
		/// </summary>
		protected internal override string GetAliases()
		{
			string Result = "x-mac-icelandic,10079,maciceland";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "Central European";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Icelandic (Mac)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlMacIcelandic";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				return new TPlMacIcelandic();
			}
		}
	}
}
namespace csMacIcelandic
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlMacIcelandic.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			if (! bIsInit)
			{
				// The flag is set after the call, so an exception leaves it unset and the next
				// Initialize tries again.
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
