/*
 * Groups a signature, its signature info and a removal option value, and exposes all three
 * read-only. The holder owns both objects: Destroy frees each through FreeAndNil, so they must not
 * be freed elsewhere afterwards.
 */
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
	internal class TElPDFRemovedSignatureInfo : SBBaseClasses.TSBDisposableBase
	{
		TElPDFSignature FSignature;
		TElPDFSignatureInfo FSignatureInfo;
		short FRemoveOption;
		
		public override void  Destroy()
		{
			// FreeAndNil takes an object by reference, so each field passes through a temporary
			// and is cast back, leaving it null.
			object tempRefParam = FSignature;
			SBUtils.__Global.FreeAndNil(ref tempRefParam);
			FSignature = (TElPDFSignature) tempRefParam;
			object tempRefParam2 = FSignatureInfo;
			SBUtils.__Global.FreeAndNil(ref tempRefParam2);
			FSignatureInfo = (TElPDFSignatureInfo) tempRefParam2;
			base.Destroy();
		}
		
		public TElPDFSignature Signature
		{
			get
			{
				return FSignature;
			}
		}
		
		public TElPDFSignatureInfo SignatureInfo
		{
			get
			{
				return FSignatureInfo;
			}
		}
		
		public short RemoveOption
		{
			get
			{
				return FRemoveOption;
			}
		}
	}
}
