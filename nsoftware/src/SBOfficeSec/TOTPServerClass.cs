/*
 * Checks one-time passwords in two ways: by user name through IsPasswordValid, or with explicit
 * key parameters through IsHOTPPasswordValid and IsTOTPPasswordValid. IsPasswordValid finds the
 * user's entry in the owned credentials list and calls one of the two direct checks with that
 * entry's key, interval, length and hash. Each direct check creates a library server, copies
 * FDelta into it, runs the check and frees the server in a finally block. Delta and BaseTime can
 * also be read and written by name through the string property interface. An empty FLocalTime
 * makes TOTP checks use the current UTC time.
 */
using System;
using SBSharedRuntime;

namespace SBOfficeSec
{
    [IDClassAttribute("OTPServer", 4612, "")]
    public class TOTPServerClass : TComponentClass
    {
        protected TOTPServerList FOwner;
        /// <summary>
        /// The owned list is created in the constructor and freed in _Destroy, and it is the only
        /// list that IsPasswordValid searches.
        /// </summary>
        protected TUserCredentialsClass FUserList;
        /// <summary>
        /// Either points at FUserList or is null; it never holds an object passed in by a caller.
        /// </summary>
        protected TUserCredentialsClass FUserCredentialsValue;
        protected TElHOTPServerKeyMemoryStorage FGlobalKeyStorage;
        protected int FDelta;
        protected DateTime FLocalTime;

        public TUserCredentialsClass UserCredentialsGet()
        {
            TUserCredentialsClass result = FUserCredentialsValue;
            return result;
        }

        public void UserCredentialsSet(TUserCredentialsClass Value)
        {
            // Passing the same reference again does nothing, which also keeps Assign from copying
            // FUserList onto itself when the getter's result is passed back in.
            if (Value != FUserCredentialsValue)
            {
                if (Value != null)
                {
                    // Copies the caller's entries into the owned list, so later changes to Value
                    // do not reach this server.
                    FUserList.Assign(Value);
                    FUserCredentialsValue = FUserList;
                }
                else
                {
                    // Null clears the owned list and hides it from the getter, but IsPasswordValid
                    // still searches FUserList after this Clear.
                    FUserList.Clear();
                    FUserCredentialsValue = null;
                }
            }
        }

        public int DeltaGet()
        {
            int result = FDelta;
            return result;
        }

        public void DeltaSet(int Value)
        {
            FDelta = Value;
        }

        public string LocalTimeGet()
        {
            string result = TIDAPIUtils.CodedDateInSeconds(FLocalTime);
            return result;
        }

        public void LocalTimeSet(string Value)
        {
            FLocalTime = TIDAPIUtils.DecodedDateInSeconds(Value);
        }
        
        protected override string GetProperty(string PropertyName)
        {
            TOTPServerClass Self = this;
            string Result;
            if (SBStrUtils.__Global.StringEquals(PropertyName, "Delta", true))
            {
                Result = Self.ReturnIntAsString(Self.Delta);
            }
            else if (SBStrUtils.__Global.StringEquals(PropertyName, "BaseTime", true))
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
            TOTPServerClass Self = this;
            if (SBStrUtils.__Global.StringEquals(PropertyName, "Delta", true))
            {
                Self.Delta = (int)Self.ConvertValue(PropertyValue, Self.Delta);
            }
            else if (SBStrUtils.__Global.StringEquals(PropertyName, "BaseTime", true))
            {
                Self.BaseTime = Self.SetDateFromInt(PropertyValue);
            }
            else
            {
                base.SetProperty(PropertyName, PropertyValue);
            }
        }
        
        protected int Delta
        {
            get { TOTPServerClass Self = this; return Self.DeltaGet(); }
            set { TOTPServerClass Self = this; Self.DeltaSet(value); }
        }

        protected string BaseTime
        {
            get { TOTPServerClass Self = this; return Self.LocalTimeGet(); }
            set { TOTPServerClass Self = this; Self.LocalTimeSet(value); }
        }

        public TOTPServerClass(object Collection, object Item) : base(Collection, Item)
        {
            if (Collection is TOTPServerList)
            {
                FOwner = (TOTPServerList)Collection;
            }
            FGlobalKeyStorage = null;
            FUserList = new TUserCredentialsClass();
            FUserCredentialsValue = FUserList;
            FLocalTime = SBUtils.__Global.EmptyDateTime();

            TIDAPIAutoUpdate.GetAutoUpdate().HandleIDAPIClassCreation();
        }

        public override void _Destroy()
        {
            // Frees the owned credentials list and the key storage before the base cleanup runs.
            object TempVar = FUserList;
            TIDAPIUtils.FreeAndNil(ref TempVar);
            FUserList = (TUserCredentialsClass)TempVar;
            object TempVar2 = FGlobalKeyStorage;
            TIDAPIUtils.FreeAndNil(ref TempVar2);
            FGlobalKeyStorage = (TElHOTPServerKeyMemoryStorage)TempVar2;
            base._Destroy();
        }

        [IDMethodAttribute("IsPasswordValid")]
        public bool IsPasswordValid(string UserName, string PasswordMask)
        {
            bool Result = default;
            TOTPServerClass Self = this;
            int i;
            bool UserNameFound = false;
            // Entries are scanned in order, and the first name match with OTP type 1 or 2 decides
            // the result.
            int stop = FUserList.Count - 1;
            for (i = 0; i <= stop; i++)
            {
                if (SBStrUtils.__Global.StringEquals(FUserList.Items(i).UserNameGet(), UserName, true))
                {
                    // Type 1 goes to the HOTP check with the entry's interval passed as the
                    // counter; type 2 goes to the TOTP check with the entry's interval and hash
                    // name.
                    switch (FUserList.Items(i).OTPTypeGet())
                    {
                        case 1:
                            {
                                Result = Self.IsHOTPPasswordValid(FUserList.Items(i).KeySecretGet(), FUserList.Items(i).IntervalGet(), FUserList.Items(i).PasswordLengthGet(), PasswordMask);
                                break;
                            }
                        case 2:
                            {
                                Result = Self.IsTOTPPasswordValid(FUserList.Items(i).KeySecretGet(), FUserList.Items(i).IntervalGet(), FUserList.Items(i).PasswordLengthGet(), FUserList.Items(i).HashAlgorithmGet(), PasswordMask);
                                break;
                            }
                        default:
                            {
                                // Inside the switch, continue moves on to the next entry, so a
                                // matching name with any other type is skipped and does not count
                                // as found. For example, with entries ("alice", type 0) then
                                // ("alice", type 2), the check uses TOTP with the second entry.
                                continue;
                            }
                    }
                    // This line is reached only after a check has run, so the error below means
                    // there was no name match with a known type; a failed check instead returns
                    // that check's result.
                    UserNameFound = true;
                    break;
                }
            }
            if (!(UserNameFound))
            {
                TIDAPIUtils.RaiseError(25165825, "User not found");
            }
            return Result;
        }

        [IDMethodAttribute("IsTOTPPasswordValid")]
        public bool IsTOTPPasswordValid(byte[] KeySecret, int TimeInterval, int PasswordLength, string HashAlgorithm, string PasswordMask)
        {
            // The server is created with a null argument and configured only through Delta; the
            // key and the other parameters go to IsPasswordValid on each call.
            SBOTPServer.TElTOTPServer totp = new SBOTPServer.TElTOTPServer(null);
            bool Result = default;
            try
            {
                totp.Delta = FDelta;
                try
                {
                    // An empty FLocalTime means the current UTC time is used; a set BaseTime
                    // checks the password as of that fixed moment.
                    if (SBUtils.__Global.IsEmptyDateTime(FLocalTime))
                    {
                        Result = totp.IsPasswordValid(KeySecret, TimeInterval, PasswordLength, TIDAPIAlgorithmUtils.StrToHashAlgorithm(HashAlgorithm), PasswordMask, SBUtils.__Global.UTCNow());
                    }
                    else
                    {
                        Result = totp.IsPasswordValid(KeySecret, TimeInterval, PasswordLength, TIDAPIAlgorithmUtils.StrToHashAlgorithm(HashAlgorithm), PasswordMask, FLocalTime);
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
                totp = (SBOTPServer.TElTOTPServer)TempVar;
            }
            return Result;
        }

        [IDMethodAttribute("IsHOTPPasswordValid")]
        public bool IsHOTPPasswordValid(byte[] KeySecret, int IteratorCount, int PasswordLength, string PasswordMask)
        {
            SBOTPServer.TElHOTPServer hotp = new SBOTPServer.TElHOTPServer(null);
            bool Result = default;
            try
            {
                hotp.Delta = FDelta;
                try
                {
                    // No time is involved here, so FLocalTime has no effect on this check;
                    // IteratorCount is passed as the counter value.
                    Result = hotp.IsPasswordValid(KeySecret, IteratorCount, PasswordLength, PasswordMask);
                }
                catch (System.Exception E)
                {
                    TIDAPIExceptionUtils.HandleBaseSBException(E);
                }
            }
            finally
            {
                // The server is freed in finally, whether the check returned or
                // HandleBaseSBException was reached.
                object TempVar = hotp;
                TIDAPIUtils.FreeAndNil(ref TempVar);
                hotp = (SBOTPServer.TElHOTPServer)TempVar;
            }
            return Result;
        }
    }
}
