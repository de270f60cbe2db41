/*
 * Message-carrying exception that the helpers in this namespace throw on bad input.
 */
using SBConstants;
using SBBaseClasses;

namespace SBJWCrypto
{
	public class EElJWCryptoError : SBBaseClasses.EZalreNoError
	{
		public EElJWCryptoError(string AMessage) : base(AMessage)
		{
		}
	}
}
