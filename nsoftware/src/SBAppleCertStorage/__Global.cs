/*
 * Holds an internal static IsIOS flag, which stays false until it is set.
 */
namespace SBAppleCertStorage
{
    public static class __Global
    {
        internal static bool IsIOS;
    }
}
