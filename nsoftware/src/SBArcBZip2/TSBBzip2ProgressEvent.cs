/*
 * Reports Processed out of Total; the handler may set Cancel by reference.
 */
namespace SBArcBZip2
{
    public delegate void TSBBzip2ProgressEvent(object Sender, long Processed, long Total, ref bool Cancel);
}
