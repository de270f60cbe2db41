/*
 * Reports the zip entry whose extraction has finished.
 */
namespace SBArcZip
{
    public delegate void TSBZipExtractionFinishedEvent(object Sender, TElZipArchiveDirectoryEntry Entry);

}
