/*
 * The handler supplies the GZip compression stream through the by-reference Stream.
 */
namespace SBArcGZip
{
    public delegate void TSBGZipCompressionStreamNeededEvent(object Sender, ref System.IO.Stream Stream);
}
