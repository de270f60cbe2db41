/*
 * Holds a CMS-based container signature with one entry object per signer. Each entry added through
 * AddSignatureEntry gets a new signature slot in the shared CMS message and keeps that slot's
 * index. The entry list and the message's signatures are cleared together, and adding a signer
 * discards any contents already calculated.
 */
using System;
using SBUtils;
using SBLists;
using SBBaseClasses;
using SBX509;
using SBCustomCertStorage;
using SBCMS;

namespace SBASiCContainer
{
	public class TElASiCCAdESSignature : TElASiCSignature
	{
		protected internal SBCMS.TElSignedCMSMessage FCMSMessage;
		protected internal ArrayList FSignatureEntries;
		protected internal int GetSignatureEntryCount()
		{
			int
				Result = FSignatureEntries.Count;
			return Result;
		}
		
		protected internal TElASiCCAdESSignatureEntry GetSignatureEntries(int Index)
		{
			TElASiCCAdESSignatureEntry
				Result;
			// An out-of-range index gives null rather than an exception.
			if ((Index >= 0) && (Index < FSignatureEntries.Count))
				Result = ((FSignatureEntries[Index])) as TElASiCCAdESSignatureEntry;
			else
				Result = null;
			return Result;
		}
		
		protected internal void ClearSignatureEntries()
		{
			int i;
			int stop;
			
			stop = FSignatureEntries.Count - 1;
			var stop_ = stop;
			i = 0;
			// The guard skips the loop for an empty list, where the stop value would be -1.
			if (i <= stop_)
			{
				stop = stop_ + 1;
				do
				{
					((TElASiCCAdESSignatureEntry)(FSignatureEntries[i])).Free();
					i++;
				} while (i != stop);
			}
			
			FSignatureEntries.Clear();
			// The CMS message's signatures are cleared as well, so the message keeps no signature
			// without a matching entry.
			FCMSMessage.ClearSignatures();
		}
		
		public TElASiCCAdESSignature()
		{
			FCMSMessage = new SBCMS.TElSignedCMSMessage();
			FSignatureEntries = new ArrayList();
			FSignatureType = TSBASiCSignatureType.astCAdES;
		}
		
		public override void Destroy()
		{
			TElASiCCAdESSignature
				self = this;
			object
				Obj;
			// Entries are cleared before the CMS message is freed, because ClearSignatureEntries
			// also calls into that message.
			self.ClearSignatureEntries();
			Obj = FCMSMessage;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCMSMessage = (SBCMS.TElSignedCMSMessage)Obj;
			Obj = FSignatureEntries;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FSignatureEntries = (ArrayList)Obj;
			base.Destroy();
		}
		
		public int AddSignatureEntry(TElX509Certificate Certificate, TElCustomCertStorage Chain = null)
		{
			TElASiCCAdESSignature
				self = this;
			TElASiCCAdESSignatureEntry
				Entry;
			int
				Result;
			Entry = new TElASiCCAdESSignatureEntry();
			// The entry keeps both the index of its new CMS signature slot and a reference to the
			// signature in that slot.
			Entry.FSignatureIdx = FCMSMessage.AddSignature();
			Entry.Signature = FCMSMessage[Entry.FSignatureIdx];
			Entry.SigningCertificate = Certificate;
			Entry.SigningCertificateChain = Chain;
			Entry.RemoteSign = false;
			// Every new signer starts with a commitment type indication marked as included, with
			// proof of origin and proof of creation set.
			Entry.Signature.CommitmentTypeIndication.Included = true;
			Entry.Signature.CommitmentTypeIndication.ProofOfOrigin = true;
			Entry.Signature.CommitmentTypeIndication.ProofOfCreation = true;
			Result = FSignatureEntries.Add(Entry);
			// The signer set has changed, so previously calculated contents and their archive
			// entry are dropped.
			self.UpdateSignature();
			return Result;
		}
		
		public SBCMS.TElSignedCMSMessage CMSMessage
		{
			get { return FCMSMessage; }
		}
		
		public int SignatureEntryCount
		{
			get
			{
				TElASiCCAdESSignature
					self = this;
				return self.GetSignatureEntryCount();
			}
		}
		
		[System.Runtime.CompilerServices.IndexerName("SignatureEntries")]
		public TElASiCCAdESSignatureEntry this[int Index]
		{
			get
			{
				TElASiCCAdESSignature
					self = this;
				return self.GetSignatureEntries(Index);
			}
		}
	}
}
