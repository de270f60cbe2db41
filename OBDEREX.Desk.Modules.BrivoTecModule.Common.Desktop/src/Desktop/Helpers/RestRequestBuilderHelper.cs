/*
 * Fluent setters for RestSharp requests. Each one sets a single property of the request it is
 * called on and returns that same request, so RestSharpHelper can chain resource, method, timeout,
 * parameters and format.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using RestSharp;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers
{
    internal static class RestRequestBuilderHelper
    {
        internal static IRestRequest SetResource(this IRestRequest request, string resource)
        {
            request.CreateRequest();
            request.Resource = resource;
            return request;
        }

        internal static IRestRequest SetMethod(this IRestRequest request, Method method)
        {
            request.CreateRequest();
            request.Method = method;
            return request;
        }

        internal static IRestRequest SetTimeout(this IRestRequest request, int timeout)
        {
            request.CreateRequest();
            // RestSharp reads the timeout in milliseconds; RestSharpHelper passes 12000 by
            // default.
            request.Timeout = timeout;
            return request;
        }

        internal static IRestRequest AddParameters(this IRestRequest request, params Parameter[] parameters)
        {
            request.CreateRequest();

            // A null or empty params array adds nothing; otherwise the parameters are added in the
            // order given.
            if (!parameters.IsNullOrEmpty())
                foreach (var p in parameters)
                    request.AddParameter(p);

            return request;
        }

        internal static IRestRequest SetRequestFormat(this IRestRequest request, DataFormat format)
        {
            request.CreateRequest();
            request.RequestFormat = format;
            return request;
        }

        private static IRestRequest CreateRequest(this IRestRequest request)
        {
            request = request ?? new RestRequest();
            return request;
        }
    }
}
