/*
 * The handler supplies the BZip2 compression stream through the by-reference Stream.
 */
namespace SBArcBZip2
{
    public delegate void TSBBZip2CompressionStreamNeededEvent(object Sender, ref System.IO.Stream Stream);
}
