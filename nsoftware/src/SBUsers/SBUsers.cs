/*
 * Declares a parameterless delegate that returns a custom user object.
 */
namespace SBUsers
{
	public delegate SBUsers.TElCustomUser TSBOnCreateNewUserEvent();
}
