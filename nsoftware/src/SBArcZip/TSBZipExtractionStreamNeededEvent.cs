/*
 * The handler supplies this zip entry's extraction stream by reference.
 */
namespace SBArcZip
{
    public delegate void TSBZipExtractionStreamNeededEvent(object Sender, TElZipArchiveDirectoryEntry Entry, ref System.IO.Stream Stream);

}
