/*
 * Describes a string setting offered as a choice list; both constructors reach the base with
 * multiselect on and the choices joined by '|'.
 */
namespace OBDEREX.Desk.Common.Settings.Attributes;

public class MultiSelectSettingDescriptionAttribute : SettingDescriptionAttribute
{
    public MultiSelectSettingDescriptionAttribute(string description, string group, string defaultValue, string valuesInString) : 
        base(description, group, defaultValue, SettingType.String, true, valuesInString)
    {
    }

    /// <summary>
    /// The items are joined with '|' for the base to split again, so ["ANSI","X","Y"] gives three
    /// choices.
    /// </summary>
    public MultiSelectSettingDescriptionAttribute(string description, string group, string defaultValue, params string[] values) : 
        this(description, group, defaultValue, string.Join("|", values))
    {
    }
}
