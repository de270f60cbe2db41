/*
 * The handler supplies this tar entry's stream through the by-reference Stream.
 */
namespace SBArcTar
{
    public delegate void TSBTarCompressionStreamNeededEvent(object Sender, TElTarArchiveDirectoryEntry Entry, ref System.IO.Stream Stream);

}
