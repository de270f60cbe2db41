/*
 * The handler may change Extract by reference for this tar entry.
 */
namespace SBArcTar
{
    public delegate void TSBTarExtractionStartEvent(object Sender, TElTarArchiveDirectoryEntry Entry, ref bool Extract);

}
