/*
 * Defines signature subpacket classes that each pair a fixed type code from GetPacketType with a
 * set of fields, parse a raw body in LoadFromBuffer and write it back in SaveToBuffer.
 * SaveToBuffer uses a two-pass sizing rule: when Buffer is null or Size is below the needed
 * length, it only stores that length in Size and returns, so a caller asks for the size,
 * allocates, then calls again. Assign runs base.Assign, then throws unless the source is the same
 * class, and then copies that class's fields. Classes that hold strings, arrays or objects release
 * them in Destroy before calling base.Destroy.
 */
using System;
using SBUtils;
using SBSharedResource;
using SBPGP;
using SBPGPConstants;
using SBPGPExceptions;
using SBBaseClasses;
namespace SBPGPEntities
{
	/* TElPGPPrimaryUserIDSignatureSubpacket */
	public class TElPGPPrimaryUserIDSignatureSubpacket : TElPGPSignatureSubpacket
	{
		internal bool FPrimary;
		internal override Byte GetPacketType()
		{
			return (byte)(25);
		}

		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			// The body must be exactly one byte. An empty or longer body throws rather than being
			// cut short.
			if (Size != 1)
				throw new EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
			// Any nonzero byte reads as true, so a loaded 0x05 is written back as 1.
			FPrimary = (Buffer[0] != 0);
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			// Sizing pass: with no buffer, or one under one byte, only the one-byte requirement is
			// reported.
			if (Buffer == null || Size < 1)
			{
				Size = 1;
				return;
			}
			if (FPrimary)
				Buffer[0] = 1;
			else
				Buffer[0] = 0;
			Size = 1;
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPPrimaryUserIDSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			FPrimary = (Source as TElPGPPrimaryUserIDSignatureSubpacket).FPrimary;
		}

		public bool Primary
		{
			get
			{
				 return FPrimary;
			}
			set
			{
				FPrimary = value;
			}
		}
	}

	/* TElPGPPolicyURLSignatureSubpacket */
	public class TElPGPPolicyURLSignatureSubpacket : TElPGPSignatureSubpacket
	{
		internal string FURL;
		internal override Byte GetPacketType()
		{
			return (byte)(26);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			// Size is not used here; the whole Buffer array is decoded, so the array passed in
			// sets how many bytes become the URL.
			FURL = SBStrUtils.__Global.UTF8ToStr(Buffer);
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			byte[] bufURL = null;
			try
			{
				bufURL = SBStrUtils.__Global.StrToUTF8(FURL);
				// A null encoding counts as zero length, so an empty URL saves as an empty body.
				int len = (bufURL != null) ? bufURL.Length : 0;
				if (Buffer == null || Size < len)
				{
					Size = len;
					return;
				}
				SBUtils.__Global.SBMove(bufURL, 0, Buffer, 0, len);
				Size = len;
			}
			finally
			{
				bufURL = null;
			}
		}
		
		public TElPGPPolicyURLSignatureSubpacket() : base()
		{
			// Starts empty so SaveToBuffer has a string to encode before any load or Assign.
			FURL = "";
		}
		
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FURL);
			base.Destroy();
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPPolicyURLSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			FURL = (Source as TElPGPPolicyURLSignatureSubpacket).FURL;
		}

		/// <summary>
		/// Read-only: the value comes only from LoadFromBuffer or Assign.
		/// </summary>
		public string URL
		{
			get
			{
				 return FURL;
			}
		}
	}

	/* TElPGPKeyFlagsSignatureSubpacket */
	public class TElPGPKeyFlagsSignatureSubpacket : TElPGPSignatureSubpacket
	{
		internal bool FCertifyOtherKeys;
		internal bool FSignData;
		internal bool FEncryptData;
		internal bool FEncryptStorage;
		internal bool FSplitKey;
		internal bool FGroupKey;
		/// <summary>
		/// FOctets records the loaded body length so a save writes back the same number of bytes.
		/// The constructor sets it to 1.
		/// </summary>
		internal int FOctets;
		internal override Byte GetPacketType()
		{
			return (byte)(27);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			// An empty body is accepted and leaves every flag and FOctets unchanged. Only the
			// first byte is decoded, so bits above 0x20 and any later bytes are lost, though the
			// later bytes still count toward FOctets.
			if (Size > 0)
			{
				byte flags = Buffer[0];
				FCertifyOtherKeys = ((flags & 1) == 1);
				FSignData = ((flags & 2) == 2);
				FEncryptData = ((flags & 4) == 4);
				FEncryptStorage = ((flags & 8) == 8);
				FSplitKey = ((flags & 16) == 16);
				FGroupKey = ((flags & 32) == 32);
				FOctets = Size;
			}
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			// The required size is FOctets, not the one flag byte. A packet loaded from a
			// three-byte body asks for three bytes.
			if (Buffer == null || Size < FOctets)
			{
				Size = FOctets;
				return;
			}
			// The flag byte is rebuilt from the booleans. For example, FCertifyOtherKeys and
			// FEncryptData set give 0x01 | 0x04 = 0x05.
			byte flags = 0;
			if (FCertifyOtherKeys)
				flags = (byte)(flags | 0x1);
			if (FSignData)
				flags = (byte)(flags | 0x2);
			if (FEncryptData)
				flags = (byte)(flags | 0x4);
			if (FEncryptStorage)
				flags = (byte)(flags | 0x8);
			if (FSplitKey)
				flags = (byte)(flags | 0x10);
			if (FGroupKey)
				flags = (byte)(flags | 0x20);
			Buffer[0] = flags;
			// Zero-fills bytes 1 to FOctets-1. With FOctets 3, lastIndex is 2 and then 3 after the
			// increment, so indices 1 and 2 are written and the loop stops when i reaches 3. With
			// FOctets 1 the loop is skipped.
			int i = 1;
			int lastIndex = FOctets - 1;
			if (i <= lastIndex)
			{
				lastIndex++;
				do
				{
					Buffer[i] = 0;
					i++;
				}
				while(i != lastIndex);
			}
			Size = FOctets;
		}
		
		public TElPGPKeyFlagsSignatureSubpacket() : base()
		{
			FOctets = 1;
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPKeyFlagsSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			FCertifyOtherKeys = (Source as TElPGPKeyFlagsSignatureSubpacket).FCertifyOtherKeys;
			FSignData = (Source as TElPGPKeyFlagsSignatureSubpacket).FSignData;
			FEncryptData = (Source as TElPGPKeyFlagsSignatureSubpacket).FEncryptData;
			FEncryptStorage = (Source as TElPGPKeyFlagsSignatureSubpacket).FEncryptStorage;
			FSplitKey = (Source as TElPGPKeyFlagsSignatureSubpacket).FSplitKey;
			FGroupKey = (Source as TElPGPKeyFlagsSignatureSubpacket).FGroupKey;
			FOctets = (Source as TElPGPKeyFlagsSignatureSubpacket).FOctets;
		}
	}

	/* TElPGPSignersUserIDSignatureSubpacket */
	public class TElPGPSignersUserIDSignatureSubpacket : TElPGPSignatureSubpacket
	{
		internal string FUserID;
		internal override Byte GetPacketType()
		{
			return (byte)(28);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			// As with the URL packet, Size is ignored and the whole Buffer array is decoded.
			FUserID = SBStrUtils.__Global.UTF8ToStr(Buffer);
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			byte[] bufUserID = null;
			try
			{
				bufUserID = SBStrUtils.__Global.StrToUTF8(FUserID);
				// An empty user ID gives a zero-length body.
				int len = (bufUserID != null) ? bufUserID.Length : 0;
				if (Buffer == null || Size < len)
				{
					Size = len;
					return;
				}
				SBUtils.__Global.SBMove(bufUserID, 0, Buffer, 0, len);
				Size = len;
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref bufUserID);
			}
		}
		
		public TElPGPSignersUserIDSignatureSubpacket() : base()
		{
			FUserID = "";
		}
		
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FUserID);
			base.Destroy();
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPSignersUserIDSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			FUserID = (Source as TElPGPSignersUserIDSignatureSubpacket).FUserID;
		}

		public string UserID
		{
			get
			{
				 return FUserID;
			}
		}
	}

	/* TElPGPReasonForRevocationSignatureSubpacket */
	public class TElPGPReasonForRevocationSignatureSubpacket : TElPGPSignatureSubpacket
	{
		/// <summary>
		/// FReason holds a local index from 0 to 4, not the wire byte, and Comment holds UTF-8 text
		/// from byte 1 onward.
		/// </summary>
		internal int FReason;
		internal string FComment;
		internal override Byte GetPacketType()
		{
			return (byte)(29);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			if (Size < 1)
				throw new EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
			byte code = Buffer[0];
			// Wire codes 1, 2 and 3 keep their value, 32 becomes 4, and any other code becomes 0.
			// Unknown codes therefore save back as 0.
			switch (code)
			{
				case (byte)(1):
					FReason = 1;
					break;
				case (byte)(2):
					FReason = 2;
					break;
				case (byte)(3):
					FReason = 3;
					break;
				case (byte)(32):
					FReason = 4;
					break;
				default:
					FReason = 0;
					break;
			}
			// With only the code byte present, FComment keeps its earlier value, which is empty
			// after construction.
			if (Size > 1)
			{
				FComment = SBStrUtils.__Global.UTF8ToStr(SBStrUtils.__Global.Copy(Buffer, 1, Size - 1));
			}
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			byte[] bufComment = null;
			try
			{
				int headerLen = 1;
				bufComment = SBStrUtils.__Global.StrToUTF8(FComment);
				// One code byte plus the comment's UTF-8 length. For example, a comment that
				// encodes to 5 bytes needs 6.
				int len = headerLen + ((bufComment != null) ? bufComment.Length : 0);
				if (Buffer == null || Size < len)
				{
					Size = len;
					return;
				}
				// This switch reverses the load mapping, so index 4 writes 32 and any value
				// outside 0 to 4 writes 0.
				switch (FReason)
				{
					case 1:
						Buffer[0] = 1;
						break;
					case 2:
						Buffer[0] = 2;
						break;
					case 3:
						Buffer[0] = 3;
						break;
					case 4:
						Buffer[0] = 32;
						break;
					case 0:
						Buffer[0] = 0;
						break;
					default:
						Buffer[0] = 0;
						break;
				}
				// The copy is guarded by the string's character count, while len - 1 counts its
				// UTF-8 bytes.
				if (((FComment != null) ? FComment.Length : 0) > 0)
				{
					SBUtils.__Global.SBMove(bufComment, 0, Buffer, 1, len - 1);
				}
				Size = len;
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref bufComment);
			}
		}
		
		public TElPGPReasonForRevocationSignatureSubpacket() : base()
		{
			FComment = "";
		}
		
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FComment);
			base.Destroy();
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPReasonForRevocationSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			FReason = (Source as TElPGPReasonForRevocationSignatureSubpacket).FReason;
			FComment = (Source as TElPGPReasonForRevocationSignatureSubpacket).FComment;
		}

		/// <summary>
		/// Reason has only a setter, so the parsed value can be read back only by saving.
		/// </summary>
		public int Reason
		{
			set
			{
				FReason = value;
			}
		}
		public string Comment
		{
			get
			{
				 return FComment;
			}
			set
			{
				FComment = value;
			}
		}
	}

	/* TElPGPFeaturesSignatureSubpacket */
	public class TElPGPFeaturesSignatureSubpacket : TElPGPSignatureSubpacket
	{
		internal bool FModificationDetection;
		internal int FOctets;
		internal override Byte GetPacketType()
		{
			return (byte)(30);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			if (Size < 1)
				throw new EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
			// Bit 0x01 of the first byte sets the flag. Any other bits in that byte are
			// dropped, and extra octets are only counted.
			FModificationDetection = ((Buffer[0] & 0x01) == 0x01);
			FOctets = Size;
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			// As in the key flags packet, FOctets fixes the output length, so a longer loaded body
			// keeps its size.
			if (Buffer == null || Size < FOctets)
			{
				Size = FOctets;
				return;
			}
			// Only bit 0x01 is written. Because loading keeps only that bit, other bits of a
			// loaded first byte come back as 0.
			Byte flags;
			if (FModificationDetection)
				flags = 0x1;
			else
				flags = 0x0;
			Buffer[0] = flags;
			// Same zero padding as the key flags packet: bytes 1 to FOctets-1 are cleared.
			int i = 1;
			int lastIndex = FOctets - 1;
			if (i <= lastIndex)
			{
				lastIndex++;
				do
				{
					Buffer[i] = 0;
					i++;
				}
				while(i != lastIndex);
			}
			Size = FOctets;
		}
		
		public TElPGPFeaturesSignatureSubpacket() : base()
		{
			FOctets = 1;
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPFeaturesSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			FModificationDetection = (Source as TElPGPFeaturesSignatureSubpacket).FModificationDetection;
			FOctets = (Source as TElPGPFeaturesSignatureSubpacket).FOctets;
		}
	}

	/* TElPGPTargetSignatureSubpacket */
	public class TElPGPTargetSignatureSubpacket : TElPGPSignatureSubpacket
	{
		internal byte FPublicKeyAlgorithm;
		internal byte FHashAlgorithm;
		internal byte[]  FHash;
		internal override Byte GetPacketType()
		{
			return (byte)(31);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			// At least two bytes are needed for the two algorithm bytes. A body of exactly 2 bytes
			// leaves FHash empty.
			if (Size < 2)
				throw new EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
			// Both algorithm identifiers are kept as raw bytes without checking their values.
			FPublicKeyAlgorithm = Buffer[0];
			FHashAlgorithm = Buffer[1];
			SBUtils.__Global.SetLength(ref FHash, Size - 2);
			SBUtils.__Global.SBMove(Buffer, 2, FHash, 0, Size - 2);
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			int headerLen = 2;
			// The constructor leaves FHash null, so a fresh packet sizes to just the two header
			// bytes.
			int len = headerLen + ((FHash != null) ? FHash.Length : 0);
			if (Buffer == null || Size < len)
			{
				Size = len;
				return;
			}
			Buffer[0] = FPublicKeyAlgorithm;
			Buffer[1] = FHashAlgorithm;
			SBUtils.__Global.SBMove(FHash, 0, Buffer, 2, len - 2);
			Size = len;
		}
		
		protected internal void SetHash(byte[]  HashValue)
		{
			FHash = SBUtils.__Global.CloneArray(HashValue);
		}
		
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FHash);
			base.Destroy();
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPTargetSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			FPublicKeyAlgorithm = (Source as TElPGPTargetSignatureSubpacket).FPublicKeyAlgorithm;
			FHashAlgorithm = (Source as TElPGPTargetSignatureSubpacket).FHashAlgorithm;
			FHash = SBStrUtils.__Global.Copy((Source as TElPGPTargetSignatureSubpacket).FHash);
		}

		/// <summary>
		/// Hash, PublicKeyAlgorithm and HashAlgorithm are write-only. Their values are read back
		/// only through SaveToBuffer.
		/// </summary>
		public byte[]  Hash
		{
			set
			{
				this.SetHash(value);
			}
		}
		public byte PublicKeyAlgorithm
		{
			set
			{
				FPublicKeyAlgorithm = value;
			}
		}
		public byte HashAlgorithm
		{
			set
			{
				FHashAlgorithm = value;
			}
		}

		public TElPGPTargetSignatureSubpacket() : base()
		{
		}
	}

	/* TElPGPEmbeddedSignatureSignatureSubpacket */
	public class TElPGPEmbeddedSignatureSignatureSubpacket : TElPGPSignatureSubpacket
	{
		/// <summary>
		/// FSignature is created in the constructor, freed in Destroy and never replaced, so loads
		/// and Assign write into the same object.
		/// </summary>
		internal TElPGPSignatureEntity FSignature;
		internal override Byte GetPacketType()
		{
			return (byte)(32);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			// The raw body is copied into the entity's FBuffer, and BodyLoaded then runs on it,
			// once the bytes are in place.
			base.LoadFromBuffer(Buffer, Size);
			SBUtils.__Global.SetLength(ref FSignature.FBuffer, Size);
			SBUtils.__Global.SBMove(Buffer, 0, FSignature.FBuffer, 0, Size);
			FSignature.BodyLoaded();
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			// BeforeSave runs on every call, including the sizing pass, so FInternalBuffer's
			// length is measured after it has run.
			FSignature.BeforeSave();
			int len = (FSignature.FInternalBuffer != null) ? FSignature.FInternalBuffer.Length : 0;
			if (Size < len || Buffer == null)
			{
				Size = len;
				return;
			}
			SBUtils.__Global.SBMove(FSignature.FInternalBuffer, 0, Buffer, 0, len);
			Size = len;
		}
		
		public TElPGPEmbeddedSignatureSignatureSubpacket() : base()
		{
			FSignature = new TElPGPSignatureEntity();
		}
		
		public override void Destroy()
		{
			// FreeAndNil takes an object by ref, so the field passes through a local and the
			// result is cast back into it.
			object vr_fsignature = FSignature;
			SBUtils.__Global.FreeAndNil(ref vr_fsignature);
			FSignature = (TElPGPSignatureEntity)vr_fsignature;
			base.Destroy();
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPEmbeddedSignatureSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			// Copying goes through the entity's own Assign, so this packet keeps its own
			// FSignature object.
			FSignature.Assign((Source as TElPGPEmbeddedSignatureSignatureSubpacket).FSignature);
		}

		public TElPGPSignatureEntity Signature
		{
			get
			{
				 return FSignature;
			}
		}
	}

	/* TElPGPIssuerFPRSignatureSubpacket */
	public class TElPGPIssuerFPRSignatureSubpacket : TElPGPSignatureSubpacket
	{
		/// <summary>
		/// FBody holds the body verbatim without parsing. Any length, including zero, loads and
		/// saves unchanged.
		/// </summary>
		internal byte[]  FBody;
		internal override Byte GetPacketType()
		{
			return (byte)(33);
		}
		
		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			base.LoadFromBuffer(Buffer, Size);
			SBUtils.__Global.SetLength(ref FBody, Size);
			SBUtils.__Global.SBMove(Buffer, 0, FBody, 0, Size);
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			int len = (FBody != null) ? FBody.Length : 0;
			if (Size < len || Buffer == null)
			{
				Size = len;
				return;
			}
			SBUtils.__Global.SBMove(FBody, 0, Buffer, 0, len);
			Size = len;
		}
		
		public TElPGPIssuerFPRSignatureSubpacket() : base()
		{
			FBody = SBUtils.__Global.EmptyArray();
		}
		
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FBody);
			base.Destroy();
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPIssuerFPRSignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			// The source array is passed through CloneArray rather than assigned directly.
			FBody = SBUtils.__Global.CloneArray((Source as TElPGPIssuerFPRSignatureSubpacket).FBody);
		}
	}

	/* TElPGPX509SignatureSubpacket */
	public class TElPGPX509SignatureSubpacket : TElPGPSignatureSubpacket
	{
		/// <summary>
		/// The three leading body bytes are stored and written back unchanged. The constructor sets
		/// them to 1, 1 and 4.
		/// </summary>
		internal byte FByte1;
		internal byte FByte2;
		internal byte FByte3;
		internal SBX509.TElX509Certificate FCertificate = null;
		internal override Byte GetPacketType()
		{
			return (byte)(100);
		}

		protected internal override void LoadFromBuffer(byte[]  Buffer, int Size)
		{
			// Needs the three leading bytes plus at least one certificate byte.
			if (Size < 4)
				throw new EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
			FByte1 = Buffer[0];
			FByte2 = Buffer[1];
			FByte3 = Buffer[2];
			// A certificate parse failure is rethrown as is when DefaultExceptionHandler returns
			// true. Otherwise it becomes a subpacket exception.
			try
			{
				FCertificate.LoadFromBuffer(Buffer, 3, Size - 3);
			}
			catch (Exception E)
			{
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
				throw new EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
			}
		}
		
		protected internal override void SaveToBuffer(ref byte[]  Buffer, ref int Size)
		{
			int newPos = 0;
			byte[] temp = null;
			try
			{
				newPos = 0;
				// First pass: with newPos 0, the certificate's save is used to learn its encoded
				// length in newPos before the caller's Size is checked.
				FCertificate.SaveToBuffer(ref Buffer, ref newPos);
				// The caller needs room for three header bytes plus the certificate. For example,
				// an 800-byte certificate gives a required Size of 803.
				if (Size < 3 + newPos || Buffer == null)
				{
					Size = 3 + newPos;
					return;
				}
				Size = 3 + newPos;
				Buffer[0] = FByte1;
				Buffer[1] = FByte2;
				Buffer[2] = FByte3;
				// Second pass: the certificate is saved into a buffer of exactly newPos bytes,
				// then copied in after the three header bytes.
				SBUtils.__Global.SetLength(ref temp, newPos);
				FCertificate.SaveToBuffer(ref temp, ref newPos);
				SBUtils.__Global.SBMove(temp, 0, Buffer, 3, newPos);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref temp);
			}
		}
		
		public TElPGPX509SignatureSubpacket() : base()
		{
			// LoadFromBuffer and SaveToBuffer call into FCertificate directly, so it must exist
			// from construction until Destroy.
			FCertificate = new SBX509.TElX509Certificate(null);
			FByte1 = 1;
			FByte2 = 1;
			FByte3 = 4;
		}
		
		public override void Destroy()
		{
			object vr_fcertificate = FCertificate;
			SBUtils.__Global.FreeAndNil(ref vr_fcertificate);
			FCertificate = (SBX509.TElX509Certificate)vr_fcertificate;
			base.Destroy();
		}
		
		public override void Assign(object Source)
		{
			base.Assign(Source);
			if (!(Source is TElPGPX509SignatureSubpacket))
				throw new EElPGPInvalidTypeCastException("Invalid type cast");
			// The header bytes are copied. The certificate is then cloned from the source into
			// this packet's existing FCertificate object.
			FByte1 = (Source as TElPGPX509SignatureSubpacket).FByte1;
			FByte2 = (Source as TElPGPX509SignatureSubpacket).FByte2;
			FByte3 = (Source as TElPGPX509SignatureSubpacket).FByte3;
			(Source as TElPGPX509SignatureSubpacket).FCertificate.Clone((FCertificate as SBX509.TElX509Certificate), false);
		}
	}
}
