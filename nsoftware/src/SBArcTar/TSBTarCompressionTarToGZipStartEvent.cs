/*
 * The handler may change Compress by reference before the tar-to-GZip step.
 */
namespace SBArcTar
{
    public delegate void TSBTarCompressionTarToGZipStartEvent(object Sender, ref bool Compress);
}
