using Newtonsoft.Json;

namespace OBDEREX.Desk.Models;

public static class ObjectCopier
{
    /// <summary>
    /// Deep copy through a JSON round trip; only members the serializer writes survive, and null
    /// input yields default. Type names go with members whose object is of a derived type, so a
    /// list of base-typed inputs comes back with each input's own type and values.
    /// </summary>
    public static T? Clone<T>(T? source) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, Settings), Settings);

    private static readonly JsonSerializerSettings Settings = new() { TypeNameHandling = TypeNameHandling.Auto };
}
