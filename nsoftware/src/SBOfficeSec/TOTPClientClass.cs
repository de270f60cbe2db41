/*
 * Generates one-time passwords from a stored key: GenerateHOTPPassword from a counter the caller
 * supplies, and GenerateTOTPPassword from a time. KeySecret and PasswordLength are shared by both
 * methods. Each call checks the key and the length, builds a short-lived library client, asks it
 * for the password and frees it in a finally block. The BaseTime property, set through the string
 * property interface, writes the same FLocalTime that LocalTimeSet writes. An empty FLocalTime
 * makes the TOTP client use its no-argument GetPassword.
 */
using System;
using SBSharedRuntime;

namespace SBOfficeSec
{
    [IDClassAttribute("OTPClient", 4611, "")]
    public class TOTPClientClass : TComponentClass
    {
        protected TOTPClientList FOwner;
        /// <summary>
        /// Starts as an empty array, so both generators fail with the key error until KeySecretSet
        /// is called.
        /// </summary>
        protected byte[] FKeySecret;
        protected int FPasswordLength;
        protected DateTime FLocalTime;

        public byte[] KeySecretGet()
        {
            byte[] result = FKeySecret;
            return result;
        }

        public void KeySecretSet(byte[] Value)
        {
            // Stores a clone, so later changes to the caller's array do not alter the key that the
            // generators use.
            FKeySecret = SBUtils.__Global.CloneArray(Value);
        }

        public int PasswordLengthGet()
        {
            int result = FPasswordLength;
            return result;
        }

        public void PasswordLengthSet(int Value)
        {
            FPasswordLength = Value;
        }

        public string LocalTimeGet()
        {
            string result = TIDAPIUtils.CodedDateInSeconds(FLocalTime);
            return result;
        }

        public void LocalTimeSet(string Value)
        {
            // Decodes a seconds-coded string. A value that decodes to the library's empty date
            // switches GenerateTOTPPassword back to its no-argument overload.
            FLocalTime = TIDAPIUtils.DecodedDateInSeconds(Value);
        }
        
        protected override string GetProperty(string PropertyName)
        {
            TOTPClientClass Self = this;
            string Result;
            // The BaseTime name is routed to the LocalTime accessors, and every other name falls
            // through to the base class.
            if (SBStrUtils.__Global.StringEquals(PropertyName, "BaseTime", true))
            {
                Result = Self.ReturnDateAsInt(Self.BaseTime);
            }
            else
            {
                Result = base.GetProperty(PropertyName);
            }
            return Result;
        }

        protected override void SetProperty(string PropertyName, string PropertyValue)
        {
            TOTPClientClass Self = this;
            if (SBStrUtils.__Global.StringEquals(PropertyName, "BaseTime", true))
            {
                Self.BaseTime = Self.SetDateFromInt(PropertyValue);
            }
            else
            {
                base.SetProperty(PropertyName, PropertyValue);
            }
        }
        
        protected string BaseTime
        {
            get { TOTPClientClass Self = this; return Self.LocalTimeGet(); }
            set { TOTPClientClass Self = this; Self.LocalTimeSet(value); }
        }

        public TOTPClientClass(object Collection, object Item) : base(Collection, Item)
        {
            if (Collection is TOTPClientList)
            {
                FOwner = (TOTPClientList)Collection;
            }
            FKeySecret = SBUtils.__Global.EmptyArray();
            // The default length of 8 passes the positive-length check without any setup; the key,
            // however, must still be set.
            FPasswordLength = 8;
            FLocalTime = SBUtils.__Global.EmptyDateTime();

            TIDAPIAutoUpdate.GetAutoUpdate().HandleIDAPIClassCreation();
        }

        public override void _Destroy()
        {
            base._Destroy();
        }

        [IDMethodAttribute("GenerateHOTPPassword")]
        public string GenerateHOTPPassword(int Counter)
        {
            // A null key and a zero-length key both count as empty. This check and the length
            // check below both run before the library client is created.
            if ((!(FKeySecret != null) ? 0 : FKeySecret.Length) == 0)
            {
                TIDAPIUtils.RaiseError(1048578, "Key secret is empty");
            }
            if (FPasswordLength <= 0)
            {
                TIDAPIUtils.RaiseError(1048578, "The password length is not set or is negative");
            }
            SBOTPClient.TElHOTPClient hotp = new SBOTPClient.TElHOTPClient(FKeySecret, FPasswordLength);
            string Result = default;
            try
            {
                try
                {
                    Result = hotp.GetPassword(Counter);
                }
                catch (System.Exception E)
                {
                    // Library exceptions are handed to HandleBaseSBException, and the finally
                    // block below frees the client whether or not GetPassword succeeded.
                    TIDAPIExceptionUtils.HandleBaseSBException(E);
                }
            }
            finally
            {
                object TempVar = hotp;
                TIDAPIUtils.FreeAndNil(ref TempVar);
                hotp = (SBOTPClient.TElHOTPClient)TempVar;
            }
            return Result;
        }

        [IDMethodAttribute("GenerateTOTPPassword")]
        public string GenerateTOTPPassword(int TimeInterval, string HashAlgorithm)
        {
            if ((!(FKeySecret != null) ? 0 : FKeySecret.Length) == 0)
            {
                TIDAPIUtils.RaiseError(1048578, "Key secret is empty");
            }
            if (FPasswordLength <= 0)
            {
                TIDAPIUtils.RaiseError(1048578, "The password length is not set or is negative");
            }
            SBOTPClient.TElTOTPClient totp = new SBOTPClient.TElTOTPClient(FKeySecret, FPasswordLength);
            string Result = default;
            try
            {
                // The hash algorithm is converted from its string name, and both settings are
                // applied before any password is requested.
                totp.HashAlgorithm = TIDAPIAlgorithmUtils.StrToHashAlgorithm(HashAlgorithm);
                totp.TimeInterval = TimeInterval;
                try
                {
                    // With no local time set, the no-argument overload is used; otherwise the
                    // password is computed for FLocalTime, so a fixed BaseTime gives the same
                    // password on every call.
                    if (SBUtils.__Global.IsEmptyDateTime(FLocalTime))
                    {
                        Result = totp.GetPassword();
                    }
                    else
                    {
                        Result = totp.GetPassword(FLocalTime);
                    }
                }
                catch (System.Exception E)
                {
                    TIDAPIExceptionUtils.HandleBaseSBException(E);
                }
            }
            finally
            {
                object TempVar = totp;
                TIDAPIUtils.FreeAndNil(ref TempVar);
                totp = (SBOTPClient.TElTOTPClient)TempVar;
            }
            return Result;
        }
    }
}
