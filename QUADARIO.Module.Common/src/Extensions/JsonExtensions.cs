/*
 * Serializes objects to JSON and reads them back with one fixed set of serializer settings, so
 * text written by ToJson can be read by FromJson. Names are written in camelCase and indented,
 * public fields are included, and nulls and read-only properties are left out on write.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QUADARIO.Module.Common.Extensions
{
    public static class JsonExtensions
    {
        private static JsonSerializerOptions Options
        {
            get
            {
                // Each ToJson or FromJson call builds a fresh options instance rather than sharing
                // one. Case-insensitive names and trailing commas only loosen reading, so "Name"
                // matches name and {"a":1,} parses. The relaxed encoder leaves characters such as
                // < or non-ASCII letters unescaped. Nesting deeper than 100 levels throws.
                return new JsonSerializerOptions
                {
                    WriteIndented = true,
                    PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                    IgnoreReadOnlyProperties = true,
                    IncludeFields = true,
                    AllowTrailingCommas = true,
                    PropertyNameCaseInsensitive = true,
                    DictionaryKeyPolicy = JsonNamingPolicy.CamelCase,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    MaxDepth = 100
                };
            }
        }

        /// <summary>
        /// Zamiana obiektu na string
        /// </summary>
        /// <typeparam name="T">Typ zamienianego dokumentu</typeparam>
        /// <param name="obj">zamieniane dokument</param>
        /// <returns>zamieniony string</returns>
        public static string ToJson<T>(this T obj) => JsonSerializer.Serialize(obj, Options);

        /// <summary>
        /// Zamiania stringa na obiekt
        /// </summary>
        /// <typeparam name="T">Typ dokumentu</typeparam>
        /// <param name="json">zamieniany string</param>
        /// <returns>zamieniony dokument</returns>
        public static T FromJson<T>(this string? json) => JsonSerializer.Deserialize<T>(json!, Options)!;
    }
}
