/*
 * Skip request; Count is passed by reference, so the handler may alter it.
 */
namespace SBASN1
{
    public delegate void TSBASN1SkipEvent(object Sender, ref long Count);
}
