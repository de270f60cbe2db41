/*
 * Holds a list of data object references to archive entries, plus the manifest's own file name,
 * archive entry, raw contents and the signature it belongs to. Each added reference copies the
 * manifest's current hash algorithm, so changing FHashAlgorithm later leaves existing references
 * untouched. The manifest and its signature point at each other, and SetSignature keeps the
 * signature's Manifest link in step with this object's Signature property.
 */
using System;
using SBUtils;
using SBStrUtils;
using SBLists;
using SBArcZip;
using SBBaseClasses;

namespace SBASiCContainer
{
	public class TElASiCManifest : TSBDisposableBase
	{
		protected internal ArrayList FReferences;
		protected internal byte[] FContents;
		protected internal string FFileName;
		protected internal TElZipArchiveDirectoryEntry FFileEntry;
		protected internal TElASiCSignature FSignature;
		protected internal int FHashAlgorithm;
		/// <summary>
		/// Frees every reference object and then empties the list; the guard skips the loop when
		/// there are none.
		/// </summary>
		protected internal void ClearReferences()
		{
			int i;
			int stop;
			
			stop = FReferences.Count - 1;
			var stop_ = stop;
			i = 0;
			if (i <= stop_)
			{
				stop = stop_ + 1;
				do
				{
					((TElASiCDataObjectReference)(FReferences[i])).Free();
					i++;
				} while (i != stop);
			}
			
			FReferences.Clear();
		}
		
		protected internal int GetReferenceCount()
		{
			int
				Result = FReferences.Count;
			return Result;
		}
		
		protected internal TElASiCDataObjectReference GetReferences(int Index)
		{
			TElASiCDataObjectReference
				Result;
			// Returns null for an out-of-range index instead of throwing.
			if ((Index >= 0) && (Index < FReferences.Count))
				Result = ((FReferences[Index])) as TElASiCDataObjectReference;
			else
				Result = null;
			return Result;
		}
		
		protected internal void SetSignature(TElASiCSignature Signature)
		{
			// The old signature's back link is cleared only while it still points at this
			// manifest, so a link that belongs to another manifest is left intact.
			if ((FSignature != null) && (FSignature.Manifest == this))
				FSignature.FManifest = null;
			FSignature = Signature;
			if (Signature != null)
				FSignature.FManifest = this;
		}
		
		public TElASiCManifest()
		{
			this.FReferences = new ArrayList();
			this.FContents = SBUtils.__Global.EmptyArray();
			this.FFileName = SBStrUtils.__Global.EmptyString;
			this.FFileEntry = null;
			this.FSignature = null;
			// Default algorithm code that AddReference copies into each new reference.
			this.FHashAlgorithm = 28929;
		}
		
		public override void Destroy()
		{
			TElASiCManifest
				self = this;
			object
				Obj;
			self.ClearReferences();
			Obj = FReferences;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FReferences = (ArrayList)Obj;
			SBUtils.__Global.ReleaseArray(ref FContents);
			SBUtils.__Global.ReleaseString(ref FFileName);
			// The archive entry is dropped, not freed, and the signature is left alone.
			FFileEntry = null;
			base.Destroy();
		}
		
		public int AddReference(TElZipArchiveDirectoryEntry Entry)
		{
			TElASiCManifest
				self = this;
			// Delegates with an empty media type.
			int
				Result = self.AddReference(Entry, SBStrUtils.__Global.EmptyString);
			return Result;
		}
		
		public int AddReference(TElZipArchiveDirectoryEntry Entry, string MediaType)
		{
			TElASiCDataObjectReference
				Reference;
			int
				Result;
			Reference = new TElASiCDataObjectReference();
			Reference.Entry = Entry;
			Reference.HashAlgorithm = FHashAlgorithm;
			Reference.MediaType = MediaType;
			// Returns the new reference's position in the list.
			Result = FReferences.Add(Reference);
			return Result;
		}
		
		public string FileName
		{
			get { return FFileName; }
			set { FFileName = value; }
		}
		
		public TElZipArchiveDirectoryEntry FileEntry
		{
			get { return FFileEntry; }
			set { FFileEntry = value; }
		}
		
		public byte[] Contents
		{
			get { return FContents; }
			set { FContents = value; }
		}
		
		public int ReferenceCount
		{
			get
			{
				TElASiCManifest
					self = this;
				return self.GetReferenceCount();
			}
		}
		
		[System.Runtime.CompilerServices.IndexerName("References")]
		public TElASiCDataObjectReference this[int Index]
		{
			get
			{
				TElASiCManifest
					self = this;
				return self.GetReferences(Index);
			}
		}
		
		public TElASiCSignature Signature
		{
			get { return FSignature; }
			set
			{
				TElASiCManifest
					self = this;
				self.SetSignature(value);
			}
		}
	}
}
