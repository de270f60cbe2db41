/*
 * Unix file types numbered 0 to 6. A regular file is 4, so the default value, 0, is a named pipe.
 */
namespace SBArcZip
{
    public enum TSBZipUnixFileType
    {
       	uftNamedPipe = 0,
       	uftCharacterSpecial = 1,
       	uftDirectory = 2,
       	uftBlockSpecial = 3,
       	uftRegularFile = 4,
       	uftSymbolicLink = 5,
       	uftSocket = 6,
    }
}
