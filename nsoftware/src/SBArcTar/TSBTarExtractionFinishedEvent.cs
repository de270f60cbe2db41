/*
 * Reports the tar entry whose extraction has finished.
 */
namespace SBArcTar
{
    public delegate void TSBTarExtractionFinishedEvent(object Sender, TElTarArchiveDirectoryEntry Entry);

}
