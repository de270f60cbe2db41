/*
 * The handler may change Compress by reference before the GZip decompression step.
 */
namespace SBArcTar
{
    public delegate void TSBTarUnCompressionTarFromGZipStartEvent(object Sender, ref bool Compress);
}
