/*
 * Four data source kinds, numbered 0 to 3: buffer, stream, virtual and reference.
 */
namespace SBASN1Tree
{
    public enum TSBASN1DataSourceType
    {
        dstBuffer = 0,
        dstStream = 1,
        dstVirtual = 2,
        dstReference = 3,
    }
}
