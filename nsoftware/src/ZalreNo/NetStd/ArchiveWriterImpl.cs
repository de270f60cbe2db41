/*
 * Wraps a set of archive writers (ZIP; TAR with no compression, GZip or BZip2; single-stream GZip
 * and BZip2) behind an integer archive type, and keeps a working list, files, that records what
 * each archive item should become. Callers open or create an archive, then edit only that list
 * through the add, update and remove methods. Save, SaveStream or SaveBytes then apply encryption,
 * replay the list into the writer in ProcessFiles, compress, and rebuild the list from the
 * writer's new contents. Writer events are routed back here to supply entry data from fileStream
 * or fileData and to pass progress, password and recipient notifications to the owner when there
 * is one. The single-stream types 2 and 3 hold one entry and cannot be opened for modification,
 * and Close clears the list and drops the writer.
 */
namespace ZalreNo.NetStd {
    [sbx200hn("ArchiveWriter", 8706, "")]
    public class ArchiveWriterImpl : sbx200hz {
        /// <summary>
        /// Set only when the constructor's ownerObject is an sbx200w; otherwise it stays null, and
        /// every event-forwarding path here checks it before firing.
        /// </summary>
        protected sbx200w owner;
        /// <summary>
        /// Holds whichever concrete writer CreateArchiveObject built. Null means no archive is
        /// open: the editing methods check this first, and Close sets it back to null.
        /// </summary>
        protected SBArcBase.TElBaseArchive archive;
        /// <summary>
        /// Following CreateArchiveObject: 1 is ZIP, 2 GZip, 3 BZip2, 4 TAR, 5 TAR with GZip, 6 TAR
        /// with BZip2. It is 0 until a writer has been chosen.
        /// </summary>
        protected int archiveType;
        /// <summary>
        /// Defaults to 6 in the constructor. It is cast to uint and copied into a writer only
        /// inside CreateArchiveObject, so a new value set after CreateNew or Open does not reach
        /// the writer already built.
        /// </summary>
        protected int compressionLevel;
        /// <summary>
        /// SetEncryptionType limits this to 0 through 4. ApplyEncryptionSettings reads it only for
        /// ZIP, and Save and SaveStream reject values above 1 for every other archive type.
        /// </summary>
        protected int encryptionType;
        /// <summary>
        /// Passed through sbx200hy.a for strong encryption. For WinZip AES it is used to derive the
        /// key size only when encryptionKeyLength is not positive.
        /// </summary>
        protected string encryptionAlgorithm;
        /// <summary>
        /// A positive value overrides the algorithm-derived key size. At 0, WinZip AES derives the
        /// size from encryptionAlgorithm, and strong encryption leaves the writer's KeyLength
        /// untouched.
        /// </summary>
        protected int encryptionKeyLength;
        /// <summary>
        /// Copied into the ZIP writer's Password at save time only for encryption types 2, 3 and 4.
        /// </summary>
        protected string encryptionPassword;
        protected sbx200v encryptionCertificate;
        /// <summary>
        /// The path given to Open, and empty after CreateNew, OpenStream or OpenBytes. Save and
        /// ProcessFiles compare an output name against it, ignoring case, to choose between
        /// compressing in place and writing a new file.
        /// </summary>
        protected string archiveFileName;
        protected System.IO.Stream fileStream;
        protected byte[] fileData;
        /// <summary>
        /// Replaced by SetSigningCertificate and released in a9.
        /// </summary>
        protected sbx200v signingCertificate;
        /// <summary>
        /// Internal certificate list that lives from the constructor to a9. encryptionCertificates
        /// either points at it or is null.
        /// </summary>
        protected sbx200t encryptionCertificatesStorage;
        /// <summary>
        /// Public view returned by GetEncryptionCertificates. It is either the storage object above
        /// or null, and never the object a caller passed in.
        /// </summary>
        protected sbx200t encryptionCertificates;
        /// <summary>
        /// Given to the ZIP writer as its Password when the writer is built, and handed back to the
        /// writer from ZipPasswordNeeded after the owner's event has run.
        /// </summary>
        protected string decryptionPassword;
        /// <summary>
        /// ZipPrivateKeyNeeded searches this storage list directly, whatever decryptionCertificates
        /// currently points to.
        /// </summary>
        protected sbx200t decryptionCertificatesStorage;
        /// <summary>
        /// Either decryptionCertificatesStorage or null, kept in step by SetDecryptionCertificates.
        /// </summary>
        protected sbx200t decryptionCertificates;
        /// <summary>
        /// Stream built by OpenBytes from the caller's bytes. The writer reads the archive through
        /// it, so it is kept until Close releases it.
        /// </summary>
        protected System.IO.Stream bytesStream;
        /// <summary>
        /// The working list. The add, update and remove methods only change entries here, and
        /// ProcessFiles turns them into writer calls when saving.
        /// </summary>
        protected sbx200u files;
        /// <summary>
        /// Only stored and read back, through the TempPath property and the a7/a8 name lookups.
        /// </summary>
        protected string tempPath;

        /// <summary>
        /// Builds the writer for type and attaches this object's handlers to its events.
        /// archiveType is cleared first and assigned only after the switch, so it never names a
        /// type whose writer was not created. The ZIP writer gets decryptionPassword as its initial
        /// Password, and ApplyEncryptionSettings later replaces it with encryptionPassword for
        /// types 2 to 4.
        /// </summary>
        protected void CreateArchiveObject(int type) {
            archiveType = 0;
            switch (type) {
            // ZIP is the only writer that also gets password and private-key handlers, which serve
            // existing encrypted entries.
            case 1:
                archive = new SBArcZip.TElZipWriter(null);
                ((SBArcZip.TElZipWriter)archive).CompressionLevel = (uint)compressionLevel;
                ((SBArcZip.TElZipWriter)archive).Password = decryptionPassword;
                ((SBArcZip.TElZipWriter)archive).OnCompressionStart += new SBArcZip.TSBZipCompressionStartEvent(ZipCompressionStart);
                ((SBArcZip.TElZipWriter)archive).OnCompressionFinished += new SBArcZip.TSBZipCompressionFinishedEvent(ZipCompressionFinished);
                ((SBArcZip.TElZipWriter)archive).OnProgress += new SBArcZip.TSBZipProgressEvent(ZipProgress);
                ((SBArcZip.TElZipWriter)archive).OnPasswordNeeded += new SBArcZip.TSBZipPasswordNeededEvent(ZipPasswordNeeded);
                ((SBArcZip.TElZipWriter)archive).OnPrivateKeyNeeded += new SBArcZip.TSBZipPrivateKeyNeededEvent(ZipPrivateKeyNeeded);
                break;

            // Types 4, 5 and 6 all use TElTarWriter and differ only in CompressionMethod: none,
            // GZip and BZip2 in that order.
            case 4:
                archive = new SBArcTar.TElTarWriter(null);
                ((SBArcTar.TElTarWriter)archive).CompressionMethod = SBArcTar.TSBTarCompressMethod.cmNone;
                ((SBArcTar.TElTarWriter)archive).CompressionLevel = (uint)compressionLevel;
                ((SBArcTar.TElTarWriter)archive).OnCompressionStart += new SBArcTar.TSBTarCompressionStartEvent(TarCompressionStart);
                ((SBArcTar.TElTarWriter)archive).OnCompressionFinished += new SBArcTar.TSBTarCompressionFinishedEvent(TarCompressionFinished);
                ((SBArcTar.TElTarWriter)archive).OnProgress += new SBArcTar.TSBTarProgressEvent(TarProgress);
                break;

            case 5:
                archive = new SBArcTar.TElTarWriter(null);
                ((SBArcTar.TElTarWriter)archive).CompressionMethod = SBArcTar.TSBTarCompressMethod.cmGZip;
                ((SBArcTar.TElTarWriter)archive).CompressionLevel = (uint)compressionLevel;
                ((SBArcTar.TElTarWriter)archive).OnCompressionStart += new SBArcTar.TSBTarCompressionStartEvent(TarCompressionStart);
                ((SBArcTar.TElTarWriter)archive).OnCompressionFinished += new SBArcTar.TSBTarCompressionFinishedEvent(TarCompressionFinished);
                ((SBArcTar.TElTarWriter)archive).OnProgress += new SBArcTar.TSBTarProgressEvent(TarProgress);
                break;

            case 6:
                archive = new SBArcTar.TElTarWriter(null);
                ((SBArcTar.TElTarWriter)archive).CompressionMethod = SBArcTar.TSBTarCompressMethod.cmBZip2;
                ((SBArcTar.TElTarWriter)archive).CompressionLevel = (uint)compressionLevel;
                ((SBArcTar.TElTarWriter)archive).OnCompressionStart += new SBArcTar.TSBTarCompressionStartEvent(TarCompressionStart);
                ((SBArcTar.TElTarWriter)archive).OnCompressionFinished += new SBArcTar.TSBTarCompressionFinishedEvent(TarCompressionFinished);
                ((SBArcTar.TElTarWriter)archive).OnProgress += new SBArcTar.TSBTarProgressEvent(TarProgress);
                break;

            // The GZip and BZip2 writers get only a progress handler. ProcessFiles fires the
            // per-file before and after events for them itself.
            case 2:
                archive = new SBArcGZip.TElGZipWriter(null);
                ((SBArcGZip.TElGZipWriter)archive).CompressionLevel = (uint)compressionLevel;
                ((SBArcGZip.TElGZipWriter)archive).OnProgress += new SBArcGZip.TSBGZipProgressEvent(GZipProgress);
                break;

            case 3:
                archive = new SBArcBZip2.TElBZip2Writer(null);
                ((SBArcBZip2.TElBZip2Writer)archive).CompressionLevel = (uint)compressionLevel;
                ((SBArcBZip2.TElBZip2Writer)archive).OnProgress += new SBArcBZip2.TSBBzip2ProgressEvent(BZip2Progress);
                break;

            // Any type outside 1 to 6 is reported as unsupported, and no writer is assigned.
            default:
                sbx200hu.b(40894467, "Unsupported archive type");
                break;

            }
            archiveType = type;
        }

        /// <summary>
        /// Rebuilds files from the writer's current contents after a successful open and after each
        /// save, so the list mirrors the archive again. nm is set around Clear and reset in finally
        /// even when Clear fails.
        /// </summary>
        protected void ReloadFileList() {
            files.nm = true;
            try {
                files.Clear();
            } finally {
                files.nm = false;
            }
            // TAR types 4 to 6 share one loader because they share one writer class.
            switch (archiveType) {
            case 1:
                LoadZipEntries(((SBArcZip.TElZipWriter)archive).Directory);
                break;

            case 4:
            case 5:
            case 6:
                LoadTarEntries(((SBArcTar.TElTarWriter)archive).Directory);
                break;

            // A GZip writer has a single set of attributes rather than a directory, so at most one
            // entry comes back.
            case 2:
                LoadGZipEntry((SBArcGZip.TElGZipWriter)archive);
                break;

            case 3:
                // The BZip2 entry is named after the last component of archiveFileName, which is
                // empty unless Open set it.
                LoadBZip2Entry((SBArcBZip2.TElBZip2Writer)archive, archiveFileName);
                break;

            }
        }

        /// <summary>
        /// Ensures a directory entry exists for path and for each of its ancestors. If an entry
        /// with the same path already exists (compared ignoring case), the method stops there and
        /// does not look at that entry's ancestors. With an empty list, "a/b/c" adds "a/b/c", then
        /// "a/b", then "a". If "a/b" already exists, only "a/b/c" is added. An empty path ends the
        /// recursion.
        /// </summary>
        protected void AddDirectoryEntry(string path) {
            if (!SBStrUtils.__Global.StringIsEmpty(path)) {
                bool found = false;
                sbx200gj entry;
                // This is a linear scan of the whole list, so building deep trees costs one pass
                // per level.
                for (int i = 0; i < files.get_Count(); i++) {
                    if (SBStrUtils.__Global.StringEquals(files.a(i).aa(), path, true)) {
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    entry = new sbx200gj();
                    try {
                        // Same c, d, cci and cco settings that AddEmptyDir uses for an explicit
                        // empty folder.
                        entry.cce = path;
                        entry.c(0);
                        entry.d(0);
                        entry.cci = true;
                        entry.cco = true;
                        files.Add(entry);
                    } finally {
                        object tmp = entry;
                        sbx200hu.a(ref tmp);
                        entry = (sbx200gj)tmp;
                    }
                    // Recurses on the parent only after the child has been added, so a chain
                    // appears in the list child first. ProcessFiles sorts the list before acting
                    // on it.
                    AddDirectoryEntry(SBStrUtils.__Global.PathCutLastComponent(path));
                }
            }
        }

        /// <summary>
        /// Returns the first entry whose aa() equals path, or null. Unlike the scans that pass
        /// true, this uses the two-argument StringEquals, so UpdateFile, UpdateVirtual and
        /// UpdateFiles normalize or build the path the same way AddFile and AddFiles do before
        /// calling it.
        /// </summary>
        protected sbx200gj FindFile(string path) {
            sbx200gj result = null;
            for (int i = 0; i < files.get_Count(); i++) {
                if (SBStrUtils.__Global.StringEquals(files.a(i).aa(), path)) {
                    result = files.a(i);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the ZIP directory tree depth first and adds one entry per item. Each directory's
        /// children follow it directly, and the writer's directory object itself gets no entry of
        /// its own.
        /// </summary>
        protected void LoadZipEntries(SBArcZip.TElZipArchiveDirectoryEntry directory) {
            sbx200gj entry;
            for (int i = 0; i < directory.EntriesCount; i++) {
                entry = new sbx200gj();
                try {
                    entry.a(directory[i]);
                    entry.d(1);
                    entry.cco = true;
                    files.Add(entry);
                } finally {
                    object tmp = entry;
                    sbx200hu.a(ref tmp);
                    entry = (sbx200gj)tmp;
                }
                // Recursion goes only into items the writer marks IsDirectory. Files contribute
                // their single entry.
                if (directory[i].IsDirectory) {
                    LoadZipEntries(directory[i]);
                }
            }
        }

        /// <summary>
        /// Same depth-first walk as LoadZipEntries, over the TAR writer's directory tree.
        /// </summary>
        protected void LoadTarEntries(SBArcTar.TElTarArchiveDirectoryEntry directory) {
            sbx200gj entry;
            for (int i = 0; i < directory.EntriesCount; i++) {
                entry = new sbx200gj();
                try {
                    entry.a(directory[i]);
                    entry.d(1);
                    entry.cco = true;
                    files.Add(entry);
                } finally {
                    object tmp = entry;
                    sbx200hu.a(ref tmp);
                    entry = (sbx200gj)tmp;
                }
                if (directory[i].IsDirectory) {
                    LoadTarEntries(directory[i]);
                }
            }
        }

        /// <summary>
        /// Builds the single GZip entry from the writer's Attributes. Null Attributes is reported
        /// as an invalid archive, so no entry is added in that case.
        /// </summary>
        protected void LoadGZipEntry(SBArcGZip.TElGZipWriter writer) {
            if (writer.Attributes != null) {
                sbx200gj entry = new sbx200gj();
                try {
                    entry.a(writer.Attributes);
                    entry.d(1);
                    entry.cco = true;
                    files.Add(entry);
                } finally {
                    object tmp = entry;
                    sbx200hu.a(ref tmp);
                    entry = (sbx200gj)tmp;
                }
            } else {
                sbx200hu.b(40894477, "Invalid archive");
            }
        }

        /// <summary>
        /// BZip2 keeps no attributes of its own here, so the entry takes its name from the fileName
        /// argument.
        /// </summary>
        protected void LoadBZip2Entry(SBArcBZip2.TElBZip2Writer writer, string fileName) {
            sbx200gj entry = new sbx200gj();
            try {
                entry.a(writer, SBStrUtils.__Global.PathLastComponent(fileName));
                entry.d(1);
                entry.cco = true;
                files.Add(entry);
            } finally {
                object tmp = entry;
                sbx200hu.a(ref tmp);
                entry = (sbx200gj)tmp;
            }
        }

        /// <summary>
        /// Copies encryptionType into the ZIP writer's flags. Every other archive type is left
        /// alone, because Save and SaveStream have already rejected any encryption type above 1 for
        /// them. Type 0 and type 1 both turn encryption off.
        /// </summary>
        protected void ApplyEncryptionSettings() {
            if (archiveType == 1) {
                switch (encryptionType) {
                case 0:
                case 1:
                    ((SBArcZip.TElZipWriter)archive).Encrypt = false;
                    break;

                // Type 2 sets Encrypt with neither WinZip nor strong mode, and uses the password
                // alone.
                case 2:
                    ((SBArcZip.TElZipWriter)archive).Encrypt = true;
                    ((SBArcZip.TElZipWriter)archive).WinZipEncryption = false;
                    ((SBArcZip.TElZipWriter)archive).StrongEncryption = false;
                    ((SBArcZip.TElZipWriter)archive).Password = encryptionPassword;
                    break;

                case 3:
                    ((SBArcZip.TElZipWriter)archive).Encrypt = true;
                    ((SBArcZip.TElZipWriter)archive).WinZipEncryption = true;
                    ((SBArcZip.TElZipWriter)archive).StrongEncryption = false;
                    // For example, an encryptionKeyLength of 256 becomes WinZipAesKeySize 256. At
                    // 0, the size comes from two sbx200hy.a calls applied to encryptionAlgorithm.
                    if (encryptionKeyLength > 0) {
                        ((SBArcZip.TElZipWriter)archive).WinZipAesKeySize = (uint)encryptionKeyLength;
                    } else {
                        ((SBArcZip.TElZipWriter)archive).WinZipAesKeySize = (uint)sbx200hy.a(sbx200hy.a(encryptionAlgorithm));
                    }
                    ((SBArcZip.TElZipWriter)archive).Password = encryptionPassword;
                    break;

                // Type 4 sets strong encryption. The algorithm id comes from
                // sbx200hy.a(encryptionAlgorithm), and the writer's own KeyLength is kept unless a
                // positive length is set.
                case 4:
                    ((SBArcZip.TElZipWriter)archive).Encrypt = true;
                    ((SBArcZip.TElZipWriter)archive).WinZipEncryption = false;
                    ((SBArcZip.TElZipWriter)archive).StrongEncryption = true;
                    ((SBArcZip.TElZipWriter)archive).StrongEncryptionInfo.EncryptionAlgorithm = (uint)sbx200hy.a(encryptionAlgorithm);
                    if (encryptionKeyLength > 0) {
                        ((SBArcZip.TElZipWriter)archive).StrongEncryptionInfo.KeyLength = (uint)encryptionKeyLength;
                    }
                    ((SBArcZip.TElZipWriter)archive).Password = encryptionPassword;
                    break;

                }
            }
        }

        /// <summary>
        /// Replays the working list into the writer before it compresses. The list is copied and
        /// sorted with sbx200h0, so files keeps its own order. Each entry may first be adjusted by
        /// the owner's prepare event. Entries with ccq set may then be removed (at() 3) or replaced
        /// (at() 2). Entries without ccq are added unless at() is 3 or 5. For GZip and BZip2,
        /// compression happens inside this method; for ZIP and TAR it happens later in the caller.
        /// </summary>
        protected void ProcessFiles(string fileName, System.IO.Stream stream) {
            // Both checks come before any work: an open writer and at least one entry are
            // required, even for a save that would only remove items.
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            if (files.get_Count() == 0) {
                sbx200hu.b(40894472, "Not set files for archive");
            }
            // A separate list holds the sorted order. It is released in the outer finally whether
            // or not processing fails.
            SBLists.ArrayList sortedFiles = new SBLists.ArrayList();
            int[] sourceTypes, actions;
            string[] sourcePaths;
            System.IO.Stream dataStream;
            SBArcZip.TElZipArchiveDirectoryEntry zipEntry;
            SBArcTar.TElTarArchiveDirectoryEntry tarEntry;
            sbx200gj file;
            object tmp;
            try {
                for (int i = 0; i < files.get_Count(); i++) {
                    sortedFiles.Add(files.a(i));
                }
                sortedFiles.Sort(new sbx200h0());
                for (int i = 0; i < sortedFiles.Count; i++) {
                    file = sortedFiles[i] as sbx200gj;
                    // With an owner, the entry's current values from @as(), aq() and at() are
                    // converted into arrays so the FirePrepareFile handler can change them in
                    // place. The arrays are then read back with sbx200hu.a and passed to the
                    // entry's c and d before the entry is acted on.
                    if (owner != null) {
                        sourceTypes = sbx200hu.b(file.@as());
                        sourcePaths = sbx200hu.o(file.aq());
                        actions = sbx200hu.b(file.at());
                        owner.FirePrepareFile(file.aa(), file.an(), sourceTypes, sourcePaths, actions);
                        file.c(sbx200hu.a(sourceTypes));
                        file.d(sbx200hu.a(sourcePaths));
                        file.d(sbx200hu.a(actions));
                    }
                    if (file.ccq) {
                        // at() 3 removes the item from the writer. When ao() is true, the path is
                        // first looked up in the writer's directory and removed only if it exists
                        // and has no children. Otherwise the path is removed directly.
                        if (file.at() == 3) {
                            switch (archiveType) {
                            case 4:
                            case 5:
                            case 6:
                                if (file.ao()) {
                                    tarEntry = ((SBArcTar.TElTarWriter)archive).Directory.EntryWithPath(file.aa());
                                    if (tarEntry != null && tarEntry.EntriesCount == 0) {
                                        ((SBArcTar.TElTarWriter)archive).Remove(file.aa());
                                    }
                                } else {
                                    ((SBArcTar.TElTarWriter)archive).Remove(file.aa());
                                }
                                break;

                            case 1:
                                if (file.ao()) {
                                    zipEntry = ((SBArcZip.TElZipWriter)archive).Directory.EntryWithPath(file.aa());
                                    if (zipEntry != null && zipEntry.EntriesCount == 0) {
                                        ((SBArcZip.TElZipWriter)archive).Remove(file.aa());
                                    }
                                } else {
                                    ((SBArcZip.TElZipWriter)archive).Remove(file.aa());
                                }
                                break;

                            }
                        } else if (file.at() == 2) {
                            // at() 2 replaces the item only when ao() is false and b() is true:
                            // the old item is removed and a new one is added under its parent
                            // folder.
                            if (!file.ao() && file.b()) {
                                switch (archiveType) {
                                case 4:
                                case 5:
                                case 6:
                                    ((SBArcTar.TElTarWriter)archive).Remove(file.aa());
                                    // An empty ab() means the item sits at the root, so the
                                    // writer's own Directory is the parent. Otherwise MakeDir
                                    // supplies the parent folder entry.
                                    if (SBStrUtils.__Global.StringIsEmpty(file.ab())) {
                                        tarEntry = ((SBArcTar.TElTarWriter)archive).Directory;
                                    } else {
                                        tarEntry = ((SBArcTar.TElTarWriter)archive).MakeDir(file.ab());
                                    }
                                    switch (file.@as()) {
                                    // With @as() 1, an empty MemoryStream is added as a
                                    // placeholder. TarCompressionStart later fills the item from
                                    // fileStream when the writer reaches it.
                                    case 1:
                                        dataStream = new System.IO.MemoryStream();
                                        try {
                                            ((SBArcTar.TElTarWriter)archive).Add(tarEntry, dataStream, file.ad(), 0, (SBTarEntities.TElUStarTarHeader)null);
                                        } finally {
                                            tmp = dataStream;
                                            sbx200hu.a(ref tmp);
                                            dataStream = (System.IO.Stream)tmp;
                                        }
                                        break;

                                    // With @as() 2, an empty byte array is added. The content is
                                    // supplied from fileData when the compression-start handler
                                    // runs.
                                    case 2:
                                        ((SBArcTar.TElTarWriter)archive).Add(tarEntry, SBUtils.__Global.EmptyArray(), 0, 0, file.ad(), 0, (SBTarEntities.TElUStarTarHeader)null);
                                        break;

                                    // Any other @as() value adds the item from the local path
                                    // aq().
                                    default:
                                        ((SBArcTar.TElTarWriter)archive).Add(tarEntry, file.aq(), 0, (SBTarEntities.TElUStarTarHeader)null);
                                        break;

                                    }
                                    break;

                                case 1:
                                    ((SBArcZip.TElZipWriter)archive).Remove(file.aa());
                                    if (SBStrUtils.__Global.StringIsEmpty(file.ab())) {
                                        zipEntry = ((SBArcZip.TElZipWriter)archive).Directory;
                                    } else {
                                        zipEntry = ((SBArcZip.TElZipWriter)archive).MakeDir(file.ab());
                                    }
                                    switch (file.@as()) {
                                    // For ZIP, the placeholder is replaced in ZipCompressionStart,
                                    // which points the item's InputStream at fileStream.
                                    case 1:
                                        dataStream = new System.IO.MemoryStream();
                                        try {
                                            ((SBArcZip.TElZipWriter)archive).Add(zipEntry, dataStream, file.ad());
                                        } finally {
                                            tmp = dataStream;
                                            sbx200hu.a(ref tmp);
                                            dataStream = (System.IO.Stream)tmp;
                                        }
                                        break;

                                    case 2:
                                        ((SBArcZip.TElZipWriter)archive).Add(zipEntry, SBUtils.__Global.EmptyArray(), 0, 0, file.ad());
                                        break;

                                    default:
                                        // The entry returned by Add is renamed to the last
                                        // component of the archive path aa(), so the replacement
                                        // is named after the archive path rather than after the
                                        // local file.
                                        zipEntry = ((SBArcZip.TElZipWriter)archive).Add(zipEntry, file.aq());
                                        zipEntry.FileName = SBStrUtils.__Global.ZipPathLastComponent(file.aa());
                                        break;

                                    }
                                    break;

                                }
                            }
                        }
                    } else if (file.at() != 5 && file.at() != 3) {
                        // When ao() is true, only a folder is created. GZip and BZip2 have no case
                        // here, so they ignore such an entry.
                        if (file.ao()) {
                            switch (archiveType) {
                            case 4:
                            case 5:
                            case 6:
                                ((SBArcTar.TElTarWriter)archive).MakeDir(file.aa());
                                break;

                            case 1:
                                ((SBArcZip.TElZipWriter)archive).MakeDir(file.aa());
                                break;

                            }
                        } else {
                            // The parent is resolved the same way as in the replace path: the root
                            // directory for an empty ab(), otherwise MakeDir(ab()).
                            switch (archiveType) {
                            case 4:
                            case 5:
                            case 6:
                                if (SBStrUtils.__Global.StringIsEmpty(file.ab())) {
                                    tarEntry = ((SBArcTar.TElTarWriter)archive).Directory;
                                } else {
                                    tarEntry = ((SBArcTar.TElTarWriter)archive).MakeDir(file.ab());
                                }
                                switch (file.@as()) {
                                case 1:
                                    dataStream = new System.IO.MemoryStream();
                                    try {
                                        tarEntry = ((SBArcTar.TElTarWriter)archive).Add(tarEntry, dataStream, file.ad(), 0, (SBTarEntities.TElUStarTarHeader)null);
                                    } finally {
                                        tmp = dataStream;
                                        sbx200hu.a(ref tmp);
                                        dataStream = (System.IO.Stream)tmp;
                                    }
                                    break;

                                case 2:
                                    tarEntry = ((SBArcTar.TElTarWriter)archive).Add(tarEntry, SBUtils.__Global.EmptyArray(), 0, 0, file.ad(), 0, (SBTarEntities.TElUStarTarHeader)null);
                                    break;

                                default:
                                    tarEntry = ((SBArcTar.TElTarWriter)archive).Add(tarEntry, file.aq(), 0, (SBTarEntities.TElUStarTarHeader)null);
                                    break;

                                }
                                // The modification time is copied from ccf only when ag() is
                                // non-empty. Otherwise the writer keeps whatever time Add gave the
                                // item.
                                if (!SBStrUtils.__Global.StringIsEmpty(file.ag())) {
                                    tarEntry.FileDateModified = file.ccf;
                                }
                                break;

                            case 1:
                                if (SBStrUtils.__Global.StringIsEmpty(file.ab())) {
                                    zipEntry = ((SBArcZip.TElZipWriter)archive).Directory;
                                } else {
                                    zipEntry = ((SBArcZip.TElZipWriter)archive).MakeDir(file.ab());
                                }
                                switch (file.@as()) {
                                case 1:
                                    dataStream = new System.IO.MemoryStream();
                                    try {
                                        zipEntry = ((SBArcZip.TElZipWriter)archive).Add(zipEntry, dataStream, file.ad());
                                    } finally {
                                        tmp = dataStream;
                                        sbx200hu.a(ref tmp);
                                        dataStream = (System.IO.Stream)tmp;
                                    }
                                    break;

                                case 2:
                                    zipEntry = ((SBArcZip.TElZipWriter)archive).Add(zipEntry, SBUtils.__Global.EmptyArray(), 0, 0, file.ad());
                                    break;

                                default:
                                    zipEntry = ((SBArcZip.TElZipWriter)archive).Add(zipEntry, file.aq());
                                    break;

                                }
                                if (!SBStrUtils.__Global.StringIsEmpty(file.ag())) {
                                    zipEntry.FileDateModified = file.ccf;
                                }
                                break;

                            // GZip writes a single stream, so the before and after events are
                            // fired here rather than by writer events. Compression also happens
                            // here, which is why the switches in Save and SaveStream have no case
                            // for types 2 and 3.
                            case 2:
                                if (owner != null) {
                                    owner.FireBeforeCompressFile(file.aa(), file.an(), file.@as());
                                }
                                switch (file.@as()) {
                                case 1:
                                    // @as() 1 needs fileStream to have been set beforehand.
                                    // Nothing else supplies the content.
                                    if (fileStream == null) {
                                        sbx200hu.b(1048577, "No file stream provided");
                                    }
                                    ((SBArcGZip.TElGZipWriter)archive).Add(fileStream, file.aa());
                                    break;

                                case 2:
                                    dataStream = new System.IO.MemoryStream();
                                    try {
                                        // fileData is copied into a fresh stream, which is rewound
                                        // to 0 so that Add reads it from the start instead of from
                                        // its end.
                                        SBStreams.__Global.StreamWrite(dataStream, fileData);
                                        SBStreams.__Global.SetStreamPosition(dataStream, 0);
                                        ((SBArcGZip.TElGZipWriter)archive).Add(dataStream, file.aa());
                                    } finally {
                                        tmp = dataStream;
                                        sbx200hu.a(ref tmp);
                                        dataStream = (System.IO.Stream)tmp;
                                    }
                                    break;

                                default:
                                    ((SBArcGZip.TElGZipWriter)archive).Add(file.aq());
                                    break;

                                }
                                if (!SBStrUtils.__Global.StringIsEmpty(file.ag())) {
                                    ((SBArcGZip.TElGZipWriter)archive).Attributes.ModifyTime = file.ccf;
                                }
                                // An empty fileName means SaveStream called this method, so the
                                // output goes to stream. A name equal to archiveFileName (ignoring
                                // case) compresses in place. Any other name writes a new file.
                                if (!SBStrUtils.__Global.StringIsEmpty(fileName)) {
                                    if (SBStrUtils.__Global.StringEquals(fileName, archiveFileName, true)) {
                                        ((SBArcGZip.TElGZipWriter)archive).Compress();
                                    } else {
                                        ((SBArcGZip.TElGZipWriter)archive).Compress(fileName);
                                    }
                                } else {
                                    ((SBArcGZip.TElGZipWriter)archive).Compress(stream);
                                }
                                if (owner != null) {
                                    owner.FireAfterCompressFile(file.aa(), file.an(), file.@as());
                                }
                                break;

                            // Same sequence as GZip, except that Add takes no entry name.
                            case 3:
                                if (owner != null) {
                                    owner.FireBeforeCompressFile(file.aa(), file.an(), file.@as());
                                }
                                switch (file.@as()) {
                                case 1:
                                    if (fileStream == null) {
                                        sbx200hu.b(1048577, "No file stream provided");
                                    }
                                    ((SBArcBZip2.TElBZip2Writer)archive).Add(fileStream);
                                    break;

                                case 2:
                                    dataStream = new System.IO.MemoryStream();
                                    try {
                                        SBStreams.__Global.StreamWrite(dataStream, fileData);
                                        SBStreams.__Global.SetStreamPosition(dataStream, 0);
                                        ((SBArcBZip2.TElBZip2Writer)archive).Add(dataStream);
                                    } finally {
                                        tmp = dataStream;
                                        sbx200hu.a(ref tmp);
                                        dataStream = (System.IO.Stream)tmp;
                                    }
                                    break;

                                default:
                                    ((SBArcBZip2.TElBZip2Writer)archive).Add(file.aq());
                                    break;

                                }
                                if (!SBStrUtils.__Global.StringIsEmpty(fileName)) {
                                    if (SBStrUtils.__Global.StringEquals(fileName, archiveFileName, true)) {
                                        ((SBArcBZip2.TElBZip2Writer)archive).Compress();
                                    } else {
                                        ((SBArcBZip2.TElBZip2Writer)archive).Compress(fileName);
                                    }
                                } else {
                                    ((SBArcBZip2.TElBZip2Writer)archive).Compress(stream);
                                }
                                if (owner != null) {
                                    owner.FireAfterCompressFile(file.aa(), file.an(), file.@as());
                                }
                                break;

                            }
                        }
                    }
                }
            } finally {
                // Runs even when an entry fails midway. Whatever entries were already applied stay
                // in the writer.
                tmp = sortedFiles;
                sbx200hu.a(ref tmp);
                sortedFiles = (SBLists.ArrayList)tmp;
            }
        }

        protected void ZipCompressionStart(object sender, SBArcZip.TElZipArchiveDirectoryEntry entry, ref bool compress) {
            if (entry.IsDirectory) {
                return;
            }
            sbx200gj file;
            int sourceType;
            if (SBStrUtils.__Global.StringIsEmpty(entry.InputPath)) {
                file = null;
                for (int i = 0; i < files.get_Count(); i++) {
                    if (SBStrUtils.__Global.StringEquals(files.a(i).aa(), entry.Path, true)) {
                        file = files.a(i);
                        break;
                    }
                }
                if (file == null) {
                    compress = false;
                    return;
                }
                sourceType = file.@as();
            } else {
                sourceType = 0;
            }
            // The owner event fires before fileStream or fileData is read, so whatever is assigned
            // to them during that event is what this item receives.
            if (owner != null) {
                owner.FireBeforeCompressFile(entry.Path, (long)entry.FileSize, sourceType);
            }
            switch (sourceType) {
            case 1:
                if (fileStream == null) {
                    sbx200hu.b(1048578, "Neither output filename nor output stream have been provided");
                }
                entry.InputStream = fileStream;
                // The size is taken from the stream's full Length, not from its current position.
                entry.FileSize = (ulong)entry.InputStream.Length;
                break;

            case 2:
                entry.InputData = fileData;
                // A null fileData is treated as zero bytes for the size, while InputData is still
                // set to the null reference.
                entry.FileSize = (ulong)((fileData != null) ? fileData.Length : 0);
                break;

            }
        }

        /// <summary>
        /// Rebuilds the source type from how the item was fed: InputPath gives 0, InputStream gives
        /// 1, and anything else gives 2. This matches the values ZipCompressionStart used.
        /// </summary>
        protected void ZipCompressionFinished(object sender, SBArcZip.TElZipArchiveDirectoryEntry entry) {
            if (entry.IsDirectory) {
                return;
            }
            if (owner != null) {
                int sourceType;
                if (!SBStrUtils.__Global.StringIsEmpty(entry.InputPath)) {
                    sourceType = 0;
                } else if (entry.InputStream != null) {
                    sourceType = 1;
                } else {
                    sourceType = 2;
                }
                owner.FireAfterCompressFile(entry.Path, (long)entry.FileSize, sourceType);
            }
        }

        /// <summary>
        /// The ref cancel is wrapped in a one-element array so the owner's handler can set it. The
        /// possibly changed value is then copied back to the writer. With no owner, cancel is left
        /// as the writer passed it.
        /// </summary>
        protected void ZipProgress(object sender, long processed, long total, long overallProcessed, long overallTotal, ref bool cancel) {
            if (owner != null) {
                bool[] cancelFlag = sbx200hu.a(cancel);
                owner.FireProgress(processed, total, overallProcessed, overallTotal, cancelFlag);
                cancel = sbx200hu.a(cancelFlag);
            }
        }

        /// <summary>
        /// The path is reported only for ZIP directory entries; any other entry object yields an
        /// empty path. With no owner, password and cancel are left exactly as the writer passed
        /// them.
        /// </summary>
        protected void ZipPasswordNeeded(object sender, object entry, ref string password, ref bool cancel) {
            if (owner != null) {
                string path;
                if (entry is SBArcZip.TElZipArchiveDirectoryEntry) {
                    path = ((SBArcZip.TElZipArchiveDirectoryEntry)entry).Path;
                } else {
                    path = "";
                }
                bool[] flag = sbx200hu.a(cancel);
                owner.FireDecryptionPasswordNeeded(path, flag);
                // The password comes from the decryptionPassword field, which the owner is
                // expected to set while handling the event. The owner's flag is passed back as is.
                password = decryptionPassword;
                cancel = sbx200hu.a(flag);
            }
        }

        /// <summary>
        /// For each recipient of a strong-encrypted entry, the owner is told whether a matching
        /// certificate is in the decryption storage. The first match is passed back through the
        /// parameter and the method returns.
        /// </summary>
        protected void ZipPrivateKeyNeeded(object sender, object entry, ref SBX509.TElX509Certificate certificate) {
            // Each recipient's identifier bytes are compared with GetZIPCertIdentifier of every
            // stored certificate, using CompareMem. The storage is scanned twice per recipient:
            // once to report found or not found, and once to pick the certificate. Recipients
            // after the first match are therefore never reported to the owner.
            if (owner != null && sender is SBArcZip.TElZipStrongEncryptionDecryptingUnit) {
                bool found;
                SBArcZip.TElZipStrongEncryptionDecryptingUnit unit = sender as SBArcZip.TElZipStrongEncryptionDecryptingUnit;
                for (int i = 0; i < unit.RecipientCount; i++) {
                    found = false;
                    for (int j = 0; j < decryptionCertificatesStorage.get_Count(); j++) {
                        if (SBUtils.__Global.CompareMem(decryptionCertificatesStorage.a(j).bj().GetZIPCertIdentifier(), unit[i])) {
                            found = true;
                            break;
                        }
                    }
                    owner.FireRecipientFound(unit[i], found);
                    for (int j = 0; j < decryptionCertificatesStorage.get_Count(); j++) {
                        if (SBUtils.__Global.CompareMem(decryptionCertificatesStorage.a(j).bj().GetZIPCertIdentifier(), unit[i])) {
                            certificate = decryptionCertificatesStorage.a(j).bj();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by the TAR writer before each item. Unlike the ZIP handler it does not check
        /// InputPath: every non-directory item must match a list entry by path (ignoring case), or
        /// it is skipped by setting compress to false.
        /// </summary>
        protected void TarCompressionStart(object sender, SBArcTar.TElTarArchiveDirectoryEntry entry, ref bool compress) {
            if (entry.IsDirectory) {
                return;
            }
            sbx200gj file = null;
            for (int i = 0; i < files.get_Count(); i++) {
                if (SBStrUtils.__Global.StringEquals(files.a(i).aa(), entry.Path, true)) {
                    file = files.a(i);
                    break;
                }
            }
            if (file == null) {
                compress = false;
                return;
            }
            // As with ZIP, the owner hears about the item before fileStream or fileData is read.
            if (owner != null) {
                owner.FireBeforeCompressFile(entry.Path, (long)entry.FileSize, file.@as());
            }
            switch (file.@as()) {
            case 1:
                if (fileStream == null) {
                    sbx200hu.b(1048578, "Neither output filename nor output stream have been provided");
                }
                // fileStream is copied in full, from 0 to its Length, into a new MemoryStream
                // owned by the entry. The copy is rewound so the writer reads it from the start,
                // and its length becomes the size.
                entry.InputStream = new System.IO.MemoryStream();
                SBStreams.__Global.CopyStream(fileStream, entry.InputStream, 0, fileStream.Length, true);
                entry.InputStream.Position = 0;
                entry.FileSize = (ulong)entry.InputStream.Length;
                break;

            case 2:
                // A null fileData writes zero bytes and gives a size of 0.
                entry.InputStream.Write(fileData, 0, (fileData != null) ? fileData.Length : 0);
                entry.FileSize = (ulong)((fileData != null) ? fileData.Length : 0);
                break;

            }
        }

        protected void TarCompressionFinished(object sender, SBArcTar.TElTarArchiveDirectoryEntry entry) {
            if (entry.IsDirectory) {
                return;
            }
            if (owner != null) {
                for (int i = 0; i < files.get_Count(); i++) {
                    if (SBStrUtils.__Global.StringEquals(files.a(i).aa(), entry.Path, true)) {
                        owner.FireAfterCompressFile(entry.Path, files.a(i).an(), files.a(i).@as());
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same cancel round trip as ZipProgress.
        /// </summary>
        protected void TarProgress(object sender, long processed, long total, long overallProcessed, long overallTotal, ref bool cancel) {
            if (owner != null) {
                bool[] cancelFlag = sbx200hu.a(cancel);
                owner.FireProgress(processed, total, overallProcessed, overallTotal, cancelFlag);
                cancel = sbx200hu.a(cancelFlag);
            }
        }

        /// <summary>
        /// Single-stream writers report one pair of counters, so they are passed as both the item
        /// progress and the overall progress. Example: 500 of 2000 bytes is sent as (500, 2000,
        /// 500, 2000).
        /// </summary>
        protected void GZipProgress(object sender, long processed, long total, ref bool cancel) {
            if (owner != null) {
                bool[] cancelFlag = sbx200hu.a(cancel);
                owner.FireProgress(processed, total, processed, total, cancelFlag);
                cancel = sbx200hu.a(cancelFlag);
            }
        }

        /// <summary>
        /// Same mapping as GZipProgress, for the BZip2 writer.
        /// </summary>
        protected void BZip2Progress(object sender, long processed, long total, ref bool cancel) {
            if (owner != null) {
                bool[] cancelFlag = sbx200hu.a(cancel);
                owner.FireProgress(processed, total, processed, total, cancelFlag);
                cancel = sbx200hu.a(cancelFlag);
            }
        }

        public int GetArchiveType() {
            return archiveType;
        }

        public int GetCompressionLevel() {
            return compressionLevel;
        }

        /// <summary>
        /// This takes effect only when CreateArchiveObject next builds a writer.
        /// </summary>
        public void SetCompressionLevel(int value) {
            compressionLevel = value;
        }

        public int GetEncryptionType() {
            return encryptionType;
        }

        /// <summary>
        /// Only 0 to 4 are accepted. Whether a value suits the archive type is checked later, in
        /// Save and SaveStream.
        /// </summary>
        public void SetEncryptionType([sbx200ht("ArchiveEncryptionType")] int value) {
            if (value != 0 && value != 1 && value != 2 && value != 3 && value != 4) {
                sbx200hu.b(40894479, "Unsupported encryption type");
            }
            encryptionType = value;
        }

        public string GetEncryptionAlgorithm() {
            return encryptionAlgorithm;
        }

        public void SetEncryptionAlgorithm(string value) {
            encryptionAlgorithm = value;
        }

        public string GetEncryptionPassword() {
            return encryptionPassword;
        }

        public void SetEncryptionPassword(string value) {
            encryptionPassword = value;
        }

        public sbx200v GetEncryptionCertificate() {
            return encryptionCertificate;
        }

        public void SetEncryptionCertificate(sbx200v value) {
        }

        /// <summary>
        /// Returns the stored reference, or null if none was set.
        /// </summary>
        public System.IO.Stream GetFileStream() {
            return fileStream;
        }

        /// <summary>
        /// Only the reference is kept. The caller's stream must stay usable until the save that
        /// reads it has finished.
        /// </summary>
        public void SetFileStream(System.IO.Stream value) {
            fileStream = value;
        }

        public byte[] GetFileData() {
            return fileData;
        }

        public void SetFileData(byte[] value) {
            fileData = SBUtils.__Global.CloneArray(value);
        }

        public sbx200v GetSigningCertificate() {
            return signingCertificate;
        }

        /// <summary>
        /// Passing the object already held does nothing. Otherwise the current certificate goes
        /// through sbx200hu.a, and a non-null value is cloned into a new sbx200v through
        /// bj().Clone, so the field never holds the caller's object. Passing null just clears the
        /// field.
        /// </summary>
        public void SetSigningCertificate(sbx200v value) {
            if ((object)value == (object)signingCertificate) return;
            object tmp = signingCertificate;
            sbx200hu.a(ref tmp);
            signingCertificate = (sbx200v)tmp;
            if (value != null) {
                signingCertificate = new sbx200v();
                value.bj().Clone(signingCertificate.bj(), true);
            }
        }

        public sbx200t GetEncryptionCertificates() {
            return encryptionCertificates;
        }

        /// <summary>
        /// A non-null value is handed to the storage's a method, and the public reference then
        /// points at the storage rather than at value. Null clears the storage and the reference.
        /// Example: after setting a list x, GetEncryptionCertificates returns the storage object,
        /// not x.
        /// </summary>
        public void SetEncryptionCertificates(sbx200t value) {
            if (((object)value) != ((object)encryptionCertificates)) {
                if (value != null) {
                    encryptionCertificatesStorage.a(value);
                    encryptionCertificates = encryptionCertificatesStorage;
                } else {
                    encryptionCertificatesStorage.Clear();
                    encryptionCertificates = null;
                }
            }
        }

        public string GetDecryptionPassword() {
            return decryptionPassword;
        }

        public void SetDecryptionPassword(string value) {
            decryptionPassword = value;
        }

        public sbx200t GetDecryptionCertificates() {
            return decryptionCertificates;
        }

        public void SetDecryptionCertificates(sbx200t value) {
            // This also ignores the storage object itself, so passing back the result of
            // GetDecryptionCertificates does nothing instead of handing the storage to its own a
            // method.
            if (((object)value) != ((object)decryptionCertificates) && ((object)value) != ((object)decryptionCertificatesStorage)) {
                if (value != null) {
                    decryptionCertificatesStorage.a(value);
                    decryptionCertificates = decryptionCertificatesStorage;
                } else {
                    decryptionCertificatesStorage.Clear();
                    decryptionCertificates = null;
                }
            }
        }

        /// <summary>
        /// False when no writer exists. The result is chosen by testing the writer's concrete
        /// class, not archiveType.
        /// </summary>
        public bool GetNewArchive() {
            bool result = false;
            if (archive != null) {
                if (archive is SBArcZip.TElZipWriter) {
                    result = ((SBArcZip.TElZipWriter)archive).NewArchive;
                } else if (archive is SBArcTar.TElTarWriter) {
                    result = ((SBArcTar.TElTarWriter)archive).NewArchive;
                } else if (archive is SBArcBZip2.TElBZip2Writer) {
                    result = ((SBArcBZip2.TElBZip2Writer)archive).NewArchive;
                } else if (archive is SBArcGZip.TElGZipWriter) {
                    result = ((SBArcGZip.TElGZipWriter)archive).NewArchive;
                }
            }
            return result;
        }

        /// <summary>
        /// Reports the writer's own Opened flag, and false when no writer has been built.
        /// </summary>
        public bool GetOpened() {
            bool result = false;
            if (archive != null) {
                if (archive is SBArcZip.TElZipWriter) {
                    result = ((SBArcZip.TElZipWriter)archive).Opened;
                } else if (archive is SBArcTar.TElTarWriter) {
                    result = ((SBArcTar.TElTarWriter)archive).Opened;
                } else if (archive is SBArcBZip2.TElBZip2Writer) {
                    result = ((SBArcBZip2.TElBZip2Writer)archive).Opened;
                } else if (archive is SBArcGZip.TElGZipWriter) {
                    result = ((SBArcGZip.TElGZipWriter)archive).Opened;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it are what ProcessFiles
        /// writes at the next save.
        /// </summary>
        public sbx200u GetFiles() {
            return files;
        }

        public int GetEncryptionKeyLength() {
            return encryptionKeyLength;
        }

        public void SetEncryptionKeyLength(int value) {
            encryptionKeyLength = value;
        }

        public string GetTempPath() {
            return tempPath;
        }

        public void SetTempPath(string value) {
            tempPath = value;
        }

        /// <summary>
        /// The names are matched ignoring case. Only EncryptionKeyLength and TempPath are handled
        /// here; every other name goes to the base class.
        /// </summary>
        protected override string a7(string name) {
            string result;
            if (SBStrUtils.__Global.StringEquals(name, "EncryptionKeyLength", true)) {
                result = f(EncryptionKeyLength);
            } else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
                result = bl(TempPath);
            } else {
                result = base.a7(name);
            }
            return result;
        }

        /// <summary>
        /// Same names as a7. Values are routed through the protected properties, so they reach the
        /// same setters that the public API uses.
        /// </summary>
        protected override void a8(string name, string value) {
            if (SBStrUtils.__Global.StringEquals(name, "EncryptionKeyLength", true)) {
                EncryptionKeyLength = (int)a(value, (long)EncryptionKeyLength);
            } else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
                TempPath = bm(value);
            } else {
                base.a8(name, value);
            }
        }

        /// <summary>
        /// These properties exist so that a7 and a8 go through GetEncryptionKeyLength and
        /// SetEncryptionKeyLength, and through the TempPath pair.
        /// </summary>
        protected int EncryptionKeyLength {
            get { return GetEncryptionKeyLength(); }
            set { SetEncryptionKeyLength(value); }
        }

        protected string TempPath {
            get { return GetTempPath(); }
            set { SetTempPath(value); }
        }

        /// <summary>
        /// Sets the defaults: no writer, compression level 6, encryption type 0, empty passwords
        /// and paths, and an empty fileData. Both certificate references start out pointing at
        /// their own storage objects, so the getters return a usable list before anything has been
        /// set.
        /// </summary>
        public ArchiveWriterImpl(object ownerObject, object context) : base(ownerObject, context) {
            if (ownerObject is sbx200w) {
                owner = (sbx200w)ownerObject;
            }
            archive = null;
            archiveType = 0;
            compressionLevel = 6;
            archiveFileName = "";
            bytesStream = null;
            files = new sbx200u();
            files.nl = false;
            encryptionType = 0;
            encryptionAlgorithm = "";
            encryptionKeyLength = 0;
            encryptionPassword = "";
            encryptionCertificate = null;
            fileStream = null;
            fileData = SBUtils.__Global.EmptyArray();
            signingCertificate = null;
            encryptionCertificatesStorage = new sbx200t();
            encryptionCertificates = encryptionCertificatesStorage;
            decryptionPassword = "";
            decryptionCertificatesStorage = new sbx200t();
            decryptionCertificates = decryptionCertificatesStorage;
            tempPath = "";
        }

        /// <summary>
        /// Closes the archive first, and only if one exists, because Close would otherwise call
        /// Close on a null writer. Close also clears files, so it must run before files is released
        /// further down. The certificates, both storage lists and files are then released before
        /// base.a9 runs.
        /// </summary>
        public override void a9() {
            if (archive != null) {
                Close();
            }
            object tmp = signingCertificate;
            sbx200hu.a(ref tmp);
            signingCertificate = (sbx200v)tmp;
            tmp = encryptionCertificatesStorage;
            sbx200hu.a(ref tmp);
            encryptionCertificatesStorage = (sbx200t)tmp;
            tmp = decryptionCertificatesStorage;
            sbx200hu.a(ref tmp);
            decryptionCertificatesStorage = (sbx200t)tmp;
            tmp = encryptionCertificate;
            sbx200hu.a(ref tmp);
            encryptionCertificate = (sbx200v)tmp;
            tmp = files;
            sbx200hu.a(ref tmp);
            files = (sbx200u)tmp;
            base.a9();
        }

        /// <summary>
        /// Starts an empty archive of any supported type, including GZip and BZip2, which Open
        /// refuses. If any step fails, Close undoes the partly built state and the error is
        /// reported through sbx200h1.a.
        /// </summary>
        [sbx200hr("CreateNew")]
        public void CreateNew(int type) {
            if (archive != null) {
                sbx200hu.b(1048579, "The archive is already open");
            }
            // The writer is built before the list is emptied, so an unsupported type is reported
            // before anything else has changed.
            CreateArchiveObject(type);
            files.nm = true;
            try {
                files.Clear();
            } finally {
                files.nm = false;
            }
            try {
                switch (archiveType) {
                case 1:
                    ((SBArcZip.TElZipWriter)archive).CreateArchive();
                    break;

                case 4:
                case 5:
                case 6:
                    ((SBArcTar.TElTarWriter)archive).CreateArchive();
                    break;

                case 2:
                    ((SBArcGZip.TElGZipWriter)archive).CreateArchive();
                    break;

                case 3:
                    ((SBArcBZip2.TElBZip2Writer)archive).CreateArchive();
                    break;

                }
                // Clearing archiveFileName means Save never takes the in-place branch. For
                // example, Save("out.zip") compares "out.zip" with "" and calls
                // Compress("out.zip").
                archiveFileName = "";
            } catch (System.Exception ex) {
                Close();
                sbx200h1.a(ex, "Failed to create the archive");
            }
        }

        /// <summary>
        /// Opens an existing file for modification. Open accepts only ZIP and the TAR types, checks
        /// that the file exists, and checks all of this before any writer is built.
        /// </summary>
        [sbx200hr("Open")]
        public void Open(int type, string fileName) {
            if (archive != null) {
                sbx200hu.b(1048579, "The archive is already open");
            }
            if (type == 2 || type == 3) {
                sbx200hu.b(40894473, "This type of archive is not modifying");
            }
            if (sbx200hu.u(fileName)) {
                sbx200hu.b(1048577, "The filename is not set");
            }
            if (!System.IO.File.Exists(fileName)) {
                sbx200hu.b(40894465, "The archive file does not exist");
            }
            CreateArchiveObject(type);
            try {
                // The second argument passed to the writer's Open is false. archiveFileName is set
                // only after Open succeeds, and ReloadFileList then fills the list from the
                // writer.
                archive.Open(fileName, false);
                archiveFileName = fileName;
                ReloadFileList();
            } catch (System.Exception ex) {
                // Close resets the object after a failure, so a later Open is not refused with
                // "already open".
                Close();
                sbx200h1.a(ex, "Failed to open the archive");
            }
        }

        /// <summary>
        /// The caller's stream is handed directly to the writer. archiveFileName is empty, so a
        /// later Save always writes a new file.
        /// </summary>
        [sbx200hr("OpenStream")]
        public void OpenStream(int type, System.IO.Stream stream) {
            if (archive != null) {
                sbx200hu.b(1048579, "The archive is already open");
            }
            if (type == 2 || type == 3) {
                sbx200hu.b(40894473, "This type of archive is not modifying");
            }
            if (stream == null) {
                sbx200hu.b(1048577, "No input stream provided");
            }
            CreateArchiveObject(type);
            try {
                archive.Open(stream);
                archiveFileName = "";
                ReloadFileList();
            } catch (System.Exception ex) {
                Close();
                sbx200h1.a(ex, "Failed to open the archive");
            }
        }

        [sbx200hr("OpenBytes")]
        public void OpenBytes(int type, byte[] data) {
            if (archive != null) {
                sbx200hu.b(1048579, "The archive is already open");
            }
            if (type == 2 || type == 3) {
                sbx200hu.b(40894473, "This type of archive is not modifying");
            }
            // A null array and an empty array are rejected the same way.
            if (((data != null) ? data.Length : 0) == 0) {
                sbx200hu.b(1048577, "No input stream provided");
            }
            CreateArchiveObject(type);
            // The stream built from data is kept in bytesStream because the writer reads through
            // it after this call. Close releases it.
            bytesStream = sbx200h1.b(data);
            try {
                archive.Open(bytesStream);
                archiveFileName = "";
                ReloadFileList();
            } catch (System.Exception ex) {
                Close();
                sbx200h1.a(ex, "Failed to open the archive");
            }
        }

        /// <summary>
        /// Adds a disk file under archive path path. For ZIP and TAR, the parent folders are added
        /// first. Example: "docs/a/readme.txt" adds "docs/a" and then "docs" before the file's own
        /// entry. For GZip and BZip2 a second file is refused. The returned value is whatever
        /// files.e returns for the new entry.
        /// </summary>
        [sbx200hr("AddFile")]
        public int AddFile(string path, string localPath) {
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            if (!System.IO.File.Exists(localPath)) {
                sbx200hu.b(40894465, "The source file does not exist");
            }
            sbx200gj entry;
            if ((archiveType == 2 || archiveType == 3) && files.get_Count() > 0) {
                sbx200hu.b(40894474, "This type of archive can contain only one file");
            }
            if (archiveType != 2 && archiveType != 3) {
                AddDirectoryEntry(SBStrUtils.__Global.ZipPathCutLastComponent(path));
            }
            // The release in the catch runs only if building the entry throws. On success the
            // entry goes to files.e instead of through a finally block.
            entry = new sbx200gj();
            object tmp;
            try {
                entry.cce = SBStrUtils.__Global.ZipPathNormalizeSlashes(path);
                entry.d(localPath);
                entry.c(0);
                entry.d(0);
                entry.cco = true;
            } catch (System.Exception) {
                tmp = entry;
                sbx200hu.a(ref tmp);
                entry = (sbx200gj)tmp;
                throw;
            }
            int index = files.e(entry);
            return index;
        }

        /// <summary>
        /// Adds an entry with no local path, passing 1 to c where AddFile passes 0. Its content is
        /// supplied from fileStream when the writer compresses it.
        /// </summary>
        [sbx200hr("AddVirtual")]
        public int AddVirtual(string path) {
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            if (sbx200hu.u(path)) {
                sbx200hu.b(1048578, "The source filename is empty");
            }
            sbx200gj entry;
            if ((archiveType == 2 || archiveType == 3) && files.get_Count() > 0) {
                sbx200hu.b(40894474, "This type of archive can contain only one file");
            }
            if (archiveType != 2 && archiveType != 3) {
                AddDirectoryEntry(SBStrUtils.__Global.ZipPathCutLastComponent(path));
            }
            entry = new sbx200gj();
            object tmp;
            try {
                entry.cce = SBStrUtils.__Global.ZipPathNormalizeSlashes(path);
                entry.c(1);
                entry.d(0);
                entry.cco = true;
            } catch (System.Exception) {
                tmp = entry;
                sbx200hu.a(ref tmp);
                entry = (sbx200gj)tmp;
                throw;
            }
            int index = files.e(entry);
            return index;
        }

        /// <summary>
        /// Adds disk files, and for ZIP and TAR also directories, under the archive folder. If
        /// localPath contains * or ?, it is split at the last backslash into a base directory and a
        /// mask. Example: "C:\data\*.txt" gives baseDir "C:\data\" and mask "*.txt", and a pattern
        /// without a backslash becomes the whole mask with an empty baseDir. Only the backslash
        /// counts as a separator.
        /// </summary>
        [sbx200hr("AddFiles")]
        public void AddFiles(string folder, string localPath, bool recursive) {
            SBCustomFSAdapter.TElVFSEntryInformationList entries = default;
            int separatorIndex, errorCode;
            string baseDir = null;
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            string mask, archiveFolder;
            SBDiskFSAdapter.TElDiskFileSystemAdapter adapter;
            sbx200gj entry;
            object tmp;
            if ((archiveType == 2 || archiveType == 3) && files.get_Count() > 0) {
                sbx200hu.b(40894474, "This type of archive can contain only one file");
            }
            archiveFolder = SBStrUtils.__Global.ZipTrimLeadingSlash(folder);
            adapter = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
            try {
                if (SBStrUtils.__Global.StringIndexOf(localPath, '*') >= 0 || SBStrUtils.__Global.StringIndexOf(localPath, '?') >= 0) {
                    separatorIndex = SBStrUtils.__Global.StringLastIndexOf(localPath, '\\');
                    if (separatorIndex >= 0) {
                        baseDir = SBStrUtils.__Global.StringSubstring(localPath, 0, separatorIndex + 1);
                        mask = SBStrUtils.__Global.StringSubstring(localPath, separatorIndex + 1);
                    } else {
                        baseDir = "";
                        mask = localPath;
                    }
                } else {
                    // If localPath names a directory, ZIP and TAR get an entry for that directory
                    // itself, and its contents go beneath it. Example: folder "/backup" and
                    // localPath "C:\data" make archiveFolder the concatenation of "backup" and
                    // "data".
                    if ((archiveType != 2 && archiveType != 3) && adapter.DirectoryExists(localPath)) {
                        entry = new sbx200gj();
                        try {
                            archiveFolder = SBStrUtils.__Global.ZipPathConcatenate(SBStrUtils.__Global.ZipTrimLeadingSlash(folder), SBStrUtils.__Global.PathLastComponent(localPath));
                            entry.cce = archiveFolder;
                            entry.d(baseDir);
                            entry.c(0);
                            entry.d(0);
                            entry.cci = true;
                            entry.cco = true;
                            files.Add(entry);
                        } finally {
                            tmp = entry;
                            sbx200hu.a(ref tmp);
                            entry = (sbx200gj)tmp;
                        }
                    }
                    // Without wildcards the whole directory is enumerated, with mask "*".
                    baseDir = localPath;
                    mask = "*";
                }
                errorCode = adapter.EnumDirectoryEntries(baseDir, mask, recursive, out entries);
                // A non-zero result from the enumeration is reported with that same code.
                if (errorCode != 0) {
                    sbx200hu.b(errorCode, "Failed to enumerate directory");
                }
                for (int i = 0; i < entries.Count; i++) {
                    // Because && binds tighter than ||, this reads as "file, or (directory and not
                    // GZip/BZip2)". Plain files are always considered.
                    if (((int)entries[i].FileType == 1) || ((int)entries[i].FileType == 2) && (archiveType != 2 && archiveType != 3)) {
                        // Without recursion, directory items are skipped even though the
                        // enumeration returned them.
                        if (!(recursive == false && (int)entries[i].FileType == 2)) {
                            // With a narrowing mask such as "*.txt", each match's folder chain is
                            // added explicitly, so nested matches still get their parent folders
                            // in the archive.
                            if ((mask != "*") && (mask != "*.*") && (archiveType != 2 && archiveType != 3)) {
                                AddDirectoryEntry(SBStrUtils.__Global.ZipPathConcatenate(archiveFolder, SBStrUtils.__Global.PathCutLastComponent(entries[i].FullName)));
                            }
                            entry = new sbx200gj();
                            try {
                                // The archive path is archiveFolder joined with the enumerated
                                // FullName, and the local path is baseDir joined with the same
                                // FullName.
                                entry.cce = SBStrUtils.__Global.ZipPathConcatenate(archiveFolder, entries[i].FullName);
                                entry.d(SBStrUtils.__Global.PathConcatenate(baseDir, entries[i].FullName));
                                entry.c(0);
                                entry.d(0);
                                entry.cco = true;
                                if ((int)entries[i].FileType == 2) {
                                    entry.cci = true;
                                }
                                files.Add(entry);
                                // For GZip and BZip2, the first accepted file ends the method, so
                                // at most one file is added. The finally blocks still run on this
                                // return.
                                if (archiveType == 2 || archiveType == 3) {
                                    return;
                                }
                            } finally {
                                tmp = entry;
                                sbx200hu.a(ref tmp);
                                entry = (sbx200gj)tmp;
                            }
                        }
                    }
                }
            } finally {
                // The enumeration list and the disk adapter are released even when the enumeration
                // or an add fails.
                tmp = entries;
                sbx200hu.a(ref tmp);
                entries = (SBCustomFSAdapter.TElVFSEntryInformationList)tmp;
                tmp = adapter;
                sbx200hu.a(ref tmp);
                adapter = (SBDiskFSAdapter.TElDiskFileSystemAdapter)tmp;
            }
        }

        /// <summary>
        /// Adds an explicit empty folder entry, with its parents, for ZIP and TAR only. The
        /// single-stream types cannot hold folders.
        /// </summary>
        [sbx200hr("AddEmptyDir")]
        public int AddEmptyDir(string path) {
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            if (sbx200hu.u(path)) {
                sbx200hu.b(1048578, "The source folder name is empty");
            }
            sbx200gj entry;
            if (archiveType == 2 || archiveType == 3) {
                sbx200hu.b(40894480, "This type of archive can not contain folders");
            }
            if (archiveType != 2 && archiveType != 3) {
                AddDirectoryEntry(SBStrUtils.__Global.ZipPathCutLastComponent(path));
            }
            entry = new sbx200gj();
            object tmp;
            try {
                entry.cce = SBStrUtils.__Global.ZipPathNormalizeSlashes(path);
                entry.c(0);
                entry.d(0);
                entry.cci = true;
                entry.cco = true;
            } catch (System.Exception) {
                tmp = entry;
                sbx200hu.a(ref tmp);
                entry = (sbx200gj)tmp;
                throw;
            }
            int index = files.e(entry);
            return index;
        }

        /// <summary>
        /// Points an existing entry at a new disk file. Only entries with ccq set may be updated; a
        /// path with no entry at all is reported as not found. The path is normalized first because
        /// FindFile compares exactly.
        /// </summary>
        [sbx200hr("UpdateFile")]
        public void UpdateFile(string path, string localPath) {
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            if (!System.IO.File.Exists(localPath)) {
                sbx200hu.b(40894465, "The source file does not exist");
            }
            sbx200gj entry;
            if (archiveType == 2 || archiveType == 3) {
                sbx200hu.b(40894473, "This type of archive is not modifying");
            }
            entry = FindFile(SBStrUtils.__Global.ZipPathNormalizeSlashes(path));
            if (entry != null) {
                if (!entry.ccq) {
                    sbx200hu.b(40894476, "Cannot update new file in archive");
                }
                // The entry gets the local path, c(0) and d(2), and is written at the next save.
                entry.d(localPath);
                entry.c(0);
                entry.d(2);
            } else {
                sbx200hu.b(40894475, "The specified file was not found in archive");
            }
        }

        /// <summary>
        /// Like UpdateFile, but passes 1 to c and sets no local path, so the new content comes from
        /// fileStream during compression.
        /// </summary>
        [sbx200hr("UpdateVirtual")]
        public void UpdateVirtual(string path) {
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            sbx200gj entry;
            if (archiveType == 2 || archiveType == 3) {
                sbx200hu.b(40894473, "This type of archive is not modifying");
            }
            entry = FindFile(SBStrUtils.__Global.ZipPathNormalizeSlashes(path));
            if (entry != null) {
                if (!entry.ccq) {
                    sbx200hu.b(40894476, "Cannot update new file in archive");
                }
                entry.c(1);
                entry.d(2);
            } else {
                sbx200hu.b(40894475, "The specified file was not found in archive");
            }
        }

        /// <summary>
        /// Brings the archive folder in line with a disk folder. The local path is split exactly as
        /// in AddFiles, but no entry is added for the directory itself; only archiveFolder is
        /// extended. Each enumerated item that already has an entry with ccq set is pointed at the
        /// disk file with d(2) and its modification date. An entry without ccq is left as it is. An
        /// item with no entry is added only when addMissing is true.
        /// </summary>
        [sbx200hr("UpdateFiles")]
        public void UpdateFiles(string folder, string localPath, bool addMissing, bool removeMissing, bool recursive) {
            SBCustomFSAdapter.TElVFSEntryInformationList entries = default;
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            int separatorIndex, errorCode;
            string baseDir, mask, archiveFolder;
            SBDiskFSAdapter.TElDiskFileSystemAdapter adapter;
            sbx200gj entry;
            object tmp;
            if (archiveType == 2 || archiveType == 3) {
                sbx200hu.b(40894473, "This type of archive is not modifying");
            }
            archiveFolder = SBStrUtils.__Global.ZipTrimLeadingSlash(folder);
            adapter = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
            try {
                if (SBStrUtils.__Global.StringIndexOf(localPath, '*') >= 0 || SBStrUtils.__Global.StringIndexOf(localPath, '?') >= 0) {
                    separatorIndex = SBStrUtils.__Global.StringLastIndexOf(localPath, '\\');
                    if (separatorIndex >= 0) {
                        baseDir = SBStrUtils.__Global.StringSubstring(localPath, 0, separatorIndex + 1);
                        mask = SBStrUtils.__Global.StringSubstring(localPath, separatorIndex + 1);
                    } else {
                        baseDir = "";
                        mask = localPath;
                    }
                } else {
                    if ((archiveType != 2 && archiveType != 3) && adapter.DirectoryExists(localPath)) {
                        archiveFolder = SBStrUtils.__Global.ZipPathConcatenate(SBStrUtils.__Global.ZipTrimLeadingSlash(folder), SBStrUtils.__Global.PathLastComponent(localPath));
                    }
                    baseDir = localPath;
                    mask = "*";
                }
                errorCode = adapter.EnumDirectoryEntries(baseDir, mask, recursive, out entries);
                if (errorCode != 0) {
                    // A non-zero enumeration result is reported with that same code.
                    sbx200hu.b(errorCode, "Failed to enumerate directory");
                }
                for (int i = 0; i < entries.Count; i++) {
                    // Unlike AddFiles, directories are considered for ZIP and TAR alike, since
                    // this method already refused the single-stream types.
                    if ((int)entries[i].FileType == 1 || (int)entries[i].FileType == 2) {
                        if (!(recursive == false && (int)entries[i].FileType == 2)) {
                            // As in AddFiles, the path is built with ZipPathConcatenate, since
                            // FindFile matches exactly.
                            entry = FindFile(SBStrUtils.__Global.ZipPathConcatenate(archiveFolder, entries[i].FullName));
                            if (entry != null) {
                                if (entry.ccq) {
                                    entry.d(SBStrUtils.__Global.PathConcatenate(baseDir, entries[i].FullName));
                                    entry.c(0);
                                    entry.d(2);
                                    // ccl receives the disk file's DateModified, so the updated
                                    // entry carries the time the file on disk has.
                                    entry.ccl = entries[i].DateModified;
                                }
                            } else {
                                if (addMissing) {
                                    // With a narrowing mask, the parent chain of a newly added
                                    // item is created, just as AddFiles does.
                                    if ((mask != "*") && (mask != "*.*")) {
                                        AddDirectoryEntry(SBStrUtils.__Global.ZipPathConcatenate(archiveFolder, SBStrUtils.__Global.PathCutLastComponent(entries[i].FullName)));
                                    }
                                    entry = new sbx200gj();
                                    try {
                                        entry.cce = SBStrUtils.__Global.ZipPathConcatenate(archiveFolder, entries[i].FullName);
                                        entry.d(SBStrUtils.__Global.PathConcatenate(baseDir, entries[i].FullName));
                                        entry.c(0);
                                        entry.d(0);
                                        entry.cco = true;
                                        files.Add(entry);
                                    } finally {
                                        tmp = entry;
                                        sbx200hu.a(ref tmp);
                                        entry = (sbx200gj)tmp;
                                    }
                                }
                            }
                        }
                    }
                }
            } finally {
                tmp = entries;
                sbx200hu.a(ref tmp);
                entries = (SBCustomFSAdapter.TElVFSEntryInformationList)tmp;
                tmp = adapter;
                sbx200hu.a(ref tmp);
                adapter = (SBDiskFSAdapter.TElDiskFileSystemAdapter)tmp;
            }
            // Marks with d(3) the entries whose at() is still 1 after the pass above and that fall
            // within the scope. For directories, a non-recursive call matches only archiveFolder
            // itself (ignoring case), while a recursive call matches anything under the prefix
            // archiveFolder followed by a slash. For files, the parent folder is compared instead,
            // and in the recursive case the name must also match mask.
            if (removeMissing) {
                files.nm = true;
                try {
                    string parentFolder;
                    for (int i = 0; i < files.get_Count(); i++) {
                        if (files.a(i).at() == 1) {
                            if (files.a(i).ao()) {
                                // The prefix is built by appending a backslash and normalizing it
                                // with ZipPathNormalizeSlashes, so it matches the slash form used
                                // by archive paths.
                                if ((recursive == false && SBStrUtils.__Global.StringEquals(files.a(i).aa(), archiveFolder, true)) || (recursive == true && SBStrUtils.__Global.StringStartsWith(files.a(i).aa(), SBStrUtils.__Global.ZipPathNormalizeSlashes(archiveFolder + "\\"), true))) {
                                    files.a(i).d(3);
                                }
                            } else {
                                parentFolder = SBStrUtils.__Global.ZipPathCutLastComponent(files.a(i).aa());
                                if ((recursive == false && SBStrUtils.__Global.StringEquals(parentFolder, archiveFolder, false)) || (recursive == true && SBStrUtils.__Global.StringStartsWith(parentFolder, SBStrUtils.__Global.ZipPathNormalizeSlashes(archiveFolder + "\\"), false) && SBStrUtils.__Global.ZipPathMatchesMask(SBStrUtils.__Global.ZipPathLastComponent(files.a(i).aa()), mask, false))) {
                                    files.a(i).d(3);
                                }
                            }
                        }
                    }
                } finally {
                    files.nm = false;
                }
            }
        }

        /// <summary>
        /// Removes every entry whose path matches mask. Entries for which ap() is true are taken
        /// out of the list at once. The rest stay in the list, marked with d(3), and are removed
        /// from the writer at the next save.
        /// </summary>
        [sbx200hr("Remove")]
        public void Remove(string mask) {
            if (archive == null) {
                sbx200hu.b(1048579, "The archive is not opened");
            }
            if (sbx200hu.u(mask)) {
                sbx200hu.b(1048578, "The source filename is empty");
            }
            int i = 0;
            while (i < files.get_Count()) {
                if (SBStrUtils.__Global.PathMatchesMask(files.a(i).aa(), mask, false)) {
                    if (files.a(i).ap()) {
                        // The index is not advanced here, because RemoveAt shifts the next entry
                        // into slot i. Example: with matches at 2 and 3 that are both dropped, the
                        // second match is tested at index 2 after the first removal.
                        files.RemoveAt(i);
                    } else {
                        files.a(i).d(3);
                        i++;
                    }
                } else {
                    i++;
                }
            }
        }

        [sbx200hr("Save")]
        public void Save(string fileName) {
            if (signingCertificate != null) {
                throw new sbx200m("Archive signing not yet implemented");
            }
            // An output name is required, even when saving back to the opened file.
            if (sbx200hu.u(fileName)) {
                sbx200hu.b(1048577, "The filename is not set");
            }
            // An existing file may be overwritten only when it is the archive that was opened,
            // compared ignoring case.
            if (!SBStrUtils.__Global.StringEquals(fileName, archiveFileName, true) && System.IO.File.Exists(fileName)) {
                sbx200hu.b(40894478, "The output file with this name already exists");
            }
            // GZip, BZip2 and TAR accept only encryption type 0 or 1. This is checked before the
            // writer is changed.
            if (archiveType != 1 && (encryptionType != 0 && encryptionType != 1)) {
                sbx200hu.b(1048577, "Unsupported encryption type");
            }
            // Encryption flags are set before ProcessFiles and Compress, so every item written in
            // this save uses them.
            ApplyEncryptionSettings();
            ProcessFiles(fileName, null);
            // ZIP and TAR compress here, after ProcessFiles has filled the writer. GZip and BZip2
            // were already compressed inside ProcessFiles, so they have no case in these switches.
            if (SBStrUtils.__Global.StringEquals(fileName, archiveFileName, true)) {
                switch (archiveType) {
                case 4:
                case 5:
                case 6:
                    ((SBArcTar.TElTarWriter)archive).Compress();
                    break;

                case 1:
                    ((SBArcZip.TElZipWriter)archive).Compress();
                    break;

                }
            } else {
                switch (archiveType) {
                case 4:
                case 5:
                case 6:
                    ((SBArcTar.TElTarWriter)archive).Compress(fileName);
                    break;

                case 1:
                    ((SBArcZip.TElZipWriter)archive).Compress(fileName);
                    break;

                }
            }
            // The list is rebuilt from the writer, so pending marks such as d(2) and d(3) are
            // replaced by the archive's new contents.
            ReloadFileList();
        }

        [sbx200hr("SaveStream")]
        public void SaveStream(System.IO.Stream stream) {
            if (signingCertificate != null) {
                throw new sbx200m("Archive signing not yet implemented");
            }
            // The same encryption-type check as in Save.
            if (archiveType != 1 && (encryptionType != 0 && encryptionType != 1)) {
                sbx200hu.b(1048577, "Unsupported encryption type");
            }
            ApplyEncryptionSettings();
            // An empty file name makes ProcessFiles send GZip and BZip2 output to stream.
            ProcessFiles("", stream);
            switch (archiveType) {
            case 4:
            case 5:
            case 6:
                ((SBArcTar.TElTarWriter)archive).Compress(stream);
                break;

            case 1:
                ((SBArcZip.TElZipWriter)archive).Compress(stream);
                break;

            }
            ReloadFileList();
        }

        [sbx200hr("SaveBytes")]
        public byte[] SaveBytes() {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try {
                SaveStream(stream);
                return sbx200h1.a(stream);
            } finally {
                object tmp = stream;
                sbx200hu.a(ref tmp);
                stream = (System.IO.MemoryStream)tmp;
            }
        }

        /// <summary>
        /// Empties the list, releases bytesStream if OpenBytes created one, then closes and
        /// releases the writer and sets archive to null so a new open or create is allowed. A
        /// writer must exist: a9 checks for one before calling this, and the failure paths of
        /// CreateNew and the open methods call it only after CreateArchiveObject.
        /// </summary>
        [sbx200hr("Close")]
        public void Close() {
            files.nm = true;
            try {
                files.Clear();
            } finally {
                files.nm = false;
            }
            object tmp;
            if (bytesStream != null) {
                tmp = bytesStream;
                sbx200hu.a(ref tmp);
                bytesStream = (System.IO.Stream)tmp;
                bytesStream = null;
            }
            // The writer is closed before the reference is released and cleared, since nothing
            // else in this class keeps a handle to it.
            archive.Close();
            tmp = archive;
            sbx200hu.a(ref tmp);
            archive = (SBArcBase.TElBaseArchive)tmp;
            archive = null;
        }
    }
}
