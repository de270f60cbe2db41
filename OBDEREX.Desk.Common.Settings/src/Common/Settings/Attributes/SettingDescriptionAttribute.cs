/*
 * Holds a setting's description, group, default text, type name and choice list, and checks its
 * arguments each time an instance of the attribute is built.
 */
namespace OBDEREX.Desk.Common.Settings.Attributes;

public class SettingDescriptionAttribute : Attribute
{
    public string Description { get; }

    public string Group { get; }

    public string DefaultValue { get; }

    public string Typ { get; }

    public bool Multiselect { get; }

    public List<string> Values { get; } = [];


    public SettingDescriptionAttribute(string description,
                                       string group,
                                       string defaultValue,
                                       string typ = SettingType.String,
                                       bool multiselect = false,
                                       string? values = null)
    {
        if (string.IsNullOrEmpty(description))
        {
            throw new ArgumentException($"Value cannot be null or empty.", nameof(description));
        }

        if (string.IsNullOrEmpty(group))
        {
            throw new ArgumentException($"Value cannot be null or empty.", nameof(group));
        }

        // Only null is rejected here, so an empty default such as "" is allowed, unlike
        // description, group and typ.
        if (defaultValue == null)
        {
            throw new ArgumentException($"Value cannot be null", nameof(defaultValue));
        }

        if (string.IsNullOrEmpty(typ))
        {
            throw new ArgumentException($"Value cannot be null or empty.", nameof(typ));
        }

        // Multiselect is stored apart from Values, so it can be true while the choice list stays
        // empty.
        Multiselect = multiselect;

        // A null or empty text leaves Values as the empty list from its initializer. Otherwise
        // Split keeps empty parts, so "|EPL|ZPL" gives "", "EPL" and "ZPL".
        if (!string.IsNullOrEmpty(values))
        {
            Values = values?.Split('|')?.ToList() ?? new List<string>();
        }

        Description = description;
        Group = group;
        DefaultValue = defaultValue;
        Typ = typ;
    }
}
