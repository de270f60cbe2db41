/*
 * Abstract base for an archive entry that holds its direct child entries in an ArrayList and
 * exposes name, size, modified date and compressed size. Subclasses supply the storage for those
 * four values, and the public properties only forward to their protected getters and setters. The
 * directory flag is stored here, but its accessors are virtual, so subclasses can override them.
 * The child list is created in the constructor and freed in Destroy, so no child operation can run
 * after Destroy.
 */
using System;
using System.Collections.Generic;
using SBArcConsts;
using SBArchive;
using SBArray;
using SBArrayList;
using SBBaseClasses;
using SBConstants;
using SBConverter;
using SBEncoding;
using SBMath;
using SBMemoryStream;
using SBMessages;
using SBSimpleBaseLibrary;
using SBStreams;
using SBStrUtils;
using SBStringList;
using SBStrings;
using SBTypes;
using SBUnicode;
using SBUtils;
using SBVariantUtils;
using SBLists;
using SBZip;
using SBZipEntities;
using SBZIPUtils;
namespace SBArcBase
{
	public abstract class TElArchiveDirectoryEntry : TSBDisposableBase
	{
		protected internal TElBaseArchive FOwner;
		protected internal TElArchiveDirectoryEntry FParent;
		/// <summary>
		/// Children are stored as plain objects, and lookups cast them back, so an item that is not
		/// an entry reads as null.
		/// </summary>
		protected internal ArrayList FEntries;
		protected internal bool FIsDirectory;
		protected internal abstract ulong GetCompressedSize();
		protected internal abstract System.DateTime GetFileDateModified();
		protected internal abstract string GetFileName();
		protected internal abstract ulong GetFileSize();
		protected internal abstract void SetCompressedSize(ulong Value);
		protected internal abstract void SetFileDateModified(System.DateTime Value);
		protected internal abstract void SetFileName(string Value);
		protected internal abstract void SetFileSize(ulong Value);
		/// <summary>
		/// Returns the child at Index, or null when Index is at or past the end; with three
		/// children, Index 3 yields null rather than an exception.
		/// </summary>
		protected internal TElArchiveDirectoryEntry InternalGetEntries(int Index)
		{
			TElArchiveDirectoryEntry Result;
			if (Index < FEntries.Count)
				Result = (FEntries[Index] as TElArchiveDirectoryEntry);
			else
				Result = null;
			return Result;
		}
		
		/// <summary>
		/// ArrayList.Remove drops only the first occurrence and does nothing when Entry is absent,
		/// and the result is true either way.
		/// </summary>
		protected internal bool InternalRemoveEntry(TElArchiveDirectoryEntry Entry)
		{
			bool Result = true;
			FEntries.Remove(Entry);
			return Result;
		}
		
		/// <summary>
		/// Appends Entry without checking for duplicates or null, and returns its zero-based
		/// position as reported by ArrayList.Add.
		/// </summary>
		protected internal int AddEntry(TElArchiveDirectoryEntry Entry)
		{
			int Result = FEntries.Add(Entry);
			return Result;
		}
		
		protected internal int GetCount()
		{
			int Result = FEntries.Count;
			return Result;
		}
		
		protected internal virtual bool GetIsDirectory()
		{
			bool Result = FIsDirectory;
			return Result;
		}
		
		protected internal virtual void SetIsDirectory(bool Value)
		{
			FIsDirectory = Value;
		}
		
		public virtual void ClearEntries()
		{
			FEntries.Clear();
		}
		
		/// <summary>
		/// A new entry starts with no parent, as a file rather than a directory, with an empty
		/// child list; Owner is kept only as a reference.
		/// </summary>
		public TElArchiveDirectoryEntry(TElBaseArchive Owner)
		{
			FEntries = new ArrayList();
			FOwner = Owner;
			FParent = null;
			FIsDirectory = false;
		}
		
		/// <summary>
		/// Clears and frees the child list, then drops the owner and parent references before the
		/// base cleanup. FreeAndNil nulls the local through ref, and the cast back leaves FEntries
		/// null.
		/// </summary>
		public override void Destroy()
		{
			if (FEntries.Count > 0)
				ClearEntries();
			object entriesObject = FEntries;
			__Global.FreeAndNil(ref entriesObject);
			FEntries = (ArrayList)(entriesObject);
			FOwner = null;
			FParent = null;
			base.Destroy();
		}
		
		public string FileName
		{
			get { return GetFileName(); }
			set { SetFileName(value); }
		}
		
		public ulong FileSize
		{
			get { return GetFileSize(); }
			set { SetFileSize(value); }
		}
		
		public System.DateTime FileDateModified
		{
			get { return GetFileDateModified(); }
			set { SetFileDateModified(value); }
		}
		
		public ulong CompressedSize
		{
			get { return GetCompressedSize(); }
			set { SetCompressedSize(value); }
		}
		
		public bool IsDirectory
		{
			get { return GetIsDirectory(); }
			set { SetIsDirectory(value); }
		}
		
		/// <summary>
		/// Counts direct children only, not entries nested below them.
		/// </summary>
		public int EntriesCount
		{
			get { return this.GetCount(); }
		}
	}
}
