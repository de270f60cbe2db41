/*
 * Fixed patch number as a compile-time constant, which referencing assemblies embed when they are
 * built.
 */
namespace BRIVOTEC.Desktop.Common
{
    public static class FileMonitorVersion
    {
        public const int Patch = 175;
    }
}
