/*
 * Builds and caches WCF clients for the add-in proxy service, one per endpoint URI. Create picks
 * the address and returns a cached client that has not faulted. Otherwise it builds a SOAP 1.1
 * MTOM binding over HTTP or HTTPS, opens the client and stores it before returning it. The cache
 * is static and shared by every caller.
 */
using OBDEREX.Desk.Modules.EzdGarvatra.Core.CustomExceptions;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using garvatra.proxy.service;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using Core = OBDEREX.Desk.Modules.EzdGarvatra.Core;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core
{
    public static class ClientMtomEncodingClient
    {
        /// <summary>
        /// Read only when a client is built, so changing it does not affect clients already in the
        /// cache.
        /// </summary>
        public static int MaxReceivedMessageSize { get; set; } = Int32.MaxValue - 1;

        static IDictionary<string, IAddInProxy> _addInProxyCollection { get; set; } = new Dictionary<string, IAddInProxy>();

        /// <summary>
        /// An empty adress means Config.ProxyUrl is used; WSTransferMode 0 gives buffered transfer
        /// and any other value gives streamed transfer.
        /// </summary>
        public static IAddInProxy Create(SessionConfig Config, string adress = "", int WSTransferMode = 0)
        {
            EndpointAddress endpointAddress = string.IsNullOrEmpty(adress)
                ? (new EndpointAddress(new Uri(Config.ProxyUrl)))
                : (new EndpointAddress(new Uri(adress)));


            // A cached client that has not faulted is returned as is, so a later call with a different
            // transfer mode gets the first one's settings.
            if (_addInProxyCollection.TryGetValue(endpointAddress.Uri.AbsoluteUri, out var client))
            {
                // A client that is not an ICommunicationObject cannot report a fault, so it is
                // always returned. A faulted one is aborted and dropped so that a new client is
                // built below.
                if (!(client is ICommunicationObject commObj) || commObj.State != CommunicationState.Faulted) return client;
                commObj.Abort();
                _addInProxyCollection.Remove(endpointAddress.Uri.AbsoluteUri);
            }

            var bindingElement = MtomEncoding();

            CustomBinding binding;

            TransferMode transferMode = WSTransferMode == 0 ? TransferMode.Buffered : TransferMode.Streamed;

            // The check ignores case, so an address starting "HTTPS" also gets the TLS transport;
            // that transport asks for no client certificate.
            if (endpointAddress.Uri.AbsoluteUri.ToLower().StartsWith("https"))
            {
                var httpsBindingElem = new HttpsTransportBindingElement
                {
                    TransferMode = transferMode,
                    MaxReceivedMessageSize = MaxReceivedMessageSize,
                    MaxBufferSize = MaxReceivedMessageSize,
                    MaxBufferPoolSize = MaxReceivedMessageSize,
                    RequireClientCertificate = false
                };

                binding = new CustomBinding(bindingElement, httpsBindingElem);
            }
            else
            {
                var HttpBindingElem = new HttpTransportBindingElement
                {
                    TransferMode = transferMode,
                    MaxReceivedMessageSize = MaxReceivedMessageSize,
                    AuthenticationScheme = AuthenticationSchemes.Anonymous,
                    MaxBufferSize = MaxReceivedMessageSize,
                    MaxBufferPoolSize = MaxReceivedMessageSize,

                };

                binding = new CustomBinding(bindingElement, HttpBindingElem);

            }

            // Sending, opening and closing each get one minute; waiting for a reply gets ten.
            binding.SendTimeout = TimeSpan.FromMinutes(1);
            binding.OpenTimeout = TimeSpan.FromMinutes(1);
            binding.CloseTimeout = TimeSpan.FromMinutes(1);
            binding.ReceiveTimeout = TimeSpan.FromMinutes(10);


            var addInProxyClient = new AddInProxyClient(binding, endpointAddress);
            addInProxyClient.Endpoint.EndpointBehaviors.Add(new MaxFaultSizeBehavior(1024000));
            // Blocks until the open completes; if it throws, nothing is cached and the next call
            // tries again.
            addInProxyClient.OpenAsync().GetAwaiter().GetResult();
            _addInProxyCollection.Add(endpointAddress.Uri.AbsoluteUri, addInProxyClient);

            if (_addInProxyCollection.TryGetValue(endpointAddress.Uri.AbsoluteUri, out var newclient))
                return newclient;

            throw new ClientMtomException("No client found");
        }

        static MtomMessageEncodingBindingElement MtomEncoding()
        {
            // SOAP 1.1 envelopes with MTOM, so binary content travels as attachments rather than
            // inline base64 text.
            return new MtomMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.Default);
        }


    }

}
