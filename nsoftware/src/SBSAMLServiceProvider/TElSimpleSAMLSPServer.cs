/*
 * Holds service-provider settings for a SAML server and hands each connection to a
 * TElSimpleSAMLSPServerSessionThread. That thread's Setup reads these fields back through the
 * properties below and copies them into its own TElSAMLServiceProvider. The constructor fills in
 * defaults. LoadIDPMetadata and SaveMetadata move metadata in and out through streams, and Destroy
 * releases the lists, strings, arrays, metadata and IDP certificates the class owns. Configuration
 * has to be in place before a session runs Setup, because the values are read only at that point.
 */
using System;
using System.IO;

using SBBaseClasses;
using SBTCPServer;
using SBX509;
using SBXMLCustomWriter;

using SBXMLSAMLMetadata;
using SBXMLSAMLProtocol;
using SBXMLSAMLCommon;

using SBXMLSAMLAssertions;
using SBXMLSAMLCore;
using SBXMLSAML;
using SBXMLSAMLBind;

using SBUtils;
using SBConstants;
using SBSSLConstants;
using SBTypes;
using SBStrUtils;
using SBStringList;
using SBMath;
using SBLists;
using SBMIME;
using SBTypedLists;
using SBIP;

using SBXMLDefs;

#pragma warning disable 1573, 1591
namespace SBSAMLServiceProvider {

/// <summary>
/// Several fields assigned here but not declared here (FSLS, FARS, FServerName, FURL and others)
/// come from the base class TElSimpleSAMLServer.
/// </summary>
public class TElSimpleSAMLSPServer : TElSimpleSAMLServer {
protected internal int FSendBufferSize;
protected internal Int16 FSPToIDPBinding;
protected internal Int16 FPreferredIDPToSPBinding;
/// <summary>
/// Only the property setter assigns this cache, and Destroy does not free it. It stays owned by
/// whoever supplies it and is passed as is to every session's provider.
/// </summary>
protected internal TElSAMLCustomOneTimeUseCache FAssertionsOneTimeUseCache;
protected internal TElStringList FProtectedResources;
protected internal string FIssuer;
/// <summary>
/// The four IDP endpoint lists are created in the constructor and read only through the
/// bounds-checked getters below. Destroy passes each to FreeList before freeing the list itself.
/// </summary>
protected internal ArrayList FIDPSingleSignOnServices;
protected internal ArrayList FIDPSingleLogoutServices;
protected internal ArrayList FIDPArtifactResolutionServices;
protected internal ArrayList FIDPAttributeQueryServices;
protected internal string FACS;
protected internal Int16 FACSBindings;
protected internal string FLogoutPage;
protected internal TElX509Certificate FIDPSigningCertificate;
protected internal TElX509Certificate FIDPEncryptionCertificate;
protected internal TElX509Certificate FIDPMetaSigningCertificate;
protected internal TElStringList FIDPNameIDFormats;
/// <summary>
/// Starts at 0, which is valid because the constructor puts exactly one entry into
/// FIDPNameIDFormats.
/// </summary>
protected internal int FIDPNameIDFormatIndex;
protected internal string FIDPPreferredNameIDFormat;
protected internal bool FSignAuthnRequests;
protected internal bool FSignLogoutRequests;
protected internal bool FSignArtifactResolveRequests;
protected internal bool FIDPAllowCreateIdentifier;
protected internal string FRedirectOnLogoutPage;
protected internal string FRequireAuthnContextClass;
/// <summary>
/// Both source ID arrays start empty. The session thread copies one into its provider only when it
/// has at least one byte.
/// </summary>
protected internal byte[] FIDPSourceID;
protected internal bool FAutoIDPSourceID;
protected internal TElCustomArtifactStorage FArtifactStorage;
protected internal byte[] FSourceID;
protected internal string FIDPEntityID;
protected internal bool FRedirectToSuppliedResource;
protected internal TElSAMLMetadata FMetadata;
protected internal TSBSAMLResourceOpenEvent FOnResourceOpen;
protected internal TSBSAMLResourceReadEvent FOnResourceRead;
protected internal TSBSAMLResourceCloseEvent FOnResourceClose;
protected internal TSBSAMLChangeSPSessionStageEvent FOnChangeSessionStage;
protected internal TSBSAMLChooseMetadataDescriptorEvent FOnChooseMetadataIDPDescriptor;
protected internal TSBSAMLChooseNameIDPolicyEvent FOnChooseNameIDPolicy;
/// <summary>
/// Indexes outside 0..Count-1 give null instead of throwing. For example, Index 2 with Count 2
/// gives null. The `as` cast also yields null if an item is not a TElSAMLEndpoint.
/// </summary>
protected internal TElSAMLEndpoint GetIDPSingleSignOnService(int Index) {
    TElSAMLEndpoint result = (Index >= 0) && (Index < FIDPSingleSignOnServices.Count) ? (FIDPSingleSignOnServices[Index] as TElSAMLEndpoint) : null;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPSingleSignOnService */

protected internal TElSAMLEndpoint GetIDPSingleLogoutService(int Index) {
    TElSAMLEndpoint result = (Index >= 0) && (Index < FIDPSingleLogoutServices.Count) ? (FIDPSingleLogoutServices[Index] as TElSAMLEndpoint) : null;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPSingleLogoutService */

protected internal TElSAMLEndpoint GetIDPArtifactResolutionService(int Index) {
    TElSAMLEndpoint result = (Index >= 0) && (Index < FIDPArtifactResolutionServices.Count) ? (FIDPArtifactResolutionServices[Index] as TElSAMLEndpoint) : null;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPArtifactResolutionService */

protected internal TElSAMLEndpoint GetIDPAttributeQueryService(int Index) {
    TElSAMLEndpoint result = (Index >= 0) && (Index < FIDPAttributeQueryServices.Count) ? (FIDPAttributeQueryServices[Index] as TElSAMLEndpoint) : null;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPAttributeQueryService */

/// <summary>
/// The session thread's Setup uses these counts as upper bounds when it copies the endpoints.
/// </summary>
protected internal int GetIDPSingleLogoutServiceCount() {
    int result = FIDPSingleLogoutServices.Count;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPSingleLogoutServiceCount */

protected internal int GetIDPSingleSignOnServiceCount() {
    int result = FIDPSingleSignOnServices.Count;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPSingleSignOnServiceCount */

protected internal int GetIDPArtifactResolutionServiceCount() {
    int result = FIDPArtifactResolutionServices.Count;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPArtifactResolutionServiceCount */

protected internal int GetIDPAttributeQueryServiceCount() {
    int result = FIDPAttributeQueryServices.Count;
    return result;
}  /* TElSimpleSAMLSPServer.GetIDPAttributeQueryServiceCount */

/// <summary>
/// Factory override that produces the SP-specific session thread. That thread casts Owner back to
/// this class in its Setup and event forwarders.
/// </summary>
protected internal override TElTCPServerClientThread CreateSessionThread() {
    TElTCPServerClientThread result = new TElSimpleSAMLSPServerSessionThread();
    return result;
}  /* TElSimpleSAMLSPServer.CreateSessionThread */

/// <summary>
/// Fills in the defaults that each session copies later. The three binding fields get fixed numeric
/// values that are passed through unchanged.
/// </summary>
public TElSimpleSAMLSPServer() : base() {
    FProtectedResources = new TElStringList();
    FIDPSingleSignOnServices = new ArrayList();
    FIDPSingleLogoutServices = new ArrayList();
    FIDPArtifactResolutionServices = new ArrayList();
    FIDPAttributeQueryServices = new ArrayList();
    FIDPNameIDFormats = new TElStringList();
    // Seeding the list here keeps FIDPNameIDFormatIndex = 0 pointing at an existing entry.
    FIDPNameIDFormats.Add("urn:oasis:names:tc:SAML:2.0:nameid-format:transient");
    FIDPNameIDFormatIndex = 0;
    FACS = "/sp/AssertionConsumerService";
    FSLS = "/sp/SingleLogoutService";
    FARS = "/sp/ArtifactResolutionService";
    FLogoutPage = "/sp/logout";
    // 1024 * 1024 = 1,048,576 bytes.
    FSendBufferSize = 1024 * 1024;
    FServerName = "ZalreNo SAML SP";
    FIDPPreferredNameIDFormat = "urn:oasis:names:tc:SAML:2.0:nameid-format:transient";
    FSPToIDPBinding = 8;
    FPreferredIDPToSPBinding = 16;
    FACSBindings = 56;
    FRedirectOnLogoutPage = SBStrUtils.__Global.EmptyString;
    FRequireAuthnContextClass = SBStrUtils.__Global.EmptyString;
    FIDPSourceID = SBUtils.__Global.EmptyArray();
    FSourceID = SBUtils.__Global.EmptyArray();
    // The IDP source ID starts empty while this flag is on. Setup copies the flag to the provider
    // and copies the array only once it is non-empty.
    FAutoIDPSourceID = true;
    FSignAuthnRequests = false;
    FSignLogoutRequests = false;
    FSignArtifactResolveRequests = false;
    FIDPAllowCreateIdentifier = true;
    FRedirectToSuppliedResource = true;
}  /* TElSimpleSAMLSPServer.Create */

/// <summary>
/// Releases only what this class created or was given as its own. The one-time-use cache and the
/// artifact storage are left untouched. The endpoint lists are handed to FreeList before the list
/// objects themselves are freed.
/// </summary>
public override void Destroy() {
    // FreeAndNil takes a `ref object`, so each typed field is copied into an object local and the
    // result is cast back into the field.
    object tmp1 = FProtectedResources;
    SBUtils.__Global.FreeAndNil(ref tmp1);
	FProtectedResources = (TElStringList)(tmp1);
    object tmp2 = FMetadata;
    SBUtils.__Global.FreeAndNil(ref tmp2);
	FMetadata = (TElSAMLMetadata)(tmp2);
    object tmp3 = FIDPNameIDFormats;
    SBUtils.__Global.FreeAndNil(ref tmp3);
	FIDPNameIDFormats = (TElStringList)(tmp3);
	SBUtils.__Global.ReleaseString(ref FACS);
	SBUtils.__Global.ReleaseString(ref FARS);
	SBUtils.__Global.ReleaseString(ref FLogoutPage);
	SBUtils.__Global.ReleaseString(ref FRequireAuthnContextClass);
	SBUtils.__Global.ReleaseString(ref FIDPPreferredNameIDFormat);
    SBUtils.__Global.ReleaseArray(ref FIDPSourceID);
    SBUtils.__Global.ReleaseArray(ref FSourceID);
    SBXMLSAMLCore.__Global.FreeList(FIDPSingleSignOnServices);
    SBXMLSAMLCore.__Global.FreeList(FIDPSingleLogoutServices);
    SBXMLSAMLCore.__Global.FreeList(FIDPArtifactResolutionServices);
    SBXMLSAMLCore.__Global.FreeList(FIDPAttributeQueryServices);
    object tmp4 = FIDPSingleSignOnServices;
    SBUtils.__Global.FreeAndNil(ref tmp4);
	FIDPSingleSignOnServices = (ArrayList)(tmp4);
    object tmp5 = FIDPSingleLogoutServices;
    SBUtils.__Global.FreeAndNil(ref tmp5);
	FIDPSingleLogoutServices = (ArrayList)(tmp5);
    object tmp6 = FIDPArtifactResolutionServices;
    SBUtils.__Global.FreeAndNil(ref tmp6);
	FIDPArtifactResolutionServices = (ArrayList)(tmp6);
    object tmp7 = FIDPAttributeQueryServices;
    SBUtils.__Global.FreeAndNil(ref tmp7);
	FIDPAttributeQueryServices = (ArrayList)(tmp7);
    object tmp8 = FIDPSigningCertificate;
    SBUtils.__Global.FreeAndNil(ref tmp8);
	FIDPSigningCertificate = (TElX509Certificate)(tmp8);
    object tmp9 = FIDPEncryptionCertificate;
    SBUtils.__Global.FreeAndNil(ref tmp9);
	FIDPEncryptionCertificate = (TElX509Certificate)(tmp9);
    object tmp10 = FIDPMetaSigningCertificate;
    SBUtils.__Global.FreeAndNil(ref tmp10);
	FIDPMetaSigningCertificate = (TElX509Certificate)(tmp10);
    base.Destroy();
}  /* TElSimpleSAMLSPServer.Destroy */

/// <summary>
/// Writes SP metadata through a temporary TElSAMLServiceProvider loaded with this server's SP-side
/// settings. The finally block frees the temporary even when SaveMetadata throws.
/// </summary>
public override void SaveMetadata(Stream Strm) {
    TElSAMLServiceProvider SP = new TElSAMLServiceProvider();
    try {
        SP.URL = this.FURL;
        SP.SPToIDPBinding = this.FSPToIDPBinding;
        SP.SingleLogoutServiceBindings = this.FSLSBindings;
        SP.AssertionConsumerServiceBindings = this.FACSBindings;
        SP.MetadataURL = this.FMetadataURL;
        // These go through this class's properties, which return the same fields the surrounding
        // lines read directly.
        SP.AssertionConsumerService = this.AssertionConsumerService;
        SP.SingleLogoutService = this.SingleLogoutService;
        SP.LogoutPage = this.LogoutPage;
        SP.Issuer = this.Issuer;
        SP.SigningCertificate = this.SigningCertificate;
        SP.EncryptionCertificate = this.EncryptionCertificate;
        SP.MetaSigningCertificate = this.MetaSigningCertificate;
        SP.SaveMetadata(Strm);
    } finally {
        object tmp1 = SP;
        SBUtils.__Global.FreeAndNil(ref tmp1);
        SP = (TElSAMLServiceProvider)tmp1;
    }
}  /* TElSimpleSAMLSPServer.SaveMetadata */

/// <summary>
/// Replaces FMetadata with a new object before reading. If the load throws, the new object is
/// freed, FMetadata is left as whatever FreeAndNil returns, and the exception is rethrown, so a
/// failed load does not keep a half-filled object.
/// </summary>
public void LoadIDPMetadata(Stream Strm) {
    this.FMetadata = new TElSAMLMetadata(true);
    try {
        // The signature handler and its certificate are attached before LoadFromStream, so they
        // are already present while the stream is read. Without a meta-signing certificate no
        // handler is set.
        if (this.FIDPMetaSigningCertificate != null) {
            this.FMetadata.Handler = new TElSAMLSignatureHandler();
            (this.FMetadata.Handler as TElSAMLSignatureHandler).Certificate = this.FIDPMetaSigningCertificate;
        }
        this.FMetadata.LoadFromStream(Strm);
    }
    catch (Exception) {
        object tmp1 = this.FMetadata;
        SBUtils.__Global.FreeAndNil(ref tmp1);
        this.FMetadata = (TElSAMLMetadata)tmp1;
        throw;
    }
}  /* TElSimpleSAMLSPServer.LoadIDPMetadata */

/// <summary>
/// Opens the file read-only while letting other readers share it. The finally block frees the
/// stream whether or not loading succeeds.
/// </summary>
public void LoadIDPMetadata(string FileName) {
    FileStream Strm = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
    try {
        this.LoadIDPMetadata(Strm);
    } finally {
        object tmp1 = Strm;
        SBUtils.__Global.FreeAndNil(ref tmp1);
        Strm = (FileStream)tmp1;
    }
}  /* TElSimpleSAMLSPServer.LoadIDPMetadata */

public TElStringList ProtectedResources {
	get {
		return FProtectedResources;
	}
}

/// <summary>
/// A class can have only one indexer with an int parameter. The single-sign-on list takes it, under
/// the name IDPSingleSignOnServices, which is why Setup uses OwnerSrv[I].
/// </summary>
[System.Runtime.CompilerServices.IndexerName("IDPSingleSignOnServices")]
public TElSAMLEndpoint this[int Index] {
	get {
		return GetIDPSingleSignOnService(Index);
	}
}

/// <summary>
/// The other three endpoint lists are read through get_ methods because the int indexer is already
/// taken. They keep the same null-on-out-of-range behaviour.
/// </summary>
public TElSAMLEndpoint get_IDPSingleLogoutServices(int Index) {
	return GetIDPSingleLogoutService(Index);
}

public TElSAMLEndpoint get_IDPArtifactResolutionServices(int Index) {
	return GetIDPArtifactResolutionService(Index);
}

public TElSAMLEndpoint get_IDPAttributeQueryServices(int Index) {
	return GetIDPAttributeQueryService(Index);
}

public int IDPSingleSignOnServiceCount {
	get {
		return GetIDPSingleSignOnServiceCount();
	}
}

public int IDPSingleLogoutServiceCount {
	get {
		return GetIDPSingleLogoutServiceCount();
	}
}

public int IDPArtifactResolutionServiceCount {
	get {
		return GetIDPArtifactResolutionServiceCount();
	}
}

public int IDPAttributeQueryServiceCount {
	get {
		return GetIDPAttributeQueryServiceCount();
	}
}

/// <summary>
/// Returns the stored array itself. A caller that writes into it changes what later sessions copy.
/// </summary>
public byte[] SourceID {
	get {
		return FSourceID;
	}
}

public byte[] IDPSourceID {
	get {
		return FIDPSourceID;
	}
}

public bool AutoIDPSourceID {
	get {
		return FAutoIDPSourceID;
	}
}

public TElSAMLMetadata Metadata {
	get {
		return FMetadata;
	}
}

/// <summary>
/// The setter only stores the reference. Sessions set up afterwards receive it in Setup, and
/// sessions set up earlier keep whatever they were given.
/// </summary>
public TElSAMLCustomOneTimeUseCache AssertionsOneTimeUseCache {
	get {
		return FAssertionsOneTimeUseCache;
	}
	set {
		this.FAssertionsOneTimeUseCache = value;
	}
}

/// <summary>
/// Setup copies this value and the other binding values into each session's provider without
/// checking them.
/// </summary>
public Int16 SPToIDPBinding {
	get {
		return FSPToIDPBinding;
	}
	set {
		this.FSPToIDPBinding = value;
	}
}

public Int16 PreferredIDPToSPBinding {
	get {
		return FPreferredIDPToSPBinding;
	}
	set {
		this.FPreferredIDPToSPBinding = value;
	}
}

public Int16 AssertionConsumerServiceBindings {
	get {
		return FACSBindings;
	}
	set {
		this.FACSBindings = value;
	}
}

/// <summary>
/// Defaults to "/sp/AssertionConsumerService". SaveMetadata and each session read it through this
/// property.
/// </summary>
public string AssertionConsumerService {
	get {
		return FACS;
	}
	set {
		this.FACS = value;
	}
}

public string SingleLogoutService {
	get {
		return FSLS;
	}
	set {
		this.FSLS = value;
	}
}

public string LogoutPage {
	get {
		return FLogoutPage;
	}
	set {
		this.FLogoutPage = value;
	}
}

public string Issuer {
	get {
		return FIssuer;
	}
	set {
		this.FIssuer = value;
	}
}

/// <summary>
/// Defaults to 1,048,576 bytes and is copied to each session's provider.
/// </summary>
public int SendBufferSize {
	get {
		return FSendBufferSize;
	}
	set {
		this.FSendBufferSize = value;
	}
}

/// <summary>
/// The three IDP certificates have no setters here. Destroy frees whatever the fields hold.
/// </summary>
public TElX509Certificate IDPSigningCertificate {
	get {
		return FIDPSigningCertificate;
	}
}

public TElX509Certificate IDPEncryptionCertificate {
	get {
		return FIDPEncryptionCertificate;
	}
}

public TElX509Certificate IDPMetaSigningCertificate {
	get {
		return FIDPMetaSigningCertificate;
	}
}

public bool IDPAllowCreateIdentifier {
	get {
		return FIDPAllowCreateIdentifier;
	}
}

/// <summary>
/// Returns the list itself. Setup copies its entries into the provider's list with Assign.
/// </summary>
public TElStringList IDPNameIDFormats {
	get {
		return FIDPNameIDFormats;
	}
}

public int IDPNameIDFormatIndex {
	get {
		return FIDPNameIDFormatIndex;
	}
}

public string IDPPreferredNameIDFormat {
	get {
		return FIDPPreferredNameIDFormat;
	}
}

public bool SignAuthnRequests {
	get {
		return FSignAuthnRequests;
	}
	set {
		this.FSignAuthnRequests = value;
	}
}

public bool SignLogoutRequests {
	get {
		return FSignLogoutRequests;
	}
	set {
		this.FSignLogoutRequests = value;
	}
}

public bool SignArtifactResolveRequests {
	get {
		return FSignArtifactResolveRequests;
	}
	set {
		this.FSignArtifactResolveRequests = value;
	}
}

public string RedirectOnLogoutPage {
	get {
		return FRedirectOnLogoutPage;
	}
	set {
		this.FRedirectOnLogoutPage = value;
	}
}

/// <summary>
/// Read-only here. Setup passes the object to each session's provider as is.
/// </summary>
public TElCustomArtifactStorage ArtifactStorage {
	get {
		return FArtifactStorage;
	}
}

public bool RedirectToSuppliedResource {
	get {
		return FRedirectToSuppliedResource;
	}
}

public string IDPEntityID {
	get {
		return FIDPEntityID;
	}
}

/// <summary>
/// Handlers combine into a single delegate field. The session thread invokes that field when its
/// provider raises the matching event and passes the thread as sender.
/// </summary>
public event TSBSAMLResourceOpenEvent OnResourceOpen {
	add {
		FOnResourceOpen = (TSBSAMLResourceOpenEvent)Delegate.Combine(FOnResourceOpen, value);
	}
	remove {
		FOnResourceOpen = (TSBSAMLResourceOpenEvent)Delegate.Remove(FOnResourceOpen, value);
	}
}

public event TSBSAMLResourceReadEvent OnResourceRead {
	add {
		FOnResourceRead = (TSBSAMLResourceReadEvent)Delegate.Combine(FOnResourceRead, value);
	}
	remove {
		FOnResourceRead = (TSBSAMLResourceReadEvent)Delegate.Remove(FOnResourceRead, value);
	}
}

public event TSBSAMLResourceCloseEvent OnResourceClose {
	add {
		FOnResourceClose = (TSBSAMLResourceCloseEvent)Delegate.Combine(FOnResourceClose, value);
	}
	remove {
		FOnResourceClose = (TSBSAMLResourceCloseEvent)Delegate.Remove(FOnResourceClose, value);
	}
}
}  /* TElSimpleSAMLSPServer */
} // namespace SBSAMLServiceProvider
#pragma warning restore 1573, 1591
