/*
 * The handler supplies the GZip extraction stream through the by-reference Stream.
 */
namespace SBArcGZip
{
    public delegate void TSBGZipExtractionStreamNeededEvent(object Sender, ref System.IO.Stream Stream);
}
