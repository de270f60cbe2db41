/*
 * The handler may change Extract by reference for this zip entry.
 */
namespace SBArcZip
{
    public delegate void TSBZipExtractionStartEvent(object Sender, TElZipArchiveDirectoryEntry Entry, ref bool Extract);

}
