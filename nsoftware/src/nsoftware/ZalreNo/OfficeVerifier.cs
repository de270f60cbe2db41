/*
 * Verifies the signatures of an office document one by one, and can extend one chosen XAdES
 * signature with a timestamp or validation data, writing the changed document to an output file or
 * stream. Verify opens the document and builds a list of signature infos and a list of signed-part
 * infos, each part tagged with its signature index. It then calls EventProxy for each signature:
 * EventProxy extracts the signer certificate, asks the listener whether to go on, validates
 * through the signature handler and runs deeper checks through the shared OfficeVerifierHandler.
 * The Add methods go through Do_BeginSignature, change the signature, call Do_UpdateSignature and
 * finish with Do_DestroyDocument, which writes the working copy out only when every step
 * succeeded. FResult, FSigner and FSigInfo are overwritten for each signature.
 */
using SBCustomCertStorage;
using SBOffice;
using SBOfficeSecurity;
using SBUtils;
using SBX509;
using SBXMLAdESIntf;
using System;
using System.IO;

namespace nsoftware.ZalreNo
{
    /// <summary>
    /// <para>Verifies XAdES-compatible signaturess created in Microsoft Office, LibreOffice, and Apache OpenOffice documents.</para>
    /// </summary>
    /// <remarks>
    /// <para>OfficeVerifier implements verification of XAdES-compatible signaturess in Microsoft Office, LibreOffice, and Apache OpenOffice documents. The component can be used to verify signatures created by different signers in one document, and timestamps attached to the XAdES-B signatures.</para>
    /// </remarks>
    [TrialVersion("OfficeVerifier", 4356, "")]
    public class OfficeVerifier : TBaseComponent
    {
        /// <summary>
        /// Holds the validation settings, stores, event hooks and XAdES state; it is shared by
        /// every signature in turn, so EventProxy resets it before each one.
        /// </summary>
        protected OfficeVerifierHandler FOfficeVerifier;
        protected OfficeVerifierEventListener FEventListener;
        /// <summary>
        /// FOutFile and FOutStream are mutually exclusive output targets; setting either makes
        /// Do_CreateDocument work on a temporary copy instead of the input itself.
        /// </summary>
        protected string FOutFile;
        protected Stream FOutStream;
        protected byte[] FOutData;
        /// <summary>
        /// Path of the temporary working copy; it stays empty when the document is built from
        /// FInData, so Do_DestroyInStream has nothing to delete.
        /// </summary>
        protected string FTmpFile;
        /// <summary>
        /// True when the document was opened from a working copy that Do_DestroyDocument must
        /// close, release and copy out, false when the base class opened it directly.
        /// </summary>
        protected bool FUseTempOutputFile;
        /// <summary>
        /// True only while Verify is looping over signatures; Do_BeginSignature checks it so an Add
        /// method called in that window reuses the open document.
        /// </summary>
        protected bool FInProcess;
        /// <summary>
        /// True once Do_BeginSignature has opened the document itself; the finally blocks of the
        /// Add methods tear the document down only in that case.
        /// </summary>
        protected bool FInSignature;
        /// <summary>
        /// Owns one info object per signature, in the document's signature order; FSigInfo points
        /// at one of its items.
        /// </summary>
        protected TElOfficeSignatureInfoList FSigList;
        /// <summary>
        /// Owns one entry per signed part or entry, appended signature by signature, so each
        /// signature's parts occupy a contiguous run of indices.
        /// </summary>
        protected TElOfficeDocumentInfoList FOfficeDocumentInfoList;
        /// <summary>
        /// Borrowed reference to the FSigList item of the signature being processed; it is not
        /// released separately.
        /// </summary>
        protected TElOfficeSignatureInfo FSigInfo;
        /// <summary>
        /// Result code of the last processed signature: 0 means it passed, and Verify clears FValid
        /// for any other value. EventProxy sets 1 by default and when a signature with a
        /// certificate is skipped, 2 when the completeness check fails, 3 when a signature without
        /// a certificate is skipped, and 4 when validation throws.
        /// </summary>
        protected int FResult;
        protected bool FValid;
        /// <summary>
        /// Index of the signature the Add methods work on; Do_BeginSignature checks it against the
        /// document's signature count.
        /// </summary>
        protected int FCurrentSignature;
        /// <summary>
        /// Owned signer description for the current signature; it is released and rebuilt several
        /// times inside EventProxy.
        /// </summary>
        protected TElSignerInfo FSigner;
        /// <summary>
        /// Handler of the signature being processed or extended; it belongs to the document and is
        /// only cleared, never released, here.
        /// </summary>
        protected TElOfficeCustomSignatureHandler FSignatureHandler;
        /// <summary>
        /// Signing time read straight from the handler; it stays empty when the handler type is not
        /// recognised, and get_SigningTime then falls back to the verifier's value.
        /// </summary>
        protected DateTime FSigningTime;
        protected string FTimestampServer;

        /// <summary>
        /// Validates the single signature handled by Sender. Index is the position in
        /// FOfficeDocumentInfoList of that signature's first part, or -1 when it has none. The
        /// outcome goes to FResult, FSigner, FSigInfo and the per-part Valid flags. The method has
        /// two phases: a pre-validation phase that reads the certificate and asks the listener, and
        /// a validation phase that calls the handler and then the XAdES checks.
        /// </summary>
        protected void EventProxy(TElOfficeCustomSignatureHandler Sender, int Index)
        {
            // Stored so that Do_UpdateSignature and an in-process Do_BeginSignature can reach this
            // handler.
            FSignatureHandler = Sender;
            // Starts at 1, so an unrecognised handler type, which returns before any event, still
            // counts as not valid in Verify.
            FResult = 1;
            object SignerObj = FSigner;
            // Drops the signer left over from the previous signature before a new one is built.
            ObjectUtils.ReleaseAndNil(ref SignerObj);
            FSigner = (TElSignerInfo)SignerObj;
            // The same OfficeVerifierHandler serves every signature, so processing state, results,
            // timestamp data and settings are cleared here so that nothing from the previous
            // signature leaks into this one.
            FOfficeVerifier.Reset();
            FOfficeVerifier.ResetSignatureProcessingProgress();
            FOfficeVerifier.ResetValidationResult();
            FOfficeVerifier.ResetTimestampData();
            FOfficeVerifier.Settings.Reset();
            // Cleared so that get_SigningTime falls back to the verifier when the handler branch
            // below does not set a time.
            FSigningTime = SBUtils.__Global.EmptyDateTime();
            TElCustomCertStorage SigCertificates = null;
            TElX509Certificate Cert = null;
            // The pre-validation phase treats the first certificate the handler carries as the
            // signer's certificate and adds all of them to ChainCertificates, so that chain
            // building can use them later. SigCertificates keeps the handler's storage for the
            // non-XAdES full validation at the end.
            if (Sender is TElOfficeOpenXMLBaseSignatureHandler)
            {
                TElOfficeOpenXMLBaseSignatureHandler OpenXMLSigHandler = Sender as TElOfficeOpenXMLBaseSignatureHandler;
                if (OpenXMLSigHandler.Certificates.Count > 0)
                {
                    FSigner = new TElSignerInfo();
                    OpenXMLSigHandler.Certificates[0].Clone(FSigner.Certificate as TElX509Certificate, true);
                }
                SigCertificates = OpenXMLSigHandler.Certificates;
                IntHelper.AddCertificatesToStorage(OpenXMLSigHandler.Certificates, FOfficeVerifier.ChainCertificates, true);
                FSigningTime = OpenXMLSigHandler.SignatureTime.ValueUTC;
            }
            else
            {
                // The binary CryptoAPI handler exposes a single certificate plus an intermediate
                // store, and a plain SignTime instead of a SignatureTime with ValueUTC.
                if (Sender is TElOfficeBinaryCryptoAPISignatureHandler)
                {
                    TElOfficeBinaryCryptoAPISignatureHandler BinaryCryptoSigHandler = Sender as TElOfficeBinaryCryptoAPISignatureHandler;
                    if (BinaryCryptoSigHandler.Certificate != null)
                    {
                        FSigner = new TElSignerInfo();
                        BinaryCryptoSigHandler.Certificate.Clone(FSigner.Certificate as TElX509Certificate, true);
                    }
                    SigCertificates = BinaryCryptoSigHandler.IntermediateCertificatesStorage;
                    IntHelper.AddCertificatesToStorage(BinaryCryptoSigHandler.IntermediateCertificatesStorage, FOfficeVerifier.ChainCertificates, true);
                    FSigningTime = BinaryCryptoSigHandler.SignTime;
                }
                else
                {
                    if (Sender is TElOfficeBinaryXMLSignatureHandler)
                    {
                        TElOfficeBinaryXMLSignatureHandler BinaryXMLSigHandler = Sender as TElOfficeBinaryXMLSignatureHandler;
                        if (BinaryXMLSigHandler.Certificates.Count > 0)
                        {
                            FSigner = new TElSignerInfo();
                            BinaryXMLSigHandler.Certificates[0].Clone(FSigner.Certificate as TElX509Certificate, true);
                        }
                        SigCertificates = BinaryXMLSigHandler.Certificates;
                        IntHelper.AddCertificatesToStorage(BinaryXMLSigHandler.Certificates, FOfficeVerifier.ChainCertificates, true);
                        FSigningTime = BinaryXMLSigHandler.SignatureTime.ValueUTC;
                    }
                    else
                    {
                        // Any other handler type leaves the method at once with FResult still 1,
                        // with no events fired and no part entries marked.
                        if (Sender is TElOpenOfficeSignatureHandler)
                        {
                            TElOpenOfficeSignatureHandler OpenOfficeSigHandler = Sender as TElOpenOfficeSignatureHandler;
                            if (OpenOfficeSigHandler.Certificates.Count > 0)
                            {
                                FSigner = new TElSignerInfo();
                                OpenOfficeSigHandler.Certificates[0].Clone(FSigner.Certificate as TElX509Certificate, true);
                            }
                            SigCertificates = OpenOfficeSigHandler.Certificates;
                            IntHelper.AddCertificatesToStorage(OpenOfficeSigHandler.Certificates, FOfficeVerifier.ChainCertificates, true);
                            FSigningTime = OpenOfficeSigHandler.SignatureTime.ValueUTC;
                        }
                        else
                            return;
                    }
                }
            }

            // Only fills the signer name when a certificate was found; otherwise FSigInfo.Signer
            // keeps whatever it already held.
            if (FSigner != null)
                FSigInfo.Signer = FSigner.Name;

            bool process = true;
            bool fullValidation = true;
            if (FEventListener != null)
            {
                // The flags travel in one-element arrays so the listener can change them; they are
                // read back after the event.
                bool[] processArr = BoolHelper.ToArray(process);
                bool[] fullValidationArr = BoolHelper.ToArray(fullValidation);
                // The fourth argument tells the listener whether a certificate was found; without
                // one, empty data and chain are passed.
                if (FSigner != null)
                    FEventListener.FireSignatureFound(FSigner.Info, FSigner.CertificateData, FSigner.Chain, true, processArr, fullValidationArr);
                else
                    FEventListener.FireSignatureFound("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), false, processArr, fullValidationArr);
                process = BoolHelper.FromArray(processArr);
                fullValidation = BoolHelper.FromArray(fullValidationArr);
            }

            // Skipping a signature gives result 3 when it had no certificate and 1 when it had
            // one; either way Verify marks the document not valid.
            if (!process)
            {
                if (FSigner == null)
                    FResult = 3;
                else
                    FResult = 1;
                return;
            }

            // The pre-validation signer is discarded here; after validation it is rebuilt from the
            // certificate the handler reports.
            SignerObj = FSigner;
            ObjectUtils.ReleaseAndNil(ref SignerObj);
            FSigner = (TElSignerInfo)SignerObj;
            Do_OnMessage(0, "OfficeVerifier.BeforeValidateSignature.Signature", Sender);
            try
            {
                // Verify's finally calls DestroyVerifier after the loop, and Do_DestroyDocument
                // releases the verifier.
                FOfficeVerifier.CreateVerifier();

                if (Sender is TElOfficeOpenXMLBaseSignatureHandler)
                {
                    TElOfficeOpenXMLBaseSignatureHandler OpenXMLSigHandler = Sender as TElOfficeOpenXMLBaseSignatureHandler;
                    // Hands the handler's XAdES processor to the verifier, so that
                    // HaveXAdESSignature and the later XAdES steps refer to this signature.
                    FOfficeVerifier.SetXAdESProcessor(OpenXMLSigHandler.XAdESProcessor as TElXAdESVerifier);
                    // The handler validates against stores supplied by the verifier;
                    // Do_DestroyDocument closes them through CloseInputStorage.
                    OpenXMLSigHandler.CertStorage = FOfficeVerifier.CreateInputStorage();
                    TSBOfficeOpenXMLSignatureValidationStatus Status = OpenXMLSigHandler.Validate();
                    FResult = Global.ConvertValidationStatus(Status);
                    Cert = OpenXMLSigHandler.SignerCertificate;
                    // Writes each part's status starting at Index and moving forward, relying on
                    // Verify having added this signature's parts as one contiguous run. For
                    // example, with 3 parts for signature 0 and 2 for signature 1, Index is 3 for
                    // signature 1 and entries 3 and 4 are updated.
                    for (int PartIndex = 0; PartIndex < OpenXMLSigHandler.SignedPartCount; PartIndex++)
                    {
                        FOfficeDocumentInfoList.GetItem(Index).Valid = Global.ConvertValidationStatus(OpenXMLSigHandler[PartIndex].ValidationStatus);
                        Index++;
                    }
                }
                else
                {
                    // The binary CryptoAPI handler has no XAdES processor and no per-part list, so
                    // only the overall status and the certificate are taken.
                    if (Sender is TElOfficeBinaryCryptoAPISignatureHandler)
                    {
                        TElOfficeBinaryCryptoAPISignatureHandler BinaryCryptoSigHandler = Sender as TElOfficeBinaryCryptoAPISignatureHandler;
                        BinaryCryptoSigHandler.CertStorage = FOfficeVerifier.CreateInputStorage();
                        TSBOfficeBinarySignatureValidationStatus Status = BinaryCryptoSigHandler.Validate();
                        FResult = Global.ConvertValidationStatus(Status);
                        Cert = BinaryCryptoSigHandler.SignerCertificate;
                    }
                    else
                    {
                        if (Sender is TElOfficeBinaryXMLSignatureHandler)
                        {
                            TElOfficeBinaryXMLSignatureHandler BinaryXMLSigHandler = Sender as TElOfficeBinaryXMLSignatureHandler;
                            FOfficeVerifier.SetXAdESProcessor(BinaryXMLSigHandler.XAdESProcessor as TElXAdESVerifier);
                            BinaryXMLSigHandler.CertStorage = FOfficeVerifier.CreateInputStorage();
                            TSBOfficeBinarySignatureValidationStatus Status = BinaryXMLSigHandler.Validate();
                            FResult = Global.ConvertValidationStatus(Status);
                            Cert = BinaryXMLSigHandler.SignerCertificate;
                            for (int EntryIndex = 0; EntryIndex < BinaryXMLSigHandler.SignedEntryCount; EntryIndex++)
                            {
                                FOfficeDocumentInfoList.GetItem(Index).Valid = Global.ConvertValidationStatus(BinaryXMLSigHandler[EntryIndex].ValidationStatus);
                                Index++;
                            }
                        }
                        else
                        {
                            if (Sender is TElOpenOfficeSignatureHandler)
                            {
                                TElOpenOfficeSignatureHandler OpenOfficeSigHandler = Sender as TElOpenOfficeSignatureHandler;
                                FOfficeVerifier.SetXAdESProcessor(OpenOfficeSigHandler.XAdESProcessor as TElXAdESVerifier);
                                OpenOfficeSigHandler.CertStorage = FOfficeVerifier.CreateInputStorage();
                                TSBOpenOfficeSignatureValidationStatus Status = OpenOfficeSigHandler.Validate();
                                FResult = Global.ConvertValidationStatus(Status);
                                Cert = OpenOfficeSigHandler.SignerCertificate;
                                for (int EntryIndex = 0; EntryIndex < OpenOfficeSigHandler.SignedEntryCount; EntryIndex++)
                                {
                                    FOfficeDocumentInfoList.GetItem(Index).Valid = Global.ConvertValidationStatus(OpenOfficeSigHandler[EntryIndex].ValidationStatus);
                                    Index++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                FResult = 4;
            }

            // Cert is null when validation threw before it was read or the handler reported no
            // certificate; the signer name is then cleared.
            if (Cert != null)
            {
                FSigner = new TElSignerInfo();
                Cert.Clone(FSigner.Certificate as TElX509Certificate, true);
                FSigInfo.Signer = FSigner.Name;
            }
            else
                FSigInfo.Signer = "";

            // The completeness check runs only for a XAdES signature that passed basic validation;
            // a failed check turns the result into 2.
            if (FOfficeVerifier.XAdESVerifier != null)
            {
                Do_OnMessage(0, "OfficeVerifier.AfterPrepareVerifier.XAdESVerifier", FOfficeVerifier.XAdESVerifier);
                if ((FResult == 0) && (FOfficeVerifier.HaveXAdESSignature))
                {
                    FOfficeVerifier.AdjustXAdESVerifier();
                    if (!FOfficeVerifier.CheckCompleteness(false, false))
                        FResult = 2;
                }
            }

            // Reports the final result for this signature, including any downgrade from the
            // completeness check.
            if (FEventListener != null)
            {
                if (FSigner != null)
                    FEventListener.FireSignatureValidated(FSigner.Info, FSigner.CertificateData, FSigner.Chain, FResult);
                else
                    FEventListener.FireSignatureValidated("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), FResult);
            }

            // Deeper verification runs only for signatures that passed so far.
            if (FResult == 0)
            {
                // XAdES signatures always get a full verification call, with fullValidation passed
                // through. Other signatures are checked again only when the listener left
                // fullValidation set, using the certificate and storage captured in the
                // pre-validation phase.
                if (FOfficeVerifier.HaveXAdESSignature)
                {
                    Do_OnMessage(0, "OfficeVerifier.BeforeVerifyXAdES.Signature", Sender);
                    Do_OnMessage(0, "OfficeVerifier.BeforeVerifyXAdES.XAdESVerifier", FOfficeVerifier.XAdESVerifier);

                    FOfficeVerifier.CreateVerifier();
                    // DestroyVerifier runs even if verification throws; the exception itself is
                    // not caught here and propagates to Verify.
                    try
                    {
                        FOfficeVerifier.Do_VerifySignature(fullValidation, true);
                    }
                    finally
                    {
                        FOfficeVerifier.DestroyVerifier();
                    }
                }
                else
                {
                    if (fullValidation)
                    {
                        FOfficeVerifier.CreateVerifier();
                        try
                        {
                            FOfficeVerifier.Do_VerifySignature(Cert, SigCertificates);
                        }
                        finally
                        {
                            FOfficeVerifier.DestroyVerifier();
                        }
                    }
                }

                // Timestamp data is copied after verification; it was reset at the start of this
                // method, so it belongs to this signature only.
                FSigInfo.TimestampTime = FOfficeVerifier.TimestampTime;
                FSigInfo.TimestampValidity = FOfficeVerifier.TimestampValidity;
                FSigInfo.Timestamp = FOfficeVerifier.Timestamp;

                // Records the signer's details in the verifier's settings; the signature count
                // read next comes from there.
                FOfficeVerifier.Do_AddSignatureInfo(Cert);

                FSigInfo.Count = FOfficeVerifier.Settings.SignatureCount;

            }
        }

        /// <summary>
        /// Asks the current handler to write the changed XAdES data back into the document. There
        /// is no branch for the binary CryptoAPI handler because Do_BeginSignature rejects that
        /// type before any change is made.
        /// </summary>
        protected void Do_UpdateSignature()
        {
            if (FSignatureHandler is TElOfficeOpenXMLBaseSignatureHandler)
            {
                TElOfficeOpenXMLBaseSignatureHandler OpenXMLSigHandler = FSignatureHandler as TElOfficeOpenXMLBaseSignatureHandler;
                OpenXMLSigHandler.UpdateSignature();
            }
            else
            {
                if (FSignatureHandler is TElOfficeBinaryXMLSignatureHandler)
                {
                    TElOfficeBinaryXMLSignatureHandler BinaryXMLSigHandler = FSignatureHandler as TElOfficeBinaryXMLSignatureHandler;
                    BinaryXMLSigHandler.UpdateSignature();
                }
                else
                {
                    if (FSignatureHandler is TElOpenOfficeSignatureHandler)
                    {
                        TElOpenOfficeSignatureHandler OpenOfficeSigHandler = FSignatureHandler as TElOpenOfficeSignatureHandler;
                        OpenOfficeSigHandler.UpdateSignature();
                    }
                }
            }
        }

        /// <summary>
        /// Finds a temporary file name in FTmpDir that does not exist yet. It takes the input
        /// file's name, or temp.tmp when there is none, and gives it the extension tmp, then tmp1,
        /// tmp2 and so on while a file with that name exists. For an input report.docx whose first
        /// two candidates exist, the loop runs twice and settles on extension tmp2.
        /// </summary>
        protected void Do_CreateTempFile()
        {
            string FileName;
            if (!StringUtils.IsNullOrEmpty(FInFile))
                FileName = SBStrUtils.__Global.SBExtractFileName(FInFile);
            else
                FileName = "temp.tmp";
            FTmpFile = SBStrUtils.__Global.PathConcatenate(FTmpDir, SBStrUtils.__Global.ReplaceExt(FileName, "tmp"));
            int i = 0;
            while (File.Exists(FTmpFile))
            {
                i++;
                FTmpFile = SBStrUtils.__Global.PathConcatenate(FTmpDir, SBStrUtils.__Global.ReplaceExt(FileName, "tmp" + StringUtils.IntToStr(i)));
            }
        }

        /// <summary>
        /// Releases the working document stream, first copying its whole content to the output when
        /// imported is true.
        /// </summary>
        protected void Do_DestroyInStream(bool imported)
        {
            object Obj;
            // import resulting stream to file/memory if required
            if (imported)
            {
                Stream OutStream;
                // An output file is written from offset 0 through the full stream size and then
                // released; a caller-supplied FOutStream is written but left open, because the
                // caller owns it.
                if (!StringUtils.IsNullOrEmpty(FOutFile))
                {
                    OutStream = FileUtils.CreateBufferedFileStream(FOutFile);
                    try
                    {
                        SBStreams.__Global.CopyStream(FDocStream, OutStream, 0, SBStreams.__Global.StreamSize(FDocStream), false);
                    }
                    finally
                    {
                        Obj = OutStream;
                        ObjectUtils.ReleaseAndNil(ref Obj);
                        OutStream = (Stream)Obj;
                    }
                }
                else
                {
                    if (FOutStream == null)
                        OutStream = new MemoryStream();
                    else
                        OutStream = FOutStream;
                    try
                    {
                        SBStreams.__Global.CopyStream(FDocStream, OutStream, 0, SBStreams.__Global.StreamSize(FDocStream), false);
                    }
                    finally
                    {
                        if (OutStream != FOutStream)
                        {
                            Obj = OutStream;
                            ObjectUtils.ReleaseAndNil(ref Obj);
                            OutStream = (Stream)Obj;
                        }
                    }
                }
            }

            // The stream is released before its temporary file is deleted.
            Obj = FDocStream;
            ObjectUtils.ReleaseAndNil(ref Obj);
            FDocStream = (Stream)Obj;
            if (!StringUtils.IsNullOrEmpty(FTmpFile))
                File.Delete(FTmpFile);
        }

        /// <summary>
        /// Opens the document. With an output target set, it works on a copy: an input file is
        /// copied to a temporary file and opened read-write, an input stream is copied into a new
        /// temporary file, and input bytes go into a memory stream. Without an output target the
        /// base class opens the document in place. An unsigned document is closed again and
        /// rejected.
        /// </summary>
        protected void Do_CreateDocument()
        {
            if (!StringUtils.IsNullOrEmpty(FOutFile) || (FOutStream != null))
            {
                // Both output targets at once are rejected before anything is copied.
                if (!StringUtils.IsNullOrEmpty(FOutFile) && (FOutStream != null))
                    DecimalUtils.RaiseException(1048578, "Either output filename or output stream should be specified, but not both");
                FUseTempOutputFile = true;
                // Cleared so that a temporary name from an earlier run cannot be deleted later by
                // mistake.
                FTmpFile = "";

                try
                {
                    if (!StringUtils.IsNullOrEmpty(FInFile))
                    {
                        Do_CreateTempFile();
                        File.Copy(FInFile, FTmpFile, true);
                    }
                    else
                    {
                        if (FInStream != null)
                            Do_CreateTempFile();
                    }
                }
                catch (Exception E)
                {
                    // Failures while naming or copying the temporary file are raised again with a
                    // clearer message; no stream has been opened yet.
                    ExceptionUtils.ReRaiseException(E, "Failed to create a temporary file");
                }


                if (!StringUtils.IsNullOrEmpty(FInFile))
                    FDocStream = FileUtils.OpenReadWrite(FTmpFile);
                else
                {
                    if (FInStream == null)
                        FDocStream = StreamUtils.CreateMemoryStream(FInData);
                    else
                    {
                        FDocStream = FileUtils.CreateFileStream(FTmpFile);
                        SBStreams.__Global.CopyStream(FInStream, FDocStream, 0, SBStreams.__Global.StreamSize(FInStream), true);
                        // Rewinds after the copy so the document reader starts at the beginning of
                        // the temporary file.
                        SBStreams.__Global.SetStreamPosition(FDocStream, 0);
                    }

                }
                FDocument = new TElOfficeDocument();
                try
                {
                    FDocument.Open(FDocStream);
                    Do_OnMessage(0, "OfficeSigner.AfterOpenDocument.OfficeDocument", FDocument);
                }
                catch (Exception E)
                {
                    // When opening fails, the document object and the working stream are released
                    // without writing any output, then the error is raised again.
                    object DocObj = FDocument;
                    ObjectUtils.ReleaseAndNil(ref DocObj);
                    FDocument = (TElOfficeDocument)DocObj;
                    Do_DestroyInStream(false);
                    ExceptionUtils.ReRaiseException(E, "Failed to load the Office file");
                }
            }
            else
            {
                Do_OpenDocument();
                FUseTempOutputFile = false;
            }

            // Checked on both paths, so a document without signatures never reaches the
            // verification loop.
            if (!FDocument.IsSigned)
            {
                Do_DestroyDocument(false);
                DecimalUtils.RaiseException(24117252, "The document is not signed");
            }
        }

        /// <summary>
        /// Shuts down the document and the verifier state after Verify or an Add method. saveDoc
        /// decides whether the working copy is written to the output. The verifier's input storage
        /// is closed and the verifier released first, so nothing keeps referring to the document.
        /// </summary>
        protected void Do_DestroyDocument(bool saveDoc)
        {
            FOfficeVerifier.CloseInputStorage();

            FOfficeVerifier.Reset();

            FOfficeVerifier.ReleaseVerifier(false);

            FInSignature = false;
            FSignatureHandler = null;
            // A document the base class opened in place is closed by the base class, and no output
            // copy is made.
            if (!FUseTempOutputFile)
            {
                Do_CloseDocument();
                return;
            }
            try
            {
                try
                {
                    FDocument.Close();
                }
                catch (Exception E)
                {
                    // A failed close clears saveDoc before the error is raised again, so the
                    // finally block releases the stream without writing a possibly incomplete
                    // document.
                    saveDoc = false;
                    ExceptionUtils.ReRaiseException(E, "Failed to save the file");
                }
            }
            finally
            {
                object DocObj = FDocument;
                ObjectUtils.ReleaseAndNil(ref DocObj);
                FDocument = (TElOfficeDocument)DocObj;
                Do_DestroyInStream(saveDoc);
            }
        }

        /// <summary>
        /// Prepares a single XAdES signature for an Add method. While Verify is running, the
        /// document is already open, so this only checks that the work can be saved and that the
        /// current handler carries XAdES; it neither opens anything nor sets FInSignature, which
        /// leaves the teardown to Verify. Otherwise it checks the inputs, opens the document, picks
        /// the signature at FCurrentSignature and loads its XAdES processor into the verifier.
        /// </summary>
        protected void Do_BeginSignature()
        {
            if ((!StringUtils.IsNullOrEmpty(FOutFile)) && (FOutStream != null))
                DecimalUtils.RaiseException(1048578, "Either output filename or output stream should be specified, but not both");
            if (FInProcess)
            {
                // In-process changes can only be saved when a working copy is in use, that is when
                // an output file or stream was set.
                if (!FUseTempOutputFile)
                {
                    DecimalUtils.RaiseError("Failed to save the file");
                }
                if (!(FSignatureHandler is TElOfficeOpenXMLBaseSignatureHandler) && !(FSignatureHandler is TElOfficeBinaryXMLSignatureHandler) && !(FSignatureHandler is TElOpenOfficeSignatureHandler))
                    DecimalUtils.RaiseError("Unsupported signature type");
                if (!FOfficeVerifier.HaveXAdESSignature)
                    DecimalUtils.RaiseException(1048579, "The signature is not a XAdES signature");
                return;
            }
            if (StringUtils.IsNullOrEmpty(FInFile) && (FInStream == null) && ((FInData == null) || (FInData.Length == 0)))
                DecimalUtils.RaiseException(1048578, "Neither input filename nor an input stream have been provided");
            if ((!StringUtils.IsNullOrEmpty(FInFile)) && (FInStream != null))
                DecimalUtils.RaiseException(1048578, "Either input filename or input stream should be specified, but not both");
            if ((!StringUtils.IsNullOrEmpty(FInFile)) && (!File.Exists(FInFile)))
                DecimalUtils.RaiseException(24117249, "The input file does not exist");

            // Do_CreateDocument releases the document itself when it fails, so FInSignature is set
            // only after it succeeds.
            Do_CreateDocument();
            // Set before the index check, so a bad FCurrentSignature still lets the caller's
            // finally release the document.
            FInSignature = true;
            if (FCurrentSignature < 0 || FCurrentSignature >= FDocument.SignatureHandlerCount)
                DecimalUtils.RaiseError("Failed to load signature data");
            TElOfficeCustomSignatureHandler Sig = FDocument[FCurrentSignature];

            FSignatureHandler = Sig;
            if (Sig is TElOfficeOpenXMLBaseSignatureHandler)
            {
                TElOfficeOpenXMLBaseSignatureHandler OpenXMLSigHandler = Sig as TElOfficeOpenXMLBaseSignatureHandler;
                FOfficeVerifier.SetXAdESProcessor(OpenXMLSigHandler.XAdESProcessor as TElXAdESVerifier);
            }
            else
            {
                if (Sig is TElOfficeBinaryXMLSignatureHandler)
                {
                    TElOfficeBinaryXMLSignatureHandler BinaryXMLSigHandler = Sig as TElOfficeBinaryXMLSignatureHandler;
                    FOfficeVerifier.SetXAdESProcessor(BinaryXMLSigHandler.XAdESProcessor as TElXAdESVerifier);
                }
                else
                {
                    if (Sig is TElOpenOfficeSignatureHandler)
                    {
                        TElOpenOfficeSignatureHandler OpenOfficeSigHandler = Sig as TElOpenOfficeSignatureHandler;
                        FOfficeVerifier.SetXAdESProcessor(OpenOfficeSigHandler.XAdESProcessor as TElXAdESVerifier);
                    }
                    else
                        DecimalUtils.RaiseError("Unsupported signature type");
                }
            }

            // Only XAdES-carrying handlers can be extended, so a handler without XAdES data is
            // rejected before any change.
            if (!FOfficeVerifier.HaveXAdESSignature)
                DecimalUtils.RaiseException(1048579, "The signature is not a XAdES signature");

            // Prepares the verifier for the selected signature before the caller adds timestamps
            // or validation data.
            FOfficeVerifier.AdjustXAdESVerifier();
        }

        /// <summary>
        /// Relays the chain-validated event from the verifier; when no listener of the expected
        /// type was passed to the constructor, the event is dropped. The relays below follow the
        /// same rule.
        /// </summary>
        protected void DoOnChainValidated(string Issuer, int Validity, int Reason)
        {
            if (FEventListener != null)
                FEventListener.FireChainValidated(Issuer, Validity, Reason);
        }

        /// <summary>
        /// The process and fullValidation arrays are passed on unchanged, so the listener can
        /// change them in place for the verifier.
        /// </summary>
        protected void DoOnTimestampFound(string timestamp, byte[] Data, byte[] Chain, bool CertFound, bool[] process, bool[] fullValidation)
        {
            if (FEventListener != null)
                FEventListener.FireTimestampFound(timestamp, Data, Chain, CertFound, process, fullValidation);
        }

        protected void DoOnTimestampValidated(string timestamp, byte[] Data, byte[] Chain, string tstInfo, int Validity, int Reason, int infoValidity)
        {
            if (FEventListener != null)
                FEventListener.FireTimestampValidated(timestamp, Data, Chain, tstInfo, Validity, Reason, infoValidity);
        }

        protected void DoOnStoreCertificate(byte[] Certificate, string[] url)
        {
            if (FEventListener != null)
                FEventListener.FireStoreCertificate(Certificate, url);
        }

        protected void DoOnStoreCRL(byte[] Crl, string[] url)
        {
            if (FEventListener != null)
                FEventListener.FireStoreCRL(Crl, url);
        }

        protected void DoOnStoreOCSPResponse(byte[] Response, string[] url)
        {
            if (FEventListener != null)
                FEventListener.FireStoreOCSPResponse(Response, url);
        }

        protected void DoOnCertificateNeeded(string url)
        {
            if (FEventListener != null)
                FEventListener.FireRetrieveCertificate(url);
        }

        protected void DoOnCrlNeeded(string url)
        {
            if (FEventListener != null)
                FEventListener.FireRetrieveCRL(url);
        }

        protected void DoOnOcspNeeded(string url)
        {
            if (FEventListener != null)
                FEventListener.FireRetrieveOCSPResponse(url);
        }

        /// <summary>
        /// Accept is passed on as a one-element array for the listener to set.
        /// </summary>
        protected void DoOnTLSCertNeeded(string url, string CAName, bool[] Accept)
        {
            if (FEventListener != null)
                FEventListener.FireTLSCertValidate(url, CAName, Accept);
        }

        public string get_OutputFile()
        {
            string Result = FOutFile;
            return Result;
        }

        public void set_OutputFile(string value)
        {
            FOutFile = value;
        }

        public Stream get_OutputStream()
        {
            Stream Result = FOutStream;
            return Result;
        }

        public void set_OutputStream(Stream value)
        {
            FOutStream = value;
        }

        public byte[] get_OutputBytes()
        {
            byte[] Result = FOutData;
            return Result;
        }

        public TElOfficeSignatureInfoList get_SigList()
        {
            TElOfficeSignatureInfoList Result = FSigList;
            return Result;
        }

        public TElOfficeDocumentInfoList get_OfficeDocumentInfoList()
        {
            TElOfficeDocumentInfoList Result = FOfficeDocumentInfoList;
            return Result;
        }

        public TElOfficeSignatureInfo get_SigInfo()
        {
            TElOfficeSignatureInfo Result = FSigInfo;
            return Result;
        }

        public TElSignerInfo get_Signer()
        {
            TElSignerInfo Result = FSigner;
            return Result;
        }

        public int get_Result()
        {
            int Result = FResult;
            return Result;
        }

        public bool get_Valid()
        {
            bool Result = FValid;
            return Result;
        }

        public int get_CurrentSignature()
        {
            int Result = FCurrentSignature;
            return Result;
        }

        public void set_CurrentSignature(int value)
        {
            FCurrentSignature = value;
        }

        /// <summary>
        /// This and the other setting properties below read and write the shared verifier directly;
        /// values set here stay in effect for every signature and every call until changed.
        /// </summary>
        public string get_CALdapServer()
        {
            string Result = FOfficeVerifier.LdapServer;
            return Result;
        }

        public void set_CALdapServer(string value)
        {
            FOfficeVerifier.LdapServer = value;
        }

        public bool get_UseCached()
        {
            bool Result = FOfficeVerifier.UseCached;
            return Result;
        }

        public void set_UseCached(bool value)
        {
            FOfficeVerifier.UseCached = value;
        }

        public int get_GracePeriod()
        {
            int Result = FOfficeVerifier.GracePeriod;
            return Result;
        }

        public void set_GracePeriod(int value)
        {
            FOfficeVerifier.GracePeriod = value;
        }

        public bool get_ForceCompleteChainValidation()
        {
            bool Result = FOfficeVerifier.ForceCompleteChainValidation;
            return Result;
        }

        public void set_ForceCompleteChainValidation(bool value)
        {
            FOfficeVerifier.ForceCompleteChainValidation = value;
        }

        public int get_RevocationCheck()
        {
            int Result = FOfficeVerifier.RevocationCheck;
            return Result;
        }

        public void set_RevocationCheck([EnumParam("RevocationCheckOption")] int value)
        {
            FOfficeVerifier.RevocationCheck = value;
        }

        public bool get_AlwaysTrustSystemStore()
        {
            bool Result = FOfficeVerifier.AlwaysTrustSystemStore;
            return Result;
        }

        public void set_AlwaysTrustSystemStore(bool value)
        {
            FOfficeVerifier.AlwaysTrustSystemStore = value;
        }

        public TElMemoryCertStorage get_KnownCertificates()
        {
            TElMemoryCertStorage Result = FOfficeVerifier.KnownCertificates;
            return Result;
        }

        public void set_KnownCertificates(TElMemoryCertStorage value)
        {
            FOfficeVerifier.KnownCertificates = value;
        }

        public TElMemoryCertStorage get_TrustedCertificates()
        {
            TElMemoryCertStorage Result = FOfficeVerifier.TrustedCertificates;
            return Result;
        }

        public void set_TrustedCertificates(TElMemoryCertStorage value)
        {
            FOfficeVerifier.TrustedCertificates = value;
        }

        public TElMemoryCertStorage get_BlockedCertificates()
        {
            TElMemoryCertStorage Result = FOfficeVerifier.BlockedCertificates;
            return Result;
        }

        public void set_BlockedCertificates(TElMemoryCertStorage value)
        {
            FOfficeVerifier.BlockedCertificates = value;
        }

        public TElMemoryCRLStorage get_KnownCRLs()
        {
            TElMemoryCRLStorage Result = FOfficeVerifier.KnownCRLs;
            return Result;
        }

        public void set_KnownCRLs(TElMemoryCRLStorage value)
        {
            FOfficeVerifier.KnownCRLs = value;
        }

        public TElMemoryOCSPStorage get_KnownOCSPResponses()
        {
            TElMemoryOCSPStorage Result = FOfficeVerifier.KnownOCSPResponses;
            return Result;
        }

        public void set_KnownOCSPResponses(TElMemoryOCSPStorage value)
        {
            FOfficeVerifier.KnownOCSPResponses = value;
        }

        public bool get_HaveXAdESSignature()
        {
            bool Result = FOfficeVerifier.HaveXAdESSignature;
            return Result;
        }

        public int get_XAdESVersion()
        {
            int Result = FOfficeVerifier.XAdESVersion;
            return Result;
        }

        public void set_XAdESVersion([EnumParam("XAdESVersionEnum")] int value)
        {
            FOfficeVerifier.XAdESVersion = value;
        }

        public int get_VerificationResult()
        {
            int Result = FOfficeVerifier.VerificationResult;
            return Result;
        }

        /// <summary>
        /// Prefers the time read from the signature handler in EventProxy and converts it to a
        /// string. When that time is empty, it returns the verifier's own string.
        /// </summary>
        public string get_SigningTime()
        {
            string Result;
            if (!(DateTimeUtils.IsEmpty(FSigningTime)))
                Result = DateTimeUtils.DateTimeToStr(FSigningTime);
            else
                Result = FOfficeVerifier.SigningTime;
            return Result;
        }

        public string get_SigningMethodName()
        {
            string Result = FOfficeVerifier.SigningMethodName;
            return Result;
        }

        public string get_SigningMethodParams()
        {
            string Result = FOfficeVerifier.SigningMethodParams;
            return Result;
        }

        public string get_Timestamp()
        {
            string Result = FOfficeVerifier.Timestamp;
            return Result;
        }

        public int get_TimestampTime()
        {
            int Result = FOfficeVerifier.TimestampTime;
            return Result;
        }

        public int get_TimestampValidity()
        {
            int Result = FOfficeVerifier.TimestampValidity;
            return Result;
        }

        /// <summary>
        /// Comes from the verifier's settings, which EventProxy resets for each signature.
        /// </summary>
        public int get_SignatureCount()
        {
            int Result = FOfficeVerifier.Settings.SignatureCount;
            return Result;
        }

        public TElMemoryCertStorage get_ChainCertificates()
        {
            TElMemoryCertStorage Result = FOfficeVerifier.ChainCertificates;
            return Result;
        }

        public TElMemoryCRLStorage get_ChainCRLs()
        {
            TElMemoryCRLStorage Result = FOfficeVerifier.ChainCRLs;
            return Result;
        }

        public TElMemoryOCSPStorage get_ChainOCSPResponses()
        {
            TElMemoryOCSPStorage Result = FOfficeVerifier.ChainOCSPResponses;
            return Result;
        }

        public TElSignerInfo get_TimestampCertificate()
        {
            TElSignerInfo Result = FOfficeVerifier.TimestampCertificate;
            return Result;
        }

        public bool get_HaveTimestamp()
        {
            bool Result = FOfficeVerifier.HaveTimestamp;
            return Result;
        }

        public TElTimestampInfo get_TimestampInfo()
        {
            TElTimestampInfo Result = FOfficeVerifier.TimestampInfo;
            return Result;
        }

        public string get_ProductionPlace()
        {
            string Result = FOfficeVerifier.ProductionPlace;
            return Result;
        }

        public string get_SigPolicyID()
        {
            string Result = FOfficeVerifier.SigPolicyID;
            return Result;
        }

        public byte[] get_SigPolicyHash()
        {
            byte[] Result = FOfficeVerifier.SigPolicyHash;
            return Result;
        }

        public string get_SigPolicyHashAlgorithm()
        {
            string Result = FOfficeVerifier.SigPolicyHashAlgorithm;
            return Result;
        }

        public string get_SigPolicyURI()
        {
            string Result = FOfficeVerifier.SigPolicyURI;
            return Result;
        }

        public string get_SigPolicyExplicitText()
        {
            string Result = FOfficeVerifier.SigPolicyExplicitText;
            return Result;
        }

        public string get_SigPolicyNoticeOrganization()
        {
            string Result = FOfficeVerifier.SigPolicyNoticeOrganization;
            return Result;
        }

        public string get_ClaimedRoleText()
        {
            string Result = FOfficeVerifier.ClaimedRoleText;
            return Result;
        }

        public string get_ClaimedRolesXML()
        {
            string Result = FOfficeVerifier.ClaimedRolesXML;
            return Result;
        }

        public TProxySettings get_ProxySettings()
        {
            TProxySettings Result = FOfficeVerifier.ProxySettings;
            return Result;
        }

        public TSocketSettings get_SocketSettings()
        {
            TSocketSettings Result = FOfficeVerifier.SocketSettings;
            return Result;
        }

        public TTLSSettings get_TLSSettings()
        {
            TTLSSettings Result = FOfficeVerifier.TLSSettings;
            return Result;
        }

        public TElMemoryCertStorage get_ExtraCertificates()
        {
            TElMemoryCertStorage Result = FOfficeVerifier.ExtraCertificates;
            return Result;
        }

        public void set_ExtraCertificates(TElMemoryCertStorage value)
        {
            FOfficeVerifier.ExtraCertificates = value;
        }

        public TElMemoryCertStorage get_OutputCertificates()
        {
            TElMemoryCertStorage Result = FOfficeVerifier.OutputCertificates;
            return Result;
        }

        public string get_TimestampServer()
        {
            string Result = FTimestampServer;
            return Result;
        }

        public void set_TimestampServer(string value)
        {
            FTimestampServer = value;
        }

        /// <summary>
        /// Answers configuration queries by name. Text values are returned Base64-encoded, flags
        /// and numbers as text, and the notice numbers through IntArrayToStr. Names matched here
        /// take priority over the XAdES option helper, which gets the next chance before the base
        /// class.
        /// </summary>
        protected override string GetConfigurationAttribute(string AttrName)
        {
            OfficeVerifier Self = this;
            string Result;
            if (SBStrUtils.__Global.StringEquals(AttrName, "ProductionPlace", true))
                Result = Self.StrToBase64(Self.Get_Prp_ProductionPlace());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "SigPolicyID", true))
                Result = Self.StrToBase64(Self.Get_Prp_SigPolicyID());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "SigPolicyHash", true))
                Result = Self.BytesToBase64(Self.Get_Prp_SigPolicyHash());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "SigPolicyHashAlgorithm", true))
                Result = Self.StrToBase64(Self.Get_Prp_SigPolicyHashAlgorithm());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "SigPolicyURI", true))
                Result = Self.StrToBase64(Self.Get_Prp_SigPolicyURI());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "SigPolicyExplicitText", true))
                Result = Self.StrToBase64(Self.Get_Prp_SigPolicyExplicitText());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "SigPolicyNoticeNumbers", true))
                Result = Self.IntArrayToStr(FOfficeVerifier.SigPolicyNoticeNumbers);
            else if (SBStrUtils.__Global.StringEquals(AttrName, "SigPolicyNoticeOrganization", true))
                Result = Self.StrToBase64(Self.Get_Prp_SigPolicyNoticeOrganization());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "ClaimedRoleText", true))
                Result = Self.StrToBase64(Self.Get_Prp_ClaimedRoleText());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "ClaimedRolesXML", true))
                Result = Self.StrToBase64(Self.Get_Prp_ClaimedRolesXML());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "GracePeriod", true))
                Result = Self.IntToStr(Self.Get_Prp_GracePeriod());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "ForceCompleteChainValidation", true))
                Result = Self.BoolToStr(Self.Get_Prp_ForceCompleteChainValidation());
            else if (SBStrUtils.__Global.StringEquals(AttrName, "UseDefaultTSLs", true))
                Result = Self.BoolToStr(FOfficeVerifier.Settings.UseDefaultTSLs);
            else if (SBStrUtils.__Global.StringEquals(AttrName, "CustomTSLs", true))
                Result = Self.StrToBase64(FOfficeVerifier.Settings.CustomTSLs);
            else if (TXAdESValidationOptionsHelper.checkAttribute(AttrName))
                Result = FOfficeVerifier.Settings.getAttribute(AttrName);
            else if (SBStrUtils.__Global.StringEquals(AttrName, "TLSClientAuthRequested", true))
                Result = Self.BoolToStr(FOfficeVerifier.TLSConnectionOptions.ClientAuthRequested);
            else if (SBStrUtils.__Global.StringEquals(AttrName, "TLSValidationLog", true))
                Result = Self.StrToBase64(FOfficeVerifier.TLSConnectionOptions.ValidationLog);
            else if (SBStrUtils.__Global.StringEquals(AttrName, "TLSChainValidationResult", true))
                Result = Self.IntToStr(FOfficeVerifier.TLSConnectionOptions.ChainValidationResult);
            else if (SBStrUtils.__Global.StringEquals(AttrName, "TLSChainValidationDetails", true))
                Result = Self.IntToStr(FOfficeVerifier.TLSConnectionOptions.ChainValidationDetails);
            else
                Result = base.GetConfigurationAttribute(AttrName);
            return Result;
        }

        /// <summary>
        /// Only GracePeriod, ForceCompleteChainValidation, UseDefaultTSLs and CustomTSLs are
        /// writable here; every other name goes to the base class. CustomTSLs is expected
        /// Base64-encoded, mirroring the getter. GracePeriod is parsed as a 64-bit number and
        /// narrowed to int by a cast.
        /// </summary>
        protected override void SetConfigurationAttribute(string AttrName, string Value)
        {
            OfficeVerifier Self = this;
            if (SBStrUtils.__Global.StringEquals(AttrName, "GracePeriod", true))
                Self.Set_Prp_GracePeriod((int)(Self.StrToInt64(Value, 0)));
            else if (SBStrUtils.__Global.StringEquals(AttrName, "ForceCompleteChainValidation", true))
                Self.Set_Prp_ForceCompleteChainValidation(Self.StrToBool(Value, true));
            else if (SBStrUtils.__Global.StringEquals(AttrName, "UseDefaultTSLs", true))
                FOfficeVerifier.Settings.UseDefaultTSLs = Self.StrToBool(Value, true);
            else if (SBStrUtils.__Global.StringEquals(AttrName, "CustomTSLs", true))
                FOfficeVerifier.Settings.CustomTSLs = Self.StrFromBase64(Value);
            else
                base.SetConfigurationAttribute(AttrName, Value);
        }

        /// <summary>
        /// These Get_Prp and Set_Prp wrappers route the configuration path through the public
        /// accessors, so both paths read and write the same verifier values.
        /// </summary>
        protected string Get_Prp_ProductionPlace()
        {
            OfficeVerifier Self = this;
            return Self.get_ProductionPlace();
        }

        protected string Get_Prp_SigPolicyID()
        {
            OfficeVerifier Self = this;
            return Self.get_SigPolicyID();
        }

        protected byte[] Get_Prp_SigPolicyHash()
        {
            OfficeVerifier Self = this;
            return Self.get_SigPolicyHash();
        }

        protected string Get_Prp_SigPolicyHashAlgorithm()
        {
            OfficeVerifier Self = this;
            return Self.get_SigPolicyHashAlgorithm();
        }

        protected string Get_Prp_SigPolicyURI()
        {
            OfficeVerifier Self = this;
            return Self.get_SigPolicyURI();
        }

        protected string Get_Prp_SigPolicyExplicitText()
        {
            OfficeVerifier Self = this;
            return Self.get_SigPolicyExplicitText();
        }

        protected string Get_Prp_SigPolicyNoticeOrganization()
        {
            OfficeVerifier Self = this;
            return Self.get_SigPolicyNoticeOrganization();
        }

        protected string Get_Prp_ClaimedRoleText()
        {
            OfficeVerifier Self = this;
            return Self.get_ClaimedRoleText();
        }

        protected string Get_Prp_ClaimedRolesXML()
        {
            OfficeVerifier Self = this;
            return Self.get_ClaimedRolesXML();
        }

        protected int Get_Prp_GracePeriod()
        {
            OfficeVerifier Self = this;
            return Self.get_GracePeriod();
        }

        protected void Set_Prp_GracePeriod(int Value)
        {
            OfficeVerifier Self = this;
            Self.set_GracePeriod(Value);
        }

        protected bool Get_Prp_ForceCompleteChainValidation()
        {
            OfficeVerifier Self = this;
            return Self.get_ForceCompleteChainValidation();
        }

        protected void Set_Prp_ForceCompleteChainValidation(bool Value)
        {
            OfficeVerifier Self = this;
            Self.set_ForceCompleteChainValidation(Value);
        }

        /// <summary>
        /// Keeps the listener only when it is an OfficeVerifierEventListener; with any other
        /// object, every Fire call is skipped. It then wires each verifier event to its relay
        /// method and sets the initial state, with result 1, not valid and signature index 0,
        /// before the licence check runs.
        /// </summary>
        public OfficeVerifier(object Listener, object Owner) : base(Listener, Owner)
        {
            if (Listener is OfficeVerifierEventListener)
                FEventListener = (OfficeVerifierEventListener)Listener;
            FOfficeVerifier = new OfficeVerifierHandler();
            FOfficeVerifier.SetHandler(new TChainValidatedEvent(DoOnChainValidated));
            FOfficeVerifier.SetHandler(new TTimestampFoundEvent(DoOnTimestampFound));
            FOfficeVerifier.SetHandler(new TTimestampValidatedEvent(DoOnTimestampValidated));
            FOfficeVerifier.SetHandler(new TStoreCertificateEvent(DoOnStoreCertificate));
            FOfficeVerifier.SetHandler(new TStoreCRLEvent(DoOnStoreCRL));
            FOfficeVerifier.SetHandler(new TStoreOCSPResponseEvent(DoOnStoreOCSPResponse));
            FOfficeVerifier.SetHandler(new TRetrieveCertificateEvent(DoOnCertificateNeeded));
            FOfficeVerifier.SetHandler(new TRetrieveCRLEvent(DoOnCrlNeeded));
            FOfficeVerifier.SetHandler(new TRetrieveOCSPResponseEvent(DoOnOcspNeeded));
            FOfficeVerifier.SetHandler(new TTLSCertValidateEvent(DoOnTLSCertNeeded));
            FOutFile = "";
            FOutStream = null;
            FTimestampServer = "";
            FSigList = new TElOfficeSignatureInfoList();
            FOfficeDocumentInfoList = new TElOfficeDocumentInfoList();
            FResult = 1;
            FValid = false;
            FSigInfo = null;
            FSigner = null;
            FSignatureHandler = null;
            FCurrentSignature = 0;
            FSigningTime = DateTimeUtils.EmptyDateTime();
            FUseTempOutputFile = false;
            FInProcess = false;
            FInSignature = false;
            Licensing.Instance().Check();
        }

        /// <summary>
        /// Releases the objects this component owns: the verifier, both info lists and the signer.
        /// FSigInfo is an item of FSigList and FSignatureHandler belongs to the document, so
        /// neither is released here.
        /// </summary>
        public override void Destroy()
        {
            object Obj = FOfficeVerifier;
            ObjectUtils.ReleaseAndNil(ref Obj);
            FOfficeVerifier = (OfficeVerifierHandler)Obj;
            Obj = FSigList;
            ObjectUtils.ReleaseAndNil(ref Obj);
            FSigList = (TElOfficeSignatureInfoList)Obj;
            Obj = FOfficeDocumentInfoList;
            ObjectUtils.ReleaseAndNil(ref Obj);
            FOfficeDocumentInfoList = (TElOfficeDocumentInfoList)Obj;
            Obj = FSigner;
            ObjectUtils.ReleaseAndNil(ref Obj);
            FSigner = (TElSignerInfo)Obj;
            base.Destroy();
        }

        /// <summary>
        /// Checks all signatures in two passes. The first pass builds the signature and part lists,
        /// tagging each part with its signature index. The second pass validates each signature
        /// through EventProxy and stores its result. FValid ends true only if every signature's
        /// result is 0. The document is saved only when the verifier reported a modification during
        /// the loop.
        /// </summary>
        [ComponentMethod("Verify")]
        public void Verify()
        {
            // The input must be exactly one of a file name, a stream or non-empty bytes, and a
            // named file must exist.
            if (StringUtils.IsNullOrEmpty(FInFile) && (FInStream == null) && ((FInData == null) || (FInData.Length == 0)))
                DecimalUtils.RaiseException(1048578, "Neither input filename nor an input stream have been provided");
            if ((!StringUtils.IsNullOrEmpty(FInFile)) && (FInStream != null))
                DecimalUtils.RaiseException(1048578, "Either input filename or input stream should be specified, but not both");
            if ((!StringUtils.IsNullOrEmpty(FInFile)) && (!File.Exists(FInFile)))
                DecimalUtils.RaiseException(24117249, "The input file does not exist");

            bool saveDoc = false;
            Do_CreateDocument();
            try
            {
                // Marks the loop as in progress, so that Add methods called from event handlers
                // reuse this open document.
                FInProcess = true;
                Do_OnMessage(0, "OfficeVerifier.AfterOpenDocument.OfficeDocument", FDocument);
                // Starts as true and is cleared by the first signature whose result is not 0.
                FValid = true;
                FSigInfo = null;
                FSigList.Clear();
                FOfficeDocumentInfoList.Clear();
                for (int SigIndex = 0; SigIndex < FDocument.SignatureHandlerCount; SigIndex++)
                {
                    TElOfficeCustomSignatureHandler Sig = FDocument[SigIndex];
                    TElOfficeSignatureInfo Info = new TElOfficeSignatureInfo();
                    try
                    {
                        Info.LoadFromHandler(Sig);
                    }
                    catch (Exception)
                    {
                        // A partly loaded info object is released before the error propagates; the
                        // finally block still closes the document.
                        object InfoObj = Info;
                        ObjectUtils.ReleaseAndNil(ref InfoObj);
                        Info = (TElOfficeSignatureInfo)InfoObj;
                        throw;
                    }
                    // Added in signature order, so the item at SigIndex in FSigList belongs to
                    // handler SigIndex, which the second pass relies on.
                    FSigList.Add(Info);

                    // Parts are appended right after the previous signature's parts, which keeps
                    // each signature's run contiguous for EventProxy. Binary CryptoAPI handlers
                    // add no parts.
                    if (Sig is TElOfficeOpenXMLBaseSignatureHandler)
                    {
                        TElOfficeOpenXMLBaseSignatureHandler OpenXMLSigHandler = Sig as TElOfficeOpenXMLBaseSignatureHandler;
                        for (int PartIndex = 0; PartIndex < OpenXMLSigHandler.SignedPartCount; PartIndex++)
                        {
                            TElOfficeDocumentInfo PartInfo = new TElOfficeDocumentInfo();
                            try
                            {
                                PartInfo.LoadFromPart(OpenXMLSigHandler[PartIndex]);
                                PartInfo.SignatureIndex = SigIndex;
                            }
                            catch (Exception)
                            {
                                object PartObj = PartInfo;
                                ObjectUtils.ReleaseAndNil(ref PartObj);
                                PartInfo = (TElOfficeDocumentInfo)PartObj;
                                throw;
                            }
                            FOfficeDocumentInfoList.Add(PartInfo);
                        }
                    }
                    else
                    {
                        if (Sig is TElOfficeBinaryXMLSignatureHandler)
                        {
                            TElOfficeBinaryXMLSignatureHandler BinaryXMLSigHandler = Sig as TElOfficeBinaryXMLSignatureHandler;
                            for (int EntryIndex = 0; EntryIndex < BinaryXMLSigHandler.SignedEntryCount; EntryIndex++)
                            {
                                TElOfficeDocumentInfo PartInfo = new TElOfficeDocumentInfo();
                                try
                                {
                                    PartInfo.LoadFromPart(BinaryXMLSigHandler[EntryIndex]);
                                    PartInfo.SignatureIndex = SigIndex;
                                }
                                catch (Exception)
                                {
                                    object PartObj = PartInfo;
                                    ObjectUtils.ReleaseAndNil(ref PartObj);
                                    PartInfo = (TElOfficeDocumentInfo)PartObj;
                                    throw;
                                }
                                FOfficeDocumentInfoList.Add(PartInfo);
                            }
                        }
                        else
                        {
                            if (Sig is TElOpenOfficeSignatureHandler)
                            {
                                TElOpenOfficeSignatureHandler OpenOfficeSigHandler = Sig as TElOpenOfficeSignatureHandler;
                                for (int EntryIndex = 0; EntryIndex < OpenOfficeSigHandler.SignedEntryCount; EntryIndex++)
                                {
                                    TElOfficeDocumentInfo PartInfo = new TElOfficeDocumentInfo();
                                    try
                                    {
                                        PartInfo.LoadFromPart(OpenOfficeSigHandler[EntryIndex]);
                                        PartInfo.SignatureIndex = SigIndex;
                                    }
                                    catch (Exception)
                                    {
                                        object PartObj = PartInfo;
                                        ObjectUtils.ReleaseAndNil(ref PartObj);
                                        PartInfo = (TElOfficeDocumentInfo)PartObj;
                                        throw;
                                    }
                                    FOfficeDocumentInfoList.Add(PartInfo);
                                }
                            }
                        }
                    }
                }

                // For each signature, finds the index of its first part by linear search; it stays
                // -1 when the signature has no parts, in which case EventProxy's part loops do not
                // run.
                for (int SigIndex = 0; SigIndex < FDocument.SignatureHandlerCount; SigIndex++)
                {
                    TElOfficeCustomSignatureHandler Sig = FDocument[SigIndex];
                    FSigInfo = FSigList.GetItem(SigIndex);
                    int FirstPart = -1;
                    for (int PartIndex = 0; PartIndex < FOfficeDocumentInfoList.Count; PartIndex++)
                    {
                        if (FOfficeDocumentInfoList.GetItem(PartIndex).GetSignatureIndex() == SigIndex)
                        {
                            FirstPart = PartIndex;
                            break;
                        }
                    }
                    // EventProxy updates FSigInfo through the shared field, so it must point at
                    // this signature's info before the call.
                    EventProxy(Sig, FirstPart);
                    FSigInfo.Result = FResult;
                    if (FResult != 0)
                        FValid = false;
                    // A modification by any one signature is enough to write the document out.
                    if (FOfficeVerifier.DocumentModified)
                        saveDoc = true;
                }
            }
            finally
            {
                // Cleared before teardown, so no Add method can reuse the document while it is
                // being closed.
                FInProcess = false;
                Do_DestroyDocument(saveDoc);
                FOfficeVerifier.DestroyVerifier();
            }
        }

        /// <summary>
        /// Adds a timestamp to the signature at FCurrentSignature. saveDoc turns true only after
        /// the timestamp has been added and written back into the signature, so a failure at any
        /// step leaves the output unwritten. The teardown runs only when Do_BeginSignature opened
        /// the document itself; inside Verify, Verify's own finally closes it.
        /// </summary>
        [ComponentMethod("AddTimestamp")]
        public void AddTimestamp(int TimestampType, string ServerURL)
        {
            bool saveDoc = false;
            try
            {
                Do_BeginSignature();
                FOfficeVerifier.Do_AddTimestamp(TimestampType, ServerURL);
                Do_UpdateSignature();
                saveDoc = true;
            }
            finally
            {
                if (FInSignature)
                {
                    Do_DestroyDocument(saveDoc);
                    FOfficeVerifier.DestroyVerifier();
                }
            }
        }

        /// <summary>
        /// Adds validation data references to the selected XAdES signature, creating the verifier
        /// first. Success, saving and teardown follow the same pattern as AddTimestamp.
        /// </summary>
        [ComponentMethod("AddValidationDataRefs")]
        public void AddValidationDataRefs()
        {
            bool saveDoc = false;
            try
            {
                Do_BeginSignature();
                FOfficeVerifier.CreateVerifier();
                FOfficeVerifier.Do_AddValidationDataRefs();
                Do_UpdateSignature();
                saveDoc = true;
            }
            finally
            {
                if (FInSignature)
                {
                    Do_DestroyDocument(saveDoc);
                    FOfficeVerifier.DestroyVerifier();
                }
            }
        }

        /// <summary>
        /// Same flow as AddValidationDataRefs, but the verifier adds the validation data values
        /// themselves.
        /// </summary>
        [ComponentMethod("AddValidationDataValues")]
        public void AddValidationDataValues()
        {
            bool saveDoc = false;
            try
            {
                Do_BeginSignature();
                FOfficeVerifier.CreateVerifier();
                FOfficeVerifier.Do_AddValidationDataValues();
                Do_UpdateSignature();
                saveDoc = true;
            }
            finally
            {
                if (FInSignature)
                {
                    Do_DestroyDocument(saveDoc);
                    FOfficeVerifier.DestroyVerifier();
                }
            }
        }

        /// <summary>
        /// Same flow again, with the verifier adding validation data for the timestamps.
        /// </summary>
        [ComponentMethod("AddTimestampValidationData")]
        public void AddTimestampValidationData()
        {
            bool saveDoc = false;
            try
            {
                Do_BeginSignature();
                FOfficeVerifier.CreateVerifier();
                FOfficeVerifier.Do_AddTimestampValidationData();
                Do_UpdateSignature();
                saveDoc = true;
            }
            finally
            {
                if (FInSignature)
                {
                    Do_DestroyDocument(saveDoc);
                    FOfficeVerifier.DestroyVerifier();
                }
            }
        }
    }
}
