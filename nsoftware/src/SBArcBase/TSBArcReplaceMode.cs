/*
 * Replace policy: always (0, the default), never, newer, or report an error (3).
 */
namespace SBArcBase
{
    public enum TSBArcReplaceMode
    {
       	armAlways = 0,
       	armNever = 1,
       	armNewer = 2,
       	armReportError = 3,
    }
}
