#pragma warning disable 1591

namespace garvatra.proxy.service {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GenerujKodyKreskoweReq", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class GenerujKodyKreskoweReq {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AdresIP;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int AppId;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int IdStanowiska;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int IdWydruku;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Token;
        
        public GenerujKodyKreskoweReq() {
        }
        
        public GenerujKodyKreskoweReq(string AdresIP, int AppId, int IdStanowiska, int IdWydruku, string Token) {
            this.AdresIP = AdresIP;
            this.AppId = AppId;
            this.IdStanowiska = IdStanowiska;
            this.IdWydruku = IdWydruku;
            this.Token = Token;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GenerujKodyKreskoweRes", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class GenerujKodyKreskoweRes {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public WydrukDto[] Wydruki;
        
        public GenerujKodyKreskoweRes() {
        }
        
        public GenerujKodyKreskoweRes(WydrukDto[] Wydruki) {
            this.Wydruki = Wydruki;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ScanAuth", WrapperNamespace="http://ezd.gov.pl/", IsWrapped=true)]
    public class ScanAuthRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/", Order=0)]
        public garvatra.proxy.service.ScanAuthReq req;
        
        public ScanAuthRequest() {
        }
        
        public ScanAuthRequest(garvatra.proxy.service.ScanAuthReq req) {
            this.req = req;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ScanAuthResponse", WrapperNamespace="http://ezd.gov.pl/", IsWrapped=true)]
    public class ScanAuthResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/", Order=0)]
        public garvatra.proxy.service.ScanAuthRes ScanAuthResult;
        
        public ScanAuthResponse() {
        }
        
        public ScanAuthResponse(garvatra.proxy.service.ScanAuthRes ScanAuthResult) {
            this.ScanAuthResult = ScanAuthResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ScanGenerateLicense", WrapperNamespace="http://ezd.gov.pl/", IsWrapped=true)]
    public class ScanGenerateLicenseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/", Order=0)]
        public garvatra.proxy.service.ScanGenerateLicenseReq req;
        
        public ScanGenerateLicenseRequest() {
        }
        
        public ScanGenerateLicenseRequest(garvatra.proxy.service.ScanGenerateLicenseReq req) {
            this.req = req;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ScanGenerateLicenseResponse", WrapperNamespace="http://ezd.gov.pl/", IsWrapped=true)]
    public class ScanGenerateLicenseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/", Order=0)]
        public garvatra.proxy.service.ScanGenerateLicenseRes ScanGenerateLicenseResult;
        
        public ScanGenerateLicenseResponse() {
        }
        
        public ScanGenerateLicenseResponse(garvatra.proxy.service.ScanGenerateLicenseRes ScanGenerateLicenseResult) {
            this.ScanGenerateLicenseResult = ScanGenerateLicenseResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ScanSaveDiagnostic", WrapperNamespace="http://ezd.gov.pl/", IsWrapped=true)]
    public class ScanSaveDiagnosticRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/", Order=0)]
        public garvatra.proxy.service.ScanSaveDiagnosticReq req;
        
        public ScanSaveDiagnosticRequest() {
        }
        
        public ScanSaveDiagnosticRequest(garvatra.proxy.service.ScanSaveDiagnosticReq req) {
            this.req = req;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ScanSaveDiagnosticResponse", WrapperNamespace="http://ezd.gov.pl/", IsWrapped=true)]
    public class ScanSaveDiagnosticResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/", Order=0)]
        public garvatra.proxy.service.ScanSaveDiagnosticRes ScanSaveDiagnosticResult;
        
        public ScanSaveDiagnosticResponse() {
        }
        
        public ScanSaveDiagnosticResponse(garvatra.proxy.service.ScanSaveDiagnosticRes ScanSaveDiagnosticResult) {
            this.ScanSaveDiagnosticResult = ScanSaveDiagnosticResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddinIloscDokumentowRes", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddinIloscDokumentowRes {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Ilosc;
        
        public AddinIloscDokumentowRes() {
        }
        
        public AddinIloscDokumentowRes(int Ilosc) {
            this.Ilosc = Ilosc;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ezd.gov.pl/", ConfigurationName="garvatra.proxy.service.IAddInProxy")]
    public interface IAddInProxy {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInProfilUstawienia", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInProfilUstawieniaResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInProfilUstawieniaResponse> AddInProfilUstawieniaAsync(garvatra.proxy.service.AddInProfilUstawieniaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInPodpisDane", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInPodpisDaneResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInPodpisDaneResponse> AddInPodpisDaneAsync(garvatra.proxy.service.AddInPodpisDaneRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInPodpisHDane", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInPodpisHDaneResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInPodpisDaneResponse> AddInPodpisHDaneAsync(garvatra.proxy.service.AddInPodpisHDaneRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInPodpisUpload", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInPodpisUploadResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInUploadFileResponse> AddInPodpisUploadAsync(garvatra.proxy.service.AddInUploadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInSprawdzDane", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInSprawdzDaneResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInSprawdzDaneResponse> AddInSprawdzDaneAsync(garvatra.proxy.service.AddInSprawdzDaneRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInUploadFile", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInUploadFileResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInUploadFileResponse> AddInUploadFileAsync(garvatra.proxy.service.AddInUploadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInPodpisHUpload", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInPodpisHUploadResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInUploadFileResponse> AddInPodpisHUploadAsync(garvatra.proxy.service.AddInUploadFileHRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInDownloadFile", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInDownloadFileResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInDownloadFileResponse> AddInDownloadFileAsync(garvatra.proxy.service.AddInDownloadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInGetPrintData", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInGetPrintDataResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInGetPrintDataResponse> AddInGetPrintDataAsync(garvatra.proxy.service.AddInGetPrintDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/AddInZakonczSesje", ReplyAction="http://ezd.gov.pl/IAddInProxy/AddInZakonczSesjeResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.AddInZakonczSesjeResponse> AddInZakonczSesjeAsync(garvatra.proxy.service.AddInZakonczSesjeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/GenerujKodyKreskowe", ReplyAction="http://ezd.gov.pl/IAddInProxy/GenerujKodyKreskoweResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.GenerujKodyKreskoweRes> GenerujKodyKreskoweAsync(garvatra.proxy.service.GenerujKodyKreskoweReq request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/ScanAuth", ReplyAction="http://ezd.gov.pl/IAddInProxy/ScanAuthResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.ScanAuthResponse> ScanAuthAsync(garvatra.proxy.service.ScanAuthRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/ScanGenerateLicense", ReplyAction="http://ezd.gov.pl/IAddInProxy/ScanGenerateLicenseResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.ScanGenerateLicenseResponse> ScanGenerateLicenseAsync(garvatra.proxy.service.ScanGenerateLicenseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/ScanSaveDiagnostic", ReplyAction="http://ezd.gov.pl/IAddInProxy/ScanSaveDiagnosticResponse")]
        System.Threading.Tasks.Task<garvatra.proxy.service.ScanSaveDiagnosticResponse> ScanSaveDiagnosticAsync(garvatra.proxy.service.ScanSaveDiagnosticRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ezd.gov.pl/IAddInProxy/IloscPodpisowHurtowych", ReplyAction="http://ezd.gov.pl/IAddInProxy/IloscPodpisowHurtowychResponse")]
        System.Threading.Tasks.Task<AddinIloscDokumentowRes> IloscPodpisowHurtowychAsync(garvatra.proxy.service.AddInPodpisDaneRequest request);
    }
}

#pragma warning restore 1591
