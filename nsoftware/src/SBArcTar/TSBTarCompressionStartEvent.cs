/*
 * The handler may change Compress by reference for this tar entry.
 */
namespace SBArcTar
{
    public delegate void TSBTarCompressionStartEvent(object Sender, TElTarArchiveDirectoryEntry Entry, ref bool Compress);

}
