/*
 * Cuts JSON text down to a character limit, 247 by default. A model serialized through
 * IJsonSerializer is cut with no marker, while a REST response's content gets "..." appended. So
 * 300 characters of content at the default limit come back as 250.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using RestSharp;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions
{
    public static class JsonSerializerExtensions
    {
        /// <summary>
        /// Zwraca content modelu, przyciągany do charLimitu
        /// </summary>
        public static string GetSerializedContent<TContextObjectData>(this IJsonSerializer serializer, TContextObjectData data, int charLimit = 247)
        {
            var content = serializer.Serialize(data);
            if (content.Length <= charLimit)
                return content;
            else return content.Substring(0, charLimit);
        }

        public static string GetSerializedContent(this IRestResponse response, int limit = 247)
        {
            if (response.Content.Length <= limit)
                return response.Content;
            else
                return response.Content.Substring(0, limit) + "...";
        }
    }
}
