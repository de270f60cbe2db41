/*
 * Reads and writes binary records used in Office document encryption, plus a Word file-information
 * block, each as a TElOfficeBinaryObject with LoadFromStream and SaveToStream. The encryption
 * header and verifier are the two parts of the version 2 encryption info. That record reads a
 * flags word and a header length, loads the header bounded by that length, then lets the verifier
 * read from where the header ended. Version 1 holds three fixed 16-byte fields, and version 4
 * holds a raw descriptor after a fixed marker word. Byte arrays set through properties are cloned,
 * and each Destroy frees what its object holds before calling the base.
 */
using System;
using System.IO;
using System.Security;

using SBStrUtils;
using SBSymbols;
using SBStringList;
using SBOfficeCommon;
using SBUtils;


namespace SBOfficeBinaryCore
{
    public class TElOfficeWordFIBRgFcLcb : TElOfficeBinaryObject 
    {
        /// <summary>
        /// Raw block of eight-byte entries. SaveToStream writes its length divided by eight as the
        /// count, so a 744-byte blob is written with a count of 93.
        /// </summary>
        private byte[] FBlob;
        public TElOfficeWordFIBRgFcLcb() : base()
        {
            SBUtils.__Global.SetLength(ref FBlob, 0);
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseArray(ref FBlob);
            base.Destroy();
        }

        public override void SaveToStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeWriteError(733956, "No Stream Available");

            // The count prefix is the number of eight-byte entries. A null blob writes a zero
            // count and no bytes.
            GetBytes16(Stream, FBlob == null ? (ushort)0 : (ushort)(FBlob.Length / 8));
            Stream.Write(FBlob, 0, FBlob == null ? 0 : FBlob.Length);
        }

        public void ChangeOffsets(int Shift)
        {
            // Blobs shorter than 744 bytes are left untouched.
            if (Blob == null || Blob.Length < 744)
                return;

            // The four bytes at offset 8 are shifted unconditionally, even when they hold zero or
            // a negative value.
            int Offset = __Global.BufferToInt32(FBlob, 8);
            Offset += Shift;
            __Global.Int32ToBuffer(ref FBlob, 8, Offset);

            // From offset 16 on, the first four bytes of each eight-byte pair are shifted, but
            // only when they hold a positive value, so zero entries stay zero.
            int i = 16;
            while (i < Blob.Length - 8)
            {
                Offset = __Global.BufferToInt32(FBlob, i);
                if (Offset > 0)
                {
                    Offset += Shift;
                    __Global.Int32ToBuffer(ref FBlob, i, Offset);
                }

                // The listed positions are stepped over. After stepping to 56 the loop moves on to
                // 64, so the pair at 56 is never touched; after reaching 200 it moves on to 216,
                // skipping two pairs. Scanning stops at 1312 or eight bytes before the end of the
                // blob, whichever comes first.
                i += 8;
                if (i == 56 || i == 112 || i == 160 || i == 360 || i == 392 || i == 552 || i == 696 || i == 864 || i == 1048 || i == 1160)
                    i += 8;
                else if (i == 200 || i == 272 || i == 304)
                    i += 16;
                else if (i >= 1312)
                    break;
            }
        }

        public byte[] Blob
        {
            get
            {
                return FBlob;
            }
        }
    }

    /// <summary>
    /// Fixed-layout header record. Both load paths validate the same zero words, and the Length
    /// overload also checks that the record ends where the caller says it does.
    /// </summary>
    public class TElOfficeEncryptionHeader : TElOfficeBinaryObject 
    {
        private uint FFlags;
        private int FAlgID;
        private int FAlgIDHash;
        private uint FKeySize;
        private uint FProviderType;
        private string FCSPName;

        public TElOfficeEncryptionHeader() : base()
        {
            FFlags = 0;
            FAlgID = 0;
            FAlgIDHash = 0;
            FKeySize = 0;
            FProviderType = 0;
            SBUtils.__Global.SetLength(ref FCSPName, 0);
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseString(ref FCSPName);
            base.Destroy();
        }

        public override void LoadFromStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeReadError(733956, "No Stream Available");

            // Field order is flags, a size-extra word that must be zero, algorithm, hash
            // algorithm, key size, provider type, one word read and discarded, a reserved word
            // that must be zero, then the CSP name.
            FFlags = ReadUInt32(Stream);
            uint ExtraSize = ReadUInt32(Stream);

            if (ExtraSize != 0)
                throw new EElOfficeReadError(733963, "Invalid EncryptionHeader size extra value");

            FAlgID = ReadInt32(Stream);
            FAlgIDHash = ReadInt32(Stream);
            FKeySize = ReadUInt32(Stream);
            FProviderType = ReadUInt32(Stream);
            // Read only to advance the stream; SaveToStream writes zero in its place.
            ReadUInt32(Stream);
            uint Reserved = ReadUInt32(Stream);
            if (Reserved != 0)
                throw new EElOfficeReadError(733957, "Invalid reserved value");
            // The name is read until ReadUnicodeStringPtr finishes, with no length bound; the
            // overload taking Length adds that check.
            FCSPName = ReadUnicodeStringPtr(Stream);
        }

        public void LoadFromStream(Stream Stream, uint Length)
        {
            if (Stream == null)
                throw new EElOfficeReadError(733956, "No Stream Available");

            // End position expected from the caller's byte count. The eight fixed words take 32
            // bytes, so a Length of 32 means there is no CSP name.
            long BasePos = Stream.Position + (long)Length;
            FFlags = ReadUInt32(Stream);
            uint ExtraSize = ReadUInt32(Stream);

            if (ExtraSize != 0)
                throw new EElOfficeReadError(733963, "Invalid EncryptionHeader size extra value");

            FAlgID = ReadInt32(Stream);
            FAlgIDHash = ReadInt32(Stream);
            FKeySize = ReadUInt32(Stream);
            FProviderType = ReadUInt32(Stream);
            ReadUInt32(Stream);

            uint Reserved = ReadUInt32(Stream);
            if (Reserved != 0)
                throw new EElOfficeReadError(733957, "Invalid reserved value");
            
            // An exact match means the header ends after the fixed words and the name is empty.
            // Otherwise the name must end exactly at the computed end, or EElOfficeReadError is
            // raised.
            if (BasePos == Stream.Position)
                FCSPName = "";
            else
            {
                FCSPName = ReadUnicodeStringPtr(Stream);
                if (BasePos != Stream.Position)
                    throw new EElOfficeReadError(733964, "Invalid EncryptionHeader length");
            }
        }

        public override void SaveToStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeWriteError(733956, "No Stream Available");

            GetBytes32(Stream, FFlags);
            // The size-extra word here, and the discarded and reserved words below, are written as
            // zero so the record passes the checks in LoadFromStream.
            GetBytes32(Stream, 0);
            WriteInt32(Stream, FAlgID);
            WriteInt32(Stream, FAlgIDHash);
            GetBytes32(Stream, FKeySize);
            GetBytes32(Stream, FProviderType);
            GetBytes32(Stream, 0);
            GetBytes32(Stream, 0);
            WriteUnicodeStringPtr(Stream, CSPName);
        }

        public uint Flags
        {
            get
            {
                return FFlags;
            }
            set
            {
                FFlags = value;
            }
        }

        public int AlgID
        {
            get
            {
                return FAlgID;
            }
            set
            {
                FAlgID = value;
            }
        }

        public int AlgIDHash
        {
            get
            {
                return FAlgIDHash;
            }
            set
            {
                FAlgIDHash = value;
            }
        }

        public uint KeySize
        {
            get
            {
                return FKeySize;
            }
            set
            {
                FKeySize = value;
            }
        }
        
        /// <summary>
        /// Write-only property. The value is written by SaveToStream, but is read back only from
        /// the field.
        /// </summary>
        public uint ProviderType
        {
            set
            {
                FProviderType = value;
            }
        }

        public string CSPName
        {
            get
            {
                return FCSPName;
            }
            set
            {
                FCSPName = value;
            }
        }
    }

    /// <summary>
    /// Verifier record: a salt-size word, the salt, a 16-byte encrypted verifier, a hash-size word,
    /// then the encrypted hash.
    /// </summary>
    public class TElOfficeEncryptionVerifier : TElOfficeBinaryObject 
    {
        private byte[] FSalt;
        private byte[] FEncryptedVerifier;
        private byte[] FEncryptedVerifierHash;
        private uint FVerifierHashSize;
        /// <summary>
        /// When positive, this is the exact number of encrypted-hash bytes LoadFromStream reads;
        /// zero or negative means read to the end of the stream. It must be set before loading.
        /// </summary>
        private int FExpectedEncryptedVerifierHashSize;

        private void SetSalt(byte[] Value)
        {
            FSalt = SBUtils.__Global.CloneArray(Value);
        }

        private void SetEncryptedVerifier(byte[] Value)
        {
            FEncryptedVerifier = SBUtils.__Global.CloneArray(Value);
        }

        private void SetEncryptedVerifierHash(byte[] Value)
        {
            FEncryptedVerifierHash = SBUtils.__Global.CloneArray(Value);
        }

        public TElOfficeEncryptionVerifier() : base()
        {
            SBUtils.__Global.SetLength(ref FSalt, 0);
            SBUtils.__Global.SetLength(ref FEncryptedVerifier, 0);
            SBUtils.__Global.SetLength(ref FEncryptedVerifierHash, 0);
            FVerifierHashSize = 0;
            FExpectedEncryptedVerifierHashSize = 0;
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseArray(ref FSalt);
            SBUtils.__Global.ReleaseArray(ref FEncryptedVerifier);
            SBUtils.__Global.ReleaseArray(ref FEncryptedVerifierHash);
            base.Destroy();
        }

        public override void LoadFromStream(Stream Stream)
        {
            int NewSize;
            if (Stream == null)
                throw new EElOfficeReadError(733956, "No Stream Available");

            uint SaltSize = ReadUInt32(Stream);
            // Only a 16-byte salt is accepted; any other size raises an error before anything more
            // is read.
            if (SaltSize != 16)
                throw new EElOfficeReadError(733965, "Invalid EncryptionVerifier salt size");

            SBUtils.__Global.SetLength(ref FSalt, (int)SaltSize);
            // A Read that returns fewer bytes than requested raises EElOfficeReadError instead of
            // retrying.
            if (Stream.Read(FSalt, 0, (int)SaltSize) != (int)SaltSize)
                throw new EElOfficeReadError(733954, "Failed to read value");

            // The encrypted verifier has no size prefix and is always read as 16 bytes.
            SBUtils.__Global.SetLength(ref FEncryptedVerifier, 16);
            if (Stream.Read(FEncryptedVerifier, 0, 16) != 16)
                throw new EElOfficeReadError(733954, "Failed to read value");

            FVerifierHashSize = ReadUInt32(Stream);

            // With the default of zero, everything left in the stream becomes the encrypted hash.
            // After the 4 + 16 + 16 + 4 = 40 bytes read above, a 72-byte stream that started at
            // position 0 leaves 32 bytes, so the stream must report its length.
            NewSize = FExpectedEncryptedVerifierHashSize;
            if (NewSize <= 0)
                NewSize = (int)(Stream.Length - Stream.Position);

            SBUtils.__Global.SetLength(ref FEncryptedVerifierHash, NewSize);
            if (Stream.Read(FEncryptedVerifierHash, 0, FEncryptedVerifierHash == null ? 0 : FEncryptedVerifierHash.Length) != (FEncryptedVerifierHash == null ? 0 : FEncryptedVerifierHash.Length))
                throw new EElOfficeReadError(733954, "Failed to read value");
        }

        public override void SaveToStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeWriteError(733956, "No Stream Available");

            // The prefix is the current salt length. LoadFromStream accepts only 16, so only a
            // 16-byte salt round-trips.
            GetBytes32(Stream, (uint)(FSalt == null ? 0 : FSalt.Length));
            Stream.Write(FSalt, 0, FSalt == null ? 0 : FSalt.Length);
            Stream.Write(FEncryptedVerifier, 0, FEncryptedVerifier == null ? 0 : FEncryptedVerifier.Length);
            GetBytes32(Stream, FVerifierHashSize);
            // VerifierHashSize is written as stored, independent of the actual length of
            // EncryptedVerifierHash.
            Stream.Write(FEncryptedVerifierHash, 0, FEncryptedVerifierHash == null ? 0 : FEncryptedVerifierHash.Length);
        }

        public byte[] Salt
        {
            get
            {
                return FSalt;
            }
            set
            {
                SetSalt(value);
            }
        }

        public byte[] EncryptedVerifier
        {
            get
            {
                return FEncryptedVerifier;
            }
            set
            {
                SetEncryptedVerifier(value);
            }
        }

        public uint VerifierHashSize
        {
            get
            {
                return FVerifierHashSize;
            }
            set
            {
                FVerifierHashSize = value;
            }
        }

        public byte[] EncryptedVerifierHash
        {
            get
            {
                return FEncryptedVerifierHash;
            }
            set
            {
                SetEncryptedVerifierHash(value);
            }
        }

        public int ExpectedEncryptedVerifierHashSize
        {
            set
            {
                FExpectedEncryptedVerifierHashSize = value;
            }
        }
    }

    /// <summary>
    /// Version 1 record of three fixed-size fields with no length prefixes.
    /// </summary>
    public class TElOfficeEncryptionInfoV1 : TElOfficeBinaryObject 
    {
        private byte[] FSalt;
        private byte[] FEncryptedVerifier;
        private byte[] FEncryptedVerifierHash;

        private void SetSalt(byte[] Value)
        {
            FSalt = SBUtils.__Global.CloneArray(Value);
        }

        private void SetEncryptedVerifier(byte[] Value)
        {
            FEncryptedVerifier = SBUtils.__Global.CloneArray(Value);
        }

        private void SetEncryptedVerifierHash(byte[] Value)
        {
            FEncryptedVerifierHash = SBUtils.__Global.CloneArray(Value);
        }

        public TElOfficeEncryptionInfoV1() : base()
        {

            SBUtils.__Global.SetLength(ref FSalt, 0);
            SBUtils.__Global.SetLength(ref FEncryptedVerifier, 0);
            SBUtils.__Global.SetLength(ref FEncryptedVerifierHash, 0);
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseArray(ref FSalt);
            SBUtils.__Global.ReleaseArray(ref FEncryptedVerifier);
            SBUtils.__Global.ReleaseArray(ref FEncryptedVerifierHash);
            base.Destroy();
        }

        public override void LoadFromStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeReadError(733956, "No Stream Available");

            // Three consecutive 16-byte fields are read with no check on their content; a stream
            // too short for any of them raises EElOfficeReadError.
            SBUtils.__Global.SetLength(ref FSalt, 16);
            if (Stream.Read(FSalt, 0, 16) != 16)
                throw new EElOfficeReadError(733954, "Failed to read value");

            SBUtils.__Global.SetLength(ref FEncryptedVerifier, 16);
            if (Stream.Read(FEncryptedVerifier, 0, 16) != 16)
                throw new EElOfficeReadError(733954, "Failed to read value");

            SBUtils.__Global.SetLength(ref FEncryptedVerifierHash, 16);
            if (Stream.Read(FEncryptedVerifierHash, 0, 16) != 16)
                throw new EElOfficeReadError(733954, "Failed to read value");
        }

        public override void SaveToStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeWriteError(733956, "No Stream Available");

            // Arrays are written at their current lengths, so only 16-byte values produce a record
            // that LoadFromStream reads back the same way.
            Stream.Write(FSalt, 0, FSalt == null ? 0 : FSalt.Length);
            Stream.Write(FEncryptedVerifier, 0, FEncryptedVerifier == null ? 0 : FEncryptedVerifier.Length);
            Stream.Write(FEncryptedVerifierHash, 0, FEncryptedVerifierHash == null ? 0 : FEncryptedVerifierHash.Length);
        }

        public byte[] Salt
        {
            get
            {
                return FSalt;
            }
            set
            {
                SetSalt(value);
            }
        }

        public byte[] EncryptedVerifier
        {
            get
            {
                return FEncryptedVerifier;
            }
            set
            {
                SetEncryptedVerifier(value);
            }
        }

        public byte[] EncryptedVerifierHash
        {
            get
            {
                return FEncryptedVerifierHash;
            }
            set
            {
                SetEncryptedVerifierHash(value);
            }
        }
    }
    
    public class TElOfficeEncryptionInfoV2 : TElOfficeBinaryObject 
    {
        /// <summary>
        /// Child records created in the constructor and freed in Destroy. The properties return
        /// these same instances, so changes made through them are what SaveToStream writes.
        /// </summary>
        private TElOfficeEncryptionHeader FEncryptionHeader;
        private TElOfficeEncryptionVerifier FEncryptionVerifier;
        private uint FEncryptionHeaderFlags;

        public TElOfficeEncryptionInfoV2() : base()
        {
            FEncryptionHeader = new TElOfficeEncryptionHeader();
            FEncryptionVerifier = new TElOfficeEncryptionVerifier();
            FEncryptionHeaderFlags = 0;
        }

        public override void Destroy()
        {
            object Obj = FEncryptionHeader;
            // FreeAndNil takes an object reference, so each field goes through the local Obj and
            // is then cleared on its own.
            SBUtils.__Global.FreeAndNil(ref Obj);
            FEncryptionHeader = null;
            Obj = FEncryptionVerifier;
            SBUtils.__Global.FreeAndNil(ref Obj);
            FEncryptionVerifier = null;
            base.Destroy();
        }

        public override void LoadFromStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeReadError(733956, "No Stream Available");

            // The header length word is read in the argument before the header load starts, and it
            // bounds that load. The verifier then reads from wherever the header ended.
            FEncryptionHeaderFlags = ReadUInt32(Stream);
            FEncryptionHeader.LoadFromStream(Stream, ReadUInt32(Stream));
            FEncryptionVerifier.LoadFromStream(Stream);
        }

        public override void SaveToStream(Stream Stream)
        {
            long BasePos;
            if (Stream == null)
                throw new EElOfficeWriteError(733956, "No Stream Available");

            GetBytes32(Stream, FEncryptionHeaderFlags);
            // Placeholder for the header length, patched once the header has been written, so the
            // stream must support seeking.
            GetBytes32(Stream, (uint)0);
            BasePos = Stream.Position;
            FEncryptionHeader.SaveToStream(Stream);
            // Worked example: if the placeholder ends at offset 8 and the header ends at 48,
            // Length is 40. The stream moves to 4 to overwrite the placeholder, lands back at 8,
            // then advances 40 to 48 before the verifier is written.
            uint Length = (uint)(Stream.Position - BasePos);
            Stream.Position = BasePos - 4;
            GetBytes32(Stream, Length);
            Stream.Position += Length;
            FEncryptionVerifier.SaveToStream(Stream);
        }

        public uint EncryptionHeaderFlags
        {
            get
            {
                return FEncryptionHeaderFlags;
            }
            set
            {
                FEncryptionHeaderFlags = value;
            }
        }

        public TElOfficeEncryptionHeader EncryptionHeader
        {
            get
            {
                return FEncryptionHeader;
            }
        }

        public TElOfficeEncryptionVerifier EncryptionVerifier
        {
            get
            {
                return FEncryptionVerifier;
            }
        }
    }

    /// <summary>
    /// Version 4 record: a fixed marker word followed by an unprefixed descriptor.
    /// </summary>
    public class TElOfficeEncryptionInfoV4 : TElOfficeBinaryObject 
    {
        private byte[] FXmlEncryptionDescriptor;

        private void SetXmlEncryptionDescriptor(byte[] Value)
        {
            FXmlEncryptionDescriptor = SBUtils.__Global.CloneArray(Value);
        }

        public TElOfficeEncryptionInfoV4() : base()
        {
            SBUtils.__Global.SetLength(ref FXmlEncryptionDescriptor, 0);
        }

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseArray(ref FXmlEncryptionDescriptor);
            base.Destroy();
        }

        public override void LoadFromStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeReadError(733956, "No Stream Available");

            uint Reserved = ReadUInt32(Stream);
            // The leading word must be exactly 64, and SaveToStream writes the same value.
            if (Reserved != 64)
                throw new EElOfficeReadError(733957, "Invalid reserved value");

            // The descriptor has no length prefix: every byte from here to the end of the stream
            // is taken, so the stream must report its length.
            long DescriptorLength = Stream.Length - Stream.Position;
            SBUtils.__Global.SetLength(ref FXmlEncryptionDescriptor, (int)DescriptorLength);
            if (Stream.Read(FXmlEncryptionDescriptor, 0, (int)DescriptorLength) != DescriptorLength)
                throw new EElOfficeReadError(733954, "Failed to read value");
        }

        public override void SaveToStream(Stream Stream)
        {
            if (Stream == null)
                throw new EElOfficeWriteError(733956, "No Stream Available");

            GetBytes32(Stream, 64);
            Stream.Write(FXmlEncryptionDescriptor, 0, FXmlEncryptionDescriptor == null ? 0 : FXmlEncryptionDescriptor.Length);
        }

        public byte[] XmlEncryptionDescriptor
        {
            get
            {
                return FXmlEncryptionDescriptor;
            }
            set
            {
                SetXmlEncryptionDescriptor(value);
            }
        }
    }
}
