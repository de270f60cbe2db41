/*
 * XML-based container signature holding one entry per signer and a read-only XML document that
 * starts as null. AddSignatureEntry picks each signer's signature method from the certificate's
 * public key algorithm and discards any previously calculated contents. The entries and, if
 * present, the XML document are freed in Destroy.
 */
using System;
using SBUtils;
using SBLists;
using SBX509;
using SBCustomCertStorage;
using SBXMLCore;

namespace SBASiCContainer
{
	public class TElASiCXAdESSignature : TElASiCSignature
	{
		protected internal ArrayList FSignatureEntries;
		protected internal TElXMLDOMDocument FXMLDocument;
		protected internal TElASiCXAdESSignatureEntry GetSignatureEntries(int Index)
		{
			TElASiCXAdESSignatureEntry
				Result;
			// An out-of-range index yields null, not an exception.
			if ((Index >= 0) && (Index < FSignatureEntries.Count))
				Result = ((FSignatureEntries[Index])) as TElASiCXAdESSignatureEntry;
			else
				Result = null;
			return Result;
		}
		
		protected internal int GetSignatureEntryCount()
		{
			int
				Result = FSignatureEntries.Count;
			return Result;
		}
		
		protected internal void ClearSignatureEntries()
		{
			int i;
			int stop;
			
			stop = FSignatureEntries.Count - 1;
			var stop_ = stop;
			i = 0;
			// Skipped entirely for an empty list.
			if (i <= stop_)
			{
				stop = stop_ + 1;
				do
				{
					((TElASiCXAdESSignatureEntry)(FSignatureEntries[i])).Free();
					i++;
				} while (i != stop);
			}
			
			FSignatureEntries.Clear();
		}
		
		public TElASiCXAdESSignature()
		{
			FSignatureType = TSBASiCSignatureType.astXAdES;
			FSignatureEntries = new ArrayList();
			FXMLDocument = null;
		}
		
		public override void Destroy()
		{
			TElASiCXAdESSignature
				self = this;
			object
				Obj;
			self.ClearSignatureEntries();
			Obj = FSignatureEntries;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FSignatureEntries = (ArrayList)Obj;
			if (FXMLDocument != null)
			{
				Obj = FXMLDocument;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FXMLDocument = (TElXMLDOMDocument)Obj;
			}
			base.Destroy();
		}
		
		public int AddSignatureEntry(TElX509Certificate Certificate, TElCustomCertStorage Chain = null)
		{
			TElASiCXAdESSignature
				self = this;
			TElASiCXAdESSignatureEntry
				Entry;
			int
				Result;
			Entry = new TElASiCXAdESSignatureEntry();
			// Setting a non-null certificate creates the entry's XAdES signer and loads the
			// certificate into it.
			Entry.SigningCertificate = Certificate;
			Entry.SigningCertificateChain = Chain;
			// Certificate must not be null here, because ChooseSignatureMethod reads its
			// PublicKeyAlgorithm; for example, algorithm code 21 gives method 7.
			Entry.SignatureMethod = SBASiCContainer.__Global.ChooseSignatureMethod(Certificate);
			Result = FSignatureEntries.Add(Entry);
			// The signer set has changed, so calculated contents and their archive entry are
			// discarded.
			self.UpdateSignature();
			return Result;
		}
		
		public int SignatureEntryCount
		{
			get
			{
				TElASiCXAdESSignature
					self = this;
				return self.GetSignatureEntryCount();
			}
		}
		
		[System.Runtime.CompilerServices.IndexerName("SignatureEntries")]
		public TElASiCXAdESSignatureEntry this[int Index]
		{
			get
			{
				TElASiCXAdESSignature
					self = this;
				return self.GetSignatureEntries(Index);
			}
		}
		
		public TElXMLDOMDocument XMLDocument
		{
			get { return FXMLDocument; }
		}
	}
}
