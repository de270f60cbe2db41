/*
 * Raised when countersigning finds no ds:Signature element in the loaded XML document.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Exceptions
{
	using System;

	public class SignatureElementForCountersignNotFoundException : Exception
	{
		public SignatureElementForCountersignNotFoundException() : base(Errors.SignatureElementForCountersignNotFound)
		{
		}
	}
}
