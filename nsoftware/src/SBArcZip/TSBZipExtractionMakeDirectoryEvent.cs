/*
 * Reports the zip entry for which a directory is being made.
 */
namespace SBArcZip
{
    public delegate void TSBZipExtractionMakeDirectoryEvent(object Sender, TElZipArchiveDirectoryEntry Entry);

}
