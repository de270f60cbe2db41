// Stand-in for SecureBlackbox (stubs/SecureBlackbox): base classes, errors and the licence check.
// Own code written from the callers in 017 and 029. No licence key is accepted, so every
// component the real library guards stops with EElLicenseError.
using System;
using System.Collections;

namespace SBBaseClasses
{
    /// <summary>Base of the library's disposable objects.</summary>
    public class TSBDisposableBase : IDisposable
    {
        public virtual void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    public class EZalreNoError : Exception
    {
        public EZalreNoError(string message) : base(message) { }
        public EZalreNoError(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
        public int ErrorCode { get; }
    }

    public class EElNonCatchableError : EZalreNoError
    {
        public EElNonCatchableError(string message) : base(message) { }
        public EElNonCatchableError(int errorCode, string message) : base(errorCode, message) { }
    }

    /// <summary>The library's licence error.</summary>
    public class EElLicenseError : EElNonCatchableError
    {
        public EElLicenseError(string message) : base(message) { }
        public EElLicenseError(int errorCode, string message) : base(errorCode, message) { }
    }
}

namespace SBUtils
{
    using SBBaseClasses;

    /// <summary>Owner type the components' constructors take.</summary>
    public class Component : System.ComponentModel.Component
    {
    }

    public static class __Global
    {
        internal const string LicenseErrorMessage =
            "ZalreNo license key is not set or is not valid. A valid license key is required to use this component.";

        /// <summary>
        /// The keys in the program are placeholders; this stand-in holds no key list, so no key is
        /// accepted and the licence stays unset.
        /// </summary>
        public static void SetLicenseKey(string key)
        {
        }

        /// <summary>Refuses while no valid licence key is set, which is always here.</summary>
        public static void CheckLicenseKey()
        {
            throw LicenseError();
        }

        internal static EElLicenseError LicenseError() => new EElLicenseError(LicenseErrorMessage);

        /// <summary>Disposes the object (when it can be) and clears the reference.</summary>
        public static void FreeAndNil(ref object obj)
        {
            (obj as IDisposable)?.Dispose();
            obj = null;
        }

        /// <summary>Upper-case hex of the bytes, e.g. {0x0A, 0xFF} gives "0AFF".</summary>
        public static string BinaryToString(byte[] buffer)
        {
            return buffer == null ? string.Empty : Convert.ToHexString(buffer);
        }

        /// <summary>Splits a hex string into byte pairs joined by the separator: "0AFF" gives "0A FF".</summary>
        public static string BeautifyBinaryString(string str, char separator)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < str.Length; i += 2)
            {
                if (i > 0)
                    sb.Append(separator);
                sb.Append(str, i, Math.Min(2, str.Length - i));
            }
            return sb.ToString();
        }
    }

    /// <summary>List that owns its objects: RemoveAt disposes, Extract only detaches.</summary>
    public class TSBDisposableObjectList : TSBDisposableBase
    {
        private readonly ArrayList _items = new ArrayList();

        public int Count => _items.Count;

        public object this[int index] => _items[index];

        public int Add(object item) => _items.Add(item);

        public object Extract(object item)
        {
            _items.Remove(item);
            return item;
        }

        public void RemoveAt(int index)
        {
            var item = _items[index];
            _items.RemoveAt(index);
            (item as IDisposable)?.Dispose();
        }

        public override void Dispose()
        {
            while (_items.Count > 0)
                RemoveAt(_items.Count - 1);
            base.Dispose();
        }
    }
}

namespace SBConstants
{
    public static class Unit
    {
        public const int SB_ALGORITHM_DGST_SHA1 = 0x7101;
        public const int SB_ALGORITHM_DGST_SHA256 = 0x7104;
        public const int SB_CERT_ALGORITHM_ID_RSA_ENCRYPTION = 0;
        public const int SB_CERT_ALGORITHM_ID_DSA = 3;
        public const int SB_CERT_ALGORITHM_EC = 0x0E;
    }
}
