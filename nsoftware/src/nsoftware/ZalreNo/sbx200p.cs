/*
 * Reads Zip, GZip, BZip2 and Tar archives (plain, gzip- or bzip2-compressed) from a file, a stream
 * or a byte array, lists their entries and extracts them to disk, to a caller stream or to an
 * in-memory byte array. An open call builds the reader for the given type number, wires its events
 * to handlers here and fills the entries list. Extract and ExtractAll then set shared fields
 * (extractDir, extractRoot, preservePaths), which the Zip and Tar extraction-start handlers read
 * while the reader walks the entries. Each handler lets the owner object change the target, output
 * mode and skip flag before a file is written. The finished handlers collect buffered bytes, check
 * Zip signatures and report back. Close sets archive back to null, which each open call checks
 * before building a new reader.
 */
using System;
using System.IO;
using nsoftware.ZalreNo;
using SBArcBase;
using SBArcZip;
using SBArcTar;
using SBArcGZip;
using SBArcBZip2;
using SBDiskFSAdapter;
using SBStrUtils;
using SBStreams;
using SBUtils;
using SBX509;
namespace nsoftware.ZalreNo {
/// <summary>
/// The following are the possible values for ArchiveType:
///   1  Zip archive
///   2  GZip archive
///   3  BZip2 archive
///   4  Tar archive
///   5  Tar.gz archive
///   6  Tar.bz2 archive
/// </summary>
[sbx200hn("ArchiveReader", 8707, "")]
public class sbx200p : sbx200hz {
   /// <summary>
   /// Set only when the constructor's first argument is a sbx200n; when it stays null, every
   /// handler skips its owner callbacks and extraction uses the computed paths and modes unchanged.
   /// </summary>
   protected sbx200n owner;		 // the external object
   /// <summary>
   /// The current reader, built by InitializeReader and set back to null by Close; a non-null value
   /// is what Open, Extract, ExtractAll and a9 test to tell whether an archive is open.
   /// </summary>
   protected SBArcBase.TElBaseArchive archive;
   /// <summary>
   /// Type number from the class summary; the open and extract switches cast archive according to
   /// it, so it must match the reader InitializeReader built.
   /// </summary>
   protected int archiveType;
   /// <summary>
   /// Holds the stream made from the bytes given to OpenBytes, kept so Close can dispose it once
   /// the reader is finished.
   /// </summary>
   protected System.IO.Stream inputStream;
   /// <summary>
   /// Created by an extraction-start handler when the output mode is 2, then read into outputBytes,
   /// disposed and cleared by the matching finished handler; Close disposes one that is left
   /// behind.
   /// </summary>
   protected System.IO.Stream extractBuffer;
   /// <summary>
   /// 0 writes to a file path, 1 to outputStream and 2 to outputBytes through a memory buffer. It
   /// is set from the owner's reply in each before-extract step and reused by the later finished
   /// handler and after-extract callback.
   /// </summary>
   protected int outputMode;
   protected sbx200u entries;
   protected System.IO.Stream outputStream;
   /// <summary>
   /// Replaced, not appended, by each entry extracted in mode 2, so after a multi-file extraction
   /// it holds only the last such file.
   /// </summary>
   protected byte[] outputBytes;
   protected string tempPath;
   /// <summary>
   /// Read by the Zip and Tar start handlers in file mode only; when false, an existing target file
   /// causes the entry to be skipped.
   /// </summary>
   protected bool overwriteExisting;
   /// <summary>
   /// Target folder set by Extract and ExtractAll before the reader runs; the start handlers join
   /// entry paths to it and skip any default target that IsPathInside places outside it.
   /// </summary>
   protected string extractDir;
   /// <summary>
   /// Path of the directory entry chosen in Extract, or empty. When preservePaths is false and this
   /// is set, the start handlers cut the length of ZipPathCutLastComponent(extractRoot) off the
   /// front of each entry path.
   /// </summary>
   protected string extractRoot;
   protected bool preservePaths;
   /// <summary>
   /// Given to the Zip reader when InitializeReader builds it, and handed back again from
   /// OnZipPasswordNeeded after the owner has had a chance to change it.
   /// </summary>
   protected string password;
   /// <summary>
   /// Owned list that exists from the constructor until a9; decryptionCerts either points at it or
   /// is null after the setter receives null. OnZipPrivateKeyNeeded searches this owned list, not
   /// decryptionCerts.
   /// </summary>
   protected sbx200t ownDecryptionCerts;
   protected sbx200t decryptionCerts;
   /// <summary>
   /// Owned list behind knownCerts, following the same scheme as the decryption lists; it is passed
   /// along before each Zip signature is validated.
   /// </summary>
   protected sbx200t ownKnownCerts;
   protected sbx200t knownCerts;
   /// <summary>
   /// These three describe the last signature processed in OnZipExtractionFinished: 1 means not
   /// checked, 0 valid, 2 invalid, and 4 means validation threw. Each new signature overwrites all
   /// three.
   /// </summary>
   protected sbx200v signingCertificate;
   protected string hashAlgorithm;
   protected int signatureValidationResult;
   /// <summary>
   /// Builds the reader for type and attaches this object's handlers. Zip gets the password and
   /// five handlers. Types 4 to 6 share one Tar reader class that differs only in
   /// CompressionMethod, and each gets three handlers. GZip and BZip2 get progress only. Any other
   /// type reaches the default branch, which passes 40894467 to sbx200hu.b. The entries list is
   /// then cleared, so a reopened reader never shows the previous archive's entries.
   /// </summary>
   protected void InitializeReader(int type) {
    // Held at 0 while the reader is built, so archiveType matches the requested type only after
    // the switch finishes.
    archiveType = 0;
    switch (type) {
     case 1 : {
      // The password is copied now; a later change reaches the reader only through
      // OnZipPasswordNeeded.
      archive = new SBArcZip.TElZipReader(null);
      (((SBArcZip.TElZipReader) archive)).Password = password;
      (((SBArcZip.TElZipReader) archive)).OnExtractionStart += new SBArcZip.TSBZipExtractionStartEvent(this.OnZipExtractionStart);
      (((SBArcZip.TElZipReader) archive)).OnExtractionFinished += new SBArcZip.TSBZipExtractionFinishedEvent(this.OnZipExtractionFinished);
      (((SBArcZip.TElZipReader) archive)).OnProgress += new SBArcZip.TSBZipProgressEvent(this.OnZipProgress);
      (((SBArcZip.TElZipReader) archive)).OnPasswordNeeded += new SBArcZip.TSBZipPasswordNeededEvent(this.OnZipPasswordNeeded);
      (((SBArcZip.TElZipReader) archive)).OnPrivateKeyNeeded += new SBArcZip.TSBZipPrivateKeyNeededEvent(this.OnZipPrivateKeyNeeded);
      break;
     }
     case 4 :
     case 5 :
     case 6 : {
      archive = new SBArcTar.TElTarReader(null);
      if (type == 4) (((SBArcTar.TElTarReader) archive)).CompressionMethod = SBArcTar.TSBTarCompressMethod.cmNone;
      else if (type == 5) (((SBArcTar.TElTarReader) archive)).CompressionMethod = SBArcTar.TSBTarCompressMethod.cmGZip;
      else if (type == 6) (((SBArcTar.TElTarReader) archive)).CompressionMethod = SBArcTar.TSBTarCompressMethod.cmBZip2;
      (((SBArcTar.TElTarReader) archive)).OnExtractionStart += new SBArcTar.TSBTarExtractionStartEvent(this.OnTarExtractionStart);
      (((SBArcTar.TElTarReader) archive)).OnExtractionFinished += new SBArcTar.TSBTarExtractionFinishedEvent(this.OnTarExtractionFinished);
      (((SBArcTar.TElTarReader) archive)).OnProgress += new SBArcTar.TSBTarProgressEvent(this.OnTarProgress);
      break;
     }
     case 2 : {
      archive = new SBArcGZip.TElGZipReader(null);
      (((SBArcGZip.TElGZipReader) archive)).OnProgress += new SBArcGZip.TSBGZipProgressEvent(this.OnGZipProgress);
      break;
     }
     case 3 : {
      archive = new SBArcBZip2.TElBZip2Reader(null);
      (((SBArcBZip2.TElBZip2Reader) archive)).OnProgress += new SBArcBZip2.TSBBzip2ProgressEvent(this.OnBZip2Progress);
      break;
     }
     default : {
      sbx200hu.b(40894467, "Unsupported archive type");
      break;
     }
    }
    archiveType = type;
    // nm is set for the duration of Clear and put back in finally, even when Clear fails.
    entries.nm = true;
    try {
     entries.Clear();
    }
    finally {
     entries.nm = false;
    }
   }
   
   /// <summary>
   /// Tells whether path resolves under baseDir. Both go through Path.GetFullPath, so '..' segments
   /// are resolved first, and an empty value stands for the current folder. The root gets a
   /// trailing separator so that a sibling whose name merely starts the same is not matched. With
   /// base /w/out, /w/out2/a fails because /w/out/ is not its prefix, while /w/out/a passes. The
   /// comparison is ordinal, so a difference in letter case yields false, and any exception from
   /// GetFullPath also yields false.
   /// </summary>
   private static bool IsPathInside(string baseDir, string path) {
    try {
     string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
     if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString())) root += System.IO.Path.DirectorySeparatorChar;
     string full = System.IO.Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
     return full.StartsWith(root, StringComparison.Ordinal);
    }
    catch (System.Exception) {
     return false;
    }
   }
   
   /// <summary>
   /// Walks the Zip directory tree depth first. Each child is wrapped in a new sbx200gj and given
   /// to entries.Add; if it is a directory, its own children follow right after it. For a folder a/
   /// holding a/b, the list gets a/ and then a/b. The wrapper is passed through sbx200hu.a in
   /// finally, even when Add fails.
   /// </summary>
   protected void AddZipEntries(SBArcZip.TElZipArchiveDirectoryEntry directory) {
    sbx200p self = this;
    int i = 0;
    int last = directory.EntriesCount - 1;
    i = 0;
    while (i <= last) {
     sbx200gj item = new sbx200gj();
     try {
      item.a(directory[i]);
      item.d(4);
      item.cco = true;
      entries.Add(item);
     } finally {
      object obj = item;
      sbx200hu.a(ref obj);
      item = (sbx200gj) obj;
     }
     if (directory[i].IsDirectory) {
      self.AddZipEntries(directory[i]);
     }
     i++;
    }
   }
   
   /// <summary>
   /// Same depth-first walk as AddZipEntries, over the Tar reader's directory entries.
   /// </summary>
   protected void AddTarEntries(SBArcTar.TElTarArchiveDirectoryEntry directory) {
    sbx200p self = this;
    int i = 0;
    int last = directory.EntriesCount - 1;
    i = 0;
    while (i <= last) {
     sbx200gj item = new sbx200gj();
     try {
      item.a(directory[i]);
      item.d(4);
      item.cco = true;
      entries.Add(item);
     } finally {
      object obj = item;
      sbx200hu.a(ref obj);
      item = (sbx200gj) obj;
     }
     if (directory[i].IsDirectory) {
      self.AddTarEntries(directory[i]);
     }
     i++;
    }
   }
   
   /// <summary>
   /// A GZip stream holds one file, so the list gets a single entry built from the reader's
   /// Attributes. With no Attributes, 40894477 and 'Invalid archive' go to sbx200hu.b and nothing
   /// is added.
   /// </summary>
   protected void AddGZipEntry(SBArcGZip.TElGZipReader reader) {
    if (reader.Attributes != null) {
     sbx200gj item = new sbx200gj();
     try {
      item.a(reader.Attributes);
      item.d(4);
      item.cco = true;
      entries.Add(item);
     } finally {
      object obj = item;
      sbx200hu.a(ref obj);
      item = (sbx200gj) obj;
     }
    }
    else {
     sbx200hu.b(40894477, "Invalid archive");
    }
   }
   
   /// <summary>
   /// BZip2 stores no file name, so the single entry is named from the last component of the
   /// archive's own file name; OpenStream and OpenBytes pass an empty name.
   /// </summary>
   protected void AddBZip2Entry(SBArcBZip2.TElBZip2Reader reader, string fileName) {
    sbx200gj item = new sbx200gj();
    try {
     item.a(reader, SBStrUtils.__Global.PathLastComponent(fileName));
     item.d(4);
     item.cco = true;
     entries.Add(item);
    } finally {
     object obj = item;
     sbx200hu.a(ref obj);
     item = (sbx200gj) obj;
    }
   }
   
   /// <summary>
   /// Extracts the single GZip entry. The target is the entry's aq() value when set, otherwise
   /// defaultPath, and the owner may then change the mode, target and skip flag. Mode 1 needs
   /// outputStream. Mode 2 extracts into a temporary memory stream and keeps its bytes in
   /// outputBytes. Any other mode splits the target into folder and name for the reader.
   /// </summary>
   protected void ExtractGZipEntry(sbx200gj item, string defaultPath) {
    string path;
    if (SBStrUtils.__Global.StringIsEmpty(item.aq())) path = defaultPath;
    else path = item.aq();
    bool proceed = true;
    if (owner != null) {
     bool[] skip;
     // skip starts false only when at() returns 4; any other value leaves the entry skipped unless
     // the owner clears the flag.
     if (item.at() == 4) skip = sbx200hu.a(false);
     else skip = sbx200hu.a(true);
     // The owner receives mode, target and skip as arrays; whatever it leaves in them is read back
     // as outputMode, path and proceed.
     int[] mode = sbx200hu.b(item.@as());
     string[] target = sbx200hu.o(path);
     owner.FireBeforeExtractFile(item.aa(), item.an(), mode, target, skip);
     outputMode = sbx200hu.a(mode);
     path = sbx200hu.a(target);
     proceed = !sbx200hu.a(skip);
    }
    if (proceed) {
     if (outputMode == 1) {
      if (outputStream == null) sbx200hu.b(1048578, "Neither output filename nor output stream have been provided");
      ((SBArcGZip.TElGZipReader) archive).Extract(outputStream);
     }
     else if (outputMode == 2) {
      // The buffer lives only for this call; its contents are read into outputBytes before it is
      // disposed in finally.
      System.IO.Stream buffer = new System.IO.MemoryStream();
      try {
       ((SBArcGZip.TElGZipReader) archive).Extract(buffer);
       outputBytes = SBStreams.__Global.StreamReadAll(buffer);
      }
      finally {
       buffer.Dispose();
      }
     }
     else ((SBArcGZip.TElGZipReader) archive).Extract(SBStrUtils.__Global.PathCutLastComponent(path), SBStrUtils.__Global.PathLastComponent(path));
     if (owner != null) owner.FireAfterExtractFile(item.aa(), item.an(), outputMode);
    }
   }
   
   /// <summary>
   /// Same flow as ExtractGZipEntry, except that in file mode the whole target path is passed to
   /// the reader as one argument.
   /// </summary>
   protected void ExtractBZip2Entry(sbx200gj item, string defaultPath) {
    string path;
    if (SBStrUtils.__Global.StringIsEmpty(item.aq())) path = defaultPath;
    else path = item.aq();
    bool proceed = true;
    if (owner != null) {
     bool[] skip;
     if (item.at() == 4) skip = sbx200hu.a(false);
     else skip = sbx200hu.a(true);
     int[] mode = sbx200hu.b(item.@as());
     string[] target = sbx200hu.o(path);
     owner.FireBeforeExtractFile(item.aa(), item.an(), mode, target, skip);
     outputMode = sbx200hu.a(mode);
     path = sbx200hu.a(target);
     proceed = !sbx200hu.a(skip);
    }
    if (proceed) {
     if (outputMode == 1) {
      if (outputStream == null) sbx200hu.b(1048578, "Neither output filename nor output stream have been provided");
      ((SBArcBZip2.TElBZip2Reader) archive).Extract(outputStream);
     }
     else if (outputMode == 2) {
      System.IO.Stream buffer = new System.IO.MemoryStream();
      try {
       ((SBArcBZip2.TElBZip2Reader) archive).Extract(buffer);
       outputBytes = SBStreams.__Global.StreamReadAll(buffer);
      }
      finally {
       buffer.Dispose();
      }
     }
     else ((SBArcBZip2.TElBZip2Reader) archive).Extract(path);
     if (owner != null) owner.FireAfterExtractFile(item.aa(), item.an(), outputMode);
    }
   }
   
   /// <summary>
   /// Runs once per entry while the Zip reader extracts, and decides whether and where the entry
   /// goes. Directories proceed unchanged. A file proceeds only if entries has an item whose aa()
   /// equals its path. Its target is aq() when that is set; otherwise it is a path under extractDir
   /// built from preservePaths and extractRoot and checked with IsPathInside. After the owner's
   /// before-extract step, file mode checks for overwrites and creates the parent folder. The mode
   /// then decides whether the reader gets a path, outputStream or a new extractBuffer.
   /// </summary>
   protected void OnZipExtractionStart(object sender, SBArcZip.TElZipArchiveDirectoryEntry entry, ref bool proceed) {
    proceed = true;
    if (entry.IsDirectory) return;
    int i = 0;
    sbx200gj item = null;
    int last = entries.get_Count() - 1;
    i = 0;
    while (i <= last) {
     // Linear search by path in which the first match wins, so each extracted file costs a scan of
     // the entries list.
     if (SBStrUtils.__Global.StringEquals(entries.a(i).aa(), entry.Path, true)) {
      item = entries.a(i);
      break;
     }
     i++;
    }
    if (item == null) {
     proceed = false;
     return ;
    }
    string path;
    if (SBStrUtils.__Global.StringIsEmpty(item.aq())) {
     // There are three ways to form the default target: keep the full entry path, take only its
     // last component when no root was chosen, or drop a leading prefix taken from the chosen
     // root. For example, if ZipPathCutLastComponent(extractRoot) is 'docs/' (5 characters), entry
     // 'docs/a/b.txt' becomes 'a/b.txt' under extractDir.
     if (preservePaths) path = SBStrUtils.__Global.PathConcatenate(extractDir, entry.Path);
     else if (SBStrUtils.__Global.StringIsEmpty(extractRoot)) path = SBStrUtils.__Global.PathConcatenate(extractDir, SBStrUtils.__Global.ZipPathLastComponent(entry.Path));
     else path = SBStrUtils.__Global.PathConcatenate(extractDir, SBStrUtils.__Global.StringRemove(entry.Path, 0, (SBStrUtils.__Global.ZipPathCutLastComponent(extractRoot) != null ? SBStrUtils.__Global.ZipPathCutLastComponent(extractRoot).Length : 0)));
     // A default target outside extractDir causes only this entry to be skipped; the rest of the
     // extraction goes on.
     if (!IsPathInside(extractDir, path)) {
      proceed = false;
      return ;
     }
    }
    else path = item.aq();
    if (owner != null) {
     bool[] skip;
     if (item.at() == 4) skip = sbx200hu.a(false);
     else skip = sbx200hu.a(true);
     int[] mode = sbx200hu.b(item.@as());
     string[] target = sbx200hu.o(path);
     owner.FireBeforeExtractFile(item.aa(), item.an(), mode, target, skip);
     outputMode = sbx200hu.a(mode);
     path = sbx200hu.a(target);
     proceed = !sbx200hu.a(skip);
    }
    if (proceed) {
     // Only file mode touches the disk here. An existing file is deleted when overwriteExisting is
     // true and causes the entry to be skipped when it is false, and the parent folder is created
     // if it is missing.
     if (outputMode == 0) {
      if (System.IO.File.Exists(path)) if (overwriteExisting) System.IO.File.Delete(path);
      else {
       proceed = false;
       return ;
      }
      SBDiskFSAdapter.TElDiskFileSystemAdapter fileSystem = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
      try {
       if (!fileSystem.DirectoryExists(SBStrUtils.__Global.PathCutLastComponent(path))) fileSystem.DirectoryMake(SBStrUtils.__Global.PathCutLastComponent(path));
      }
      finally {
       object obj = fileSystem;
       sbx200hu.a(ref obj);
       fileSystem = (SBDiskFSAdapter.TElDiskFileSystemAdapter) obj;
      }
     }
     // Both outputs are cleared first so a value set for an earlier entry does not carry over;
     // exactly one of them is then set from outputMode.
     entry.ExtractionPath = "";
     entry.ExtractionStream = null;
     if (outputMode == 1) {
      if (outputStream == null) sbx200hu.b(1048578, "Neither output filename nor output stream have been provided");
      entry.ExtractionStream = outputStream;
     }
     else if (outputMode == 2) {
      // A fresh buffer per entry; OnZipExtractionFinished reads it into outputBytes and releases
      // it.
      extractBuffer = new System.IO.MemoryStream();
      entry.ExtractionStream = extractBuffer;
     }
     else entry.ExtractionPath = path;
    }
   }
   
   /// <summary>
   /// Runs after each Zip entry is written. For files, it moves any buffered data into outputBytes
   /// and then goes through every signature on the entry. The owner may decline validation;
   /// otherwise the reader checks the signature, and the result, the hash name and a copy of the
   /// signing certificate are kept. The after-extract callback fires only when entries holds a
   /// matching path, using the outputMode left by the start handler.
   /// </summary>
   protected void OnZipExtractionFinished(object sender, SBArcZip.TElZipArchiveDirectoryEntry entry) {
    if (entry.IsDirectory) return;
    if (extractBuffer != null) {
     outputBytes = SBStreams.__Global.StreamReadAll(extractBuffer);
     extractBuffer.Dispose();
     extractBuffer = null;
    }
    bool valid = false;
    int i = 0;
    if (entry.Signed) {
     int last = entry.SignatureCount - 1;
     i = 0;
     while (i <= last) {
      // Reset for every signature, so a signature the owner declines to validate leaves 1 even
      // after an earlier one was checked.
      signatureValidationResult = 1;
      object obj = signingCertificate;
      sbx200hu.a(ref obj);
      signingCertificate = (sbx200v) obj;
      SBArcZip.TElZipStrongEncryptionSignatureInfo signature = entry.get_Signatures(i);
      // The reader's hash algorithm value is passed to sbx200h2.d and the result is kept in
      // hashAlgorithm.
      hashAlgorithm = sbx200h2.d((int) (signature.HashAlgorithm));
      bool validate = true;
      if (owner != null) {
       bool[] validateFlag = sbx200hu.a(true);
       bool[] otherFlag = sbx200hu.a(true);
       // The owner gets the issuer as a DN string, the serial number and whether a certificate is
       // attached; only the first flag is read back to decide whether to validate.
       owner.FireSignatureFound(signature.Issuer.SaveToDNString(), signature.SerialNumber, sbx200hu.g(), signature.SigningCertificate != null, validateFlag, otherFlag);
       validate = sbx200hu.a(validateFlag);
      }
      sbx200h3.a(ownKnownCerts, ((SBArcZip.TElZipReader) archive).SigningCertificates, true);
      if (validate) try {
       valid = ((SBArcZip.TElZipReader) archive).ValidateSignature(entry, i);
       if (valid) signatureValidationResult = 0;
       else signatureValidationResult = 2;
       if (signature.SigningCertificate != null) {
        signingCertificate = new sbx200v();
        // The certificate is cloned into a new sbx200v, which signingCertificate then holds.
        signature.SigningCertificate.Clone(signingCertificate.bj(), false);
       }
      }
      catch (System.Exception) {
       // Any exception from validation or cloning is recorded as 4, and the loop continues with
       // the next signature.
       signatureValidationResult = 4;
      }
      i++;
     }
    }
    if (owner != null) {
     int lastEntry = entries.get_Count() - 1;
     i = 0;
     while (i <= lastEntry) {
      if (SBStrUtils.__Global.StringEquals(entries.a(i).aa(), entry.Path, true)) {
       owner.FireAfterExtractFile(entry.Path, entries.a(i).an(), outputMode);
       break;
      }
      i++;
     }
    }
   }
   
   /// <summary>
   /// Forwards the Zip reader's per-file and overall counts to the owner and passes the owner's
   /// cancel answer back to the reader.
   /// </summary>
   protected void OnZipProgress(object sender, long processed, long total, long overallProcessed, long overallTotal, ref bool cancel) {
    if (owner != null) {
     bool[] cancelFlag = sbx200hu.a(cancel);
     owner.FireProgress(processed, total, overallProcessed, overallTotal, cancelFlag);
     cancel = sbx200hu.a(cancelFlag);
    }
   }
   
   /// <summary>
   /// The event handler is expected to set the password property. The current password is then
   /// passed back to the reader, and the handler's Cancel is passed back as is.
   /// </summary>
   protected void OnZipPasswordNeeded(object sender, object entry, ref string entryPassword, ref bool cancel) {
    if (owner != null) {
     string path;
     if (entry is SBArcZip.TElZipArchiveDirectoryEntry) path = ((SBArcZip.TElZipArchiveDirectoryEntry) entry).Path;
     else path = "";
     bool[] cancelFlag = sbx200hu.a(cancel);
     owner.FireDecryptionPasswordNeeded(path, cancelFlag);
     entryPassword = password;
     cancel = sbx200hu.a(cancelFlag);
    }
   }
   
   /// <summary>
   /// The matching certificate is passed back to the reader through the certificate parameter.
   /// </summary>
   protected void OnZipPrivateKeyNeeded(object sender, object entry, ref SBX509.TElX509Certificate certificate) {
    // Acts only when the sender is a strong-encryption decrypting unit. Recipients are visited in
    // order. For each one, ownDecryptionCerts is searched by ZIP certificate identifier, the owner
    // is told whether a match exists, and the first matching certificate is returned at once.
    // Recipients after the first match are not reported, and if none match, certificate is left as
    // the reader passed it.
    if (owner != null && sender is SBArcZip.TElZipStrongEncryptionDecryptingUnit) {
     SBArcZip.TElZipStrongEncryptionDecryptingUnit unit = ((SBArcZip.TElZipStrongEncryptionDecryptingUnit) (sender));
     int lastRecipient = unit.RecipientCount - 1;
     int i = 0;
     while (i <= lastRecipient) {
      bool found = false;
      int j = 0;
      int lastCert = ownDecryptionCerts.get_Count() - 1;
      j = 0;
      while (j <= lastCert) {
       if (SBUtils.__Global.CompareMem(ownDecryptionCerts.a(j).bj().GetZIPCertIdentifier(), unit[i])) {
        found = true;
        break;
       }
       j++;
      }
      owner.FireRecipientFound(unit[i], found);
      // A second pass finds the same certificate the first pass flagged, so the owner hears about
      // the recipient before the reader receives the key.
      int lastCertAgain = ownDecryptionCerts.get_Count() - 1;
      j = 0;
      while (j <= lastCertAgain) {
       if (SBUtils.__Global.CompareMem(ownDecryptionCerts.a(j).bj().GetZIPCertIdentifier(), unit[i])) {
        certificate = ownDecryptionCerts.a(j).bj();
        return ;
       }
       j++;
      }
      i++;
     }
    }
   }
   
   /// <summary>
   /// Tar counterpart of OnZipExtractionStart, with the same lookup, default target rules,
   /// IsPathInside check and owner step.
   /// </summary>
   protected void OnTarExtractionStart(object sender, SBArcTar.TElTarArchiveDirectoryEntry entry, ref bool proceed) {
    proceed = true;
    if (entry.IsDirectory) return;
    int i = 0;
    sbx200gj item = null;
    int last = entries.get_Count() - 1;
    i = 0;
    while (i <= last) {
     if (SBStrUtils.__Global.StringEquals(entries.a(i).aa(), entry.Path, true)) {
      item = entries.a(i);
      break;
     }
     i++;
    }
    if (item == null) {
     proceed = false;
     return ;
    }
    string path;
    if (SBStrUtils.__Global.StringIsEmpty(item.aq())) {
     if (preservePaths) path = SBStrUtils.__Global.PathConcatenate(extractDir, entry.Path);
     else if (SBStrUtils.__Global.StringIsEmpty(extractRoot)) path = SBStrUtils.__Global.PathConcatenate(extractDir, SBStrUtils.__Global.ZipPathLastComponent(entry.Path));
     else path = SBStrUtils.__Global.PathConcatenate(extractDir, SBStrUtils.__Global.StringRemove(entry.Path, 0, (SBStrUtils.__Global.ZipPathCutLastComponent(extractRoot) != null ? SBStrUtils.__Global.ZipPathCutLastComponent(extractRoot).Length : 0)));
     if (!IsPathInside(extractDir, path)) {
      proceed = false;
      return ;
     }
    }
    else path = item.aq();
    if (owner != null) {
     bool[] skip;
     if (item.at() == 4) skip = sbx200hu.a(false);
     else skip = sbx200hu.a(true);
     int[] mode = sbx200hu.b(item.@as());
     string[] target = sbx200hu.o(path);
     owner.FireBeforeExtractFile(item.aa(), item.an(), mode, target, skip);
     outputMode = sbx200hu.a(mode);
     path = sbx200hu.a(target);
     proceed = !sbx200hu.a(skip);
    }
    if (proceed) {
     if (outputMode == 0) {
      // In file mode, an existing file blocks extraction only when overwriteExisting is false;
      // unlike in the Zip handler, it is not deleted beforehand.
      if (System.IO.File.Exists(path) && !overwriteExisting) {
       proceed = false;
       return ;
      }
      SBDiskFSAdapter.TElDiskFileSystemAdapter fileSystem = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
      try {
       if (!fileSystem.DirectoryExists(SBStrUtils.__Global.PathCutLastComponent(path))) fileSystem.DirectoryMake(SBStrUtils.__Global.PathCutLastComponent(path));
      }
      finally {
       object obj = fileSystem;
       sbx200hu.a(ref obj);
       fileSystem = (SBDiskFSAdapter.TElDiskFileSystemAdapter) obj;
      }
     }
     entry.ExtractionPath = "";
     entry.ExtractionStream = null;
     if (outputMode == 1) {
      if (outputStream == null) sbx200hu.b(1048578, "Neither output filename nor output stream have been provided");
      entry.ExtractionStream = outputStream;
     }
     else if (outputMode == 2) {
      extractBuffer = new System.IO.MemoryStream();
      entry.ExtractionStream = extractBuffer;
     }
     else entry.ExtractionPath = path;
    }
   }
   
   /// <summary>
   /// Tar counterpart of OnZipExtractionFinished without signature checks: it collects buffered
   /// bytes and fires the after-extract callback for a listed path.
   /// </summary>
   protected void OnTarExtractionFinished(object sender, SBArcTar.TElTarArchiveDirectoryEntry entry) {
    if (entry.IsDirectory) return;
    if (extractBuffer != null) {
     outputBytes = SBStreams.__Global.StreamReadAll(extractBuffer);
     extractBuffer.Dispose();
     extractBuffer = null;
    }
    if (owner != null) {
     int last = entries.get_Count() - 1;
     int i = 0;
     while (i <= last) {
      if (SBStrUtils.__Global.StringEquals(entries.a(i).aa(), entry.Path, true)) {
       owner.FireAfterExtractFile(entry.Path, entries.a(i).an(), outputMode);
       break;
      }
      i++;
     }
    }
   }
   
   protected void OnTarProgress(object sender, long processed, long total, long overallProcessed, long overallTotal, ref bool cancel) {
    if (owner != null) {
     bool[] cancelFlag = sbx200hu.a(cancel);
     owner.FireProgress(processed, total, overallProcessed, overallTotal, cancelFlag);
     cancel = sbx200hu.a(cancelFlag);
    }
   }
   
   /// <summary>
   /// GZip reports a single counter, so the same processed and total values are sent as both the
   /// file progress and the overall progress.
   /// </summary>
   protected void OnGZipProgress(object sender, long processed, long total, ref bool cancel) {
    if (owner != null) {
     bool[] cancelFlag = sbx200hu.a(cancel);
     owner.FireProgress(processed, total, processed, total, cancelFlag);
     cancel = sbx200hu.a(cancelFlag);
    }
   }
   
   /// <summary>
   /// Same as OnGZipProgress, for the BZip2 reader.
   /// </summary>
   protected void OnBZip2Progress(object sender, long processed, long total, ref bool cancel) {
    if (owner != null) {
     bool[] cancelFlag = sbx200hu.a(cancel);
     owner.FireProgress(processed, total, processed, total, cancelFlag);
     cancel = sbx200hu.a(cancelFlag);
    }
   }
   // Type methods
   
   public int b() {
// Type number of the current or last opened archive; Close leaves it unchanged, and it is 1 before
// any open.
int result = archiveType;
return result;
   }
   
   /// <summary>
   /// True only when a reader exists and its Opened is true; Opened is read from each concrete
   /// reader class in turn.
   /// </summary>
   public bool c() {
bool result = false;
if (archive != null) {
 if (archive is SBArcZip.TElZipReader) result = ((SBArcZip.TElZipReader) archive).Opened;
 else if (archive is SBArcTar.TElTarReader) result = ((SBArcTar.TElTarReader) archive).Opened;
 else if (archive is SBArcBZip2.TElBZip2Reader) result = ((SBArcBZip2.TElBZip2Reader) archive).Opened;
 else if (archive is SBArcGZip.TElGZipReader) result = ((SBArcGZip.TElGZipReader) archive).Opened;
}
return result;
   }

   
   public sbx200u d() {
sbx200u result = entries;
return result;
   }

   
   public System.IO.Stream e() {
System.IO.Stream result = outputStream;
return result;
   }

   
   public void a(System.IO.Stream value) {
outputStream = value;
   }

   
   /// <summary>
   /// Returns the array itself, whereas the setter below stores a clone of the value it is given.
   /// </summary>
   public byte[] g() {
byte[] result = outputBytes;
return result;
   }

   
   public void a(byte[] value) {
outputBytes = SBUtils.__Global.CloneArray(value);
   }

   
   public string i() {
string result = password;
return result;
   }

   
   public void a(string value) {
password = value;
   }

   
   public sbx200t m() {
sbx200t result = decryptionCerts;
return result;
   }

   
   /// <summary>
   /// Passing the current list or the owned list does nothing. Any other list is handed to
   /// ownDecryptionCerts.a, and decryptionCerts then points at the owned list. Null clears the
   /// owned list and sets decryptionCerts to null.
   /// </summary>
   public void a(sbx200t value) {
if (value != decryptionCerts && value != ownDecryptionCerts) {
 if (value != null) {
  ownDecryptionCerts.a(value);
  decryptionCerts = ownDecryptionCerts;
 }
 else {
  ownDecryptionCerts.Clear();
  decryptionCerts = null;
 }
}
   }

   
   public sbx200t n() {
sbx200t result = knownCerts;
return result;
   }

   
   /// <summary>
   /// Same scheme as the decryption setter, for known certificates, except that only the current
   /// knownCerts value is compared.
   /// </summary>
   public void b(sbx200t value) {
if (value != knownCerts) {
 if (value != null) {
  ownKnownCerts.a(value);
  knownCerts = ownKnownCerts;
 }
 else {
  ownKnownCerts.Clear();
  knownCerts = null;
 }
}
   }

   
   public sbx200v o() {
sbx200v result = signingCertificate;
return result;
   }

   
   public string p() {
string result = hashAlgorithm;
return result;
   }

   
   /// <summary>
   /// 0, 1, 2 or 4 as set in OnZipExtractionFinished; it stays 1 until a signature is processed.
   /// </summary>
   public int q() {
int result = signatureValidationResult;
return result;
   }

   
   public string r() {
string result = tempPath;
return result;
   }

   
   public void b(string value) {
tempPath = value;
   }

   public bool s() {
bool result = overwriteExisting;
return result;
   }

   
   public void a(bool value) {
overwriteExisting = value;
   }
   
   /// <summary>
   /// Reads a setting by name. TempPath and OverwriteExisting are answered here through bl and ai,
   /// and every other name goes to the base class.
   /// </summary>
   protected override string a7(string A_0) {
   sbx200p self = this;
   string result;
 if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) result = self.bl(self.GetTempPathValue());
 else if (SBStrUtils.__Global.StringEquals(A_0, "OverwriteExisting", true)) result = self.ai(self.GetOverwriteExistingValue());
 else result = base.a7(A_0);
return result;
   }
   
   /// <summary>
   /// Writes a setting by name. For OverwriteExisting the text is passed to b together with the
   /// current value, and other names go to the base class.
   /// </summary>
   protected override void a8(string A_0, string A_1) {
   sbx200p self = this;
 if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) self.SetTempPathValue(self.bm(A_1));
 else if (SBStrUtils.__Global.StringEquals(A_0, "OverwriteExisting", true)) self.SetOverwriteExistingValue(self.b(A_1, self.GetOverwriteExistingValue()));
 else base.a8(A_0, A_1);
   }
   /// <summary>
   /// These named accessors are used by a7 and a8 and forward to r, b(string), s and a(bool).
   /// </summary>
   [System.Runtime.CompilerServices.SpecialName]
   protected string GetTempPathValue() {
   sbx200p self = this;
string result = self.r();
return result;
   }
   [System.Runtime.CompilerServices.SpecialName]
   protected void SetTempPathValue(string value) {
   sbx200p self = this;
self.b(value);
   }
   [System.Runtime.CompilerServices.SpecialName]
   protected bool GetOverwriteExistingValue() {
   sbx200p self = this;
bool result = self.s();
return result;
   }
   [System.Runtime.CompilerServices.SpecialName]
   protected void SetOverwriteExistingValue(bool value) {
   sbx200p self = this;
self.a(value);
   }

   /// <summary>
   /// Sets defaults: no reader, file output mode, an empty password and empty outputBytes, and both
   /// certificate references pointing at owned lists, so the getters return a list until a setter
   /// receives null.
   /// </summary>
   public sbx200p(object A_0, object A_1) : base(A_0, A_1) {
    if (A_0 is sbx200n) owner = (sbx200n) (A_0);
    archive = null;
    archiveType = 1;
    inputStream = null;
    extractBuffer = null;
    outputMode = 0;
    entries = new sbx200u();
    // nl is set on the entries list once here, while InitializeReader and Close set nm around each
    // Clear.
    entries.nl = true;
    outputStream = null;
    outputBytes = SBUtils.__Global.EmptyArray();
    password = "";
    ownDecryptionCerts = new sbx200t();
    decryptionCerts = ownDecryptionCerts;
    ownKnownCerts = new sbx200t();
    knownCerts = ownKnownCerts;
    signingCertificate = null;
    hashAlgorithm = "";
    signatureValidationResult = 1;
    tempPath = "";
    overwriteExisting = false;
   }
   
   /// <summary>
   /// Closes the reader if one is open, then passes each owned object (entries, both certificate
   /// lists and the signing certificate) through sbx200hu.a before the base class runs.
   /// </summary>
   public override void a9() {
   sbx200p self = this;
    if (archive != null) self.v();
    object obj = entries;
    sbx200hu.a(ref obj);
    entries = (sbx200u) obj;
    obj = ownDecryptionCerts;
    sbx200hu.a(ref obj);
    ownDecryptionCerts = (sbx200t) obj;
    obj = ownKnownCerts;
    sbx200hu.a(ref obj);
    ownKnownCerts = (sbx200t) obj;
    obj = signingCertificate;
    sbx200hu.a(ref obj);
    signingCertificate = (sbx200v) obj;
    base.a9();
   }
   /// <summary>
   /// Opens an archive file of the given type. It checks that no reader is set and that the file
   /// exists, builds the reader, and opens the file. It then fills entries by walking the directory
   /// (Zip, Tar) or by adding the single entry (GZip, BZip2). An exception during opening or
   /// listing is passed to sbx200h1.a with 'Failed to open the archive'.
   /// </summary>
   [sbx200hr("Open")]
   public void a(int type, string fileName) {
   sbx200p self = this;
   if (archive != null) sbx200hu.b(1048579, "The archive is already open");
    if (!System.IO.File.Exists(fileName)) sbx200hu.b(40894465, "The archive file does not exist");
    self.InitializeReader(type);
    try {
     archive.Open(fileName, true);
     switch (archiveType) {
      case 1 : {
       self.AddZipEntries(((SBArcZip.TElZipReader) archive).Directory);
       break;
      }
      case 4 :
      case 5 :
      case 6 : {
       self.AddTarEntries(((SBArcTar.TElTarReader) archive).Directory);
       break;
      }
      case 2 : {
       self.AddGZipEntry(((SBArcGZip.TElGZipReader) archive));
       break;
      }
      case 3 : {
       self.AddBZip2Entry(((SBArcBZip2.TElBZip2Reader) archive), fileName);
       break;
      }
     }
    }
    catch (System.Exception ex) {
     sbx200h1.a(ex, "Failed to open the archive");
    }
   }
   /// <summary>
   /// Same as the file version, but reads from a caller stream; BZip2 gets an empty file name for
   /// its entry.
   /// </summary>
   [sbx200hr("OpenStream")]
   public void a(int type, System.IO.Stream stream) {
   sbx200p self = this;
   if (archive != null) sbx200hu.b(1048579, "The archive is already open");
    self.InitializeReader(type);
    try {
     archive.Open(stream);
     switch (archiveType) {
      case 1 : {
       self.AddZipEntries(((SBArcZip.TElZipReader) archive).Directory);
       break;
      }
      case 4 :
      case 5 :
      case 6 : {
       self.AddTarEntries(((SBArcTar.TElTarReader) archive).Directory);
       break;
      }
      case 2 : {
       self.AddGZipEntry(((SBArcGZip.TElGZipReader) archive));
       break;
      }
      case 3 : {
       self.AddBZip2Entry(((SBArcBZip2.TElBZip2Reader) archive), "");
       break;
      }
     }
    }
    catch (System.Exception ex) {
     sbx200h1.a(ex, "Failed to open the archive");
    }
   }
   /// <summary>
   /// The bytes are wrapped in a stream by sbx200h1.b and kept in inputStream, which Close
   /// disposes; otherwise this is the same as OpenStream.
   /// </summary>
   [sbx200hr("OpenBytes")]
   public void a(int type, byte[] data) {
   sbx200p self = this;
   if (archive != null) sbx200hu.b(1048579, "The archive is already open");
    self.InitializeReader(type);
    inputStream = sbx200h1.b(data);
    try {
     archive.Open(inputStream);
     switch (archiveType) {
      case 1 : {
       self.AddZipEntries(((SBArcZip.TElZipReader) archive).Directory);
       break;
      }
      case 4 :
      case 5 :
      case 6 : {
       self.AddTarEntries(((SBArcTar.TElTarReader) archive).Directory);
       break;
      }
      case 2 : {
       self.AddGZipEntry(((SBArcGZip.TElGZipReader) archive));
       break;
      }
      case 3 : {
       self.AddBZip2Entry(((SBArcBZip2.TElBZip2Reader) archive), "");
       break;
      }
     }
    }
    catch (System.Exception ex) {
     sbx200h1.a(ex, "Failed to open the archive");
    }
   }
   /// <summary>
   /// Extracts one entry by path. extractDir, extractRoot and preservePaths are set first because
   /// the reader's start handlers read them while Extract runs. For Zip and Tar, a directory path
   /// becomes extractRoot, so the start handlers strip a prefix taken from it when keepPaths is
   /// false. The entry's own target is cleared so the handlers choose it. GZip and BZip2 have one
   /// entry, so path serves only as the file name joined to outputDir as the default target.
   /// </summary>
   [sbx200hr("Extract")]
   public void a(string path, string outputDir, bool keepPaths) {
   sbx200p self = this;
   if (archive == null) sbx200hu.b(1048579, "The archive is not opened");
    extractDir = outputDir;
    extractRoot = "";
    preservePaths = keepPaths;
    switch (archiveType) {
     case 1 : {
      SBArcZip.TElZipArchiveDirectoryEntry zipEntry = ((SBArcZip.TElZipReader) archive).Directory.EntryWithPath(path);
      if (zipEntry == null) sbx200hu.b(1048579, "Invalid path");
      if (zipEntry.IsDirectory) extractRoot = zipEntry.Path;
      zipEntry.ExtractionPath = "";
      zipEntry.ExtractionStream = null;
      ((SBArcZip.TElZipReader) archive).Extract(zipEntry, "");
      break;
     }
     case 4 :
     case 5 :
     case 6 : {
      SBArcTar.TElTarArchiveDirectoryEntry tarEntry = ((SBArcTar.TElTarReader) archive).Directory.EntryWithPath(path);
      if (tarEntry == null) sbx200hu.b(1048579, "Invalid path");
      if (tarEntry.IsDirectory) extractRoot = tarEntry.Path;
      tarEntry.ExtractionPath = "";
      tarEntry.ExtractionStream = null;
      ((SBArcTar.TElTarReader) archive).Extract(tarEntry, "");
      break;
     }
     case 2 : {
      self.ExtractGZipEntry(entries.a(0), SBStrUtils.__Global.PathConcatenate(outputDir, path));
      break;
     }
     case 3 : {
      self.ExtractBZip2Entry(entries.a(0), SBStrUtils.__Global.PathConcatenate(outputDir, path));
      break;
     }
    }
   }
   /// <summary>
   /// Extracts everything into outputDir with full paths kept. Zip and Tar extract from the root
   /// directory. GZip and BZip2 use the entry's aa() joined to outputDir as the default target. For
   /// GZip, that target is checked with IsPathInside when aq() is empty, and 'Invalid path' goes to
   /// sbx200hu.b if the check fails.
   /// </summary>
   [sbx200hr("ExtractAll")]
   public void d(string outputDir) {
   sbx200p self = this;
   if (archive == null) sbx200hu.b(1048579, "The archive is not opened");
    extractDir = outputDir;
    extractRoot = "";
    preservePaths = true;
    switch (archiveType) {
     case 1 : {
      ((SBArcZip.TElZipReader) archive).Directory.ExtractionPath = "";
      ((SBArcZip.TElZipReader) archive).Directory.ExtractionStream = null;
      ((SBArcZip.TElZipReader) archive).Extract(((SBArcZip.TElZipReader) archive).Directory, "");
      break;
     }
     case 4 :
     case 5 :
     case 6 : {
      ((SBArcTar.TElTarReader) archive).Directory.ExtractionPath = "";
      ((SBArcTar.TElTarReader) archive).Directory.ExtractionStream = null;
      ((SBArcTar.TElTarReader) archive).Extract(((SBArcTar.TElTarReader) archive).Directory, "");
      break;
     }
     case 2 : {
      string gzipTarget = SBStrUtils.__Global.PathConcatenate(outputDir, entries.a(0).aa());
      if (SBStrUtils.__Global.StringIsEmpty(entries.a(0).aq()) && !IsPathInside(outputDir, gzipTarget)) sbx200hu.b(1048579, "Invalid path");
      self.ExtractGZipEntry(entries.a(0), gzipTarget);
      break;
     }
     case 3 : {
      self.ExtractBZip2Entry(entries.a(0), SBStrUtils.__Global.PathConcatenate(outputDir, entries.a(0).aa()));
      break;
     }
    }
   }
   /// <summary>
   /// Clears entries, disposes inputStream and any leftover extractBuffer, closes the reader and
   /// sets archive to null so that another open can proceed. archive must be set when this runs; a9
   /// checks that before calling it.
   /// </summary>
   [sbx200hr("Close")]
   public void v() {
    entries.nm = true;
    try {
     entries.Clear();
    }
    finally {
     entries.nm = false;
    }
    if (inputStream != null) {
     inputStream.Dispose();
     inputStream = null;
    }
    if (extractBuffer != null) {
     extractBuffer.Dispose();
     extractBuffer = null;
    }
    archive.Close();
    object obj = archive;
    sbx200hu.a(ref obj);
    archive = (SBArcBase.TElBaseArchive) obj;
    archive = null;
   }

}
}
