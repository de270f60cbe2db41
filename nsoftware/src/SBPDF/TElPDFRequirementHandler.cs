/*
 * Holds a requirement handler's type and script name as two strings that start empty and are
 * released by Destroy.
 */
using System;

using SBUtils;
using SBPDFCore;
using System.Runtime.CompilerServices;
using SBSSLConstants;
using SBStrUtils;
using SBArchiveCommon;
using SBLDAPUtils;
using SBSSLCommon;
using SBStringList;
using SBASN1Tree;
using SBConstants;
using SBX509;
using SBPEM;
using SBLDAP;
using SBAES;
using SBASN1;
using SBCMS;
using SBSHA;
using SBPDFFonts;
using SBLogger;
using SBHTTPCommon;
using SBRandom;
using SBZlibCommon;
using SBWideStrUtils;
using SBStrList;
using SBMD5;
using SBFileStream;

namespace SBPDF
{
	public class TElPDFRequirementHandler : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Neither field has a public accessor in this class; both are protected internal.
		/// </summary>
		protected internal String FHandlerType;
		protected internal String FScriptName;
		
		public TElPDFRequirementHandler()
		{
			FHandlerType = SBStrUtils.__Global.EmptyString;
			FScriptName = SBStrUtils.__Global.EmptyString;
		}
		
		public override void  Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FHandlerType);
			SBUtils.__Global.ReleaseString(ref FScriptName);
			base.Destroy();
		}
	}
}
