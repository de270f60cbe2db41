/*
 * Exception type for this namespace; each constructor hands a message, an error code and an
 * optional format argument to its base.
 */
using SBBaseClasses;

namespace SBASiCContainer
{
	internal class EElASiCError : EZalreNoError
	{
		public EElASiCError(string AMessage) : base(AMessage)
		{
		}
		
		public EElASiCError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
		
		public EElASiCError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1)
		{
		}
	}
}
