namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Serializers;

using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;
using static Resources.DaneAplikacji;

/// <summary>
/// Serializator JSON dla RestSharp na bazie Newtonsoft.Json.
/// </summary>
[ExcludeFromCodeCoverage]
public sealed class JsonNetSerializer : IRestSerializer
{
   /// <inheritdoc/>
   public DataFormat DataFormat { get; }

   /// <inheritdoc/>
   public string[] SupportedContentTypes { get; } = JSON_NET_SERIALIZER_SUPPORTED_TYPES.Split(",", StringSplitOptions.RemoveEmptyEntries);

   /// <inheritdoc/>
   public string ContentType { get; set; } = CONTENT_TYPES_JSON;

   /// <inheritdoc/>
   public string Serialize(object obj) => JsonConvert.SerializeObject(obj);
   /// <inheritdoc/>
   public string Serialize(Parameter bodyParameter) => JsonConvert.SerializeObject(bodyParameter.Value);

   /// <inheritdoc/>
   public T Deserialize<T>(IRestResponse response) => JsonConvert.DeserializeObject<T>(response.Content);
}
