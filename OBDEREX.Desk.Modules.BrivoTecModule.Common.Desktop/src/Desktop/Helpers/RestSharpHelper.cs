/*
 * Builds RestSharp requests with absolute URLs and sends them through the shared client, or
 * through a new proxied client when a proxy URL is given. Sending goes through
 * RestResponseWithPolicy, which reads the settings container on every call. Unless the PollyRepeat
 * setting turns it off, each execution is wrapped in a Polly retry policy around a circuit
 * breaker. Progress and failures are logged at Verbose through the caller's logger.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading.Tasks;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Serializers;
using Polly;
using RestSharp;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers
{
    [ExcludeFromCodeCoverage]
    public static class RestSharpHelper
    {
        /// <summary>
        /// One client is shared by every call without a proxy. A serializer set by one request
        /// stays in place for all later requests.
        /// </summary>
        private static readonly RestClient client = new RestClient();
        /// <summary>
        /// The number of retries after the first attempt, so a request runs at most six times. The
        /// settings do not change it.
        /// </summary>
        private static readonly int _maxRetryAttempts = 5;
        private static readonly TimeSpan _pauseBetweenFailures = TimeSpan.FromSeconds(5);

        private static Task<IRestResponse> RestResponseWithPolicy(this RestClient restClient, IRestRequest restRequest, Func<string, Task> logFunction)
        {
            // These defaults apply when the settings container holds no value. PollyRepeatCount
            // and PollyRepeatTime set the breaker's consecutive-failure threshold and its open
            // time in seconds, not the retry count or the pause.
            bool isRepeatPolicy = true;
            int circuitFailureThreshold = 5;
            int circuitBreakSeconds = 5;

            if (SettingsContainer.Instance.GetSettingBool(SettingsKeys.PollyRepeat, out var settingPollyRepeat))
            {
                isRepeatPolicy = settingPollyRepeat;
            }

            if (isRepeatPolicy)
            {
                if (SettingsContainer.Instance.GetSettingInt(SettingsKeys.PollyRepeatCount, out var settingPollyRepeatCount))
                {
                    circuitFailureThreshold = settingPollyRepeatCount;
                }

                if (SettingsContainer.Instance.GetSettingInt(SettingsKeys.PollyRepeatTime, out var settingPollyRepeatTime))
                {
                    circuitBreakSeconds = settingPollyRepeatTime;
                }

                // Retries any response RestSharp marks unsuccessful, that is, a non-2xx status or
                // a transport error.
                var waitAndRetryPolicy = Policy
                    .HandleResult<IRestResponse>(x => !x.IsSuccessful)
                    .WaitAndRetryAsync(_maxRetryAttempts, x => _pauseBetweenFailures, async (outcome, timeSpan, retryCount, context) =>
                    {
                        await logFunction($"The request failed. HttpStatusCode={outcome.Result.StatusCode}. Waiting {timeSpan} seconds before retry. Number attempt {retryCount}. Uri={outcome.Result.ResponseUri}; RequestResponse={outcome.Result.Content}");
                    });

                // The breaker counts every status other than 200 as a failure, so a 204 is not
                // retried but still counts toward opening it. The breaker is built anew on each
                // call, so its failure count starts at zero for every request.
                var circuitBreakerPolicy = Policy
                    .HandleResult<IRestResponse>(x => x.StatusCode != HttpStatusCode.OK)
                    .CircuitBreakerAsync(circuitFailureThreshold, TimeSpan.FromSeconds(circuitBreakSeconds),
                        onBreak: async (outcome, timespan, context) =>
                        {
                            await logFunction("Circuit went into a fault state. Reason: " + outcome.Result.Content);
                        }, onReset: async context =>
                        {
                            await logFunction("Circuit left the fault state.");
                        });

                // The retry policy is the outer one, so each attempt passes through the breaker.
                // Once the breaker is open it throws BrokenCircuitException instead of returning a
                // response; the retry handles only results, so the exception reaches the caller.
                return waitAndRetryPolicy.WrapAsync(circuitBreakerPolicy).ExecuteAsync(async () =>
                {
                    await logFunction("Sending request to " + restRequest.Resource);
                    return await restClient.ExecuteAsync(restRequest);
                });
            }
            else
                return restClient.ExecuteAsync(restRequest);
        }

        /// <summary>
        /// The request carries its own absolute URL, the resource merged with the API location,
        /// so the shared client's base URL is not used. A resource with a port placeholder (the
        /// Endpointy values, "http://localhost:{0}/...") gets the port of the API location.
        /// </summary>
        public static IRestRequest CreateRequest(string apiLocation, string resource, Method method = Method.GET, int timeout = 12000, params Parameter[] parameters)
        {
            var request = new RestRequest()
                .SetResource(string.Format(resource, new Uri(apiLocation).Port));

            // A throwaway client with the API location as its base URL builds the full URI, and
            // the absolute form of that URI replaces the resource.
            return request
                .SetResource(new RestClient().CreateClient(apiLocation).BuildUri(request).AbsoluteUri)
                .SetMethod(method)
                .SetTimeout(timeout)
                .AddParameters(parameters);
        }

        public static IRestRequest CreateRequest<TModel>(string apiLocation, string resource, TModel model, Method method = Method.GET, int timeout = 12000, params Parameter[] parameters)
            where TModel : class
        {
            return CreateRequest(apiLocation, resource, method, timeout, parameters)
                .SetRequestFormat(DataFormat.Json)
                .AddJsonBody(model);
        }

        public static async Task<IRestResponse> GetResponse(this IRestRequest request, ILogger logger, Uri proxyUrl, bool useNewtonsoftSerialization = false)
        {
            return await request.GetResponse(logger, proxyUrl.AbsoluteUri, useNewtonsoftSerialization);
        }

        /// <summary>
        /// A non-empty proxyUrl sends this call through a client of its own with that proxy, so
        /// later calls without one go direct.
        /// </summary>
        public static async Task<IRestResponse> GetResponse(this IRestRequest request, ILogger logger, string proxyUrl = "", bool useNewtonsoftSerialization = false)
        {
            if (!string.IsNullOrEmpty(proxyUrl))
            {
                return await new RestClient().UseProxy(proxyUrl).GetResponseForRequest(request, logger, useNewtonsoftSerialization);
            }

            return await client?.GetResponseForRequest(request, logger, useNewtonsoftSerialization);
        }

        public static async Task<IRestResponse> GetResponseForRequest(this RestClient client, IRestRequest request, ILogger logger, bool useNewtonsoftSerialization = false)
        {
            // A null request yields a null response and nothing is sent.
            if (request == null)
                return null;

            if (useNewtonsoftSerialization)
            {
                // Switches this client's serializer to JsonNetSerializer. Without the flag the
                // client keeps whatever serializer it already has.
                client.UseSerializer<JsonNetSerializer>();
            }

            // Adapts the logger to the policy's asynchronous log callback: it logs at Verbose and
            // returns a completed task.
            return await client?.RestResponseWithPolicy(request, s =>
            {
                logger.Verbose(s);
                return Task.CompletedTask;
            });
        }

        public static byte[] DownloadData(this Uri source)
        {
            if (source != null)
            {
                // The source is the client's base URL and the GET request has no resource, so the
                // bytes come from the source address itself.
                var client = new RestClient(source);
                var request = new RestRequest(Method.GET);
                return client.DownloadData(request);
            }
            else return null;
        }

        public static byte[] DownloadData(this string source)
        {
            // Relative and absolute text both parse; text that does not parse as a URI returns
            // null.
            if (Uri.TryCreate(source, UriKind.RelativeOrAbsolute, out var url))
                return url.DownloadData();
            return null;
        }
    }
}
