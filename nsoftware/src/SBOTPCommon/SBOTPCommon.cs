/*
 * Generates one-time passwords from a secret key. The HOTP generator turns a non-negative counter
 * into eight bytes. The TOTP subclass derives that counter from the time elapsed since a fixed
 * point, divided by an interval. Both pass the eight bytes to the byte-array overload of
 * GeneratePassword, which shares the cloned key, password length and hash algorithm set by the
 * constructor and the write-only properties. Only the TOTP path checks the hash algorithm against
 * a fixed list, and it does so on every call.
 */
using System;
using System.Security;
using SBStrUtils;
using SBSymbols;
using SBStringList;
using SBCustomCertStorage;
using SBX509;
using SBASN1Tree;
using SBAsymmetricKeys;
using SBHash;
using SBRSA;
using SBRSACommon;
using SBEncoding;
using SBDSADecrypter;
using SBDSAEncrypter;
using SBECCEncrypter;
using SBECCDecrypter;
using SBCertValidation;
using SBCertValidationCustom;
using SBError;
using SBUtils;


namespace SBOTPCommon
{
    public static class __Global
    {
        /// <summary>
        /// Algorithm identifiers the TOTP generator accepts. IsAlgorithmSupported searches these
        /// three values in order, and the HOTP constructor's default is the first of them.
        /// </summary>
        public readonly static int[] SB_TOTP_SUPPORTED_ALGORITHMS = new int[]{29441, 29443, 29445};
    }

    /* Class TElHOTPPasswordGenerator */
    [SBTypes.PopulateAsyncMethods(true)]
    public partial class TElHOTPPasswordGenerator : SBBaseClasses.TSBDisposableBase
    {
        /// <summary>
        /// Private copy of the secret. The constructor and the KeySecret setter both clone the
        /// caller's array, so later changes to that array do not reach the generator.
        /// </summary>
        protected byte[] FKeySecret;
        protected int FPasswordLen;
        /// <summary>
        /// Only the TOTP subclass exposes a setter for this field. The value is not validated when
        /// it is set, only when a TOTP password is generated.
        /// </summary>
        protected int FHashAlgorithm;

        protected void SetKeySecret(byte[] Value)
        {
            FKeySecret = SBUtils.__Global.CloneArray(Value);
        }

        public TElHOTPPasswordGenerator(byte[] KeySecret, int PasswordLength) : base()
        {
            FKeySecret = SBUtils.__Global.CloneArray(KeySecret);
            FPasswordLen = PasswordLength;
            FHashAlgorithm = 29441;
        }

        public override void Destroy()
        {
            // Releases the key copy before the base teardown runs.
            SBUtils.__Global.ReleaseArray(ref FKeySecret);
            base.Destroy();
        }

        public string GeneratePassword(int Counter)
        {
            byte[] Hash;
            string StrHex;
            string Result;

            // Negative counters are rejected with EElOTPError, while zero is accepted.
            if (Counter < 0)
            {
                Result = SBStrUtils.__Global.EmptyString;
                throw new EElOTPError("Counter value is incorrect");
            }

            // Sixteen hex digits give an eight-byte counter, most significant byte first. For
            // Counter 1 the string is 0000000000000001, which decodes to seven zero bytes followed
            // by 01.
            StrHex = SBUtils.__Global.IntToHex(Counter, 16);
            Hash = SBEncoding.__Global.Base16DecodeString(StrHex);
            Result = GeneratePassword(Hash);

            return Result;
        }

        public byte[] KeySecret
        {
            set
            {
                SetKeySecret(value);
            }
        }

        public int PasswordLen
        {
            set
            {
                FPasswordLen = value;
            }
        }
    }

    /* Class TElTOTPPasswordGenerator */
    [SBTypes.PopulateAsyncMethods(true)]
    public class TElTOTPPasswordGenerator : TElHOTPPasswordGenerator
    {
        protected int FTimeInterval;

        protected bool IsAlgorithmSupported(int Algorithm)
        {
            // The log line is built only when a dumper exists and its level is not ddlNone.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "PKI", "SBOTPCommon", "TElTOTPPasswordGenerator", "IsAlgorithmSupported", "Algorithm: " + SBStrUtils.__Global.IntToStr(Algorithm));

            bool Result = false;
            
            if (__Global.SB_TOTP_SUPPORTED_ALGORITHMS != null)
            {
                for (int i = 0; i < __Global.SB_TOTP_SUPPORTED_ALGORITHMS.Length; i++)
                {
                    if (Algorithm == __Global.SB_TOTP_SUPPORTED_ALGORITHMS[i])
                    {
                        Result = true;
                        break;
                    }
                }
            }

            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "PKI", "SBOTPCommon", "TElTOTPPasswordGenerator", "IsAlgorithmSupported", "Result: " + SBUtils.__Global.SBBoolToStr(Result));

            return Result;
        }

        public TElTOTPPasswordGenerator(byte[] KeySecret, int PasswordLength) : base(KeySecret, PasswordLength)
        {
            // Window length in seconds used to turn a time into a counter.
            FTimeInterval = 30;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public string GeneratePassword(DateTime Time)
        {
            byte[] Hash;
            int IntTime;
            DateTime EpochTime;
            TimeSpan Calculations;
            string StrHex;
            string Result;

            // Because the check runs on every call, an unsupported value set through HashAlgorithm
            // fails here, not when it was assigned.
            if (!IsAlgorithmSupported(FHashAlgorithm))
            {
                Result = SBStrUtils.__Global.EmptyString;
                throw new EElOTPError("Algorithm is not supported");
            }
            
            // Elapsed time is measured from OLE Automation day 25569, which the code names
            // EpochTime.
            EpochTime = SBUtils.__Global.DateTimeFromOADate(25569);
            Calculations = Time.Subtract(EpochTime);
            // Whole seconds since that point, with milliseconds dropped, are divided by the
            // interval using integer division. With the default of 30, a Time 95 seconds after the
            // epoch gives 95 / 30 = 3, so every time in the same 30-second window yields the same
            // counter. A TimeInterval of zero makes this division throw.
            IntTime = (Calculations.Days * 24 * 3600 + Calculations.Hours * 3600 + Calculations.Minutes * 60 + Calculations.Seconds) / FTimeInterval;
            
            // The counter is encoded the same way as the HOTP counter before it is hashed.
            StrHex = SBUtils.__Global.IntToHex(IntTime, 16);
            Hash = SBEncoding.__Global.Base16DecodeString(StrHex);

            Result = GeneratePassword(Hash);

            return Result;
        }

        public int HashAlgorithm
        {
            set
            {
                FHashAlgorithm = value;
            }
        }

        public int TimeInterval
        {
            get
            {
                return FTimeInterval;
            }
            set
            {
                FTimeInterval = value;
            }
        }
    }

    /// <summary>
    /// Exception raised for a negative HOTP counter or an unsupported TOTP hash algorithm.
    /// </summary>
    public class EElOTPError : SBBaseClasses.EZalreNoError
    {
        public EElOTPError(string AMessage) : base(AMessage)
        {

        }
    }
}
