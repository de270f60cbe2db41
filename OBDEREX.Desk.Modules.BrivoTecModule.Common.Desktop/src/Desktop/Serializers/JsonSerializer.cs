/*
 * Converts objects to and from JSON with Newtonsoft.Json and logs each conversion through one
 * Serilog logger shared by all instances. Serialize logs the type name and the produced JSON at
 * Verbose level; on failure it logs at Error and throws again. Deserialize never throws: on
 * failure it logs and returns the type's default, so callers must check the result.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Serializers;

using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using Newtonsoft.Json;
using Serilog;
using System;
using static Resources.OpisyLogow;

/// <summary>
/// Implementacja serializatora JSON na bazie NewtonSoft.Json.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class JsonSerializer : IJsonSerializer
{
   #region - .ctor -

   /// <summary>
   /// Default constructor.
   /// </summary>
   public JsonSerializer()
   {
   }

   #endregion

   #region - Fields -

   private static readonly ILogger _logger = LoggerProvider.Instance.ForContext( typeof( JsonSerializer ) );

   #endregion

   #region - Methods -

   /// <inheritdoc/>
   public virtual string Serialize( object model )
   {
      try
      {
         var serialized = JsonConvert.SerializeObject( model );
         // The JSON is wrapped in newlines so that it sits on its own lines in the log.
         _logger.Verbose( JSON_SERIALIZER_SERIALIZACJA_OK, model.GetType().Name, Environment.NewLine + serialized + Environment.NewLine );
         return serialized;
      }
      catch( Exception exception )
      {
         _logger.Error( exception, JSON_SERIALIZER_SERIALIZACJA_BLAD, model.GetType().Name );
         throw exception;
      }
   }

   /// <inheritdoc/>
   public virtual TModel Deserialize<TModel>( string stringData )
   {
      try
      {
         var converted = JsonConvert.DeserializeObject<TModel>( stringData );
         _logger.Verbose( JSON_SERIALIZER_DESERIALIZACJA_OK, typeof( TModel ).Name, stringData );
         return converted;
      }
      catch( Exception exception )
      {
         _logger.Error( exception, JSON_SERIALIZER_DESERIALIZACJA_BLAD, typeof( TModel ).Name );
         // Input that cannot be parsed yields null for reference types or zero for an int, not an
         // exception.
         return default( TModel );
      }
   }

   #endregion
}
