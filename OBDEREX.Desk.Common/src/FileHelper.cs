/*
 * Writes an object to a file as JSON and reads it back with Newtonsoft.Json, using an indented
 * default serializer when the caller passes none.
 */
using System.IO;
using Newtonsoft.Json;

namespace OBDEREX.Desk.Common;

public static class FileHelper
{
    /// <summary>
    /// Creates or truncates the file. The writers are disposed in reverse order of declaration, so
    /// the JSON is flushed before the file closes.
    /// </summary>
    public static void SerializeToStreamFile<TType>(string filePath, TType obj, JsonSerializer serializer = null)
    {
        using FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        using StreamWriter sw = new StreamWriter(fs);
        using JsonWriter jw = new JsonTextWriter(sw);
        
        serializer ??= new JsonSerializer()
        {
            Formatting = Formatting.Indented,
        };
        
        serializer.Serialize(jw, obj);
    }
    
    public static TType DeserializeFromStreamFile<TType>(string filePath, JsonSerializer serializer = null)
    {
        // A missing file yields default(TType), which is null for reference types, and nothing is
        // opened.
        if (!File.Exists(filePath)) 
            return default;

        using FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        using StreamReader sr = new StreamReader(fs);
        using JsonReader jr = new JsonTextReader(sr);

        serializer ??= new JsonSerializer()
        {
            Formatting = Formatting.Indented,
        };

        return serializer.Deserialize<TType>(jr);
    }
}
