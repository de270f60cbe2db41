/*
 * Implements password-based PDF encryption under the handler name "Standard". It turns user and
 * owner passwords into the O, U, OE, UE and Perms entries of the encryption dictionary, and turns
 * those entries plus a password back into the file key. For revisions other than 5 and 6, the key
 * comes from MD5 and RC4 over padded passwords, the first document ID element and the permission
 * bits. For revisions 5 and 6, a random 32-byte file key is wrapped with AES-256 under password
 * hashes from HashPasswordRev5 or HashPasswordRev6. When a document is opened,
 * LoadCustomEncryptionProps fills the stored entries and GenerateEncryptionKey checks the
 * passwords against them. When a document is created, Reset empties those entries so the password
 * setters recompute them, and SaveCustomEncryptionProps writes them out.
 */
using System;
using System.Text;
using SBPDFCore;
using SBPDFUtils;
using SBCryptoProv;
using SBHashFunction;
using SBSHA2;
using SBSymmetricCrypto;
using SBTypes;

namespace SBPDFSecurity
{
    public partial class TElPDFPasswordSecurityHandler : SBPDF.TElPDFSecurityHandler
    {
        public new class MetaClass : SBPDF.TElPDFSecurityHandler.MetaClass
        {
            public static readonly TElPDFPasswordSecurityHandler.MetaClass Instance;
            protected MetaClass() : base()
            {
            }
            static MetaClass()
            {
            	Instance = new TElPDFPasswordSecurityHandler.MetaClass();
            }

            public override Object @new()
            {
	            return new TElPDFPasswordSecurityHandler();
            }
        }

        /// <summary>
        /// Algorithm identifiers. They are compared with FStreamEncryptionAlgorithm and
        /// FStringEncryptionAlgorithm in InitializeEncryption and passed to the hash and symmetric
        /// crypto factories; the name of each constant gives the cipher or digest it selects.
        /// </summary>
        private const int SB_ALGORITHM_CNT_RC4 = 28673;

        private const int SB_ALGORITHM_CNT_AES128 = 28677;

        private const int SB_ALGORITHM_CNT_AES256 = 28679;

        private const int SB_ALGORITHM_DGST_MD5 = 28930;

        /// <summary>
        /// Revision from the R entry. The values 5 and 6 select the AES-256 path throughout the
        /// class; any other value selects the MD5/RC4 path, and GenerateUserPasswordInfo rejects
        /// revisions below 2.
        /// </summary>
        private int FRevNumber;
        
        /// <summary>
        /// O entry, either as loaded or as regenerated by SaveCustomEncryptionProps. For revisions
        /// 5 and 6 it is 48 bytes: a 32-byte hash, an 8-byte validation salt at offset 32 and an
        /// 8-byte key salt at offset 40.
        /// </summary>
        private byte [] FOwnerUserPasswordInfo;
        
        /// <summary>
        /// U entry, with the same layout rules as O. While both O and U are empty, the setters
        /// treat the handler as building a new encryption rather than checking passwords against an
        /// opened one.
        /// </summary>
        private byte [] FUserPasswordInfo;
        
        /// <summary>
        /// OE entry: the 32-byte file key encrypted with AES-256 under the owner password hash. It
        /// is read and written only for revisions 5 and 6.
        /// </summary>
        private byte [] FOwnerUserPasswordInfoEncryptionKey;
        
        /// <summary>
        /// UE entry: the file key encrypted under the user password hash. DecryptEncryptionKey
        /// requires it to be exactly 32 bytes.
        /// </summary>
        private byte [] FUserPasswordInfoEncryptionKey;
        
        /// <summary>
        /// Cached file key. It stays empty until GenerateEncryptionKey derives it, or, for
        /// revisions 5 and 6, until RecalculatePasswordInfos fills it with 32 random bytes. Once it
        /// is non-empty, GenerateEncryptionKey returns it without checking any password.
        /// </summary>
        private byte [] FEncryptionKey;
        
        /// <summary>
        /// Perms entry: a single 16-byte AES-256-ECB block that holds the permission bits and
        /// marker bytes, built by EncryptPermissions and checked by VerifyPermissions.
        /// </summary>
        private byte [] FPermissionsEncrypted;
        
        /// <summary>
        /// O and U values computed from the current passwords while nothing is loaded.
        /// GeneratePasswordBasedKey falls back to the generated O, so a key can be derived before
        /// anything has been saved.
        /// </summary>
        private byte [] FGenOwnerUserPasswordInfo;
        
        private byte [] FGenUserPasswordInfo;
        
        /// <summary>
        /// Raw P bits. They are loaded from the dictionary, or produced by FPerms.Save in
        /// RecalculatePasswordInfos, and they feed both the MD5 key hash and the Perms block.
        /// </summary>
        private uint FPermissions;
        
        /// <summary>
        /// Key length in bits. It defaults to 40 when Length is missing on load and is 128 after
        /// Reset; for revisions above 2 it is divided by 8 to get the key length in bytes.
        /// </summary>
        private int FLength;
        
        /// <summary>
        /// V entry. InitializeEncryption maps it to a revision number.
        /// </summary>
        private int FAlgorithm;
        
        /// <summary>
        /// Permission object behind the Permissions property. It is created in Initialize before
        /// Reset, because Reset calls DisableAll on it.
        /// </summary>
        private TElPDFPermissions FPerms;
        
        /// <summary>
        /// User password in plain form. It is also the fallback input for O whenever the owner
        /// password is empty.
        /// </summary>
        private string FUserPassword;
        
        private string FOwnerPassword;
        
        /// <summary>
        /// File bound by LoadCustomDocumentInfo or InitializeEncryption. It owns the
        /// EncryptMetadata boolean object written on save.
        /// </summary>
        private TElPDFFile FPDFFile;
        
        /// <summary>
        /// Runs once, before the type is first used, and adds the singleton factory to the global
        /// security handler registry.
        /// </summary>
        static TElPDFPasswordSecurityHandler()
        {
        	SBPDF.__Global.RegisterSecurityHandler(TElPDFPasswordSecurityHandler.MetaClass.Instance);
        }

        /// <summary>
        /// Produces the values a new encryption dictionary needs. O is generated before U on
        /// purpose. GenerateUserPasswordInfo reaches GeneratePasswordBasedKey, which hashes
        /// FGenOwnerUserPasswordInfo; if that field were still empty, it would call back into this
        /// method.
        /// </summary>
        private void RecalculatePasswordInfos()
        {
            if ( (FRevNumber != 5) && (FRevNumber != 6) )
            {
                FGenOwnerUserPasswordInfo = GenerateOwnerUserPasswordInfo();
                FGenUserPasswordInfo = GenerateUserPasswordInfo();
            }
            else
            {
                // For revisions 5 and 6 the file key is random rather than derived from a
                // password. The passwords only wrap this key, which happens at save time in
                // GeneratePasswordInfoExt.
                SBUtils.__Global.SetLength(ref FEncryptionKey, 32);
                SBRandom.__Global.SBRndGenerate(FEncryptionKey, 0, 32);
            }
            // Both branches refresh P from FPerms here, so the bits that are hashed, encrypted
            // into Perms and saved all match the current permission object.
            FPermissions = FPerms.Save(FRevNumber, false);
        }

        /// <summary>
        /// Stores the password, and recomputes only when no O or U was loaded. On an opened
        /// document, setting the password therefore only supplies a candidate for
        /// IsUserPasswordValid and GenerateEncryptionKey.
        /// </summary>
        private void SetUserPassword(string Value)
        {
            FUserPassword = Value;
            if ((FOwnerUserPasswordInfo == null ? 0 : FOwnerUserPasswordInfo.Length) == 0 && (FUserPasswordInfo == null ? 0 : FUserPasswordInfo.Length) == 0)
            {
                RecalculatePasswordInfos();
            }
        }

        /// <summary>
        /// Follows the same rule as SetUserPassword. An empty owner password makes the O
        /// computations fall back to the user password.
        /// </summary>
        private void SetOwnerPassword(string Value)
        {
            FOwnerPassword = Value;
            if (((FOwnerUserPasswordInfo == null ? 0 : FOwnerUserPasswordInfo.Length) == 0)
                && ((FUserPasswordInfo == null ? 0 : FUserPasswordInfo.Length) == 0))
            {
                RecalculatePasswordInfos();
            }
        }

        /// <summary>
        /// Only stores the value; nothing is recomputed. InitializeEncryption later overwrites it
        /// for V of 1, 2 and 4, and for V of 5 keeps 6 but turns any other value into 5.
        /// </summary>
        private void SetRevisionNumber(int Value)
        {
            FRevNumber = Value;
        }
        
        /// <summary>
        /// Reads the encryption dictionary of an opened document into the fields. After this, O and
        /// U are non-empty, so the password setters stop recomputing them.
        /// </summary>
        protected internal override void LoadCustomEncryptionProps(TElPDFDictionary Dict)
        {
            try
            {
                FRevNumber = SBPDFCore.__Global.GetIntObjectFromDictionary(Dict, "R", 0, true);
                if ( (FRevNumber != 5) && (FRevNumber != 6) )
                {
                    // Older revisions carry only O and U. The else branch adds OE, UE and Perms
                    // for revisions 5 and 6.
                    FOwnerUserPasswordInfo = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "O", true);
                    FUserPasswordInfo = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "U", true);
                }
                else
                {
                    FOwnerUserPasswordInfo = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "O", true);
                    FUserPasswordInfo = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "U", true);
                    FOwnerUserPasswordInfoEncryptionKey = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "OE", true);
                    FUserPasswordInfoEncryptionKey = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "UE", true);
                    FPermissionsEncrypted = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "Perms", true);
                }
                // P is stored as a signed integer in the dictionary. The cast keeps the bit
                // pattern, so -4 becomes 0xFFFFFFFC.
                FPermissions = (uint) SBPDFCore.__Global.GetIntObjectFromDictionary(Dict, "P", 0, true);
                FLength = SBPDFCore.__Global.GetIntObjectFromDictionary(Dict, "Length", 40, false);
                FAlgorithm = SBPDFCore.__Global.GetIntObjectFromDictionary(Dict, "V", 0, false);
                // EncryptMetadata is read only when V is 4 or 5, with a default of true. For other
                // V values, the field keeps its earlier value.
                if ((FAlgorithm == 4) || (FAlgorithm == 5))
                {
                    FEncryptMetadata = SBPDFCore.__Global.GetBooleanObjectFromDictionary(Dict, "EncryptMetadata", true, false);
                }
            }
            catch (Exception E)
            {
                // The global handler decides whether the original exception propagates. Otherwise
                // every malformed entry surfaces as the same invalid-information error.
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                throw new EElPDFPasswordSecurityHandlerError(721187, "Invalid security handler information");
            }
            // Reached only when the try block succeeds. It decodes the loaded P bits into FPerms
            // for the loaded revision.
            FPerms.Load(FPermissions, FRevNumber, false);
        }
        
        protected internal override void LoadCustomCipherInfo(TElPDFDictionary Dict, String StreamEncHandlerName, String StringEncHandlerName)
        {
            // Cipher information is accepted only for V of 4 and above. Nothing from the
            // dictionary is stored here.
            if (FAlgorithm < 4)
            {
                throw new EElPDFPasswordSecurityHandlerError(721194, "Unexpected cipher info");
            }
        }
        
        protected internal override void LoadCustomDocumentInfo(TElPDFFile F)
        {
            FPDFFile = F;
        }
        
        /// <summary>
        /// Rewrites the encryption dictionary from scratch. For older revisions, O and U are
        /// recomputed from the current passwords on every save. For revisions 5 and 6, U is built
        /// first with no user info, and O is then hashed over that new 48-byte U. Swapping the two
        /// steps would give an O that no longer matches the saved U. The random salts make U, O, UE
        /// and OE differ on every save, while the file key stays the same.
        /// </summary>
        protected internal override void SaveCustomEncryptionProps(TElPDFDictionary Dict)
        {
            Dict.Clear();
            SBPDFCore.__Global.AddIntObjectToDictionary(Dict, "R", FRevNumber);
            if ( (FRevNumber != 5) && (FRevNumber != 6) )
            {
                FOwnerUserPasswordInfo = GenerateOwnerUserPasswordInfo();
                SBPDFCore.__Global.AddStringObjectToDictionary(Dict, "O", FOwnerUserPasswordInfo, TPDFStringEncoding.seBinary);
                FUserPasswordInfo = GenerateUserPasswordInfo();
                SBPDFCore.__Global.AddStringObjectToDictionary(Dict, "U", FUserPasswordInfo, TPDFStringEncoding.seBinary);
            }
            else
            {
                FUserPasswordInfo = GeneratePasswordInfoExt(FUserPassword, SBUtils.__Global.EmptyArray(), ref FUserPasswordInfoEncryptionKey);
                SBPDFCore.__Global.AddStringObjectToDictionary(Dict, "U", FUserPasswordInfo, TPDFStringEncoding.seBinary);
                SBPDFCore.__Global.AddStringObjectToDictionary(Dict, "UE", FUserPasswordInfoEncryptionKey, TPDFStringEncoding.seBinary);
                FOwnerUserPasswordInfo = GeneratePasswordInfoExt(FOwnerPassword, FUserPasswordInfo, ref FOwnerUserPasswordInfoEncryptionKey);
                SBPDFCore.__Global.AddStringObjectToDictionary(Dict, "O", FOwnerUserPasswordInfo, TPDFStringEncoding.seBinary);
                SBPDFCore.__Global.AddStringObjectToDictionary(Dict, "OE", FOwnerUserPasswordInfoEncryptionKey, TPDFStringEncoding.seBinary);
                // Perms is encrypted with FEncryptionKey over FPermissions, so both the key and
                // the permission bits must be final before this step.
                FPermissionsEncrypted = EncryptPermissions();
                SBPDFCore.__Global.AddStringObjectToDictionary(Dict, "Perms", FPermissionsEncrypted, TPDFStringEncoding.seBinary);
            }
            // Casting back to int writes the same bit pattern that was read, so 0xFFFFFFFC is
            // saved as -4.
            SBPDFCore.__Global.AddIntObjectToDictionary(Dict, "P", (int) FPermissions);
            SBPDFCore.__Global.AddIntObjectToDictionary(Dict, "Length", FLength);
            SBPDFCore.__Global.AddIntObjectToDictionary(Dict, "V", FAlgorithm);
            // For filter version 4 or 5, the EncryptMetadata flag is written as a boolean object
            // owned by the bound file.
            if ((FFilterV == 4) || (FFilterV == 5))
            {
                TElPDFBoolean MetadataVal = new TElPDFBoolean(FPDFFile);
                MetadataVal.Bool = FEncryptMetadata;
                Dict.Add(SBUtils.__Global.BytesOfString("EncryptMetadata"), (TElPDFObject) MetadataVal);
            }
        }
        
        protected internal override void SaveCustomCipherInfo(TElPDFDictionary Dict, SBPDF.TSBPDFEncryptionSubject Subject, ref String FilterName)
        {
        }
        
        /// <summary>
        /// Prepares a new encryption from the filter settings chosen in the base class. V maps to R
        /// as follows: 1 gives 2, 2 gives 3, 4 gives 4, and 5 gives 5 unless the revision is
        /// already 6. Any other V leaves the current revision unchanged.
        /// </summary>
        protected internal override void InitializeEncryption(TElPDFFile F)
        {
            base.InitializeEncryption(F);
            FPDFFile = F;
            FAlgorithm = FFilterV;
            FLength = FFilterLength;
            if (FAlgorithm == 1)
            {
                FRevNumber = 2;
            }
            else if (FAlgorithm == 2)
            {
                FRevNumber = 3;
            }
            else if (FAlgorithm == 4)
            {
                // With V of 4, both streams and strings must use either the AES-128 or the RC4
                // identifier. Any other identifier aborts the call with its value in the message.
                if ((FStreamEncryptionAlgorithm != SB_ALGORITHM_CNT_AES128) && (FStreamEncryptionAlgorithm != SB_ALGORITHM_CNT_RC4))
                {
                    throw new EElPDFPasswordSecurityHandlerError(721159, "Unsupported algorithm: {0}", FStreamEncryptionAlgorithm);
                }
                if ((FStringEncryptionAlgorithm != SB_ALGORITHM_CNT_AES128) && (FStringEncryptionAlgorithm != SB_ALGORITHM_CNT_RC4))
                {
                    throw new EElPDFPasswordSecurityHandlerError(721159, "Unsupported algorithm: {0}", FStringEncryptionAlgorithm);
                }
                FRevNumber = 4;
            }
            else if (FAlgorithm == 5)
            {
                // With V of 5, both streams and strings must use the AES-256 identifier.
                if (FStreamEncryptionAlgorithm != SB_ALGORITHM_CNT_AES256)
                {
                    throw new EElPDFPasswordSecurityHandlerError(721159, "Unsupported algorithm: {0}", FStreamEncryptionAlgorithm);
                }
                if (FStringEncryptionAlgorithm != SB_ALGORITHM_CNT_AES256)
                {
                    throw new EElPDFPasswordSecurityHandlerError(721159, "Unsupported algorithm: {0}", FStringEncryptionAlgorithm);
                }
                if (FRevNumber != 6)
                {
                    FRevNumber = 5;
                }
            }

            // Reapplying the stored passwords runs RecalculatePasswordInfos when no O or U is
            // loaded, now that the revision and key length are final. For example, after Reset, a
            // V of 5 produces a fresh random 32-byte key and updated P bits.
            SetUserPassword(FUserPassword);
            SetOwnerPassword(FOwnerPassword);
        }
        
        protected internal override bool IsEncryptionFormatSupported(String Format)
        {
            bool Result = false;
            return Result;
        }
        
        protected internal override bool IsSignatureFormatSupported(String Format)
        {
            bool Result = false;
            return Result;
        }
        
        /// <summary>
        /// Returns the file key, computing it on the first call. For older revisions the user
        /// password is tried first. On success, IsOwnerPasswordValid replaces FUserPassword with
        /// the user password recovered from O, which is why both branches derive the key from
        /// FUserPassword. For revisions 5 and 6, the key is unwrapped from UE or OE and then
        /// checked against Perms. Wrong passwords throw instead of yielding an empty key.
        /// </summary>
        protected internal override byte [] GenerateEncryptionKey()
        {
            byte [] Result;
            if ((FEncryptionKey == null ? 0 : FEncryptionKey.Length) > 0)
            {
                Result = SBUtils.__Global.CloneArray(FEncryptionKey);
                return Result;
            }
            if ( (FRevNumber != 5) && (FRevNumber != 6) )
            {
                if (IsUserPasswordValid())
                {
                    Result = GeneratePasswordBasedKey(FUserPassword);
                }
                else if (IsOwnerPasswordValid())
                {
                    Result = GeneratePasswordBasedKey(FUserPassword);
                }
                else
                {
                    throw new EElPDFPasswordSecurityHandlerError(721191, "Invalid password");
                }
                // Caches the derived key, so later calls skip the password checks.
                FEncryptionKey = SBUtils.__Global.CloneArray(Result);
            }
            else
            {
                if (IsUserPasswordValid())
                {
                    // The user path hashes with empty user info, matching how U was built in
                    // SaveCustomEncryptionProps.
                    DecryptEncryptionKey(FUserPassword, FUserPasswordInfo, FUserPasswordInfoEncryptionKey, SBUtils.__Global.EmptyArray());
                }
                else if (IsOwnerPasswordValid())
                {
                    // The owner path passes the stored U as user info, because O was hashed over
                    // the 48-byte U when it was created.
                    DecryptEncryptionKey(FOwnerPassword, FOwnerUserPasswordInfo, FOwnerUserPasswordInfoEncryptionKey, FUserPasswordInfo);
                }
                else
                {
                    throw new EElPDFPasswordSecurityHandlerError(721191, "Invalid password");
                }
                // A valid password is not enough. The Perms block must also decrypt to the stored
                // P bits and marker bytes, or the key is refused.
                if (!VerifyPermissions())
                {
                    throw new EElPDFPasswordSecurityHandlerError(721195, "Failed to verify permissions");
                }
                Result = SBUtils.__Global.CloneArray(FEncryptionKey);
            }
            return Result;
        }
        
        protected internal override void BeginEncryption(TElPDFObject Obj)
        {
            throw new EElPDFPasswordSecurityHandlerError(720898, "Not implemented");
        }
        protected internal override bool EncryptBlock(byte [] InBuffer, int InStartIndex, int InCount, ref byte [] OutBuffer, int OutStartIndex, ref int OutCount)
        {
            bool Result = false;
            return Result;
        }
        protected internal override bool EndEncryption(ref byte [] OutBuffer, int OutStartIndex, ref int OutCount)
        {
            bool Result = false;
            return Result;
        }
        protected internal override void BeginDecryption(TElPDFObject Obj)
        {
        }
        protected internal override bool DecryptBlock(byte [] InBuffer, int InStartIndex, int InCount, ref byte [] OutBuffer, int OutStartIndex, ref int OutCount)
        {
            bool Result = false;
            return Result;
        }
        protected internal override bool EndDecryption(ref byte [] OutBuffer, int OutStartIndex, ref int OutCount)
        {
            bool Result = false;
            return Result;
        }
        
        /// <summary>
        /// Encodes the password as UTF-8 for revisions 5 and 6. A null or empty password gives an
        /// empty array, and longer input is cut to 127 bytes, so a 200-byte encoding keeps only its
        /// first 127 bytes.
        /// </summary>
        protected internal byte [] EncodePassword(String Password)
        {
            byte [] Result;
            if (!SBStrUtils.__Global.StringIsEmpty(Password))
            {
                Result = Encoding.UTF8.GetBytes(Password);
            }
            else
            {
                Result = SBUtils.__Global.EmptyArray();
            }
            if ((Result == null ? 0 : Result.Length) > 0x7F)
            {
                SBUtils.__Global.SetLength(ref Result, 0x7F);
            }
            return Result;
        }
        
        /// <summary>
        /// Computes SHA-256 over the password, then the 8 salt bytes starting at SaltIndex, then
        /// the first 48 bytes of UserInfo when it is non-empty, giving 32 bytes. Callers pass index
        /// 0 with a standalone salt when generating, 32 (the validation salt) when checking a
        /// password and 40 (the key salt) when unwrapping the file key.
        /// </summary>
        protected internal byte [] HashPasswordRev5(byte [] PasswordData, byte [] Salt, int SaltIndex, byte [] UserInfo)
        {
            TSHA256Context Context = default(TSHA256Context);
            TMessageDigest256 Digest;
            // Throws when the salt does not reach SaltIndex + 8 bytes, or when UserInfo is
            // non-empty but shorter than 48 bytes. For example, a 40-byte PasswordInfo with
            // SaltIndex 40 is rejected.
            if ((Salt == null ? 0 : Salt.Length) < SaltIndex + 8 || ((UserInfo == null ? 0 : UserInfo.Length) > 0 && UserInfo.Length < 48))
            {
                throw new EElPDFPasswordSecurityHandlerError(721192, "Invalid password info");
            }
            SBSHA2.__Global.InitializeSHA256(ref Context);
            SBSHA2.__Global.HashSHA256(ref Context, PasswordData, 0, (uint) (PasswordData == null ? 0 : PasswordData.Length));
            SBSHA2.__Global.HashSHA256(ref Context, Salt, SaltIndex, 8);
            if ((UserInfo == null ? 0 : UserInfo.Length) > 0)
            {
                SBSHA2.__Global.HashSHA256(ref Context, UserInfo, 0, 48);
            }
            Digest = SBSHA2.__Global.FinalizeSHA256(ref Context);
            byte [] Result = SBUtils.__Global.DigestToByteArray256(Digest);
            return Result;
        }

        /// <summary>
        /// Derives the RC4 file key for the older revisions from the padded password, O, P, the
        /// first document ID element and, when it applies, a metadata marker. It requires a bound
        /// document and throws otherwise.
        /// </summary>
        protected internal byte [] GeneratePasswordBasedKey(String Password)
        {
            byte [] Result;
            byte [] UserPassword = null;
            byte [] Padding = null;
            byte [] OwnerUserPasswordInfoLocal;
            byte [] Data;
            uint I;
            int L;
            TElHashFunction Hash;
            Object TempObj;

            if (Document == null)
            {
                throw new EElPDFPasswordSecurityHandlerError(721155, "Security handler is not bound to PDF document");
            }
            try
            {
                // Uses the loaded O when there is one, and otherwise the generated O. If neither
                // exists yet, RecalculatePasswordInfos runs first, which also refreshes
                // FPermissions from FPerms.
                if ((FOwnerUserPasswordInfo != null ? FOwnerUserPasswordInfo.Length : 0) != 0)
                {
                    OwnerUserPasswordInfoLocal = SBStrUtils.__Global.SBCopy(FOwnerUserPasswordInfo);
                }
                else
                {
                    if ((FGenOwnerUserPasswordInfo != null ? FGenOwnerUserPasswordInfo.Length : 0) == 0)
                    {
                        RecalculatePasswordInfos();
                    }
                    OwnerUserPasswordInfoLocal = SBStrUtils.__Global.SBCopy(FGenOwnerUserPasswordInfo);
                }
                Padding = AddPadding(Password);
                Hash = new TElHashFunction(SB_ALGORITHM_DGST_MD5, (TElCustomCryptoProvider) null);
                try
                {
                    Hash.Update(Padding);
                    Hash.Update(OwnerUserPasswordInfoLocal);
                    // P is hashed as the 4 bytes produced by IntToByteArray, with the same flag
                    // that EncryptPermissions and VerifyPermissions use.
                    Data = SBPDFUtils.__Global.IntToByteArray((int) FPermissions, true);
                    Hash.Update(Data);
                    SBUtils.__Global.ReleaseArray(ref Data);
                    // Only the first ID element is hashed. A PDF string contributes its Str
                    // converted by BytesOfString, and any other object contributes its Data. A
                    // missing or empty ID array adds nothing.
                    if ((Document.DocumentID != null) && (Document.DocumentID.Count > 0))
                    {
                        TElPDFObject ID = Document.DocumentID[0];
                        if (ID is TElPDFString)
                        {
                            Data = SBUtils.__Global.BytesOfString((ID as TElPDFString).Str);
                        }
                        else
                        {
                            Data = Document.DocumentID[0].Data;
                        }
                        Hash.Update(Data);
                    }
                    if (FRevNumber >= 3)
                    {
                        // For revision 3 and up, four 0xFF bytes are appended when metadata stays
                        // unencrypted and a metadata object exists. The same password therefore
                        // yields a different key when this setting changes.
                        if (!FEncryptMetadata && (FMetadata != null))
                        {
                            I = 0xffffffff;
                            Data = SBPDFUtils.__Global.IntToByteArray((int) I, true);
                            Hash.Update(Data);
                            SBUtils.__Global.ReleaseArray(ref Data);
                        }
                    }
                    Result = Hash.Finish();
                    if (FRevNumber >= 3)
                    {
                        // Performs 50 extra MD5 rounds over the first L bytes of the previous
                        // digest, with L = min(Length/8, 16). Length 128 hashes 16 bytes per
                        // round, and Length 40 hashes 5.
                        L = (int) SBUtils.__Global.Min((long) (FLength >> 3), 16L);
                        for (I = 0; I < 50; I++)
                        {
                            Hash.Reset();
                            Hash.Update(Result, 0, L);
                            SBUtils.__Global.ReleaseArray(ref Result);
                            Result = Hash.Finish();
                        }
                    }
                }
                finally
                {
                    TempObj = Hash;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Hash = (TElHashFunction) TempObj;
                }
                // The returned key is 5 bytes for revision 2 whatever Length says, and Length/8
                // bytes otherwise, for example 16 bytes for a 128-bit key.
                if (FRevNumber == 2)
                {
                    I = 5;
                }
                else
                {
                    I = (uint) (FLength >> 3);
                }
                SBUtils.__Global.SetLength(ref UserPassword, (int) I);
                SBUtils.__Global.SBMove(Result, 0, UserPassword, 0, (int) I);
            }
            finally
            {
                // The padded password is released with the true flag even when hashing throws.
                SBUtils.__Global.ReleaseArray(ref Padding, true);
            }
            return UserPassword;
        }

        /// <summary>
        /// Computes O for the older revisions. The padded owner password, or the user password when
        /// the owner password is empty, is MD5-hashed, rehashed 50 times for revision 3 and up, and
        /// truncated to 5 or Length/8 bytes to form an RC4 key. That key encrypts the padded user
        /// password. The result comes back through SBCopy, because the local buffer is released in
        /// the finally block.
        /// </summary>
        protected internal byte [] GenerateOwnerUserPasswordInfo()
        {
            byte [] OwnerUserPassword = null;
            byte [] R = null;
            byte [] XorKey = null;
            byte [] Key;
            byte [] Padding;
            int I, J, L;
            Object TempObj;
            Padding = AddPadding((FOwnerPassword == null ? 0 : FOwnerPassword.Length) != 0 ? FOwnerPassword : FUserPassword);
            TElHashFunction Hash = new TElHashFunction(SB_ALGORITHM_DGST_MD5, (TElCustomCryptoProvider) null);
            try
            {
                Hash.Update(Padding);
                Key = Hash.Finish();
                if (FRevNumber >= 3)
                {
                    L = (int) SBUtils.__Global.Min((long) (FLength >> 3), 16L);
                    for (I = 0; I < 50; I++)
                    {
                        Hash.Reset();
                        Hash.Update(Key, 0, L);
                        SBUtils.__Global.ReleaseArray(ref Key);
                        Key = Hash.Finish();
                    }
                }
                // The truncation rule matches GeneratePasswordBasedKey: 5 bytes for revision 2,
                // and Length/8 bytes otherwise.
                if (FRevNumber == 2)
                {
                    I = 5;
                }
                else
                {
                    I = FLength >> 3;
                }
                SBUtils.__Global.SetLength(ref R, I);
                SBUtils.__Global.SBMove(Key, 0, R, 0, I);
                TElSymmetricCryptoFactory Factory = new TElSymmetricCryptoFactory();
                TElSymmetricCrypto Crypto;
                TElSymmetricKeyMaterial KeyMaterial;
                try
                {
                    Factory.CryptoProviderManager = FCryptoProviderManager;
                    Crypto = Factory.CreateInstance(SB_ALGORITHM_CNT_RC4, TSBSymmetricCryptoMode.cmDefault);
                }
                finally
                {
                    TempObj = Factory;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Factory = (TElSymmetricCryptoFactory) TempObj;
                }
                KeyMaterial = new TElSymmetricKeyMaterial(FCryptoProviderManager, (TElCustomCryptoProvider) null);
                try
                {
                    KeyMaterial.Key = R;
                    Crypto.KeyMaterial = KeyMaterial;
                    // The user password, not the owner password, is the plaintext.
                    // IsOwnerPasswordValid depends on this when it recovers the user password from
                    // O.
                    Padding = AddPadding(FUserPassword);
                    J = (Padding == null ? 0 : Padding.Length);
                    SBUtils.__Global.SetLength(ref OwnerUserPassword, J);
                    Crypto.Encrypt(Padding, 0, J, ref OwnerUserPassword, 0, ref J);
                    if (FRevNumber >= 3)
                    {
                        // Each pass i = 1..19 re-encrypts the previous output with every key byte
                        // XORed with i. In pass 5, for example, key byte 0x3A becomes 0x3F.
                        for (I = 1; I <= 19; I++)
                        {
                            // The previous output is copied back into Padding, because Encrypt
                            // reads from Padding and writes to OwnerUserPassword.
                            SBUtils.__Global.SBMove(OwnerUserPassword, 0, Padding, 0, (OwnerUserPassword == null ? 0 : OwnerUserPassword.Length));
                            SBUtils.__Global.SetLength(ref XorKey, (R == null ? 0 : R.Length));
                            if (XorKey != null)
                            {
                                for (J = 0; J < XorKey.Length; J++)
                                {
                                    XorKey[J] = (byte) (R[J] ^ (byte) I);
                                }
                            }
                            KeyMaterial.Key = XorKey;
                            SBUtils.__Global.ReleaseArray(ref XorKey);
                            J = (Padding == null ? 0 : Padding.Length);
                            Crypto.Encrypt(Padding, 0, J, ref OwnerUserPassword, 0, ref J);
                        }
                    }
                }
                finally
                {
                    TempObj = Crypto;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Crypto = (TElSymmetricCrypto) TempObj;
                    TempObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    KeyMaterial = (TElSymmetricKeyMaterial) TempObj;
                }
                return SBStrUtils.__Global.SBCopy(OwnerUserPassword);
            }
            finally
            {
                TempObj = Hash;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Hash = (TElHashFunction) TempObj;
                SBUtils.__Global.ReleaseArray(ref Padding);
                SBUtils.__Global.ReleaseArray(ref OwnerUserPassword);
                SBUtils.__Global.ReleaseArray(ref R);
                SBUtils.__Global.ReleaseArray(ref XorKey);
            }
        }

        /// <summary>
        /// Computes U for the older revisions, using the key from GeneratePasswordBasedKey for the
        /// current user password. It requires a bound document.
        /// </summary>
        protected internal byte [] GenerateUserPasswordInfo()
        {
            byte [] Key;
            byte [] UserPassword = null;
            byte [] Info;
            byte [] XorKey = null;
            byte [] Padding = null;
            byte [] Hashed = null;
            TElPDFObject ID;
            int I, J;
            TElHashFunction Hash;
            byte [] Data;
            TElSymmetricCryptoFactory Factory;
            TElSymmetricCrypto Crypto;
            TElSymmetricKeyMaterial KeyMaterial = null;
            Object TempObj;

            if (Document == null)
            {
                throw new EElPDFPasswordSecurityHandlerError(721155, "Security handler is not bound to PDF document");
            }
            Key = GeneratePasswordBasedKey(FUserPassword);
            try
            {
                // Padding the empty string gives AddPadding's fixed 32-byte table unchanged.
                Padding = AddPadding("");
                Factory = new TElSymmetricCryptoFactory();
                try
                {
                    Factory.CryptoProviderManager = FCryptoProviderManager;
                    Crypto = Factory.CreateInstance(SB_ALGORITHM_CNT_RC4, TSBSymmetricCryptoMode.cmDefault);
                }
                finally
                {
                    TempObj = Factory;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Factory = (TElSymmetricCryptoFactory) TempObj;
                }
                try
                {
                    KeyMaterial = new TElSymmetricKeyMaterial(FCryptoProviderManager, (TElCustomCryptoProvider) null);
                    KeyMaterial.Key = Key;
                    Crypto.KeyMaterial = KeyMaterial;
                    // For revision 2, U is that table RC4-encrypted with the file key, which gives
                    // 32 bytes.
                    if (FRevNumber == 2)
                    {
                        J = (Padding == null ? 0 : Padding.Length);
                        SBUtils.__Global.SetLength(ref UserPassword, J);
                        Crypto.Encrypt(Padding, 0, J, ref UserPassword, 0, ref J);
                        Hashed = SBStrUtils.__Global.SBCopy(UserPassword);
                    }
                    else if (FRevNumber >= 3)
                    {
                        // For revision 3 and up, the table and the first document ID element are
                        // MD5-hashed into 16 bytes, which are then encrypted once and passed
                        // through 19 XOR-keyed passes, as in GenerateOwnerUserPasswordInfo.
                        Hash = new TElHashFunction(SB_ALGORITHM_DGST_MD5, (TElCustomCryptoProvider) null);
                        try
                        {
                            Hash.Update(Padding);
                            if ((Document.DocumentID != null) && (Document.DocumentID.Count > 0))
                            {
                                ID = Document.DocumentID[0];
                                if (ID is TElPDFString)
                                {
                                    Data = SBUtils.__Global.BytesOfString((ID as TElPDFString).Str);
                                }
                                else
                                {
                                    Data = Document.DocumentID[0].Data;
                                }
                                Hash.Update(Data);
                            }
                            Info = Hash.Finish();
                        }
                        finally
                        {
                            TempObj = Hash;
                            SBUtils.__Global.FreeAndNil(ref TempObj);
                            Hash = (TElHashFunction) TempObj;
                        }
                        J = 16;
                        SBUtils.__Global.SetLength(ref UserPassword, J);
                        Crypto.Encrypt(Info, 0, J, ref UserPassword, 0, ref J);
                        // Shrinking Padding to 16 bytes makes each pass copy and re-encrypt
                        // exactly the 16-byte value.
                        SBUtils.__Global.SetLength(ref Padding, (UserPassword == null ? 0 : UserPassword.Length));
                        for (I = 1; I <= 19; I++)
                        {
                            SBUtils.__Global.SBMove(UserPassword, 0, Padding, 0, (Padding == null ? 0 : Padding.Length));
                            SBUtils.__Global.SetLength(ref XorKey, (Key == null ? 0 : Key.Length));
                            if (XorKey != null)
                            {
                                for (J = 0; J < XorKey.Length; J++)
                                {
                                    XorKey[J] = (byte) (Key[J] ^ (byte) I);
                                }
                            }
                            KeyMaterial.Key = XorKey;
                            SBUtils.__Global.ReleaseArray(ref XorKey);
                            J = (Padding == null ? 0 : Padding.Length);
                            Crypto.Encrypt(Padding, 0, J, ref UserPassword, 0, ref J);
                        }
                        // U becomes the 16 computed bytes followed by 16 random bytes.
                        // IsUserPasswordValid compares only the first 16, so the random tail never
                        // affects validation.
                        SBUtils.__Global.SetLength(ref Hashed, 32);
                        SBUtils.__Global.SBMove(UserPassword, 0, Hashed, 0, 16);
                        SBRandom.__Global.SBRndGenerate(Hashed, 16, 16);
                    }
                    else
                    {
                        throw new EElPDFPasswordSecurityHandlerError(721196, "Unsupported revision: {0}", FRevNumber);
                    }
                }
                finally
                {
                    TempObj = Crypto;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Crypto = (TElSymmetricCrypto) TempObj;
                    TempObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    KeyMaterial = (TElSymmetricKeyMaterial) TempObj;
                }
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref Key);
                SBUtils.__Global.ReleaseArray(ref XorKey);
                SBUtils.__Global.ReleaseArray(ref Padding);
            }
            return Hashed;
        }
        
        /// <summary>
        /// Builds U or O for revisions 5 and 6. It returns 48 bytes laid out as the validation
        /// hash, the validation salt and the key salt. Through EncryptedKey it also returns
        /// FEncryptionKey encrypted with AES-256-CBC, without padding, under the hash taken with
        /// the key salt. Pass empty UserInfo for U and the 48-byte U for O. FEncryptionKey must
        /// already hold the file key.
        /// </summary>
        protected internal byte [] GeneratePasswordInfoExt(String Password, byte [] UserInfo, ref byte [] EncryptedKey)
        {
            TElAESSymmetricCrypto Crypto;
            TElSymmetricKeyMaterial KeyMaterial;
            byte [] Key = null;
            byte [] ValidationSalt = null;
            byte [] KeySalt = null;
            byte [] PasswordData = null;
            byte [] HashedKey = null;
            byte [] IV = null;
            int TempOutSize;
            Object TempObj;
            if (Document == null)
            {
                throw new EElPDFPasswordSecurityHandlerError(721155, "Security handler is not bound to PDF document");
            }
            if ( (FRevNumber != 5) && (FRevNumber != 6) )
            {
                throw new EElPDFPasswordSecurityHandlerError(721196, "Unsupported revision: {0}", FRevNumber);
            }
            SBUtils.__Global.SetLength(ref ValidationSalt, 8);
            SBUtils.__Global.SetLength(ref KeySalt, 8);
            try
            {
                // Fresh random salts are drawn on every call, so repeated saves with the same
                // password produce different entries.
                SBRandom.__Global.SBRndGenerate(ValidationSalt, 0, 8);
                SBRandom.__Global.SBRndGenerate(KeySalt, 0, 8);
                PasswordData = EncodePassword(Password);
                if (FRevNumber == 5)
                {
                    HashedKey = HashPasswordRev5(PasswordData, ValidationSalt, 0, UserInfo);
                }
                else
                {
                    HashedKey = HashPasswordRev6(PasswordData, ValidationSalt, 0, UserInfo);
                }
                // The layout fixes the offsets that ValidatePasswordExt (salt at 32) and
                // DecryptEncryptionKey (salt at 40) read back.
                SBUtils.__Global.SetLength(ref Key, 48);
                SBUtils.__Global.SBMove(HashedKey, 0, Key, 0, 32);
                SBUtils.__Global.SBMove(ValidationSalt, 0, Key, 32, 8);
                SBUtils.__Global.SBMove(KeySalt, 0, Key, 40, 8);
                if (FRevNumber == 5)
                {
                    HashedKey = HashPasswordRev5(PasswordData, KeySalt, 0, UserInfo);
                }
                else
                {
                    HashedKey = HashPasswordRev6(PasswordData, KeySalt, 0, UserInfo);
                }
                Crypto = new TElAESSymmetricCrypto(SB_ALGORITHM_CNT_AES256, TSBSymmetricCryptoMode.cmCBC, FCryptoProviderManager, (TElCustomCryptoProvider) null);
                KeyMaterial = new TElSymmetricKeyMaterial((TElCustomCryptoProvider) null);
                try
                {
                    KeyMaterial.Key = HashedKey;
                    // The IV buffer is sized to 16 bytes and never written; DecryptEncryptionKey
                    // uses a buffer sized the same way, so the pair round-trips.
                    SBUtils.__Global.SetLength(ref IV, 16);
                    KeyMaterial.IV = IV;
                    Crypto.KeyMaterial = KeyMaterial;
                    Crypto.Padding = TSBSymmetricCipherPadding.cpNone;
                    // The output is sized to the key, so a 32-byte file key gives the 32-byte OE
                    // or UE that DecryptEncryptionKey demands.
                    SBUtils.__Global.SetLength(ref EncryptedKey, (FEncryptionKey == null ? 0 : FEncryptionKey.Length));
                    TempOutSize = (EncryptedKey == null ? 0 : EncryptedKey.Length);
                    Crypto.Encrypt(FEncryptionKey, 0, (FEncryptionKey == null ? 0 : FEncryptionKey.Length), ref EncryptedKey, 0, ref TempOutSize);
                }
                finally
                {
                    TempObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    KeyMaterial = (TElSymmetricKeyMaterial) TempObj;
                    TempObj = Crypto;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Crypto = (TElAESSymmetricCrypto) TempObj;
                }
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref ValidationSalt);
                SBUtils.__Global.ReleaseArray(ref KeySalt);
                SBUtils.__Global.ReleaseArray(ref HashedKey);
                SBUtils.__Global.ReleaseArray(ref IV);
                SBUtils.__Global.ReleaseArray(ref PasswordData);
            }
            return Key;
        }
        
        /// <summary>
        /// Checks a password against U or O for revisions 5 and 6 by hashing with the validation
        /// salt at offset 32 and comparing the result with the first 32 bytes. Info shorter than 48
        /// bytes returns false without hashing. A wrong revision throws instead of returning false.
        /// </summary>
        protected internal bool ValidatePasswordExt(String Password, byte [] PasswordInfo, byte [] UserInfo)
        {
            bool Result;
            byte [] HashedPassword = null;
            if ((FRevNumber != 5) && (FRevNumber != 6) )
            {
                throw new EElPDFPasswordSecurityHandlerError(721196, "Unsupported revision: {0}", FRevNumber);
            }
            if ((PasswordInfo == null ? 0 : PasswordInfo.Length) < 48 || ((UserInfo == null ? 0 : UserInfo.Length) > 0 && UserInfo.Length < 48))
            {
                Result = false;
                return Result;
            }
            try
            {
                if (FRevNumber == 5)
                {
                    HashedPassword = HashPasswordRev5(EncodePassword(Password), PasswordInfo, 32, UserInfo);
                }
                else
                {
                    HashedPassword = HashPasswordRev6(EncodePassword(Password), PasswordInfo, 32, UserInfo);
                }
                Result = SBUtils.__Global.CompareMem(HashedPassword, 0, PasswordInfo, 0, 32);
            }
            catch (Exception E)
            {
                // Exceptions thrown while hashing count as a failed check unless the global
                // handler asks for them to propagate.
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                Result = false;
            }
            SBUtils.__Global.ReleaseArray(ref HashedPassword);
            return Result;
        }

        /// <summary>
        /// Reverses GeneratePasswordInfoExt. It hashes with the key salt at offset 40 and decrypts
        /// the 32-byte OE or UE with AES-256-CBC straight into FEncryptionKey. The key is delivered
        /// only through that field, and malformed sizes throw.
        /// </summary>
        protected internal void DecryptEncryptionKey(String Password, byte [] PasswordInfo, byte [] PasswordInfoEncryptionKey, byte [] UserInfo)
        {
            TElAESSymmetricCrypto Crypto;
            TElSymmetricKeyMaterial KeyMaterial;
            byte [] HashedPassword;
            byte [] IV = null;
            int TempOutSize;
            Object TempObj;
            if ((FRevNumber != 5) && (FRevNumber != 6))
            {
                throw new EElPDFPasswordSecurityHandlerError(721196, "Unsupported revision: {0}", FRevNumber);
            }
            if ((PasswordInfo == null ? 0 : PasswordInfo.Length) < 48 || (PasswordInfoEncryptionKey == null ? 0 : PasswordInfoEncryptionKey.Length) != 32 || ((UserInfo == null ? 0 : UserInfo.Length) > 0 && UserInfo.Length < 48))
            {
                throw new EElPDFPasswordSecurityHandlerError(721192, "Invalid password info");
            }
            if (FRevNumber == 5)
            {
                HashedPassword = HashPasswordRev5(EncodePassword(Password), PasswordInfo, 40, UserInfo);
            }
            else
            {
                HashedPassword = HashPasswordRev6(EncodePassword(Password), PasswordInfo, 40, UserInfo);
            }
            Crypto = new TElAESSymmetricCrypto(SB_ALGORITHM_CNT_AES256, TSBSymmetricCryptoMode.cmCBC, FCryptoProviderManager, (TElCustomCryptoProvider) null);
            KeyMaterial = new TElSymmetricKeyMaterial((TElCustomCryptoProvider) null);
            try
            {
                KeyMaterial.Key = HashedPassword;
                SBUtils.__Global.SetLength(ref IV, 16);
                KeyMaterial.IV = IV;
                Crypto.KeyMaterial = KeyMaterial;
                Crypto.Padding = TSBSymmetricCipherPadding.cpNone;
                SBUtils.__Global.SetLength(ref FEncryptionKey, (PasswordInfoEncryptionKey == null ? 0 : PasswordInfoEncryptionKey.Length));
                TempOutSize = (PasswordInfoEncryptionKey == null ? 0 : PasswordInfoEncryptionKey.Length);
                Crypto.Decrypt(PasswordInfoEncryptionKey, 0, (PasswordInfoEncryptionKey == null ? 0 : PasswordInfoEncryptionKey.Length), ref FEncryptionKey, 0, ref TempOutSize);
            }
            finally
            {
                TempObj = KeyMaterial;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                KeyMaterial = (TElSymmetricKeyMaterial) TempObj;
                TempObj = Crypto;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Crypto = (TElAESSymmetricCrypto) TempObj;
                SBUtils.__Global.ReleaseArray(ref HashedPassword);
                SBUtils.__Global.ReleaseArray(ref IV);
            }
        }

        /// <summary>
        /// Builds the 16-byte Perms block and encrypts it with AES-256-ECB under FEncryptionKey.
        /// Bytes 0 to 3 hold P, bytes 4 to 7 are 0xFF, byte 8 is one of two marker values depending
        /// on EncryptMetadata, bytes 9 to 11 are fixed, and bytes 12 to 15 are random.
        /// </summary>
        protected internal byte [] EncryptPermissions()
        {
            byte [] Result = null;
            TElAESSymmetricCrypto Crypto;
            TElSymmetricKeyMaterial KeyMaterial;
            byte [] Data;
            byte [] IV = null;
            Object TempObj;
            Data = SBPDFUtils.__Global.IntToByteArray((int) FPermissions, true);
            // Growing the array to 16 keeps the leading P bytes that the layout writes around.
            SBUtils.__Global.SetLength(ref Data, 16);
            Data[4] = 0xff;
            Data[5] = 0xff;
            Data[6] = 0xff;
            Data[7] = 0xff;
            if (FEncryptMetadata)
            {
                Data[8] = 0x54;
            }
            else
            {
                Data[8] = 0x46;
            }
            Data[9] = 0x61;
            Data[10] = 0x64;
            Data[11] = 0x62;
            SBRandom.__Global.SBRndGenerate(Data, 12, 4);
            Crypto = new TElAESSymmetricCrypto(SB_ALGORITHM_CNT_AES256, TSBSymmetricCryptoMode.cmECB, FCryptoProviderManager, (TElCustomCryptoProvider) null);
            KeyMaterial = new TElSymmetricKeyMaterial((TElCustomCryptoProvider) null);
            int TempOutSize;
            try
            {
                KeyMaterial.Key = FEncryptionKey;
                SBUtils.__Global.SetLength(ref IV, 16);
                KeyMaterial.IV = IV;
                Crypto.KeyMaterial = KeyMaterial;
                Crypto.Padding = TSBSymmetricCipherPadding.cpNone;
                SBUtils.__Global.SetLength(ref Result, (Data == null ? 0 : Data.Length));
                TempOutSize = (Data == null ? 0 : Data.Length);
                Crypto.Encrypt(Data, 0, (Data == null ? 0 : Data.Length), ref Result, 0, ref TempOutSize);
            }
            finally
            {
                TempObj = KeyMaterial;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                KeyMaterial = (TElSymmetricKeyMaterial) TempObj;
                TempObj = Crypto;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Crypto = (TElAESSymmetricCrypto) TempObj;
                SBUtils.__Global.ReleaseArray(ref Data);
                SBUtils.__Global.ReleaseArray(ref IV);
            }
            return Result;
        }
        
        /// <summary>
        /// Decrypts Perms with the file key and checks its layout. It returns false at once unless
        /// Perms is 16 bytes and the key is 32 bytes.
        /// </summary>
        protected internal bool VerifyPermissions()
        {
            bool Result;
            TElAESSymmetricCrypto Crypto;
            TElSymmetricKeyMaterial KeyMaterial;
            byte [] DecryptedData = null;
            byte [] IV = null;
            Object TempObj;
            if ((FPermissionsEncrypted == null ? 0 : FPermissionsEncrypted.Length) != 16 || ((FEncryptionKey == null ? 0 : FEncryptionKey.Length) != 32))
            {
                Result = false;
                return Result;
            }
            Crypto = new TElAESSymmetricCrypto(SB_ALGORITHM_CNT_AES256, TSBSymmetricCryptoMode.cmECB, FCryptoProviderManager, (TElCustomCryptoProvider) null);
            KeyMaterial = new TElSymmetricKeyMaterial((TElCustomCryptoProvider) null);
            int TempOutSize;
            try
            {
                KeyMaterial.Key = FEncryptionKey;
                SBUtils.__Global.SetLength(ref IV, 16);
                KeyMaterial.IV = IV;
                Crypto.KeyMaterial = KeyMaterial;
                Crypto.Padding = TSBSymmetricCipherPadding.cpNone;
                SBUtils.__Global.SetLength(ref DecryptedData, (FPermissionsEncrypted == null ? 0 : FPermissionsEncrypted.Length));
                TempOutSize = (FPermissionsEncrypted == null ? 0 : FPermissionsEncrypted.Length);
                Crypto.Decrypt(FPermissionsEncrypted, 0, (FPermissionsEncrypted == null ? 0 : FPermissionsEncrypted.Length), ref DecryptedData, 0, ref TempOutSize);
            }
            finally
            {
                TempObj = KeyMaterial;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                KeyMaterial = (TElSymmetricKeyMaterial) TempObj;
                TempObj = Crypto;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Crypto = (TElAESSymmetricCrypto) TempObj;
                SBUtils.__Global.ReleaseArray(ref IV);
            }
            // The first 4 decrypted bytes must equal P, encoded the same way as in
            // EncryptPermissions.
            Result = SBUtils.__Global.CompareMem(SBPDFUtils.__Global.IntToByteArray((int) FPermissions, true), 0, DecryptedData, 0, 4);
            // Byte 8 must match EncryptMetadata. The marker for true is enforced only when a
            // metadata object exists, while the marker for false is enforced whenever
            // EncryptMetadata is false.
            if (((FMetadata != null) && FEncryptMetadata && (DecryptedData[8] != 0x54)) || (!FEncryptMetadata && (DecryptedData[8] != 0x46)))
            {
                Result = false;
            }
            // Bytes 9 to 11 must hold the fixed marker written by EncryptPermissions. Any mismatch
            // makes GenerateEncryptionKey refuse the key.
            if ((DecryptedData[9] != 0x61) || (DecryptedData[10] != 0x64) || (DecryptedData[11] != 0x62))
            {
                Result = false;
            }
            SBUtils.__Global.ReleaseArray(ref DecryptedData);
            return Result;
        }
        
        /// <summary>
        /// Pads a password to exactly 32 bytes for the MD5/RC4 path. It copies up to 32 bytes from
        /// BytesOfString and fills the rest from the start of M. A 5-byte password keeps its 5
        /// bytes plus the first 27 of M, an empty one gives M itself, and a 40-byte one keeps only
        /// its first 32 bytes.
        /// </summary>
        protected internal byte [] AddPadding(String Password)
        {
            byte [] Result = null;
            byte [] M = new byte[]{0x28, 0xbf, 0x4e, 0x5e, 0x4e, 0x75, 0x8a, 0x41, 0x64, 0x00, 0x4e, 0x56, 0xff, 0xfa, 0x01, 0x08, 0x2e, 0x2e, 0x00, 0xb6, 0xd0, 0x68, 0x3e, 0x80, 0x2f, 0x0c, 0xa9, 0xfe, 0x64, 0x53, 0x69, 0x7a};
            
            byte [] I = SBUtils.__Global.BytesOfString(Password);
            try
            {
                SBUtils.__Global.SetLength(ref Result, 32);
                int Size = (int) SBUtils.__Global.Min((long) (I == null ? 0 : I.Length), 32L);
                SBUtils.__Global.SBMove(I, 0, Result, 0, Size);
                SBUtils.__Global.SBMove(M, 0, Result, Size, 32 - Size);
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref I);
            }
            return Result;
        }

        /// <summary>
        /// FPerms must exist before Reset, which calls DisableAll on it.
        /// </summary>
        protected internal override void Initialize()
        {
            base.Initialize();
            FPerms = new TElPDFPermissions();
            Reset();
        }
        
        /// <summary>
        /// Frees the permission object and releases every stored array. The file key, the generated
        /// O and U values and both passwords are released with the true flag, and the base class
        /// finalizes last.
        /// </summary>
        protected internal override void FinalizeHandler()
        {
            Object TempObj__ = FPerms;
            SBUtils.__Global.FreeAndNil(ref TempObj__);
            FPerms = (TElPDFPermissions) TempObj__;
            SBUtils.__Global.ReleaseArray(ref FOwnerUserPasswordInfo);
            SBUtils.__Global.ReleaseArray(ref FUserPasswordInfo);
            SBUtils.__Global.ReleaseArray(ref FOwnerUserPasswordInfoEncryptionKey);
            SBUtils.__Global.ReleaseArray(ref FUserPasswordInfoEncryptionKey);
            SBUtils.__Global.ReleaseArray(ref FEncryptionKey, true);
            SBUtils.__Global.ReleaseArray(ref FPermissionsEncrypted);
            SBUtils.__Global.ReleaseArray(ref FGenOwnerUserPasswordInfo, true);
            SBUtils.__Global.ReleaseArray(ref FGenUserPasswordInfo, true);
            SBUtils.__Global.ReleaseString(ref FUserPassword, true);
            SBUtils.__Global.ReleaseString(ref FOwnerPassword, true);
            base.FinalizeHandler();
        }
        
        protected internal override bool IsSignatureHandler()
        {
            bool Result = false;
            return Result;
        }
        
        protected internal override bool IsEncryptionHandler()
        {
            const bool Result = true;
            return Result;
        }
        
        /// <summary>
        /// Restores the defaults of revision 3, 128-bit length, V of 2, all permissions disabled,
        /// empty passwords and EncryptMetadata true. The empty O and U arrays let the next password
        /// setter recompute everything.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            FRevNumber = 3;
            FOwnerUserPasswordInfo = SBUtils.__Global.EmptyArray();
            FUserPasswordInfo = SBUtils.__Global.EmptyArray();
            FOwnerUserPasswordInfoEncryptionKey = SBUtils.__Global.EmptyArray();
            FUserPasswordInfoEncryptionKey = SBUtils.__Global.EmptyArray();
            FEncryptionKey = SBUtils.__Global.EmptyArray();
            FPermissionsEncrypted = SBUtils.__Global.EmptyArray();
            FGenOwnerUserPasswordInfo = SBUtils.__Global.EmptyArray();
            FGenUserPasswordInfo = SBUtils.__Global.EmptyArray();
            FPermissions = 0;
            FLength = 128;
            FAlgorithm = 2;
            FPerms.DisableAll();
            FUserPassword = SBStrUtils.__Global.EmptyString;
            FOwnerPassword = SBStrUtils.__Global.EmptyString;
            FEncryptMetadata = true;
        }

        /// <summary>
        /// For revisions 5 and 6, the user password is checked through ValidatePasswordExt with
        /// empty user info. Otherwise U is regenerated and its first 16 bytes are compared with the
        /// stored U; when nothing is stored, the answer is true.
        /// </summary>
        public bool IsUserPasswordValid()
        {
            bool Result;
            byte [] I = null;
            SBUtils.__Global.SetLength(ref I, 0);
            if ((FRevNumber == 5) || (FRevNumber == 6))
            {
                Result = ValidatePasswordExt(FUserPassword, FUserPasswordInfo, SBUtils.__Global.EmptyArray());
                return Result;
            }
            I = GenerateUserPasswordInfo();
            if ((FUserPasswordInfo == null ? 0 : FUserPasswordInfo.Length) > 0)
            {
                Result = SBUtils.__Global.CompareMem(I, 0, FUserPasswordInfo, 0, 16);
            }
            else
            {
                Result = true;
            }
            SBUtils.__Global.ReleaseArray(ref I);
            return Result;
        }
        
        /// <summary>
        /// Returns true when no O is loaded. For revisions 5 and 6 the owner password is validated
        /// against O with U as user info. Otherwise the RC4 key is rebuilt from the owner password,
        /// or from the user password when the owner password is empty, O is decrypted back into a
        /// padded user password, and that candidate is checked with IsUserPasswordValid.
        /// </summary>
        public bool IsOwnerPasswordValid()
        {
            bool Result = false;
            String UserPassword = null;
            byte [] Key;
            byte [] OwnerUserPassword = null;
            byte [] UserPassword2 = null;
            byte [] XorKey = null;
            byte [] UserPadding = null;
            byte [] Padding = null;
            int I, J, L;
            TElHashFunction Hash;
            TElSymmetricCryptoFactory Factory;
            TElSymmetricCrypto Crypto;
            TElSymmetricKeyMaterial KeyMaterial;
            Object TempObj;
            SBUtils.__Global.SetLength(ref Padding, 0);
            if ((FOwnerUserPasswordInfo == null ? 0 : FOwnerUserPasswordInfo.Length) == 0)
            {
                Result = true;
                return Result;
            }
            if ((FRevNumber == 5) || (FRevNumber == 6))
            {
                Result = ValidatePasswordExt(FOwnerPassword, FOwnerUserPasswordInfo, FUserPasswordInfo);
                return Result;
            }
            if ((FOwnerPassword != null ? FOwnerPassword.Length : 0) != 0)
            {
                Padding = AddPadding(FOwnerPassword);
            }
            else
            {
                Padding = AddPadding(FUserPassword);
            }
            Hash = new TElHashFunction(SB_ALGORITHM_DGST_MD5, (TElCustomCryptoProvider) null);
            try
            {
                Hash.Update(Padding);
                Key = Hash.Finish();
                if (FRevNumber >= 3)
                {
                    L = (int) SBUtils.__Global.Min((long) (FLength >> 3), 16L);
                    for (I = 0; I < 50; I++)
                    {
                        Hash.Reset();
                        Hash.Update(Key, 0, L);
                        SBUtils.__Global.ReleaseArray(ref Key);
                        Key = Hash.Finish();
                    }
                }
                // The key is rebuilt with the same hashing and truncation steps as
                // GenerateOwnerUserPasswordInfo, so a correct owner password reproduces the RC4
                // key used there.
                if (FRevNumber == 2)
                {
                    J = 5;
                }
                else
                {
                    J = FLength >> 3;
                }
                SBUtils.__Global.SetLength(ref UserPassword2, J);
                SBUtils.__Global.SBMove(Key, 0, UserPassword2, 0, J);
                Factory = new TElSymmetricCryptoFactory();
                try
                {
                    Factory.CryptoProviderManager = FCryptoProviderManager;
                    Crypto = Factory.CreateInstance(SB_ALGORITHM_CNT_RC4, TSBSymmetricCryptoMode.cmDefault);
                }
                finally
                {
                    TempObj = Factory;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Factory = (TElSymmetricCryptoFactory) TempObj;
                }
                KeyMaterial = new TElSymmetricKeyMaterial(FCryptoProviderManager, (TElCustomCryptoProvider) null);
                try
                {
                    KeyMaterial.Key = UserPassword2;
                    Crypto.KeyMaterial = KeyMaterial;
                    if (FRevNumber == 2)
                    {
                        J = (FOwnerUserPasswordInfo == null ? 0 : FOwnerUserPasswordInfo.Length);
                        SBUtils.__Global.SetLength(ref UserPadding, J);
                        Crypto.Decrypt(FOwnerUserPasswordInfo, 0, J, ref UserPadding, 0, ref J);
                    }
                    else if (FRevNumber >= 3)
                    {
                        SBUtils.__Global.SetLength(ref UserPadding, (FOwnerUserPasswordInfo == null ? 0 : FOwnerUserPasswordInfo.Length));
                        SBUtils.__Global.SBMove(FOwnerUserPasswordInfo, 0, UserPadding, 0, (UserPadding == null ? 0 : UserPadding.Length));
                        SBUtils.__Global.SetLength(ref OwnerUserPassword, (UserPadding == null ? 0 : UserPadding.Length));
                        // Twenty passes undo GenerateOwnerUserPasswordInfo's twenty encryptions in
                        // reverse order. The loop runs i from 19 down to 0, and i = 0 leaves the
                        // key unchanged, matching the first encryption pass.
                        for (I = 19; I >= 0; I--)
                        {
                            SBUtils.__Global.SetLength(ref XorKey, (UserPassword2 == null ? 0 : UserPassword2.Length));
                            if (XorKey != null)
                            {
                                for (J = 0; J < XorKey.Length; J++)
                                {
                                    XorKey[J] = (byte) (UserPassword2[J] ^ (byte) I);
                                }
                            }
                            KeyMaterial.Key = XorKey;
                            SBUtils.__Global.ReleaseArray(ref XorKey);
                            J = (UserPadding == null ? 0 : UserPadding.Length);
                            Crypto.Decrypt(UserPadding, 0, J, ref OwnerUserPassword, 0, ref J);
                            SBUtils.__Global.SBMove(OwnerUserPassword, 0, UserPadding, 0, (UserPadding == null ? 0 : UserPadding.Length));
                        }
                    }
                    else
                    {
                        // Revisions below 2 are reported as invalid. The finally blocks still free
                        // the hash, cipher and key material.
                        Result = false;
                        return Result;
                    }
                }
                finally
                {
                    TempObj = Crypto;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    Crypto = (TElSymmetricCrypto) TempObj;
                    TempObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    KeyMaterial = (TElSymmetricKeyMaterial) TempObj;
                }
                // The recovered 32 bytes replace FUserPassword on trial and are kept on success.
                // The old value is restored only if U does not match, which lets
                // GenerateEncryptionKey derive the key from FUserPassword afterwards.
                UserPassword = FUserPassword;
                FUserPassword = SBUtils.__Global.StringOfBytes(UserPadding);
                Result = IsUserPasswordValid();
                if (!Result)
                {
                    FUserPassword = UserPassword;
                }
            }
            finally
            {
                TempObj = Hash;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Hash = (TElHashFunction) TempObj;
                SBUtils.__Global.ReleaseArray(ref UserPassword2);
                SBUtils.__Global.ReleaseArray(ref XorKey);
                SBUtils.__Global.ReleaseArray(ref UserPadding);
                SBUtils.__Global.ReleaseArray(ref OwnerUserPassword);
                SBUtils.__Global.ReleaseString(ref UserPassword);
            }
            return Result;
        }

        public override String GetName()
        {
            const string Result = "Standard";
            return Result;
        }

        /// <summary>
        /// Write-only. Each assignment goes through SetUserPassword, which recomputes O and U only
        /// while none are loaded.
        /// </summary>
        public string UserPassword
        {
            set
            {
                    SetUserPassword(value);
            }
        }

        /// <summary>
        /// Write-only. Each assignment goes through SetOwnerPassword, which follows the same
        /// recompute rule.
        /// </summary>
        public string OwnerPassword
        {
            set
            {
                SetOwnerPassword(value);
            }
        }

        /// <summary>
        /// Changes made here reach P only when RecalculatePasswordInfos next runs, through a
        /// password setter or through InitializeEncryption while no O or U is loaded.
        /// </summary>
        public TElPDFPermissions Permissions
        {
            get
            {
                return FPerms;
            }
        }

        /// <summary>
        /// The setter only stores the value. Set it before InitializeEncryption, which keeps 6 for
        /// V of 5 and maps other V values as described there.
        /// </summary>
        public int RevisionNumber
        {
            get
            {
                return FRevNumber;
            }

            set
            {
                    SetRevisionNumber(value);
            }
        }

        /// <summary>
        /// Returns the same singleton factory that the static constructor registers.
        /// </summary>
        public override SBPDF.TElPDFSecurityHandler.MetaClass GetMetaClass()
        {
            return TElPDFPasswordSecurityHandler.MetaClass.Instance;
        }

        public TElPDFPasswordSecurityHandler() : base()
        {
        }
    }
}
