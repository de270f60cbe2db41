/*
 * Passes an event code, a description and an untyped Param; the handler sets UserAction.
 */
namespace SBArcTar
{
    public delegate void TSBTarUserActionNeededEvent(object Sender, int ForEvent, string Description, object Param, ref int UserAction);
}
