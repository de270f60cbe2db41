/*
 * Lists general name kinds with fixed int values; gnUnknown is 8, which is not the last member.
 */
namespace SBX509Ext
{
	public enum TSBGeneralName : int
	{
		gnRFC822Name = 0,
		gnDNSName = 1,
		gnDirectoryName = 2,
		gnEdiPartyName = 3,
		gnUniformResourceIdentifier = 4,
		gnIPAddress = 5,
		gnRegisteredID = 6,
		gnOtherName = 7,
		gnUnknown = 8,
		gnPermanentIdentifier = 9
	}
}
