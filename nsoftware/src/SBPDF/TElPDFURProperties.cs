/*
 * Collects usage-rights string lists by category (annotations, document, embedded files, forms,
 * extended forms and signatures) plus a message string. Destroy frees every list and releases the
 * message, so the class owns the lists it holds.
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
	public class TElPDFURProperties : SBBaseClasses.TSBDisposableBase
	{
		protected TElStringList FAnnotationRights;
		protected TElStringList FDocumentRights;
		protected TElStringList FEmbeddedFileRights;
		protected TElStringList FFormExRights;
		protected TElStringList FFormRights;
		protected String FMessage;
		protected TElStringList FSignatureRights;
		
		public override void  Destroy()
		{
			// FreeAndNil needs an object passed by reference, so each list goes through a
			// temporary, and the null result is cast back into the field.
			object tempRefParam = FDocumentRights;
			SBUtils.__Global.FreeAndNil(ref tempRefParam);
			FDocumentRights = (TElStringList) tempRefParam;
			object tempRefParam2 = FFormRights;
			SBUtils.__Global.FreeAndNil(ref tempRefParam2);
			FFormRights = (TElStringList) tempRefParam2;
			object tempRefParam3 = FFormExRights;
			SBUtils.__Global.FreeAndNil(ref tempRefParam3);
			FFormExRights = (TElStringList) tempRefParam3;
			object tempRefParam4 = FAnnotationRights;
			SBUtils.__Global.FreeAndNil(ref tempRefParam4);
			FAnnotationRights = (TElStringList) tempRefParam4;
			object tempRefParam5 = FSignatureRights;
			SBUtils.__Global.FreeAndNil(ref tempRefParam5);
			FSignatureRights = (TElStringList) tempRefParam5;
			object tempRefParam6 = FEmbeddedFileRights;
			SBUtils.__Global.FreeAndNil(ref tempRefParam6);
			FEmbeddedFileRights = (TElStringList) tempRefParam6;
			SBUtils.__Global.ReleaseString(ref FMessage);
			base.Destroy();
		}
	}
}
