/*
 * A notice, with only the sender, that GZip decompression of the tar has finished.
 */
namespace SBArcTar
{
    public delegate void TSBTarUnCompressionTarFromGZipFinishedEvent(object Sender);
}
