/*
 * Plain data holder that pairs a type string and a value string with extra named string
 * properties, whose dictionary starts empty instead of null.
 */
using System.Collections.Generic;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;

public class TypeValue
{
    public string Type { get; set; }
    public string Value { get; set; }

    public Dictionary<string,string> Properties { get; set; }=new();
}
