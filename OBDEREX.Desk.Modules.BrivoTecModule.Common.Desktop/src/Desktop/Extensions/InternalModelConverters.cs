using System;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions
{
    /// <summary>
    /// Copy helpers between proxy configuration models that share IProxyConfiguration.
    /// </summary>
    public static class InternalModelConverters
    {
        /// <summary>
        /// Mapuje dane z jednego modelu konfiguracyjnego na inny
        /// </summary>
        /// <typeparam name="TProxyConfigurationOut">Model mapowany</typeparam>
        /// <typeparam name="TProxyConfigurationIn">Model, na który mapujemy</typeparam>
        /// <param name="destination">Model docelowy</param>
        /// <param name="source">Model wyjściowy</param>
        /// <returns>Model docelowy po mapowaniu</returns>
        public static TProxyConfigurationIn ConvertProxy<TProxyConfigurationOut, TProxyConfigurationIn>(this TProxyConfigurationIn destination, TProxyConfigurationOut source)
            where TProxyConfigurationOut : class, IProxyConfiguration, new()
            where TProxyConfigurationIn : class, IProxyConfiguration, new()
        {
            // The source is not checked, so a null source throws NullReferenceException on the
            // first copied field.
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));

            // All six fields are copied as is, including the password and empty values.
            destination.Address = source.Address;
            destination.Domain = source.Domain;
            destination.Password = source.Password;
            destination.UseDefaultAuthorization = source.UseDefaultAuthorization;
            destination.UseProxyServer = source.UseProxyServer;
            destination.UserName = source.UserName;

            return destination;
        }
    }
}
