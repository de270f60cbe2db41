/*
 * The handler supplies this zip entry's compression stream by reference.
 */
namespace SBArcZip
{
    public delegate void TSBZipCompressionStreamNeededEvent(object Sender, TElZipArchiveDirectoryEntry Entry, ref System.IO.Stream Stream);

}
