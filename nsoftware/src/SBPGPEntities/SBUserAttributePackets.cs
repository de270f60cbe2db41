/*
 * Models OpenPGP user-attribute image subpackets and signature subpackets, and converts each one
 * between its in-memory fields and its raw body bytes. Every SaveToBuffer uses the same two-call
 * protocol. If Buffer is null or Size is below the body length, it only stores the needed length
 * in Size and returns. Otherwise it writes the body from offset 0 and sets Size to the bytes
 * written. LoadFromBuffer overrides parse a body of Size bytes, and most of them throw when the
 * length does not fit the type. TElPGPSignatureSubpackets keeps parsed subpackets in a list and
 * finds them by the type byte that each subclass returns from GetPacketType.
 */
namespace SBPGPEntities {
    using SBBaseClasses;
    using SBConstants;
    using SBPGPConstants;
    using System;

    //####################################################################
    public class TElPGPUserAttrImageSubpacket : TElPGPUserAttrSubpacket
    {
        #region Declarations
        /// <summary>
        /// Header version byte; SaveToBuffer writes output only when it is 1.
        /// </summary>
        protected internal byte FHeaderVersion;

        /// <summary>
        /// Header bytes after the first four; when non-empty, the first 12 are copied into header
        /// positions 4..15.
        /// </summary>
        protected internal byte[] FHeaderBytes;

        /// <summary>
        /// Image encoding format byte, written at header position 3 and compared in Compare.
        /// </summary>
        protected internal byte FImageFormat;

        /// <summary>
        /// Raw image bytes placed after the 16-byte header; the constructor starts this empty
        /// rather than null.
        /// </summary>
        protected internal byte[] FImageData;
        #endregion

        #region Methods

        /// <summary>
        /// Writes a 16-byte header followed by the image bytes. For example, a 1000-byte image
        /// needs 1016 bytes. If the header version is not 1, nothing is written and Size is left as
        /// passed in.
        /// </summary>
        protected internal override void SaveToBuffer(
            ref byte[] Buffer,
            ref int Size)
        {
            if (FHeaderVersion == 1) {
                // Size query: with no buffer or too small a Size, only the required length is
                // reported, so the caller can allocate and call again.
                if ((Buffer == null) || (Size < 16 + ((FImageData == null) ? 0 : (FImageData.Length)))) {
                    Size = 16 + ((FImageData == null) ? 0 : (FImageData.Length));
                    return;
                }
                // Bytes 0 and 1 hold the header length 16, low byte first.
                Buffer[0] = 16;
                Buffer[1] = 0;
                Buffer[2] = 1;
                Buffer[3] = FImageFormat;
                // Reserved header bytes 4..15 come from FHeaderBytes when it holds data, and are
                // zeroed otherwise.
                if (((FHeaderBytes == null) ? 0 : (FHeaderBytes.Length)) > 0) {
                    SBUtils.__Global.SBMove(FHeaderBytes, 0, Buffer, 4, 12);
                }
                else {
                    for (int i = 4, stop = 15; i <= stop; i++)
                    {
                        Buffer[i] = 0;
                    }
                }
                // The image follows the header directly; an empty or null image adds nothing, and
                // Size becomes 16.
                SBUtils.__Global.SBMove(FImageData, 0, Buffer, 16, ((FImageData == null) ? 0 : (FImageData.Length)));
                Size = 16 + ((FImageData == null) ? 0 : (FImageData.Length));
            }
        }

        #endregion

        #region Constructor, destructor, and the rest
        /// <summary>
        /// Type 1 identifies this subpacket as an image; starting FImageData at length 0 lets the
        /// length checks treat it as empty.
        /// </summary>
        public TElPGPUserAttrImageSubpacket() : base() {
            this.FSubpacketType = 1;
            SBUtils.__Global.SetLength(ref this.FImageData, 0);
        }

        /// <summary>
        /// Releases both byte arrays before the base teardown runs.
        /// </summary>
        public override void Destroy()
        {
            SBUtils.__Global.ReleaseArray(ref this.FHeaderBytes);
            SBUtils.__Global.ReleaseArray(ref this.FImageData);
            base.Destroy();
        }

        /// <summary>
        /// Base state is assigned first, then the image fields. A source that is not an image
        /// subpacket makes this method throw after base.Assign has already run.
        /// </summary>
        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPUserAttrImageSubpacket))
            {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FHeaderVersion = (Source as TElPGPUserAttrImageSubpacket).FHeaderVersion;
            FImageFormat = (Source as TElPGPUserAttrImageSubpacket).FImageFormat;
            // Both arrays are taken through CloneArray rather than assigned directly.
            FImageData = SBUtils.__Global.CloneArray((Source as TElPGPUserAttrImageSubpacket).FImageData);
            FHeaderBytes = SBUtils.__Global.CloneArray((Source as TElPGPUserAttrImageSubpacket).FHeaderBytes);
        }

        /// <summary>
        /// Two image subpackets match when they have the same format, the same image bytes and the
        /// same header bytes. A null array and an empty array both count as length 0 and are equal.
        /// Any other subpacket type gives false.
        /// </summary>
        public override bool Compare(TElPGPUserAttrSubpacket Source)
        {
            TElPGPUserAttrImageSubpacket m = this;
            int A;

            bool result = false;

            if (!((Source) is TElPGPUserAttrImageSubpacket))
            {
                return result;
            }
            if (m.ImageFormat != (Source as TElPGPUserAttrImageSubpacket).ImageFormat)
            {
                return result;
            }
            // Lengths are compared before contents, so CompareMem only runs on arrays of equal,
            // non-zero length.
            A = ((FImageData == null) ? 0 : (FImageData.Length));
            if (A != ((Source as TElPGPUserAttrImageSubpacket).FImageData == null ? 0 : (Source as TElPGPUserAttrImageSubpacket).FImageData.Length))
            {
                return result;
            }
            if (A > 0)
            {
                if (!SBUtils.__Global.CompareMem(FImageData, 0, (Source as TElPGPUserAttrImageSubpacket).FImageData, 0, A))
                {
                    return result;
                }
            }
            // Same length-then-content check, applied to the header bytes.
            A = ((FHeaderBytes == null) ? 0 : (FHeaderBytes.Length));
            if (A != ((Source as TElPGPUserAttrImageSubpacket).FHeaderBytes == null ? 0 : (Source as TElPGPUserAttrImageSubpacket).FHeaderBytes.Length))
            {
                return result;
            }
            if (A > 0)
            {
                if (!SBUtils.__Global.CompareMem(FHeaderBytes, 0, (Source as TElPGPUserAttrImageSubpacket).FHeaderBytes, 0, A))
                {
                    return result;
                }
            }
            result = true;
            return result;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only; the format is set only through internal fields or Assign.
        /// </summary>
        public byte ImageFormat
        {
            get
            {
                    return FImageFormat;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so changes made to it show up in this subpacket.
        /// </summary>
        public byte[] ImageData
        {
            get
            {
                    return FImageData;
            }
        }

        #endregion
    }

    //####################################################################
    public class TElPGPSignatureSubpackets : SBLists.ArrayList, IDisposable, IElDisposalTarget {
        #region Declarations
        /// <summary>
        /// Helper that Dispose hands this list to.
        /// </summary>
        private TElDisposalHelper FDisposalHelper;
        #endregion

        #region Constructor, destructor, and the rest
        public TElPGPSignatureSubpackets() : base() {
            FDisposalHelper = new TElDisposalHelper();
        }

        /// <summary>
        /// Teardown consists of Clear, which frees every item held.
        /// </summary>
        public virtual void Destroy() {
            this.Clear();
        }

        public void Dispose() {
            FDisposalHelper.DisposeOfMe(this, true);
        }
        #endregion

        #region Variant operations

        /// <summary>
        /// Linear search for the subpacket with the given type. StartFrom is the number of earlier
        /// matches to skip: with two type-16 entries, StartFrom 0 returns the first and StartFrom 1
        /// the second. Returns null when there are too few matches, and null entries are skipped.
        /// </summary>
        public TElPGPSignatureSubpacket GetSubpacket(
            byte SubpacketType,
            int StartFrom = 0) {
            int i;
            for (i = 0; i <= Count - 1; i++) {
                if (this[i] != null && (this[i] as TElPGPSignatureSubpacket).SubpacketType == SubpacketType) {
                    // StartFrom is counted down only on matching entries, so non-matching entries
                    // never use up a skip.
                    if (StartFrom == 0) {
                        return(this[i] as TElPGPSignatureSubpacket);
                    }
                    else {
                        StartFrom--;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts only signature subpackets and returns the index from the base list.
        /// </summary>
        public virtual int Add(TElPGPSignatureSubpacket Item) {
            int result = base.Add(Item);
            return result;
        }

        /// <summary>
        /// Frees every item before emptying the list, so anything the caller still references from
        /// this list is no longer usable afterwards.
        /// </summary>
        public override void Clear() {
            int I;
            for (I = 0; I <= Count - 1; I++) {
                (this[I] as TElPGPSignatureSubpacket).Free();
            }
            base.Clear();
        }
        #endregion
    }

    //####################################################################
    public class TElPGPSignatureSubpacket : TSBDisposableBase {
        #region Declarations
        /// <summary>
        /// Defaults to true in the constructor and is copied by Assign.
        /// </summary>
        internal bool FHashed;

        /// <summary>
        /// Defaults to false in the constructor.
        /// </summary>
        internal bool FCritical;

        /// <summary>
        /// Set to 0 in the constructor and copied by Assign; no other use appears here.
        /// </summary>
        internal int FLengthType;
        #endregion

        #region Methods

        /// <summary>
        /// The base type is 0; each subclass overrides this with its own type byte, which
        /// SubpacketType and GetSubpacket rely on.
        /// </summary>
        internal virtual byte GetPacketType()
        {
            byte result = 0;
            return result;
        }
        #endregion

        #region Variant operations
        /// <summary>
        /// Default load does nothing; subclasses that parse a body override it.
        /// </summary>
        protected internal virtual void LoadFromBuffer(byte[] Buffer, int Size) {}

        /// <summary>
        /// Default save reports a zero-length body and writes nothing.
        /// </summary>
        protected internal virtual void SaveToBuffer(
            ref byte[] Buffer,
            ref int Size) {
            Size = 0;
        }
        #endregion

        #region Constructor, destructor, and the rest
        public TElPGPSignatureSubpacket() : base() {
            this.FHashed = true;
            this.FCritical = false;
            this.FLengthType = 0;
        }

        public override void Destroy() {
            base.Destroy();
        }

        /// <summary>
        /// Copies only the flags common to all subpackets. Subclass Assign methods call this first
        /// and then copy their own fields.
        /// </summary>
        public virtual void Assign(object Source)
        {
            if (!(Source is TElPGPSignatureSubpacket))
            {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FHashed = (Source as TElPGPSignatureSubpacket).FHashed;
            FCritical = (Source as TElPGPSignatureSubpacket).FCritical;
            FLengthType = (Source as TElPGPSignatureSubpacket).FLengthType;
        }
        #endregion

        #region Properties

        public bool Hashed
        {
            get
            {
                return FHashed;
            }
            set
            {
                FHashed = value;
            }
        }

        public bool Critical
        {
            get
            {
                return FCritical;
            }
            set
            {
                FCritical = value;
            }
        }

        /// <summary>
        /// Read-only, derived from the overridden GetPacketType, so it cannot be changed per
        /// instance.
        /// </summary>
        public byte SubpacketType
        {
            get
            {
                return this.GetPacketType();
            }
        }
        #endregion
    }

    //####################################################################
    public class TElPGPCreationTimeSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations

        /// <summary>
        /// Stored as DateTime and turned into a 32-bit timestamp only when saved.
        /// </summary>
        internal DateTime FCreationTime;
        #endregion

        #region Methods
        /// <summary>
        /// Signature creation time subpacket, type 2.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x2;
            return result;
        }
        #endregion

        #region Variant operations
        /// <summary>
        /// Writes the timestamp as 4 bytes, most significant first. For example, timestamp
        /// 0x01020304 becomes 01 02 03 04.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            uint T;
            if (Buffer == null || (Size < 4)) {
                Size = 4;
                return;
            }
            else {
                // DateTimeToTimestamp gives an unsigned value, so the top byte needs no mask after
                // the 24-bit shift.
                T = SBPGPUtils.__Global.DateTimeToTimestamp(FCreationTime);
                Buffer[0] = (byte)((T >> 24));
                Buffer[1] = (byte)((T >> 16) & 0xff);
                Buffer[2] = (byte)((T >> 8) & 0xff);
                Buffer[3] = (byte)(T & 0xff);
                Size = 4;
            }
        }
        #endregion

        #region Constructor, destructor, and the rest
        /// <summary>
        /// Because base.Assign runs first, a source of another subpacket type has its common flags
        /// copied before this check throws. The same order holds in every subclass below.
        /// </summary>
        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPCreationTimeSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FCreationTime = (Source as TElPGPCreationTimeSignatureSubpacket).FCreationTime;
        }
        #endregion

        #region Properties

        public DateTime CreationTime {
            get {
                return FCreationTime;
            }
            set {
                FCreationTime = value;
            }
        }
        #endregion
    }

    //####################################################################
    public class TElPGPIssuerKeyIDSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Starts as an 8-byte zero array, matching the fixed 8-byte body.
        /// </summary>
        internal byte[] FKeyID = new byte[8];
        #endregion

        #region Methods

        /// <summary>
        /// Issuer key ID subpacket, type 16.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x10;
            return result;
        }
        #endregion

        #region Variant operations
        /// <summary>
        /// The body must be exactly 8 bytes; any other length throws before anything is copied.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            if (Size != 8) {
                throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
            }
            SBUtils.__Global.SBMove(Buffer, 0, FKeyID, 0, 8);
        }

        /// <summary>
        /// The body is always 8 bytes, copied from FKeyID.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < 8)) {
                Size = 8;
                return;
            }
            else {
                SBUtils.__Global.SBMove(FKeyID, 0, Buffer, 0, 8);
                Size = 8;
            }
        }
        #endregion

        #region Constructor, destructor, and the rest

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPIssuerKeyIDSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            // The array reference is shared, so afterwards both subpackets refer to the same key
            // ID bytes.
            FKeyID = (Source as TElPGPIssuerKeyIDSignatureSubpacket).FKeyID;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter stores the given array as is, with no length check; SaveToBuffer then copies
        /// 8 bytes from it.
        /// </summary>
        public byte[] KeyID {
            get {
                return FKeyID;
            }
            set {
                FKeyID = value;
            }
        }
        #endregion

    }

    //####################################################################
    public class TElPGPExpirationTimeSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Signature expiration value, stored as an int and written as 4 bytes.
        /// </summary>
        internal int FExpirationTime;
        #endregion
        #region Methods
        /// <summary>
        /// Signature expiration time subpacket, type 3.
        /// </summary>
        internal override byte GetPacketType() {
            byte result = 0x3;
            return result;
        }
        #endregion
        #region Variant operations
        /// <summary>
        /// Big-endian 4-byte write. For example, 86400 (0x00015180) becomes 00 01 51 80.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < 4)) {
                Size = 4;
                return;
            }
            else {
                // The byte cast keeps only the low 8 bits of the shifted value.
                Buffer[0] = (byte)(FExpirationTime >> 24);
                Buffer[1] = (byte)((FExpirationTime >> 16) & 0xff);
                Buffer[2] = (byte)((FExpirationTime >> 8) & 0xff);
                Buffer[3] = (byte)(FExpirationTime & 0xff);
                Size = 4;
            }
        }
        #endregion

        #region Constructor, destructor, and the rest
        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPExpirationTimeSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FExpirationTime = (Source as TElPGPExpirationTimeSignatureSubpacket).FExpirationTime;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read-only; set only through Assign or internal access.
        /// </summary>
        public int ExpirationTime {
            get {
                return FExpirationTime;
            }
        }
        #endregion

    }

    //####################################################################
    public class TElPGPExportableCertificationSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations

        /// <summary>
        /// Exportable flag, serialised as a single byte.
        /// </summary>
        internal bool FExportable;
        #endregion

        #region Methods

        /// <summary>
        /// Exportable certification subpacket, type 4.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x4;
            return result;
        }
        #endregion

        #region Variant operations
        /// <summary>
        /// The body must be 1 byte; any non-zero value reads as exportable.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            if (Size != 1) {
                throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
            }
            FExportable = Buffer[0] != 0;
        }

        /// <summary>
        /// Writes exactly 1 or 0, whatever byte value was loaded.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < 1)) {
                Size = 1;
                return;
            }
            else {
                if (FExportable) {
                    Buffer[0] = 0x1;
                }
                else {
                    Buffer[0] = 0x0;
                }
                Size = 1;
            }
        }
        #endregion

        #region Constructor, destructor, and the rest
        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPExportableCertificationSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FExportable = (Source as TElPGPExportableCertificationSignatureSubpacket).FExportable;
        }
        #endregion

        #region Properties

        public bool Exportable {
            get {
                return FExportable;
            }
        }
        #endregion

    }

    //####################################################################
    public class TElPGPTrustSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations

        /// <summary>
        /// Trust level byte, saved and loaded as the first body byte.
        /// </summary>
        internal byte FLevel;

        /// <summary>
        /// Trust amount byte, saved and loaded as the second body byte.
        /// </summary>
        internal byte FAmount;
        #endregion

        #region Methods

        /// <summary>
        /// Trust signature subpacket, type 5.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x5;
            return result;
        }
        #endregion

        #region Variant operations

        /// <summary>
        /// The body must be exactly 2 bytes: level first, then amount.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            if (Size != 2) {
                throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
            }
            FLevel = Buffer[0];
            FAmount = Buffer[1];
        }

        /// <summary>
        /// Writes the same two bytes in the same order as LoadFromBuffer reads them.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < 2)) {
                Size = 2;
                return;
            }
            else {
                Buffer[0] = FLevel;
                Buffer[1] = FAmount;
                Size = 2;
            }
        }
        #endregion

        #region Constructor, destructor, and the rest

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPTrustSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }

            FLevel = (Source as TElPGPTrustSignatureSubpacket).FLevel;
            FAmount = (Source as TElPGPTrustSignatureSubpacket).FAmount;
        }
        #endregion

        #region Properties

        public byte Level {
            get
            {
                return FLevel;
            }
        }

        public byte Amount {
            get
            {
                return FAmount;
            }
        }
        #endregion
    }

    //####################################################################
    public class TElPGPRegularExpressionSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Expression text, held decoded and converted to UTF-8 only when saved.
        /// </summary>
        internal string FExpression;
        #endregion
        #region Methods

        /// <summary>
        /// Regular expression subpacket, type 6.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x6;
            return result;
        }
        #endregion
        #region Variant operations

        /// <summary>
        /// Decodes the whole Buffer array and ignores Size, so Buffer must hold exactly the body.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            FExpression = SBStrUtils.__Global.UTF8ToStr(Buffer);
        }

        /// <summary>
        /// The needed length is the UTF-8 byte count of the expression, not its character count.
        /// For example, "a.b" needs 3 bytes.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            byte[] buf;
            int i;
            buf = SBStrUtils.__Global.StrToUTF8(FExpression);
            i = (buf == null ? 0 : buf.Length);
            if (Buffer == null || (Size < i)) {
                Size = i;
                return;
            }
            else {
                Buffer = SBStrUtils.__Global.StrToUTF8(FExpression);
                Size = i;
            }
        }
        #endregion
        #region Constructor, destructor, and the rest
        /// <summary>
        /// Starts empty, so a size query on a new instance reports 0.
        /// </summary>
        public TElPGPRegularExpressionSignatureSubpacket() : base() {
            FExpression = "";
        }

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPRegularExpressionSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FExpression = (Source as TElPGPRegularExpressionSignatureSubpacket).FExpression;
        }
        #endregion

    }

    //####################################################################
    public class TElPGPRevocableSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations

        /// <summary>
        /// Revocable flag, serialised as a single byte.
        /// </summary>
        internal bool FRevocable;
        #endregion
        #region Methods

        /// <summary>
        /// Revocable subpacket, type 7.
        /// </summary>
        internal override byte GetPacketType() {
            byte result = 0x7;
            return result;
        }
        #endregion
        #region Variant operations

        /// <summary>
        /// The body must be 1 byte; any non-zero value reads as revocable.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            if (Size != 1) {
                throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
            }
            FRevocable = Buffer[0] != 0;
        }

        /// <summary>
        /// Writes exactly 1 or 0.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < 1)) {
                Size = 1;
                return;
            }
            else {
                if (FRevocable) {
                    Buffer[0] = 0x1;
                }
                else {
                    Buffer[0] = 0x0;
                }
                Size = 1;
            }
        }
        #endregion
        #region Constructor, destructor, and the rest
        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPRevocableSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FRevocable = (Source as TElPGPRevocableSignatureSubpacket).FRevocable;
        }
        #endregion

        #region Properties

        public bool Revocable {
            get {
                return FRevocable;
            }
        }
        #endregion

    }

    //####################################################################
    public class TElPGPKeyExpirationTimeSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Key expiration value, written big-endian as 4 bytes.
        /// </summary>
        internal int FExpires;
        #endregion
        #region Methods
        /// <summary>
        /// Key expiration time subpacket, type 9.
        /// </summary>
        internal override byte GetPacketType() {
            byte result = 0x9;
            return result;
        }
        #endregion
        #region Variant operations

        /// <summary>
        /// Same 4-byte big-endian layout as the signature expiration subpacket. For example,
        /// 0x00278D00 becomes 00 27 8D 00.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < 4)) {
                Size = 4;
                return;
            }
            else {
                Buffer[0] = (byte)(FExpires >> 24);
                Buffer[1] = (byte)((FExpires >> 16) & 0xff);
                Buffer[2] = (byte)((FExpires >> 8) & 0xff);
                Buffer[3] = (byte)(FExpires & 0xff);
                Size = 4;
            }
        }
        #endregion
        #region Constructor, destructor, and the rest
        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPKeyExpirationTimeSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FExpires = (Source as TElPGPKeyExpirationTimeSignatureSubpacket).FExpires;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Unlike the signature expiration subpacket, this one has a public setter.
        /// </summary>
        public int Expires {
            get {
                return FExpires;
            }
            set {
                FExpires = value;
            }
        }
        #endregion
    }

    //####################################################################
    public class TElPGPPreferredSymmetricAlgorithmsSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Preference bytes in stored order; null and empty both save as a zero-length body.
        /// </summary>
        internal byte[] FPreferred;
        #endregion

        #region Methods

        /// <summary>
        /// Preferred symmetric algorithms subpacket, type 11.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0xb;
            return result;
        }
        #endregion

        #region Variant operations

        /// <summary>
        /// Resizes the list to Size and copies Size bytes, so any length, zero included, is
        /// accepted.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            SBUtils.__Global.SetLength(ref FPreferred, Size);
            SBUtils.__Global.SBMove(Buffer, 0, FPreferred, 0, Size);
        }

        /// <summary>
        /// The body is the preference bytes as they are, so the required size equals the list
        /// length.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            int i;
            i = ((FPreferred == null) ? 0 : FPreferred.Length);
            if (Buffer == null || (Size < i)) {
                Size = i;
                return;
            }
            else {
                SBUtils.__Global.SBMove(FPreferred, 0, Buffer, 0, i);
                Size = i;
            }
        }
        #endregion
        #region Constructor, destructor, and the rest
        public override void Destroy() {
            SBUtils.__Global.ReleaseArray(ref FPreferred);
            base.Destroy();
        }

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPPreferredSymmetricAlgorithmsSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            // The source list is taken through Copy rather than shared by reference.
            FPreferred = SBStrUtils.__Global.Copy((Source as TElPGPPreferredSymmetricAlgorithmsSignatureSubpacket).FPreferred);
        }
        #endregion
    }

    //####################################################################
    public class TElPGPRevocationKeySignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations

        /// <summary>
        /// Revocation class byte, first in the body.
        /// </summary>
        internal byte FRevClass;

        /// <summary>
        /// Algorithm byte, second in the body.
        /// </summary>
        internal byte FAlgID;

        /// <summary>
        /// 20-byte fingerprint that makes up the rest of the 22-byte body.
        /// </summary>
        internal byte[] FFingerprint;
        #endregion

        #region Methods
        /// <summary>
        /// Revocation key subpacket, type 12.
        /// </summary>
        internal override byte GetPacketType() {
            byte result = 0xc;
            return result;
        }
        #endregion

        #region Variant operations

        /// <summary>
        /// The body must be exactly 22 bytes: class, algorithm, then a 20-byte fingerprint from
        /// offset 2.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            if (Size != 22) {
                throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
            }
            FRevClass = Buffer[0];
            FAlgID = Buffer[1];
            SBUtils.__Global.SetLength(ref FFingerprint, 20);
            SBUtils.__Global.SBMove(Buffer, 2, FFingerprint, 0, 20);
        }

        /// <summary>
        /// Always reports or writes 22 bytes, copying 20 fingerprint bytes to offset 2.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < 22)) {
                Size = 22;
                return;
            }
            else {
                Buffer[0] = FRevClass;
                Buffer[1] = FAlgID;
                SBUtils.__Global.SBMove(FFingerprint, 0, Buffer, 2, 20);
                Size = 22;
            }
        }
        #endregion

        #region Constructor, destructor, and the rest

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPRevocationKeySignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FRevClass = (Source as TElPGPRevocationKeySignatureSubpacket).FRevClass;
            FAlgID = (Source as TElPGPRevocationKeySignatureSubpacket).FAlgID;
            // The fingerprint array reference is shared with the source.
            FFingerprint = (Source as TElPGPRevocationKeySignatureSubpacket).FFingerprint;
        }
        #endregion
    }

    //####################################################################
    public class TElPGPNotationDataSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations

        /// <summary>
        /// Notation name, UTF-8 encoded on save; its byte length goes in body bytes 4..5.
        /// </summary>
        internal string FName;

        /// <summary>
        /// Notation value, UTF-8 encoded on save; its byte length goes in body bytes 6..7.
        /// </summary>
        internal string FValue;

        /// <summary>
        /// Sets the top bit of the first flag byte on save.
        /// </summary>
        internal bool FHumanReadable;
        #endregion
        #region Methods

        /// <summary>
        /// Notation data subpacket, type 20.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x14;
            return result;
        }
        #endregion
        #region Variant operations
        /// <summary>
        /// Body layout: 4 flag bytes, name length and value length as 2-byte big-endian values,
        /// then the name and value bytes. For example, a 3-byte name and a 1-byte value give Size 8
        /// + 3 + 1 = 12. The temporary UTF-8 buffer is released in the finally block on every path.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            int l;
            int n;
            int v;
            byte[] buf = null;
            try
            {
                buf = SBStrUtils.__Global.StrToUTF8(FName);
                n = (buf == null ? 0 : buf.Length);
                buf = SBStrUtils.__Global.StrToUTF8(FValue);
                v = (buf == null ? 0 : buf.Length);
                // The total uses UTF-8 byte lengths, so multi-byte characters count once per
                // encoded byte.
                l = 8 + n + v;
                // The size query returns before the 65535 limits are checked, so only the writing
                // call can throw for over-long strings.
                if (Buffer == null || (Size < l)) {
                    Size = l;
                    return;
                }
                // Each length must fit in its 2-byte field.
                if (n > 65535) {
                    throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
                }
                if (v > 65535) {
                    throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
                }
                // Only the first flag byte carries a value; the other three are always zero.
                if (FHumanReadable) {
                    Buffer[0] = 0x80;
                }
                else {
                    Buffer[0] = 0x0;
                }
                Buffer[1] = 0x0;
                Buffer[2] = 0x0;
                Buffer[3] = 0x0;
                // Masking with 0xff00 before the shift keeps the high byte; for example, n = 300
                // (0x012C) gives bytes 01 2C.
                Buffer[4] = (byte)((n & 0xff00) >> 8);
                Buffer[5] = (byte)(n & 0xff);
                Buffer[6] = (byte)((v & 0xff00) >> 8);
                Buffer[7] = (byte)(v & 0xff);
                // Both strings are encoded again here because buf was overwritten by the value
                // bytes when the lengths were computed.
                buf = SBStrUtils.__Global.StrToUTF8(FName);
                SBUtils.__Global.SBMove(buf, 0, Buffer, 8, n);
                buf = SBStrUtils.__Global.StrToUTF8(FValue);
                SBUtils.__Global.SBMove(buf, 0, Buffer, 8 + n, v);
                Size = l;
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref buf);
            }
        }
        #endregion

        #region Constructor, destructor, and the rest
        public TElPGPNotationDataSignatureSubpacket() : base() {
            FName = "";
            FValue = "";
        }

        /// <summary>
        /// Releases both strings before the base teardown.
        /// </summary>
        public override void Destroy() {
            SBUtils.__Global.ReleaseString(ref FName);
            SBUtils.__Global.ReleaseString(ref FValue);
            base.Destroy();
        }

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPNotationDataSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FHumanReadable = (Source as TElPGPNotationDataSignatureSubpacket).FHumanReadable;
            FName = (Source as TElPGPNotationDataSignatureSubpacket).FName;
            FValue = (Source as TElPGPNotationDataSignatureSubpacket).FValue;
        }
        #endregion
    }

    //####################################################################
    public class TElPGPPreferredHashAlgorithmsSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Preference bytes kept in stored order.
        /// </summary>
        internal byte[] FPreferred;
        #endregion

        #region Methods

        /// <summary>
        /// Preferred hash algorithms subpacket, type 21.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x15;
            return result;
        }
        #endregion

        #region Variant operations
        /// <summary>
        /// Accepts any Size, including 0, and copies that many bytes.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {

            SBUtils.__Global.SetLength(ref FPreferred, Size);
            SBUtils.__Global.SBMove(Buffer, 0, FPreferred, 0, Size);
        }

        /// <summary>
        /// The required size is the list length; null saves as an empty body.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            int i;
            i = ((FPreferred == null) ? 0 : FPreferred.Length);
            if (Buffer == null || (Size < i)) {
                Size = i;
                return;
            }
            else {
                SBUtils.__Global.SBMove(FPreferred, 0, Buffer, 0, i);
                Size = i;
            }
        }
        #endregion
        #region Constructor, destructor, and the rest
        public override void Destroy() {
            SBUtils.__Global.ReleaseArray(ref FPreferred);
            base.Destroy();
        }

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPPreferredHashAlgorithmsSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            // The source list is taken through Copy rather than shared by reference.
            FPreferred = SBStrUtils.__Global.Copy((Source as TElPGPPreferredHashAlgorithmsSignatureSubpacket).FPreferred);
        }
        #endregion
    }

    //####################################################################
    public class TElPGPPreferredCompressionAlgorithmsSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Preference bytes kept in stored order.
        /// </summary>
        internal byte[] FPreferred;
        #endregion

        #region Methods

        /// <summary>
        /// Preferred compression algorithms subpacket, type 22.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x16;
            return result;
        }
        #endregion

        #region Variant operations
        /// <summary>
        /// Accepts any Size, including 0, and copies that many bytes.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            SBUtils.__Global.SetLength(ref FPreferred, Size);
            SBUtils.__Global.SBMove(Buffer, 0, FPreferred, 0, Size);
        }

        /// <summary>
        /// The body is the stored preferences unchanged.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            int i;
            i = ((FPreferred == null) ? 0 : FPreferred.Length);
            if (Buffer == null || (Size < i)) {
                Size = i;
                return;
            }
            else {
                SBUtils.__Global.SBMove(FPreferred, 0, Buffer, 0, i);
                Size = i;
            }
        }
        #endregion
        #region Constructor, destructor, and the rest
        public override void Destroy() {
            SBUtils.__Global.ReleaseArray(ref FPreferred);
            base.Destroy();
        }

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPPreferredCompressionAlgorithmsSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            // The source list is taken through Copy rather than shared by reference.
            FPreferred = SBStrUtils.__Global.Copy((Source as TElPGPPreferredCompressionAlgorithmsSignatureSubpacket).FPreferred);
        }
        #endregion
    }

    //####################################################################
    public class TElPGPKeyServerPreferencesSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Read from and written to the top bit of the first body byte.
        /// </summary>
        internal bool FNoModify;
        /// <summary>
        /// Number of body bytes SaveToBuffer writes; the constructor sets it to 1 and Assign copies
        /// it.
        /// </summary>
        internal int FOctets;
        #endregion

        #region Methods

        /// <summary>
        /// Key server preferences subpacket, type 23.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x17;
            return result;
        }
        #endregion

        #region Variant operations
        /// <summary>
        /// Needs at least 1 byte, and every byte after the first must be zero, or it throws. Of the
        /// first byte, only the top bit is kept.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {
            if (Size < 1) {
                throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
            }

            int i;
            for (i = 1; i <= Size - 1; i++)
            {
                if (Buffer[i] != 0)
                {
                    throw new SBPGPExceptions.EElPGPInvalidSignatureSubpacketException("Invalid signature subpacket");
                }
            }
            FNoModify = (Buffer[0] & 0x80) == 0x80;
        }

        /// <summary>
        /// Writes FOctets bytes: the first is 0x80 or 0, and the rest are zero. With FOctets 3 and
        /// NoModify set, the body is 80 00 00.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            if (Buffer == null || (Size < FOctets)) {
                Size = FOctets;
                return;
            }
            if (FNoModify) {
                Buffer[0] = 0x80;
            }
            else {
                Buffer[0] = 0x0;
            }
            // Fills the trailing bytes explicitly so that leftover buffer contents are not written
            // out.
            for (int i = 1, stop = FOctets - 1; i <= stop; i++)
            {
                Buffer[i] = 0x0;
            }
            Size = FOctets;
        }
        #endregion

        #region Constructor, destructor, and the rest
        /// <summary>
        /// One byte is enough to hold the single flag, so that is the default body length.
        /// </summary>
        public TElPGPKeyServerPreferencesSignatureSubpacket() : base() {
            FOctets = 1;
        }

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPKeyServerPreferencesSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }

            FNoModify = (Source as TElPGPKeyServerPreferencesSignatureSubpacket).FNoModify;
            FOctets = (Source as TElPGPKeyServerPreferencesSignatureSubpacket).FOctets;
        }
        #endregion

    }

    //####################################################################
    public class TElPGPPreferredKeyServerSignatureSubpacket : TElPGPSignatureSubpacket {
        #region Declarations
        /// <summary>
        /// Key server address text, converted to and from UTF-8.
        /// </summary>
        internal string FURL;
        #endregion

        #region Methods

        /// <summary>
        /// Preferred key server subpacket, type 24.
        /// </summary>
        internal override byte GetPacketType()
        {
            byte result = 0x18;
            return result;
        }
        #endregion

        #region Variant operations

        /// <summary>
        /// Decodes the whole Buffer array and ignores Size, so Buffer must hold exactly the body.
        /// </summary>
        protected internal override void LoadFromBuffer(byte[] Buffer, int Size) {

            FURL =  SBStrUtils.__Global.UTF8ToStr(Buffer);
        }

        /// <summary>
        /// The needed length is the UTF-8 byte count of the address. The encoded bytes are copied
        /// only on the writing call, and the temporary buffer is released after the copy.
        /// </summary>
        protected internal override void SaveToBuffer(ref byte[] Buffer, ref int Size) {
            int l;
            byte[] buf;

            buf = SBStrUtils.__Global.StrToUTF8(FURL);
            l = (buf == null ? 0 : buf.Length);
            if (Buffer == null || (Size < l)) {
                Size = l;
                return;
            }
            else {
                SBUtils.__Global.SBMove(buf, 0, Buffer, 0, l);
                Size = l;
            }
            SBUtils.__Global.ReleaseArray(ref buf);
        }
        #endregion

        #region Constructor, destructor, and the rest
        /// <summary>
        /// Starts empty, so a size query on a new instance reports 0.
        /// </summary>
        public TElPGPPreferredKeyServerSignatureSubpacket() : base() {
            FURL = "";
        }

        /// <summary>
        /// Releases the address string before the base teardown.
        /// </summary>
        public override void Destroy() {
            SBUtils.__Global.ReleaseString(ref FURL);
            base.Destroy();
        }

        public override void Assign(object Source) {
            base.Assign(Source);
            if (!(Source is TElPGPPreferredKeyServerSignatureSubpacket)) {
                throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
            }
            FURL = (Source as TElPGPPreferredKeyServerSignatureSubpacket).FURL;

        }
        #endregion
    }
}
