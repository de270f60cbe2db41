/*
 * Extension method that reports whether a string holds a JSON value, giving back the parsed
 * JsonDocument on success and null with false for blank or malformed text.
 */
using System.Text;
using System.Text.Json;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.CustomExceptions;

public static class JsonValidator
{
    public static bool TryParseJson(this string json, out JsonDocument jsonDocument)
    {
        if (String.IsNullOrWhiteSpace(json))
        {
            jsonDocument = null;
            return false;
        }

        var jsonBytes = Encoding.UTF8.GetBytes(json);

        var reader = new Utf8JsonReader(jsonBytes);

        try
        {
            // Malformed JSON makes TryParseValue throw JsonException, so the catch turns it into a
            // false result.
            return JsonDocument.TryParseValue(ref reader, out jsonDocument);
        }
        catch (JsonException)
        {
            jsonDocument = null;
            return false;
        }
    }
}
