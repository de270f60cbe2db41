/*
 * Maps a generic virtual-file-system interface onto the local disk through System.IO, returning
 * integer result codes where zero means success. Every path-taking method first passes its
 * argument through AdjustPath, which resolves it against BasePath or the process's current
 * directory. DoOpenFile creates a TElDiskFileStream, and the other handle methods (FileRead,
 * FileWrite, FileSeek, FileSetSize, FileGetSize, FileGetPosition) act on the handle only when it
 * is a System.IO.FileStream. Exceptions are caught and turned into result codes unless
 * SBBaseClasses.__Global.DefaultExceptionHandler asks for a rethrow. File tags are not stored by
 * this class: they are handed to whichever delegates are subscribed to the three tag events.
 */
using System;
using SBTypes;
namespace SBDiskFSAdapter
{
[PopulateAsyncMethods(true)]
public class TElDiskFileSystemAdapter : SBCustomFSAdapter.TElCustomFileSystemAdapter
    {
  /// <summary>
  /// Backing delegates for the three tag events; each is null until a handler is added, and the tag
  /// methods test for null before invoking.
  /// </summary>
  protected internal TElVFSWriteFileTagEvent FOnWriteFileTag;
  protected internal TElVFSReadFileTagEvent FOnReadFileTag;
  protected internal TElVFSDeleteFileTagEvent FOnDeleteFileTag;
        /// <summary>
        /// Fills an entry record from a FileInfo or DirectoryInfo. Name, attributes, type and size
        /// come from the System.IO object, while AccessMode and OwnerName are reset to 0 and the
        /// empty string because the disk adapter does not report them. FullName and the dates are
        /// left for the caller to set.
        /// </summary>
        protected internal void CopyEntryInfo(System.IO.FileSystemInfo FSInfo, SBCustomFSAdapter.TElVFSEntryInformation EntryInfo)
        {
          EntryInfo.Name = FSInfo.Name;
          EntryInfo.Attributes = (int)FSInfo.Attributes;
          // An entry counts as a directory either by its runtime type or when its attribute value
          // is exactly 16, so a FileSystemInfo returned by GetFileSystemInfos is classified
          // without a second lookup.
          if (((FSInfo is System.IO.DirectoryInfo) || ((int)FSInfo.Attributes == 16) )) {
            EntryInfo.FileType = SBCustomFSAdapter.TSBFileType.sftDirectory;
          }
          else
          {
            EntryInfo.FileType = SBCustomFSAdapter.TSBFileType.sftFile;
          }
          EntryInfo.AccessMode = 0;
          EntryInfo.OwnerName = "";
          // Only FileInfo carries a Length, so directories always get size 0.
          if ((FSInfo is System.IO.FileInfo)) {
            EntryInfo.Size = ((System.IO.FileInfo)FSInfo).Length;
          }
          else
          {
            EntryInfo.Size = 0;
          }
        }
        /// <summary>
        /// Appends one entry per matching child of Path to List, and with Recursive also walks
        /// every subdirectory. Path is the real disk path used for listing; SubPath is the relative
        /// prefix built into each entry's FullName. When RegexValue is non-empty it overrides
        /// MaskList: a single "*.*" listing is filtered by the regex. Otherwise each MaskList entry
        /// is passed to GetFileSystemInfos in turn, so an item matching two masks is added twice.
        /// </summary>
        protected internal override System.Boolean CollectDirectoryEntries(System.String Path, System.String SubPath, System.String RegexValue, SBStringList.TElStringList MaskList, System.Boolean Recursive, SBLists.ArrayList List)
        {
            System.Boolean Result = default(System.Boolean);
          System.Text.RegularExpressions.Regex Filter = null;
          SBCustomFSAdapter.TElVFSEntryInformation Entry;
          System.IO.DirectoryInfo DirInfo;
          System.IO.FileSystemInfo[] DirEntries;
          System.IO.DirectoryInfo[] SubDirs;
          System.Int32 I = default(System.Int32);
          System.Int32 J = default(System.Int32);
          System.Int32 K = default(System.Int32);
          System.String Mask = null;
          System.Int32 Masks;
          System.String SubDirPath;
          // With an empty RegexValue and an empty MaskList the loop body never runs, so the method
          // returns true with nothing added.
          Result = true;
          if (!( SBStrUtils.__Global.StringIsEmpty( RegexValue) )) {
            Filter = new System.Text.RegularExpressions.Regex(RegexValue);
            Mask = "*.*";
            Masks = 1;
          }
          else
          {
            Masks = MaskList.Count;
          }
          DirInfo = new System.IO.DirectoryInfo(Path);
          J = Masks-1;
          // Result is reassigned on each pass, so the returned value reflects only the last mask's
          // outcome; an earlier failed mask is not reported if a later one succeeds.
          for (I = 0; I <= J;I++) {
            if (SBStrUtils.__Global.StringIsEmpty( RegexValue)) {
              Mask = MaskList[I];
            }
            try
            {
              DirEntries = DirInfo.GetFileSystemInfos(Mask);
              if (DirEntries!= null) {
                for (K = 0; K < DirEntries.Length; K++) {
                  // In regex mode Filter is never null here, because the left side of the ||
                  // short-circuits only when RegexValue is empty. The "." and ".." names are
                  // skipped explicitly.
                  if (((SBStrUtils.__Global.StringIsEmpty( RegexValue) || Filter.IsMatch(DirEntries[K].Name))  && (DirEntries[K].Name != ".")  && (DirEntries[K].Name != ".."))) {
                    Entry = new SBCustomFSAdapter.TElVFSEntryInformation();
                    CopyEntryInfo(DirEntries[K], Entry);
                    List.Add(Entry);
                    // Example: with SubPath "docs" and PathSeparator '/', an entry named "a.txt"
                    // gets FullName "docs/a.txt". At the top level, with SubPath empty, it gets
                    // just "a.txt". Setting FullName after List.Add still works because the list
                    // holds the same object.
                    if (!( SBStrUtils.__Global.StringIsEmpty( SubPath) )) {
                      Entry.FullName = SubPath+ (new System.String(PathSeparator, (int)1))+Entry.Name;
                    }
                    else
                    {
                      Entry.FullName = Entry.Name;
                    }
                  }
                }
              }
              Result = true;
            }
            catch (System.Exception E)
            {
              // When DefaultExceptionHandler returns true the exception is rethrown unchanged;
              // otherwise this mask is recorded as failed and the loop continues with the next
              // mask.
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
              Result = false;
            }
          }
          if (Recursive) {
            // GetDirectories is outside any try block, so a failure while listing subdirectories
            // propagates to the caller instead of becoming a false result.
            SubDirs = DirInfo.GetDirectories();
            if (SubDirs!= null) {
              for (I = 0; I < SubDirs.Length; I++) {
                if ((SubDirs[I].Name != ".")  && (SubDirs[I].Name != "..")) {
                  if (!( SBStrUtils.__Global.StringIsEmpty( SubPath) )) {
                    SubDirPath = SubPath+ (new System.String(PathSeparator, (int)1))+SubDirs[I].Name;
                  }
                  else
                  {
                    SubDirPath = SubDirs[I].Name;
                  }
                  // Each recursive call extends both the disk path and the relative prefix by one
                  // name, for example Path "/srv" with SubPath "" becomes "/srv/logs" with SubPath
                  // "logs". The boolean returned by the recursive call is not combined into
                  // Result.
                  CollectDirectoryEntries(Path+ (new System.String(PathSeparator, (int)1))+SubDirs[I].Name, SubDirPath, RegexValue, MaskList, true, List);
                }
              }
            }
          }
          return Result;
        }

        /// <summary>
        /// Opens a file in two stages. The first stage builds a TElDiskFileStream from the
        /// FileMode, FileAccess and FileShare values derived from OpenMode and ShareMode, and maps
        /// each exception type to a result code and a failure message. If that fails and the
        /// adjusted path is a UNC path, the second stage retries with __Global.CreateFile and wraps
        /// the raw handle in a SafeFileHandle. It returns 0 and sets FileHandle on success.
        /// </summary>
        protected internal override System.Int32 DoOpenFile(System.String Path, System.UInt32 OpenMode, SBCustomFSAdapter.TSBFileShareMode ShareMode, ref object FileHandle)
        {
            System.Int32 Result = default(System.Int32);
          System.String AdjustedPath;
          System.IO.FileMode FileMode;
          System.IO.FileAccess FileAccess;
          System.IO.FileShare FileShare;
          System.UInt32 FileAccessWin32;
          System.UInt32 FileShareWin32;
          System.UInt32 FileModeWin32;
          System.IntPtr FileHandleWin32;
          Microsoft.Win32.SafeHandles.SafeFileHandle FileHandleNative;
          FileMode=(System.IO.FileMode)default(System.IO.FileMode);
          FileAccess=(System.IO.FileAccess)default(System.IO.FileAccess);
          FileShare=(System.IO.FileShare)default(System.IO.FileShare);
          FileAccessWin32 = 0;
          FileShareWin32 = 0;
          FileModeWin32 = 0;
          Result = 0;
          // The failure message is cleared first so that a stale text from an earlier open is not
          // reported for this call.
          FOpenFileFailureMessage = "";
          AdjustedPath = AdjustPath(Path);
          // The OpenMode bits are tested in priority order 16, 8, 4, then the 1/2 combinations, so
          // only the highest-priority set bit chooses the mode. Example: OpenMode 17 takes the 16
          // branch and opens for write only, even though bit 1 is also set.
          if ((( OpenMode & (System.UInt32)16)) != 0) {
            FileMode = System.IO.FileMode.OpenOrCreate;
            FileAccess = System.IO.FileAccess.Write;
          }
          else if ((( OpenMode & (System.UInt32)8)) != 0) {
              FileMode = System.IO.FileMode.Append;
              FileAccess = System.IO.FileAccess.Write;
          }
          else if ((( OpenMode & (System.UInt32)4)) != 0) {
              FileMode = System.IO.FileMode.Create;
              FileAccess = System.IO.FileAccess.Write;
          }
          else if (((( OpenMode & (System.UInt32)1)) != 0  && ( OpenMode & (System.UInt32)2) == 0)) {
                FileMode = System.IO.FileMode.Open;
                FileAccess = System.IO.FileAccess.Read;
          }
          else if (((( OpenMode & (System.UInt32)1)) == 0  && ( OpenMode & (System.UInt32)2) != 0)) {
                FileMode = System.IO.FileMode.OpenOrCreate;
                FileAccess = System.IO.FileAccess.Write;
          }
          else if (((( OpenMode & (System.UInt32)1)) != 0  && ( OpenMode & (System.UInt32)2) != 0)) {
                FileMode = System.IO.FileMode.Open;
                FileAccess = System.IO.FileAccess.ReadWrite;
          }
          // A ShareMode outside the four listed cases leaves FileShare at its default, None.
          switch (ShareMode) {
            case SBCustomFSAdapter.TSBFileShareMode.ssmExclusive: 
              FileShare = System.IO.FileShare.None;
              break;
            case SBCustomFSAdapter.TSBFileShareMode.ssmDenyRead: 
              FileShare = System.IO.FileShare.Write;
              break;
            case SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite: 
              FileShare = System.IO.FileShare.Read;
              break;
            case SBCustomFSAdapter.TSBFileShareMode.ssmNone: 
              FileShare = System.IO.FileShare.ReadWrite;
              break;
          }
          try
          {
            // The adapter is stored on the stream after construction; if the constructor throws,
            // FileHandle keeps whatever value the caller passed in.
            FileHandle = new TElDiskFileStream(AdjustedPath, FileMode, FileAccess, FileShare);
            ((TElDiskFileStream)FileHandle).FAdapter = this;
          }
          catch (System.Security.SecurityException E)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DoOpenFile", E);
            }
            Result = 103429;
            FOpenFileFailureMessage = E.Message+", Path: "+AdjustedPath;
          }
          catch (System.IO.FileNotFoundException E2)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DoOpenFile", E2);
            }
            Result = 103426;
            FOpenFileFailureMessage = E2.Message+", Path: "+AdjustedPath;
          }
          catch (System.IO.DirectoryNotFoundException E3)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DoOpenFile", E3);
            }
            Result = 103427;
            FOpenFileFailureMessage = E3.Message+", Path: "+AdjustedPath;
          }
          catch (System.ArgumentException E4)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DoOpenFile", E4);
            }
            // ArgumentException, PathTooLongException and NotSupportedException all map to the
            // same code 103511. The more specific FileNotFoundException and
            // DirectoryNotFoundException are caught earlier and get their own codes.
            Result = 103511;
            FOpenFileFailureMessage = E4.Message+", Path: "+AdjustedPath;
          }
          catch (System.IO.PathTooLongException E5)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DoOpenFile", E5);
            }
            Result = 103511;
            FOpenFileFailureMessage = E5.Message+", Path: "+AdjustedPath;
          }
          catch (System.NotSupportedException E6)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DoOpenFile", E6);
            }
            Result = 103511;
            FOpenFileFailureMessage = E6.Message+", Path: "+AdjustedPath;
          }
          catch (System.Exception E)
          {
            // Any other exception is rethrown only when DefaultExceptionHandler returns true;
            // otherwise it is reported with the same code as a SecurityException.
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
            Result = 103429;
            FOpenFileFailureMessage = E.Message+", Path: "+AdjustedPath;
          }
          // Mode 16 opens with OpenOrCreate, which keeps existing content, so the file is
          // truncated here to length 0. This happens only after a successful first-stage open; the
          // UNC retry below does not call FileSetSize.
          if ((Result == 0  && ( OpenMode & (System.UInt32)16) != 0)) {
            FileSetSize(FileHandle, 0);
          }
          // The retry runs only when the first open failed and __Global.IsUncPath accepts the
          // adjusted path. Non-UNC failures return the first stage's code unchanged.
          if ((Result != 0  && __Global.IsUncPath(AdjustedPath)) ) {
            // Uses the same bit priority as the first stage, translated into the numeric arguments
            // passed to CreateFile. FileAccess is set again so the stream that wraps the handle is
            // created with matching access.
            if ((( OpenMode & (System.UInt32)16)) != 0) {
              FileAccessWin32 = 0x40000000u;
              FileModeWin32 = 5u;
              FileAccess = System.IO.FileAccess.Write;
            }
            else if ((( OpenMode & (System.UInt32)8)) != 0) {
                FileAccessWin32 = 0x40000000u;
                FileModeWin32 = 4u;
                FileAccess = System.IO.FileAccess.Write;
            }
            else if ((( OpenMode & (System.UInt32)4)) != 0) {
                FileAccessWin32 = 0x40000000u;
                FileModeWin32 = 2u;
                FileAccess = System.IO.FileAccess.Write;
            }
            else if (((( OpenMode & (System.UInt32)1)) != 0  && ( OpenMode & (System.UInt32)2) == 0)) {
                  FileAccessWin32 = 0x80000000u;
                  FileModeWin32 = 3u;
                  FileAccess = System.IO.FileAccess.Read;
            }
            else if (((( OpenMode & (System.UInt32)1)) == 0  && ( OpenMode & (System.UInt32)2) != 0)) {
                  FileAccessWin32 = 0x40000000u;
                  FileModeWin32 = 4u;
                  FileAccess = System.IO.FileAccess.Write;
            }
            else if (((( OpenMode & (System.UInt32)1)) != 0  && ( OpenMode & (System.UInt32)2) != 0)) {
                  FileAccessWin32 = 0xC0000000u;
                  FileModeWin32 = 3u;
                  FileAccess = System.IO.FileAccess.ReadWrite;
            }
            // Share mode is translated the same way as in the first stage. An unlisted value
            // leaves FileShareWin32 at 0, set at the top of the method.
            switch (ShareMode) {
              case SBCustomFSAdapter.TSBFileShareMode.ssmExclusive: 
                FileShareWin32 = 0;
                break;
              case SBCustomFSAdapter.TSBFileShareMode.ssmDenyRead: 
                FileShareWin32 = 2u;
                break;
              case SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite: 
                FileShareWin32 = 1u;
                break;
              case SBCustomFSAdapter.TSBFileShareMode.ssmNone: 
                FileShareWin32 = 3u;
                break;
            }
            try
            {
              FileHandleWin32 = __Global.CreateFile(AdjustedPath, FileAccessWin32, FileShareWin32, System.IntPtr.Zero, FileModeWin32, 0x80u, System.IntPtr.Zero);
              // A returned handle value of -1 is treated as failure and routed to the
              // DiskWin32Exception handler, which gives result 103424.
              if ((FileHandleWin32.ToInt32() == -1)) {
                throw new DiskWin32Exception();
              }
              // The SafeFileHandle is created with ownership set to true, so releasing the wrapper
              // also releases the raw handle.
              FileHandleNative = new Microsoft.Win32.SafeHandles.SafeFileHandle(FileHandleWin32, true);
              FileHandle = new TElDiskFileStream(FileHandleNative, FileAccess);
              ((TElDiskFileStream)FileHandle).FAdapter = this;
              // A successful retry replaces the first stage's error code with 0.
              // FOpenFileFailureMessage still holds the first stage's text.
              Result = 0;
            }
            catch (DiskWin32Exception E)
            {
              if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DoOpenFile", E);
              }
              Result = 103424;
              FOpenFileFailureMessage = E.Message+", Path: "+AdjustedPath;
            }
            catch (System.Exception E)
            {
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
              Result = 103429;
              FOpenFileFailureMessage = E.Message+", Path: "+AdjustedPath;
            }
            // A stream built from a raw handle does not start at the end the way FileMode.Append
            // does, so append mode seeks to the end explicitly. FileSeek returns -1 and does
            // nothing when the handle is not a FileStream, for example after a failed retry.
            if ((( OpenMode & (System.UInt32)8)) != 0) {
              FileSeek(FileHandle, 0, SBCustomFSAdapter.TSBFileSeekOrigin.sfsoEnd);
            }
          }
          return Result;
        }

        /// <summary>
        /// Only the local parameter is cleared here; the stream itself is not closed or disposed by
        /// this method.
        /// </summary>
        protected internal override void DoCloseFile(System.Object FileHandle)
        {
          if (FileHandle!= null) {
            FileHandle = null;
          }
        }

        protected internal override void ReleaseHandle(System.Object FileHandle)
        {
          base.ReleaseHandle(FileHandle);
        }

        /// <summary>
        /// Resolves Path for disk access. When BasePath is empty and Path is relative, the
        /// process's current directory is the base, falling back to "/" if it cannot be read.
        /// Otherwise BasePath is used, even when it is empty and Path is absolute. The final flag
        /// tells JoinPaths whether a non-empty BasePath is in effect.
        /// </summary>
        public override System.String AdjustPath(System.String Path)
        {
            System.String Result = default(System.String);
          System.String CurrentPath = default(System.String);
          if ((BasePath== null || BasePath.Length == 0) && !( IsAbsolutePath(Path) )) {
            try
            {
              CurrentPath = System.IO.Directory.GetCurrentDirectory();
            }
            catch (System.Exception)
            {
              CurrentPath = "/";
            }
          }
          else
          {
            CurrentPath = BasePath;
          }
          Result = JoinPaths(CurrentPath, Path, BasePath!= null && BasePath.Length > 0);
          return Result;
        }

        /// <summary>
        /// Builds a fresh adapter with the same path settings and case sensitivity. It subscribes
        /// the same tag-event delegates, so the clone and the original invoke the same handlers.
        /// Adding a null delegate through the event accessors leaves the clone's delegate null,
        /// because Delegate.Combine with null returns the other operand.
        /// </summary>
        public override SBCustomFSAdapter.TElCustomFileSystemAdapter Clone()
        {
            SBCustomFSAdapter.TElCustomFileSystemAdapter Result = default(SBCustomFSAdapter.TElCustomFileSystemAdapter);
          TElDiskFileSystemAdapter NewAdapter = default(TElDiskFileSystemAdapter);
          NewAdapter = new TElDiskFileSystemAdapter();
          NewAdapter.BasePath = FBasePath;
          NewAdapter.CaseSensitive = FCaseSensitive;
          NewAdapter.PathSeparator = FPathSeparator;
          NewAdapter.PathSeparator2 = FPathSeparator2;
          NewAdapter.OnWriteFileTag+=FOnWriteFileTag;
          NewAdapter.OnReadFileTag+=FOnReadFileTag;
          NewAdapter.OnDeleteFileTag+=FOnDeleteFileTag;
          Result = NewAdapter;
          return Result;
        }

        /// <summary>
        /// Opens the file through FileOpen and hands the handle back as a Stream. Because of the
        /// "as" cast, a successful open whose handle is not a TElDiskFileStream yields a null
        /// stream while still returning 0.
        /// </summary>
        public override System.Int32 GetFileStream(System.String Path, System.UInt32 OpenMode, SBCustomFSAdapter.TSBFileShareMode ShareMode, ref System.IO.Stream FileStream)
        {
            System.Int32 Result = default(System.Int32);
          System.Object LocalFileStream;
          LocalFileStream = null;
          Result = FileOpen(Path, OpenMode, ShareMode, ref LocalFileStream);
          if ((Result == 0  && !(LocalFileStream == null) )) {
            FileStream = LocalFileStream as TElDiskFileStream;
          }
          else
          {
            FileStream = null;
          }
          return Result;
        }

        /// <summary>
        /// File.Exists returns false instead of throwing for invalid or inaccessible paths, so this
        /// method never reports an error of its own.
        /// </summary>
        public override System.Boolean FileExists(System.String Path)
        {
            System.Boolean Result = default(System.Boolean);
          Result = System.IO.File.Exists(AdjustPath(Path));
          return Result;
        }

        /// <summary>
        /// Like FileExists, this returns false rather than throwing when the adjusted path cannot
        /// be checked.
        /// </summary>
        public override System.Boolean DirectoryExists(System.String Path)
        {
            System.Boolean Result = default(System.Boolean);
          Result = System.IO.Directory.Exists(AdjustPath(Path));
          return Result;
        }

        /// <summary>
        /// Deletes a single file. A missing file returns 103426 before any delete is attempted; a
        /// failed delete returns 103429. FileExists is given the unadjusted Path because it applies
        /// AdjustPath itself.
        /// </summary>
        public override System.Int32 FileDelete(System.String Path)
        {
            System.Int32 Result = default(System.Int32);
          System.String AdjustedPath = default(System.String);
          AdjustedPath = AdjustPath(Path);
          if (!( FileExists(Path) )) {
            Result = 103426;
          }
          else
          {
            try
            {
              System.IO.File.Delete(AdjustedPath);
              Result = 0;
            }
            catch (System.Exception E)
            {
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
              Result = 103429;
            }
          }
          return Result;
        }

        /// <summary>
        /// Renames or moves a file after adjusting both paths. Argument, path-length and not-found
        /// failures all map to 103427, and permission failures map to 103429. Anything else falls
        /// into the general catch and gets 104448, for example the IOException that File.Move
        /// throws when the destination already exists.
        /// </summary>
        public override System.Int32 FileMove(System.String FromName, System.String ToName)
        {
            System.Int32 Result = default(System.Int32);
          try
          {
            System.IO.File.Move(AdjustPath(FromName), AdjustPath(ToName));
            Result = 0;
          }
          catch (System.ArgumentException E)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "FileMove", E);
            }
            Result = 103427;
          }
          catch (System.IO.PathTooLongException E2)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "FileMove", E2);
            }
            Result = 103427;
          }
          catch (System.IO.FileNotFoundException E3)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "FileMove", E3);
            }
            Result = 103427;
          }
          catch (System.IO.DirectoryNotFoundException E4)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "FileMove", E4);
            }
            Result = 103427;
          }
          catch (System.Security.SecurityException E5)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "FileMove", E5);
            }
            Result = 103429;
          }
          catch (System.UnauthorizedAccessException E6)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "FileMove", E6);
            }
            Result = 103429;
          }
          catch (System.Exception E)
          {
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
            Result = 104448;
          }
          return Result;
        }

        /// <summary>
        /// Removes a directory without recursion. A missing directory returns 103427.
        /// Directory.Delete fails on a non-empty directory, and that failure is reported as 103429
        /// through the general catch.
        /// </summary>
        public override System.Int32 DirectoryRemove(System.String Path)
        {
            System.Int32 Result = default(System.Int32);
          System.String AdjustedPath = default(System.String);
          AdjustedPath = AdjustPath(Path);
          if (!( DirectoryExists(Path) )) {
            Result = 103427;
          }
          else
          {
            try
            {
              System.IO.Directory.Delete(AdjustedPath);
              Result = 0;
            }
            catch (System.Exception E)
            {
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
              Result = 103429;
            }
          }
          return Result;
        }

        /// <summary>
        /// Creates a directory and any missing ancestors, returning 0 if it already exists. An
        /// empty or null Path returns 103427. One trailing separator is removed before the
        /// existence check. Missing parents are created by recursion through SplitPath, whose
        /// results are not checked. The final CreateDirectory call uses AdjustPath on the original
        /// Path.
        /// </summary>
        public override System.Int32 DirectoryMake(System.String Path)
        {
            System.Int32 Result = 0;
              System.String PathToProcess;
              System.Char PathSeparatorChar;
              System.String Parent = null;
              System.String Child = null;
              if (Path== null  || Path.Length == 0) {
                Result = 103427;
                return Result;
              }
              PathToProcess = Path;
              try
              {
                // Example: "a/b/" becomes "a/b" when PathSeparator is '/'. PathSeparator2 is
                // consulted only when it is nonzero. Only one trailing separator is removed, so
                // "a/b//" becomes "a/b/".
                PathSeparatorChar = PathToProcess[PathToProcess.Length-1];
                if (((PathSeparatorChar == PathSeparator)  || ((PathSeparator2 != (byte)0)  && PathSeparatorChar == PathSeparator2))) {
                  PathToProcess = SBStrUtils.__Global.StringSubstring(PathToProcess, (int)0, (int)PathToProcess.Length-1);
                }
                if (DirectoryExists(PathToProcess)) {
                  Result = 0;
                  return Result;
                }
                try
                {
                  // The recursive call's return value is ignored. A parent that cannot be created
                  // shows up only as a failure of CreateDirectory below.
                  SplitPath(PathToProcess, ref Parent, ref Child);
                  if (!( DirectoryExists(Parent) )) {
                    DirectoryMake(Parent);
                  }
                }
                finally
                {
                  SBUtils.__Global.ReleaseString(ref Parent);
                  SBUtils.__Global.ReleaseString(ref Child);
                }
                PathToProcess = AdjustPath(Path);
                try
                {
                  // Directory.CreateDirectory also creates any intermediate directories still
                  // missing, and succeeds without error if the directory already exists.
                  System.IO.Directory.CreateDirectory(PathToProcess);
                }
                catch (System.IO.DirectoryNotFoundException E)
                {
                  if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DirectoryMake", E);
                  }
                  Result = 103427;
                }
                catch (System.Security.SecurityException E2)
                {
                  if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DirectoryMake", E2);
                  }
                  Result = 103429;
                }
                catch (System.UnauthorizedAccessException E3)
                {
                  if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "DirectoryMake", E3);
                  }
                  Result = 103429;
                }
                catch (System.Exception E)
                {
                  if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
                  Result = 104448;
                }
              }
              finally
              {
                SBUtils.__Global.ReleaseString(ref PathToProcess);
              }
            return Result;
        }

        /// <summary>
        /// Reads up to Size bytes into Buffer starting at Index and returns the number actually
        /// read. A return of 0 with ErrorCode 0 means end of stream. A non-FileStream handle, or
        /// any caught read exception, gives 0 with ErrorCode 103454, so callers must check
        /// ErrorCode to tell the two apart.
        /// </summary>
        public override System.Int32 FileRead(System.Object FileHandle, System.Byte[] Buffer, System.Int32 Index, System.Int32 Size, ref System.Int32 ErrorCode)
        {
            System.Int32 Result = default(System.Int32);
          ErrorCode = 0;
          try
          {
            if ((FileHandle is System.IO.FileStream)) {
              Result = ((System.IO.FileStream)FileHandle).Read(Buffer, Index, Size);
            }
            else
            {
              ErrorCode = 103454;
              Result = 0;
            }
          }
          catch (System.Exception E)
          {
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
            ErrorCode = 103454;
            Result = 0;
          }
          return Result;
        }

        /// <summary>
        /// Writes Size bytes from Buffer starting at Index and returns Size on success. A
        /// non-FileStream handle or a failed write returns 0 with ErrorCode 103455. The inner and
        /// outer catch blocks produce the same result, so either one handles a write failure
        /// identically.
        /// </summary>
        public override System.Int32 FileWrite(System.Object FileHandle, System.Byte[] Buffer, System.Int32 Index, System.Int32 Size, ref System.Int32 ErrorCode)
        {
            System.Int32 Result = default(System.Int32);
          ErrorCode = 0;
          try
          {
            if ((FileHandle is System.IO.FileStream)) {
              try
              {
                ((System.IO.FileStream)FileHandle).Write(Buffer, Index, Size);
                Result = Size;
              }
              catch (System.Exception E2)
              {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E2)) throw;
                ErrorCode = 103455;
                Result = 0;
              }
            }
            else
            {
              ErrorCode = 103455;
              Result = 0;
            }
          }
          catch (System.Exception E)
          {
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
            ErrorCode = 103455;
            Result = 0;
          }
          return Result;
        }

        /// <summary>
        /// Moves the stream position and returns the new absolute position, or -1 for a
        /// non-FileStream handle or a caught exception. Any Origin value other than current or end
        /// is treated as begin.
        /// </summary>
        public override System.Int64 FileSeek(System.Object FileHandle, System.Int64 Position, SBCustomFSAdapter.TSBFileSeekOrigin Origin)
        {
            System.Int64 Result = default(System.Int64);
          System.IO.SeekOrigin SeekOrigin;
          try
          {
            if ((FileHandle is System.IO.FileStream)) {
              switch (Origin) {
                case SBCustomFSAdapter.TSBFileSeekOrigin.sfsoCurrent: 
                  SeekOrigin = System.IO.SeekOrigin.Current;
                  break;
                case SBCustomFSAdapter.TSBFileSeekOrigin.sfsoEnd: 
                  SeekOrigin = System.IO.SeekOrigin.End;
                  break;
                default: 
                  SeekOrigin = System.IO.SeekOrigin.Begin;
                  break;
              }
              Result = ((System.IO.FileStream)FileHandle).Seek(Position, SeekOrigin);
            }
            else
            {
              Result = -1;
            }
          }
          catch (System.Exception E)
          {
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
            Result = -1;
          }
          return Result;
        }

        /// <summary>
        /// Resizes the file to NewSize. The position is pulled back first when it lies past the new
        /// end. Example: at position 100, NewSize 40 moves the position to 40 and then sets the
        /// length to 40. Non-FileStream handles are ignored, and failures are swallowed unless
        /// DefaultExceptionHandler asks for a rethrow, so callers get no indication of success.
        /// </summary>
        public override void FileSetSize(System.Object FileHandle, System.Int64 NewSize)
        {
          try
          {
            if ((FileHandle is System.IO.FileStream)) {
              if ((((System.IO.FileStream)FileHandle).Position > NewSize)) {
                ((System.IO.FileStream)FileHandle).Position = NewSize;
              }
              ((System.IO.FileStream)FileHandle).SetLength(NewSize);
            }
          }
          catch (System.Exception E)
          {
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
          }
        }

        /// <summary>
        /// Returns -1 for a handle that is not a FileStream. Exceptions from Length are not caught
        /// here.
        /// </summary>
        public override System.Int64 FileGetSize(System.Object FileHandle)
        {
            System.Int64 Result = default(System.Int64);
          if ((FileHandle is System.IO.FileStream)) {
            Result = ((System.IO.FileStream)FileHandle).Length;
          }
          else
          {
            Result = -1;
          }
          return Result;
        }

        /// <summary>
        /// Returns -1 for a handle that is not a FileStream. Exceptions from Position are not
        /// caught here.
        /// </summary>
        public override System.Int64 FileGetPosition(System.Object FileHandle)
        {
            System.Int64 Result = default(System.Int64);
          if ((FileHandle is System.IO.FileStream)) {
            Result = ((System.IO.FileStream)FileHandle).Position;
          }
          else
          {
            Result = -1;
          }
          return Result;
        }

        /// <summary>
        /// Tag storage is delegated entirely to the subscribed handler, which sets the result
        /// through the ref argument starting from 0. With no handler the call returns 103474.
        /// </summary>
        public override System.Int32 WriteFileTag(System.String Path, System.String TagName, System.String TagValue)
        {
            System.Int32 Result = default(System.Int32);
          if (FOnWriteFileTag!= null) {
            FOnWriteFileTag(this, Path, TagName, TagValue, ref Result);
          }
          else
          {
            Result = 103474;
          }
          return Result;
        }

        /// <summary>
        /// Same contract as WriteFileTag. TagValue is passed by reference so the handler can fill
        /// it; with no handler it is left as the caller passed it.
        /// </summary>
        public override System.Int32 ReadFileTag(System.String Path, System.String TagName, ref System.String TagValue)
        {
            System.Int32 Result = default(System.Int32);
          if (FOnReadFileTag!= null) {
            FOnReadFileTag(this, Path, TagName, ref TagValue, ref Result);
          }
          else
          {
            Result = 103474;
          }
          return Result;
        }

        /// <summary>
        /// Same contract as WriteFileTag: the handler decides the result, and with no handler the
        /// call returns 103474.
        /// </summary>
        public override System.Int32 DeleteFileTag(System.String Path, System.String TagName)
        {
            System.Int32 Result = default(System.Int32);
          if (FOnDeleteFileTag!= null) {
            FOnDeleteFileTag(this, Path, TagName, ref Result);
          }
          else
          {
            Result = 103474;
          }
          return Result;
        }

        /// <summary>
        /// Returns the file's creation, modification and last-access times converted to UTC. If
        /// IsAccessible reports false, it returns 104536 and leaves all three values untouched.
        /// </summary>
        public override System.Int32 FileGetTimes(System.String Path, ref System.DateTime CreationTime, ref System.DateTime ModificationTime, ref System.DateTime LastAccessTime)
        {
            System.Int32 Result = default(System.Int32);
          System.String AdjustedPath = default(System.String);
          if (!( IsAccessible() )) {
            Result = 104536;
            return Result;
          }
          AdjustedPath = AdjustPath(Path);
          try
          {
            // The three times are assigned in sequence. If a later read throws, the earlier ref
            // values are already overwritten even though 103429 is returned.
            CreationTime = System.IO.File.GetCreationTime(AdjustedPath).ToUniversalTime();
            LastAccessTime = System.IO.File.GetLastAccessTime(AdjustedPath).ToUniversalTime();
            ModificationTime = System.IO.File.GetLastWriteTime(AdjustedPath).ToUniversalTime();
            Result = 0;
          }
          catch (System.Exception E)
          {
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
            Result = 103429;
          }
          return Result;
        }

        /// <summary>
        /// Fills EntryInfo for a file or a directory at Path. The result starts as 103426, so a
        /// path that is neither a file nor a directory returns that code with EntryInfo unchanged.
        /// Files are checked before directories.
        /// </summary>
        public override System.Int32 GetEntryInformation(System.String Path, SBCustomFSAdapter.TElVFSEntryInformation EntryInfo)
        {
            System.Int32 Result = default(System.Int32);
          System.String AdjustedPath;
          System.DateTime DateAccessed, DateModified, DateCreated;
          DateAccessed=(System.DateTime)default(System.DateTime);
          DateModified=(System.DateTime)default(System.DateTime);
          DateCreated=(System.DateTime)default(System.DateTime);
          Result = 103426;
          AdjustedPath = AdjustPath(Path);
          try
          {
            if (System.IO.File.Exists(AdjustedPath)) {
              CopyEntryInfo(new System.IO.FileInfo(AdjustedPath), EntryInfo);
              // For a file, FullName is just the bare name. The directory branch below leaves
              // FullName as it was.
              EntryInfo.FullName = EntryInfo.Name;
              Result = 0;
            }
            else if (System.IO.Directory.Exists(AdjustedPath)) {
              CopyEntryInfo(new System.IO.DirectoryInfo(AdjustedPath), EntryInfo);
              Result = 0;
            }
          }
          catch (System.Security.SecurityException E)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "GetEntryInformation", E);
            }
            Result = 103429;
          }
          catch (System.UnauthorizedAccessException E2)
          {
            if (SBDumper.__Global.Dumper!= null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
              SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "Base", "SBDiskFSAdapter", "TElDiskFileSystemAdapter", "GetEntryInformation", E2);
            }
            Result = 103429;
          }
          catch (System.Exception E)
          {
            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
            Result = 104448;
          }
          // The times are read through FileGetTimes with the unadjusted Path, because it adjusts
          // the path itself. Its return code is not checked, so any time it could not read stays
          // at default(DateTime).
          if (Result == 0) {
            FileGetTimes(Path, ref DateCreated, ref DateModified, ref DateAccessed);
            EntryInfo.DateAccessed = DateAccessed;
            EntryInfo.DateCreated = DateCreated;
            EntryInfo.DateModified = DateModified;
          }
          return Result;
        }

        /// <summary>
        /// Nothing is written to disk; only a result code is computed from InfoFlags. With bit 1
        /// set, the result is 103474 unless one of bits 2, 4 or 8 is also set. Examples: InfoFlags
        /// 1 gives 103474, 3 gives 0, 0 gives 0, and 8 gives 0.
        /// </summary>
        public override System.Int32 SetEntryInformation(System.String Path, SBCustomFSAdapter.TElVFSEntryInformation EntryInfo, System.Int32 InfoFlags)
        {
            System.Int32 Result = default(System.Int32);
          System.String AdjustedPath = default(System.String);
          AdjustedPath = AdjustPath(Path);
          Result = 103474;
          if ((( InfoFlags & 1)) != 0) {
          }
          else
          {
            Result = 0;
          }
          if ((( InfoFlags & 14)) != 0) {
            Result = 0;
          }
          return Result;
        }

        /// <summary>
        /// Uses Path.GetFullPath directly rather than AdjustPath, so a relative name is resolved
        /// against the process's current directory and BasePath is ignored.
        /// </summary>
        public override System.String GetFullPath(System.String FileName)
        {
            System.String Result = default(System.String);
          Result = System.IO.Path.GetFullPath(FileName);
          return Result;
        }

        /// <summary>
        /// Each tag event's add and remove accessors combine or remove delegates on the backing
        /// field, so several handlers can be chained. The last handler invoked decides the ref
        /// result seen by the tag methods.
        /// </summary>
        public event TElVFSWriteFileTagEvent OnWriteFileTag {
      add
      {
         FOnWriteFileTag = (TElVFSWriteFileTagEvent)System.Delegate.Combine(FOnWriteFileTag, value);
      }
            remove
      {
         FOnWriteFileTag = (TElVFSWriteFileTagEvent)System.Delegate.Remove(FOnWriteFileTag, value);
      }
        }
        public event TElVFSReadFileTagEvent OnReadFileTag {
      add
      {
         FOnReadFileTag = (TElVFSReadFileTagEvent)System.Delegate.Combine(FOnReadFileTag, value);
      }
            remove
      {
         FOnReadFileTag = (TElVFSReadFileTagEvent)System.Delegate.Remove(FOnReadFileTag, value);
      }
        }
        public event TElVFSDeleteFileTagEvent OnDeleteFileTag {
      add
      {
         FOnDeleteFileTag = (TElVFSDeleteFileTagEvent)System.Delegate.Combine(FOnDeleteFileTag, value);
      }
            remove
      {
         FOnDeleteFileTag = (TElVFSDeleteFileTagEvent)System.Delegate.Remove(FOnDeleteFileTag, value);
      }
        }
    }

}
