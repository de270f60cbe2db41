/*
 * Defines the PKCS#5 exception types: a generic error based on EZalreNoError, plus unsupported,
 * internal and invalid-parameter subclasses. Each constructor passes its message, error code and
 * format argument straight to the base.
 */
using SBBaseClasses;

namespace SBPKCS5
{
    /// <summary>
    /// Unsupported algorithm error.
    /// </summary>
    public class EElPKCS5UnsupportedError : EElPKCS5Error
	{
		public EElPKCS5UnsupportedError(string AMessage) : base(AMessage) { }

		public EElPKCS5UnsupportedError(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1) { }

		public EElPKCS5UnsupportedError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1) { }
    }

    /// <summary>
    /// Generic PKCS#5 error.
    /// </summary>
    public class EElPKCS5Error : EZalreNoError
	{
		/// <summary>
		/// Each other error type declared here derives from this class, so catching EElPKCS5Error
		/// also catches them.
		/// </summary>
		public EElPKCS5Error(string AMessage) : base(AMessage) { }

		public EElPKCS5Error(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1) { }

		public EElPKCS5Error(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1) { }
    }

    /// <summary>
    /// Internal error.
    /// </summary>
    public class EElPKCS5InternalError : EElPKCS5Error
	{
		public EElPKCS5InternalError(string AMessage) : base(AMessage) { }
    }

    /// <summary>
    /// Invalid parameter specified.
    /// </summary>
    public class EElPKCS5InvalidParameterError : EElPKCS5Error
	{
		public EElPKCS5InvalidParameterError(string AMessage) : base(AMessage) { }
    }
}
