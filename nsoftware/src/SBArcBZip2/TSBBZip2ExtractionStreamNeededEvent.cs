/*
 * The handler supplies the BZip2 extraction stream through the by-reference Stream.
 */
namespace SBArcBZip2
{
    public delegate void TSBBZip2ExtractionStreamNeededEvent(object Sender, ref System.IO.Stream Stream);
}
