/*
 * The handler may change Compress by reference for this zip entry.
 */
namespace SBArcZip
{
    public delegate void TSBZipCompressionStartEvent(object Sender, TElZipArchiveDirectoryEntry Entry, ref bool Compress);

}
