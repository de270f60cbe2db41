/*
 * Completion callback that carries the UserData object for the finished data.
 */
namespace SBASN1
{
    public delegate void TSBASN1DataCompletedEvent(object Sender, object UserData);
}
