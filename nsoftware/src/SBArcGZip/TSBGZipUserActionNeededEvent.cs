/*
 * Passes an event code and a description; the handler returns its choice through UserAction.
 */
namespace SBArcGZip
{
    public delegate void TSBGZipUserActionNeededEvent(object Sender, int ForEvent, string Description, ref int UserAction);
}
