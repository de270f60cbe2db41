/*
 * Describes one signer of an XML-based signature: its certificate and chain, a signature method
 * code, a validity state, a verifier, a lazily created XAdES processor, and the references to
 * archive entries it signs. The processor, once requested, is a XAdES signer whose signing
 * certificate list the SigningCertificate setter keeps equal to the current certificate. Each
 * reference takes its hash algorithm from the signature method in force when it is added.
 */
using System;
using SBUtils;
using SBLists;
using SBArcZip;
using SBBaseClasses;
using SBX509;
using SBCustomCertStorage;
using SBXMLSig;
using SBXMLAdESIntf;

namespace SBASiCContainer
{
	public class TElASiCXAdESSignatureEntry : TSBDisposableBase
	{
		protected internal ArrayList FReferences;
		protected internal TElX509Certificate FSigningCertificate;
		protected internal TElCustomCertStorage FSigningCertificateChain;
		protected internal short FSignatureMethod;
		protected internal TSBASiCSignatureValidity FValidity;
		protected internal TElXMLVerifier FVerifier;
		protected internal TElXAdESProcessor FXAdESProcessor;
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
			// An out-of-range index gives null.
			if ((Index >= 0) && (Index < FReferences.Count))
				Result = ((FReferences[Index])) as TElASiCDataObjectReference;
			else
				Result = null;
			return Result;
		}
		
		protected internal TElXAdESProcessor GetXAdESProcessor()
		{
			TElXAdESSigner
				XAdESSigner;
			TElXAdESProcessor
				Result;
			// The signer is created on first access only, so the signing time recorded here is the
			// time of that first access.
			if (FXAdESProcessor == null)
			{
				XAdESSigner = new TElXAdESSigner(null);
				FXAdESProcessor = XAdESSigner;
				XAdESSigner.XAdESVersion = 3;
				XAdESSigner.XAdESForm = 3;
				XAdESSigner.SigningTime = SBUtils.__Global.UTCNow();
				// The signer gets its own in-memory certificate store and is marked as owning it.
				XAdESSigner.SigningCertificates = new TElMemoryCertStorage((SBBaseClasses.Component)null);
				XAdESSigner.OwnSigningCertificates = true;
			}
			
			Result = FXAdESProcessor;
			return Result;
		}
		
		protected internal void SetSigningCertificate(TElX509Certificate Value)
		{
			TElASiCXAdESSignatureEntry
				self = this;
			// Assigning the same certificate again does nothing, so the processor is neither
			// created nor touched.
			if (FSigningCertificate == Value)
				return;
			// Reading XAdESProcessor creates the signer if needed; afterwards the signer's
			// certificate list holds only the new certificate.
			if ((self.XAdESProcessor) is TElXAdESSigner)
			{
				((FXAdESProcessor) as TElXAdESSigner).SigningCertificates.Clear();
				((FXAdESProcessor) as TElXAdESSigner).SigningCertificates.Add(Value, false);
			}
			
			FSigningCertificate = Value;
		}
		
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
		
		public TElASiCXAdESSignatureEntry()
		{
			this.FReferences = new ArrayList();
			this.FSigningCertificate = null;
			this.FSigningCertificateChain = null;
			// Same code that ChooseSignatureMethod returns for unlisted key algorithms.
			this.FSignatureMethod = 2;
			this.FValidity = TSBASiCSignatureValidity.asvUnknown;
			this.FVerifier = null;
			this.FXAdESProcessor = null;
		}
		
		public override void Destroy()
		{
			TElASiCXAdESSignatureEntry
				self = this;
			object
				Obj;
			// References are freed before the verifier and processor; the certificate and chain
			// are only referenced and are not freed.
			self.ClearReferences();
			Obj = FReferences;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FReferences = (ArrayList)Obj;
			if (FVerifier != null)
			{
				Obj = FVerifier;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FVerifier = (TElXMLVerifier)Obj;
			}
			if (FXAdESProcessor != null)
			{
				Obj = FXAdESProcessor;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FXAdESProcessor = (TElXAdESProcessor)Obj;
			}
			base.Destroy();
		}
		
		public int AddReference(TElZipArchiveDirectoryEntry Entry)
		{
			TElASiCDataObjectReference
				Reference;
			int
				Result;
			Reference = new TElASiCDataObjectReference();
			Reference.Entry = Entry;
			// The digest comes from the current SignatureMethod, so changing the method afterwards
			// does not update references already added.
			Reference.HashAlgorithm = SBXMLSec.__Global.DigestMethodToHashAlgorithm(SBXMLSec.__Global.GetDigestMethodFromSignatureMethod(FSignatureMethod));
			Result = FReferences.Add(Reference);
			return Result;
		}
		
		public TElXMLVerifier Verifier
		{
			get { return FVerifier; }
		}
		
		public TElXAdESProcessor XAdESProcessor
		{
			get
			{
				TElASiCXAdESSignatureEntry
					self = this;
				return self.GetXAdESProcessor();
			}
		}
		
		public int ReferenceCount
		{
			get
			{
				TElASiCXAdESSignatureEntry
					self = this;
				return self.GetReferenceCount();
			}
		}
		
		[System.Runtime.CompilerServices.IndexerName("References")]
		public TElASiCDataObjectReference this[int Index]
		{
			get
			{
				TElASiCXAdESSignatureEntry
					self = this;
				return self.GetReferences(Index);
			}
		}
		
		public TElX509Certificate SigningCertificate
		{
			get { return FSigningCertificate; }
			set
			{
				TElASiCXAdESSignatureEntry
					self = this;
				self.SetSigningCertificate(value);
			}
		}
		
		public TElCustomCertStorage SigningCertificateChain
		{
			get { return FSigningCertificateChain; }
			set { FSigningCertificateChain = value; }
		}
		
		public short SignatureMethod
		{
			get { return FSignatureMethod; }
			set { FSignatureMethod = value; }
		}
		
		public TSBASiCSignatureValidity Validity
		{
			get { return FValidity; }
			set { FValidity = value; }
		}
	}
}
