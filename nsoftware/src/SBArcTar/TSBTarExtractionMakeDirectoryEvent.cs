/*
 * Reports the tar entry for which a directory is being made.
 */
namespace SBArcTar
{
    public delegate void TSBTarExtractionMakeDirectoryEvent(object Sender, TElTarArchiveDirectoryEntry Entry);

}
