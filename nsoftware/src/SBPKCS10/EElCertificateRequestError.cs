/*
 * Exception class that only passes its message to the base constructor.
 */
using System.Runtime.CompilerServices;

namespace SBPKCS10
{
	public class EElCertificateRequestError : SBBaseClasses.EZalreNoError
	{
		public EElCertificateRequestError(string AMessage) : base(AMessage)
		{
		}
	}
}
