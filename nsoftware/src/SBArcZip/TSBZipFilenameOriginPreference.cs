/*
 * Filename source preference: header (0, the default), extension (1) or automatic (2).
 */
namespace SBArcZip
{
    public enum TSBZipFilenameOriginPreference
    {
       	fopHeader = 0,
       	fopExtension = 1,
       	fopAuto = 2,
    }
}
