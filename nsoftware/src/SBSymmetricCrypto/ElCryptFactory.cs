/*
 * Defines cipher mode and padding enumerations and converts each way between them and integer
 * codes. The mode codes differ from the enum ordinals: cmCTR is ordinal 3 but code 4, cmCFB8 is
 * ordinal 4 but code 3, and cmGCM is ordinal 5 but code 7. A plain cast between enum and int
 * therefore selects the wrong mode, so conversions must go through these methods.
 */
using SBUtils;
#pragma warning disable 1591, 0168
using SBConstants;

namespace SBSymmetricCrypto
{
    /// <summary>
    /// Ordinals run 0 to 7 in declared order, and they are not the codes the converters produce.
    /// </summary>
    public enum TSBSymmetricCryptoMode : int
    {

        cmDefault,
        cmECB,
        cmCBC,
        cmCTR,
        cmCFB8,
        cmGCM,
        cmCCM,
        cmAEADChaCha20Poly1305

    }


    /// <summary>
    /// Ordinals run 0 to 2, and here the padding codes match them.
    /// </summary>
    public enum TSBSymmetricCipherPadding : int
    {

        cpNone,
        cpPKCS5,
        cpANSIX923

    }

    public class __Global
    {
        /// <summary>
        /// Public and writable, so a change made by any caller is seen by every later reader in the
        /// process.
        /// </summary>
        public static int G_DefDeriveKeyIterations = 2048;
        

        /// <summary>
        /// cmDefault and any value outside the listed members map to 0, so 0 also stands for an
        /// unknown mode. Code 5 is never produced.
        /// </summary>
        internal static int ConvertSymmetricCryptoMode(TSBSymmetricCryptoMode Value)
        {
            int result = 0;

            switch (Value)
            {
                case TSBSymmetricCryptoMode.cmECB:
                    {
                        result = 1;
                        break;
                    }

                case TSBSymmetricCryptoMode.cmCBC:
                    {
                        result = 2;
                        break;
                    }

                case TSBSymmetricCryptoMode.cmCFB8:
                    {
                        result = 3;
                        break;
                    }

                case TSBSymmetricCryptoMode.cmCTR:
                    {
                        result = 4;
                        break;
                    }

                case TSBSymmetricCryptoMode.cmGCM:
                    {
                        result = 7;
                        break;
                    }

                case TSBSymmetricCryptoMode.cmCCM:
                    {
                        result = 6;
                        break;
                    }

                case TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305:
                    {
                        result = 8;
                        break;
                    }

                default:
                    {
                        result = 0;
                        break;
                    }

            }

            return result;
        }


        /// <summary>
        /// Inverts the overload above for codes 1 to 4 and 6 to 8. Codes 0, 5 and any other value
        /// come back as cmDefault, so every non-default mode survives a round trip through its
        /// code.
        /// </summary>
        internal static TSBSymmetricCryptoMode ConvertSymmetricCryptoMode(int Value)
        {
            TSBSymmetricCryptoMode result = TSBSymmetricCryptoMode.cmDefault;
            switch (Value)
            {
                case 1:
                    {
                        result = TSBSymmetricCryptoMode.cmECB;
                        break;
                    }

                case 2:
                    {
                        result = TSBSymmetricCryptoMode.cmCBC;
                        break;
                    }

                case 4:
                    {
                        result = TSBSymmetricCryptoMode.cmCTR;
                        break;
                    }

                case 3:
                    {
                        result = TSBSymmetricCryptoMode.cmCFB8;
                        break;
                    }

                case 6:
                    {
                        result = TSBSymmetricCryptoMode.cmCCM;
                        break;
                    }

                case 7:
                    {
                        result = TSBSymmetricCryptoMode.cmGCM;
                        break;
                    }

                case 8:
                    {
                        result = TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305;
                        break;
                    }

                default:
                    {
                        result = TSBSymmetricCryptoMode.cmDefault;
                        break;
                    }

            }

            return result;
        }


        /// <summary>
        /// cpNone and any value outside the listed members give 0.
        /// </summary>
        internal static int ConvertSymmetricCipherPadding(TSBSymmetricCipherPadding Padding)
        {
            int result = 0;
            switch (Padding)
            {
                case TSBSymmetricCipherPadding.cpPKCS5:
                    {
                        result = 1;
                        break;
                    }

                case TSBSymmetricCipherPadding.cpANSIX923:
                    {
                        result = 2;
                        break;
                    }

                default:
                    {
                        result = 0;
                        break;
                    }

            }

            return result;
        }


        /// <summary>
        /// Codes other than 1 and 2 give cpNone, so 0 and unknown codes cannot be told apart after
        /// conversion.
        /// </summary>
        internal static TSBSymmetricCipherPadding ConvertSymmetricCipherPadding(int Padding)
        {
            TSBSymmetricCipherPadding result = TSBSymmetricCipherPadding.cpNone;
            switch (Padding)
            {
                case 1:
                    {
                        result = TSBSymmetricCipherPadding.cpPKCS5;
                        break;
                    }

                case 2:
                    {
                        result = TSBSymmetricCipherPadding.cpANSIX923;
                        break;
                    }

                default:
                    {
                        result = TSBSymmetricCipherPadding.cpNone;
                        break;
                    }

            }

            return result;
        }

    }
}
