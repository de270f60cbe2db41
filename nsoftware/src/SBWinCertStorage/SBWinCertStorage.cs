/*
 * Declares enums for Windows certificate storage: store location, cryptographic provider type and
 * storage type. Values are fixed explicit ints starting at 0, so ptDefault and stSystem are the
 * default values of these enums.
 */
namespace SBWinCertStorage
{
	public enum TSBStorageAccessType : int
	{
		atCurrentService = 0,
		atCurrentUser = 1,
		atCurrentUserGroupPolicy = 2,
		atLocalMachine = 3,
		atLocalMachineEnterprise = 4,
		atLocalMachineGroupPolicy = 5,
		atServices = 6,
		atUsers = 7
	}
	public enum TSBStorageProviderType : int
	{
		ptDefault = 0,
		ptBaseDSSDH = 1,
		ptBaseDSS = 2,
		ptBase = 3,
		ptRSASchannel = 4,
		ptRSASignature = 5,
		ptEnhancedDSSDH = 6,
		ptEnhancedRSAAES = 7,
		ptEnhanced = 8,
		ptBaseSmartCard = 9,
		ptStrong = 10,
		ptCryptoProGOST94 = 11,
		ptCryptoProGOST2001 = 12
	}
	public enum TSBStorageType : int
	{
		stSystem = 0,
		stRegistry = 1,
		stLDAP = 2,
		stMemory = 3
	}
}
