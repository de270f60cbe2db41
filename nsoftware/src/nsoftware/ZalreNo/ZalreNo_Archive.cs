/*
 * Holds small value classes built on SBArchive_SBSimpleStruct, plus list classes built on
 * SBArchive_SBSimpleStructList that add nothing of their own. Each value class keeps its data in
 * fields, exposes it through properties, and supports copying: CreateNew returns a blank instance
 * of the same type and Assign fills it from another one. SBArchive_ArchivedFile is filled by a
 * LoadFrom overload for each of the zip, tar, gzip and bzip2 readers. It also works with its
 * parent archive: PostOp and MarkDeleted call each other to flag or remove entries, and the
 * parent's Updating flag stops that from recursing. The IMAP classes fill themselves from IMAP
 * client results, and SBArchive_UserAccount forwards most of its properties to a TElUniversalUser
 * it owns.
 */
namespace nsoftware.ZalreNo {
    using System;
    using System.Collections;
    
    /// <summary>
    ///   Convenience wrapper for a single file or directory entry in an archive.
    /// </summary>
    /// <remarks>
    ///   The <b>ArchivedFile</b> type represents an entry in an archive. The information it 
    ///   holds can be used to retrieve and/ or to update file names, date and time stamps, 
    ///   etc.
    /// </remarks>
    [HelperClass("ArchivedFile", 8705, "")]
    public class SBArchive_ArchivedFile : SBArchive_SBSimpleStruct
    {
        /// <summary>
        /// Parent archive of this entry. MarkDeleted and the PostOp directory cascade use it; when
        /// it is null, both skip their work on the archive.
        /// </summary>
        protected internal SBArchive_SBArchive archive;

        protected internal string fullPath;

        protected internal DateTime dateModified;

        protected internal long size;

        protected internal long compressedSize;

        protected internal bool isDirectory;

        /// <summary>
        /// Set to 0 by the constructor. Only the LoadFrom overloads change it, to a value from 1 to
        /// 4 chosen by the entry's encryption flags.
        /// </summary>
        protected internal int encryptionStatus;

        protected internal string encryptionAlgorithm;

        protected internal int encryptionKeyLength;

        protected internal bool signed;

        protected internal int signatureCount;

        protected internal string sourcePath;

        protected internal DateTime sourceDateModified;

        /// <summary>
        /// Checked by the FileDataSource setter to be 0, 1 or 2. IsSourceNewer looks at the disk
        /// only when it is 0.
        /// </summary>
        protected internal int dataSource;

        /// <summary>
        /// Starts at 1. The PostOp setter validates it, and MarkDeleted writes 3 directly, which
        /// skips that validation.
        /// </summary>
        protected internal int postOp;

        /// <summary>
        /// When true, the PostOp setter also checks the value against extractOnly and inArchive.
        /// When false, only the 0 to 5 range check applies.
        /// </summary>
        protected internal bool checkActions;

        protected internal bool extractOnly;

        /// <summary>
        /// Every LoadFrom overload sets this to true. After that, the FileName and DateModified
        /// setters raise an error instead of changing the entry, and MarkDeleted flags the entry
        /// instead of removing it.
        /// </summary>
        protected internal bool inArchive;

        /// <summary>
        /// Copies the zip directory entry into this entry. The algorithm name and key length are
        /// cleared before branching, so only a strong-encryption entry whose info is loaded ends up
        /// with an algorithm name.
        /// </summary>
        protected internal void LoadFrom(SBArcZip.TElZipArchiveDirectoryEntry entry)
        {
            this.fullPath = entry.Path;
            this.dateModified = entry.FileDateModified;
            this.size = (long) entry.FileSize;
            this.compressedSize = (long) entry.CompressedSize;
            this.isDirectory = entry.IsDirectory;
            this.encryptionAlgorithm = "";
            this.encryptionKeyLength = 0;
            // Status values chosen here: 1 when the entry is not encrypted, 3 when
            // WinZipEncryption is set (the key length then comes from the AES key size), 4 when
            // StrongEncryption is set, and 2 for any other encrypted entry. The branches are
            // tested in that order, so 3 wins if both flags are set.
            if ( entry.Encrypted )
            {
                if ( entry.WinZipEncryption )
                {
                    this.encryptionStatus = 3;
                    this.encryptionKeyLength = (int) entry.WinZipAesKeySize;
                }
                else
                    if ( entry.StrongEncryption )
                    {
                        this.encryptionStatus = 4;
                        // If the strong-encryption info has not been loaded, the status is still
                        // 4, but the algorithm stays "" and the key length stays 0.
                        if ( entry.StrongEncryptionInfoLoaded )
                        {
                            this.encryptionAlgorithm = SBArchiveAlgorithms.StrongEncryptionAlgorithmToString((int) 
                                entry.StrongEncryptionInfo.EncryptionAlgorithm);
                            this.encryptionKeyLength = (int) entry.StrongEncryptionInfo.KeyLength;
                        }
                    }
                    else
                        this.encryptionStatus = 2;
            }
            else
                this.encryptionStatus = 1;
            this.signed = entry.Signed;
            this.signatureCount = entry.SignatureCount;
            this.inArchive = true;
        }

        /// <summary>
        /// Tar entries carry no encryption or signature data here, so those fields get fixed "none"
        /// values: status 1, no algorithm, no signatures.
        /// </summary>
        protected internal void LoadFrom(SBArcTar.TElTarArchiveDirectoryEntry entry)
        {
            this.fullPath = entry.Path;
            this.dateModified = entry.FileDateModified;
            this.size = (long) entry.FileSize;
            this.compressedSize = (long) entry.CompressedSize;
            this.isDirectory = entry.IsDirectory;
            this.encryptionStatus = 1;
            this.encryptionAlgorithm = "";
            this.encryptionKeyLength = 0;
            this.signed = false;
            this.signatureCount = 0;
            this.inArchive = true;
        }

        /// <summary>
        /// The gzip attributes supply no compressed size, so it is set to 0. A gzip member is
        /// always treated as a single file, never a directory.
        /// </summary>
        protected internal void LoadFrom(SBArcGZip.TElGZipFileAttributes attributes)
        {
            this.fullPath = attributes.FileName;
            this.dateModified = attributes.ModifyTime;
            this.size = attributes.FileSize;
            this.compressedSize = 0;
            this.isDirectory = false;
            this.encryptionStatus = 1;
            this.encryptionAlgorithm = "";
            this.encryptionKeyLength = 0;
            this.signed = false;
            this.signatureCount = 0;
            this.inArchive = true;
        }

        /// <summary>
        /// Builds a name for the single stream inside a bzip2 file from the archive's own name. An
        /// empty archiveName gives "temp.extracted". For "data.txt.bz2", the ".bz2" found at index
        /// 8 is cut off, leaving "data.txt", which keeps its extension. For "backup.bz2", the
        /// result "backup" has no extension, so ".extracted" is appended, giving
        /// "backup.extracted".
        /// </summary>
        protected internal void LoadFrom(SBArcBZip2.TElBZip2Reader reader, string archiveName)
        {
            if ( SBStrUtils.__Global.StringIsEmpty(archiveName) )
                this.fullPath = "temp.extracted";
            else
            {
                int index = SBStrUtils.__Global.StringIndexOf(archiveName, ".bz2");
                // The test is index > 0, so a name that starts with ".bz2" (index 0) is not cut.
                if ( index > 0 )
                    this.fullPath = SBStrUtils.__Global.StringRemove(archiveName, index);
                else
                    this.fullPath = archiveName;
                if ( SBStrUtils.__Global.SBExtractFileExt(this.fullPath) == "" )
                    this.fullPath += ".extracted";
            }
            // Only the compressed size comes from the reader. Size and dateModified are not
            // assigned in this overload.
            this.compressedSize = reader.CompressedSize;
            this.isDirectory = false;
            this.encryptionStatus = 1;
            this.encryptionAlgorithm = "";
            this.encryptionKeyLength = 0;
            this.signed = false;
            this.signatureCount = 0;
            this.inArchive = true;
        }

        /// <summary>
        /// Returns true without any check when the data source is not the file system (dataSource
        /// != 0). Returns false when no source path is set. Otherwise it compares the source file's
        /// modification time with the entry's dateModified. The source time is looked up on disk
        /// only while sourceDateModified is empty, and is then cached, so later calls do not touch
        /// the file system again.
        /// </summary>
        protected internal bool IsSourceNewer()
        {
            SBDiskFSAdapter.TElDiskFileSystemAdapter adapter;
            DateTime createTime = new DateTime();
            DateTime modifyTime = new DateTime();
            DateTime accessTime = new DateTime();
            bool rc = true;
            if ( this.dataSource != 0 )
                return rc;
            if ( SBStrUtils.__Global.StringIsEmpty(this.sourcePath) )
            {
                rc = false;
                return rc;
            }
            if ( SBUtils.__Global.IsEmptyDateTime(this.sourceDateModified) )
            {
                // A disk adapter is created just for this lookup and freed in finally. If
                // FileGetTimes returns nonzero, sourceDateModified stays empty, and that empty
                // value is what gets compared below.
                adapter = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
                try 
                { 
                    if ( adapter.FileGetTimes(this.sourcePath, ref createTime, ref modifyTime, ref accessTime) == 0 )
                        this.sourceDateModified = modifyTime;
                }
                finally
                {
                    object obj = adapter;
                    SBArchiveUtils.FreeObject(ref obj);
                    adapter = (SBDiskFSAdapter.TElDiskFileSystemAdapter) obj;
                }
            }
            if ( !SBUtils.__Global.DateTimeAfter(this.sourceDateModified, this.dateModified) )
                rc = false;
            return rc;
        }

        /// <summary>
        /// An entry already stored in the archive is only flagged with action 3 and stays in the
        /// list. An entry not yet stored is removed from the parent's list at once. If the entry
        /// has no parent, nothing happens.
        /// </summary>
        protected internal void MarkDeleted()
        {
            if ( this.inArchive )
                this.postOp = 3;
            else
                if ( this.archive != null )
                {
                    // Updating is raised around Remove so that the PostOp setter, which returns
                    // early while Updating is true, does not start its directory cascade during
                    // the removal. The finally block clears the flag even if Remove throws.
                    this.archive.Updating = true;
                    try
                    { 
                        this.archive.Remove(this);
                    }
                    finally
                    {
                        this.archive.Updating = false;
                    }
                }
        }

        /// <summary>
        /// Returns a blank entry with constructor defaults. Assign is the step that copies data
        /// into it.
        /// </summary>
        public override SBArchive_SBSimpleStruct CreateNew()
        {
            SBArchive_SBSimpleStruct rc = new SBArchive_ArchivedFile();
            return rc;
        }

        /// <summary>
        /// Raises an invalid-type error for any other struct type. Every field is copied, including
        /// the archive reference, so the copy points to the same parent archive as the source.
        /// </summary>
        public override void Assign(SBArchive_SBSimpleStruct source)
        {
            if ( !(source is SBArchive_ArchivedFile) )
                SBArchiveUtils.RaiseInvalidType();
            this.archive = (source as SBArchive_ArchivedFile).archive;
            this.fullPath = (source as SBArchive_ArchivedFile).fullPath;
            this.dateModified = (source as SBArchive_ArchivedFile).dateModified;
            this.size = (source as SBArchive_ArchivedFile).size;
            this.compressedSize = (source as SBArchive_ArchivedFile).compressedSize;
            this.isDirectory = (source as SBArchive_ArchivedFile).isDirectory;
            this.encryptionStatus = (source as SBArchive_ArchivedFile).encryptionStatus;
            this.encryptionAlgorithm = (source as SBArchive_ArchivedFile).encryptionAlgorithm;
            this.encryptionKeyLength = (source as SBArchive_ArchivedFile).encryptionKeyLength;
            this.signed = (source as SBArchive_ArchivedFile).signed;
            this.signatureCount = (source as SBArchive_ArchivedFile).signatureCount;
            this.sourcePath = (source as SBArchive_ArchivedFile).sourcePath;
            this.sourceDateModified = (source as SBArchive_ArchivedFile).sourceDateModified;
            this.dataSource = (source as SBArchive_ArchivedFile).dataSource;
            this.postOp = (source as SBArchive_ArchivedFile).postOp;
            this.checkActions = (source as SBArchive_ArchivedFile).checkActions;
            this.extractOnly = (source as SBArchive_ArchivedFile).extractOnly;
            this.inArchive = (source as SBArchive_ArchivedFile).inArchive;
        }

        /// <summary>
        ///   Returns the path prefix of this entry.
        /// </summary>
        /// <remarks>
        ///   The <b>Path</b> property returns the path to a file minus its name. It is useful 
        ///   when browsing an archive for non-recursive (one directory at a time) file listing.
        ///   Naturally, <code>Path + FileName</code> gives the entire path to the entry, including its name.
        /// </remarks>
        public string Path
        {
            // Returns fullPath with its last component cut off. Together with FileName, this
            // splits the stored path in two.
            get { string rc = SBStrUtils.__Global.ZipPathCutLastComponent(this.fullPath);
                return rc; }
        }

        /// <summary>
        ///   Returns the name of this entry.
        /// </summary>
        public string FileName
        {
            get { string rc = SBStrUtils.__Global.ZipPathLastComponent(this.fullPath);
                return rc; }
            // Does nothing when the new name equals the current one. Otherwise, an entry loaded
            // from an archive raises error 1048580. A new entry rebuilds fullPath from the current
            // Path plus the new name, so its directory part is kept.
            set {
                if ( !SBStrUtils.__Global.StringEquals(value, this.FileName, true) )
                    if ( this.inArchive )
                        SBArchiveUtils.RaiseError(1048580, "Cannot modify file in archive");
                    else
                        this.fullPath = SBStrUtils.__Global.
                            ZipPathConcatenate(this.Path, value);
            }
        }

        /// <summary>
        ///   Returns the path to this entry.
        /// </summary>
        public string FullPath
        {
            get { string rc = this.fullPath;
                return rc; }
        }

        /// <summary>
        ///   The date of the last change made to this entry.
        /// </summary>
        public string DateModified
        {
            // The date is stored as a DateTime and converted to and from a string on each access.
            // The setter has the same inArchive guard as FileName.
            get { string rc = SBArchiveUtils.DateTimeToString(this.dateModified);
                return rc; }
            set {
                if ( this.inArchive )
                    SBArchiveUtils.RaiseError(1048580, "Cannot modify file in archive");
                else
                    this.dateModified = SBArchiveUtils.StringToDateTime(value);
            }
        }

        /// <summary>
        ///   The size of this entry when it was uncompressed.
        /// </summary>
        public long Size
        {
            get { long rc = this.size;
                return rc; }
        }

        /// <summary>
        ///   The compressed size of this entry.
        /// </summary>
        public long CompressedSize
        {
            get { long rc = this.compressedSize;
                return rc; }
        }

        /// <summary>
        ///   Indicates whether this entry represents a directory or not.
        /// </summary>
        public bool IsDirectory
        {
            get { bool rc = this.isDirectory;
                return rc; }
        }

        /// <summary>
        ///   Indicates whether this entry is not yet stored in the archive.
        /// </summary>
        public bool FileEntry
        {
            // The inverse of inArchive: true only for entries that no LoadFrom call has filled.
            get { bool rc = !this.inArchive;
                return rc; }
        }

        /// <summary>
        ///   The encryption status of this entry.
        /// </summary>
        public int EncryptionStatus
        {
            get { int rc = this.encryptionStatus;
                return rc; }
        }

        /// <summary>
        ///   The encryption algorithm of this entry.
        /// </summary>
        public string EncryptionAlgorithm
        {
            get { string rc = this.encryptionAlgorithm;
                return rc; }
        }

        /// <summary>
        ///   The encryption key length of this entry.
        /// </summary>
        public int EncryptionKeyLength
        {
            get { int rc = this.encryptionKeyLength;
                return rc; }
        }

        /// <summary>
        ///   Indicates whether this entry has digital signatures applied to it.
        /// </summary>
        public bool Signed
        {
            get { bool rc = this.signed;
                return rc; }
        }

        /// <summary>
        ///   The number of digital signatures applied to this entry.
        /// </summary>
        public int SignatureCount
        {
            get { int rc = this.signatureCount;
                return rc; }
        }

        /// <summary>
        ///   A full path used to obtain the data for this entry.
        /// </summary>
        public string FileDataSourcePath
        {
            get { string rc = this.sourcePath;
                return rc; }
            // Stored without checks. An empty path makes IsSourceNewer return false while the data
            // source is 0.
            set { this.sourcePath = value; }
        }

        /// <summary>
        ///   The source type of the data for this entry.
        /// </summary>
        /// <remarks>
        ///   The <b>FileDataSource</b> property indicates the kind of source used to obtain the
        ///   data for this entry. Valid values for this property are 0 (the file system), 1 and 2.
        /// </remarks>
        public int FileDataSource
        {
            get { int rc = this.dataSource;
                return rc; }
            [param: HelperParameter("FileDataSource")]
            set
            {
                // Only 0, 1 and 2 are accepted; any other value raises error 40894468 and the
                // field is not changed.
                if ( value != 0 && value != 1 && value != 2 )
                    SBArchiveUtils.RaiseError(40894468, "Unsupported source");
                this.dataSource = value;
            }
        }

        /// <summary>
        ///   Specifies the action to perform on this entry when the parent archive is saved.
        /// </summary>
        /// <remarks>
        ///   The <b>PostOp</b> property specifies the action to perform on an entry when
        ///   the parent archive is saved. Valid values for this property are 0 to 5. Setting 
        ///   the value 3 on a directory applies it to all entries inside that directory.
        /// </remarks>
        public int PostOp
        {
            get { int rc = this.postOp;
                return rc; }
            [param: HelperParameter("ArchiveActionType")]
            set {
                // The range check always runs. The three checks after it run only while
                // checkActions is set.
                if ( value < 0 || value > 5 )
                    SBArchiveUtils.RaiseError(40894469, "Unsupported action");
                if ( this.checkActions )
                {
                    // With checks on, an extract-only archive accepts only 4 or 5. Otherwise, 4
                    // and 5 are rejected, and an entry not yet in the archive is also refused 1 to
                    // 3, which leaves 0 as its only accepted value. These checks run before the
                    // comparison below, so setting the value the entry already has can still
                    // raise.
                    if ( this.extractOnly && value >= 0 && value <= 3 )
                        SBArchiveUtils.RaiseError(40894469, "Unsupported action");
                    if ( !this.extractOnly && (value == 4 || value == 5) )
                        SBArchiveUtils.RaiseError(40894469, "Unsupported action");
                    if ( !this.extractOnly && !this.inArchive && value >= 1 && value <= 3 )
                        SBArchiveUtils.RaiseError(40894469, "Unsupported action");
                }
                // Side effects happen only when the value actually changes. Setting 3 on a
                // directory that has a parent then cascades to the entries under it, unless the
                // parent is in the middle of an update.
                if ( this.postOp != value )
                {
                    this.postOp = value;
                    if ( value == 3 && this.isDirectory && this.archive != null )
                    {
                        if ( this.archive.Updating )
                            return ;
                        // An entry is treated as a child when its full path starts with this
                        // directory's path plus a trailing separator, passed through
                        // ZipPathNormalizeSlashes. That means the directory itself does not match.
                        for ( int index = 0; index < this.archive.Count; index++ )
                            if ( SBStrUtils.__Global.StringStartsWith(
                                this.archive.GetItem(index).FullPath, SBStrUtils.__Global.
                                ZipPathNormalizeSlashes(this.fullPath + "\\")) )
                            {
                                // MarkDeleted removes entries that are not yet stored, which
                                // shifts the following items down by one. The index therefore
                                // steps back so the loop's increment lands on the same slot again.
                                // Example: with [dir, dir/a (new), dir/b], removing dir/a sets
                                // index to 0, and the increment brings it back to 1, which now
                                // holds dir/b.
                                int next = index;
                                if ( !this.archive.GetItem(index).inArchive )
                                    next--;
                                this.archive.GetItem(index).MarkDeleted();
                                index = next;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// A fresh entry is not in an archive, so its name and date can be edited. Its action
        /// starts at 1 and its encryption status at 0 until a LoadFrom call sets it.
        /// </summary>
        public SBArchive_ArchivedFile() : base()
        {
            this.archive = null;
            this.fullPath = "";
            this.dateModified = SBUtils.__Global.EmptyDateTime();
            this.size = 0;
            this.compressedSize = 0;
            this.isDirectory = false;
            this.encryptionStatus = 0;
            this.encryptionAlgorithm = "";
            this.encryptionKeyLength = 0;
            this.signed = false;
            this.signatureCount = 0;
            this.sourcePath = "";
            this.sourceDateModified = SBUtils.__Global.EmptyDateTime();
            this.dataSource = 0;
            this.postOp = 1;
            this.checkActions = false;
            this.extractOnly = false;
            this.inArchive = false;
        }

        public override void _Init()
        {
            base._Init();
        }

        #region AttributeDispatch
        /// <summary>
        /// Each accessor method in this group forwards to the matching property, so a setter
        /// reached this way runs the same validation and side effects as the property.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_Path()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.Path;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_FileName()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.FileName;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_FullPath()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.FullPath;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_DateModified()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.DateModified;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public long _Get_Size()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.Size;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool _Get_IsDirectory()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.IsDirectory;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool _Get_FileEntry()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.FileEntry;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_FileDataSourcePath()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.FileDataSourcePath;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void _Set_FileDataSourcePath(string value)
        {
            SBArchive_ArchivedFile _this = this;
            _this.FileDataSourcePath = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int _Get_FileDataSource()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.FileDataSource;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void _Set_FileDataSource(int value)
        {
            SBArchive_ArchivedFile _this = this;
            _this.FileDataSource = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int _Get_PostOp()
        {
            SBArchive_ArchivedFile _this = this;
            return _this.PostOp;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void _Set_PostOp(int value)
        {
            SBArchive_ArchivedFile _this = this;
            // Goes through the PostOp property, so the range checks and the directory cascade
            // apply here too.
            _this.PostOp = value;
        }
        #endregion
    }
    
    /// <summary>
    /// This list class and the others like it only call the base constructor and base _Init. All
    /// list behavior comes from SBArchive_SBSimpleStructList.
    /// </summary>
    [HelperListClass("ExternalCryptoList", "ExternalCrypto")]
    public class SBArchive_SBExternalCryptoList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBExternalCryptoList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperListClass("ProxySettingsList", "ProxySettings")]
    public class SBArchive_SBProxySettingsList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBProxySettingsList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperListClass("SocketSettingsList", "SocketSettings")]
    public class SBArchive_SBSocketSettingsList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBSocketSettingsList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperListClass("TLSSettingsList", "TLSSettings")]
    public class SBArchive_SBTLSSettingsList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBTLSSettingsList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperListClass("TimestampInfoList", "TimestampInfo")]
    public class SBArchive_SBTimestampInfoList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBTimestampInfoList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    /// <summary>
    ///   Describes a signature attribute.
    /// </summary>
    [HelperClass("SignatureAttribute", 276, "")]
    public class SBArchive_SignatureAttribute : SBArchive_SBSimpleStruct
    {
        /// <summary>
        /// Holds a name and a byte value. The value is cloned when it is set and when it is
        /// assigned from another attribute.
        /// </summary>
        protected internal string name;

        protected internal byte[] value;

        /// <summary>
        /// Has no setter, and neither the constructor nor Assign writes it, so it keeps its default
        /// of 0.
        /// </summary>
        protected internal int contentType;

        /// <summary>
        /// Copies the name and a clone of the value buffer, so the two attributes do not share the
        /// array. contentType is not copied.
        /// </summary>
        public override void Assign(SBArchive_SBSimpleStruct source)
        {
            if ( !(source is SBArchive_SignatureAttribute) )
                SBArchiveUtils.RaiseInvalidType();
            this.name = (source as SBArchive_SignatureAttribute).name;
            this.value = SBBufferUtils.CloneBuffer((source as SBArchive_SignatureAttribute).value);
        }

        public override SBArchive_SBSimpleStruct CreateNew()
        {
            SBArchive_SBSimpleStruct rc = new SBArchive_SignatureAttribute();
            return rc;
        }

        /// <summary>
        ///   The name of the attribute.
        /// </summary>
        public string Name
        {
            get { string rc = this.name;
                return rc; }
            set { this.name = value; }
        }

        /// <summary>
        ///   The value of the attribute.
        /// </summary>
        public byte[] Value
        {
            // Returns the stored array itself, not a clone, so a caller that changes the returned
            // bytes changes this attribute.
            get { byte[] rc = this.value;
                return rc; }
            // Clones the incoming array, so later changes to the caller's array do not reach the
            // stored value.
            set { this.value = SBBufferUtils.CloneBuffer(value); }
        }

        public int ContentType
        {
            get { int rc = this.contentType;
                return rc; }
        }

        /// <summary>
        /// Only the name gets a default (""). The value stays null until something sets or assigns
        /// it.
        /// </summary>
        public SBArchive_SignatureAttribute() : base()
        {
            this.name = "";
        }

        public override void _Init()
        {
            base._Init();
        }

        #region AttributeDispatch
        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_Name()
        {
            SBArchive_SignatureAttribute _this = this;
            return _this.Name;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void _Set_Name(string value)
        {
            SBArchive_SignatureAttribute _this = this;
            _this.Name = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] _Get_Value()
        {
            SBArchive_SignatureAttribute _this = this;
            return _this.Value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void _Set_Value(byte[] value)
        {
            SBArchive_SignatureAttribute _this = this;
            _this.Value = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int _Get_ContentType()
        {
            SBArchive_SignatureAttribute _this = this;
            return _this.ContentType;
        }
        #endregion
    }
    
    [HelperListClass("CertificateRequestList", "CertificateRequest")]
    public class SBArchive_SBCertificateRequestList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBCertificateRequestList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperListClass("ConnectionInfoList", "ConnectionInfo")]
    public class SBArchive_SBConnectionInfoList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBConnectionInfoList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperListClass("FTPListEntryList", "FTPListEntry")]
    public class SBArchive_SBFTPListEntryList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBFTPListEntryList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }

    public class SBArchive_HPKPCertificateList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_HPKPCertificateList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    /// <summary>
    ///   Describes the attributes of an FTP, HTTP, etc server user account.
    /// </summary>
    [HelperClass("UserAccount", 284, "")]
    public class SBArchive_UserAccount : SBArchive_SBSimpleStruct
    {
        /// <summary>
        /// The credential object that most properties read from and write to. The constructor
        /// creates it, SetCredential replaces it, and _Init frees it.
        /// </summary>
        protected internal SBUsers.TElUniversalUser user;

        /// <summary>
        /// Kept apart from the user object. Cert reads and writes this field, while OTPSeed reads
        /// and writes user.Cert.
        /// </summary>
        protected internal byte[] cert;

        /// <summary>
        /// Copies through SetCredential, which builds a new user object from the source's
        /// credential, so the two accounts do not share one. The certificate is then copied through
        /// the Cert setter, which clones it.
        /// </summary>
        public override void Assign(SBArchive_SBSimpleStruct source)
        {
            SBArchive_UserAccount _this = this;
            if ( !(source is SBArchive_UserAccount) )
                SBArchiveUtils.RaiseInvalidType();
            _this.SetCredential((source as SBArchive_UserAccount)._Get_Credential());
            _this.Cert = (source as SBArchive_UserAccount).Cert;
        }

        public override SBArchive_SBSimpleStruct CreateNew()
        {
            SBArchive_SBSimpleStruct rc = new SBArchive_UserAccount();
            return rc;
        }

        /// <summary>
        /// Frees the current user object, then builds a new one with the credential's name and lets
        /// Assign copy the rest. The credential's Name is read directly, so passing null would fail
        /// before anything is copied.
        /// </summary>
        public void SetCredential(SBUsers.TElUniversalUser credential)
        {
            if ( this.user != null )
            {
                object obj = this.user;
                SBArchiveUtils.FreeObject(ref obj);
                this.user = (SBUsers.TElUniversalUser) obj;
            }
            this.user = new SBUsers.TElUniversalUser(credential.Name);
            this.user.Assign((SBUsers.TElCustomUser) credential);
        }


        /// <summary>
        ///   The username of this account.
        /// </summary>
        public string Name
        {
            get { string rc = this.user.Name;
                return rc; }
            set { this.user.Name = value; }
        }

        /// <summary>
        ///   The password associated with the account.
        /// </summary>
        public string Password
        {
            get { string rc = this.user.Password;
                return rc; }
            set { this.user.Password = value; }
        }

        /// <summary>
        ///   The base directory of the account.
        /// </summary>
        public string Home
        {
            get { string rc = this.user.BasePath;
                return rc; }
            set { this.user.BasePath = value; }
        }

        /// <summary>
        ///   Specifies the limit on the upload speed for this account.
        /// </summary>
        public int UploadSpeedLimit
        {
            // Maps to the user's OutgoingSpeedLimit. DownloadSpeedLimit below maps to
            // IncomingSpeedLimit.
            get { int rc = this.user.OutgoingSpeedLimit;
                return rc; }
            set { this.user.OutgoingSpeedLimit = value; }
        }

        /// <summary>
        ///   Specifies the limit on the download speed for this account.
        /// </summary>
        public int DownloadSpeedLimit
        {
            get { int rc = this.user.IncomingSpeedLimit;
                return rc; }
            set { this.user.IncomingSpeedLimit = value; }
        }

        /// <summary>
        ///   The certificate that identifies the account.
        /// </summary>
        public byte[] Cert
        {
            get { byte[] rc = this.cert;
                return rc; }
            set { this.cert = SBUtils.__Global.CloneArray(value); }
        }

        /// <summary>
        ///   Virtual data field.
        /// </summary>
        public string Data
        {
            get { string rc = this.user.Comment;
                return rc; }
            set { this.user.Comment = value; }
        }

        /// <summary>
        ///   The hash algorithm required to calculate SCRAM hashes for this account.
        /// </summary>
        public string SCRAMHashAlgorithm
        {
            // SBHashAlgorithmUtils.Convert is used in both directions: the getter turns the user's
            // stored algorithm into a string, and the setter turns a string back into the stored
            // form.
            get { string rc = SBHashAlgorithmUtils.Convert(this.user.HashAlgorithm);
                return rc; }
            set { this.user.HashAlgorithm = SBHashAlgorithmUtils.Convert(value); }
        }

        /// <summary>
        ///   The current value of the OTP sequence count for this account.
        /// </summary>
        public int OTPCurrentValue
        {
            get { int rc = this.user.OTPValue;
                return rc; }
            set { this.user.OTPValue = value; }
        }

        /// <summary>
        ///   The initial value of the length of the OTP sequence for this account.
        /// </summary>
        public int OTPLength
        {
            get { int rc = this.user.PasswordLen;
                return rc; }
            set { this.user.PasswordLen = value; }
        }

        /// <summary>
        ///   The seed of the OTP sequence for this account.
        /// </summary>
        public byte[] OTPSeed
        {
            // These OTP and key properties pass arrays straight to and from the user object.
            // Unlike Cert, no clone is made here.
            get { byte[] rc = this.user.Cert;
                return rc; }
            set { this.user.Cert = value; }
        }

        /// <summary>
        ///   The initial key required to calculate OTPs for this account.
        /// </summary>
        public byte[] OTPInitialKey
        {
            get { byte[] rc = this.user.KeySecret;
                return rc; }
            set { this.user.KeySecret = value; }
        }

        /// <summary>
        ///   The key that grants the account access to the server via a public-key SSH/SFTP authentication process.
        /// </summary>
        public byte[] SSHKey
        {
            get { byte[] rc = this.user.SSHKey;
                return rc; }
            set { this.user.SSHKey = value; }
        }

        /// <summary>
        ///   The hash algorithm to use to calculate one-time passwords for this account.
        /// </summary>
        public int OTPAlgorithm
        {
            get { int rc = this.user.OTPAlgorithm;
                return rc; }
            set { this.user.OTPAlgorithm = value; }
        }

        public SBArchive_UserAccount() : base()
        {
            // Starts with a user named "anonymous", so every property has an object to forward to
            // before SetCredential is called.
            this.user = new SBUsers.TElUniversalUser("anonymous");
        }

        /// <summary>
        /// Frees the user object before the base initialization runs.
        /// </summary>
        public override void _Init()
        {
            object obj = this.user;
            SBArchiveUtils.FreeObject(ref obj);
            this.user = (SBUsers.TElUniversalUser) obj;
            base._Init();
        }

        #region AttributeDispatch
        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_Name()
        {
            SBArchive_UserAccount _this = this;
            return _this.Name;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] _Get_Cert()
        {
            SBArchive_UserAccount _this = this;
            return _this.Cert;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int _Get_OTPAlgorithm()
        {
            SBArchive_UserAccount _this = this;
            return _this.OTPAlgorithm;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public SBUsers.TElUniversalUser _Get_Credential()
        {
            // Returns the live user object, not a copy. Assign and SetCredential copy from it
            // rather than keeping the reference.
            return this.user;
        }
        #endregion
    }

    [HelperListClass("JWSettingsList", "JWSettings")]
    public class SBArchive_JWSettingsList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_JWSettingsList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperClass("StringNameValuePair", 2305, "")]
    public class SBArchive_SBStringNameValuePair : SBArchive_SBSimpleStruct
    {
        /// <summary>
        /// Public fields that the Name and Value properties wrap directly. Both start as "".
        /// </summary>
        public string FName;

        public string FValue;

        public string Name
        {
            get { string rc = this.FName;
                return rc; }
            set { this.FName = value; }
        }

        public string Value
        {
            get { string rc = this.FValue;
                return rc; }
            set { this.FValue = value; }
        }

        public override void Assign(SBArchive_SBSimpleStruct source)
        {
            if ( !(source is SBArchive_SBStringNameValuePair) )
                SBArchiveUtils.RaiseInvalidType();
            this.FName = (source as SBArchive_SBStringNameValuePair).FName;
            this.FValue = (source as SBArchive_SBStringNameValuePair).FValue;
        }

        public override SBArchive_SBSimpleStruct CreateNew()
        {
            SBArchive_SBSimpleStruct rc = new SBArchive_SBStringNameValuePair();
            return rc;
        }

        public SBArchive_SBStringNameValuePair() : base()
        {
            this.FName = "";
            this.FValue = "";
        }

        /// <summary>
        /// Chains to the parameterless constructor first, then overwrites both defaults with the
        /// arguments.
        /// </summary>
        [HelperProperty("", true)]
        public SBArchive_SBStringNameValuePair(string name, string value) : this()
        {
            this.FName = name;
            this.FValue = value;
        }

        public override void _Init()
        {
            base._Init();
        }

        #region AttributeDispatch
        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_Name()
        {
            SBArchive_SBStringNameValuePair _this = this;
            return _this.Name;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_Value()
        {
            SBArchive_SBStringNameValuePair _this = this;
            return _this.Value;
        }
        #endregion
    }
    
    [HelperListClass("HTTPRequestParametersList", "HTTPRequestParameters")]
    public class SBArchive_SBHTTPRequestParametersList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBHTTPRequestParametersList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperListClass("HTTPResponseParametersList", "HTTPResponseParameters")]
    public class SBArchive_SBHTTPResponseParametersList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBHTTPResponseParametersList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }

    public class SBArchive_SBIMAPServerQuotaInfoList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBIMAPServerQuotaInfoList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    public class SBArchive_IMAPMailBox : SBArchive_SBSimpleStruct
    {
        protected internal string delimiter;

        protected internal bool noinferiors;

        protected internal bool noselect;

        protected internal bool marked;

        protected internal string fullPath;

        protected internal bool hasChildren;

        protected internal bool hasNoChildren;

        protected internal bool unmarked;

        /// <summary>
        /// Clears every field to empty or false. The constructor, LoadFrom and a null Assign all
        /// reach this state through Reset.
        /// </summary>
        protected internal void Reset()
        {
            this.delimiter = SBArchiveUtils.EmptyString();
            this.noinferiors = false;
            this.noselect = false;
            this.marked = false;
            this.fullPath = SBArchiveUtils.EmptyString();
            this.hasChildren = false;
            this.hasNoChildren = false;
            this.unmarked = false;
        }

        /// <summary>
        /// Resets first, so a null info leaves the mailbox empty. Each flag is one bit of
        /// Attributes: 1 sets hasNoChildren, 2 hasChildren, 4 marked, 8 unmarked, 16 noinferiors
        /// and 32 noselect. For example, Attributes 18 (16 + 2) sets only noinferiors and
        /// hasChildren.
        /// </summary>
        protected internal void LoadFrom(SBIMAPClient.TElIMAPMailBoxInfo info)
        {
            SBArchive_IMAPMailBox _this;
            _this = this;
            _this.Reset();
            if ( info == null )
                return ;
            _this.delimiter = info.Delimiter;
            _this.fullPath = info.Name;
            _this.noinferiors = (info.Attributes & 16) != 0;
            _this.noselect = (info.Attributes & 32) != 0;
            _this.marked = (info.Attributes & 4) != 0;
            _this.hasChildren = (info.Attributes & 2) != 0;
            _this.hasNoChildren = (info.Attributes & 1) != 0;
            _this.unmarked = (info.Attributes & 8) != 0;
        }

        public SBArchive_IMAPMailBox() : base()
        {
            SBArchive_IMAPMailBox _this;
            _this = this;
            _this.Reset();
        }

        public override void _Init()
        {
            base._Init();
        }

        /// <summary>
        /// A null source resets this mailbox instead of raising. A source of another type raises.
        /// Otherwise base.Assign runs first, and then every mailbox field is copied.
        /// </summary>
        public override void Assign(SBArchive_SBSimpleStruct source)
        {
            SBArchive_IMAPMailBox _this;
            _this = this;
            if ( source == null )
            {
                _this.Reset();
                return ;
            }
            if ( !(source is SBArchive_IMAPMailBox) )
                SBArchiveUtils.RaiseInvalidType();
            base.Assign(source);
            _this.delimiter = (source as SBArchive_IMAPMailBox).delimiter;
            _this.noinferiors = (source as SBArchive_IMAPMailBox).noinferiors;
            _this.noselect = (source as SBArchive_IMAPMailBox).noselect;
            _this.marked = (source as SBArchive_IMAPMailBox).marked;
            _this.fullPath = (source as SBArchive_IMAPMailBox).fullPath;
            _this.hasChildren = (source as SBArchive_IMAPMailBox).hasChildren;
            _this.hasNoChildren = (source as SBArchive_IMAPMailBox).hasNoChildren;
            _this.unmarked = (source as SBArchive_IMAPMailBox).unmarked;
        }

        public override SBArchive_SBSimpleStruct CreateNew()
        {
            SBArchive_SBSimpleStruct rc = new SBArchive_IMAPMailBox();
            return rc;
        }

        public string Delimiter
        {
            get { string rc = this.delimiter; return rc; }
        }

        public bool Noinferiors
        {
            get { bool rc = this.noinferiors; return rc; }
        }

        public bool Noselect
        {
            get { bool rc = this.noselect; return rc; }
        }

        public bool Marked
        {
            get { bool rc = this.marked; return rc; }
        }

        public string FullPath
        {
            get { string rc = this.fullPath; return rc; }
        }

        public bool HasChildren
        {
            get { bool rc = this.hasChildren; return rc; }
        }

        public bool HasNoChildren
        {
            get { bool rc = this.hasNoChildren; return rc; }
        }

        public bool Unmarked
        {
            get { bool rc = this.unmarked; return rc; }
        }

        #region AttributeDispatch
        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_Delimiter()
        {
            SBArchive_IMAPMailBox _this = this;
            return _this.Delimiter;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string _Get_FullPath()
        {
            SBArchive_IMAPMailBox _this = this;
            return _this.FullPath;
        }
        #endregion
    }
    
    public class SBArchive_SBIMAPMailBoxList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBIMAPMailBoxList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    public class SBArchive_IMAPMessage : SBArchive_SBSimpleStruct
    {
        protected internal DateTime messageDate;

        protected internal int flags;

        protected internal string from;

        protected internal DateTime internalDate;

        protected internal string to;

        protected internal long size;

        protected internal string subject;

        protected internal int uid;

        protected internal void Reset()
        {
            this.messageDate = SBArchiveUtils.EmptyDateTime();
            this.flags = 0;
            this.from = SBArchiveUtils.EmptyString();
            this.internalDate = SBArchiveUtils.EmptyDateTime();
            this.to = SBArchiveUtils.EmptyString();
            this.size = 0;
            this.subject = SBArchiveUtils.EmptyString();
            this.uid = 0;
        }

        /// <summary>
        /// Resets, then walks each item of the fetch line and fills fields by item name, compared
        /// without regard to case. Unrecognized items are skipped. If a name occurs more than once,
        /// the later item overwrites the earlier one. The UID number is narrowed to int.
        /// </summary>
        protected internal void LoadFrom(SBIMAPClient.TElIMAPFetchResponseLine line)
        {
            SBArchive_IMAPMessage _this = this;
            _this.Reset();
            if ( line == null )
                return ;
            SBIMAPClient.TElIMAPFetchResponseItem item;
            string itemName;
            SBMIME.TElMessageHeader header;
            SBMIME.TElMessageHeaderField field;
            SBMIME.TElMailAddressList addresses;
            string charset;
            int count = line.Count;
            for ( int index = 0; index < count; index++ )
            {
                item = line.Get(index);
                itemName = item.Name;
                if ( SBStrUtils.__Global.StringEqualsIgnoreCase(itemName, "FLAGS") )
                    _this.flags = SBIMAPUtils.FlagsToInteger(item.Flags);
                else
                    if ( SBStrUtils.__Global.StringEqualsIgnoreCase(itemName, "INTERNALDATE") )
                        _this.internalDate = item.DateTime;
                    else
                        if ( SBStrUtils.__Global.StringEqualsIgnoreCase(itemName, "RFC822.SIZE") )
                            _this.size = item.Number;
                        else
                            if ( SBStrUtils.__Global.StringEqualsIgnoreCase(itemName, "UID") )
                                _this.uid = (int) item.Number;
                            else
                                if ( SBStrUtils.__Global.StringStartsWith(itemName, "BODY[HEADER.FIELDS", true) )
                                {
                                    header = new SBMIME.TElMessageHeader();
                                    try 
                                    { 
                                        // The charset starts as "utf-8" and is passed by
                                        // reference, so Parse may change it.
                                        charset = "utf-8";
                                        header.Parse(SBUtils.__Global.AnsiStringOfString(item.RawValue), ref charset, false);
                                        // Only the first occurrence (index 0) of each field is
                                        // read. A missing field leaves the value that Reset gave.
                                        field = header.GetField("Date", 0);
                                        if ( field != null )
                                            SBUtils.__Global.ParseRFC822TimeString(field.Value, ref _this.messageDate);
                                        field = header.GetField("Subject", 0);
                                        if ( field != null )
                                            _this.subject = field.Value;
                                        addresses = header.GetMailAddressList("From", 0);
                                        if ( addresses != null )
                                            _this.from = SBIMAPUtils.AddressListToString(addresses);
                                        addresses = header.GetMailAddressList("To", 0);
                                        if ( addresses != null )
                                            _this.to = SBIMAPUtils.AddressListToString(addresses);
                                    }
                                    finally
                                    {
                                        // The parsed header is freed in finally, so it is released
                                        // even if parsing throws.
                                        object obj = header;
                                        SBArchiveUtils.FreeObject(ref obj);
                                        header = (SBMIME.TElMessageHeader) obj;
                                    }
                                }
            }
        }

        public SBArchive_IMAPMessage() : base()
        {
            SBArchive_IMAPMessage _this = this;
            _this.Reset();
        }

        public override void _Init()
        {
            base._Init();
        }

        /// <summary>
        /// Same order as the mailbox Assign: a null source resets, another type raises, then
        /// base.Assign runs before the fields are copied. The two dates go through DateTimeClone.
        /// </summary>
        public override void Assign(SBArchive_SBSimpleStruct source)
        {
            SBArchive_IMAPMessage _this = this;
            if ( source == null )
            {
                _this.Reset();
                return ;
            }
            if ( !(source is SBArchive_IMAPMessage) )
                SBArchiveUtils.RaiseInvalidType();
            base.Assign(source);
            _this.messageDate = SBUtils.__Global.DateTimeClone((source as SBArchive_IMAPMessage).messageDate);
            _this.flags = (source as SBArchive_IMAPMessage).flags;
            _this.from = (source as SBArchive_IMAPMessage).from;
            _this.internalDate = SBUtils.__Global.DateTimeClone((source as SBArchive_IMAPMessage).internalDate);
            _this.to = (source as SBArchive_IMAPMessage).to;
            _this.size = (source as SBArchive_IMAPMessage).size;
            _this.subject = (source as SBArchive_IMAPMessage).subject;
            _this.uid = (source as SBArchive_IMAPMessage).uid;
        }

        public override SBArchive_SBSimpleStruct CreateNew()
        {
            SBArchive_SBSimpleStruct rc = new SBArchive_IMAPMessage();
            return rc;
        }

        /// <summary>
        /// The date is stored as a DateTime and converted to a string on each read, like
        /// InternalDate below.
        /// </summary>
        public string MessageDate
        {
            get { string rc = SBArchiveUtils.DateTimeToString(this.messageDate); return rc; }
        }

        public int Flags
        {
            get { int rc = this.flags; return rc; }
        }

        public string From
        {
            get { string rc = this.from; return rc; }
        }

        public string InternalDate
        {
            get { string rc = SBArchiveUtils.DateTimeToString(this.internalDate); return rc; }
        }

        public string To
        {
            get { string rc = this.to; return rc; }
        }

        public long Size
        {
            get { long rc = this.size; return rc; }
        }

        public string Subject
        {
            get { string rc = this.subject; return rc; }
        }

        public int UID
        {
            get { int rc = this.uid; return rc; }
        }

        #region AttributeDispatch
        [System.Runtime.CompilerServices.SpecialName]
        public int _Get_Flags()
        {
            SBArchive_IMAPMessage _this = this;
            return _this.Flags;
        }

        /// <summary>
        /// Writes the field directly. This is the only way in this class to change the flags after
        /// loading, since the Flags property is read-only.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void _Set_Flags(int value)
        {
            this.flags = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int _Get_UID()
        {
            SBArchive_IMAPMessage _this = this;
            return _this.UID;
        }
        #endregion
    }
    
    public class SBArchive_SBIMAPMessageList : SBArchive_SBSimpleStructList, IList
    {

        public SBArchive_SBIMAPMessageList() : 
                base()
        {
        }

        public override void _Init()
        {
            base._Init();
        }
    }
    
    [HelperClass("KMIPObject", 4865, "")]
    public class SBArchive_KMIPObject : SBArchive_SBSimpleStruct
    {
        /// <summary>
        /// Protected fields with no setters. Only the two constructors and Assign write them.
        /// </summary>
        protected string id;

        protected int objectType;

        protected int objectTypeName;

        protected int algorithm;

        protected int length;

        protected string name;

        public override void Assign(SBArchive_SBSimpleStruct source)
        {
            if ( !(source is SBArchive_KMIPObject) )
                SBArchiveUtils.RaiseInvalidType();
            this.id = (source as SBArchive_KMIPObject).id;
            this.objectType = (source as SBArchive_KMIPObject).objectType;
            this.objectTypeName = (source as SBArchive_KMIPObject).objectTypeName;
            this.algorithm = (source as SBArchive_KMIPObject).algorithm;
            this.length = (source as SBArchive_KMIPObject).length;
            this.name = (source as SBArchive_KMIPObject).name;
        }

        public override SBArchive_SBSimpleStruct CreateNew()
        {
            SBArchive_SBSimpleStruct rc = new SBArchive_KMIPObject();
            return rc;
        }

        public string ID
        {
            get { string rc = this.id;
                return rc; }
        }

        public int ObjectType
        {
            get { int rc = this.objectType;
                return rc; }
        }

        /// <summary>
        /// The stored int is turned into text by SBKMIPUtils on each read.
        /// </summary>
        public string ObjectTypeName
        {
            get { string rc = SBKMIPUtils.ObjectTypeNameToString(this.objectTypeName);
                return rc; }
        }

        public string Algorithm
        {
            // Object types 1, 4 and 8 format the algorithm on its own. Type 2 also passes the
            // length to the formatter. Any other type, including the default 0, gives "Unknown".
            get {
                string rc;
                if ( this.objectType == 1 || this.objectType == 4 || this.objectType == 8 )
                    rc = SBKMIPUtils.AlgorithmToString(this.algorithm);
                else
                    if ( this.objectType == 2 )
                        rc = SBKMIPUtils.AlgorithmToString(this.algorithm, this.length);
                    else
                        rc = "Unknown";
                return rc;
            }
        }

        public int Length
        {
            get { int rc = this.length;
                return rc; }
        }

        public string Name
        {
            get { string rc = this.name;
                return rc; }
        }

        public SBArchive_KMIPObject() : 
                base()
        {
            this.id = "";
            this.objectType = 0;
            this.objectTypeName = 0;
            this.algorithm = 0;
            this.length = 0;
            this.name = "";
        }

        /// <summary>
        /// Chains to the parameterless constructor for the defaults, then stores every argument as
        /// given.
        /// </summary>
        [HelperProperty("", true)]
        public SBArchive_KMIPObject(string id, int objectType, int objectTypeName, int algorithm, int length, string name) : this()
        {
            this.id = id;
            this.objectType = objectType;
            this.objectTypeName = objectTypeName;
            this.algorithm = algorithm;
            this.length = length;
            this.name = name;
        }

        public override void _Init()
        {
            base._Init();
        }
    }
}
