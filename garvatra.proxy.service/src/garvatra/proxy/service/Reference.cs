namespace garvatra.proxy.service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AddInPodpisDaneReference", Namespace="http://schemas.datacontract.org/2004/07/ezd.Common.Integration")]
    public class AddInPodpisDaneReference : object {
        
        private string NazwaField;
        
        private string SkrotField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nazwa {
            get {
                return this.NazwaField;
            }
            set {
                this.NazwaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Skrot {
            get {
                return this.SkrotField;
            }
            set {
                this.SkrotField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WydrukDto", Namespace="http://ezd.gov.pl/data/")]
    public class WydrukDto : object {
        
        private string PrintDataField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrintData {
            get {
                return this.PrintDataField;
            }
            set {
                this.PrintDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanAuthReq", Namespace="http://ezd.gov.pl/data/")]
    public class ScanAuthReq : object {
        
        private string AdresEmailField;
        
        private int AppIDField;
        
        private int IdPracownikaField;
        
        private int IdStanowiskaField;
        
        private string ImieField;
        
        private int InstytucjaIDField;
        
        private string NazwiskoField;
        
        private string StanowiskoField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string AdresEmail {
            get {
                return this.AdresEmailField;
            }
            set {
                this.AdresEmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int AppID {
            get {
                return this.AppIDField;
            }
            set {
                this.AppIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int IdPracownika {
            get {
                return this.IdPracownikaField;
            }
            set {
                this.IdPracownikaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int IdStanowiska {
            get {
                return this.IdStanowiskaField;
            }
            set {
                this.IdStanowiskaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Imie {
            get {
                return this.ImieField;
            }
            set {
                this.ImieField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int InstytucjaID {
            get {
                return this.InstytucjaIDField;
            }
            set {
                this.InstytucjaIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Nazwisko {
            get {
                return this.NazwiskoField;
            }
            set {
                this.NazwiskoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Stanowisko {
            get {
                return this.StanowiskoField;
            }
            set {
                this.StanowiskoField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanAuthRes", Namespace="http://ezd.gov.pl/data/")]
    public class ScanAuthRes : object {
        
        private int AppIDField;
        
        private string AppUrlField;
        
        private int InstytucjaIDField;
        
        private string TokenField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int AppID {
            get {
                return this.AppIDField;
            }
            set {
                this.AppIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string AppUrl {
            get {
                return this.AppUrlField;
            }
            set {
                this.AppUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int InstytucjaID {
            get {
                return this.InstytucjaIDField;
            }
            set {
                this.InstytucjaIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Token {
            get {
                return this.TokenField;
            }
            set {
                this.TokenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanGenerateLicenseReq", Namespace="http://ezd.gov.pl/data/")]
    public class ScanGenerateLicenseReq : object {
        
        private string InstallationCodeField;
        
        private string MachineCodeField;
        
        private string MachineNameField;
        
        private string VersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string InstallationCode {
            get {
                return this.InstallationCodeField;
            }
            set {
                this.InstallationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string MachineCode {
            get {
                return this.MachineCodeField;
            }
            set {
                this.MachineCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                this.MachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanGenerateLicenseRes", Namespace="http://ezd.gov.pl/data/")]
    public class ScanGenerateLicenseRes : object {
        
        private string LicenseField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string License {
            get {
                return this.LicenseField;
            }
            set {
                this.LicenseField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanSaveDiagnosticReq", Namespace="http://ezd.gov.pl/data/")]
    public class ScanSaveDiagnosticReq : object {
        
        private string AdresEmailField;
        
        private int AppIDField;
        
        private int IdPracownikaField;
        
        private int IdStanowiskaField;
        
        private string ImieField;
        
        private int InstytucjaIDField;
        
        private string NazwiskoField;
        
        private string StanowiskoField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string AdresEmail {
            get {
                return this.AdresEmailField;
            }
            set {
                this.AdresEmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int AppID {
            get {
                return this.AppIDField;
            }
            set {
                this.AppIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int IdPracownika {
            get {
                return this.IdPracownikaField;
            }
            set {
                this.IdPracownikaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int IdStanowiska {
            get {
                return this.IdStanowiskaField;
            }
            set {
                this.IdStanowiskaField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Imie {
            get {
                return this.ImieField;
            }
            set {
                this.ImieField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int InstytucjaID {
            get {
                return this.InstytucjaIDField;
            }
            set {
                this.InstytucjaIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Nazwisko {
            get {
                return this.NazwiskoField;
            }
            set {
                this.NazwiskoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Stanowisko {
            get {
                return this.StanowiskoField;
            }
            set {
                this.StanowiskoField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanSaveDiagnosticRes", Namespace="http://ezd.gov.pl/data/")]
    public class ScanSaveDiagnosticRes : object {
        
        private int AppIDField;
        
        private string AppUrlField;
        
        private int InstytucjaIDField;
        
        private string TokenField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int AppID {
            get {
                return this.AppIDField;
            }
            set {
                this.AppIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string AppUrl {
            get {
                return this.AppUrlField;
            }
            set {
                this.AppUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int InstytucjaID {
            get {
                return this.InstytucjaIDField;
            }
            set {
                this.InstytucjaIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Token {
            get {
                return this.TokenField;
            }
            set {
                this.TokenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInProfilUstawieniaRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInProfilUstawieniaRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public string Certyfikat;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=1)]
        public string UstawieniaJson;
        
        public AddInProfilUstawieniaRequest() {
        }
        
        public AddInProfilUstawieniaRequest(string AuthToken, string IPAddress, string Certyfikat, string UstawieniaJson) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
            this.Certyfikat = Certyfikat;
            this.UstawieniaJson = UstawieniaJson;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInProfilUstawieniaResponse", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInProfilUstawieniaResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Message;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Status;
        
        public AddInProfilUstawieniaResponse() {
        }
        
        public AddInProfilUstawieniaResponse(string Message, int Status) {
            this.Message = Message;
            this.Status = Status;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInPodpisDaneRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInPodpisDaneRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        public AddInPodpisDaneRequest() {
        }
        
        public AddInPodpisDaneRequest(string AuthToken, string IPAddress) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInPodpisDaneResponse", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInPodpisDaneResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string CertyfikatUzytkownika;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string DataPodpisu;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string FileHash;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string FileHash256;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public long FileLength;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string FileName;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public bool IncludeTimestampFromTSA;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Message;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public AddInPodpisDaneReference[] Referencje;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string SR;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Status;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Tryb;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public System.IO.Stream FileByteStream;
        
        public AddInPodpisDaneResponse() {
        }
        
        public AddInPodpisDaneResponse(string AuthToken, string CertyfikatUzytkownika, string DataPodpisu, string FileHash, string FileHash256, long FileLength, string FileName, string IPAddress, bool IncludeTimestampFromTSA, string Message, AddInPodpisDaneReference[] Referencje, string SR, int Status, int Tryb, System.IO.Stream FileByteStream) {
            this.AuthToken = AuthToken;
            this.CertyfikatUzytkownika = CertyfikatUzytkownika;
            this.DataPodpisu = DataPodpisu;
            this.FileHash = FileHash;
            this.FileHash256 = FileHash256;
            this.FileLength = FileLength;
            this.FileName = FileName;
            this.IPAddress = IPAddress;
            this.IncludeTimestampFromTSA = IncludeTimestampFromTSA;
            this.Message = Message;
            this.Referencje = Referencje;
            this.SR = SR;
            this.Status = Status;
            this.Tryb = Tryb;
            this.FileByteStream = FileByteStream;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInPodpisHDaneRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInPodpisHDaneRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public int nrDokumentu;
        
        public AddInPodpisHDaneRequest() {
        }
        
        public AddInPodpisHDaneRequest(string AuthToken, string IPAddress, int nrDokumentu) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
            this.nrDokumentu = nrDokumentu;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInUploadFileRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInUploadFileRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public System.IO.Stream FileByteStream;
        
        public AddInUploadFileRequest() {
        }
        
        public AddInUploadFileRequest(string AuthToken, string IPAddress, System.IO.Stream FileByteStream) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
            this.FileByteStream = FileByteStream;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInUploadFileResponse", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInUploadFileResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Message;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public long IdDokumentu;
        
        public AddInUploadFileResponse() {
        }
        
        public AddInUploadFileResponse(string Message, int Status, long IdDokumentu) {
            this.Message = Message;
            this.Status = Status;
            this.IdDokumentu = IdDokumentu;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInSprawdzDaneRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInSprawdzDaneRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        public AddInSprawdzDaneRequest() {
        }
        
        public AddInSprawdzDaneRequest(string AuthToken, string IPAddress) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInSprawdzDaneResponse", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInSprawdzDaneResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Message;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public long DokumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=1)]
        public string DokumentNazwa;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=2)]
        public int DokumentTryb;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=3)]
        public int PismoId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=4)]
        public string PismoNazwa;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=5)]
        public string SprawaZnak;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=6)]
        public bool Udostepniony;
        
        public AddInSprawdzDaneResponse() {
        }
        
        public AddInSprawdzDaneResponse(string Message, int Status, long DokumentId, string DokumentNazwa, int DokumentTryb, int PismoId, string PismoNazwa, string SprawaZnak, bool Udostepniony) {
            this.Message = Message;
            this.Status = Status;
            this.DokumentId = DokumentId;
            this.DokumentNazwa = DokumentNazwa;
            this.DokumentTryb = DokumentTryb;
            this.PismoId = PismoId;
            this.PismoNazwa = PismoNazwa;
            this.SprawaZnak = SprawaZnak;
            this.Udostepniony = Udostepniony;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInUploadFileHRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInUploadFileHRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int nrDokumentu;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public System.IO.Stream FileByteStream;
        
        public AddInUploadFileHRequest() {
        }
        
        public AddInUploadFileHRequest(string AuthToken, string IPAddress, int nrDokumentu, System.IO.Stream FileByteStream) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
            this.nrDokumentu = nrDokumentu;
            this.FileByteStream = FileByteStream;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInDownloadFileRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInDownloadFileRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        public AddInDownloadFileRequest() {
        }
        
        public AddInDownloadFileRequest(string AuthToken, string IPAddress) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInDownloadFileResponse", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInDownloadFileResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public long FileLength;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Message;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public System.IO.Stream FileByteStream;
        
        public AddInDownloadFileResponse() {
        }
        
        public AddInDownloadFileResponse(string AuthToken, long FileLength, string IPAddress, string Message, int Status, System.IO.Stream FileByteStream) {
            this.AuthToken = AuthToken;
            this.FileLength = FileLength;
            this.IPAddress = IPAddress;
            this.Message = Message;
            this.Status = Status;
            this.FileByteStream = FileByteStream;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInGetPrintDataRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInGetPrintDataRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public string Pracownik;
        
        public AddInGetPrintDataRequest() {
        }
        
        public AddInGetPrintDataRequest(string AuthToken, string IPAddress, string Pracownik) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
            this.Pracownik = Pracownik;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInGetPrintDataResponse", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInGetPrintDataResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Message;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ezd.gov.pl/data/", Order=0)]
        public string PrintData;
        
        public AddInGetPrintDataResponse() {
        }
        
        public AddInGetPrintDataResponse(string Message, int Status, string PrintData) {
            this.Message = Message;
            this.Status = Status;
            this.PrintData = PrintData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInZakonczSesjeRequest", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInZakonczSesjeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string AuthToken;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string IPAddress;
        
        public AddInZakonczSesjeRequest() {
        }
        
        public AddInZakonczSesjeRequest(string AuthToken, string IPAddress) {
            this.AuthToken = AuthToken;
            this.IPAddress = IPAddress;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddInZakonczSesjeResponse", WrapperNamespace="http://ezd.gov.pl/data/", IsWrapped=true)]
    public class AddInZakonczSesjeResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public string Message;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://ezd.gov.pl/data/")]
        public int Status;
        
        public AddInZakonczSesjeResponse() {
        }
        
        public AddInZakonczSesjeResponse(string Message, int Status) {
            this.Message = Message;
            this.Status = Status;
        }
    }
}
