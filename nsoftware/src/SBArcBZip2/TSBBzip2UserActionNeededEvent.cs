/*
 * Passes an event code and a description; the handler returns its choice through UserAction.
 */
namespace SBArcBZip2
{
    public delegate void TSBBzip2UserActionNeededEvent(object Sender, int ForEvent, string Description, ref int UserAction);
}
