/*
 * Processes an encrypted PDF document through the three-step Decrypt sequence. Open loads the
 * input stream into a fresh document, DecryptDocument from the base class runs on it, and Save
 * closes the document and releases everything. The document, the certificate storage and the
 * streams are shared base-class state that Open fills and Save frees, so Save relies on a
 * successful Open. Decryption events raised by the document are forwarded to the owning list, if
 * there is one.
 */
using System;
using System.IO;
using SBSharedRuntime;

namespace SBOfficeSec
{
    [IDClassAttribute("PDFDecryptor", 2054, "")]
    public class TPDFDecryptorClass : TPDFProcessorClass
    {
        protected TPDFDecryptorList FOwner;
        protected TDecryptedMachines FDecryptedMachinesValue;

        protected override void FireDecryptionInfoNeeded(bool[] success)
        {
            // Without an owning list the event is dropped, and the success array stays as the
            // caller passed it.
            if (FOwner == null)
            {
                return;
            }
            FOwner.FireDecryptionInfoNeeded(success);
        }

        protected override void FireRecipientFound(string recipient, byte[] sid, byte[] ski, bool success)
        {
            if (FOwner == null)
            {
                return;
            }
            FOwner.FireRecipientFound(recipient, sid, ski, success);
        }

        protected void Open()
        {
            TPDFDecryptorClass Self = this;
            Self.ClearCertStorage();
            FPDFDocument = new SBPDF.TElPDFDocument();
            try
            {
                FPDFDocument.OwnActivatedSecurityHandlers = true;
                // Handlers are attached before the document is opened, so decryption info requests
                // and temporary-stream creation during loading already reach this object; the PDF
                // file gets its own temporary-stream hook.
                FPDFDocument.OnDecryptionInfoNeeded += new SBPDFCore.TSBPDFDecryptionInfoNeededEvent(InternalDecrInfoNeeded);
                FPDFDocument.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(InternalCreateTemporaryStream);
                FPDFDocument.PDFFile.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(InternalCreateTemporaryStream);
                // The two notifications bracket the load, so listeners get the document both
                // before and after it reads FInStream.
                Self.FireNotification(0, "CPDFDecryptor.BeforeOpenDocument.PDFDocument", FPDFDocument);
                FPDFDocument.Open(FInStream);
                Self.FireNotification(0, "CPDFDecryptor.AfterOpenDocument.PDFDocument", FPDFDocument);
            }
            catch (System.Exception E)
            {
                // On a load failure, the document, streams and certificate storage are freed
                // before the error is reported. This is needed because Decrypt calls Open outside
                // its try block, so Save will not run to clean up.
                object TempVar = FPDFDocument;
                TIDAPIUtils.FreeAndNil(ref TempVar);
                FPDFDocument = (SBPDF.TElPDFDocument)TempVar;
                Self.FreeFStreams(false);
                object TempVar2 = FCertStorage;
                TIDAPIUtils.FreeAndNil(ref TempVar2);
                FCertStorage = (SBCustomCertStorage.TElCustomCertStorage)TempVar2;
                TIDAPIExceptionUtils.HandleBaseSBException(E, "Failed to load the file");
            }
            // A document that is neither encrypted nor already decrypted is rejected after the
            // same cleanup, so nothing is left open when the error is raised.
            if ((!(FPDFDocument.Encrypted)) && (!(FPDFDocument.Decrypted)))
            {
                object TempVar3 = FPDFDocument;
                TIDAPIUtils.FreeAndNil(ref TempVar3);
                FPDFDocument = (SBPDF.TElPDFDocument)TempVar3;
                object TempVar4 = FCertStorage;
                TIDAPIUtils.FreeAndNil(ref TempVar4);
                FCertStorage = (SBCustomCertStorage.TElCustomCertStorage)TempVar4;
                Self.FreeFStreams(false);
                TIDAPIUtils.RaiseError(26214403, "The file is not encrypted");
            }
        }

        protected void Save(bool backup)
        {
            TPDFDecryptorClass Self = this;
            try
            {
                FPDFDocument.Close(backup);
            }
            catch (System.Exception E)
            {
                // A failed close sets the flag to false, so FreeFStreams receives the same value
                // as when decryption failed.
                backup = false;
                TIDAPIExceptionUtils.HandleBaseSBException(E, "Failed to save the file");
            }
            finally
            {
                // The finally block frees the document and the certificate storage on every path,
                // so another Save needs a new Open first.
                object TempVar = FPDFDocument;
                TIDAPIUtils.FreeAndNil(ref TempVar);
                FPDFDocument = (SBPDF.TElPDFDocument)TempVar;
                object TempVar2 = FCertStorage;
                TIDAPIUtils.FreeAndNil(ref TempVar2);
                FCertStorage = (SBCustomCertStorage.TElCustomCertStorage)TempVar2;
                Self.FreeFStreams(backup);
            }
        }

        public string FileNameGet()
        {
            string result = FFileName;
            return result;
        }

        public void FileNameSet(string Value)
        {
            FFileName = Value;
        }

        public Stream StorageGet()
        {
            Stream result = FStorage;
            return result;
        }

        public void StorageSet(Stream Value)
        {
            FStorage = Value;
        }

        public byte[] OutPasswordGet()
        {
            byte[] result = FOutPassword;
            return result;
        }

        public TDecryptedMachines DecryptedMachinesGet()
        {
            TDecryptedMachines result = FDecryptedMachinesValue;
            return result;
        }

        public TPDFDecryptorClass(object Collection, object Item) : base(Collection, Item)
        {
            if (Collection is TPDFDecryptorList)
            {
                FOwner = (TPDFDecryptorList)Collection;
            }
            // Created here and freed in _Destroy; the getter returns this same object.
            FDecryptedMachinesValue = new TDecryptedMachines();
            TInternalAPIUtils.InitializeInternalClasses();
            TIDAPIAutoUpdate.GetAutoUpdate().HandleIDAPIClassCreation();
        }

        public override void _Destroy()
        {
            object TempVar = FDecryptedMachinesValue;
            TIDAPIUtils.FreeAndNil(ref TempVar);
            FDecryptedMachinesValue = (TDecryptedMachines)TempVar;
            base._Destroy();
        }

        [IDMethodAttribute("Decrypt")]
        public void Decrypt()
        {
            TPDFDecryptorClass Self = this;
            bool success = false;
            // The output password is reset before each run, so a value from an earlier call is not
            // reported.
            FOutPassword = TIDAPIUtils.EmptyArray();
            Self.Open();
            try
            {
                Self.DecryptDocument();
                success = true;
            }
            finally
            {
                // success is true only if DecryptDocument returned normally, and it becomes the
                // flag passed to Close and FreeFStreams. An exception from DecryptDocument still
                // reaches Save with false before it propagates.
                Self.Save(success);
            }
        }
    }
}
