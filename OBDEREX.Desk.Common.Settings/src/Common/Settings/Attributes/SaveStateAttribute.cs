/*
 * Parameterless marker attribute carrying no data, so only its presence on a property can be read.
 */
namespace OBDEREX.Desk.Common.Settings.Attributes;

public class SaveStateAttribute : Attribute
{
    public SaveStateAttribute()
    {
    }
}
