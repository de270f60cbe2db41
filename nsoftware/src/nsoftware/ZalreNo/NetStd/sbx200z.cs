/*
 * Builds ASiC containers that carry a CAdES signature, a XAdES signature or a bare timestamp over
 * files and in-memory data, and later timestamps, upgrades or completes signatures already inside
 * a container. Configuration reaches the class through small getter/setter pairs that either keep
 * a field or forward to the shared settings object, which the signing callbacks and
 * certificate-validator hooks read back. Each operation that touches a container creates it
 * through NewContainer, loads input through OpenContainer or starts an empty one, changes it,
 * writes it with SaveContainer and closes it. While signing, the container calls
 * HandlePrepareXAdESSignature or HandleExternalCAdESSign, and requests that leave the process go
 * to the owner sbx200y. bv relies on those callbacks filling asyncState during SignInternal, and
 * u(string) expects the container that step wrote as its input.
 */
using belbedor.sbx3;
using System;
using System.IO;

namespace nsoftware.ZalreNo.NetStd {
/// <summary>
/// This class implements the ASiC signing engine.
/// </summary>
[sbx200hn("ASiCSigner", 8193, "")]
public class sbx200z : sbx200hz {


  /// <summary>
  /// Set only when the creating sender is an sbx200y; if it stays null, the store and TLS handlers
  /// do nothing and ExternalSign returns the sbx200hu.g() result instead of asking anyone for a
  /// signature.
  /// </summary>
  protected sbx200y owner;

  /// <summary>
  /// Every field gets a value here, so each accessor can be read before any setter has run.
  /// </summary>
  public sbx200z(Object sender, Object param) : base(sender, param) {
    // Any other sender type leaves owner null, so the object can still sign locally but cannot
    // raise events or obtain external signatures.
    if (sender is sbx200y) {
      owner = (sbx200y) sender;
    }
    
    fileSystem = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
    sourceFiles = new SBStringList.TElStringList();
    inputFile = "";
    inputStream = null;
    outputFile = "";
    outputStream = null;
    tempPath = "";
    auxiliaryValue = "";
    extendedForm = false;
    // Defaults are signature type 1, the CAdES branch in SignInternal, and level 1, which
    // HandleExternalCAdESSign maps to CreateBES; with SHA256 as the digest name a plain call to bt
    // needs only a certificate and inputs.
    signatureType = 1;
    level = 1;
    signingCertificate = null;
    // chainStore is the one chain store this class owns; chain starts as an alias of it and
    // becomes null only when a null chain is set, which lets w() report no chain while chainStore
    // stays allocated for later reuse.
    chainStore = new sbx200t();
    chain = chainStore;
    hashAlgorithm = "SHA256";
    contentOid = "";
    settings = new sbx200h4();
    // These registrations route the store and TLS-validation callbacks raised through settings to
    // the handlers below, which relay them to owner.
    settings.a(new sbx200h9(this.HandleStoreCertificate));
    settings.a(new sbx200ia(this.HandleStoreCRL));
    settings.a(new sbx200ib(this.HandleStoreOCSPResponse));
    settings.a(new sbx200ic(this.HandleTLSCertValidate));
    externalCrypto = new sbx200aa();
    // Reused by OpenContainer whenever input comes from a byte array, so the same stream object is
    // emptied and refilled on each call.
    inputBuffer = new System.IO.MemoryStream();
    signatureIndex = 0;
    asyncState = null;
    asyncMode = false;
    externalMode = false;

    sbx200id.a().h();
  }



  /// <summary>
  /// Passes each object this instance allocated or cloned through sbx200hu.a before base.a9 runs.
  /// chain is left out because it only aliases chainStore, and the streams set through a(Stream)
  /// and b(Stream) come from the caller and are not part of this sequence.
  /// </summary>
  public override void a9() {
    object obj;

    obj = fileSystem;
    sbx200hu.a(ref obj);
    fileSystem = (SBDiskFSAdapter.TElDiskFileSystemAdapter) obj;
    obj = sourceFiles;
    sbx200hu.a(ref obj);
    sourceFiles = (SBStringList.TElStringList) obj;
    obj = signingCertificate;
    sbx200hu.a(ref obj);
    signingCertificate = (sbx200v) obj;
    obj = chainStore;
    sbx200hu.a(ref obj);
    chainStore = (sbx200t) obj;
    obj = externalCrypto;
    sbx200hu.a(ref obj);
    externalCrypto = (sbx200aa) obj;
    obj = settings;
    sbx200hu.a(ref obj);
    settings = (sbx200h4) obj;
    obj = inputBuffer;
    sbx200hu.a(ref obj);
    inputBuffer = (System.IO.MemoryStream) obj;
    
    base.a9();
  }



  protected SBDiskFSAdapter.TElDiskFileSystemAdapter fileSystem;
  protected SBStringList.TElStringList sourceFiles;
  protected string inputFile;
  protected string outputFile;
  protected System.IO.Stream inputStream;
  protected System.IO.Stream outputStream;
  /// <summary>
  /// Set through b(byte[]); a non-empty array here is opened in place of inputStream when no
  /// inputFile is set.
  /// </summary>
  protected byte[] inputBytes;
  /// <summary>
  /// Filled by SaveContainer only when neither outputFile nor outputStream is set, and read through
  /// n().
  /// </summary>
  protected byte[] outputBytes;
  /// <summary>
  /// In-memory document for new signatures; it is added only when dataName is non-empty too, and
  /// dataName becomes its file name inside the container.
  /// </summary>
  protected byte[] dataBytes;
  protected string dataName;
  protected string auxiliaryValue;
  protected string tempPath;

  protected System.IO.MemoryStream inputBuffer;
  protected bool extendedForm;
  /// <summary>
  /// 1 selects a CAdES signature, 2 a XAdES signature and 3 a timestamp in SignInternal; the public
  /// setter b(int) accepts only 1 and 2.
  /// </summary>
  protected int signatureType;
  /// <summary>
  /// Kept within 1..22 by the setter a(int); for CAdES it picks the creation call in
  /// HandleExternalCAdESSign, and for XAdES it is converted through sbx200h7.a before it reaches
  /// settings.
  /// </summary>
  protected int level;
  protected sbx200v signingCertificate;
  protected sbx200t chainStore;
  /// <summary>
  /// Either the same object as chainStore or null; see the setter a(sbx200t).
  /// </summary>
  protected sbx200t chain;
  protected string hashAlgorithm;
  protected string contentOid;
  protected sbx200h4 settings;
  /// <summary>
  /// Zero-based position counted across all signature entries in container order, used by the
  /// timestamp method h and the upgrade method i to pick their target.
  /// </summary>
  protected int signatureIndex;
  protected sbx200aa externalCrypto;
  /// <summary>
  /// Written by HandleExternalXAdESSign or HandleExternalCAdESSign during an asynchronous
  /// SignInternal call, then serialized and released by bv.
  /// </summary>
  protected SBDC.TElDCAsyncState asyncState;
  /// <summary>
  /// Both flags are set at the start of each SignInternal call and read later by the callbacks the
  /// container raises during that call, so they reflect the most recent signing request.
  /// </summary>
  protected bool asyncMode;
  protected bool externalMode;



  /// <summary>
  /// Creates a container with the XAdES-preparation and CAdES-signing callbacks wired to this
  /// instance, then calls settings.i() and settings.bv(), the same pair SetupProcessor and
  /// HandlePrepareXAdESSignature call. SignInternal, h, u and i, the methods that use this
  /// container, each call settings.bw() in their finally blocks.
  /// </summary>
  protected SBASiCContainer.TElASiCContainer NewContainer() {
    SBASiCContainer.TElASiCContainer container;
    
    container = new SBASiCContainer.TElASiCContainer(null);
    // Both handlers are attached to every container; the asynchronous XAdES hook is added only by
    // SignInternal in asynchronous mode, while HandleExternalCAdESSign chooses between synchronous
    // and asynchronous work itself through asyncMode.
    container.OnPrepareXAdESSignature += new SBASiCContainer.TSBASiCXAdESPrepareSignatureEvent(this.HandlePrepareXAdESSignature);
    container.OnExternalCAdESSign += new SBASiCContainer.TSBASiCCAdESExternalSignEvent(this.HandleExternalCAdESSign);
    
    settings.i();
    settings.bv();
    
    return container;
  }
  


  /// <summary>
  /// Copies revocation, chain-validation, offline and grace-period options from settings onto a
  /// CAdES processor and hooks the validator callbacks, so certificate checks during creation or
  /// upgrade use the same configuration as the rest of the class. With remoteSigning true the
  /// processor hands each digest to HandleCAdESRemoteSign, which obtains the signature from owner
  /// through ExternalSign.
  /// </summary>
  protected void SetupProcessor(SBCAdES.TElCAdESSignatureProcessor processor, bool remoteSigning) {
    sbx200z self;
    
    self = this;

    // b0() yields the revocation-check option set through d(int); any non-zero option turns
    // checking on, and 0 turns it off.
    processor.PerformRevocationCheck = (self.b0() != 0);
    processor.ForceCompleteChainValidation = settings.x();
    processor.IgnoreChainValidationErrors = settings.ce();
    processor.OfflineMode = settings.cd();
    processor.GracePeriod = settings.cb();
    settings.i();
    settings.bv();
    // Read after the i()/bv() pair, in the same order NewContainer uses.
    processor.TrustedCertificates = settings.b0();
    // These let HandleCertValidatorPrepared configure every validator the processor creates and
    // HandleCertValidatorFinished collect its log and result.
    processor.OnCertValidatorPrepared += new SBCAdES.TSBCAdESCertValidatorPreparedEvent(self.HandleCertValidatorPrepared);
    processor.OnCertValidatorFinished += new SBCAdES.TSBCAdESCertValidatorFinishedEvent(self.HandleCertValidatorFinished);
    if (remoteSigning) {
      processor.OnRemoteSign += new SBCAdES.TSBCAdESRemoteSignEvent(self.HandleCAdESRemoteSign);
      processor.RemoteSigningMode = true;
    }
  }



  /// <summary>
  /// Turns the configured source list into concrete file paths for SignInternal. Entries containing
  /// '*' or '?' are split at their last path separator into a directory and a pattern and expanded
  /// through fileSystem; other entries must name an existing file. An empty string is appended when
  /// dataBytes and dataName are both set. With allowEmpty false the method refuses an empty result,
  /// both before and after expansion.
  /// </summary>
  protected SBStringList.TElStringList CollectSourceFiles(bool allowEmpty) {
    SBCustomFSAdapter.TElVFSEntryInformationList entries = default(SBCustomFSAdapter.TElVFSEntryInformationList);
    SBStringList.TElStringList files;
    int last;
    string mask;
    int i, separatorPos, res, j;
    string directory, pattern;
    object obj;
    
    files = new SBStringList.TElStringList();
    // This first check counts dataBytes even without dataName, yet no data entry is appended below
    // unless dataName is set as well, so the final check still catches that case when no file was
    // found.
    if (!allowEmpty && sourceFiles.Count == 0 && (dataBytes == null || dataBytes.Length == 0)) {
      sbx200hu.b(1048578, "No source data files");
    }
    
    last = sourceFiles.Count - 1;
    
    for (i = 0; i <= last; i++) {
      mask = sourceFiles[i];
      if (SBStrUtils.__Global.StringIndexOf(mask, '*') >= 0 || SBStrUtils.__Global.StringIndexOf(mask, '?') >= 0) {
        separatorPos = SBStrUtils.__Global.StringLastIndexOf(mask, fileSystem.PathSeparator);
        if (separatorPos >= 0) {
          directory = SBStrUtils.__Global.StringSubstring(mask, 0, separatorPos + 1);
          pattern = SBStrUtils.__Global.StringSubstring(mask, separatorPos + 1);
        } else {
          directory = "";
          pattern = mask;
        }
        try {
          // A non-zero result ends the expansion; as before every error in this method, the partly
          // built list goes through sbx200hu.a first, and the finally below handles entries on
          // both paths.
          res = fileSystem.EnumDirectoryEntries(directory, pattern, false, out entries);
          if (res != 0) {
            obj = files;
            sbx200hu.a(ref obj);
            files = (SBStringList.TElStringList) obj;
            sbx200hu.b(res, "Failed to enumerate directory");
          }
          for (j = 0; j <= entries.Count - 1; j++) {
            if ((int) entries[j].FileType == 1) {
              files.Add(entries[j].FullName);
            }
          }
        } finally {
          obj = entries;
          sbx200hu.a(ref obj);
          entries = (SBCustomFSAdapter.TElVFSEntryInformationList) obj;
        }
      } else {
        // Plain paths are checked with System.IO.File.Exists rather than through fileSystem, so a
        // relative path resolves against the process's current directory; a single missing file
        // stops the whole collection.
        if (System.IO.File.Exists(mask)) {
          files.Add(mask);
        } else {
          obj = files;
          sbx200hu.a(ref obj);
          files = (SBStringList.TElStringList) obj;
          sbx200hu.b(16777221, "The input file does not exist");
        }
      }
    }
    
    if (dataBytes != null && dataBytes.Length > 0 && dataName != null && dataName.Length > 0) {
      // The empty entry tells SignInternal to add dataBytes under dataName at this position, after
      // every file from sourceFiles.
      files.Add("");
    }
    
    // With allowEmpty true an empty list is returned as is, which lets a signature be added to an
    // existing container without new documents.
    if (!allowEmpty && files.Count == 0) {
      obj = files;
      sbx200hu.a(ref obj);
      files = (SBStringList.TElStringList) obj;
      sbx200hu.b(1048578, "No source data files");
    }
    
    return files;
  }
  
  
  
  /// <summary>
  /// Loads the container from one input source, chosen in this order: inputFile if set, otherwise
  /// inputBytes if non-empty, otherwise inputStream. The input and output options are checked
  /// first, so a conflicting or unusable combination is refused before anything is read. Any
  /// exception raised while opening goes to sbx200h1.a with a load-failure message.
  /// </summary>
  protected void OpenContainer(SBASiCContainer.TElASiCContainer container) {
    // At least one of file name, stream or byte array must be supplied.
    if (sbx200hu.u(inputFile) && inputStream == null && (inputBytes == null || inputBytes.Length == 0)) {
      sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
    }
    
    // Only file plus stream is refused; when inputBytes and inputStream are both set, the bytes
    // are used below without any error.
    if (!SBStrUtils.__Global.StringIsEmpty(inputFile) && inputStream != null) {
      sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
    }

    if (!SBStrUtils.__Global.StringIsEmpty(inputFile) && !System.IO.File.Exists(inputFile)) {
      sbx200hu.b(16777221, "The input file does not exist");
    }
    
    if (!SBStrUtils.__Global.StringIsEmpty(outputFile) && outputStream != null) {
      sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
    }
    
    // An existing output file is refused; the caller has to remove it or choose another name.
    if (!SBStrUtils.__Global.StringIsEmpty(outputFile) && System.IO.File.Exists(outputFile)) {
      sbx200hu.b(16777222, "The output file with this name already exists");
    }
    
    outputBytes = sbx200hu.a(outputBytes, 0);
    try {
      if (SBStrUtils.__Global.StringIsEmpty(inputFile)) {
        if (inputBytes != null && inputBytes.Length > 0) {
          // SetLength(0) drops what an earlier call left in the shared buffer, and resetting
          // Position to 0 after writing lets the container read from the start; without either
          // step it would see stale data or nothing.
          inputBuffer.SetLength(0);
          inputBuffer.Write(inputBytes, 0, (inputBytes == null) ? 0 : inputBytes.Length);
          inputBuffer.Position = 0;
          container.Open(inputBuffer);
        } else {
          container.Open(inputStream);
        }
      } else {
        // The flag passed along is false only when the container is written back to the same path
        // it was read from.
        container.Open(inputFile, !SBStrUtils.__Global.StringEquals(inputFile, outputFile));
      }
    } catch (System.Exception ex) {
      sbx200h1.a(ex, "Failed to load the ASiC container");
    }
  }

  /// <summary>
  /// Writes the container to the first configured target: outputFile, else outputStream, else an
  /// in-memory buffer whose content becomes outputBytes. When outputFile equals inputFile the
  /// parameterless Compress is used instead of writing to a named path. Exceptions are passed to
  /// sbx200h1.a with a compression-failure message.
  /// </summary>
  protected void SaveContainer(SBASiCContainer.TElASiCContainer container) {
    try {
      if (SBStrUtils.__Global.StringIsEmpty(outputFile)) {
        if (outputStream == null) {
          // The temporary MemoryStream is disposed by the using block once its content has been
          // taken into outputBytes.
          using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
            container.Compress(buffer);
            outputBytes = sbx200h1.b(buffer);
          }
        } else {
          container.Compress(outputStream);
        }
      } else {
        if (SBStrUtils.__Global.StringEquals(inputFile, outputFile)) {
          container.Compress();
        } else {
          container.Compress(outputFile);
        }
      }
    } catch (System.Exception ex) {
      sbx200h1.a(ex, "Failed to compress the ASiC container");
    }
  }



  /// <summary>
  /// Creates a signature of signatureType over the collected documents, either in a new container
  /// or added to the one given as input, and saves the result. external selects remote signing
  /// through owner, and async makes the callbacks start an asynchronous sign and leave asyncState
  /// for bv. Validation comes first, then file collection, container creation or loading, adding
  /// documents, adding the signature and, for the extended form, a manifest of every document. The
  /// container, the temporary certificate storage and the file list go to sbx200hu.a in the finally
  /// blocks whether signing succeeds or not.
  /// </summary>
  protected void SignInternal(bool external, bool async) {
    sbx200z self;
    SBStringList.TElStringList files;
    int last;
    SBASiCContainer.TElASiCContainer container;
    SBASiCContainer.TElASiCManifest manifest;
    SBASiCContainer.TElASiCCAdESSignature cadesSignature;
    SBASiCContainer.TElASiCXAdESSignature xadesSignature;
    int entryIndex, i;
    SBASiCContainer.TElASiCXAdESSignatureEntry xadesEntry;
    SBCustomCertStorage.TElMemoryCertStorage storage;
    SBCustomCertStorage.TElMemoryCertStorage entryStorage;
    SBASiCContainer.TElASiCTimestamp timestamp;
    SBArcZip.TElZipArchiveDirectoryEntry dirEntry;
    object obj;

    self = this;

    // Stored in fields because the container's callbacks run later inside this call and read the
    // mode from there.
    externalMode = external;
    asyncMode = async;
    if (signatureType == 0) {
      sbx200hu.b(1048578, "The signature type is not set");
    }
    if (level == 0) {
      sbx200hu.b(1048578, "The level is not set");
    }
    // Example: CAdES (1) with level 22, or XAdES (2) with levels 9 to 12, is refused before any
    // file is touched; every other pairing within 1..22 passes this check.
    if ((signatureType == 1 && level == 22) ||
        (signatureType == 2 &&
         (level == 9 || level == 10 || level == 11 || level == 12))) {
      sbx200hu.b(1048578, "The selected level cannot be used with the signature type");
    }
    // Type 3 only adds a timestamp, so there is no signing key to use remotely or asynchronously.
    if ((external || async) && (signatureType == 3)) {
      sbx200hu.b(1048578, "The operation is not supported for this signature type");
    }
    
    // These checks repeat those in OpenContainer so that a bad combination is reported before
    // files are collected, even when a new container is created and OpenContainer is never called.
    if (!SBStrUtils.__Global.StringIsEmpty(inputFile) && inputStream != null) {
      sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
    }

    if (!SBStrUtils.__Global.StringIsEmpty(inputFile) && !System.IO.File.Exists(inputFile)) {
      sbx200hu.b(16777221, "The input file does not exist");
    }

    if (!SBStrUtils.__Global.StringIsEmpty(outputFile) && outputStream != null) {
      sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
    }
    
    if (!SBStrUtils.__Global.StringIsEmpty(outputFile) && System.IO.File.Exists(outputFile)) {
      sbx200hu.b(16777222, "The output file with this name already exists");
    }
    
    // A local certificate with a private key is needed only for plain signing; in external and
    // asynchronous mode the signature value is obtained elsewhere, from owner or through the
    // asynchronous exchange.
    if (!externalMode && !async && (signingCertificate == null || signingCertificate.bj() == null)) {
      sbx200hu.b(1048578, "Certificate is required");
    }
    // Reached only with a certificate present, because the check above already refused a missing
    // one under the same mode flags.
    if (!externalMode && !async && !(signingCertificate.bj().PrivateKeyExists)) {
      sbx200hu.b(1048581, "The certificate does not have an associated private key");
    }
    
    // allowEmpty is true whenever an input container is given, since adding a signature to
    // existing content needs no new documents; a new container without documents is refused.
    files = self.CollectSourceFiles(!SBStrUtils.__Global.StringIsEmpty(inputFile) || (inputStream != null) || ((inputBytes != null) && (inputBytes.Length > 0)));
    try {
      container = self.NewContainer();
      
      // Lets the XAdES signer start an asynchronous sign instead of signing locally.
      if (async) {
        container.OnExternalXAdESSign += new SBASiCContainer.TSBASiCXAdESExternalSignEvent(self.HandleExternalXAdESSign);
      }
      
      // Receives the chain certificates that accompany the signing certificate in the new
      // signature entry.
      storage = new SBCustomCertStorage.TElMemoryCertStorage(null);
      try {
        try {
          // No input of any kind means a fresh container; its form comes from extendedForm, and
          // the simple form allows one document only, so two source files with extendedForm false
          // are refused.
          if (SBStrUtils.__Global.StringIsEmpty(inputFile) && inputStream == null && (inputBytes == null || inputBytes.Length == 0)) {
            container.CreateContainer();
            if (extendedForm) {
              container.SignatureForm = SBASiCContainer.TSBASiCSignatureForm.asfExtended;
            } else {
              container.SignatureForm = SBASiCContainer.TSBASiCSignatureForm.asfSimple;
              if (files.Count > 1) {
                sbx200hu.b(1048578, "ASiC-S can only be used with a single input document");
              }
            }
          } else {
            self.OpenContainer(container);
            // An opened container whose form value is 1 takes no new documents at all; any
            // non-empty file list is refused, while signing its existing content is still allowed.
            if ((int) container.SignatureForm == 1 && files.Count > 0) {
              sbx200hu.b(1048578, "ASiC-S can only be used with a single input document");
            }
          }

          last = files.Count - 1;

          for (i = 0; i <= last; i++) {
            // A real path adds that file; the empty entry from CollectSourceFiles adds dataBytes
            // under dataName, and the repeated check keeps an empty array or name out of the
            // container.
            if (!SBStrUtils.__Global.StringIsEmpty(files[i])) {
              container.Add(files[i]);
            } else {
              if (dataBytes != null && dataBytes.Length > 0 && dataName != null && dataName.Length > 0) {
                container.Add(dataBytes, 0, (dataBytes == null) ? 0 : dataBytes.Length, dataName);
              }
            }
          }
          // The chain is copied into the temporary storage here so both the CAdES and the XAdES
          // branch can pass it with the signing certificate.
          sbx200h3.a(chainStore, storage, true);
          if (signatureType == 1) {
            cadesSignature = container.AddCAdESSignature();
            // The returned index points at the new entry, whose CMS message then gets the digest
            // algorithm converted from the hashAlgorithm name by sbx200h2.d.
            entryIndex = cadesSignature.AddSignatureEntry(signingCertificate.bj(), storage);
            cadesSignature.CMSMessage[entryIndex].DigestAlgorithm = sbx200h2.d(hashAlgorithm);
            if (extendedForm) {
              // The manifest lists every directory entry except "mimetype" and "META-INF" and is
              // bound to the new signature. Example: a container holding mimetype, META-INF, a.txt
              // and b.pdf gets a manifest referencing a.txt and b.pdf only.
              manifest = container.AddManifest(SBASiCContainer.TSBASiCSignatureType.astCAdES);
              for (i = 0; i <= container.Directory.EntriesCount - 1; i++) {
                dirEntry = container.Directory[i];
                if (!SBStrUtils.__Global.StringEquals(dirEntry.FileName, "mimetype") && !SBStrUtils.__Global.StringEquals(dirEntry.FileName, "META-INF")) {
                  manifest.AddReference(dirEntry);
                }
              }
              manifest.Signature = cadesSignature;
            }
          } else if (signatureType == 2) {
            // For XAdES the container receives certificate and chain at once;
            // HandlePrepareXAdESSignature configures the signer later.
            xadesSignature = container.AddXAdESSignature(signingCertificate.bj(), storage);
            if (extendedForm) {
              // The entry just created is the last one, so its index is SignatureEntryCount minus
              // one.
              xadesEntry = xadesSignature[xadesSignature.SignatureEntryCount - 1];
              // A separate storage holding the signing certificate followed by the chain feeds
              // sbx200h6.a together with the converted hash algorithm to choose the entry's
              // signature method; it goes through sbx200hu.a right after that use.
              entryStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
              try {
                entryStorage.Add((SBX509.TElX509Certificate) signingCertificate.bj(), true);
                sbx200h3.a(chainStore, entryStorage, false);
                xadesEntry.SignatureMethod = sbx200h6.a(entryStorage, sbx200h2.d(hashAlgorithm), false, false);
              } finally {
                obj = entryStorage;
                sbx200hu.a(ref obj);
                entryStorage = (SBCustomCertStorage.TElMemoryCertStorage) obj;
              }
              manifest = container.AddManifest(SBASiCContainer.TSBASiCSignatureType.astXAdES);
              for (i = 0; i <= container.Directory.EntriesCount - 1; i++) {
                dirEntry = container.Directory[i];
                if (!SBStrUtils.__Global.StringEquals(dirEntry.FileName, "mimetype") && !SBStrUtils.__Global.StringEquals(dirEntry.FileName, "META-INF")) {
                  manifest.AddReference(dirEntry);
                  // Each document is referenced by both the manifest and the XAdES entry.
                  xadesEntry.AddReference(dirEntry);
                }
              }
              manifest.Signature = xadesSignature;
            }
          } else if (signatureType == 3 && !SBStrUtils.__Global.StringIsEmpty(settings.v())) {
            settings.n();
            // The TSP client comes from settings.o() after settings.n(), the same pair used
            // wherever this class needs a timestamp client.
            timestamp = container.AddTimestamp(settings.o());
            if (extendedForm) {
              manifest = container.AddManifest();
              for (i = 0; i <= container.Directory.EntriesCount - 1; i++) {
                dirEntry = container.Directory[i];
                if (!SBStrUtils.__Global.StringEquals(dirEntry.FileName, "mimetype") && !SBStrUtils.__Global.StringEquals(dirEntry.FileName, "META-INF")) {
                  manifest.AddReference(dirEntry);
                }
              }
              manifest.Signature = timestamp;
            }
          }
          self.a(0, "ASiCSigner.BeforeSign.ASiCContainer", container);
          // Saving happens inside the inner try, so a failure here goes through the same catch
          // blocks as the signing steps.
          self.SaveContainer(container);
          container.Close();
        } catch (sbx200m) {
          throw;
        } catch (System.Exception ex) {
          sbx200h1.a(ex);
        }
      } finally {
        // Runs whether signing succeeded or not: storage and container go through sbx200hu.a with
        // settings.bw() in between, and the outer finally does the same for the file list.
        obj = storage;
        sbx200hu.a(ref obj);
        storage = (SBCustomCertStorage.TElMemoryCertStorage) obj;
        settings.bw();
        obj = container;
        sbx200hu.a(ref obj);
        container = (SBASiCContainer.TElASiCContainer) obj;
      }
    } finally {
      obj = files;
      sbx200hu.a(ref obj);
      files = (SBStringList.TElStringList) obj;
    }
  }

  /// <summary>
  /// The three store handlers and the TLS handler only relay to owner; with no owner the result and
  /// accept arrays stay as the caller passed them.
  /// </summary>
  protected void HandleStoreCertificate(byte[] data, string[] result) {
    if (owner != null) {
      owner.FireStoreCertificate(data, result);
    }
  }

  /// <summary>
  /// Same relay as HandleStoreCertificate, through FireStoreCRL.
  /// </summary>
  protected void HandleStoreCRL(byte[] data, string[] result) {
    if (owner != null) {
      owner.FireStoreCRL(data, result);
    }
  }

  /// <summary>
  /// Same relay, through FireStoreOCSPResponse.
  /// </summary>
  protected void HandleStoreOCSPResponse(byte[] data, string[] result) {
    if (owner != null) {
      owner.FireStoreOCSPResponse(data, result);
    }
  }



  /// <summary>
  /// owner answers through the accept array, which the caller reads back after this returns.
  /// </summary>
  protected void HandleTLSCertValidate(string serverHost, string serverIP, bool[] accept) {
    if (owner != null) {
      owner.FireTLSCertValidate(serverHost, serverIP, accept);
    }
  }


  /// <summary>
  /// Produces a signature value for a digest by asking owner. The digest is passed through
  /// sbx200hu.a and handed with three empty strings to FireExternalSign, and the result array, as
  /// filled by the handler, is converted back through sbx200hu.a and sbx200hu.e. If that conversion
  /// throws or there is no owner, the value from sbx200hu.g() is returned instead.
  /// </summary>
  protected byte[] ExternalSign(byte[] hash) {
    string[] result;
    byte[] signature;

    if (owner != null) {
      result = sbx200hu.o("");
      owner.FireExternalSign("", "", "", sbx200hu.a(hash, 0, (hash == null) ? 0 : hash.Length), result);
      try {
        signature = sbx200hu.e(sbx200hu.a(result));
      } catch (System.Exception) {
        signature = sbx200hu.g();
      }
    } else {
      signature = sbx200hu.g();
    }
    return signature;
  }

  /// <summary>
  /// Runs when the container is about to build a XAdES signature. In external mode it routes the
  /// signer's digest to HandleXMLRemoteSign; it then sets the level (converted by sbx200h7.a), the
  /// certificate and the chain on settings between settings.i() and settings.bv(), and only
  /// afterwards passes xadesSigner and hashAlgorithm to settings.a.
  /// </summary>
  protected void HandlePrepareXAdESSignature(Object sender, SBXMLSig.TElXMLSigner signer, SBXMLAdESIntf.TElXAdESSigner xadesSigner) {
    sbx200z self;
    
    self = this;
    
    if (externalMode) {
      signer.OnRemoteSign += new SBXMLSig.TSBXMLRemoteSignEvent(self.HandleXMLRemoteSign);
    }
    
    self.a(0, "CASiCSigner.BeforeSign.XMLSigner", signer);
    
    settings.i();
    settings.d(sbx200h7.a(level));
    settings.c(3);
    settings.a(signingCertificate, chainStore);
    settings.bv();
    
    settings.a(xadesSigner, hashAlgorithm);
    self.a(0, "CASiCSigner.BeforeSign.XAdESSigner", xadesSigner);
  }
  
  /// <summary>
  /// Starts an asynchronous XAdES signature instead of a local one. The sign method comes from
  /// externalCrypto.r(): 1 selects PKCS#7, 0 selects PKCS#1, and any other value is refused. Key
  /// id, secret, hash and public-key algorithms come from externalCrypto, and the state returned by
  /// InitiateAsyncSign goes into asyncState for bv to serialize. parameters and handler go through
  /// sbx200hu.a once the call returns or fails.
  /// </summary>
  protected void HandleExternalXAdESSign(Object sender, SBXMLSig.TElXMLSigner signer, SBXMLAdESIntf.TElXAdESSigner xadesSigner, SBXMLCore.TElXMLDOMElement element) {
    SBDCSec.TElDCParameters parameters;
    SBDC.TSBDCAsyncSignMethod signMethod;
    SBDCSec.TElDCClientPSKRequestSignatureHandler handler;
    SBXMLCore.TElXMLDOMNode node = null;
    object obj;
    
    handler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
    parameters = new SBDCSec.TElDCParameters();
    
    try {
      if (externalCrypto.r() == 1) {
        signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
      } else if (externalCrypto.r() == 0) {
        signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
      } else {
        sbx200hu.b(1048578, "Unsupported async sign method");
        // C# requires signMethod to be definitely assigned before it is read, and the compiler
        // treats the call above as one that may return, so this branch needs an assignment too.
        signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
      }

      // The extra "neocps" parameter is sent only when externalCrypto.px holds text; the text is
      // passed on as UTF-8.
      if (externalCrypto.px != null && externalCrypto.px.Length > 0) {
        parameters.Parameters.Add(SBStrUtils.__Global.StrToUTF8("neocps"), SBStrUtils.__Global.StrToUTF8(externalCrypto.px), (byte) 0);
      }

      handler.KeyID = externalCrypto.p();
      handler.KeySecret = externalCrypto.q();

      
      parameters.AsyncSignMethod = signMethod;
      parameters.RequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoChain;
      parameters.SecurityParameters.SignatureHandler = handler;
      parameters.SecurityParameters.UseAuthenticatedRequests = true;
      parameters.SecurityParameters.HashAlgorithm = externalCrypto.pt;
      parameters.PublicKeyAlgorithm = externalCrypto.pu;

      // node starts null and is passed by reference; the string from externalCrypto.s() is sent
      // along as UTF-8.
      asyncState = signer.InitiateAsyncSign(parameters, ref node, SBStrUtils.__Global.StrToUTF8(externalCrypto.s()));
    } finally {
      obj = parameters;
      sbx200hu.a(ref obj);
      parameters = (SBDCSec.TElDCParameters) obj;
      obj = handler;
      sbx200hu.a(ref obj);
      handler = (SBDCSec.TElDCClientPSKRequestSignatureHandler) obj;
    }
  }
  
  
  
  /// <summary>
  /// Runs when the container needs a CAdES signature. It wraps the CMS signature in a processor
  /// configured by SetupProcessor, sets the signing time, prepares an optional TSP client and the
  /// content and policy OIDs, and picks the creation call from the level. In asynchronous mode only
  /// levels 1, 2, 9, 13 and 14 are accepted and the call leaves its state in asyncState; otherwise
  /// levels 1 to 21 each map to one synchronous creation call. The processor, parameters and
  /// handler go through sbx200hu.a in the finally block, even when parameters and handler were
  /// never created.
  /// </summary>
  protected void HandleExternalCAdESSign(Object sender, SBCMS.TElCMSSignature signature, SBX509.TElX509Certificate certificate, SBCustomCertStorage.TElCustomCertStorage chainStorage) {
    sbx200z self;
    SBCAdES.TElCAdESSignatureProcessor processor;
    byte[] contentOidBytes, policyOidBytes;
    SBHTTPTSPClient.TElHTTPTSPClient tspClient;
    SBDCSec.TElDCParameters parameters;
    SBDC.TSBDCAsyncSignMethod signMethod;
    SBDCSec.TElDCClientPSKRequestSignatureHandler handler = null;
    object obj;
    
    self = this;

    parameters = null;
    processor = new SBCAdES.TElCAdESSignatureProcessor(signature);
    try {
      self.SetupProcessor(processor, externalMode);
      // The text set through g(string) and read by ab() becomes the CMS signing time after
      // conversion by sbx200hu.s.
      signature.SigningTime = sbx200hu.s(settings.r());

      // A TSP client exists only when a timestamp server is set; otherwise null is passed to the
      // levels that take one.
      if (!sbx200hu.u(settings.v())) {
        settings.n();
        tspClient = settings.o();
      } else {
        tspClient = null;
      }


      self.a(0, "CASiCSigner.BeforeSign.SignatureProcessor", processor);
      self.a(0, "CASiCSigner.BeforeSign.CMSSignature", signature);
      // An empty contentOid or policy OID string becomes an empty array rather than an OID, so the
      // EPES calls receive empty values when no policy is configured.
      if (SBStrUtils.__Global.StringIsEmpty(contentOid)) {
        contentOidBytes = SBUtils.__Global.EmptyArray();
      } else {
        contentOidBytes = SBStrUtils.__Global.StrToOID(contentOid);
      }

      if (SBStrUtils.__Global.StringIsEmpty(settings.ap())) {
        policyOidBytes = SBUtils.__Global.EmptyArray();
      } else {
        policyOidBytes = SBStrUtils.__Global.StrToOID(settings.ap());
      }

      // The sign-method choice and DC parameter setup match those in HandleExternalXAdESSign field
      // for field.
      if (asyncMode) {
        if (externalCrypto.r() == 1) {
          signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
        } else if (externalCrypto.r() == 0) {
          signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
        } else {
          sbx200hu.b(1048578, "Unsupported async sign method");
          signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
        }
        handler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
        parameters = new SBDCSec.TElDCParameters();
        if (externalCrypto.px != null && externalCrypto.px.Length > 0) {
          parameters.Parameters.Add(SBStrUtils.__Global.StrToUTF8("neocps"), SBStrUtils.__Global.StrToUTF8(externalCrypto.px), (byte) 0);
        }

        handler.KeyID = externalCrypto.p();
        handler.KeySecret = externalCrypto.q();

        parameters.AsyncSignMethod = signMethod;
        parameters.RequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoChain;
        parameters.SecurityParameters.SignatureHandler = handler;
        parameters.SecurityParameters.UseAuthenticatedRequests = true;
        parameters.SecurityParameters.HashAlgorithm = externalCrypto.pt;
        parameters.PublicKeyAlgorithm = externalCrypto.pu;

        // bw() returns r(), which is the level when it lies in 1..22 and 0 otherwise; any level
        // outside the five cases, for example 3, is refused here with its own error code.
        switch (self.bw()) {
          case 1:
            asyncState = processor.CreateBESAsync(certificate, chainStorage, contentOidBytes, parameters, SBStrUtils.__Global.StrToUTF8(externalCrypto.s()));
            break;
          case 2:
            asyncState = processor.CreateEPESAsync(certificate, chainStorage, policyOidBytes, sbx200h2.d(settings.@as()), settings.aq(), settings.at(), settings.ay(), settings.av(), settings.au(), contentOidBytes, parameters, SBStrUtils.__Global.StrToUTF8(externalCrypto.s()));
            break;
          case 9:
            asyncState = processor.CreateBaselineBAsync(certificate, chainStorage, contentOidBytes, parameters, SBStrUtils.__Global.StrToUTF8(externalCrypto.s()));
            break;
          case 13:
            asyncState = processor.CreateExtendedBESAsync(certificate, chainStorage, contentOidBytes, parameters, SBStrUtils.__Global.StrToUTF8(externalCrypto.s()));
            break;
          case 14:
            asyncState = processor.CreateExtendedEPESAsync(certificate, chainStorage, policyOidBytes, sbx200h2.d(settings.@as()), settings.aq(), settings.at(), settings.ay(), settings.av(), settings.au(), contentOidBytes, parameters, SBStrUtils.__Global.StrToUTF8(externalCrypto.s()));
            break;
          default:
            sbx200hu.b(28311567, "Unsupported signature level");
            break;
        }
      } else {
        // Example: level 3 calls CreateT with the TSP client, while 12 and 21 take the certificate
        // and TSP clients and pass neither chainStorage nor the content OID. For CAdES, level 22
        // never gets here because SignInternal refuses that pairing.
        switch (level) {
          case 1:
            processor.CreateBES(certificate, chainStorage, contentOidBytes);
            break;
          case 2:
            processor.CreateEPES(certificate, chainStorage, contentOidBytes, policyOidBytes, sbx200h2.d(settings.@as()), settings.aq(), settings.at(), settings.ay(), settings.av(), settings.au());
            break;
          case 3:
            processor.CreateT(certificate, chainStorage, contentOidBytes, tspClient);
            break;
          case 4:
            processor.CreateC(certificate, chainStorage, contentOidBytes, tspClient, true);
            break;
          case 5:
            processor.CreateXType1(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 6:
            processor.CreateXType2(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 7:
            processor.CreateXLType1(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 8:
            processor.CreateXLType2(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 9:
            processor.CreateBaselineB(certificate, chainStorage, contentOidBytes);
            break;
          case 10:
            processor.CreateBaselineT(certificate, chainStorage, contentOidBytes, tspClient);
            break;
          case 11:
            processor.CreateBaselineLT(certificate, chainStorage, contentOidBytes, tspClient);
            break;
          case 12:
            processor.CreateBaselineLTA(certificate, tspClient, tspClient);
            break;
          case 13:
            processor.CreateExtendedBES(certificate, chainStorage, contentOidBytes);
            break;
          case 14:
            processor.CreateExtendedEPES(certificate, chainStorage, contentOidBytes, policyOidBytes, sbx200h2.d(settings.@as()), settings.aq(), settings.at(), settings.ay(), settings.av(), settings.au());
            break;
          case 15:
            processor.CreateExtendedT(certificate, chainStorage, contentOidBytes, tspClient);
            break;
          case 16:
            processor.CreateExtendedC(certificate, chainStorage, contentOidBytes, tspClient, true);
            break;
          case 17:
            processor.CreateExtendedXType1(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 18:
            processor.CreateExtendedXType2(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 19:
            processor.CreateExtendedXLType1(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 20:
            processor.CreateExtendedXLType2(certificate, chainStorage, contentOidBytes, tspClient, tspClient);
            break;
          case 21:
            processor.CreateExtendedA(certificate, chainStorage, tspClient, tspClient);
            break;
          default:
            sbx200hu.b(16777217, "Unsupported level");
            break;
        }
      }
    } finally {
      // parameters and handler are still null in synchronous mode and go through sbx200hu.a all
      // the same.
      obj = processor;
      sbx200hu.a(ref obj);
      processor = (SBCAdES.TElCAdESSignatureProcessor) obj;
      obj = parameters;
      sbx200hu.a(ref obj);
      parameters = (SBDCSec.TElDCParameters) obj;
      obj = handler;
      sbx200hu.a(ref obj);
      handler = (SBDCSec.TElDCClientPSKRequestSignatureHandler) obj;
    }
  }

  /// <summary>
  /// Configures each certificate validator a processor prepares with this object's revocation
  /// option, offline flag, chain-error flag, grace period and settings values, starting with the
  /// trusted certificates also given to the processor, then hands the validator to settings.b5().a.
  /// </summary>
  protected void HandleCertValidatorPrepared(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate) {
    sbx200z self;
    
    self = this;
    
    sbx200h2.a(validator, self.b0(), self.by(), self.bz(), self.GetGracePeriod(), settings.b0(), settings.b2(), settings.b3(), settings.b4(), settings.b1());
    settings.b5().a(validator);
  }

  /// <summary>
  /// The value read through settings.u(), which a8() also returns, is extended with this
  /// validator's log text and passed to settings.d; the validity and reason are converted by
  /// sbx200h2 helpers before the validator is handed to settings.b5().b.
  /// </summary>
  protected void HandleCertValidatorFinished(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, SBX509.TSBCertificateValidity validity, int reason) {
    settings.d(settings.u() + validator.InternalLogger.Log.Text);
    settings.f(sbx200h2.a(validity));
    settings.g(sbx200h2.q(reason));
    settings.b5().b(validator);
  }

  /// <summary>
  /// Both remote-sign handlers return whatever ExternalSign produces for the digest, so XML and
  /// CAdES remote signing take the same path to owner.
  /// </summary>
  protected void HandleXMLRemoteSign(Object sender, byte[] hash, ref byte[] signedHash) {
    sbx200z self;
    
    self = this;
    
    signedHash = self.ExternalSign(hash);        
  }

  protected void HandleCAdESRemoteSign(Object sender, byte[] hash, ref byte[] signedHash) {
    sbx200z self;
    
    self = this;
    
    signedHash = self.ExternalSign(hash);        
  }
  
  
  public string c() {
    int last;
    int i;
    string list;

    if (sourceFiles.Count > 0) {
      list = sourceFiles[0];
      last = sourceFiles.Count - 1;
      
      for (i = 1; i <= last; i++) {
        list = list + ";" + sourceFiles[i];
      }
    } else {
      list = "";
    }
    return list;
  }

  /// <summary>
  /// Replaces the whole list; commas are first turned into semicolons so both act as separators.
  /// Example: "a.txt,b.txt;c.txt" becomes "a.txt;b.txt;c.txt" and then three entries.
  /// </summary>
  public void a(string value) {
    int i;
    string normalized;
    string[] parts;

    sourceFiles.Clear();
    normalized = SBStrUtils.__Global.StringReplace(value, ",", ";");
    parts = SBStrUtils.__Global.StringSplit(normalized, ';', true);
    
    // A null result from StringSplit leaves the list empty.
    if (parts != null) {
      for (i = 0; i <= parts.Length - 1; i++) {
        sourceFiles.Add(parts[i]);
      }
    }
  }

  public string d() {
    string result = inputFile;
    return result;
  }

  public void b(string value) {
    inputFile = value;
  }
    
        
  public System.IO.Stream e() {
    System.IO.Stream result = inputStream;
    return result;
  }
  
  public void a(System.IO.Stream value) {
    inputStream = value;
  }
  
  
  
  public byte[] g() {
    byte[] result = inputBytes;
    return result;
  }
  
  public void b(byte[] value) {
    inputBytes = sbx200hu.a(value);
  }
  
  
  
  public string i() {
    string result = outputFile;
    return result;
  }

  public void c(string value) {
    outputFile = value;
  }
    
        
  public System.IO.Stream m() {
    System.IO.Stream result = outputStream;
    return result;
  }
  
  public void b(System.IO.Stream value) {
    outputStream = value;
  }
  
  
  
  /// <summary>
  /// Holds a result only after an operation whose output went to memory; see SaveContainer.
  /// </summary>
  public byte[] n() {
    byte[] result = outputBytes;
    return result;
  }
  
  
        
  public byte[] o() {
    byte[] result = dataBytes;
    return result;
  }
  
  /// <summary>
  /// Used together with dataName from d(string); without a name the bytes are not added to a
  /// container.
  /// </summary>
  public void c(byte[] value) {
    dataBytes = sbx200hu.a(value);
  }
  
  
        
  public string p() {
    string result = dataName;
    return result;
  }
  
  public void d(string value) {
    dataName = value;
  }
  


        
  public string q() {
    string result = auxiliaryValue;
    return result;
  }

  public void e(string value) {
    auxiliaryValue = value;
  }
  
  
    
  /// <summary>
  /// Example: a stored level of 22 is returned as is, while anything outside 1..22 reads as 0, the
  /// value SignInternal refuses.
  /// </summary>
  public int r() {
    if (level >= 1 && level <= 22) {
      return level;
    }
    return 0;
  }

  /// <summary>
  /// Values outside 1..22 leave the current level unchanged.
  /// </summary>
  public void a([sbx200ht("ASiCLevel")] int value) {
    if (value >= 1 && value <= 22) {
      level = value;
    } else {
      sbx200hu.b(16777217, "Unsupported level");
    }
  }

  
  
    
  public bool s() {
    bool result = extendedForm;
    return result;
  }
  
  public void b(bool value) {
    extendedForm = value;
  }
  
  
    
  /// <summary>
  /// Only types 1 and 2 are reported; any other stored value, including 3, reads as 0.
  /// </summary>
  public int t() {
    switch (signatureType) {
      case 1:
        return 1;
      case 2:
        return 2;
    }
    return 0;
  }

  /// <summary>
  /// Type 3 cannot be chosen here; any value other than 1 or 2 leaves the current type unchanged.
  /// </summary>
  public void b([sbx200ht("ASiCSignatureType")] int value) {
    switch (value) {
      case 1:
        signatureType = 1;
        break;
      case 2:
        signatureType = 2;
        break;
      default:
        {
          sbx200hu.b(16777219, "Unsupported signature type");
          break;
        }
    }
  }

   
  public string u() {
    string result = hashAlgorithm;
    return result;
  }

  /// <summary>
  /// Not checked here; the name is converted by sbx200h2.d when a CAdES digest is set and is passed
  /// on for XAdES signing and the signature-method choice.
  /// </summary>
  public void f(string value) {
    hashAlgorithm = value;
  }
        
  public sbx200v v() {
    sbx200v result = signingCertificate;
    return result;
  }
  
  /// <summary>
  /// The class keeps its own sbx200v: the previous one goes through sbx200hu.a, then a new sbx200v
  /// is created and its certificate filled by Clone from the given one, so the caller's object is
  /// not stored. Passing the object already held returns at once.
  /// </summary>
  public void a(sbx200v value) {
    object obj;

    if ((object)value == (object)signingCertificate) return;
    obj = signingCertificate;
    sbx200hu.a(ref obj);
    signingCertificate = (sbx200v) obj;
    if (value != null) {
      signingCertificate = new sbx200v();
      value.bj().Clone((SBX509.TElX509Certificate) signingCertificate.bj(), true);
    }
  }
  
  

        
  public sbx200t w() {
    sbx200t result = chain;
    return result;
  }
  
  /// <summary>
  /// chainStore.a receives the given store and chain points back at chainStore, so w() returns this
  /// class's store rather than the caller's. Passing null clears chainStore and makes w() return
  /// null; passing the object w() returned is ignored because it equals chain.
  /// </summary>
  public void a(sbx200t value) {
    if ((object) value != (object) chain) {
      if (value != null) {
        chainStore.a(value);
        chain = chainStore;
      } else {
        chainStore.Clear();
        chain = null;
      }
    }
  }
  
  
        
  /// <summary>
  /// Returned for in-place configuration: the asynchronous handlers read the sign method, key id,
  /// secret, algorithms and extra parameter from this object.
  /// </summary>
  public sbx200aa x() {
    sbx200aa result = externalCrypto;
    return result;
  }
  
  
    
  public int aa() {
    int result = signatureIndex;
    return result;
  }
  
  /// <summary>
  /// Not range-checked here; h and i refuse negative values and values past the last entry when
  /// they run.
  /// </summary>
  public void c(int value) {
    signatureIndex = value;
  }

        
  /// <summary>
  /// Signing-time text, converted by sbx200hu.s when a CAdES signature is created.
  /// </summary>
  public string ab() {
    string result = settings.r();
    return result;
  }

  public void g(string value) {
    settings.c(value);
  }
  
  
    
        
  /// <summary>
  /// The timestamp server address: h refuses to run without it, SignInternal adds a timestamp only
  /// when it is set, and i and HandleExternalCAdESSign create a TSP client only when it is set.
  /// </summary>
  public string ad() {
    string result = settings.v();
    return result;
  }

  public void h(string value) {
    settings.e(value);
  }
  
  
  
    
  /// <summary>
  /// The same value drives the processor's OfflineMode and, through by(), the validator setup in
  /// HandleCertValidatorPrepared.
  /// </summary>
  public bool ag() {
    bool result = settings.cd();
    return result;
  }

  public void c(bool value) {
    ((sbx200h5) settings).f(value);
  }
    

  
    
  /// <summary>
  /// Read both by SetupProcessor and, through bz(), by HandleCertValidatorPrepared.
  /// </summary>
  public bool an() {
    bool result = settings.ce();
    return result;
  }

  

  public void d(bool value) {
    ((sbx200h5) settings).g(value);
  }
  
  

  
    
  public int ao() {
    int result = settings.cc();
    return result;
  }
  
  /// <summary>
  /// The option set here is what SetupProcessor turns into PerformRevocationCheck and what each
  /// validator receives.
  /// </summary>
  public void d([sbx200ht("RevocationCheckOption")] int value) {
    settings.i(value);
  }
  
  

        
  public sbx200t ap() {
    sbx200t result = settings.b6();
    return result;
  }
  
  public void b(sbx200t value) {
    settings.f(value);
  }
  
  
        
  public sbx200t aq() {
    sbx200t result = settings.b8();
    return result;
  }
  
  public void c(sbx200t value) {
    settings.h(value);
  }
  
  
        
  public sbx200t @as() {
    sbx200t result = settings.b7();
    return result;
  }
  
  public void d(sbx200t value) {
    settings.g(value);
  }
  
  
        
  public sbx200ab at() {
    sbx200ab result = settings.b9();
    return result;
  }
  
  public void a(sbx200ab value) {
    ((sbx200h5) settings).b(value);
  }
  
  
        
  public sbx200ac au() {
    sbx200ac result = settings.ca();
    return result;
  }
  
  public void a(sbx200ac value) {
    ((sbx200h5) settings).b(value);
  }
  
  
        
  public sbx200t av() {
    sbx200t result = settings.ba();
    return result;
  }
  
  public void e(sbx200t value) {
    settings.b(value);
  }
  
  
        
  public sbx200t ay() {
    sbx200t result = settings.bb();
    return result;
  }
  
  
    
  public int a6() {
    int result = settings.s();
    return result;
  }
  
  
    
  public int a7() {
    int result = settings.t();
    return result;
  }
  
  

        
  public string a8() {
    string result = settings.u();
    return result;
  }
  
  
        
  /// <summary>
  /// The ProductionPlace named setting in a7 and a8 maps onto this pair.
  /// </summary>
  public string ba() {
    string result = settings.ao();
    return result;
  }

  public void i(string value) {
    settings.k(value);
  }
  
  
        
  /// <summary>
  /// The policy identifier is converted by StrToOID at signing time; an empty string means no
  /// policy OID.
  /// </summary>
  public string bb() {
    string result = settings.ap();
    return result;
  }

  public void j(string value) {
    settings.l(value);
  }
  
  
        
  /// <summary>
  /// The bytes from settings.aq(), which the EPES creation calls receive, are exposed as text
  /// through sbx200hu.a, and k(string) converts text back through sbx200hu.e; a null array is
  /// treated as length 0.
  /// </summary>
  public string bc() {
  	byte[] data;
  	int length;

  	data = settings.aq();
  	length = (data == null) ? 0 : data.Length;
  	string result = sbx200hu.a(data, 0, length);
    return result;
  }

  public void k(string value) {
    settings.b(sbx200hu.e(value));
  }
    
        
  /// <summary>
  /// Converted by sbx200h2.d, the same conversion applied to hashAlgorithm, before it reaches the
  /// EPES creation calls.
  /// </summary>
  public string bd() {
    string result = settings.@as();
    return result;
  }

  public void l(string value) {
    settings.m(value);
  }
    
        
  public string be() {
    string result = settings.at();
    return result;
  }

  public void m(string value) {
    settings.n(value);
  }
    
        
  /// <summary>
  /// The PolicyExplicitText named setting maps onto this pair.
  /// </summary>
  public string bf() {
    string result = settings.au();
    return result;
  }

  public void n(string value) {
    settings.o(value);
  }
    
        
  /// <summary>
  /// The PolicyUNOrganization named setting maps onto this pair.
  /// </summary>
  public string bg() {
    string result = settings.ay();
    return result;
  }

  public void o(string value) {
    settings.p(value);
  }
  
  
    
  /// <summary>
  /// Grace period given both to the processor in SetupProcessor and to each validator.
  /// </summary>
  public int bh() {
    int result = settings.cb();
    return result;
  }
  
  public void f(int value) {
    settings.h(value);
  }
    
  
    
  /// <summary>
  /// Read by SetupProcessor as ForceCompleteChainValidation and reachable by that name through a7
  /// and a8.
  /// </summary>
  public bool bi() {
    bool result = settings.x();
    return result;
  }
  
  public void e(bool value) {
    settings.c(value);
  }
    
  

        
  public sbx200ad bj() {
    sbx200ad result = settings.cf();
    return result;
  }
        
  public sbx200ae bk() {
    sbx200ae result = settings.cg();
    return result;
  }
        
  public sbx200af bl() {
    sbx200af result = settings.ch();
    return result;
  }

  
    
        
  public string bm() {
    string result = tempPath;
    return result;
  }

  public void p(string value) {
    tempPath = value;
  }
  
  

  
  /// <summary>
  /// Serves named configuration reads by mapping each name onto the accessor or settings value
  /// behind it and formatting it with the base helpers; unknown names go to base.a7. The TLS values
  /// come from settings.bc() and have no branch in a8, so they can only be read.
  /// </summary>
  protected override string a7(string name) {
    sbx200z self;
    string result;
    
    self = this;
    
    if (SBStrUtils.__Global.StringEquals(name, "ProductionPlace", true)) {
      result = self.bl(self.GetProductionPlace());
    } else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true)) {
      result = self.bl(self.GetPolicyUNOrganization());
    } else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true)) {
      result = base.a(settings.av());
    } else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true)) {
      result = self.bl(self.GetPolicyExplicitText());
    } else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
      result = self.bl(self.GetTempPath());
    } else if (SBStrUtils.__Global.StringEquals(name, "IgnoreChainValidationErrors", true)) {
      result = self.ai(self.bz());
    } else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true)) {
      result = base.f(self.GetGracePeriod());
    } else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true)) {
      result = self.ai(self.GetForceCompleteChainValidation());
    } else if (SBStrUtils.__Global.StringEquals(name, "TLSClientAuthRequested", true)) {
      result = self.ai(settings.bc().bh());
    } else if (SBStrUtils.__Global.StringEquals(name, "TLSValidationLog", true)) {
      result = self.bl(settings.bc().bk());
    } else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationResult", true)) {
      result = base.f(settings.bc().bl());
    } else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationDetails", true)) {
      result = base.f(settings.bc().bm());
    } else {
      result = base.a7(name);
    }
    return result;
  }

  /// <summary>
  /// Write side of a7; each name is parsed into the type its accessor takes. The boolean names pass
  /// their current value to b along with the text, and GracePeriod passes 0L to a, before the
  /// result is stored.
  /// </summary>
  protected override void a8(string name, string value) {
    sbx200z self;
    
    self = this;

    if (SBStrUtils.__Global.StringEquals(name, "ProductionPlace", true)) {
      self.SetProductionPlace(self.bm(value));
    } else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNOrganization", true)) {
      self.SetPolicyUNOrganization(self.bm(value));
    } else if (SBStrUtils.__Global.StringEquals(name, "PolicyUNNumbers", true)) {
      // PolicyUNNumbers is parsed by a with an empty int array and handed directly to settings.a.
      settings.a(self.a(value, new int[0]));
    } else if (SBStrUtils.__Global.StringEquals(name, "PolicyExplicitText", true)) {
      self.SetPolicyExplicitText(self.bm(value));
    } else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
      self.SetTempPath(self.bm(value));
    } else if (SBStrUtils.__Global.StringEquals(name, "IgnoreChainValidationErrors", true)) {
      self.g(self.b(value, self.bz()));
    } else if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true)) {
      self.SetGracePeriod((int) self.a(value, 0L));
    } else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true)) {
      self.SetForceCompleteChainValidation(self.b(value, self.GetForceCompleteChainValidation()));
    } else {
      base.a8(name, value);
    }
  }

  
 
  
  /// <summary>
  /// Each Get/Set pair below forwards to a short accessor, which is how a7 and a8 reach the same
  /// state: ProductionPlace uses ba/i, PolicyUNOrganization bg/o, PolicyExplicitText bf/n, grace
  /// period bh/f, chain completeness bi/e and the temp path bm/p.
  /// </summary>
  protected string GetProductionPlace() {
    sbx200z self;
    
    self = this;
    
    return self.ba();
  }

  protected void SetProductionPlace(string value) {
    sbx200z self;
    
    self = this;
    
    self.i(value);
  }
  
  
  protected string GetPolicyUNOrganization() {
    sbx200z self;
    
    self = this;
    
    return self.bg();
  }

  protected void SetPolicyUNOrganization(string value) {
    sbx200z self;
    
    self = this;
    
    self.o(value);
  }
  
  
  protected string GetPolicyExplicitText() {
    sbx200z self;
    
    self = this;
    
    return self.bf();
  }

  protected void SetPolicyExplicitText(string value) {
    sbx200z self;
    
    self = this;
    
    self.n(value);
  }
  
  

  protected int GetGracePeriod() {
    sbx200z self;
    
    self = this;
    
    return self.bh();
  }

  protected void SetGracePeriod(int value) {
    sbx200z self;
    
    self = this;
    
    self.f(value);
  }
  
  

  
  protected bool GetForceCompleteChainValidation() {
    sbx200z self;
    
    self = this;
    
    return self.bi();
  }

  protected void SetForceCompleteChainValidation(bool value) {
    sbx200z self;
    
    self = this;
    
    self.e(value);
  }
  
  

  
  protected string GetTempPath() {
    sbx200z self;
    
    self = this;
    
    return self.bm();
  }

  protected void SetTempPath(string value) {
    sbx200z self;
    
    self = this;
    
    self.p(value);
  }
  
  

  
  /// <summary>
  /// Adds a timestamp of timestampType to the signature entry selected by signatureIndex in the
  /// input container and saves the result. remaining counts down once per CAdES or XAdES signature
  /// entry and once per standalone timestamp, in container order, and the first entry met with
  /// remaining at zero is the target. CAdES targets get the timestamp through their CMS signature,
  /// XAdES targets through an sbx200ie helper. A standalone timestamp, a negative index or an index
  /// past the last entry ends in an error.
  /// </summary>
  [sbx200hr("Timestamp")]
  public void h(int timestampType) {
    sbx200z self;
    SBASiCContainer.TElASiCContainer container;
    SBASiCContainer.TElASiCSignature entry;
    SBASiCContainer.TElASiCCAdESSignature cadesSignature;
    SBASiCContainer.TElASiCXAdESSignature xadesSignature;
    sbx200ie xadesHelper = null;
    SBCMS.TElCMSSignature cmsSignature;
    SBHTTPTSPClient.TElHTTPTSPClient tspClient;
    int i, j, res, remaining;
    bool done;
    object obj;

    self = this;
    
    // A timestamp server is required before anything is opened.
    if (sbx200hu.u(self.bx())) {
      sbx200hu.b(1048578, "No timestamp server specified");
    }
    
    container = self.NewContainer();
    try {
      self.OpenContainer(container);
      if (signatureIndex < 0) {
        sbx200hu.t("Failed to load signature data");
      }
      done = false;
      
      try {
        remaining = signatureIndex;
        for (i = 0; i <= container.ASiCSignatureCount - 1; i++) {
          entry = container.get_ASiCSignatures(i);
          if (entry is SBASiCContainer.TElASiCCAdESSignature) {
            cadesSignature = entry as SBASiCContainer.TElASiCCAdESSignature;
            for (j = 0; j <= cadesSignature.SignatureEntryCount - 1; j++) {
              // Example: with a CAdES signature holding two entries followed by a XAdES signature,
              // index 2 counts 2 to 1 and 1 to 0 on the CAdES entries, then meets 0 at the XAdES
              // entry, which becomes the target; remaining-- compares the value before
              // decrementing.
              if (remaining-- <= 0) {
                cmsSignature = cadesSignature[j].Signature;

                settings.n();
                tspClient = settings.o();
                
                res = 0;
                // Types 3 to 9 map onto CMS timestamp kinds and other values are refused; the
                // XAdES branch instead passes timestampType unchanged to the helper.
                switch (timestampType)
                {
                  case 3:
                  {
                    res = cmsSignature.AddTimestamp(tspClient);
                    break;
                  }
                  case 5:
                  {
                    res = cmsSignature.AddContentTimestamp(tspClient);
                    break;
                  }
                  case 4:
                  {
                    res = cmsSignature.AddValidationTimestamp(tspClient, SBCMS.TSBCMSTimestampType.cvtESC);
                    break;
                  }
                  case 6:
                  {
                    res = cmsSignature.AddValidationTimestamp(tspClient, SBCMS.TSBCMSTimestampType.cvtCertsAndCRLs);
                    break;
                  }
                  case 7:
                  {
                    res = cmsSignature.AddValidationTimestamp(tspClient, SBCMS.TSBCMSTimestampType.cvtArchive);
                    break;
                  }
                  case 8:
                  {
                    res = cmsSignature.AddValidationTimestamp(tspClient, SBCMS.TSBCMSTimestampType.cvtArchive2);
                    break;
                  }
                  case 9:
                  {
                    res = cmsSignature.AddValidationTimestamp(tspClient, SBCMS.TSBCMSTimestampType.cvtArchive3);
                    break;
                  }
                  default:
                  {
                    sbx200hu.b(1048578, "Invalid timestamp type");
                    break;
                  }
                }
                


                // A non-zero result from the CMS call is reported with the code formatted into the
                // message.
                if (res != 0) {
                  sbx200hu.a(28311555, "Timestamping failed: 0x{0}", new Object[]{sbx200hu.a(res, 5)});
                }
                // Each branch calls UpdateSignature on the changed signature before the container
                // is saved.
                cadesSignature.UpdateSignature();
                done = true;
                break;
              }
            }
          } else if (entry is SBASiCContainer.TElASiCXAdESSignature) {
            xadesSignature = entry as SBASiCContainer.TElASiCXAdESSignature;
            for (j = 0; j <= xadesSignature.SignatureEntryCount - 1; j++) {
              if (remaining-- <= 0) {
                xadesHelper = new sbx200ie();
                try {
                  ((sbx200h5) settings).a((sbx200h5) xadesHelper);
                  xadesHelper.a((SBXMLAdESIntf.TElXAdESVerifier) (xadesSignature[j].XAdESProcessor));
                  if (!xadesHelper.au()) {
                    sbx200hu.b(1048579, "The signature is not a XAdES signature");
                  }
                  xadesHelper.a(timestampType, self.bx());
                } finally {
                  obj = xadesHelper;
                  sbx200hu.a(ref obj);
                  xadesHelper = (sbx200ie) obj;
                }
                xadesSignature.UpdateSignature();
                done = true;
                break;
              }
            }
          } else if (entry is SBASiCContainer.TElASiCTimestamp) {
            if (remaining-- <= 0) {
              sbx200hu.t("Timestamping failed");
            }
          }
          // done stops the outer loop once one target has been processed, so only one signature
          // entry changes per call.
          if (done) {
            break;
          }
        }
      } catch (sbx200m) {
        // sbx200m passes through; any other exception is reported as a timestamping failure.
        throw;
      } catch (System.Exception ex) {
        sbx200h1.a(ex, "Timestamping failed");
      }
      // Reached when the index pointed past every entry.
      if (!done) {
        sbx200hu.t("Failed to load signature data");
      }
      // The container is saved only after the target was found and changed.
      self.SaveContainer(container);
      container.Close();
    } finally {
      settings.bw();
      obj = container;
      sbx200hu.a(ref obj);
      container = (SBASiCContainer.TElASiCContainer) obj;
    }
  }

  
  /// <summary>
  /// Plain local signing with the private key of signingCertificate.
  /// </summary>
  [sbx200hr("Sign")]
  public void bt() {
    sbx200z self;
    
    self = this;
    
    self.SignInternal(false, false);
  }
  

  
  /// <summary>
  /// Signing in which each digest goes to owner through ExternalSign, so no local private key is
  /// required.
  /// </summary>
  [sbx200hr("SignExternal")]
  public void bu() {
    sbx200z self;
    
    self = this;
    
    self.SignInternal(true, false);
  }
  

  
  /// <summary>
  /// First half of asynchronous signing: SignInternal saves a container holding the prepared
  /// signature, and the request state the callbacks left in asyncState is returned as UTF-8 text in
  /// the DC XML encoding. The reply produced for that text, together with the saved container as
  /// input, goes to u(string). asyncState goes through sbx200hu.a in the finally block, whether or
  /// not the call succeeded.
  /// </summary>
  [sbx200hr("SignAsyncBegin")]
  public string bv() {
    sbx200z self;
    System.IO.MemoryStream buffer;
    string result;
    object obj;

    self = this;
    
    try {
      self.SignInternal(false, true);
      using (buffer = new System.IO.MemoryStream()) {
        asyncState.SaveToStream(buffer, SBDCXMLEnc.__Global.DCXMLEncoding());
        result = SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAll(buffer));
      }
    } finally {
      obj = asyncState;
      sbx200hu.a(ref obj);
      asyncState = (SBDC.TElDCAsyncState) obj;
    }
        
    return result;
  }
      
  

  
  /// <summary>
  /// Second half of asynchronous signing: loads the reply into a DC state, completes the last entry
  /// of the last signature in the input container and saves the result. A CAdES entry completes
  /// through its CMS signature; a XAdES signature completes through a fresh XML signer whose key
  /// data carries the signing certificate taken from the state, when the state holds one.
  /// </summary>
  [sbx200hr("SignAsyncEnd")]
  public void u(string asyncReply) {
    sbx200z self;
    SBASiCContainer.TElASiCContainer container;
    SBDC.TElDCAsyncState state = new SBDC.TElDCAsyncState();
    System.IO.MemoryStream buffer;
    byte[] replyBytes;
    SBASiCContainer.TElASiCSignature entry;
    SBASiCContainer.TElASiCCAdESSignature cadesSignature;
    SBASiCContainer.TElASiCXAdESSignature xadesSignature;
    SBCMS.TElCMSSignature cmsSignature;
    SBXMLSig.TElXMLSigner xmlSigner;
    SBXMLSec.TElXMLKeyInfoX509Data keyData;
    SBX509.TElX509Certificate signingCert;
    object obj;

    self = this;
    
  
    container = self.NewContainer();
    try {
      self.OpenContainer(container);
      // An empty container is refused before the reply is parsed.
      if (container.ASiCSignatureCount <= 0) {
        sbx200hu.t("No signature found to complete the asynchronous signing");
      }
      
      using (buffer = new System.IO.MemoryStream()) {
        try {       
          replyBytes = SBStrUtils.__Global.StrToUTF8(asyncReply);
          SBStreams.__Global.StreamWrite(buffer, replyBytes);
          SBStreams.__Global.SetStreamPosition(buffer, 0);
          // Parse errors are reported as a reply-loading failure rather than a signing failure.
          state.LoadFromStream(buffer, SBDCXMLEnc.__Global.DCXMLEncoding());
        } catch (System.Exception ex) {
          sbx200h1.a(ex, "Failed to load the asynchronous reply");
        }
      }

      try {
        entry = container.get_ASiCSignatures(container.ASiCSignatureCount - 1);
        if (entry is SBASiCContainer.TElASiCCAdESSignature) {
          cadesSignature = entry as SBASiCContainer.TElASiCCAdESSignature;
          cmsSignature = cadesSignature[cadesSignature.SignatureEntryCount - 1].Signature;
          self.a(0, "ASiCSigner.BeforeCompleteSign.CMSSignature", cmsSignature);
          cmsSignature.CompleteAsyncSign(state);
          self.a(0, "ASiCSigner.AfterCompleteSign.CMSSignature", cmsSignature);
          cadesSignature.UpdateSignature();
        } else if (entry is SBASiCContainer.TElASiCXAdESSignature) {
          xadesSignature = entry as SBASiCContainer.TElASiCXAdESSignature;
          signingCert = null;
          keyData = null;
          xmlSigner = new SBXMLSig.TElXMLSigner(null);
          try {
            signingCert = SBXMLUtils.__Global.ExtractSigningCertificateFromAsyncState(state);
            // Without a certificate in the state the signer completes with no KeyData set.
            if (signingCert != null) {
              keyData = new SBXMLSec.TElXMLKeyInfoX509Data(false);
              keyData.IncludeKeyValue = false;
              keyData.Certificate = signingCert;
              xmlSigner.KeyData = keyData;
            }
            self.a(0, "XMLSigner.BeforeCompleteAsyncSign.XMLSigner", xmlSigner);
            xmlSigner.CompleteAsyncSign(xadesSignature.XMLDocument, state);
          } finally {
            obj = xmlSigner;
            sbx200hu.a(ref obj);
            xmlSigner = (SBXMLSig.TElXMLSigner) obj;
            obj = keyData;
            sbx200hu.a(ref obj);
            keyData = (SBXMLSec.TElXMLKeyInfoX509Data) obj;
            obj = signingCert;
            sbx200hu.a(ref obj);
            signingCert = (SBX509.TElX509Certificate) obj;
          }
          xadesSignature.UpdateSignature();
        } else {
          sbx200hu.t("No signature found to complete the asynchronous signing");
        }
      } catch (sbx200m) {
        throw;
      } catch (System.Exception ex) {
        sbx200h1.a(ex, "Failed to sign data");
      }
      self.SaveContainer(container);
      container.Close();
    } finally {
      settings.bw();
      obj = state;
      sbx200hu.a(ref obj);
      state = (SBDC.TElDCAsyncState) obj;
      obj = container;
      sbx200hu.a(ref obj);
      container = (SBASiCContainer.TElASiCContainer) obj;
    }
  }
  

  
  /// <summary>
  /// Parses an asynchronous reply into a DC state and returns the additional data it carries as
  /// text, without opening any container or needing the input options.
  /// </summary>
  [sbx200hr("ExtractAsyncData")]
  public string v(string asyncReply) {
    sbx200z self;
    SBDC.TElDCAsyncState state = new SBDC.TElDCAsyncState();
    byte[] data;
    System.IO.MemoryStream buffer;
    object obj;

    self = this;
    
    try {
      using (buffer = new System.IO.MemoryStream()) {
        data = SBStrUtils.__Global.StrToUTF8(asyncReply);
        buffer.Write(data, 0, (data == null) ? 0 : data.Length);
        buffer.Position = 0;
        state.LoadFromStream(buffer, SBDCXMLEnc.__Global.DCXMLEncoding());
      }

      self.a(0, "ASiCSigner.BeforeExtractAsyncData.AsyncState", state);
      data = SBMessages.TElMessageSigner.ExtractAdditionalDataFromAsyncState(state);

      return SBStrUtils.__Global.UTF8ToStr(data);
    } finally {
      obj = state;
      sbx200hu.a(ref obj);
      state = (SBDC.TElDCAsyncState) obj;
    }
  }
  

  
  /// <summary>
  /// Upgrades the signature entry picked by signatureIndex to toLevel, using the same countdown
  /// over entries as h. CAdES entries run through a processor set up without remote signing; XAdES
  /// entries pass toLevel through sbx200h7.a to an sbx200ie helper together with the timestamp
  /// server address. A standalone timestamp as target ends in an error, as does an index that
  /// matches no entry.
  /// </summary>
  [sbx200hr("Upgrade")]
  public void i(int toLevel) {
    sbx200z self;
    SBASiCContainer.TElASiCContainer container;
    SBASiCContainer.TElASiCSignature entry;
    SBASiCContainer.TElASiCCAdESSignature cadesSignature;
    SBASiCContainer.TElASiCXAdESSignature xadesSignature;
    sbx200ie xadesHelper = null;
    SBCMS.TElCMSSignature cmsSignature;
    SBCAdES.TElCAdESSignatureProcessor processor;
    SBHTTPTSPClient.TElHTTPTSPClient tspClient;
    int i, j, remaining;
    bool done;
    object obj;

    self = this;

    container = self.NewContainer();
    try {
      self.OpenContainer(container);
      if (signatureIndex < 0) {
        sbx200hu.t("Failed to load signature data");
      }
      done = false;
      
      try {
        remaining = signatureIndex;
        for (i = 0; i <= container.ASiCSignatureCount - 1; i++) {
          entry = container.get_ASiCSignatures(i);
          if (entry is SBASiCContainer.TElASiCCAdESSignature) {
            cadesSignature = entry as SBASiCContainer.TElASiCCAdESSignature;
            for (j = 0; j <= cadesSignature.SignatureEntryCount - 1; j++) {
              if (remaining-- <= 0) {
                cmsSignature = cadesSignature[j].Signature;
                
                // Without a timestamp server tspClient stays null and is passed to the upgrade
                // call as is.
                if (!sbx200hu.u(self.bx())) {
                  settings.n();
                  tspClient = settings.o();
                } else {
                  tspClient = null;
                }

                processor = new SBCAdES.TElCAdESSignatureProcessor(cmsSignature);

                try {
                  self.SetupProcessor(processor, false);

                  // The CAdES target comes from toLevel, as on the XAdES branch below. Only the
                  // levels listed here can be reached by upgrading; every other level raises an
                  // error.
                  switch (toLevel) {
                    case 3: {
                      processor.UpgradeToT(tspClient);
                      break;
                    }

                    case 4: {
                      processor.UpgradeToC(tspClient, true);
                      break;
                    }

                    case 5: {
                      processor.UpgradeToXType1(tspClient, tspClient);
                      break;
                    }

                    case 6: {
                      processor.UpgradeToXType2(tspClient, tspClient);
                      break;
                    }

                    case 7: {
                      processor.UpgradeToXLType1(tspClient, tspClient);
                      break;
                    }

                    case 8: {
                      processor.UpgradeToXLType2(tspClient, tspClient);
                      break;
                    }

                    case 12: {
                      processor.UpgradeToBaselineLTA(tspClient, tspClient);
                      break;
                    }

                    case 21: {
                      processor.UpgradeToExtendedA(tspClient, tspClient);
                      break;
                    }

                    default: {
                      sbx200hu.b(1048577, "Unsupported signature level");
                      break;
                    }
                  }
                } finally {
                  obj = processor;
                  sbx200hu.a(ref obj);
                  processor = (SBCAdES.TElCAdESSignatureProcessor) obj;
                }
                cadesSignature.UpdateSignature();
                done = true;
                break;
              }
            }
          } else if (entry is SBASiCContainer.TElASiCXAdESSignature) {
            xadesSignature = entry as SBASiCContainer.TElASiCXAdESSignature;
            for (j = 0; j <= xadesSignature.SignatureEntryCount - 1; j++) {
              if (remaining-- <= 0) {
                xadesHelper = new sbx200ie();
                try {
                  ((sbx200h5) settings).a((sbx200h5) xadesHelper);
                  xadesHelper.a((SBXMLAdESIntf.TElXAdESVerifier) (xadesSignature[j].XAdESProcessor));
                  if (!xadesHelper.au()) {
                    sbx200hu.b(1048579, "The signature is not a XAdES signature");
                  }
                  // sbx200h7.a is the same level conversion HandlePrepareXAdESSignature uses when
                  // signing.
                  xadesHelper.b(sbx200h7.a(toLevel), self.bx());
                } finally {
                  obj = xadesHelper;
                  sbx200hu.a(ref obj);
                  xadesHelper = (sbx200ie) obj;
                }
                xadesSignature.UpdateSignature();
                done = true;
                break;
              }
            }
          } else if (entry is SBASiCContainer.TElASiCTimestamp) {
            if (remaining-- <= 0) {
              sbx200hu.t("Operation failed");
            }
          }
          if (done) {
            break;
          }
        }
      } catch (sbx200m) {
        throw;
      } catch (System.Exception ex) {
        sbx200h1.a(ex, "Timestamping failed");
      }
      if (!done) {
        sbx200hu.t("Failed to load signature data");
      }
      self.SaveContainer(container);
      container.Close();
    } finally {
      settings.bw();
      obj = container;
      sbx200hu.a(ref obj);
      container = (SBASiCContainer.TElASiCContainer) obj;
    }
  }
  
  
  
  
  /// <summary>
  /// Returns r(): the level, or 0 when it lies outside 1..22.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public int bw() {
    sbx200z self;
    
    self = this;
    
    return self.r();
  }
    
  
  
  /// <summary>
  /// Returns the timestamp server address through ad().
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public string bx() {
    sbx200z self;
    
    self = this;
    
    return self.ad();
  }
  
  
  
  /// <summary>
  /// Returns the offline flag through ag().
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public bool by() {
    sbx200z self;
    
    self = this;
    
    return self.ag();
  }

  
    
  /// <summary>
  /// Returns the chain-validation-error flag through an().
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public bool bz() {
    sbx200z self;
    
    self = this;
    
    return self.an();
  }
  
  /// <summary>
  /// Sets that same flag through d(bool).
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public void g(bool value) {
    sbx200z self;
    
    self = this;
    
    self.d(value);
  }
  
  
    
  /// <summary>
  /// Returns the revocation-check option through ao().
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public int b0() {
    sbx200z self;
    
    self = this;
    
    return self.ao();
  }
}


}
