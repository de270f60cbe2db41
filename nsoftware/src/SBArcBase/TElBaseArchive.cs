/*
 * Holds the state shared by archive types: a working stream with an ownership flag, open and
 * read-only flags, a progress callback, a root directory entry and a file share mode. The
 * constructor starts an archive closed, writable and exclusive; Destroy drops the stream and
 * directory references.
 */
using System;
using System.IO;

using SBAES;
using SBBaseClasses;
using SBBzip2;
using SBCustomFSAdapter;
using SBCustomKeyStorage;
using SBCustomStorage;
using SBProgressHandlers;
using SBTimestamper;
using SBRandom;
using SBSHA;
using SBTriple;
using SBTypes;
using SBUtils;

namespace SBArcBase {
	public abstract class TElBaseArchive : TSBComponentBase {
		protected Stream FWorkStream;
		protected bool FOwnStream;
		protected bool FOpened;
		protected bool FIsReadOnly;
		protected TSBProgressEvent col;
		protected TElArchiveDirectoryEntry FDirectory;
		protected TSBFileShareMode FFileShareMode;

		public abstract void Open(String FileName, bool ReadOnly);
		public abstract void Open(Stream Stream);
		public abstract void Close();

		public TElBaseArchive(TSBComponentBase AOwner) {
			FWorkStream = null;
			FOwnStream = false;
			FOpened = false;
			FIsReadOnly = false;
			col = null;
			FDirectory = null;
			// Sharing defaults to exclusive until changed.
			FFileShareMode = TSBFileShareMode.ssmExclusive;
		}

		public override void Destroy() {
			FWorkStream = null;
			FDirectory = null;
			base.Destroy();
		}

		/// <summary>
		/// Stays false here until a subclass's Open sets FOpened.
		/// </summary>
		public bool Opened { get { return FOpened; } }
	}
}
