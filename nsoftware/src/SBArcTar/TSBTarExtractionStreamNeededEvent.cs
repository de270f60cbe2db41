/*
 * The handler supplies the extraction stream for this tar entry by reference.
 */
namespace SBArcTar
{
    public delegate void TSBTarExtractionStreamNeededEvent(object Sender, TElTarArchiveDirectoryEntry Entry, ref System.IO.Stream Stream);

}
