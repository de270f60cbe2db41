/*
 * Reports Processed out of Total; the handler may set Cancel by reference.
 */
namespace SBArcGZip
{
    public delegate void TSBGZipProgressEvent(object Sender, long Processed, long Total, ref bool Cancel);
}
