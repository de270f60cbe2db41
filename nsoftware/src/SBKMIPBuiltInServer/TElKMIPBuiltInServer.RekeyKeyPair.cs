/*
 * Serves a KMIP Rekey Key Pair request on the built-in server: it finds an existing private key
 * and the public key it links to, builds attribute sets for a replacement pair, and stores the new
 * pair beside the old one. The request is logged, then checked in order: identifier, object type,
 * archived state, no existing link of type 262, the linked public key, and the offset rules. Each
 * failed check sends FailureResponse and returns with Success still false. The new keys get dates
 * and state from the offset or from the old keys, carry over most stored attributes and take the
 * request templates last, while the old keys lose their Name and gain a type 262 link to their
 * replacement.
 */
using System;

namespace SBKMIPBuiltInServer {
public partial class TElKMIPBuiltInServer : SBKMIPServer.TElKMIPBaseServer  {
	
	protected internal override void DoRekeyKeyPair(SBKMIPOperations.TElKMIPRekeyKeyPairRequest RequestOperation, ref bool Success) {
		string PublicID, PrivateID, PublicUID, PrivateUID;
		DateTime PublicActD, PrivateActD, DeactD, CurDat, NewActD;
		// Set by FindObject to the storage that holds the found object and then passed to every
		// later attribute call; the public key lookup overwrites it.
		short storageID = 0;
		int PrivateIndex, PublicIndex, state, PrivateState, PublicState;
		SBStringList.TElStringList Names;
		SBKMIPAttributes.TElKMIPAttribute Attr;
		SBKMIPAttributes.TElKMIPTemplateAttribute PrivateAttributes, PublicAttributes;
		string S;
		int GroupIndex;
		// Filled by KMIPAttributeName with the index encoded in a storage attribute name, so
		// repeated attributes such as several Link entries can be told apart.
		int AttrIndex = 0;
		object Tmp;
		// Logging only runs when a dumper exists and its level is not zero, and it does not change
		// how the request is processed.
		if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == 0)) {
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "Execution of the request to generate a replacement key pair for an existing public/private key pair" );
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "PrivateKey UniqueIdentifier: " + RequestOperation.PrivateKeyUniqueIdentifier );
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "Offset: " + SBStrUtils.__Global.IntToStr(RequestOperation.OffSet) );
			if (RequestOperation.CommonTemplateAttribute.Count > 0) {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "Common Template Attributes:" );
				var LastIndex = RequestOperation.CommonTemplateAttribute.Count - 1;
				for (GroupIndex = 0; GroupIndex <= LastIndex; GroupIndex++) {
					SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", RequestOperation.CommonTemplateAttribute[GroupIndex]);
				}
			}
			else {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "Common Template Attributes: empty" );
			}
			if (RequestOperation.PrivateKeyTemplateAttribute.Count > 0) {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "PrivateKey Template Attributes:" );
				var LastIndex = RequestOperation.PrivateKeyTemplateAttribute.Count - 1;
				for (GroupIndex = 0; GroupIndex <= LastIndex; GroupIndex++) {
					SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", RequestOperation.PrivateKeyTemplateAttribute[GroupIndex]);
				}
			}
			else {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "PrivateKey Template Attributes: empty" );
			}
			if (RequestOperation.PublicKeyTemplateAttribute.Count > 0) {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "PublicKey Template Attributes:" );
				var LastIndex = RequestOperation.PublicKeyTemplateAttribute.Count - 1;
				for (GroupIndex = 0; GroupIndex <= LastIndex; GroupIndex++) {
					SBKMIPAttributes.__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", RequestOperation.PublicKeyTemplateAttribute[GroupIndex]);
				}
			}
			else {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoRekeyKeyPair", "PublicKey Template Attributes: empty" );
			}
		}
		// Cleared first so every early return below reports failure to the caller.
		Success = false;
		PublicID = "";
		PrivateID = RequestOperation.PrivateKeyUniqueIdentifier;
		// An empty identifier is replaced by the stored placeholder only when placeholder use is
		// enabled; if it is still empty, the request fails.
		if ((PrivateID == "") && FCanUseIDPlaceholder) {
			PrivateID = FIDPlaceholder;
		}
		if (PrivateID == "") {
			FailureResponse(RequestOperation.Operation, SBKMIPConstants.__Global.KMIP_REASON_ITEM_NOT_FOUND, "UniqueIdentifier is empty", RequestOperation.UniqueID, null);
			return;
		}
		PrivateIndex = FindObject(PrivateID, ref storageID);
		if (PrivateIndex == -1) {
			FailureResponse(RequestOperation.Operation, SBKMIPConstants.__Global.KMIP_REASON_ITEM_NOT_FOUND, "Object not found", RequestOperation.UniqueID, null);
			return;
		}
		try {
			// A missing or unreadable Object Type becomes 0, which then fails the private key
			// check below instead of throwing.
			state = GetIntegerValue(GetAttributeValue(storageID, PrivateIndex, "Object Type", 0));
		}
		catch (Exception) {
			state = 0;
		}
		if (state != SBKMIPConstants.__Global.KMIP_OBJTYPE_PRIVATE_KEY) {
			FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be re-keyed", RequestOperation.UniqueID, null);
			return;
		}
		if (ObjectIsArchived(storageID, PrivateIndex)) {
			FailureResponse(RequestOperation.Operation, SBKMIPConstants.__Global.KMIP_REASON_ACT_ARCHIVED, "Object is archived", RequestOperation.UniqueID, null);
			return;
		}
		// Scans the old private key's attributes for Link entries. A link of type 262 makes the
		// key ineligible. Because this method adds exactly such a link to the old key at the end,
		// a key that was re-keyed here once is refused the next time. The public key link supplies
		// PublicID.
		Names = GetAttributeNames(storageID, PrivateIndex);
		try {
			var LastIndex = Names.Count - 1;
			for (GroupIndex = 0; GroupIndex <= LastIndex; GroupIndex++) {
				S = KMIPAttributeName(Names[GroupIndex], ref AttrIndex);
				if (SBStrUtils.__Global.StringEquals(S, "Link")) {
					Attr = AttributeFromByteArray(S, GetAttributeValue(storageID, PrivateIndex, S, AttrIndex), AttrIndex);
					if (Attr != null) {
						try {
							if (((SBKMIPAttributes.TElKMIPLinkAttribute)(Attr)).LinkType == 262) {
								FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be re-keyed", RequestOperation.UniqueID, null);
								return;
							}
							if (((SBKMIPAttributes.TElKMIPLinkAttribute)(Attr)).LinkType == SBKMIPConstants.__Global.KMIP_LINKTYPE_PUBLIC_KEY_LINK) {
								PublicID = ((SBKMIPAttributes.TElKMIPLinkAttribute)(Attr)).ObjectIdentifier;
							}
						}
						finally {
							// FreeAndNil takes a ref object, so the attribute goes through Tmp and
							// the nulled value is cast back.
							Tmp = Attr;
							SBUtils.__Global.FreeAndNil(ref Tmp);
							Attr = (SBKMIPAttributes.TElKMIPAttribute)Tmp;
						}
					}
				}
			}
		}
		finally {
			// The name list is freed even when the early return inside the loop fires.
			Tmp = Names;
			SBUtils.__Global.FreeAndNil(ref Tmp);
			Names = (SBStringList.TElStringList)Tmp;
		}
		// The old public key is required: if the private key has no public key link, or the link
		// target is missing, of the wrong type or archived, the request fails.
		PublicIndex = -1;
		if (PublicID != "") {
			PublicIndex = FindObject(PublicID, ref storageID);
			if (PublicIndex == -1) {
				FailureResponse(RequestOperation.Operation, SBKMIPConstants.__Global.KMIP_REASON_ITEM_NOT_FOUND, "Object not found", RequestOperation.UniqueID, null);
				return;
			}
			try {
				state = GetIntegerValue(GetAttributeValue(storageID, PublicIndex, "Object Type", 0));
			}
			catch (Exception) {
				state = 0;
			}
			if (state != SBKMIPConstants.__Global.KMIP_OBJTYPE_PUBLIC_KEY) {
				FailureResponse(RequestOperation.Operation, 12, "Object specified is not able to be re-keyed", RequestOperation.UniqueID, null);
				return;
			}
			if (ObjectIsArchived(storageID, PublicIndex)) {
				FailureResponse(RequestOperation.Operation, SBKMIPConstants.__Global.KMIP_REASON_ACT_ARCHIVED, "Object is archived", RequestOperation.UniqueID, null);
				return;
			}
		}
		else {
			FailureResponse(RequestOperation.Operation, SBKMIPConstants.__Global.KMIP_REASON_ITEM_NOT_FOUND, "Object not found", RequestOperation.UniqueID, null);
			return;
		}
		// With a positive offset the new dates are computed, so the request may not also give
		// activation or deactivation dates in any of the three templates (failure code 4). Both
		// old keys must also have an Activation Date, since the offset is measured from it
		// (failure code 11).
		if (RequestOperation.OffSet > 0) {
			if ((RequestOperation.CommonTemplateAttribute.GetItemIndexByName("Activation Date", 0) > -1) || (RequestOperation.CommonTemplateAttribute.GetItemIndexByName("Deactivation Date", 0) > -1) || (RequestOperation.PrivateKeyTemplateAttribute.GetItemIndexByName("Activation Date", 0) > -1) || (RequestOperation.PrivateKeyTemplateAttribute.GetItemIndexByName("Deactivation Date", 0) > -1) || (RequestOperation.PublicKeyTemplateAttribute.GetItemIndexByName("Activation Date", 0) > -1) || (RequestOperation.PublicKeyTemplateAttribute.GetItemIndexByName("Deactivation Date", 0) > -1)) {
				FailureResponse(RequestOperation.Operation, 4, "Offset field is not permitted to be specified at the same time as any of the Activation Date or Deactivation Date attributes", RequestOperation.UniqueID, null);
				return;
			}
			if (((GetAttributeNameIndex(storageID, PrivateIndex, StorageAttributeName("Activation Date", 0)) == -1) || (GetAttributeNameIndex(storageID, PublicIndex, StorageAttributeName("Activation Date", 0)) == -1))) {
				FailureResponse(RequestOperation.Operation, 11, "An offset cannot be used to specify new Deactivation Date attribute value since no Activation Date has been specified for the existing key", RequestOperation.UniqueID, null);
				return;
			}
		}
		// The public identifier is generated with the new private identifier as its argument, so
		// the private one must be created first.
		PrivateUID = GenerateUniqueIdentifier("");
		PublicUID = GenerateUniqueIdentifier(PrivateUID);
		CurDat = SBUtils.__Global.DateTimeNow();
		// Both template objects are freed in the finally block on every path, including the
		// failure returns inside the offset branch.
		PrivateAttributes = new SBKMIPAttributes.TElKMIPTemplateAttribute();
		PublicAttributes = new SBKMIPAttributes.TElKMIPTemplateAttribute();
		try {
			PrivateAttributes.AddUniqueIdentifier(PrivateUID);
			PublicAttributes.AddUniqueIdentifier(PublicUID);
			PrivateAttributes.AddInitialDate(CurDat);
			PublicAttributes.AddInitialDate(CurDat);
			PrivateAttributes.AddLastChangeDate(CurDat);
			PublicAttributes.AddLastChangeDate(CurDat);
			// New keys start Pre-Active; only the branch without an offset can move them to Active
			// or Deactivated.
			PrivateState = SBKMIPConstants.__Global.KMIP_STATE_PREACTIVE;
			PublicState = SBKMIPConstants.__Global.KMIP_STATE_PREACTIVE;
			if (RequestOperation.OffSet > 0) {
				try {
					// A failed read is reported like a missing Activation Date. This covers values
					// that exist by name but cannot be parsed as dates.
					PrivateActD = GetDateTimeValue(GetAttributeValue(storageID, PrivateIndex, "Activation Date", 0));
				}
				catch (Exception) {
					FailureResponse(RequestOperation.Operation, 11, "An offset cannot be used to specify new Deactivation Date attribute value since no Activation Date has been specified for the existing key", RequestOperation.UniqueID, null);
					return;
				}
				try {
					PublicActD = GetDateTimeValue(GetAttributeValue(storageID, PublicIndex, "Activation Date", 0));
				}
				catch (Exception) {
					FailureResponse(RequestOperation.Operation, 11, "An offset cannot be used to specify new Deactivation Date attribute value since no Activation Date has been specified for the existing key", RequestOperation.UniqueID, null);
					return;
				}
				// Example: old activation at T, old deactivation at T+10h, now N, offset 3600 s.
				// The new activation is N+1h and the new deactivation is T+10h + (N+1h − T) =
				// N+11h, so the 10-hour lifetime is kept. Each key is shifted by its own old
				// activation date.
				NewActD = SBUtils.__Global.DateTimeAddSeconds(CurDat, RequestOperation.OffSet);
				PrivateAttributes.AddActivationDate(NewActD);
				PublicAttributes.AddActivationDate(NewActD);
				try {
					DeactD = GetDateTimeValue(GetAttributeValue(storageID, PrivateIndex, "Deactivation Date", 0));
					PrivateAttributes.AddDeactivationDate(DeactD + (NewActD - PrivateActD));
				}
				catch (Exception) {
					// An old key without a Deactivation Date gives a new key without one; the
					// error is ignored on purpose.
					;
				}
				try {
					DeactD = GetDateTimeValue(GetAttributeValue(storageID, PublicIndex, "Deactivation Date", 0));
					PublicAttributes.AddDeactivationDate(DeactD + (NewActD - PublicActD));
				}
				catch (Exception) {
					;
				}
			}
			else {
				// Without an offset the old dates are copied unchanged. DeactD also holds the
				// activation date here. An activation not after now sets Active, and the
				// deactivation checks run later so that Deactivated wins when both dates have
				// passed.
				try {
					DeactD = GetDateTimeValue(GetAttributeValue(storageID, PrivateIndex, "Activation Date", 0));
					PrivateAttributes.AddActivationDate(DeactD);
					if (!SBUtils.__Global.DateTimeAfter(DeactD, CurDat)) {
						PrivateState = SBKMIPConstants.__Global.KMIP_STATE_ACTIVE;
					}
				}
				catch (Exception) {
					;
				}
				try {
					DeactD = GetDateTimeValue(GetAttributeValue(storageID, PublicIndex, "Activation Date", 0));
					PublicAttributes.AddActivationDate(DeactD);
					if (!SBUtils.__Global.DateTimeAfter(DeactD, CurDat)) {
						PublicState = SBKMIPConstants.__Global.KMIP_STATE_ACTIVE;
					}
				}
				catch (Exception) {
					;
				}
				try {
					DeactD = GetDateTimeValue(GetAttributeValue(storageID, PrivateIndex, "Deactivation Date", 0));
					PrivateAttributes.AddDeactivationDate(DeactD);
					if (!SBUtils.__Global.DateTimeAfter(DeactD, CurDat)) {
						PrivateState = SBKMIPConstants.__Global.KMIP_STATE_DEACTIVATED;
					}
				}
				catch (Exception) {
					;
				}
				try {
					DeactD = GetDateTimeValue(GetAttributeValue(storageID, PublicIndex, "Deactivation Date", 0));
					PublicAttributes.AddDeactivationDate(DeactD);
					if (!SBUtils.__Global.DateTimeAfter(DeactD, CurDat)) {
						PublicState = SBKMIPConstants.__Global.KMIP_STATE_DEACTIVATED;
					}
				}
				catch (Exception) {
					;
				}
			}
			// The new keys link to each other at index 0. The link of type 263 at index 1 points
			// each new key to the old key it replaces.
			PrivateAttributes.AddState(PrivateState);
			PublicAttributes.AddState(PublicState);
			PrivateAttributes.AddLink(SBKMIPConstants.__Global.KMIP_LINKTYPE_PUBLIC_KEY_LINK, PublicUID, 0);
			PublicAttributes.AddLink(SBKMIPConstants.__Global.KMIP_LINKTYPE_PRIVATE_KEY_LINK, PrivateUID, 0);
			PrivateAttributes.AddLink(263, PrivateID, 1);
			PublicAttributes.AddLink(263, PublicID, 1);
			// Copies the old private key's stored attributes into the new set. Identity, dates,
			// state, links, digest, revocation reason and generator attributes are skipped because
			// they were set above or must not carry over.
			Names = GetAttributeNames(storageID, PrivateIndex);
			try {
				for (GroupIndex = 0; GroupIndex < Names.Count; GroupIndex++) {
					S = KMIPAttributeName(Names[GroupIndex], ref AttrIndex);
					if (!SBStrUtils.__Global.StringEquals(S, "Unique Identifier") && !SBStrUtils.__Global.StringEquals(S, "Initial Date") && !SBStrUtils.__Global.StringEquals(S, "Activation Date") && !SBStrUtils.__Global.StringEquals(S, "Deactivation Date") && !SBStrUtils.__Global.StringEquals(S, "Destroy Date") && !SBStrUtils.__Global.StringEquals(S, "Compromise Occurrence Date") && !SBStrUtils.__Global.StringEquals(S, "Compromise Date") && !SBStrUtils.__Global.StringEquals(S, "Revocation Reason") && !SBStrUtils.__Global.StringEquals(S, "Digest") && !SBStrUtils.__Global.StringEquals(S, "State") && !SBStrUtils.__Global.StringEquals(S, "Link") && !SBStrUtils.__Global.StringEquals(S, "Last Change Date") && !SBStrUtils.__Global.StringEquals(S, "Random Number Generator")) {
						Attr = AttributeFromByteArray(S, GetAttributeValue(storageID, PrivateIndex, S, AttrIndex), AttrIndex);
						if (Attr != null) {
							try {
								// Name moves rather than copies. It is removed from the old key's
								// name list and its stored value is emptied. GroupIndex is stepped
								// back so the entry that shifted into this slot is not skipped.
								if (SBStrUtils.__Global.StringEquals(S, "Name")) {
									PrivateAttributes.Add(Attr);
									Names.RemoveAt(GroupIndex);
									SetAttributeValue(storageID, PrivateIndex, S, AttrIndex, SBUtils.__Global.EmptyArray());
									GroupIndex--;
								}
								else {
									// The usage counter of the copy is reset to its total, so the
									// new key starts with its full usage allowance.
									if (SBStrUtils.__Global.StringEquals(S, "Usage Limits")) {
										((SBKMIPAttributes.TElKMIPUsageLimitsAttribute)(Attr)).ULCount = ((SBKMIPAttributes.TElKMIPUsageLimitsAttribute)(Attr)).ULTotal;
										PrivateAttributes.Add(Attr);
									}
									else {
										PrivateAttributes.Add(Attr);
									}
								}
							}
							finally {
								Tmp = Attr;
								SBUtils.__Global.FreeAndNil(ref Tmp);
								Attr = (SBKMIPAttributes.TElKMIPAttribute)Tmp;
							}
						}
					}
				}
				// Finds the first free Link index on the old key. For example, with Link entries
				// at 0 and 1 the loop stops at 2. The type 262 link to the new key is stored there
				// and its name is added to the list.
				GroupIndex = 0;
				while (Names.IndexOf(StorageAttributeName("Link", GroupIndex)) > -1) {
					GroupIndex++;
				}
				Attr = new SBKMIPAttributes.TElKMIPLinkAttribute(262, PrivateUID, GroupIndex);
				try {
					SetAttributeValue(storageID, PrivateIndex, "Link", GroupIndex, AttributeValueAsByteArray(Attr));
					Names.Add(StorageAttributeName("Link", GroupIndex));
				}
				finally {
					Tmp = Attr;
					SBUtils.__Global.FreeAndNil(ref Tmp);
					Attr = (SBKMIPAttributes.TElKMIPAttribute)Tmp;
				}
				// The changed name list is written back, recording both the Name removal and the
				// new Link entry for the old key.
				SaveAttributeNames(storageID, PrivateIndex, Names);
			}
			finally {
				Tmp = Names;
				SBUtils.__Global.FreeAndNil(ref Tmp);
				Names = (SBStringList.TElStringList)Tmp;
			}
			// Same carry-over for the old public key: its Name moves to the new public key and it
			// gains a type 262 link to PublicUID.
			Names = GetAttributeNames(storageID, PublicIndex);
			try {
				for (GroupIndex = 0; GroupIndex < Names.Count; GroupIndex++) {
					S = KMIPAttributeName(Names[GroupIndex], ref AttrIndex);
					if (!SBStrUtils.__Global.StringEquals(S, "Unique Identifier") && !SBStrUtils.__Global.StringEquals(S, "Initial Date") && !SBStrUtils.__Global.StringEquals(S, "Activation Date") && !SBStrUtils.__Global.StringEquals(S, "Deactivation Date") && !SBStrUtils.__Global.StringEquals(S, "Destroy Date") && !SBStrUtils.__Global.StringEquals(S, "Compromise Occurrence Date") && !SBStrUtils.__Global.StringEquals(S, "Compromise Date") && !SBStrUtils.__Global.StringEquals(S, "Revocation Reason") && !SBStrUtils.__Global.StringEquals(S, "Digest") && !SBStrUtils.__Global.StringEquals(S, "State") && !SBStrUtils.__Global.StringEquals(S, "Link") && !SBStrUtils.__Global.StringEquals(S, "Last Change Date") && !SBStrUtils.__Global.StringEquals(S, "Random Number Generator")) {
						Attr = AttributeFromByteArray(S, GetAttributeValue(storageID, PublicIndex, S, AttrIndex), AttrIndex);
						if (Attr != null) {
							try {
								if (SBStrUtils.__Global.StringEquals(S, "Name")) {
									PublicAttributes.Add(Attr);
									Names.RemoveAt(GroupIndex);
									SetAttributeValue(storageID, PublicIndex, S, AttrIndex, SBUtils.__Global.EmptyArray());
									GroupIndex--;
								}
								else {
									if (SBStrUtils.__Global.StringEquals(S, "Usage Limits")) {
										((SBKMIPAttributes.TElKMIPUsageLimitsAttribute)(Attr)).ULCount = ((SBKMIPAttributes.TElKMIPUsageLimitsAttribute)(Attr)).ULTotal;
										PublicAttributes.Add(Attr);
									}
									else {
										PublicAttributes.Add(Attr);
									}
								}
							}
							finally {
								Tmp = Attr;
								SBUtils.__Global.FreeAndNil(ref Tmp);
								Attr = (SBKMIPAttributes.TElKMIPAttribute)Tmp;
							}
						}
					}
				}
				GroupIndex = 0;
				while (Names.IndexOf(StorageAttributeName("Link", GroupIndex)) > -1) {
					GroupIndex++;
				}
				Attr = new SBKMIPAttributes.TElKMIPLinkAttribute(262, PublicUID, GroupIndex);
				try {
					SetAttributeValue(storageID, PublicIndex, "Link", GroupIndex, AttributeValueAsByteArray(Attr));
					Names.Add(StorageAttributeName("Link", GroupIndex));
				}
				finally {
					Tmp = Attr;
					SBUtils.__Global.FreeAndNil(ref Tmp);
					Attr = (SBKMIPAttributes.TElKMIPAttribute)Tmp;
				}
				SaveAttributeNames(storageID, PublicIndex, Names);
			}
			finally {
				Tmp = Names;
				SBUtils.__Global.FreeAndNil(ref Tmp);
				Names = (SBStringList.TElStringList)Tmp;
			}
			// Request templates are applied after the carried-over attributes. The key-specific
			// template is copied before the common one for each key.
			CopyAttributes(RequestOperation.PrivateKeyTemplateAttribute, PrivateAttributes);
			CopyAttributes(RequestOperation.CommonTemplateAttribute, PrivateAttributes);
			CopyAttributes(RequestOperation.PublicKeyTemplateAttribute, PublicAttributes);
			CopyAttributes(RequestOperation.CommonTemplateAttribute, PublicAttributes);
			// AddKey creates a new storage entry from the old key's entry and returns its index.
			// From here on PrivateIndex and PublicIndex refer to the new keys, not the old ones.
			PrivateIndex = FStorage.AddKey(FStorage[PrivateIndex], true);
			PublicIndex = FStorage.AddKey(FStorage[PublicIndex], false);
			// The public set is saved only if the private save succeeded. Success becomes true
			// only when both are saved and the response with the new identifiers is produced.
			if (SaveAtributes(storageID, PrivateIndex, PrivateAttributes) && SaveAtributes(storageID, PublicIndex, PublicAttributes)) {
				RekeyKeyPair(0, PrivateUID, PublicUID, PrivateAttributes, PublicAttributes, RequestOperation.UniqueID, null, null);
				Success = true;
			}
			else {
				FailureResponse(RequestOperation.Operation, SBKMIPConstants.__Global.KMIP_REASON_GEN_FAILURE, "Error saving data", RequestOperation.UniqueID, null);
			}
		}
		finally {
			// Frees both template sets whether the request succeeded, failed to save or returned
			// early.
			Tmp = PrivateAttributes;
			SBUtils.__Global.FreeAndNil(ref Tmp);
			PrivateAttributes = (SBKMIPAttributes.TElKMIPTemplateAttribute)Tmp;
			Tmp = PublicAttributes;
			SBUtils.__Global.FreeAndNil(ref Tmp);
			PublicAttributes = (SBKMIPAttributes.TElKMIPTemplateAttribute)Tmp;
		}
	}
}
}
