/*
 * Defines the PKCS#8 error codes returned by the load and save methods, and turns a code into an
 * EElPKCS8Error exception. RaisePKCS8Error does nothing for 0, throws with a fixed message for
 * each known code, and throws with a format message carrying the number for any other code.
 */
using System;

namespace SBPKCS8
{
    public class __Global
    {
    	/// <summary>
    	/// The codes form one consecutive run, and none of them is 0, which the methods return for
    	/// success.
    	/// </summary>
    	public const int SB_PKCS8_ERROR_INVALID_ASN_SEQUENCE = 8961;
    	public const int SB_PKCS8_ERROR_INVALID_FORMAT = 8962;
    	public const int SB_PKCS8_ERROR_UNSUPPORTED_ALGORITHM = 8963;
    	public const int SB_PKCS8_ERROR_INCORRECT_PASSWORD = 8964;
    	public const int SB_PKCS8_ERROR_INVALID_VERSION = 8965;
    	public const int SB_PKCS8_ERROR_INVALID_INTERNAL_PARAMS = 8966;
    	public const int SB_PKCS8_ERROR_UNKNOWN = 8967;
    	public const int SB_PKCS8_ERROR_BUFFER_TOO_SMALL = 8968;

    	/// <summary>
    	/// Raises appropriate PKCS8 exception based on the error code passed in 
    	/// </summary>
    	/// <param name="ErrorCode"> Error code </param>
    	public static void RaisePKCS8Error(int ErrorCode)
    	{
    		if (ErrorCode != 0)
    			switch (ErrorCode)
    			{
    				case SB_PKCS8_ERROR_INVALID_ASN_SEQUENCE:
    					throw new EElPKCS8Error(ErrorCode, "Invalid ASN.1 sequence");
    				case SB_PKCS8_ERROR_INVALID_VERSION:
    					throw new EElPKCS8Error(ErrorCode, "Invalid version");
    				case SB_PKCS8_ERROR_INCORRECT_PASSWORD:
    					throw new EElPKCS8Error(ErrorCode, "Invalid password");
    				case SB_PKCS8_ERROR_BUFFER_TOO_SMALL:
    					throw new EElPKCS8Error(ErrorCode, "Buffer too small");
    				case SB_PKCS8_ERROR_UNSUPPORTED_ALGORITHM:
    					throw new EElPKCS8Error(ErrorCode, "Unsupported algorithm");
    				case SB_PKCS8_ERROR_INVALID_FORMAT:
    					throw new EElPKCS8Error(ErrorCode, "Invalid format");
    				case SB_PKCS8_ERROR_INVALID_INTERNAL_PARAMS:
    					throw new EElPKCS8Error(ErrorCode, "Invalid internal parameters");
    				case SB_PKCS8_ERROR_UNKNOWN:
    					throw new EElPKCS8Error(ErrorCode, "Unknown error");
    				default:
    					// Any code not listed above uses the format constructor, with the code
    					// itself as the single parameter.
    					throw new EElPKCS8Error(ErrorCode, "PKCS8 error #%d", ErrorCode);
    			}
    	}
    }
}
