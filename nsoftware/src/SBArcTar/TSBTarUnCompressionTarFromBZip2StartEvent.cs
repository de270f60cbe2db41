/*
 * The handler may change Compress by reference before the BZip2 decompression step.
 */
namespace SBArcTar
{
    public delegate void TSBTarUnCompressionTarFromBZip2StartEvent(object Sender, ref bool Compress);
}
