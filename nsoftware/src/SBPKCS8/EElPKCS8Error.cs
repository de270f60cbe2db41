/*
 * Exception type for PKCS#8 errors, carrying a numeric error code plus either a plain message or a
 * format string with one integer parameter.
 */
using SBBaseClasses;

namespace SBPKCS8
{
	/// <summary>
	/// PKCS8 error
	/// </summary>
	public class EElPKCS8Error :  EZalreNoError
	{
			public EElPKCS8Error(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
			{
				
			}
			
			public EElPKCS8Error(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1)
			{
				
			}
	}
}
