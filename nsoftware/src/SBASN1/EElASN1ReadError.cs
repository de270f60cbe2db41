/*
 * Exception raised when ASN.1 input cannot be read, carrying a code and a message.
 */
using SBBaseClasses;

namespace SBASN1
{
	public class EElASN1ReadError : EZalreNoError
	{
		public EElASN1ReadError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage) { }
  }
}
