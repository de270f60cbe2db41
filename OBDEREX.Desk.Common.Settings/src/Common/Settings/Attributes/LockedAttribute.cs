/*
 * Marks a setting as fixed to a given value; null throws, while an empty string is accepted.
 */
namespace OBDEREX.Desk.Common.Settings.Attributes;

public class LockedAttribute : Attribute
{
    public LockedAttribute(string defaultValue)
    {
        this.DefaultValue = defaultValue ?? throw new ArgumentNullException(nameof(defaultValue));
    }

    public string DefaultValue { get; }
}
