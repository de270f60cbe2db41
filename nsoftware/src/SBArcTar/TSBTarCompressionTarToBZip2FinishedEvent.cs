/*
 * A notice, with only the sender, that the tar-to-BZip2 step has finished.
 */
namespace SBArcTar
{
    public delegate void TSBTarCompressionTarToBZip2FinishedEvent(object Sender);
}
