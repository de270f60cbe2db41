/*
 * Has one member, saStoreStream, value 0, which is also the default.
 */
namespace SBASN1Tree
{
    public enum TSBASN1StreamAccess
    {
        saStoreStream = 0,
    }
}
