// The client class svcutil emits beside the contract: a plain ClientBase<IAddInProxy> whose
// operations forward to the channel.
#pragma warning disable 1591

namespace garvatra.proxy.service {

    /// <summary>
    /// Joins the service contract with IClientChannel, so one channel object both carries the
    /// operations and can be opened, closed and given timeouts.
    /// </summary>
    public interface IAddInProxyChannel : garvatra.proxy.service.IAddInProxy, System.ServiceModel.IClientChannel {
    }

    public partial class AddInProxyClient : System.ServiceModel.ClientBase<garvatra.proxy.service.IAddInProxy>, garvatra.proxy.service.IAddInProxy {

        /// <summary>
        /// Binding and address come only from the arguments, so no configuration is read. The
        /// client can be opened through OpenAsync; otherwise ClientBase opens it on the first
        /// operation.
        /// </summary>
        public AddInProxyClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInProfilUstawieniaResponse> AddInProfilUstawieniaAsync(garvatra.proxy.service.AddInProfilUstawieniaRequest request) {
            // base.Channel is created on first use and then reused. Service faults and transport
            // errors come back through this call or the task it returns.
            return base.Channel.AddInProfilUstawieniaAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInPodpisDaneResponse> AddInPodpisDaneAsync(garvatra.proxy.service.AddInPodpisDaneRequest request) {
            return base.Channel.AddInPodpisDaneAsync(request);
        }

        /// <summary>
        /// This variant takes its own request type but returns the same AddInPodpisDaneResponse as
        /// AddInPodpisDaneAsync.
        /// </summary>
        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInPodpisDaneResponse> AddInPodpisHDaneAsync(garvatra.proxy.service.AddInPodpisHDaneRequest request) {
            return base.Channel.AddInPodpisHDaneAsync(request);
        }

        /// <summary>
        /// Uses the AddInUploadFileRequest and AddInUploadFileResponse pair shared with
        /// AddInUploadFileAsync. AddInPodpisHUploadAsync needs the separate AddInUploadFileHRequest
        /// instead.
        /// </summary>
        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInUploadFileResponse> AddInPodpisUploadAsync(garvatra.proxy.service.AddInUploadFileRequest request) {
            return base.Channel.AddInPodpisUploadAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInSprawdzDaneResponse> AddInSprawdzDaneAsync(garvatra.proxy.service.AddInSprawdzDaneRequest request) {
            return base.Channel.AddInSprawdzDaneAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInUploadFileResponse> AddInUploadFileAsync(garvatra.proxy.service.AddInUploadFileRequest request) {
            return base.Channel.AddInUploadFileAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInUploadFileResponse> AddInPodpisHUploadAsync(garvatra.proxy.service.AddInUploadFileHRequest request) {
            return base.Channel.AddInPodpisHUploadAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInDownloadFileResponse> AddInDownloadFileAsync(garvatra.proxy.service.AddInDownloadFileRequest request) {
            return base.Channel.AddInDownloadFileAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInGetPrintDataResponse> AddInGetPrintDataAsync(garvatra.proxy.service.AddInGetPrintDataRequest request) {
            return base.Channel.AddInGetPrintDataAsync(request);
        }

        /// <summary>
        /// An ordinary service operation: it neither closes nor aborts this client, which stays
        /// usable until it is closed through ClientBase.
        /// </summary>
        public System.Threading.Tasks.Task<garvatra.proxy.service.AddInZakonczSesjeResponse> AddInZakonczSesjeAsync(garvatra.proxy.service.AddInZakonczSesjeRequest request) {
            return base.Channel.AddInZakonczSesjeAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.GenerujKodyKreskoweRes> GenerujKodyKreskoweAsync(garvatra.proxy.service.GenerujKodyKreskoweReq request) {
            return base.Channel.GenerujKodyKreskoweAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.ScanAuthResponse> ScanAuthAsync(garvatra.proxy.service.ScanAuthRequest request) {
            return base.Channel.ScanAuthAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.ScanGenerateLicenseResponse> ScanGenerateLicenseAsync(garvatra.proxy.service.ScanGenerateLicenseRequest request) {
            return base.Channel.ScanGenerateLicenseAsync(request);
        }

        public System.Threading.Tasks.Task<garvatra.proxy.service.ScanSaveDiagnosticResponse> ScanSaveDiagnosticAsync(garvatra.proxy.service.ScanSaveDiagnosticRequest request) {
            return base.Channel.ScanSaveDiagnosticAsync(request);
        }

        /// <summary>
        /// Takes the same AddInPodpisDaneRequest type as AddInPodpisDaneAsync but answers with
        /// AddinIloscDokumentowRes.
        /// </summary>
        public System.Threading.Tasks.Task<garvatra.proxy.service.AddinIloscDokumentowRes> IloscPodpisowHurtowychAsync(garvatra.proxy.service.AddInPodpisDaneRequest request) {
            return base.Channel.IloscPodpisowHurtowychAsync(request);
        }

        /// <summary>
        /// Wraps the BeginOpen/EndOpen pair of ICommunicationObject in a task with
        /// Task.Factory.FromAsync; the casts reach the explicitly implemented members. Opening up
        /// front reports binding or address problems before the first operation rather than during
        /// it. The method is virtual, so a subclass can change how opening is done.
        /// </summary>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
    }
}
#pragma warning restore 1591
