/*
 * Wraps one OpenPGP signature packet entity and its trust packet, and exposes the packet's fields
 * and subpackets as typed properties. A signature built from an existing entity is read-only:
 * setters and hashed subpacket additions throw. A signature made with the default constructor can
 * be edited. Most getters branch on the packet version: versions 2 and 3 use fixed fields or
 * defaults, version 4 reads the first matching subpacket through GetExtensionByType, and any other
 * version throws. One-pass packets go out through the FOnWrite callback, which SaveOnePassToStream
 * swaps for a stream adapter for the length of one call.
 */
using System;
using SBUtils;
using SBPGPUtils;
using SBPGPExceptions;
using SBTypes;
using SBPGPEntities;
using SBBaseClasses;
using System.IO;
#pragma warning disable CS0109
#pragma warning disable CS0219
namespace SBPGPKeys
{
	[PopulateAsyncMethods(true)]
	public class TElPGPSignature : TSBDisposableBase
	{
		/// <summary>
		/// SetUseOldPackets keeps this flag in step with FSignature.OldPacket, and the
		/// UseOldPackets getter reads this copy.
		/// </summary>
		internal bool FUseOldPackets;
		
		/// <summary>
		/// True for signatures built from an entity, or assigned from a read-only one. It decides
		/// how CreationTime and SignerKeyID read the packet, blocks the setters and hashed
		/// AddExtension calls, and is required by SaveToStream and SaveOnePass.
		/// </summary>
		internal bool FReadOnly;
		
		/// <summary>
		/// Owned by this object and freed in Destroy. Assign and Update overwrite its contents but
		/// do not replace the instance.
		/// </summary>
		internal TElPGPTrust FTrust;
		
		internal TElPGPSignatureEntity FSignature;
		
		/// <summary>
		/// The write callback used by SaveOnePass. While it is null, SaveOnePass writes nothing.
		/// </summary>
		internal TSBPGPWriteEvent FOnWrite;
		
		/// <summary>
		/// Only stored here, through the Validated property, and copied by Assign.
		/// </summary>
		internal bool FValidated;
		
		internal bool FStrictlyValid;
		
		/// <summary>
		/// For a read-only version 4 signature the creation time subpacket is required, and a
		/// missing one throws. For an editable signature no version check is made, and a missing
		/// subpacket yields the empty date instead.
		/// </summary>
		internal DateTime GetCreationTime()
		{
			TElPGPCreationTimeSignatureSubpacket FTimeSubpacket;
			DateTime result = default(DateTime);
			if (FReadOnly)
			{
				if (FSignature.Version == 3 || FSignature.Version == 2)
				{
					result = FSignature.CreationTime;
				}
				else if (FSignature.Version == 4)
				{
					FTimeSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seCreationTime, 0) as TElPGPCreationTimeSignatureSubpacket);
					if (FTimeSubpacket != null)
					{
						result = FTimeSubpacket.CreationTime;
					}
					else
					{
						throw new EElPGPInvalidSignatureException("Invalid signature subpackets");
					}
				}
				else
				{
					throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
				}
			}
			else
			{
				// The count check lets a freshly built signature with no creation time read as
				// empty rather than throwing.
				if (GetExtensionCount(TSBPGPSignatureExtension.seCreationTime) > 0)
				{
					FTimeSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seCreationTime, 0) as TElPGPCreationTimeSignatureSubpacket);
					result = FTimeSubpacket.CreationTime;
				}
				else
				{
					result = SBUtils.__Global.EmptyDateTime();
				}
			}
			return result;
		}
		
		/// <summary>
		/// Returns 0 when there is no expiration, both for version 2 and 3 packets and for version
		/// 4 packets without the subpacket. Unlike CreationTime, this getter does not branch on
		/// FReadOnly.
		/// </summary>
		internal int GetExpirationTime()
		{
			TElPGPExpirationTimeSignatureSubpacket FTimeSubpacket;
			int result = 0;
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = 0;
			}
			else if (FSignature.Version == 4)
			{
				// Only the first expiration time subpacket (index 0) is consulted, even when more
				// are present.
				FTimeSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seExpirationTime, 0) as TElPGPExpirationTimeSignatureSubpacket);
				if (FTimeSubpacket != null)
				{
					result = FTimeSubpacket.ExpirationTime;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		internal int GetHashAlgorithm()
		{
			int result = 0;
			result = FSignature.HashAlgorithm;
			return result;
		}
		
		/// <summary>
		/// Same pattern as GetExpirationTime, but reads the key expiration subpacket. 0 stands for
		/// no value.
		/// </summary>
		internal int GetKeyExpirationTime()
		{
			TElPGPKeyExpirationTimeSignatureSubpacket FTimeSubpacket;
			int result = 0;
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = 0;
			}
			else if (FSignature.Version == 4)
			{
				FTimeSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seKeyExpirationTime, 0) as TElPGPKeyExpirationTimeSignatureSubpacket);
				if (FTimeSubpacket != null)
				{
					result = FTimeSubpacket.Expires;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		/// <summary>
		/// Ensures there is one hashed, non-critical creation time subpacket and writes the value
		/// into the first one. Repeated calls reuse it instead of adding duplicates.
		/// </summary>
		internal void SetCreationTime(DateTime Value)
		{
			TElPGPCreationTimeSignatureSubpacket FTimeSubpacket;
			if (!FReadOnly)
			{
				if (GetExtensionCount(TSBPGPSignatureExtension.seCreationTime) == 0)
				{
					AddExtension(TSBPGPSignatureExtension.seCreationTime, true, false);
				}
				FTimeSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seCreationTime, 0) as TElPGPCreationTimeSignatureSubpacket);
				FTimeSubpacket.CreationTime = Value;
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Signature is in read-only state");
			}
		}
		
		internal void SetHashAlgorithm(int Value)
		{
			if (!FReadOnly)
			{
				FSignature.HashAlgorithm = Value;
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Signature is in read-only state");
			}
		}
		
		/// <summary>
		/// Same add-if-missing pattern as SetCreationTime, applied to the key expiration subpacket.
		/// </summary>
		internal void SetKeyExpirationTime(int Value)
		{
			TElPGPKeyExpirationTimeSignatureSubpacket FTimeSubpacket;
			if (!FReadOnly)
			{
				if (GetExtensionCount(TSBPGPSignatureExtension.seKeyExpirationTime) == 0)
				{
					AddExtension(TSBPGPSignatureExtension.seKeyExpirationTime, true, false);
				}
				FTimeSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seKeyExpirationTime, 0) as TElPGPKeyExpirationTimeSignatureSubpacket);
				FTimeSubpacket.Expires = Value;
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Signature is in read-only state");
			}
		}
		
		internal byte GetVersion()
		{
			byte result = 0;
			result = FSignature.Version;
			return result;
		}
		
		/// <summary>
		/// Only 3 or 4 are accepted, so version 2, which the getters can read from parsed data,
		/// cannot be set. No read-only check is made here.
		/// </summary>
		internal void SetVersion(byte Value)
		{
			if (Value == 3 || Value == 4)
			{
				FSignature.Version = Value;
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
		}
		
		/// <summary>
		/// A version 4 signature without an exportable subpacket counts as exportable, as versions
		/// 2 and 3 always do.
		/// </summary>
		internal bool GetExportable()
		{
			TElPGPExportableCertificationSignatureSubpacket FExpSubpacket;
			bool result = false;
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = true;
			}
			else if (FSignature.Version == 4)
			{
				FExpSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seExportable, 0) as TElPGPExportableCertificationSignatureSubpacket);
				if (FExpSubpacket != null)
				{
					result = FExpSubpacket.Exportable;
				}
				else
				{
					result = true;
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		/// <summary>
		/// Defaults to true when the subpacket is absent, matching the version 2 and 3 case.
		/// </summary>
		internal bool GetRevocable()
		{
			TElPGPRevocableSignatureSubpacket FRevSubpacket;
			bool result = false;
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = true;
			}
			else if (FSignature.Version == 4)
			{
				FRevSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seRevocable, 0) as TElPGPRevocableSignatureSubpacket);
				if (FRevSubpacket != null)
				{
					result = FRevSubpacket.Revocable;
				}
				else
				{
					result = true;
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		/// <summary>
		/// TrustLevel and TrustAmount read the same trust subpacket, and both return 0 when it is
		/// absent.
		/// </summary>
		internal byte GetTrustLevel()
		{
			TElPGPTrustSignatureSubpacket FTrustSubpacket;
			byte result = 0;
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = 0;
			}
			else if (FSignature.Version == 4)
			{
				FTrustSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seTrust, 0) as TElPGPTrustSignatureSubpacket);
				if (FTrustSubpacket != null)
				{
					result = FTrustSubpacket.Level;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		internal byte GetTrustAmount()
		{
			TElPGPTrustSignatureSubpacket FTrustSubpacket;
			byte result = 0;
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = 0;
			}
			else if (FSignature.Version == 4)
			{
				FTrustSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seTrust, 0) as TElPGPTrustSignatureSubpacket);
				if (FTrustSubpacket != null)
				{
					result = FTrustSubpacket.Amount;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		/// <summary>
		/// False unless a version 4 signature carries a primary user ID subpacket.
		/// </summary>
		internal bool GetPrimaryUserID()
		{
			TElPGPPrimaryUserIDSignatureSubpacket FPrimarySubpacket;
			bool result = false;
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = false;
			}
			else if (FSignature.Version == 4)
			{
				FPrimarySubpacket = (GetExtensionByType(TSBPGPSignatureExtension.sePrimaryUserID, 0) as TElPGPPrimaryUserIDSignatureSubpacket);
				if (FPrimarySubpacket != null)
				{
					result = FPrimarySubpacket.Primary;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		/// <summary>
		/// The string getters from here down return an empty string when the subpacket is absent or
		/// the version is 2 or 3.
		/// </summary>
		internal string GetPolicyURL()
		{
			TElPGPPolicyURLSignatureSubpacket FPolicyURLSubpacket;
			string result = "";
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = "";
			}
			else if (FSignature.Version == 4)
			{
				FPolicyURLSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.sePolicyURL, 0) as TElPGPPolicyURLSignatureSubpacket);
				if (FPolicyURLSubpacket != null)
				{
					result = FPolicyURLSubpacket.URL;
				}
				else
				{
					result = "";
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		internal string GetSignerUserID()
		{
			TElPGPSignersUserIDSignatureSubpacket FIdSubpacket;
			string result = "";
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = "";
			}
			else if (FSignature.Version == 4)
			{
				FIdSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seSignerUserID, 0) as TElPGPSignersUserIDSignatureSubpacket);
				if (FIdSubpacket != null)
				{
					result = FIdSubpacket.UserID;
				}
				else
				{
					result = "";
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		internal string GetReasonForRevocation()
		{
			TElPGPReasonForRevocationSignatureSubpacket FRevSubpacket;
			string result = "";
			if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = "";
			}
			else if (FSignature.Version == 4)
			{
				FRevSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seReasonForRevocation, 0) as TElPGPReasonForRevocationSignatureSubpacket);
				if (FRevSubpacket != null)
				{
					result = FRevSubpacket.Comment;
				}
				else
				{
					result = "";
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		/// <summary>
		/// Counts every regular expression subpacket, hashed or not.
		/// </summary>
		internal int GetRegularExpressionCount()
		{
			int result = 0;
			result = GetExtensionCount(TSBPGPSignatureExtension.seRegExp);
			return result;
		}
		
		internal int GetSignatureClass()
		{
			int result = 0;
			result = FSignature.SignatureClass;
			return result;
		}
		
		/// <summary>
		/// Maps signature classes 16 to 19 onto 0 to 3; for example, class 18 gives 2. Any other
		/// class also yields 0, the same as class 16, so check IsUserCertification before relying
		/// on the result.
		/// </summary>
		internal int GetCertificationType()
		{
			int result = 0;
			if (FSignature.SignatureClass == 16)
			{
				result = 0;
			}
			else if (FSignature.SignatureClass == 17)
			{
				result = 1;
			}
			else if (FSignature.SignatureClass == 18)
			{
				result = 2;
			}
			else if (FSignature.SignatureClass == 19)
			{
				result = 3;
			}
			else result = 0;
			return result;
		}
		
		internal void SetUseOldPackets(bool Value)
		{
			FUseOldPackets = Value;
			FSignature.OldPacket = Value;
		}
		/// <summary>
		/// An out-of-range index returns null instead of throwing. For example, with 3 subpackets,
		/// Index 3 or -1 gives null.
		/// </summary>
		public TElPGPSignatureSubpacket GetExtensions(int Index)
		{
			TElPGPSignatureSubpacket result = null;
			if (Index < 0 || Index >= FSignature.Subpackets.Count)
			{
				result = null;
			}
			else
			{
				result = (FSignature.Subpackets[Index] as TElPGPSignatureSubpacket);
			}
			return result;
		}
		
		/// <summary>
		/// Two signatures match when they share a public-key algorithm and signer key ID and have
		/// byte-equal signature material. Algorithms 1, 3 and 100 compare one material value,
		/// algorithms 17, 19 and 20 compare two, and all others compare none, so only algorithm and
		/// key ID decide.
		/// </summary>
		protected internal bool Compare(TElPGPSignature Source)
		{
			int FIndex;
			byte[] FMaterial1 = null;
			byte[] FMaterial2 = null;
			int FLength = 0;
			int FParamCount = 0;
			byte[] FSigKeyID1 = new byte[8];
			byte[] FSigKeyID2 = new byte[8];
			SBUtils.__Global.SetLength(ref FMaterial1, 0);
			SBUtils.__Global.SetLength(ref FMaterial2, 0);
			bool result = false;
			if (FSignature.PublicKeyAlgorithm != Source.FSignature.PublicKeyAlgorithm)
			{
				return result;
			}
			// SignerKeyID gives eight zero bytes for editable signatures, so two editable
			// signatures pass this check whenever their algorithms agree.
			FSigKeyID1 = SignerKeyID();
			FSigKeyID2 = Source.SignerKeyID();
			if (!SBPGPUtils.__Global.CompareKeyID(FSigKeyID1, FSigKeyID2))
			{
				return result;
			}

			int FAlgorithm = (int)FSignature.PublicKeyAlgorithm;

			if (FAlgorithm == 1 || FAlgorithm == 3)
			{
				FParamCount = 1;
			}
			else if (FAlgorithm == 17)
			{
				FParamCount = 2;
			}

			else if (FAlgorithm == 19)
			{
				FParamCount = 2;
			}

			else if (FAlgorithm == 20)
			{
				FParamCount = 2;
			}

			else if (FAlgorithm == 100)
			{
				FParamCount = 1;
			}

			else
			{
				FParamCount = 0;
			}

			// Turns the count into the last index of the loop. A count of 0 becomes -1, and the
			// loop body never runs.
			FParamCount--;
			for (FIndex = 0;
				FIndex <= FParamCount;
				FIndex++)
			{
				if (FIndex == 0)
				{
					FMaterial1 = FSignature.SignatureMaterial.Value0;
					FMaterial2 = Source.FSignature.SignatureMaterial.Value0;
				}
				else
				{
					FMaterial1 = FSignature.SignatureMaterial.Value1;
					FMaterial2 = Source.FSignature.SignatureMaterial.Value1;
				}
				// A null material counts as length 0, so two null values compare equal and null
				// never matches a non-empty value.
				FLength = (FMaterial1 != null ? FMaterial1.Length : 0);
				if (FLength != (FMaterial2 != null ? FMaterial2.Length : 0))
				{
					return result;
				}
				// CompareMem runs only for non-empty material, because the lengths are already
				// known to be equal.
				if (FLength > 0 && !SBUtils.__Global.CompareMem(FMaterial1, 0, FMaterial2, 0, FLength))
				{
					return result;
				}
			}
			result = true;
			return result;
		}
		
		/// <summary>
		/// Copies the source's trust only when its flags are non-zero, so a source without trust
		/// data does not wipe existing trust.
		/// </summary>
		protected internal void Update(TElPGPSignature Source)
		{
			if (Source.FTrust.FTrust.Flags != 0)
			{
				FTrust.Assign(Source.FTrust);
			}
		}
		
		protected internal bool GetTextSignature()
		{
			bool result = false;
			// Editable signatures never report as text signatures, even with class 1. The null
			// check covers a signature whose entity has already been freed.
			result = FSignature != null && FReadOnly && (FSignature.SignatureClass == 1);
			return result;
		}
		
		protected internal bool GetRevocation()
		{
			bool result = false;
			// True for class 32, 40 or 48, through the three Is...Revocation checks.
			result = IsKeyRevocation() || IsSubkeyRevocation() || IsUserRevocation();
			return result;
		}
		
		/// <summary>
		/// Starts editable, with hash algorithm 2 and no subpackets. The version keeps whatever
		/// default the new entity has.
		/// </summary>
		public TElPGPSignature()
		{
			FSignature = new TElPGPSignatureEntity();
			FTrust = new TElPGPTrust();
			FSignature.HashAlgorithm = 2;
			FReadOnly = false;
			FValidated = false;
			FStrictlyValid = false;
		}
		
		/// <summary>
		/// Runs the default constructor first, so FSignature and FTrust exist before Assign fills
		/// the entity, and then locks the signature.
		/// </summary>
		public TElPGPSignature(TElPGPSignatureEntity Entity) : this()
		{
			FSignature.Assign(Entity);
			FReadOnly = true;
    	}
		
		/// <summary>
		/// FreeAndNil works on an object reference, so each field goes through a local and is cast
		/// back, which leaves the fields null after freeing.
		/// </summary>
		public override void Destroy()
		{
			object o = FSignature;
			SBUtils.__Global.FreeAndNil(ref o);
			FSignature = (TElPGPSignatureEntity) o;
			o = FTrust;
			SBUtils.__Global.FreeAndNil(ref o);
			FTrust = (TElPGPTrust) o;
			base.Destroy();
		}
		
		/// <summary>
		/// The parameter is already typed, so the check only rejects null, which throws an invalid
		/// type cast. FUseOldPackets and FOnWrite keep this instance's values.
		/// </summary>
		public void Assign(TElPGPSignature Source)
		{
			if (!((Source is TElPGPSignature)))
			{
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			}
			FSignature.Assign(Source.FSignature);
			FTrust.Assign(Source.FTrust);
			FReadOnly = Source.FReadOnly;
			FValidated = Source.FValidated;
			FStrictlyValid = Source.FStrictlyValid;
		}
		
		/// <summary>
		/// Only read-only signatures are written. For an editable one the call writes nothing and
		/// reports nothing.
		/// </summary>
		public void SaveToStream(Stream Stream)
		{
			if (FReadOnly)
			{
				FSignature.SaveToStream(Stream);
			}
		}
		
		/// <summary>
		/// Builds a version 3 one-pass packet from this signature's class, hash, public-key
		/// algorithm and signer key ID, and writes it through FOnWrite. Save receives nulls because
		/// output goes only through the callback. Nothing is written unless a callback is set and
		/// the signature is read-only.
		/// </summary>
		public void SaveOnePass(bool Nested = false)
		{
			TElPGPOnePassSignatureEntity FPacket;
			if (FOnWrite != null && FReadOnly)
			{
				FPacket = new TElPGPOnePassSignatureEntity();
				try
				{
					FPacket.Version = 3;
					FPacket.SignatureClass = FSignature.SignatureClass;
					FPacket.HashAlgorithm = FSignature.HashAlgorithm;
					FPacket.PublicKeyAlgorithm = FSignature.PublicKeyAlgorithm;
					FPacket.KeyID = SignerKeyID();
					// The flag is inverted on the packet: Nested true writes 0, and false writes
					// 1.
					if (Nested)
					{
						FPacket.Nested = 0;
					}
					else
					{
						FPacket.Nested = 1;
					}
					FPacket.FOnWrite = FOnWrite;
					FPacket.Save(null, null);
				}
				finally
				{
					object o = FPacket;
					SBUtils.__Global.FreeAndNil(ref o);
					FPacket = (TElPGPOnePassSignatureEntity) o;
				}
			}
		}
		
		/// <summary>
		/// The caller's callback is saved and restored in finally, so an exception during the write
		/// leaves FOnWrite as it was and the adapter is still freed.
		/// </summary>
		public void SaveOnePassToStream(Stream Stream, bool Nested = false)
		{
			TSBPGPWriteEvent FMethod;
			TElPGPStreamIO Adapter;
			FMethod = FOnWrite;
			Adapter = new TElPGPStreamIO(Stream);
			try
			{
				FOnWrite = Adapter.Write;
				SaveOnePass(Nested);
			}
			finally
			{
				FOnWrite = FMethod;
				object o = Adapter;
				SBUtils.__Global.FreeAndNil(ref o);
				Adapter = (TElPGPStreamIO) o;
			}
		}
		
		/// <summary>
		/// Each Is... check below tests FSignature.SignatureClass against fixed class numbers and
		/// reads no subpackets.
		/// </summary>
		public bool IsKeyRevocation()
		{
			bool result = false;
			result = (FSignature.SignatureClass == 32);
			return result;
		}
		
		public bool IsSubkeyRevocation()
		{
			bool result = false;
			result = (FSignature.SignatureClass == 40);
			return result;
		}
		
		public bool IsUserRevocation()
		{
			bool result = false;
			result = (FSignature.SignatureClass == 48);
			return result;
		}
		
		/// <summary>
		/// Class 0 or 1. IsTextSignature narrows this to class 1 on read-only signatures.
		/// </summary>
		public bool IsDocumentSignature()
		{
			bool result = false;
			result = ((FSignature.SignatureClass == 0) || (FSignature.SignatureClass == 1));
			return result;
		}
		
		public bool IsUserCertification()
		{
			bool result = false;
			result =
				((FSignature.SignatureClass == 16) ||
				(FSignature.SignatureClass == 17) ||
				(FSignature.SignatureClass == 18) ||
				(FSignature.SignatureClass == 19));
			return result;
		}
		
		public bool IsSubkeyBinding()
		{
			bool result = false;
			result = FSignature.SignatureClass == 24;
			return result;
		}
		
		/// <summary>
		/// An editable signature gives eight zero bytes. Versions 2 and 3 give the entity's KeyID
		/// field. Version 4 gives the issuer subpacket's key ID, or zeros if that subpacket is
		/// absent. Any other version throws.
		/// </summary>
		public byte[] SignerKeyID()
		{
			TElPGPIssuerKeyIDSignatureSubpacket FIssuerSubpacket;
			byte[] result = new byte[8];
			if (!FReadOnly)
			{
				SBUtils.__Global.ZeroMemory(result);
			}
			else if (FSignature.Version == 3 || FSignature.Version == 2)
			{
				result = FSignature.KeyID;
			}
			else if (FSignature.Version == 4)
			{
				FIssuerSubpacket = (GetExtensionByType(TSBPGPSignatureExtension.seIssuerKeyID, 0) as TElPGPIssuerKeyIDSignatureSubpacket);
				if (FIssuerSubpacket != null)
				{
					result = FIssuerSubpacket.KeyID;
				}
				else
				{
					SBUtils.__Global.ZeroMemory(result);
				}
			}
			else
			{
				throw new EElPGPInvalidSignatureException("Unknown PGP signature version");
			}
			return result;
		}
		
		/// <summary>
		/// Read-only signatures may still receive unhashed subpackets. Returns the new subpacket's
		/// index from Subpackets.Add, or -1 when ExtType has no case below, for example
		/// seUndefined. Duplicates are not checked.
		/// </summary>
		public int AddExtension(TSBPGPSignatureExtension ExtType, bool Hashed = true, bool Critical = false)
		{
			TElPGPSignatureSubpacket FNewExt;
			int result = 0;
			if (FReadOnly && Hashed)
			{
				throw new EElPGPInvalidSignatureException("Signature is in read-only state");
			}
			result = -1;
			FNewExt = null;

			switch (ExtType)
			{

				case TSBPGPSignatureExtension.seCreationTime:
						{
							FNewExt = new TElPGPCreationTimeSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seExpirationTime:
						{
							FNewExt = new TElPGPExpirationTimeSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seExportable:
						{
							FNewExt = new TElPGPExportableCertificationSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seTrust:
						{
							FNewExt = new TElPGPTrustSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seRegExp:
						{
							FNewExt = new TElPGPRegularExpressionSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seRevocable:
						{
							FNewExt = new TElPGPRevocableSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seKeyExpirationTime:
						{
							FNewExt = new TElPGPKeyExpirationTimeSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.sePreferredSymAlg:
						{
							FNewExt = new TElPGPPreferredSymmetricAlgorithmsSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seRevocationKey:
						{
							FNewExt = new TElPGPRevocationKeySignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seIssuerKeyID:
						{
							FNewExt = new TElPGPIssuerKeyIDSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seNotationData:
						{
							FNewExt = new TElPGPNotationDataSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.sePreferredHashAlg:
						{
							FNewExt = new TElPGPPreferredHashAlgorithmsSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.sePreferredComprAlg:
						{
							FNewExt = new TElPGPPreferredCompressionAlgorithmsSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seKeyServerPreferences:
						{
							FNewExt = new TElPGPKeyServerPreferencesSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.sePreferredKeyServer:
						{
							FNewExt = new TElPGPPreferredKeyServerSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.sePrimaryUserID:
						{
							FNewExt = new TElPGPPrimaryUserIDSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.sePolicyURL:
						{
							FNewExt = new TElPGPPolicyURLSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seKeyFlags:
						{
							FNewExt = new TElPGPKeyFlagsSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seSignerUserID:
						{
							FNewExt = new TElPGPSignersUserIDSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seReasonForRevocation:
						{
							FNewExt = new TElPGPReasonForRevocationSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seFeatures:
						{
							FNewExt = new TElPGPFeaturesSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seTarget:
						{
							FNewExt = new TElPGPTargetSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seEmbeddedSig:
						{
							FNewExt = new TElPGPEmbeddedSignatureSignatureSubpacket();
							break;
						}

				case TSBPGPSignatureExtension.seX509Certificate:
						{
							FNewExt = new TElPGPX509SignatureSubpacket();
							break;
						}
			}

			// Without a matching case FNewExt stays null, nothing is added, and the -1 result
			// stands.
			if (FNewExt != null)
			{
				FNewExt.Hashed = Hashed;
				FNewExt.Critical = Critical;
				result = FSignature.Subpackets.Add(FNewExt);
				// The subpacket list now holds the new object, so the local reference is dropped.
				FNewExt = null;
			}
			return result;
		}
		
		/// <summary>
		/// Converts the extension kind to its subpacket type code and asks for the Index-th
		/// subpacket of that type. Index counts only subpackets of that type, not positions in the
		/// whole list.
		/// </summary>
		public TElPGPSignatureSubpacket GetExtensionByType(TSBPGPSignatureExtension ExtType, int Index = 0)
		{
			byte FSubpacketType;
			TElPGPSignatureSubpacket result = null;
			FSubpacketType = SBPGPUtils.__Global.GetSigSubpktTypeByExtension(ExtType);
			result = FSignature.Subpackets.GetSubpacket(FSubpacketType, Index);
			return result;
		}
		
		/// <summary>
		/// With seUndefined, returns the total number of subpackets. Otherwise counts subpackets
		/// with the matching type code and skips null entries.
		/// </summary>
		public int GetExtensionCount(TSBPGPSignatureExtension ExtType = TSBPGPSignatureExtension.seUndefined)
		{
			int Fi;
			byte FSubpacketType;
			int result = 0;
			if (ExtType == TSBPGPSignatureExtension.seUndefined)
			{
				result = FSignature.Subpackets.Count;
			}
			else
			{
				FSubpacketType = SBPGPUtils.__Global.GetSigSubpktTypeByExtension(ExtType);
				result = 0;
				{
					int FLastIndex = FSignature.Subpackets.Count - 1;
					Fi = 0;
					// Guards the do-while so that an empty list runs no iterations. With Count 3,
					// FLastIndex becomes 3 and Fi runs 0, 1, 2.
					if (Fi <= FLastIndex)
					{
						FLastIndex++;
						do
						{
							if (FSignature.Subpackets[Fi] != null && (FSignature.Subpackets[Fi] as TElPGPSignatureSubpacket).SubpacketType == FSubpacketType)
							{
								result++;
							}
						}
						while (++Fi != FLastIndex);
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// No read-only check. Clearing a read-only version 4 signature removes the subpackets its
		/// getters read, after which CreationTime throws.
		/// </summary>
		public void ClearExtensions()
		{
			FSignature.Subpackets.Clear();
		}
		
		/// <summary>
		/// Exposed as the Extensions indexer. It returns null for an out-of-range index, through
		/// GetExtensions.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Extensions")]
		public TElPGPSignatureSubpacket this[int Index]
		{
			get
			{
				return GetExtensions(Index);
			}
		}
		
		/// <summary>
		/// The setter accepts only 3 or 4 and does not check FReadOnly.
		/// </summary>
		public byte Version {get {return GetVersion();} set{SetVersion(value);}}
		
		public int HashAlgorithm {get {return GetHashAlgorithm();} set{SetHashAlgorithm(value);}}
		
		/// <summary>
		/// Setting this also sets the entity's OldPacket flag.
		/// </summary>
		public bool UseOldPackets {get {return FUseOldPackets;} set{SetUseOldPackets(value);}}
		
		/// <summary>
		/// Neither flag is checked or changed by any method of this class other than Assign.
		/// </summary>
		public bool Validated {get {return FValidated;} set{FValidated = value;}}
		
		public bool StrictlyValid {get {return FStrictlyValid;} set{FStrictlyValid = value;}}
		
		/// <summary>
		/// The setter throws on a read-only signature, and the getter may throw on a read-only
		/// version 4 packet without the subpacket.
		/// </summary>
		public DateTime CreationTime {get {return GetCreationTime();} set{SetCreationTime(value);}}
		
		public int KeyExpirationTime {get {return GetKeyExpirationTime();} set{SetKeyExpirationTime(value);}}
		
		/// <summary>
		/// From here on, the properties are get-only views of the packet. None of them checks
		/// FReadOnly except IsTextSignature.
		/// </summary>
		public int ExpirationTime {get {return GetExpirationTime();} }
		
		public bool Exportable {get {return GetExportable();} }
		
		public bool Revocable {get {return GetRevocable();} }
		
		public byte TrustLevel {get {return GetTrustLevel();} }
		
		public byte TrustAmount {get {return GetTrustAmount();} }
		
		public int RegularExpressionCount {get {return GetRegularExpressionCount();} }
		
		public bool PrimaryUserID {get {return GetPrimaryUserID();} }
		
		public string PolicyURL {get {return GetPolicyURL();} }
		
		public string SignerUserID {get {return GetSignerUserID();} }
		
		public string ReasonForRevocation {get {return GetReasonForRevocation();} }
		
		public int SignatureClass {get {return GetSignatureClass();} }
		
		public int CertificationType {get {return GetCertificationType();} }
		
		/// <summary>
		/// True for key, subkey or user ID revocation classes.
		/// </summary>
		public bool Revocation {get {return GetRevocation();} }
		
		/// <summary>
		/// False for every editable signature, whatever its class.
		/// </summary>
		public bool IsTextSignature {get {return GetTextSignature();} }
}
}
