/*
 * Defines the NeXTSTEP charset as a TPlASCII subclass that differs from it only in its aliases,
 * category, description and class name. Its MetaClass singleton serves as the factory that both
 * the static constructor and __Global.Initialize register with SBChSConvBase.
 */
using System;
using SBChSConvBase;

namespace csNextStep
{
	// NextStep charset
	/// <summary>
	/// <para>Class for support for NextStep charset according to
	/// http://www.unicode.org
	/// </para>
	/// 
	/// </summary>
	public class TPlNextStep: TPlASCII
	{
		static TPlNextStep()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlNextStep.MetaClass.Instance);
		}

		/// <summary>
		/// Three aliases, separated by commas without spaces.
		/// </summary>
		protected internal override string GetAliases()
		{
			string Result = "nextstep,x-nextstep,next";
			return Result;
		}

		public override string GetCategory()
		{
			string Result = "Western European";
			return Result;
		}

		public override string GetDescription()
		{
			// The description spells NeXTSTEP with mixed capitals, unlike the class name.
			string Result = "NeXTSTEP";
			return Result;
		}

		public override string GetClassNameStr()
		{
			string Result = "TPlNextStep";
			return Result;
		}

		public new class MetaClass : TPlASCII.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();
			protected MetaClass(): base() {}
			public override Object @new()
			{
				return new TPlNextStep();
			}
		}
	}
}
namespace csNextStep
{
	static public class __Global
	{
		internal static void InternalInitialize()
		{
			SBChSConvBase.__Global.RegisterCharset(TPlNextStep.MetaClass.Instance);
		}
		internal static bool bIsInit = false;
		static public void Initialize()
		{
			// Registers only on the first call.
			if (! bIsInit)
			{
				InternalInitialize(); 
				bIsInit = true;
			}
		}
	}
}
