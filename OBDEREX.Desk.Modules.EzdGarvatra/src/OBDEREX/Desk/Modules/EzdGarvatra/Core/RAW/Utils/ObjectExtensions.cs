using Newtonsoft.Json;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

public static class ObjectExtensions
{
    /// <summary>
    /// The object's public state as indented JSON, for log lines.
    /// </summary>
    public static string Dump(this object obj)
    {
        return JsonConvert.SerializeObject(obj, Formatting.Indented);
    }
}
