/*
 * Type-name strings equal to the FullName of the matching framework types, e.g.
 * typeof(int).FullName, and identical to the values in SettingType.
 */
namespace OBDEREX.Desk.Common.Settings.Constants;

public static class StringTypes
{
    public const string SystemString = "System.String";
    public const string SystemInt32 = "System.Int32";
    public const string SystemBoolean = "System.Boolean";
    public const string SystemInt64 = "System.Int64";
    public const string SystemDouble = "System.Double";
    public const string SystemDateTime = "System.DateTime";
}
