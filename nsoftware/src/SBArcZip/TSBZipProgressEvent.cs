/*
 * Reports per-entry and overall counts; the handler may set Cancel.
 */
namespace SBArcZip
{
    public delegate void TSBZipProgressEvent(object Sender, long Processed, long Total, long OverallProcessed, long OverallTotal, ref bool Cancel);
}
