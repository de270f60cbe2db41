/*
 * The handler may change Compress by reference before the tar-to-BZip2 step.
 */
namespace SBArcTar
{
    public delegate void TSBTarCompressionTarToBZip2StartEvent(object Sender, ref bool Compress);
}
