/*
 * Declares the SSH error exception, built from a message string.
 */
namespace SBSSHCommon
{
	public class EElSSHError : SBBaseClasses.EZalreNoError
	{
		public EElSSHError(string AMessage) : base( AMessage)
		{
		}
	}

}
