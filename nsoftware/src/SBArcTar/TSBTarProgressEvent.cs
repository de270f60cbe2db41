/*
 * Reports per-entry and overall counts; the handler may set Cancel.
 */
namespace SBArcTar
{
    public delegate void TSBTarProgressEvent(object Sender, long Processed, long Total, long OverallProcessed, long OverallTotal, ref bool Cancel);
}
