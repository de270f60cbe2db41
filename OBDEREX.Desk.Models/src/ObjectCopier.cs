using Newtonsoft.Json;

namespace OBDEREX.Desk.Models;

public static class ObjectCopier
{
    /// <summary>
    /// Deep copy through a JSON round trip; only members the serializer writes survive, and null
    /// input yields default.
    /// </summary>
    public static T? Clone<T>(T? source) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
}
