/*
 * A plain string setting description; the default is neither checked to be a URL nor required to
 * be non-empty.
 */
namespace OBDEREX.Desk.Common.Settings.Attributes;

public class UrlSettingDescriptionAttribute : SettingDescriptionAttribute
{
    public UrlSettingDescriptionAttribute(string description, string group, string defaultValue) : 
        base(description, group, defaultValue, SettingType.String)
    {
    }
}
