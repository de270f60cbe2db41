/*
 * Provides the VISCII charset on top of TPlTableCharset instead of TPlASCII, overriding only its
 * naming members. The nested MetaClass singleton creates TPlVISCII objects, and both the static
 * constructor and __Global.Initialize register it with SBChSConvBase.
 */
using System;
using SBChSConvBase;

namespace csVISCII
{
	// VISCII charset
	/// <summary>
	/// <para>Class for support for VISCII charset according to http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlVISCII: TPlTableCharset
	{
		static TPlVISCII()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlVISCII.MetaClass.Instance);
		}

		protected internal override string GetAliases()
		{
			string Result = "viscii,csVISCII,viscii1.1-1";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "South-West Asian";
			return Result;
		}

		public override string GetDescription()
		{
			string Result = "Vietnamese (VISCII)";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlVISCII";
			return Result;
		}

		/// <summary>
		/// Derives from TPlTableCharset.MetaClass to match the class's own base, and new hides the
		/// inherited MetaClass name.
		/// </summary>
		public new class MetaClass : TPlTableCharset.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				return new TPlVISCII();
			}
		}
	}
}
namespace csVISCII
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlVISCII.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			if (! bIsInit)
			{
				InternalInitialize(); 
				// The flag is set after InternalInitialize, so a failed registration is tried
				// again on the next Initialize.
				bIsInit = true;
			}
		}
	}
}
