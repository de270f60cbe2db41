/*
 * Base for all PDF objects. It holds the object's serialized bytes in FData, the whitespace
 * written after it and between its children, and the position and size recorded at its last write.
 * Each instance registers itself in its owning file's FOwnedObjects when built. Write first calls
 * the virtual Refresh, which subclasses override to rebuild FData, then writes FData and sp_after
 * and records FOffset and FSize.
 */
using System.IO;
using SBDES;
using SBX509;
using SBPublicKeyCrypto;
using SBRijndael;
using SBSHA;
using SBCustomCertStorage;
using SBCryptoProv;
using SBX509Ext;
using SBBaseClasses;

namespace SBPDFCore
{
	/// <summary>
	/// This class is a base class for PDF objects, both simple ones
	/// (PDFReal, PDFBoolean, PDFName, PDFNull, reference objects) and complex ones.
	/// </summary>
	public class TElPDFObject : TSBDisposableBase
	{
		
		protected internal TElPDFFile FFile;
		
		protected internal TElPDFObject FParent;
		
		protected internal byte[] FData;
		
		protected internal byte[] sp_after;
		
		protected internal byte[] sp_between;
		
		protected internal bool ftypeerr;
		
		/// <summary>
		/// Stream position where Write last put FData. For a child of an array or dictionary, the
		/// parent's Refresh then shifts it to count from the start of the parent's FData.
		/// </summary>
		protected internal long FOffset;
		
		protected internal long FSize;
		
		protected internal long FOrigOffset;
		
		protected internal object FTag;
		
		protected internal virtual byte[] GetData()
		{
			// Returns the internal array itself, so changes to it by the caller alter FData.
			byte[] result = FData;
			return result;
		}
		
		protected internal virtual void SetData(byte[] Value)
		{
			// A copy is stored, so later changes to the caller's array do not reach this object.
			// SetAfter and SetBetween do the same.
			FData = SBUtils.__Global.CloneArray(Value);
		}
		
		protected internal void SetAfter(byte[] Value)
		{
			sp_after = SBUtils.__Global.CloneArray(Value);
		}
		
		protected internal void SetBetween(byte[] Value)
		{
			sp_between = SBUtils.__Global.CloneArray(Value);
		}
		
		protected internal virtual void Refresh()
		{
		}
		
		protected internal void CopyBaseProps(TElPDFObject Dest)
		{
			// The copy starts detached, with empty data and zeroed positions. sp_after and
			// sp_between are shared with the source as the same arrays, not copied.
			Dest.FParent = null;
			Dest.FData = SBUtils.__Global.EmptyArray();
			Dest.sp_after = sp_after;
			Dest.sp_between = sp_between;
			Dest.ftypeerr = ftypeerr;
			Dest.FOffset = 0;
			Dest.FSize = 0;
			Dest.FOrigOffset = 0;
			Dest.FTag = FTag;
		}
		
		public TElPDFObject(TElPDFFile Owner) : base()
		{
			FFile = Owner;
			// Owner must not be null, since it is dereferenced here to register the object.
			FFile.FOwnedObjects.Add(this);
			FParent = null;
			FTag = null;
			FData = SBUtils.__Global.EmptyArray();
			// Both separators default to the file's NewLine bytes.
			sp_after = SBUtils.__Global.BytesOfString(Owner.NewLine);
			sp_between = SBUtils.__Global.BytesOfString(Owner.NewLine);
			FOffset = 0;
			FSize = 0;
			FOrigOffset = 0;
			ftypeerr = false;
		}
		
		public override void Destroy()
		{
			FFile = null;
			FParent = null;
			SBUtils.__Global.ReleaseArray(ref FData);
			SBUtils.__Global.ReleaseArray(ref sp_after);
			SBUtils.__Global.ReleaseArray(ref sp_between);
			FTag = null;
			base.Destroy();
		}

		// Create copy of the object
		public virtual TElPDFObject CreateCopy()
		{
			// Any type that does not override CreateCopy cannot be copied.
			throw new EElPDFError(720897, "Failed to clone object");
		}
		
		public virtual void Write(Stream s)
		{
			TElPDFObject __this = this;
// Refresh runs first, so the bytes written match the current state.
Refresh();

			FOffset = s.Position;
			__this.FSize = FData == null ? 0 : FData.Length;
			__Global.WriteArr(s, FData);
			if ((sp_after == null ? 0 : sp_after.Length) > 0) {
				__Global.WriteArr(s, sp_after);
			}

		}
		public virtual byte[] Data
		{
			get
			{
				return GetData();
			}
			set
			{
				SetData(value);
			}
		}
		
		public byte[] After
		{
			set
			{
				TElPDFObject __this = this;
__this.SetAfter(value);
			}
			get
			{
				return sp_after;
			}
		}
		
		public byte[] Between
		{

			set
			{
				TElPDFObject __this = this;
__this.SetBetween(value);
			}
		}
		
		public TElPDFObject Parent
		{
			get
			{
				return FParent;
			}
		}
		
		public long Offset
		{
			get
			{
				return FOffset;
			}
		}
		
		public long Size
		{
			get
			{
				return FSize;
			}
		}
		
		public long OrigOffset
		{
			get
			{
				return FOrigOffset;
			}
		}
		
		public object Tag
		{
			get
			{
				return FTag;
			}
			set
			{
				FTag = value;
			}
		}
	}
}
