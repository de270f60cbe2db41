/*
 * A WCF endpoint behavior that only acts on the client side, where it sets the runtime's maximum
 * accepted fault message size to the value given at construction; its three other hooks do
 * nothing.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core
{
    public class MaxFaultSizeBehavior : IEndpointBehavior
    {
        private readonly int _size;

        public MaxFaultSizeBehavior(int size)
        {
            _size = size;
        }

        public void Validate(ServiceEndpoint endpoint) { }
        public void AddBindingParameters(ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters) { }
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MaxFaultSize = _size;
        }
    }
}
