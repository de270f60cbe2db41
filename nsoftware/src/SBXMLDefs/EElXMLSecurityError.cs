/*
 * Defines a security-specific XML error; every constructor forwards its arguments unchanged to the
 * EElXMLError constructor with the same parameter shape.
 */
namespace SBXMLDefs
{
	public class EElXMLSecurityError : EElXMLError
	{
		public EElXMLSecurityError(string AMessage)
			: base (AMessage)
		{
		}

		public EElXMLSecurityError(int AErrorCode, string AMessage)
			: base (AErrorCode, AMessage)
		{
		}

		public EElXMLSecurityError(int AErrorCode, string AMessageFormat, string Param1)
			: base (AErrorCode, AMessageFormat, Param1)
		{
		}

		public EElXMLSecurityError(int AErrorCode, string AMessageFormat, int Param1)
			: base (AErrorCode, AMessageFormat, Param1)
		{
		}

		public EElXMLSecurityError(int AErrorCode, string AMessageFormat, string Param1, string Param2)
			: base (AErrorCode, AMessageFormat, Param1, Param2)
		{
		}

		/// <summary>
		/// Carries a supplementary error code next to the main one, and passes both to the base.
		/// </summary>
		public EElXMLSecurityError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1)
			: base (AErrorCode, ASupplErrorCode, AMessageFormat, Param1)
		{
		}
	}
}
