/*
 * Holds the S/MIME settings that MailWriter reads when it validates and builds a message: whether
 * to sign or encrypt, the algorithms, key size, signature format, signing time and ordering flags.
 * Initialize sets the defaults and is called by the constructor, by Dispose and by Assign(null),
 * so all three leave the same state. The algorithm setters map an empty value to the default name
 * and reject a name whose ID lookup returns 32767.
 */
using System;
using ZalreNo.Base;
using ZalreNo.Blackbox;

namespace ZalreNo.Blackbox
{
    /// <remarks>
    /// The S/MIME signing and encryption settings specific to the mail writer.
    /// </remarks>
    public class MailWriterSecurityOptions : PersistentObject
    {
        /// <summary>
        /// 0 means no explicit size, and MailWriter then derives the key size from the encryption
        /// algorithm's default.
        /// </summary>
        protected internal int fBitsInKey;

        /// <summary>
        /// Starts as the empty date value. It is exposed as a string through SigningTime and as a
        /// DateTime through SigningDateTime.
        /// </summary>
        protected internal DateTime fSigningTime;

        protected internal bool fEncrypt;

        protected internal string fEncryptionAlgorithm;

        protected internal string fHashAlgorithm;

        protected internal bool fSign;

        /// <summary>
        /// Only 0 or 1; MailWriter treats 0 as the clear-format signature.
        /// </summary>
        protected internal int fSignatureFormat;

        /// <summary>
        /// Defaults to true and is passed to the handler as its sign-before-encrypt flag.
        /// </summary>
        protected internal bool fSignBeforeEncrypting;

        protected internal bool fSignRootHeader;

        protected internal void Initialize()
        {
            fBitsInKey = 0;
            fSigningTime = BlackboxUtils.EmptyDateTime();
            fEncrypt = false;
            fEncryptionAlgorithm = "AES128";
            fHashAlgorithm = "SHA256";
            fSign = false;
            fSignatureFormat = 0;
            fSignBeforeEncrypting = true;
            fSignRootHeader = false;
        }

        /// <summary>
        /// Null restores the defaults, and a source of another type raises IncompatibleTypesError.
        /// Otherwise every field is copied, with the signing time going through DateTimeClone.
        /// </summary>
        public override void Assign(PersistentObject source)
        {
            if (source == null)
            {
                Initialize();
                return;
            }

            if (!(source is MailWriterSecurityOptions))
            {
                BlackboxUtils.IncompatibleTypesError();
            }

            base.Assign(source);
            fBitsInKey = ((MailWriterSecurityOptions)(source)).fBitsInKey;
            fSigningTime = SBUtils.__Global.DateTimeClone(
                ((MailWriterSecurityOptions)(source)).fSigningTime);
            fEncrypt = ((MailWriterSecurityOptions)(source)).fEncrypt;
            fEncryptionAlgorithm = ((MailWriterSecurityOptions)(source)).fEncryptionAlgorithm;
            fHashAlgorithm = ((MailWriterSecurityOptions)(source)).fHashAlgorithm;
            fSign = ((MailWriterSecurityOptions)(source)).fSign;
            fSignatureFormat = ((MailWriterSecurityOptions)(source)).fSignatureFormat;
            fSignBeforeEncrypting = 
                ((MailWriterSecurityOptions)(source)).fSignBeforeEncrypting;
            fSignRootHeader = ((MailWriterSecurityOptions)(source)).fSignRootHeader;
        }

        /// <summary>
        /// Returns a new instance with default settings; no fields are copied here.
        /// </summary>
        public override PersistentObject Dup()
        {
            PersistentObject result = new MailWriterSecurityOptions();
            return result;
        }

        public MailWriterSecurityOptions()
        {
            Initialize();
        }

        /// <summary>
        /// Resets to the defaults before the base dispose.
        /// </summary>
        public override void Dispose()
        {
            Initialize();
            base.Dispose();
        }

        /// <summary>
        /// String view of the signing time, converted both ways through BlackboxUtils.
        /// </summary>
        public string SigningTime
        {
            get
            {
                string result = BlackboxUtils.DateTimeToStr(fSigningTime);
                return result;
            }

            set
            {
                fSigningTime = BlackboxUtils.StrToDateTime(value);
            }
        }

        public bool Encrypt
        {
            get
            {
                bool result = fEncrypt;
                return result;
            }

            set
            {
                fEncrypt = value;
            }
        }

        public string EncryptionAlgorithm
        {
            get
            {
                string result = fEncryptionAlgorithm;
                return result;
            }

            set
            {
                // Empty resets to AES128, and a name whose algorithm ID is 32767 raises an
                // unsupported algorithm error.
                if (String.IsNullOrEmpty(value))
                {
                    fEncryptionAlgorithm = "AES128";
                    return;
                }

                int alg = AlgorithmUtils.GetCryptAlgorithmID(value);
                if (alg == 32767)
                {
                    BlackboxUtils.RaiseError(1048580, 
                        "Unsupported encryption algorithm");
                }

                fEncryptionAlgorithm = value;
            }
        }

        public string HashAlgorithm
        {
            get
            {
                string result = fHashAlgorithm;
                return result;
            }

            set
            {
                // Empty resets to SHA256, and a name whose hash ID is 32767 raises an unsupported
                // algorithm error.
                if (String.IsNullOrEmpty(value))
                {
                    fHashAlgorithm = "SHA256";
                    return;
                }

                int alg = AlgorithmUtils.GetHashAlgorithmID(value);
                if (alg == 32767)
                {
                    BlackboxUtils.RaiseError(1048580, 
                        "Unsupported hash algorithm");
                }

                fHashAlgorithm = value;
            }
        }

        public bool Sign
        {
            get
            {
                bool result = fSign;
                return result;
            }

            set
            {
                fSign = value;
            }
        }

        public int SignatureFormat
        {
            get
            {
                int result = fSignatureFormat;
                return result;
            }

            set
            {
                // Any value other than 0 or 1 raises an unsupported format error; for example, 2
                // is rejected.
                if (value != 0 && value != 1)
                {
                    BlackboxUtils.RaiseError(1048580, 
                        "Unsupported signature format");
                }

                fSignatureFormat = value;
            }
        }

        /// <summary>
        /// Specifies whether to sign the data before encrypting
        /// </summary>
        public bool SignBeforeEncrypting
        {
            get
            {
                bool result = fSignBeforeEncrypting;
                return result;
            }

            set
            {
                fSignBeforeEncrypting = value;
            }
        }

        /// <summary>
        /// Passed to the S/MIME handler as its sign-root-header flag when signing.
        /// </summary>
        public bool SignRootHeader
        {
            get
            {
                bool result = fSignRootHeader;
                return result;
            }

            set
            {
                fSignRootHeader = value;
            }
        }

        /// <summary>
        /// Not validated: any nonzero value is used as the key size. MailWriter's BitsInKey
        /// configuration key also writes here.
        /// </summary>
        public int BitsInKey
        {
            get
            {
                return fBitsInKey;
            }

            set
            {
                fBitsInKey = value;
            }
        }

        /// <summary>
        /// Read-only DateTime form, which MailWriter clones into the handler's sign time.
        /// </summary>
        public DateTime SigningDateTime
        {
            get
            {
                return fSigningTime;
            }
        }

        /// <summary>
        /// Method forms of the property getters; each returns the matching property.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool Encrypt_get()
        {
            return Encrypt;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string EncryptionAlgorithm_get()
        {
            return EncryptionAlgorithm;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string HashAlgorithm_get()
        {
            return HashAlgorithm;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool Sign_get()
        {
            return Sign;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int SignatureFormat_get()
        {
            return SignatureFormat;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool SignBeforeEncrypting_get()
        {
            return SignBeforeEncrypting;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool SignRootHeader_get()
        {
            return SignRootHeader;
        }
    }
}
