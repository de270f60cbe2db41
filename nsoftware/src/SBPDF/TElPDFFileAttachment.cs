/*
 * Holds the state of one embedded file: its names and description, size, dates and checksum, the
 * file data as a memory stream, the PDF dictionary, stream and names array it maps to, and its
 * associated-file relationship. The constructor puts every field into an empty state. ObjectName
 * is the only public setter, and setting it raises FModified. Destroy frees the memory stream and
 * releases strings and buffers. It only drops the references to the PDF objects and does not free
 * them.
 */
using System;
using System.IO;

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
	public class TElPDFFileAttachment : SBBaseClasses.TSBDisposableBase
	{
		protected internal String FObjectName;
		protected internal String FFilename;
		protected internal String FUnicodeFilename;
		protected internal String FDescription;
		protected internal TElPDFDictionary FAttObj;
		protected internal TElPDFStream FStreamObj;
		protected internal TElPDFArray FNamesObj;
		protected internal byte[] FZlibOutputBuf;
		protected internal String FSubType;
		protected internal long FSize;
		protected internal System.DateTime FCreationDate;
		protected internal System.DateTime FModificationDate;
		protected internal byte[] FMD5Checksum;
		protected internal System.IO.MemoryStream FDataStream;
		protected internal TElPDFDictionary FAssociatedFilePDFObject;
		protected internal short FAssociatedFileRelationship;
		protected internal String FAssociatedFileRelationshipName;
		/// <summary>
		/// Cleared by the constructor and set by SetObjectName.
		/// </summary>
		protected internal bool FModified;
		
		/// <summary>
		/// Dates start as EmptyDateTime and byte buffers as zero-length arrays.
		/// FAssociatedFileRelationshipName is not assigned here and stays null.
		/// </summary>
		public TElPDFFileAttachment()
		{
			FDataStream = null;
			FModified = false;
			FObjectName = SBStrUtils.__Global.EmptyString;
			FFilename = SBStrUtils.__Global.EmptyString;
			FUnicodeFilename = SBStrUtils.__Global.EmptyString;
			FDescription = SBStrUtils.__Global.EmptyString;
			FAttObj = null;
			FStreamObj = null;
			FNamesObj = null;
			SBUtils.__Global.SetLength(ref FZlibOutputBuf, 0);
			FSubType = SBStrUtils.__Global.EmptyString;
			FSize = 0;
			FCreationDate = SBUtils.__Global.EmptyDateTime();
			FModificationDate = SBUtils.__Global.EmptyDateTime();
			SBUtils.__Global.SetLength(ref FMD5Checksum, 0);
			FAssociatedFileRelationship = 0;
			FAssociatedFilePDFObject = null;
		}
		
		public override void  Destroy()
		{
			// The stream starts null, so it is freed only when one has been assigned.
			if (FDataStream != null)
			{
				object tempRefParam = FDataStream;
				SBUtils.__Global.FreeAndNil(ref tempRefParam);
				FDataStream = (System.IO.MemoryStream) tempRefParam;
			}
			SBUtils.__Global.ReleaseString(ref FObjectName);
			SBUtils.__Global.ReleaseString(ref FFilename);
			SBUtils.__Global.ReleaseString(ref FUnicodeFilename);
			SBUtils.__Global.ReleaseString(ref FDescription);
			SBUtils.__Global.ReleaseString(ref FSubType);
			SBUtils.__Global.ReleaseArray(ref FZlibOutputBuf);
			SBUtils.__Global.ReleaseArray(ref FMD5Checksum);
			FAttObj = null;
			FStreamObj = null;
			FNamesObj = null;
			FAssociatedFilePDFObject = null;
			base.Destroy();
		}
		
		public String ObjectName
		{
			get
			{
				return FObjectName;
			}
			
			// Goes through SetObjectName, so any rename, even to the same value, marks the
			// attachment as modified.
			set
			{
				SetObjectName(value);
			}
		}
		
		public long Size
		{
			get
			{
				return FSize;
			}
		}
		
		public System.DateTime CreationDate
		{
			get
			{
				return FCreationDate;
			}
		}
		
		public System.DateTime ModificationDate
		{
			get
			{
				return FModificationDate;
			}
		}
		
		/// <summary>
		/// Returns the stored array itself, so a caller that writes into it changes the checksum
		/// held here.
		/// </summary>
		public byte[] MD5Checksum
		{
			get
			{
				return FMD5Checksum;
			}
		}

		protected internal void  SetObjectName(string Value)
		{
			FObjectName = Value;
			FModified = true;
		}
		
		/// <summary>
		/// Null after construction, and Destroy drops the reference without freeing the object.
		/// </summary>
		public TElPDFDictionary AssociatedFilePDFObject
		{
			get
			{
				return FAssociatedFilePDFObject;
			}
		}

		public short AssociatedFileRelationship
		{
			get
			{
				return FAssociatedFileRelationship;
			}
		}

		public String AssociatedFileRelationshipName
		{
			get
			{
				return FAssociatedFileRelationshipName;
			}
		}
	}
}
