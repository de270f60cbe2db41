/*
 * Turns a request tree of async states into per-state server requests, and implements the signing
 * operation on the server side. TElDCServerRequest checks the root node's name and builds one
 * TElDCSingleServerRequest per state, all sharing the owning server. TElDCSignOperationHandler
 * takes a signature request message and runs the before-sign event, then Sign, then the completion
 * event, and returns either a response or an error message. PrepareCertificates picks a signing
 * certificate from a storage, using remote-signing settings or the search criteria, and gathers
 * any extra certificates the request asks for. TElDCOperationHandler is the base whose defaults
 * reject every operation.
 */
using SBRDN;

using SBX509;
using System;

using SBDC;
using System.Runtime.CompilerServices;
using SBBaseClasses;
using SBDCEnc;
using SBCustomCertStorage;
using SBPublicKeyCrypto;
using SBLists;
using SBUtils;
using SBStringList;
using SBStrUtils;
using SBDCCommon;
using SBDumper;


namespace SBDCServer
{
/// <summary>
/// Holds one incoming request tree and the single-state requests built from it; BeginProcess must
/// run before the indexer, RequestCount or Parameters return anything but empty results.
/// </summary>
public class TElDCServerRequest : TSBDisposableBase
{
  /// <summary>
  /// Root node of the request, set once by the constructor and never null after it.
  /// </summary>
  protected TElDCNode FReqRoot;
  
  /// <summary>
  /// Owns the TElDCSingleServerRequest objects: Clear and Destroy free them, so callers must not
  /// free items taken from the indexer.
  /// </summary>
  protected ArrayList FRequests;

  /// <summary>
  /// Empty RDN returned by Parameters while no request has been built, so callers never receive
  /// null.
  /// </summary>
  protected TElRelativeDistinguishedName FDummyParams;

  protected TElDCStandardServer FOwner;

  protected TElDCSingleServerRequest GetRequest(int Index)
  {
    TElDCSingleServerRequest Result = (TElDCSingleServerRequest)(FRequests[Index]);
    return Result;
  }

  protected int GetRequestCount()
  {
    int Result = FRequests.Count;
    return Result;
  }

  /// <summary>
  /// Only the first request's parameters are exposed; with a collection of three states, those of
  /// states 2 and 3 are reachable only through the indexer.
  /// </summary>
  protected TElRelativeDistinguishedName GetParameters()
  {
    TElRelativeDistinguishedName Result;
    if (FRequests.Count > 0) {
      Result = ((TElDCSingleServerRequest)(FRequests[0])).Parameters;
    }
    else
      Result = FDummyParams;
    return Result;
  }

  /// <summary>
  /// Handles a root that is a single state: the name must be zalrenoasyncstate and the Type value
  /// must be standard (both compared in lower case), otherwise an EElDCServerError is raised.
  /// </summary>
  protected void BeginProcessState(TElDCNode Root)
  {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Root != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerRequest", "BeginProcessState", "Root Name: " + Root.Name);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerRequest", "BeginProcessState", "Root Value: " + Root.Value);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerRequest", "BeginProcessState", "Root NodeCount: " + SBStrUtils.__Global.IntToStr(Root.NodeCount));
    }

    // Lower-casing the name makes the match case-insensitive, so a root named ZalrenoAsyncState
    // passes too.
    if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Root.Name), "zalrenoasyncstate") != 0) {
      throw new EElDCServerError("Unsupported state type");
    }

    // A missing Type attribute reads as an empty string, which fails the standard check and raises
    // the same error.
    string TypeS = Root.ReadString("Type", "", false);
    if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(TypeS), SBStrUtils.__Global.LowerCase("standard")) != 0) {
      throw new EElDCServerError("Unsupported state type");
    }

    // The request is added to the list only after BeginProcess succeeds; on failure it is freed
    // here and the exception goes on to the caller.
    TElDCSingleServerRequest Request = new TElDCSingleServerRequest(FOwner);
    try {
      
      Request.BeginProcess(Root);
      FRequests.Add(Request);
    }
    catch (Exception  E) 
    {
      // FreeAndNil works on an object reference, so the request goes through a temporary and is
      // copied back to clear the local.
      object TempObj = Request;
      SBUtils.__Global.FreeAndNil(ref TempObj);
      Request = (TElDCSingleServerRequest)TempObj;
      throw;
    }
  }

  /// <summary>
  /// Handles a root that is a collection of states: loads them into a temporary collection and
  /// starts one single request per state, in order.
  /// </summary>
  protected void BeginProcessStates(TElDCNode Root)
  {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Root != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerRequest", "BeginProcessStates", "Root Name: " + Root.Name);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerRequest", "BeginProcessStates", "Root Value: " + Root.Value);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerRequest", "BeginProcessStates", "Root NodeCount: " + SBStrUtils.__Global.IntToStr(Root.NodeCount));
    }

    if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Root.Name), "zalrenoasyncstatecollection") != 0) {
      throw new EElDCServerError("Unsupported state type");
    }

    // The collection is always freed in the finally block, whether the loop completes or a state
    // fails.
    TElDCAsyncStateCollection States = new TElDCAsyncStateCollection(true);
    try {
      
      States.LoadFromNode(Root);
      int to1 = States.Count - 1;
      int I = 0;
      // The guarded do-while runs from 0 to Count-1 like a for loop and does nothing for an empty
      // collection, which leaves FRequests empty.
      if (I <= to1)
      do {
        TElDCSingleServerRequest Request = new TElDCSingleServerRequest(FOwner);
        try {
          
          Request.BeginProcess(States[I], true);
          FRequests.Add(Request);
        }
        catch (Exception  E) 
        {
          object TempObj = Request;
          SBUtils.__Global.FreeAndNil(ref TempObj);
          Request = (TElDCSingleServerRequest)TempObj;
          throw;
        }
        
        // A checked increment raises an overflow exception rather than wrapping the counter.
        checked {
          I++;
        }
      }
      while (I <= to1);
    }
    finally
    {
      object TempObj1 = States;
      SBUtils.__Global.FreeAndNil(ref TempObj1);
      States = (TElDCAsyncStateCollection)TempObj1;
    }
  }

  /// <summary>
  /// Rejects a null root at once, so BeginProcess can read FReqRoot.Name without a check; Owner is
  /// passed on to every single request.
  /// </summary>
  public TElDCServerRequest(TElDCStandardServer Owner, TElDCNode ReqRoot)
  {
    FRequests = new ArrayList();
    if (ReqRoot == null) {
      throw new EElDCServerError("Invalid request");
    }
    FReqRoot = ReqRoot;
    FDummyParams = new TElRelativeDistinguishedName();
    FOwner = Owner;
  }
  
  public override void Destroy()
  {
    // Clear must run first because it frees the list items, and the list itself is freed
    // afterwards.
    Clear();
    object TempObj = FRequests;
    SBUtils.__Global.FreeAndNil(ref TempObj);
    FRequests = (ArrayList)TempObj;
    TempObj = FDummyParams;
    SBUtils.__Global.FreeAndNil(ref TempObj);
    FDummyParams = (TElRelativeDistinguishedName)TempObj;
    base.Destroy();
  }

  /// <summary>
  /// Chooses the handler from the root name: a state collection or a single state; a root with any
  /// other name raises EElDCServerError.
  /// </summary>
  public void BeginProcess()
  {
    if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(FReqRoot.Name), "zalrenoasyncstatecollection") == 0) {
      BeginProcessStates(FReqRoot);
    }
    else
    {
      if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(FReqRoot.Name), "zalrenoasyncstate") == 0) {
        string TypeS = FReqRoot.ReadString("Type", "", false);
        if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(TypeS), SBStrUtils.__Global.LowerCase("standard")) == 0) {
          BeginProcessState(FReqRoot);
        }
      }
      else
      {
        throw new EElDCServerError("Unsupported state type");
      }
    }
  }

  /// <summary>
  /// Frees every contained request and then empties the list, so RequestCount becomes 0 and
  /// Parameters falls back to the dummy RDN.
  /// </summary>
  public void Clear()
  {
    int to1 = FRequests.Count - 1;
    int I = 0;
    if (I <= to1)
    do {
      ((TElDCSingleServerRequest)(FRequests[I])).Free();
      
      checked {
        I++;
      }
    }
    while (I <= to1);
    FRequests.Clear();
  }

  [IndexerName("Requests")]
  public TElDCSingleServerRequest this[int Index] => GetRequest(Index);

  public int RequestCount => GetRequestCount();

  public TElRelativeDistinguishedName Parameters => GetParameters();
}

/// <summary>
/// Holds optional filters for choosing a signing certificate; each is an empty string by default,
/// and an empty filter is skipped during the search.
/// </summary>
public class TElDCSignCertificateSearchCriteria : TSBDisposableBase
{
  protected internal string FCommonName;
      
  protected internal string FKeyID;
      
  protected internal string FFingerprint;
      
  protected internal string FKeyUsage;
      
  public TElDCSignCertificateSearchCriteria() : base()
  {
    FCommonName = SBStrUtils.__Global.EmptyString;
    FKeyID = SBStrUtils.__Global.EmptyString;
    FFingerprint = SBStrUtils.__Global.EmptyString;
    KeyUsage = SBStrUtils.__Global.EmptyString;
  }

  public override void Destroy()
  {
    SBUtils.__Global.ReleaseString(ref FCommonName);
    SBUtils.__Global.ReleaseString(ref FKeyID);
    SBUtils.__Global.ReleaseString(ref FKeyUsage);
    SBUtils.__Global.ReleaseString(ref FFingerprint);
    base.Destroy();
  }

  /// <summary>
  /// True only when all four filters are empty; PrepareCertificates then matches by SigningCertInfo
  /// alone.
  /// </summary>
  public bool Empty()
  {
    bool Result = SBStrUtils.__Global.StringIsEmpty(FCommonName) && SBStrUtils.__Global.StringIsEmpty(FKeyID) && SBStrUtils.__Global.StringIsEmpty(FKeyUsage) && SBStrUtils.__Global.StringIsEmpty(FFingerprint);
    return Result;
  }

  public string CommonName
  {
    get
    {
      return FCommonName;
    }

    set

    {
      FCommonName = value;
    }
  }

  public string KeyID
      {
    get
    {
      return FKeyID;
    }

    set

    {
      FKeyID = value;
    }
  }

  public string KeyUsage
      {
    get
    {
      return FKeyUsage;
    }

    set

    {
      FKeyUsage = value;
    }
  }

  public string Fingerprint
        {
    get
    {
      return FFingerprint;
    }

    set

    {
      FFingerprint = value;
    }
  }
}

/// <summary>
/// Serves signature operations: it passes the data to user event handlers and also picks
/// certificates from a storage according to the request and its own settings.
/// </summary>
public class TElDCSignOperationHandler : TElDCOperationHandler
{
  protected internal TSBDCSignRequestEvent FOnSignRequest;
        
  protected internal TSBDCBeforeSignRequestEvent FOnBeforeSignRequest;
        
  protected internal TSBDCSignRequestCompleteEvent FOnSignRequestComplete;
        
  protected internal TElDCSignCertificateSearchCriteria FCertSearchCriteria;
        
  protected internal TSBDCRemoteSignEvent FOnRemoteSign;
        
  /// <summary>
  /// When set, PrepareCertificates takes the certificate from RemoteSigningParams or by subject
  /// match and does not check for a private key.
  /// </summary>
  protected internal bool FRemoteSigningMode;
        
  protected internal TElRemoteSigningParams FRemoteSigningParams;
        
  /// <summary>
  /// When set and neither search criteria nor signing-certificate info are given, no certificate is
  /// chosen.
  /// </summary>
  protected internal bool FRequireDefinedSignCert;
        
  /// <summary>
  /// Reset at the start of each Process call and set only when the call fails with an
  /// EElDCServerError carrying one specific error code.
  /// </summary>
  protected internal bool FNoSigningCertificate;
        
  /// <summary>
  /// Builds the reply for one request message: a response with the signature on success, or an
  /// error message carrying the exception text and code.
  /// </summary>
  protected internal override TElDCBaseMessage Process(TElDCOperationRequestMessage Msg)
  {
    TElDCBaseMessage Result = null;
    TElDCOperationResponseMessage Resp = null;
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Msg != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", "Msg Operation: " + SBStrUtils.__Global.IntToStr((int)Msg.Operation));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", "Msg OperationID: " + Msg.OperationID);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", "Msg Source:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", Msg.Source, 0, (byte[])Msg.Source != null ? ((Array)Msg.Source).Length : 0);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", "Msg HashAlgorithm:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", Msg.HashAlgorithm, 0, (byte[])Msg.HashAlgorithm != null ? ((Array)Msg.HashAlgorithm).Length : 0);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", "Msg TransactionID: " + Msg.TransactionID);
    }

    // Cleared first so that the flag describes only the current message.
    FNoSigningCertificate = false;
    try {
      
      Resp = new TElDCOperationResponseMessage(Msg);
      Resp.Operation = Msg.Operation;
      // Cancel starts true and means go on; the before-sign handler aborts by setting it to false,
      // which raises an error below.
      bool Cancel = true;
      if (FOnBeforeSignRequest != null) {
        FOnBeforeSignRequest(this, Msg.Source, Msg.HashAlgorithm, Msg.RequestedCertificates, Msg.SigningCertInfo, Msg.Pars, Resp.KeysRDN, Resp.Pars, ref Cancel);
      }
      if (!Cancel) {
        throw new EElDCServerError("Operation interrupted by user");
      }
      // The signature comes from Sign, which by default returns whatever the OnSignRequest handler
      // supplies, possibly null.
      Resp.OperationResult = Sign(Msg.Source, Msg.HashAlgorithm, Msg.RequestedCertificates, Msg.SigningCertInfo, Msg.Pars, Resp.KeysRDN, Resp.Pars);
      if (FOnSignRequestComplete != null) {
        FOnSignRequestComplete(this, Msg.Source, Msg.HashAlgorithm, Msg.RequestedCertificates, Msg.SigningCertInfo, Msg.Pars, Resp.KeysRDN, Resp.Pars, Resp.OperationResult);
      }
      Result = Resp;
    }
    catch (Exception  E) 
    {
      // If the default exception handler claims the exception, it is rethrown; otherwise the
      // failure becomes an error message.
      if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
        throw;
      }
      // The flag is set only when the exception is an EElDCServerError and its ErrorCode equals
      // this fixed value.
      FNoSigningCertificate = (object)E is EElDCServerError && ((object)E as EElDCServerError).ErrorCode == 131078;
      object TempObj = Resp;
      SBUtils.__Global.FreeAndNil(ref TempObj);
      Resp = (TElDCOperationResponseMessage)TempObj;
      // The partly built response is freed first; the error message is then built from the same
      // request message.
      Result = new TElDCErrorMessage(Msg);
      ((TElDCErrorMessage)Result).ErrorMessage = E.Message;
      // EZalreNoError exceptions keep their own error code; any other exception is reported with
      // code -1.
      if ((object)E is EZalreNoError) {
        ((TElDCErrorMessage)Result).Code = ((EZalreNoError)E).ErrorCode;
      }
      else
      {
        ((TElDCErrorMessage)Result).Code = -1;
      }
    }

    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Result != null) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", "Result ID: " + Result.ID);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Process", "Result Name: " + Result.Name);
    }

    return Result;
  }

  /// <summary>
  /// Accepts only dcoSignature. A non-empty ID must be in FAcceptedOperationIDs; an empty ID is
  /// accepted when that list is empty and otherwise only if the list holds the empty string.
  /// </summary>
  protected internal override bool IsOperationSupported(TSBDCOperation Operation, string OperationID)
  {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "IsOperationSupported", "Operation: " + SBStrUtils.__Global.IntToStr((int)Operation));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "IsOperationSupported", "OperationID: " + OperationID);
    }

    bool Result = Operation == TSBDCOperation.dcoSignature;
    if (Result) {
      string S = OperationID;
      // The null check keeps S.Length from being read on a null ID; a null ID is treated as empty.
      if ((OperationID != null ? S.Length : 0) > 0) {
        Result = FAcceptedOperationIDs.IndexOf(OperationID) >= 0;
      }
      else
      {
        // Example: with no accepted IDs, an empty ID gives true; with the list {"a"}, an empty ID
        // gives false.
        Result = (FAcceptedOperationIDs.Count != 0 ? FAcceptedOperationIDs.IndexOf(OperationID) >= 0 : true);
      }
    }

    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "IsOperationSupported", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
    }

    return Result;
  }

  /// <summary>
  /// Virtual hook that produces the signature bytes; without an OnSignRequest handler it returns
  /// null.
  /// </summary>
  protected internal virtual byte[] Sign(byte[] Data, byte[] HashAlg, TSBDCRequestedCertificatesOption RequestedCertificates, TElRelativeDistinguishedName SigningCertInfo, TElRelativeDistinguishedName InputPars, TElRelativeDistinguishedName Keys, TElRelativeDistinguishedName OutputPars)
  {
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", "Data:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", Data, 0, (byte[])Data != null ? ((Array)Data).Length : 0);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", "HashAlg:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", HashAlg, 0, (byte[])HashAlg != null ? ((Array)HashAlg).Length : 0);
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", "RequestedCertificates: " + SBStrUtils.__Global.IntToStr((int)RequestedCertificates));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", "SigningCertInfo Count: " + SBStrUtils.__Global.IntToStr(SigningCertInfo.Count));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", "InputPars Count: " + SBStrUtils.__Global.IntToStr(InputPars.Count));
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", "Keys Count: " + SBStrUtils.__Global.IntToStr(Keys.Count));
    }

    byte[] Result = null;
    // The handler gets Keys and OutputPars, which are the response's RDNs, so values it adds go
    // back in the reply.
    if (FOnSignRequest != null) {
      FOnSignRequest(this, Data, HashAlg, RequestedCertificates, SigningCertInfo, InputPars, Keys, OutputPars, ref Result);
    }
    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone) {
      SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", "Result:");
      SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSignOperationHandler", "Sign", Result, 0, (byte[])Result != null ? ((Array)Result).Length : 0);
    }

    return Result;
  }

  /// <summary>
  /// Chooses SigningCert from Storage, then fills OtherCerts as RequestedCertificates asks;
  /// SigningCert is null and OtherCerts is empty when no certificate matches.
  /// </summary>
  protected internal void PrepareCertificates(TSBDCRequestedCertificatesOption RequestedCertificates, TElRelativeDistinguishedName SigningCertInfo, TElCustomCertStorage Storage, ref TElX509Certificate SigningCert, TElCustomCertStorage OtherCerts)
  {
    // Both outputs are reset first, so a return before any match leaves no stale values from a
    // previous call.
    SigningCert = null;
    OtherCerts.Clear();
    int I;
    TElX509Certificate C;
    if (FRemoteSigningMode) {
      // An index in range wins outright; -1 or an index equal to Count or more falls back to the
      // subject search.
      if (FRemoteSigningParams.CertificateIndex >= 0 && FRemoteSigningParams.CertificateIndex < Storage.Count) {
        SigningCert = (TElX509Certificate)Storage[FRemoteSigningParams.CertificateIndex];
        I = FRemoteSigningParams.CertificateIndex;
      }
      else
      {
        I = -1;
        int to1 = Storage.Count - 1;
        int I1 = 0;
        if (I1 <= to1)
        do {
          // An empty SigningCertInfo matches any certificate, so the first certificate in storage
          // is taken.
          if (((SigningCertInfo.Count != 0 ? ((TElX509Certificate)Storage[I1]).SubjectRDN.Contains(SigningCertInfo, true) : true))) {
            SigningCert = (TElX509Certificate)Storage[I1];
            I = I1;
            break;
          }
          
          checked {
            I1++;
          }
        }
        while (I1 <= to1);
      }
    }
    else
    {
      // With no criteria and no subject info there is nothing to define the certificate, so the
      // method returns with SigningCert null.
      if (FRequireDefinedSignCert && FCertSearchCriteria.Empty() && SigningCertInfo.Count == 0) {
        return;
      }
      I = -1;
      int to2 = Storage.Count - 1;
      int I1 = 0;
      if (I1 <= to2)
      do {
        C = (TElX509Certificate)Storage[I1];
        // Only certificates that hold a private key are considered in this mode.
        if ((C.PrivateKeyExists)) {
          // With empty criteria, the first certificate whose subject contains SigningCertInfo, or
          // simply the first one when that info is empty, is chosen.
          if (FCertSearchCriteria.Empty() && (SigningCertInfo.Count != 0 ? C.SubjectRDN.Contains(SigningCertInfo, true) : true)) {
            SigningCert = C;
            I = I1;
            break;
          }
          bool Matched = false;
          // The tests are alternatives: the first of common name, fingerprint, key ID or key usage
          // that matches selects the certificate.
          if (!Matched && !SBStrUtils.__Global.StringIsEmpty(C.SubjectName.CommonName)) {
            Matched = SBStrUtils.__Global.StringEquals(C.SubjectName.CommonName, FCertSearchCriteria.CommonName);
          }
          // The fingerprint is compared, ignoring case, with the certificate's MD5, SHA-1 and
          // SHA-256 digest strings, so any one of the three formats can be given.
          if (!Matched && !SBStrUtils.__Global.StringIsEmpty(FCertSearchCriteria.Fingerprint)) {
            string HashMD5Str = SBUtils.__Global.DigestToStr128(C.GetHashMD5(), true);
            string HashSHA1Str = SBUtils.__Global.DigestToStr160(C.GetHashSHA1(), true);
            string HashSHA256Str = SBUtils.__Global.DigestToStr256(C.GetHashSHA256(), true);
            Matched = SBStrUtils.__Global.StringEquals(HashMD5Str, FCertSearchCriteria.Fingerprint, true) || SBStrUtils.__Global.StringEquals(HashSHA1Str, FCertSearchCriteria.Fingerprint, true) || SBStrUtils.__Global.StringEquals(HashSHA256Str, FCertSearchCriteria.Fingerprint, true);
          }
          // The key ID is compared, ignoring case, with the string form of the subject key
          // identifier extension.
          if (!Matched && !SBStrUtils.__Global.StringIsEmpty(FCertSearchCriteria.KeyID)) {
            Matched = SBStrUtils.__Global.StringEquals(SBUtils.__Global.BinaryToString((byte[])C.Extensions.SubjectKeyIdentifier.Value), FCertSearchCriteria.KeyID, true);
          }
          // Key usage matching is left to CheckKeyUsage with the criteria string.
          if (!Matched && !SBStrUtils.__Global.StringIsEmpty(FCertSearchCriteria.KeyUsage)) {
            Matched = SBDCServer.__Global.CheckKeyUsage(C, FCertSearchCriteria.KeyUsage);
          }
          if (Matched) {
            SigningCert = C;
            I = I1;
            break;
          }
        }
        
        checked {
          I1++;
        }
      }
      while (I1 <= to2);
    }

    // rcoNone and rcoSigningOnly stop here, as does a missing signing certificate; OtherCerts then
    // stays empty.
    if (SigningCert == null || RequestedCertificates == TSBDCRequestedCertificatesOption.rcoNone || RequestedCertificates == TSBDCRequestedCertificatesOption.rcoSigningOnly) {
      return;
    }

    TElX509Certificate C1;
    // rcoChain walks up the issuers: each one found is added, and the walk ends when no issuer is
    // found or after a self-signed certificate is added.
    if (RequestedCertificates == TSBDCRequestedCertificatesOption.rcoChain) {
      C1 = SigningCert;
      while (true)
      {
        I = Storage.GetIssuerCertificate(C1);
        if (I >= 0) {
          C1 = (TElX509Certificate)Storage[I];
          OtherCerts.Add(C1, false);
        }
        else
          C1 = null;
        // Example: leaf, intermediate, self-signed root gives OtherCerts = intermediate, root; if
        // the intermediate's issuer is missing, only the intermediate is added.
        if (!(C1 != null ? !C1.SelfSigned : false))
          break;
      }
    }
    else
    {
      // rcoFull adds every certificate in storage except the one at index I.
      if (RequestedCertificates == TSBDCRequestedCertificatesOption.rcoFull) {
        int to3 = Storage.Count - 1;
        int I1 = 0;
        if (I1 <= to3)
        do {
          // When SigningCert was found at index 2 in a storage of 4, indexes 0, 1 and 3 are added.
          if (I1 != I) {
            OtherCerts.Add((TElX509Certificate)Storage[I1], false);
          }
          
          checked {
            I1++;
          }
        }
        while (I1 <= to3);
      }
    }
  }

  /// <summary>
  /// Stores the certificate's encoded bytes in Rdn under the given OID.
  /// </summary>
  protected internal void AddCertToRDN(TElX509Certificate Cert, TElRelativeDistinguishedName Rdn, byte[] OID)
  {
    byte[] Buf = null;
    int Size = 0;
    // SaveToBuffer is called twice and the buffer is resized to Size after each call, so the
    // second call writes into a buffer sized by the first.
    Cert.SaveToBuffer(ref Buf, ref Size);
    SBUtils.__Global.SetLength(ref Buf, Size);
    Cert.SaveToBuffer(ref Buf, ref Size);
    SBUtils.__Global.SetLength(ref Buf, Size);
    // The buffer is released right after Add.
    Rdn.Add(OID, Buf, 4);
    SBUtils.__Global.ReleaseArray(ref Buf);
  }

  public TElDCSignOperationHandler() : base()
  {
    FCertSearchCriteria = new TElDCSignCertificateSearchCriteria();
    FRemoteSigningMode = false;
    FRemoteSigningParams = new TElRemoteSigningParams();
    FRequireDefinedSignCert = false;
    FNoSigningCertificate = false;
  }

  public override void Destroy()
  {
    object TempObj = FRemoteSigningParams;
    SBUtils.__Global.FreeAndNil(ref TempObj);
    FRemoteSigningParams = (TElRemoteSigningParams)TempObj;
    TempObj = FCertSearchCriteria;
    SBUtils.__Global.FreeAndNil(ref TempObj);
    FCertSearchCriteria = (TElDCSignCertificateSearchCriteria)TempObj;
    base.Destroy();
  }

  public TElDCSignCertificateSearchCriteria CertSearchCriteria => FCertSearchCriteria;

  public TElRemoteSigningParams RemoteSigningParams => FRemoteSigningParams;

  public bool RequireDefinedSignCert
  {
    set
    {
      FRequireDefinedSignCert = value;
    }
  }

  /// <summary>
  /// Reports whether the last Process call failed with the error code tested in Process.
  /// </summary>
  public bool NoSigningCertificate => FNoSigningCertificate;

  public event TSBDCBeforeSignRequestEvent OnBeforeSignRequest
    {
    add
    {
      // Combine and Remove let several handlers share the event; removing the last one leaves the
      // field null, so Process skips the call.
      FOnBeforeSignRequest = (Delegate)Delegate.Combine(FOnBeforeSignRequest, value) as TSBDCBeforeSignRequestEvent;
    }

    remove
    {
      FOnBeforeSignRequest = (Delegate)Delegate.Remove(FOnBeforeSignRequest, value) as TSBDCBeforeSignRequestEvent;
    }
    } // event

  public event TSBDCSignRequestCompleteEvent OnSignRequestComplete
    {
    add
    {
      FOnSignRequestComplete = (Delegate)Delegate.Combine(FOnSignRequestComplete, value) as TSBDCSignRequestCompleteEvent;
    }

    remove
    {
      FOnSignRequestComplete = (Delegate)Delegate.Remove(FOnSignRequestComplete, value) as TSBDCSignRequestCompleteEvent;
    }
    } // event
} // class TElDCSignOperationHandler

/// <summary>
/// Base class for operation handlers: by default it supports nothing and raises an error on
/// Process, so subclasses override both.
/// </summary>
public class TElDCOperationHandler : TSBDisposableBase
{
  protected internal TElStringList FAcceptedOperationIDs;

  /// <summary>
  /// Raises EElDCServerError instead of returning a message; subclasses replace this to build real
  /// replies.
  /// </summary>
  protected internal virtual TElDCBaseMessage Process(TElDCOperationRequestMessage Msg)
  {
    throw new EElDCServerError("Unsupported operation");
  }

  /// <summary>
  /// Returns false, so a handler that does not override it is never chosen for any operation.
  /// </summary>
  protected internal virtual bool IsOperationSupported(TSBDCOperation Operation, string OperationID)
  {
    bool Result = false;
    return Result;
  }

  public TElDCOperationHandler() : base()
  {
    FAcceptedOperationIDs = new SBStringList.TElStringList();
  }

  public override void Destroy()
  {
    object TempObj = FAcceptedOperationIDs;
    SBUtils.__Global.FreeAndNil(ref TempObj);
    FAcceptedOperationIDs = (TElStringList)TempObj;
    base.Destroy();
  }
} // class TElDCOperationHandler

}
