/*
 * Like the tar version, except that Param is typed as a zip directory entry.
 */
namespace SBArcZip
{
    public delegate void TSBZipUserActionNeededEvent(object Sender, int ForEvent, string Description, TElZipArchiveDirectoryEntry Param, ref int UserAction);
}
