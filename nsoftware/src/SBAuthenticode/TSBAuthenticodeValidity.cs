/*
 * Six validity outcomes, 0 to 5; unknown, value 0, is the default.
 */
namespace SBAuthenticode
{
    public enum TSBAuthenticodeValidity
    {
       	acvUnknown = 0,
       	acvValid = 1,
       	acvInvalid = 2,
       	acvCorrupted = 3,
       	acvNoSigner = 4,
       	acvFileChanged = 5,
    }
}
