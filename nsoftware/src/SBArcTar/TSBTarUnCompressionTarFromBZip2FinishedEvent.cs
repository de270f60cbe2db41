/*
 * A notice, with only the sender, that BZip2 decompression of the tar has finished.
 */
namespace SBArcTar
{
    public delegate void TSBTarUnCompressionTarFromBZip2FinishedEvent(object Sender);
}
