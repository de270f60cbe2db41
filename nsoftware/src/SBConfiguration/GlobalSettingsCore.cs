/*
 * Exposes a fixed set of process-wide library settings through ComponentCore's text configuration
 * channel. GetConfig turns the current value of a named setting into text, and SetConfig parses
 * text back into it. Names this class does not handle fall through to the base class, which is how
 * CodePage stays reachable. The settings live in static fields of other modules or on the shared
 * SSL environment object, so a change made through any instance is seen by every user of those
 * modules. Each setter passes the current value as the parse default, so boolean text other than
 * true/false, 1/0 or yes/no leaves a flag unchanged.
 */
using SBUtils;
using SBPDF;
using SBJSON;
using SBHTTPConnectionGroup;
using SBSSLCommon;
using SBCryptocore;
using SBPGPKeys;
using SBPGPMessages;

namespace SBConfiguration
{
    public class GlobalSettingsCore : ComponentCore
    {
        protected override string GetConfig(string name)
        {
            string result;
            // Names are compared with StringEquals and its true flag, while the base class
            // compares CodePage with ==. Flags are rendered by BoolToStr as "True" or "False", and
            // numbers by IntToStr.
            if (SBStrUtils.__Global.StringEquals(name, "UseSharedSystemStorages", true))
            {
                result = BoolToStr(SBCertValidator.__Global.G_UseSharedSystemStorages);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "CheckKeyIntegrityBeforeUse", true))
            {
                result = BoolToStr(SBPublicKeyCrypto.__Global.G_CheckKeyIntegrityBeforeUse);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "UseSystemRandom", true))
            {
                result = BoolToStr(SBRandom.__Global.G_UseSystemRandom);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "DefDeriveKeyIterations", true))
            {
                result = IntToStr(SBSymmetricCrypto.__Global.G_DefDeriveKeyIterations);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "EnableClientSideSSLFFDHE", true))
            {
                // This setting is a property of the object returned by SSLEnvironment(), not a
                // static field, so both reading and writing go through that call.
                result = BoolToStr(SBSSLCommon.__Global.SSLEnvironment().EnableClientSideFFDHE);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "ServerSSLDHKeyLength", true))
            {
                result = IntToStr(SBSSLServer.__Global.G_SSLDHKeyLength);
            }
            else
            {
                // The base class answers CodePage and returns an empty string for any other name,
                // so an unknown setting reads as empty rather than failing.
                result = base.GetConfig(name);
            }
            return result;
        }

        protected override void SetConfig(string name, string value)
        {
            if (SBStrUtils.__Global.StringEquals(name, "UseSharedSystemStorages", true))
            {
                SBCertValidator.__Global.G_UseSharedSystemStorages = StrToBool(value, SBCertValidator.__Global.G_UseSharedSystemStorages);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "CheckKeyIntegrityBeforeUse", true))
            {
                SBPublicKeyCrypto.__Global.G_CheckKeyIntegrityBeforeUse = StrToBool(value, SBPublicKeyCrypto.__Global.G_CheckKeyIntegrityBeforeUse);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "UseSystemRandom", true))
            {
                SBRandom.__Global.G_UseSystemRandom = StrToBool(value, SBRandom.__Global.G_UseSystemRandom);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "DefDeriveKeyIterations", true))
            {
                SBSymmetricCrypto.__Global.G_DefDeriveKeyIterations = (int)StrToInt(value, (long)SBSymmetricCrypto.__Global.G_DefDeriveKeyIterations);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "EnableClientSideSSLFFDHE", true))
            {
                SBSSLCommon.__Global.SSLEnvironment().EnableClientSideFFDHE = StrToBool(value, SBSSLCommon.__Global.SSLEnvironment().EnableClientSideFFDHE);
            }
            else if (SBStrUtils.__Global.StringEquals(name, "ServerSSLDHKeyLength", true))
            {
                SBSSLServer.__Global.G_SSLDHKeyLength = (int)StrToInt(value, (long)SBSSLServer.__Global.G_SSLDHKeyLength);
            }
            else
            {
                base.SetConfig(name, value);
            }
        }

        public GlobalSettingsCore(object owner, object syncObject)
            : base(owner, syncObject)
        {
        }

        /// <summary>
        /// Singleton marker: the static constructor builds the one Instance, the protected
        /// constructor blocks outside creation, and new hides ComponentCore.ConfigKind.Instance so
        /// this Instance has the subclass type.
        /// </summary>
        public class GlobalConfigKind : ComponentCore.ConfigKind
        {
            public static new readonly GlobalConfigKind Instance;

            protected GlobalConfigKind()
            {
            }

            static GlobalConfigKind()
            {
                Instance = new GlobalConfigKind();
            }
        }
    }
}
