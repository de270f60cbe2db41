/*
 * Supplies values for WebDAV, CalDAV, quota and Win32 file properties, and forwards transport and
 * TLS callbacks from the connection layer to the server's user event handlers. Each property
 * handler shares one signature and reports back through its ref Value and ref Success parameters.
 * The Win32 property handlers first try DoReadProperty and fall back to the file system adapter
 * FFSAdapter only when that fails. Lock discovery reads the shared FGlobalLockList while holding
 * its lock. Most dispatchers write diagnostics to the global dumper before or after invoking the
 * user's delegate. BuildCompPropList recursively flattens a component tree into a list of tagged
 * path strings.
 */
using System;
using System.Collections;
using System.Security.Cryptography;



using SBBaseClasses;
using SBWebDAVCommon;
using SBUtils;
using SBArrayUtils;
using SBStrUtils;
using SBMath;
using SBTypes;
using SBCustomSocket;
using SBSocket;
using SBConstants;
using SBSHA;
using SBMD;
using SBBN;
using SBASN1;
using SBX509;
using SBConfigurationStorage;
using SBRDN;
using SBAttributes;
using SBEncoding;
using SBDH;
using SBDSA;
using SBRSACrypto;
using SBCrypto;
using SBRSA;
using SBCustomCertStorage;
using SBPGPKeys;
using SBPGPKeysEx;
using SBPGPMessages;
using SBPGPCMP;
using SBLDAPTypes;
using SBLDAPCommon;
using SBIdentifiers;
using SBLog;
using SBEvents;
using SBCert;
using SBCRL;
using SBAuthority;
using SBSS;
using SBBlackbox;
using SBExtBlackbox;
using SBRC4;
using SBPGPCommon;
using SBS;
using SBAES;
using SBRandom;
using SBHash;
using SBGZIP;
using SBHTTPCommon;
using SBPFX;
using SBPKCS5;
using SBPKCS7;
using SBOID;
using SBDateTime;
using SBHMAC;
using SBKeybox;
using SBXMLUtils;
using SBStringList;
using SBXMLDefs;
using SBXMLCore;
using SBXMLAttr;
using SBXMLStreamParser;
using SBSimpleSSHCommon;
using SBSimpleSSHConst;
using SBVCC;
using SBICUt;
using SBCDP;
using SBAttrTypes;
using SBValueAdapters;
using SBCDSCDP;
using SBLDAPClient;
using SBHTTPClient;
using SBCDPClient;
using SBFTPCommon;
using SBLDAPTransport;
using SBLDAPStorage;
using SBCDPStorage;
using SBOCSPCommon;
using SBOCSPClient;
using SBKeyStorage;
using SBConvert;
using SBSecretSharing;
using SBSecretSharingConverter;
using SBKeysCommon;
using SBSSLCommon;
using SBSSLConstants;
using SBSSLExtension;
using SBSSLParameters;
using SBSSLLogger;
using SBAlertDescoder;
using SBSSLAdapters;
using SBSSLDefinitions;
using SBSSLSessionCache;
using SBSSLSessionCacheControlFile;
using SBSSLSessionCacheFile;
using SBSSLSessionCacheLDAP;
using SBSSLSessionCacheMemory;
using SBSSLSessionCacheNull;
using SBServerHelper;
using SBSSLSecureServer;
using SBSSLServer;
using SBCCI;
using SBSRP;
using SBSSLSecureClient;
using SBSSLPipe;
using SBImports;
using SBReferencedTypes;
using SBExportingInterfaces;
using SBOldHTTP;
using SBHTTPBase;
using SBHTTPServer;
using SBWebDAVServer;
using SBSMBHeaders;
using SBSMIMECommon;
using SBJSON;
using SBStructPack;
using SBBitArray;
using SBHashMap;

namespace SBWebDAVServer
{
  /// <summary>
  /// Allows one to create its own WebDAV server.
  /// </summary>
  public partial class TElWebDAVServer : TElTransportControlBase
  {
    /// <summary>
    /// Reports the CalDAV maximum attendees per instance as a decimal string and always sets
    /// Success. A positive option value is passed through, so 25 yields "25". Zero or a negative
    /// value is reported as int.MaxValue, so 0 yields "2147483647".
    /// </summary>
    protected internal void DoMaxAttendeesPerInstanceReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      int Cnt;
      if (CalDAVOptions.MaxAttendeesPerInstance > 0) {
        Cnt = CalDAVOptions.MaxAttendeesPerInstance;
      }
      else {
        Cnt = int.MaxValue;
      }

      Value = SBStrUtils.__Global.IntToStr(Cnt);
      Success = true;
      // Logging runs only when a dumper is installed and its level is non-zero. The same guard
      // recurs throughout the file, so no log strings are built while tracing is off.
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMaxAttendeesPerInstanceReadValue", "Value: " + Value);
      }
    }

    /// <summary>
    /// Builds the lockdiscovery value by concatenating the XML of every lock FindAll returns for
    /// URL. Success is set to true and Value is set to empty before any lookup. With no lock list,
    /// or no locks for the URL, the result is therefore an empty value with success.
    /// </summary>
    protected internal void DoLockdiscoveryReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      SBLists.ArrayList L = null;
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLockdiscoveryReadValue", "URL: " + URL);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLockdiscoveryReadValue", "NS: " + NS);
      }

      Success = true;
      Value = SBStrUtils.__Global.EmptyString;
      // Without a global lock list there is nothing to report, and the empty successful value set
      // above is returned.
      if (FGlobalLockList == null) { return; }
      try {
        // Enter must be paired with the Done call in the finally block, so the shared list is
        // released even if FindAll or ToXML throws.
        FGlobalLockList.Enter(true);
        try {
          // FindAll yields a separate list that this method owns; it is freed in the finally block
          // after the shared list is released.
          L = FGlobalLockList.FindAll(URL);
          for (int i = 0, ii = L.Count; i < ii; i++) {
            // The lock scope decides which publish flag goes to ToXML. Exclusive locks use
            // FPublishExclusiveLocks and shared locks use FPublishSharedLocks, and any other scope
            // adds nothing. The prefix comes from FNSMap for the requested namespace, so the
            // generated fragment uses the same prefix as the property.
            switch ((L[i] as TElWebDAVLock).Scope) {
              case SBWebDAVCommon.TSBWebDAVLockScope.wlsExclusive:
                   Value = Value + (L[i] as TElWebDAVLock).ToXML(FPublishExclusiveLocks, FNSMap.GetPrefix(NS), FMSCompatible, false);
                   break;	// case SBWebDAVCommon.TSBWebDAVLockScope.wlsExclusive
              case SBWebDAVCommon.TSBWebDAVLockScope.wlsShared:
                   Value = Value + (L[i] as TElWebDAVLock).ToXML(FPublishSharedLocks, FNSMap.GetPrefix(NS), FMSCompatible, false);
                   break;	// case SBWebDAVCommon.TSBWebDAVLockScope.wlsShared
            }	// case
          }
        }
        finally        {
          FGlobalLockList.Done();
          object TMPVoidVar0 = L; SBUtils.__Global.FreeAndNil(ref TMPVoidVar0); L = (SBLists.ArrayList)TMPVoidVar0;
        }
      }
      catch (Exception E) {
        // When the default handler asks for it, the exception is rethrown. Otherwise it is
        // swallowed and Success becomes false, while Value keeps whatever XML had been appended
        // before the failure.
        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
          throw;
        }
        Success = false;
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLockdiscoveryReadValue", "Value: " + Value);
      }
    }

    /// <summary>
    /// Unlike the other handlers, this one writes into Element instead of Value. It asks the
    /// principal backend for the calendar home set of URL and appends one DAV href child per
    /// returned entry. Value itself is left untouched.
    /// </summary>
    protected internal void DoCalendarHomeSetReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCalendarHomeSetReadValue", "URL: " + URL);
        // The owner document's XML is written only at trace level, and only when the element
        // belongs to a document.
        if (Element.OwnerDocument != null) {
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCalendarHomeSetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
        }
      }
      SBXMLCore.TElXMLDOMDocument Doc;
      SBStringList.TElStringList HrefList = new SBStringList.TElStringList();
      try {
        // The backend fills HrefList. An empty list adds no children, but Success is still set to
        // true after the loop.
        ACLOptions.PrincipalBackend.GetPrincipalCalendarHomeSet(URL, HrefList);
		    Doc = Element.OwnerDocument;
        for (int i = 0, ii = HrefList.Count; i < ii; i++) {
          // The new elements are created by the element's own owner document in the "DAV:"
          // namespace, and AppendPrefix supplies the qualified name. This lets them be appended to
          // Element.
          SBXMLCore.TElXMLDOMElement NewEl = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "href"));
          NewEl.TextContent = HrefList[i];
          Element.AppendChild(NewEl);
        }
      }
      finally      {
        // HrefList is freed even when the backend or a DOM call throws. In that case the exception
        // skips the Success assignment below, and Success keeps its incoming value.
        object TMPVoidVar1 = HrefList; SBUtils.__Global.FreeAndNil(ref TMPVoidVar1); HrefList = (SBStringList.TElStringList)TMPVoidVar1;
      }

      Success = true;
    }

    /// <summary>
    /// Asks FOnQueryQuota for the available byte count. Both counters start at 0, so a handler that
    /// leaves Available untouched yields "0". Without a handler, the largest long value,
    /// 9223372036854775807, is reported.
    /// </summary>
    protected internal void DoQuotaAvailableReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      long Available = 0, Used = 0;
      if (FOnQueryQuota != null) {
        FOnQueryQuota(this, ref Available, ref Used);
        Value = SBStrUtils.__Global.IntToStr(Available);
      }
      else {
        Value = SBStrUtils.__Global.IntToStr(9223372036854775807);
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoQuotaAvailableReadValue", "Value: " + Value);
      }
    }

    /// <summary>
    /// Uses the same quota event as the available-quota handler but reports Used, with "0" when no
    /// handler is assigned. The event is raised once per property read, so reading both quota
    /// properties calls the handler twice.
    /// </summary>
    protected internal void DoQuotaUsedReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      long Available = 0, Used = 0;
      if (FOnQueryQuota != null) {
        FOnQueryQuota(this, ref Available, ref Used);
        Value = SBStrUtils.__Global.IntToStr(Used);
      }
      else {
        Value = SBStrUtils.__Global.IntToStr(0);
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoQuotaUsedReadValue", "Value: " + Value);
      }
    }

    /// <summary>
    /// Reports the Win32 attribute bits as a decimal integer. DoReadProperty is tried first; if it
    /// sets Success, its value is returned immediately and the trailing log is skipped. Only
    /// otherwise is the file system adapter queried.
    /// </summary>
    protected internal void DoWin32FileAttributesReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32FileAttributesReadValue", "URL: " + URL);
      }
      DoReadProperty(Sender, URL, NS, Name, ref Value, Element, ref Success);
      if (Success) {
        return;
      }

      SBCustomFSAdapter.TElVFSEntryInformation EI = new SBCustomFSAdapter.TElVFSEntryInformation();
      try {
        // A zero result from GetEntryInformation is treated as success. Any other code sets
        // Success to false and leaves Value as the earlier DoReadProperty call left it.
        if (FFSAdapter.GetEntryInformation(URL, EI) == 0) {
          Value = SBStrUtils.__Global.IntToStr(EI.Attributes);
          Success = true;
        }
        else {
          Success = false;
        }
      }
      finally      {
        // The entry information object is owned here and freed whether or not the lookup succeeded
        // or threw.
        object TMPVoidVar2 = EI; SBUtils.__Global.FreeAndNil(ref TMPVoidVar2); EI = (SBCustomFSAdapter.TElVFSEntryInformation)TMPVoidVar2;
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32FileAttributesReadValue", "Value: " + Value);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32FileAttributesReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
      }
    }

    /// <summary>
    /// Follows the same fallback pattern as the attributes handler. It formats the entry's creation
    /// time with Win32DateTimeToStr when DoReadProperty does not supply a value.
    /// </summary>
    protected internal void DoWin32CreationTimeReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32CreationTimeReadValue", "URL: " + URL);
      }
      DoReadProperty(Sender, URL, NS, Name, ref Value, Element, ref Success);
      if (Success) {
        return;
      }

      SBCustomFSAdapter.TElVFSEntryInformation EI = new SBCustomFSAdapter.TElVFSEntryInformation();
      try {
        if (FFSAdapter.GetEntryInformation(URL, EI) == 0) {
          Value = SBWebDAVCommon.__Global.Win32DateTimeToStr(EI.DateCreated);
          Success = true;
        }
        else {
          Success = false;
        }
      }
      finally      {
        object TMPVoidVar3 = EI; SBUtils.__Global.FreeAndNil(ref TMPVoidVar3); EI = (SBCustomFSAdapter.TElVFSEntryInformation)TMPVoidVar3;
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32CreationTimeReadValue", "Value: " + Value);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32CreationTimeReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
      }
    }

    /// <summary>
    /// Follows the same fallback pattern, formatting the entry's last access time with
    /// Win32DateTimeToStr.
    /// </summary>
    protected internal void DoWin32LastAccessTimeReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32LastAccessTimeReadValue", "URL: " + URL);
      }
      DoReadProperty(Sender, URL, NS, Name, ref Value, Element, ref Success);
      if (Success) {
        return;
      }

      SBCustomFSAdapter.TElVFSEntryInformation EI = new SBCustomFSAdapter.TElVFSEntryInformation();
      try {
        if (FFSAdapter.GetEntryInformation(URL, EI) == 0) {
          Value = SBWebDAVCommon.__Global.Win32DateTimeToStr(EI.DateAccessed);
          Success = true;
        }
        else {
          Success = false;
        }
      }
      finally      {
        object TMPVoidVar4 = EI; SBUtils.__Global.FreeAndNil(ref TMPVoidVar4); EI = (SBCustomFSAdapter.TElVFSEntryInformation)TMPVoidVar4;
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32LastAccessTimeReadValue", "Value: " + Value);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32LastAccessTimeReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
      }
    }

    /// <summary>
    /// Follows the same fallback pattern, formatting the entry's last modification time with
    /// Win32DateTimeToStr.
    /// </summary>
    protected internal void DoWin32LastModifiedTimeReadValue(System.Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32LastModifiedTimeReadValue", "URL: " + URL);
      }
      DoReadProperty(Sender, URL, NS, Name, ref Value, Element, ref Success);
      if (Success) {
        return;
      }

      SBCustomFSAdapter.TElVFSEntryInformation EI = new SBCustomFSAdapter.TElVFSEntryInformation();
      try {
        if (FFSAdapter.GetEntryInformation(URL, EI) == 0) {
          Value = SBWebDAVCommon.__Global.Win32DateTimeToStr(EI.DateModified);
          Success = true;
        }
        else {
          Success = false;
        }
      }
      finally      {
        object TMPVoidVar5 = EI; SBUtils.__Global.FreeAndNil(ref TMPVoidVar5); EI = (SBCustomFSAdapter.TElVFSEntryInformation)TMPVoidVar5;
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32LastModifiedTimeReadValue", "Value: " + Value);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWin32LastModifiedTimeReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
      }
    }

    /// <summary>
    /// Pulls incoming bytes from the FOnReceive handler, which may fill Buffer or replace it
    /// through the ref parameter, up to MaxSize bytes. Written is reset to 0 first, so without a
    /// handler the caller sees that nothing was received.
    /// </summary>
    protected internal void DoReceive(System.Object Sender, ref byte[] Buffer, int MaxSize, out int Written)
    {
      Written = 0;
      if (FOnReceive != null) {
        FOnReceive(this, ref Buffer, MaxSize, out Written);
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReceive", "Buffer:");
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReceive", Buffer, 0, MaxSize);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReceive", "Written: " + SBStrUtils.__Global.IntToStr(Written));
      }
    }

    /// <summary>
    /// Logs the outgoing bytes and then hands them to FOnSend. Logging comes first, so the trace
    /// holds the data even if the handler throws. Without a handler, the bytes go nowhere from this
    /// method.
    /// </summary>
    protected internal void DoSend(System.Object Sender, byte[] Buffer)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSend", "Buffer:");
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSend", Buffer, 0, (Buffer == null) ? 0 : Buffer.Length);
      }

      if (FOnSend != null) {
        FOnSend(this, Buffer);
      }
    }

    /// <summary>
    /// Virtual, so a subclass can override it. It logs the error code together with the fatal and
    /// remote flags, then forwards all three to FOnSSLError.
    /// </summary>
    protected internal virtual void DoSSLError(System.Object Sender, int ErrorCode, bool Fatal, bool Remote)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSSLError", "ErrorCode: " + SBStrUtils.__Global.IntToStr(ErrorCode));
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSSLError", "Fatal: " + SBUtils.__Global.SBBoolToStr(Fatal));
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSSLError", "Remote: " + SBUtils.__Global.SBBoolToStr(Remote));
      }

      if (FOnSSLError != null) {
        FOnSSLError(this, ErrorCode, Fatal, Remote);
      }
    }

    /// <summary>
    /// Forwards the open-connection notification without logging.
    /// </summary>
    protected internal void DoOpenConnection(System.Object Sender)
    {
      if (FOnOpenConnection != null) {
        FOnOpenConnection(this);
      }
    }

    /// <summary>
    /// Logs the extension disposition as its integer value, then forwards it to
    /// FOnExtensionsReceived.
    /// </summary>
    protected internal void DoExtensionsReceived(System.Object Sender, SBSSLCommon.TSBSSLExtensionDisposition Disposition)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoExtensionsReceived", "Disposition: " + SBStrUtils.__Global.IntToStr((int) Disposition));
      }

      if (FOnExtensionsReceived != null) {
        FOnExtensionsReceived(this, Disposition);
      }
    }

    /// <summary>
    /// Logs the extension disposition as its integer value, then forwards it to
    /// FOnExtensionsPrepared.
    /// </summary>
    protected internal void DoExtensionsPrepared(System.Object Sender, SBSSLCommon.TSBSSLExtensionDisposition Disposition)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoExtensionsPrepared", "Disposition: " + SBStrUtils.__Global.IntToStr((int) Disposition));
      }

      if (FOnExtensionsPrepared != null) {
        FOnExtensionsPrepared(this, Disposition);
      }
    }

    /// <summary>
    /// Asks FOnKeyNeeded for the key and cipher suite matching Identity. Without a handler, Key and
    /// CipherSuite keep the values the caller passed in. The log records the identity bytes, the
    /// key length and the cipher suite, but not the key bytes.
    /// </summary>
    protected internal void DoKeyNeeded(System.Object Sender, byte[] Identity, ref byte[] Key, ref int CipherSuite)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoKeyNeeded", "Identity:");
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoKeyNeeded", Identity, 0, (Identity == null) ? 0 : Identity.Length);
      }

      if (FOnKeyNeeded != null) {
        FOnKeyNeeded(this, Identity, ref Key, ref CipherSuite);
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoKeyNeeded", "Key length: " + SBStrUtils.__Global.IntToStr((Key == null) ? 0 : Key.Length));
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoKeyNeeded", "CipherSuite: " + SBStrUtils.__Global.IntToStr(CipherSuite));
      }
    }

    /// <summary>
    /// Logs the close reason as its integer value before notifying FOnCloseConnection.
    /// </summary>
    protected internal void DoCloseConnection(System.Object Sender, SBUtils.TSBCloseReason CloseReason)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCloseConnection", "CloseReason: " + SBStrUtils.__Global.IntToStr((int) CloseReason));
      }

      if (FOnCloseConnection != null) {
        FOnCloseConnection(this, CloseReason);
      }
    }

    /// <summary>
    /// Without a handler, Allow keeps the caller's value. The value logged afterwards is the final
    /// decision, whether or not a handler changed it.
    /// </summary>
    protected internal void DoRenegotiationStart(System.Object Sender, bool Safe, ref bool Allow)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoRenegotiationStart", "Safe: " + SBUtils.__Global.SBBoolToStr(Safe));
      }

      if (FOnRenegotiationStart != null) {
        FOnRenegotiationStart(this, Safe, ref Allow);
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoRenegotiationStart", "Allow: " + SBUtils.__Global.SBBoolToStr(Allow));
      }
    }

    /// <summary>
    /// Lets FOnCertificateURLs fill Certificates for the URLs in the extension. With no handler,
    /// the storage is not touched here.
    /// </summary>
    protected internal void DoCertificateURLs(System.Object Sender, SBSSLCommon.TElClientCertURLsSSLExtension URLs, SBCustomCertStorage.TElMemoryCertStorage Certificates)
    {
      if (FOnCertificateURLs != null) {
        FOnCertificateURLs(this, URLs, Certificates);
      }
    }

    /// <summary>
    /// Forwards the ciphers-negotiated notification without logging.
    /// </summary>
    protected internal void DoCiphersNegotiated(System.Object Sender)
    {
      if (FOnCiphersNegotiated != null) {
        FOnCiphersNegotiated(this);
      }
    }

    /// <summary>
    /// Validity is forced to cvInvalid and Reason to 0 before the event is raised. With no handler,
    /// every certificate is therefore reported invalid, and a handler must set Validity itself to
    /// accept one.
    /// </summary>
    protected internal void DoCertificateValidate(System.Object Sender, SBX509.TElX509Certificate Certificate, ref SBX509.TSBCertificateValidity Validity, ref int Reason)
    {
      Validity = SBX509.TSBCertificateValidity.cvInvalid;
      Reason = 0;
      if (FOnCertificateValidate != null) {
        FOnCertificateValidate(this, Certificate, ref Validity, ref Reason);
      }
    }

    /// <summary>
    /// Returns the FOnSRPDbNeeded result, or false when no handler is assigned. The handler fills
    /// N, G, S and V through ref parameters. The trace log writes N, G and S in full but only the
    /// length of V.
    /// </summary>
    protected internal bool DoGetSrpDb(System.Object Sender, string UserName, ref byte[] N, ref byte[] G, ref byte[] S, ref byte[] V)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", "UserName: " + UserName);
      }

      bool Result;
      if (FSRPDbNeeded != null) {
        Result = FSRPDbNeeded(this, UserName, ref N, ref G, ref S, ref V);
      }
      else {
        Result = false;
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", "N:");
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", N, 0, (N == null) ? 0 : N.Length);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", "G:");
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", G, 0, (G == null) ? 0 : G.Length);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", "S:");
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", S, 0, (S == null) ? 0 : S.Length);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", "V length: " + SBStrUtils.__Global.IntToStr((V == null) ? 0 : V.Length));
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGetSrpDb", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
      }

      return Result;
    }

    /// <summary>
    /// Appends a depth-first, pre-order listing of a component tree to Names. Each component
    /// contributes "C:" plus its full path, followed by "P:" plus the path, a slash and the
    /// property name for each of its properties, before its children are visited. For example, a
    /// component with path "/a", property "x" and a child "/a/b" with property "y" yields "C:/a",
    /// "P:/a/x", "C:/a/b", "P:/a/b/y".
    /// </summary>
    protected internal void BuildCompPropList(TElWebDAVComp Comp, SBStringList.TElStringList Names)
    {
      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0 && Comp != null) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildCompPropList", "Comp FullPath: " + Comp.FullPath);
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildCompPropList", "Comp Props Count: " + SBStrUtils.__Global.IntToStr(Comp.Props.Count));
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildCompPropList", "Comp Comps Count: " + SBStrUtils.__Global.IntToStr(Comp.Comps.Count));
      }

      string BasePath = Comp.FullPath;
      // Names is appended to and never cleared, so entries already in the list are kept ahead of
      // the new ones.
      Names.Add("C:" + BasePath);
      for (int i = 0, ii = Comp.Props.Count; i < ii; i++) {
        Names.Add("P:" + BasePath + "/" + Comp.Props[i]);
      }

      for (int i = 0, ii = Comp.Comps.Count; i < ii; i++) {
        // Each child is cast with as and recursed into with the same Names list. Every recursion
        // level also writes the whole accumulated list to the trace log.
        BuildCompPropList(Comp.Comps[i] as TElWebDAVComp, Names);
      }

      if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int)0 && Names != null) {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildCompPropList", "Names: " + SBStrUtils.__Global.IntToStr(Names.Count));
        for (int i = 0, ii = Names.Count; i < ii; i++) {
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildCompPropList", Names[i]);
        }
      }
    }

  }
}
