using System.ComponentModel;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

public static class EnumHelper
{
    /// <summary>
    /// The [Description] text of an enum value, or its name when it has none.
    /// </summary>
    public static string GetEnumDescription(Enum value)
    {
        var field = value.GetType().GetField(value.ToString());
        var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
        return attribute?.Description ?? value.ToString();
    }
}
