namespace OBDEREX.Desk.Common.Settings.Attributes;

public class TemplateNameSettingDescriptionAttribute : SettingDescriptionAttribute
{
    private const string DefaultTemplateName = "Default";

    public TemplateNameSettingDescriptionAttribute(string description, string key, string lang = "ZPL")  : 
        base(description, 
             "Edytor szablonów",
             $"{lang}@{key}@{DefaultTemplateName}.txt", 
             multiselect: true, 
             values: string.Empty)
    {
    }
}
