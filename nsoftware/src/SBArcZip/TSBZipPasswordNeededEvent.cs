/*
 * The handler supplies Password or sets Cancel; Param carries a context object.
 */
namespace SBArcZip
{
    public delegate void TSBZipPasswordNeededEvent(object Sender, object Param, ref string Password, ref bool Cancel);
}
