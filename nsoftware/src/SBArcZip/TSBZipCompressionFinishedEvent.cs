/*
 * Reports the zip entry whose compression has finished.
 */
namespace SBArcZip
{
    public delegate void TSBZipCompressionFinishedEvent(object Sender, TElZipArchiveDirectoryEntry Entry);

}
