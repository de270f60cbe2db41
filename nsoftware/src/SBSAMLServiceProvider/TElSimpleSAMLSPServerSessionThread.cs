/*
 * Runs one SAML service-provider session. Setup hooks the session's TElSAMLServiceProvider
 * (FServer) to this thread's handlers and copies every setting from the owning
 * TElSimpleSAMLSPServer into it. Settings are read at Setup time only. The DoSrv handlers declared
 * here forward SP-specific provider events to the owner's delegate fields and replace the provider
 * as sender with this thread. FServer must already be assigned when Setup runs, since Setup
 * dereferences it without a check.
 */
using SBBaseClasses;
using SBSocket;
using SBTCPServer;
using SBX509;

using SBSSLServer;
using SBXMLSAMLCommon;
using SBXMLSAMLMetadata;
using SBXMLSAMLProtocol;

using SBConstants;
using SBSAML;
using SBSSLConstants;
using SBMIME;
using SBHTTPSConstants;
using SBHTTPSClient;
using SBUtils;

using SBXMLDefs;

#pragma warning disable 1573, 1591
namespace SBSAMLServiceProvider {
using SBXMLSAMLCore;
using SBXMLSAMLAssertions;
using SBSSLCommon;
using SBTypes;
using SBStrUtils;
using SBDLAPTypes;
using SBMath;
using SBLists;
using SBMHTML;
using SBName;
using SBMessages;
using SBDNSProto;
using SBXMLSAML;
using SBXMLSAMLBind;
using SBTransport;
using SBHTTPSTransport;
using SBExtendedSASLClient;
using SBDAP;
using SBPEM;
using SBIP;
using SBHTTPS;

/// <summary>
/// The thread's Owner is expected to be a TElSimpleSAMLSPServer. Every cast below depends on that.
/// </summary>
public class TElSimpleSAMLSPServerSessionThread : TElSimpleSAMLServerSessionThread {
/// <summary>
/// The per-session provider that Setup configures and whose events this thread handles.
/// </summary>
private TElSAMLServiceProvider FServer;
/// <summary>
/// The `as` cast gives null if Owner is some other type. Callers then fail on the next member
/// access.
/// </summary>
private TElSimpleSAMLSPServer GetOwner() {
    var result = (Owner as TElSimpleSAMLSPServer);
    return result;
}  /* TElSimpleSAMLSPServerSessionThread.GetOwner */

/// <summary>
/// The order is: generic transport and SAML event hooks, then base-server settings through
/// GetOwner, then SP settings through OwnerSrv, then the SP-specific event hooks.
/// </summary>
protected internal override void Setup() {
    FServer.OwnLists = false;
    // The provider's SSL mode follows the owner's UseTLS, and its certificate storage is the
    // owner's CertStorage.
    FServer.Control.SSLMode = GetOwner().UseTLS;
    FServer.Control.CertStorage = GetOwner().CertStorage;
    // These handlers are not declared in this class, so they come from the base session thread.
    FServer.OnSend += DoSrvSend;
    FServer.OnReceive += DoSrvReceive;
    FServer.OnOpenConnection += DoSrvOpen;
    FServer.OnCloseConnection += DoSrvClose;
    FServer.OnSSLError += DoSSLError;
    FServer.OnSessionCreate += DoSrvSessionCreate;
    FServer.OnSessionDestroy += DoSrvSessionDestroy;
    FServer.OnLogout += DoSrvLogout;
    FServer.OnBeforeHTTPSServerUse += DoSrvBeforeHTTPSServerUse;
    FServer.OnBeforeHTTPSClientUse += DoSrvBeforeHTTPSClientUse;
    FServer.OnRequestPrepared += DoSrvRequestPrepared;
    FServer.OnRequestReceived += DoSrvRequestReceived;
    FServer.OnResponseReceived += DoSrvResponseReceived;
    FServer.OnResponsePrepared += DoSrvResponsePrepared;
    FServer.OnMetadataPrepared += DoSrvMetadataPrepared;
    FServer.OnBindingXMLPrepared += DoSrvBindingXMLPrepared;
    FServer.OnBeforeBindingUse += DoSrvBeforeBindingUse;
    FServer.OnResponseStatusCode += DoSrvResponseStatusCode;
    FServer.OnResponderError += DoSrvResponderError;
    // Base-server settings, read through the base-class properties that GetOwner exposes.
    FServer.URL = GetOwner().URL;
    FServer.ServerName = GetOwner().ServerName;
    FServer.MetadataURL = GetOwner().MetadataURL;
    FServer.SignMetadata = GetOwner().SignMetadata;
    FServer.SessionCookieName = GetOwner().SessionCookieName;
    FServer.SAMLSessionCookieName = GetOwner().SAMLSessionCookieName;
    FServer.SessionTTL = GetOwner().SessionTTL;
    FServer.SigningCertificate = GetOwner().SigningCertificate;
    FServer.CertStorage = GetOwner().SigningCertStorage;
    FServer.EncryptionCertificate = GetOwner().EncryptionCertificate;
    FServer.MetaSigningCertificate = GetOwner().MetaSigningCertificate;
    FServer.AccessLevel = GetOwner().AccessLevel;
    FServer.MaxIssueInstantTimeDiff = GetOwner().MaxIssueInstantTimeDiff;
    FServer.SessionManager = GetOwner().SessionManager;
    FServer.SingleLogoutService = GetOwner().SingleLogoutService;
    // A direct cast, unlike GetOwner. If Owner is another type this throws InvalidCastException
    // instead of producing null.
    TElSimpleSAMLSPServer OwnerSrv = (TElSimpleSAMLSPServer)(this.Owner);
    // Copies only a non-null, non-empty source ID. The owner's default empty array has length 0,
    // so the provider keeps its own value in that case.
    if ((OwnerSrv.SourceID != null ? ((uint)(OwnerSrv.SourceID).Length) : ((uint)0)) > 0) {
        FServer.SourceID = OwnerSrv.SourceID;
    }
    if ((OwnerSrv.IDPSourceID != null ? ((uint)(OwnerSrv.IDPSourceID).Length) : ((uint)0)) > 0) {
        FServer.IDPSourceID = OwnerSrv.IDPSourceID;
    }
    for (int I = 0; I <= OwnerSrv.IDPSingleSignOnServiceCount - 1; I++) {
        FServer.AddIDPSingleSignOnService(OwnerSrv[I]);
    }
    for (int I = 0; I <= OwnerSrv.IDPSingleLogoutServiceCount - 1; I++) {
        FServer.AddIDPSingleLogoutService(OwnerSrv.get_IDPSingleLogoutServices(I));
    }
    for (int I = 0; I <= OwnerSrv.IDPArtifactResolutionServiceCount - 1; I++) {
        FServer.AddIDPArtifactResolutionService(OwnerSrv.get_IDPArtifactResolutionServices(I));
    }
    for (int I = 0; I <= OwnerSrv.IDPAttributeQueryServiceCount - 1; I++) {
        FServer.AddIDPAttributeQueryService(OwnerSrv.get_IDPAttributeQueryServices(I));
    }
    // The two string lists are filled with Assign into lists the provider already has. The
    // settings below are handed over by plain property assignment.
    FServer.ProtectedResources.Assign(OwnerSrv.ProtectedResources);
    FServer.IDPNameIDFormats.Assign(OwnerSrv.IDPNameIDFormats);
    // All sessions are given the owner's current metadata object. A later LoadIDPMetadata changes
    // only the owner's field.
    FServer.Metadata = OwnerSrv.Metadata;
    FServer.AutoIDPSourceID = OwnerSrv.AutoIDPSourceID;
    FServer.AssertionsOneTimeUseCache = OwnerSrv.AssertionsOneTimeUseCache;
    FServer.SPToIDPBinding = OwnerSrv.SPToIDPBinding;
    FServer.PreferredIDPToSPBinding = OwnerSrv.PreferredIDPToSPBinding;
    FServer.SingleLogoutServiceBindings = OwnerSrv.SingleLogoutServiceBindings;
    FServer.AssertionConsumerServiceBindings = OwnerSrv.AssertionConsumerServiceBindings;
    FServer.AssertionConsumerService = OwnerSrv.AssertionConsumerService;
    FServer.ArtifactResolutionService = OwnerSrv.ArtifactResolutionService;
    FServer.LogoutPage = OwnerSrv.LogoutPage;
    FServer.Issuer = OwnerSrv.Issuer;
    FServer.SendBufferSize = OwnerSrv.SendBufferSize;
    FServer.IDPSigningCertificate = OwnerSrv.IDPSigningCertificate;
    FServer.IDPEncryptionCertificate = OwnerSrv.IDPEncryptionCertificate;
    FServer.IDPMetaSigningCertificate = OwnerSrv.IDPMetaSigningCertificate;
    FServer.IDPAllowCreateIdentifier = OwnerSrv.IDPAllowCreateIdentifier;
    FServer.IDPNameIDFormatIndex = OwnerSrv.IDPNameIDFormatIndex;
    FServer.IDPPreferredNameIDFormat = OwnerSrv.IDPPreferredNameIDFormat;
    FServer.SignAuthnRequests = OwnerSrv.SignAuthnRequests;
    FServer.SignLogoutRequests = OwnerSrv.SignLogoutRequests;
    FServer.SignArtifactResolveRequests = OwnerSrv.SignArtifactResolveRequests;
    FServer.RedirectOnLogoutPage = OwnerSrv.RedirectOnLogoutPage;
    FServer.ArtifactStorage = OwnerSrv.ArtifactStorage;
    FServer.RedirectToSuppliedResource = OwnerSrv.RedirectToSuppliedResource;
    FServer.IDPEntityID = OwnerSrv.IDPEntityID;
    // The SP-specific events are hooked last. Each one goes to a forwarder below.
    FServer.OnChangeSessionStage += DoSrvChangeSPSessionStage;
    FServer.OnResourceOpen += DoSrvResourceOpen;
    FServer.OnResourceRead += DoSrvResourceRead;
    FServer.OnResourceClose += DoSrvResourceClose;
    FServer.OnChooseMetadataIDPDescriptor += DoSrvChooseMetadataIDPDescriptor;
    FServer.OnChooseNameIDPolicy += DoSrvChooseNameIDPolicy;
}  /* TElSimpleSAMLSPServerSessionThread.Setup */

/// <summary>
/// Returns null, so this thread creates no transport object of its own.
/// </summary>
protected internal override TElTransportControlBase CreateTransport() {
    TElTransportControlBase result = null;
    return result;
}  /* TElSimpleSAMLSPServerSessionThread.CreateTransport */

/// <summary>
/// Gives null when FServer is not set. Otherwise it returns the SSL server inside the provider's
/// HTTPS server.
/// </summary>
protected internal override TElSSLServer GetSSLServer() {
    TElSSLServer result = FServer != null ? FServer.FHTTPSServer.SSLServer : null;
    return result;
}  /* TElSimpleSAMLSPServerSessionThread.GetSSLServer */

/// <summary>
/// Bindings are checked against the owner's IDP signing certificate, which is null unless that
/// field has been set.
/// </summary>
protected internal override TElX509Certificate GetBindingVerificationCert() {
    var result = (Owner as TElSimpleSAMLSPServer).IDPSigningCertificate;
    return result;
}  /* TElSimpleSAMLSPServerSessionThread.GetBindingVerificationCert */

/// <summary>
/// Each forwarder follows the same pattern. It calls the owner's delegate only when one is
/// attached, and passes this thread instead of the provider as sender. Self is just this.
/// </summary>
protected internal void DoSrvChangeSPSessionStage(object Sender, TElSAMLSPSession Session, TSBSAMLSPStage Stage) {
    TElSimpleSAMLSPServerSessionThread Self = this;
    if ((Self.Owner as TElSimpleSAMLSPServer).FOnChangeSessionStage != null) {
        (Self.Owner as TElSimpleSAMLSPServer).FOnChangeSessionStage(this, Session, Stage);
    }
}  /* TElSimpleSAMLSPServerSessionThread.DoSrvChangeSPSessionStage */

protected internal void DoSrvChooseNameIDPolicy(object Sender, TElSAMLSPSession Session, TElSAMLNameIDPolicyElement NameIDPolicy) {
    TElSimpleSAMLSPServerSessionThread Self = this;
    if ((Self.Owner as TElSimpleSAMLSPServer).FOnChooseNameIDPolicy != null) {
        (Self.Owner as TElSimpleSAMLSPServer).FOnChooseNameIDPolicy(this, Session, NameIDPolicy);
    }
}  /* TElSimpleSAMLSPServerSessionThread.DoSrvChooseNameIDPolicy */

/// <summary>
/// Handle is passed by ref so the owner's handler can set it. The provider then gets that value
/// back for later read and close calls.
/// </summary>
protected internal void DoSrvResourceOpen(object Sender, string URL, ref object Handle) {
    TElSimpleSAMLSPServerSessionThread Self = this;
    if ((Self.Owner as TElSimpleSAMLSPServer).FOnResourceOpen != null) {
        (Self.Owner as TElSimpleSAMLSPServer).FOnResourceOpen(this, URL, ref Handle);
    }
}  /* TElSimpleSAMLSPServerSessionThread.DoSrvResourceOpen */

/// <summary>
/// Buf and Size are by ref, so the handler can swap in a different buffer and report how many bytes
/// it holds.
/// </summary>
protected internal void DoSrvResourceRead(object Sender, object Handle, ref byte[] Buf, ref int Size) {
    TElSimpleSAMLSPServerSessionThread Self = this;
    if ((Self.Owner as TElSimpleSAMLSPServer).FOnResourceRead != null) {
        (Self.Owner as TElSimpleSAMLSPServer).FOnResourceRead(this, Handle, ref Buf, ref Size);
    }
}  /* TElSimpleSAMLSPServerSessionThread.DoSrvResourceRead */

/// <summary>
/// Gets the same Handle the open handler returned.
/// </summary>
protected internal void DoSrvResourceClose(object Sender, object Handle) {
    TElSimpleSAMLSPServerSessionThread Self = this;
    if ((Self.Owner as TElSimpleSAMLSPServer).FOnResourceClose != null) {
        (Self.Owner as TElSimpleSAMLSPServer).FOnResourceClose(this, Handle);
    }
}  /* TElSimpleSAMLSPServerSessionThread.DoSrvResourceClose */

/// <summary>
/// Stop is passed by ref, so the value the owner's handler sets goes back to the provider.
/// </summary>
protected internal void DoSrvChooseMetadataIDPDescriptor(object Sender, TElSAMLEntityDescriptorElement Descriptor, ref bool Stop) {
    TElSimpleSAMLSPServerSessionThread Self = this;
    if ((Self.Owner as TElSimpleSAMLSPServer).FOnChooseMetadataIDPDescriptor != null) {
        (Self.Owner as TElSimpleSAMLSPServer).FOnChooseMetadataIDPDescriptor(this, Descriptor, ref Stop);
    }
}  /* TElSimpleSAMLSPServerSessionThread.DoSrvChooseMetadataIDPDescriptor */
}  /* TElSimpleSAMLSPServerSessionThread */
} // namespace SBSAMLServiceProvider
#pragma warning restore 1573, 1591
