/*
 * Type-name constants used as the typ argument of setting descriptions, where String is the
 * default. The values are identical to those in StringTypes.
 */
namespace OBDEREX.Desk.Common.Settings;

public static class SettingType
{
	public const string DateTime = "System.DateTime";
	public const string Double = "System.Double";
	public const string Int32 = "System.Int32";
	public const string Int64 = "System.Int64";
	public const string String = "System.String";
    public const string Boolean = "System.Boolean";
}
