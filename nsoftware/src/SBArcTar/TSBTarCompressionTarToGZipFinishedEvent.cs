/*
 * A notice, with only the sender, that the tar-to-GZip step has finished.
 */
namespace SBArcTar
{
    public delegate void TSBTarCompressionTarToGZipFinishedEvent(object Sender);
}
