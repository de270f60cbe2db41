/*
 * Declares a shell tunnel that adds nothing to the interactive tunnel.
 */
namespace SBSSHCommon
{
	public class TElShellSSHTunnel : TElInteractiveSSHTunnel
	{
		public TElShellSSHTunnel(SBBaseClasses.Component AOwner) : base( AOwner)
		{
		}
	}
}
