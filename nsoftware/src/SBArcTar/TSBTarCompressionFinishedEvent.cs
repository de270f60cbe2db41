/*
 * Reports the tar entry whose compression has finished.
 */
namespace SBArcTar
{
    public delegate void TSBTarCompressionFinishedEvent(object Sender, TElTarArchiveDirectoryEntry Entry);

}
