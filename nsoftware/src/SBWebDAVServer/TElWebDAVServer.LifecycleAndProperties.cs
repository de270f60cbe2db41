/*
 * Runs a WebDAV server on top of an embedded HTTPS server. The constructor builds the inner server
 * and routes its events to the Do* handlers, and Open registers the standard properties and MIME
 * types before starting it. For each request, headers arrive first. DoAfterAuthorization then
 * either prepares a PUT/POST upload or processes and answers a bodyless request at once. Body
 * chunks flow through DoData into IntProcessBodyPart, and DoRequestBodyReceived finishes body
 * requests. FCurrentRequest, FCurrentResponse, FRespXML and FSkipData carry state between these
 * steps, and IsAuthorized, the ACL helpers and the property registry support request processing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using SBUtils;
using SBConstants;
using SBTypes;
using SBX509;
using SBDNUtils;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using SBMIMEUtils;
using SBWebDAVCommon;
using SBCryptoProv;
using SBHashFunction;
using SBSharedResource;
using SBStringList;
using SBDateTime;
using SBDumper;
using SBLists;
using SBStrUtils;
using SBProgress;

namespace SBWebDAVServer
{
    public partial class TElWebDAVServer : SBBaseClasses.TElTransportControlBase
    {
        // TElWebDAVServer

        protected internal void IntProcessBodyPart(byte[] Buffer)
        {
            TElWebDAVServer self = this;
            int r;
            // Counter is passed by reference to FileWrite and comes back as the adapter's status
            // for the write; the code treats zero as success.
            int Counter = 0;
            // The trace block runs only when a dumper exists and its level is not ddlNone; a null
            // buffer is logged with length 0 so the dump call still gets a valid range.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "IntProcessBodyPart", "Buffer:");
                SBDumper.TElDumper dumper = SBDumper.__Global.Dumper;
                SBDumper.TSBDumperDetailLevel Level = SBDumper.TSBDumperDetailLevel.ddlTrace;
                string Sink = "DAVServer";
                string UnitName = "SBWebDAVServer";
                string ClassName = "TElWebDAVServer";
                string FuncName = "IntProcessBodyPart";
                byte[] Data = Buffer;
                int Index = 0;
                int Length = (Buffer != null) ? Buffer.Length : 0;

                dumper.WriteBinary(Level, Sink, UnitName, ClassName, FuncName, Data, Index, Length);
            }

            // Once an error response has been sent for this request, FSkipData makes every later
            // chunk be dropped, so nothing more is buffered, written or hashed.
            if (FSkipData)
                return;

            // Requests that are not a started upload, and vCard or calendar uploads, are kept in
            // memory in FData, which IntBodyReceived rewinds and hands to OnRequest; these bytes
            // bypass the upload limit, the file and the hash.
            if (!FPutStarted || FPutVCard || FPutCal)
            {
                FData.Write(Buffer, 0, (Buffer != null) ? Buffer.Length : 0);
                return;
            }

            // FUploadLimit works as the remaining byte budget for this upload: -1 means unlimited,
            // 0 means exhausted, and a positive value is reduced by each stored chunk.
            int StoreSize = 0;
            if (FUploadLimit == -1)
                StoreSize = (Buffer != null) ? Buffer.Length : 0;
            else if (FUploadLimit == 0)
            {
                // With no budget left, the client gets 507 with the quota error body, the response
                // is sent at once, and FSkipData stops further chunks from being processed.
                self.DoStatusCode(507);
                FRespXML = "<?xml version=\"1.0\"?><error xmlns=\"DAV:\"><quota-not-exceeded/></error>";
                FSkipData = true;
                self.SendResponse();
                return;
            }
            else
            {
                // Only as many bytes as the budget allows are stored. Example: a budget of 1000
                // and a 4096-byte chunk give StoreSize 1000 and a budget of 0, so the other 3096
                // bytes are not written and the next chunk takes the 507 branch.
                StoreSize = (int)(SBUtils.__Global.Min(FUploadLimit, (long)((Buffer != null) ? Buffer.Length : 0)));
                FUploadLimit = FUploadLimit - StoreSize;
            }

            // FileWrite returns how many bytes it wrote; a result that differs from StoreSize is
            // handled as a failed write below.
            r = FFSAdapter.FileWrite(FCurrentFile, Buffer, 0, StoreSize, ref Counter);
            // An adapter status of 103456 is answered like an exhausted budget, with 507 and the
            // quota body. Any other nonzero status, or a short write, gives 500. Both cases set
            // FSkipData before sending.
            if (Counter == 103456)
            {
                self.DoStatusCode(507);
                FRespXML = "<?xml version=\"1.0\"?><error xmlns=\"DAV:\"><quota-not-exceeded/></error>";
                FSkipData = true;
                self.SendResponse();
            }
            else if ((Counter != 0) || (r != StoreSize))
            {
                self.DoStatusCode(500);
                FSkipData = true;
                self.SendResponse();
            }
            else
            {
                // Only the bytes actually stored go into the running hash and FUploaded, so both
                // follow the file contents rather than the raw request body.
                FCurrentHash.Update(Buffer, 0, StoreSize);

                FUploaded = (FUploaded + StoreSize);
            }
        }

        protected internal void IntBodyReceived()
        {
            TElWebDAVServer self = this;

            // FData is rewound so an OnRequest handler reads the buffered body from its first
            // byte.
            FData.Position = 0;
            if (FOnRequest != null)
                FOnRequest(this, FCurrentRequest, FData);

            // Requests are processed here only if they carried a body (positive length or
            // chunked), the user passes IsAuthorized, and no earlier error set FSkipData. Bodyless
            // requests are already answered in DoAfterAuthorization, and this condition keeps them
            // from being answered twice.
            if ((((FCurrentRequest.ContentLength > 0) || FCurrentRequest.Chunked) && self.IsAuthorized()) &&
              !FSkipData)
            {
                self.ProcessRequest();

                self.SendResponse();
            }
        }

        /// <summary>
        /// Headers are forwarded to the inner server only while FSendHeaders is set, which the
        /// constructor turns on. Request fields are logged before forwarding and response fields
        /// after it, each only when the matching object is not null.
        /// </summary>
        protected internal void SendResponseHeaders(SBHTTPSServer.TElHTTPServerRequestParams RequestParameters, SBHTTPSServer.TElHTTPServerResponseParams ResponseParameters)
        {

           if (((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)) &&
              (RequestParameters != null))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "RequestParameters URL: " + RequestParameters.URL);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "RequestParameters AuthMethod: " + RequestParameters.AuthMethod);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "RequestParameters RequireAuth: " + SBUtils.__Global.SBBoolToStr(RequestParameters.RequireAuth));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "RequestParameters Authorization: " + RequestParameters.Authorization);
            }
            if (FSendHeaders)
                FHTTPSServer.SendResponseHeaders(RequestParameters, ResponseParameters);

            if (((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)) &&
              (ResponseParameters != null))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "ResponseParameters Location: " + ResponseParameters.Location);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "ResponseParameters ReasonPhrase: " + ResponseParameters.ReasonPhrase);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "ResponseParameters Server: " + ResponseParameters.Server);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponseHeaders", "ResponseParameters StatusCode: " + SBStrUtils.__Global.IntToStr(ResponseParameters.StatusCode));
            }
        }

        protected internal void DoRequestHeadersReceived(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo, ref bool Accepted)
        {
            TElWebDAVServer self = this;
            // Header handling is delegated to IntProcessHeaders, which can clear Accepted to
            // reject the request.
            self.IntProcessHeaders(RequestInfo, true, ref Accepted);
        }

        protected internal void DoAfterAuthorization(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo, ref bool Accepted)
        {
            TElWebDAVServer self = this;
            // For PUT and POST the upload target is prepared before any body arrives. If
            // InitProcessPutReq fails, the response is sent at once and FSkipData makes
            // IntProcessBodyPart ignore any body that still follows.
            if (((FCurrentRequest.Method == SBHTTPSCommon.THTTPMethod.tmPUT) || (FCurrentRequest.Method == SBHTTPSCommon.THTTPMethod.tmPOST)) &&
                !self.InitProcessPutReq())
            {
                self.SendResponse();
                FSkipData = true;
                return;
            }

            // Requests without a body (no positive length and not chunked) are processed and
            // answered right after authorization, since no body event will follow for them.
            if ((FCurrentRequest.ContentLength <= 0) && !FCurrentRequest.Chunked)
            {
                self.ProcessRequest();

                self.SendResponse();
            }
        }

        protected internal void DoData(System.Object Sender, byte[] Buffer)
        {
            TElWebDAVServer self = this;
            self.IntProcessBodyPart(Buffer);
        }

        protected internal void DoRequestBodyReceived(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo)
        {
            TElWebDAVServer self = this;
            // FCurrentRequest is replaced with the parameters from the body event before
            // IntBodyReceived reads its ContentLength, Chunked and RequireAuth.
            FCurrentRequest = RequestInfo;
            self.IntBodyReceived();
        }

        protected internal void DoStatusCode(int StatusCode)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoStatusCode", "StatusCode: " + SBStrUtils.__Global.IntToStr(StatusCode));
            }
            // The OnStatusCode handler may replace the code through CanModify, and the final value
            // is what lands on FCurrentResponse; a handler that turns 507 into 413 makes the
            // response 413.
            int CanModify = StatusCode;
            if (FOnStatusCode != null)
                FOnStatusCode(this, ref CanModify, FCurrentRequest, FCurrentResponse);
            FCurrentResponse.StatusCode = CanModify;
        }

        protected internal int GetPropertiesCount()
        {
            int Result = FPropList.Count;
            return Result;
        }

        protected internal void DoVerifyUserAuthInfo(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams ReqParams,
            SBHTTPSCommon.TSBHTTPAuthMechanism AuthMechanism, string Username, string AuthInfo, ref bool Accept)
        {
            TElWebDAVServer self = this;
            if (FOnVerifyUserAuthInfo != null)
                FOnVerifyUserAuthInfo(this, ReqParams, AuthMechanism, Username, AuthInfo, ref Accept);

            // Accept is checked after the user handler runs, so the handler can veto or grant. On
            // acceptance the username is kept for IsAuthorized, and with ACL enabled and a backend
            // present the matching principal is looked up for the privilege handlers.
            if (Accept)
            {
                FUsername = Username;
                if (self.ACLOptions.UseACL && (self.ACLOptions.PrincipalBackend != null))
                    FPrincipal = self.ACLOptions.PrincipalBackend.FindPrincipalByName(FUsername);
            }
        }

        protected internal void DoGetUserDigestAuthInfo(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams Params,
            string Username, bool PasswordExpected, ref string AuthInfo, ref bool Accept)
        {
            // A plain pass-through; if no handler is assigned, AuthInfo and Accept keep whatever
            // the inner server passed in.
            if (FOnGetUserDigestAuthInfo != null)
                FOnGetUserDigestAuthInfo(this, Params, Username, PasswordExpected, ref AuthInfo, ref Accept);

        }

        protected internal bool DoGetUserPrivileges(string URL, ref int Privileges)
        {
            TElWebDAVServer self = this;
            // Returns false and leaves Privileges untouched unless ACL is enabled, a principal
            // backend is set and a current-user-privileges handler is assigned. True means the
            // handler was given the chance to fill Privileges for the current principal.
            bool Result = self.ACLOptions.UseACL && (self.ACLOptions.PrincipalBackend != null) && (self.ACLOptions.FOnReadCurrentUserPrivileges != null);
            if (Result)
                self.ACLOptions.FOnReadCurrentUserPrivileges(this, URL, FPrincipal, ref Privileges);

            return Result;
        }

        protected internal bool DoGetSupportedPrivileges(string URL, ref int Privileges)
        {
            TElWebDAVServer self = this;
            // Supported privileges need only ACL with a backend. With no handler assigned, every
            // privilege (wdpAll) is reported as supported.
            bool Result = self.ACLOptions.UseACL && (self.ACLOptions.PrincipalBackend != null);
            if (Result)
            {
                if (self.ACLOptions.FOnReadSupportedPrivileges != null)
                    self.ACLOptions.FOnReadSupportedPrivileges(this, URL, FPrincipal, ref Privileges);
                else
                    Privileges = __Global.wdpAll;
            }

            return Result;
        }

        protected internal void DoGetPrivilegeDescription(short Privilege, ref string Description, ref string Language)
        {
            TElWebDAVServer self = this;

            // Language defaults to "en". The single bits 1 through 128 and the aggregates wdpRead,
            // wdpWrite and wdpAll get built-in English text. Any other value leaves Description as
            // the caller passed it.
            Language = "en";
            if (Privilege == 1)
                Description = "Write properties";
            else if (Privilege == 2)
                Description = "Write resource content";
            else if (Privilege == 4)
                Description = "Write ACL";
            else if (Privilege == 8)
                Description = "Bind";
            else if (Privilege == 16)
                Description = "Unbind";
            else if (Privilege == 32)
                Description = "Read ACL";
            else if (Privilege == 64)
                Description = "Read current user privilege set property";
            else if (Privilege == 128)
                Description = "Unlock resource";
            else if (Privilege == __Global.wdpRead)
                Description = "Read any object";
            else if (Privilege == __Global.wdpWrite)
                Description = "Write any object";
            else if (Privilege == __Global.wdpAll)
                Description = "Any operation";

            // The handler runs after the defaults, so it can override both the description and the
            // language.
            if (self.ACLOptions.FOnGetPrivilegeDescription != null)
                self.ACLOptions.FOnGetPrivilegeDescription(this, Privilege, ref Description, ref Language);
        }

        protected internal bool IsPrivilegeAbstract(short Privilege)
        {
            TElWebDAVServer self = this;
            bool Result = false;
            // A linear scan of the abstract privilege list; a null list counts as empty, and the
            // result is false.
            for (int i = 0; i < ((self.ACLOptions.FAbstractPrivileges != null) ? self.ACLOptions.FAbstractPrivileges.Length : 0); i++)
            {
                if (self.ACLOptions.FAbstractPrivileges[i] == Privilege)
                {
                    Result = true;
                    return Result;
                }
            }

            return Result;
        }

        protected internal void ReportNeedPrivileges(string URL, short Privilege)
        {
            TElWebDAVServer self = this;
            // Builds a DAV error body naming the URL and the privilege element produced by
            // PrivilegeToStr, then sets 403 through DoStatusCode, where OnStatusCode can still
            // change it; the response is not sent here.
            FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:need-privileges><D:resource><D:href>" + URL +
              "</D:href><D:privilege><D:" + __Global.PrivilegeToStr(Privilege) + "/></D:privilege></D:resource></D:need-privileges></D:error>";
            self.DoStatusCode(403);
        }

        protected internal void ReportNeedPrivileges(string[] URLs, short[] Privileges)
        {
            TElWebDAVServer self = this;
            // This variant lists several resources, pairing URLs[i] with Privileges[i], one
            // resource element each. A null URLs array yields an empty need-privileges element
            // with 403.
            FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:need-privileges>";
            if (URLs != null)
                for (int i = 0; i < URLs.Length; i++)
                {
                    FRespXML += "<D:resource><D:href>" + URLs[i] + "</D:href><D:privilege><D:" + __Global.PrivilegeToStr(Privileges[i]) + "/></D:privilege></D:resource>";
                }

            FRespXML += "</D:need-privileges></D:error>";
            self.DoStatusCode(403);
        }

        /// <summary>
        /// Joins the first n entries of Dirs into a path with a leading and a trailing slash.
        /// Example: Dirs {"a","b","c"} with n = 2 gives "/a/b/", and n = 0 gives "/".
        /// </summary>
        protected internal string CurrentPath(string[] Dirs, int n)
        {
            string result = SBStrUtils.__Global.EmptyString;
            for (int i = 0; i < n; i++)
            {
                result = result + "/" + Dirs[i];
            }

            result = result + "/";
            return result;
        }

        protected internal bool IsAuthorized()
        {
            bool HasUser;
            // The result is true when the request needs no authentication, or when it does and a
            // non-empty username was accepted. Example: RequireAuth true with FUsername "" gives
            // false; RequireAuth false gives true whatever the username.
            if (FCurrentRequest.RequireAuth)
            {
                string UserName = FUsername;
                int UserNameLength;
                if (UserName != null)
                    UserNameLength = UserName.Length;
                else
                    UserNameLength = 0;

                HasUser = UserNameLength > 0;
            }
            else
                HasUser = false;

            bool Result = ((!HasUser) ?
                !FCurrentRequest.RequireAuth : true);
            return Result;
        }

        /// <summary>
        /// SSL settings are stored on the inner HTTPS server rather than in fields of this class,
        /// so the write-only properties below reach them only through Control.
        /// </summary>
        protected internal void SetSSLMode(bool Value)
        {
            FHTTPSServer.SSLMode = Value;
        }

        protected internal void SetSSLVersions(short Value)
        {
            FHTTPSServer.SSLVersions = Value;
        }

        protected internal void SetCertStorage(SBCustomCertStorage.TElCustomCertStorage Value)
        {
            FHTTPSServer.CertStorage = Value;
        }

        protected internal void SetClientCertStorage(SBCustomCertStorage.TElCustomCertStorage Value)
        {
            FHTTPSServer.ClientCertStorage = Value;
        }

        protected internal void SetFileSystemAdapter(SBCustomFSAdapter.TElCustomFileSystemAdapter Value)
        {
            // The adapter is used by IntProcessBodyPart for upload writes and by Destroy to close
            // an open file. It is stored but not freed by this class.
            FFSAdapter = Value;
        }

        protected internal void SetGlobalLockList(TElWebDAVCustomLockList Value)
        {
            FGlobalLockList = Value;
        }

        protected internal TElWebDAVProperty GetPropertyByIndex(int Idx)
        {
            TElWebDAVProperty result;
            // The "as" cast yields null when the stored element is not a TElWebDAVProperty.
            result = FPropList[Idx] as TElWebDAVProperty;
            return result;
        }

        public TElWebDAVServer() : base()
        {
            // With FSendHeaders on, SendResponseHeaders forwards to the inner server by default.
            FSendHeaders = true;
            FUsername = SBStrUtils.__Global.EmptyString;
            FData = new System.IO.MemoryStream();
            FResponse = new System.IO.MemoryStream();
            FPropList = new SBLists.ArrayList();
            FHTTPSServer = new SBHTTPSServer.TElHTTPSServer();
            FHTTPSServer.SendForbiddenAuto = false;
            FNSMap = new TElWebDAVNamespacePrefixMap(false);
            FMIMETypesMap = new TElStringList();
            // The upload hash is created with a numeric algorithm identifier and no crypto
            // provider. IntProcessBodyPart feeds it every stored upload byte.
            FCurrentHash = new SBHashFunction.TElHashFunction(28932, (SBCryptoProv.TElCustomCryptoProvider)null);
            FSendBufferSize = 1048576;
            FDefaultLockTimeout = 4100000000L;
            FAllowInfinity = false;
            FPublishExclusiveLocks = false;
            FPublishSharedLocks = true;
            FResponseContentType = "application/xml";
            FMSCompatible = true;
            FServerName = "WebDAV Server";
            FDeleteWithProperties = false;
            // Every inner-server event is routed to a handler on this object. The first four drive
            // the request pipeline (headers, authorization, body chunks, body complete), and the
            // two authentication events feed DoGetUserDigestAuthInfo and DoVerifyUserAuthInfo.
            FHTTPSServer.OnRequestHeadersReceived += DoRequestHeadersReceived;
            FHTTPSServer.OnAfterAuthorization += DoAfterAuthorization;
            FHTTPSServer.OnData += DoData;
            FHTTPSServer.OnRequestBodyReceived += DoRequestBodyReceived;
            FHTTPSServer.OnSend += DoSend;
            FHTTPSServer.OnReceive += DoReceive;
            FHTTPSServer.OnOpenConnection += DoOpenConnection;
            FHTTPSServer.OnCertificateValidate += DoCertificateValidate;
            FHTTPSServer.OnCiphersNegotiated += DoCiphersNegotiated;
            FHTTPSServer.OnSSLError += DoSSLError;
            FHTTPSServer.OnExtensionsReceived += DoExtensionsReceived;
            FHTTPSServer.OnExtensionsPrepared += DoExtensionsPrepared;
            FHTTPSServer.OnKeyNeeded += DoKeyNeeded;
            FHTTPSServer.OnCloseConnection += DoCloseConnection;
            FHTTPSServer.OnRenegotiationStart += DoRenegotiationStart;
            FHTTPSServer.OnCertificateURLs += DoCertificateURLs;
            FHTTPSServer.OnGetSrpDb += DoGetSrpDb;
            FHTTPSServer.OnGetUserDigestAuthInfo += DoGetUserDigestAuthInfo;
            FHTTPSServer.OnVerifyUserAuthInfo += DoVerifyUserAuthInfo;
            FHTTPSServer.SSLMode = false;
            FACLOptions = new TElWebDAVACLOptions();
            FCardDAVOptions = new TElCardDAVOptions();
            FCalDAVOptions = new TElCalDAVOptions();
            FUseWellKnownURIs = true;
        }

        /// <summary>
        /// Frees the owned objects and nils their fields. Each property in FPropList is freed
        /// before the list itself, so the server owns every property accepted by AddProperty. An
        /// upload file still open is closed through the adapter before base.Destroy.
        /// </summary>
        public override void Destroy()
        {
            TElWebDAVProperty Prop;

            object tempObject;
            tempObject = FHTTPSServer;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FHTTPSServer = (SBHTTPSServer.TElHTTPSServer)tempObject;
            tempObject = FData;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FData = (System.IO.MemoryStream)tempObject;
            tempObject = FResponse;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FResponse = (System.IO.MemoryStream)tempObject;
            tempObject = FNSMap;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FNSMap = (TElWebDAVNamespacePrefixMap)tempObject;
            tempObject = FMIMETypesMap;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FMIMETypesMap = (TElStringList)tempObject;
            tempObject = FCurrentHash;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FCurrentHash = (SBHashFunction.TElHashFunction)tempObject;
            SBUtils.__Global.ReleaseString(ref FUsername);
            SBUtils.__Global.ReleaseString(ref FResponseContentType);
            SBUtils.__Global.ReleaseString(ref FServerName);
            SBUtils.__Global.ReleaseString(ref FRespXML);
            tempObject = FACLOptions;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FACLOptions = (TElWebDAVACLOptions)tempObject;
            tempObject = FCardDAVOptions;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FCardDAVOptions = (TElCardDAVOptions)tempObject;
            tempObject = FCalDAVOptions;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FCalDAVOptions = (TElCalDAVOptions)tempObject;
            for (int i = 0; i < FPropList.Count; i++)
            {
                Prop = FPropList[i] as TElWebDAVProperty;
                tempObject = Prop;
                SBUtils.__Global.FreeAndNil(ref tempObject);
                Prop = (TElWebDAVProperty)tempObject;
            }

            tempObject = FPropList;
            SBUtils.__Global.FreeAndNil(ref tempObject);
            FPropList = (SBLists.ArrayList)tempObject;

            if (FCurrentFile != null)
                FFSAdapter.FileClose(FCurrentFile);

            base.Destroy();
        }

        public override void Open()
        {
            TElWebDAVServer self = this;
            // Standard properties and MIME types are registered before the inner server opens, so
            // they exist before the first request can arrive.
            self.SetupStandardProperties();
            self.SetupStandardMimeTypes();
            FHTTPSServer.Open();
        }

        /// <summary>
        /// Opening, feeding data, closing and the active state are all delegated to the inner HTTPS
        /// server.
        /// </summary>
        public override void DataAvailable()
        {
            FHTTPSServer.DataAvailable();
        }

        public override void Close(bool Silent)
        {
            FHTTPSServer.Close(Silent);
        }

        public override bool GetActive()
        {
            bool result = FHTTPSServer.Active;
            return result;
        }

        public bool AddProperty(TElWebDAVProperty Prop)
        {
            TElWebDAVServer self = this;
            bool result;
            // Duplicates are detected by namespace plus name. A duplicate is rejected with false
            // and stays owned by the caller. Otherwise the list takes ownership (Destroy frees it)
            // and the property's namespace is registered in FNSMap.
            if (self.GetProperty(Prop.NS, Prop.Name) == null)
            {
                FPropList.Add(Prop);
                FNSMap.AddNS(Prop.NS);
                result = true;
            }
            else
                result = false;
            return result;
        }

        public TElWebDAVProperty GetProperty(string NS, string Name)
        {
            TElWebDAVProperty result = null;
            // A linear search that compares namespace and name with ordinal, case-sensitive string
            // equality; it returns the first match or null.
            for (int i = 0; i < FPropList.Count; i++)
            {
                if ((((FPropList[i] as TElWebDAVProperty)).NS == NS) && ((FPropList[i] as TElWebDAVProperty)).Name == Name)
                {
                    result = FPropList[i] as TElWebDAVProperty;
                    return result;
                }
            }

            return result;
        }
        public int PropertiesCount
        {
            get
            {
                TElWebDAVServer self = this;
                return self.GetPropertiesCount();
            }
        }

        /// <summary>
        /// Exposes the inner HTTPS server, where the SSL settings set through the write-only
        /// properties below actually live.
        /// </summary>
        public SBHTTPSServer.TElHTTPSServer Control
        {
            get
            {
                return FHTTPSServer;
            }
        }

        public TElWebDAVACLOptions ACLOptions
        {
            get
            {
                return FACLOptions;
            }
        }

        public TElCardDAVOptions CardDAVOptions
        {
            get
            {
                return FCardDAVOptions;
            }
        }

        public TElCalDAVOptions CalDAVOptions
        {
            get
            {
                return FCalDAVOptions;
            }
        }

        public bool SSLMode
        {
            set
            {
                TElWebDAVServer self = this;
                self.SetSSLMode(value);
            }
        }

        public SBCustomCertStorage.TElCustomCertStorage CertStorage
        {
            set
            {
                TElWebDAVServer self = this;
                self.SetCertStorage(value);
            }
        }

        public SBCustomCertStorage.TElCustomCertStorage ClientCertStorage
        {
            set
            {
                TElWebDAVServer self = this;
                self.SetClientCertStorage(value);
            }
        }

        public short SSLVersions
        {
            set
            {
                TElWebDAVServer self = this;
                self.SetSSLVersions(value);
            }
        }

        public SBCustomFSAdapter.TElCustomFileSystemAdapter FileSystemAdapter
        {
            set
            {
                TElWebDAVServer self = this;
                self.SetFileSystemAdapter(value);
            }
        }

        public TElWebDAVCustomLockList GlobalLockList
        {
            set
            {
                TElWebDAVServer self = this;
                self.SetGlobalLockList(value);
            }
        }

        /// <summary>
        /// Lock behaviour settings are write-only here and stored straight into fields for later
        /// request processing.
        /// </summary>
        public long DefaultLockTimeout
        {
            set
            {
                FDefaultLockTimeout = value;
            }
        }

        public bool AllowInfinity
        {
            set
            {
                FAllowInfinity = value;
            }
        }

        public bool PublishExclusiveLocks
        {
            set
            {
                FPublishExclusiveLocks = value;
            }
        }

        public bool PublishSharedLocks
        {
            set
            {
                FPublishSharedLocks = value;
            }
        }

        public bool DeleteWithProperties
        {
            get
            {
                return FDeleteWithProperties;
            }
            set
            {
                FDeleteWithProperties = value;
            }
        }

        /// <summary>
        /// Each event accessor combines or removes delegates on its backing field, so several
        /// handlers can be attached at once. The field is invoked as a multicast delegate.
        /// </summary>
        public event TSBWebDAVBeforeRequestEvent OnBeforeRequest
        {
            add
            {
                FOnBeforeRequest = (TSBWebDAVBeforeRequestEvent)Delegate.Combine(FOnBeforeRequest, value);
            }
            remove
            {
                FOnBeforeRequest = (TSBWebDAVBeforeRequestEvent)Delegate.Remove(FOnBeforeRequest, value);
            }
        }

        /// <summary>
        /// This backing field is the one DoGetUserDigestAuthInfo invokes when the inner server asks
        /// for digest credentials.
        /// </summary>
        public event SBHTTPSServer.TSBGetUserDigestAuthInfoEvent OnGetUserDigestAuthInfo
        {
            add
            {
                FOnGetUserDigestAuthInfo = (SBHTTPSServer.TSBGetUserDigestAuthInfoEvent)Delegate.Combine(FOnGetUserDigestAuthInfo, value);
            }
            remove
            {
                FOnGetUserDigestAuthInfo = (SBHTTPSServer.TSBGetUserDigestAuthInfoEvent)Delegate.Remove(FOnGetUserDigestAuthInfo, value);
            }
        }

        /// <summary>
        /// This backing field is the one DoVerifyUserAuthInfo invokes; its Accept result decides
        /// whether the username and principal are stored.
        /// </summary>
        public event SBHTTPSServer.TSBVerifyUserAuthInfoEvent OnVerifyUserAuthInfo
        {
            add
            {
                FOnVerifyUserAuthInfo = (SBHTTPSServer.TSBVerifyUserAuthInfoEvent)Delegate.Combine(FOnVerifyUserAuthInfo, value);
            }
            remove
            {
                FOnVerifyUserAuthInfo = (SBHTTPSServer.TSBVerifyUserAuthInfoEvent)Delegate.Remove(FOnVerifyUserAuthInfo, value);
            }
        }

        public event TSBWebDAVQueryQuotaEvent OnQueryQuota
        {
            add
            {
                FOnQueryQuota = (TSBWebDAVQueryQuotaEvent)Delegate.Combine(FOnQueryQuota, value);
            }
            remove
            {
                FOnQueryQuota = (TSBWebDAVQueryQuotaEvent)Delegate.Remove(FOnQueryQuota, value);
            }
        }

        public event SBUtils.TSBSendEvent OnSend
        {
            add
            {
                FOnSend = (SBUtils.TSBSendEvent)Delegate.Combine(FOnSend, value);
            }
            remove
            {
                FOnSend = (SBUtils.TSBSendEvent)Delegate.Remove(FOnSend, value);
            }
        }

        public event SBUtils.TSBReceiveEvent OnReceive
        {
            add
            {
                FOnReceive = (SBUtils.TSBReceiveEvent)Delegate.Combine(FOnReceive, value);
            }
            remove
            {
                FOnReceive = (SBUtils.TSBReceiveEvent)Delegate.Remove(FOnReceive, value);
            }
        }

        public event SBUtils.TSBOpenConnectionEvent OnOpenConnection
        {
            add
            {
                FOnOpenConnection = (SBUtils.TSBOpenConnectionEvent)Delegate.Combine(FOnOpenConnection, value);
            }
            remove
            {
                FOnOpenConnection = (SBUtils.TSBOpenConnectionEvent)Delegate.Remove(FOnOpenConnection, value);
            }
        }

        public event SBX509.TSBCertificateValidateEvent OnCertificateValidate
        {
            add
            {
                FOnCertificateValidate = (SBX509.TSBCertificateValidateEvent)Delegate.Combine(FOnCertificateValidate, value);
            }
            remove
            {
                FOnCertificateValidate = (SBX509.TSBCertificateValidateEvent)Delegate.Remove(FOnCertificateValidate, value);
            }
        }

        public event SBTypes.TNotifyEvent OnCiphersNegotiated
        {
            add
            {
                FOnCiphersNegotiated = (SBTypes.TNotifyEvent)Delegate.Combine(FOnCiphersNegotiated, value);
            }
            remove
            {
                FOnCiphersNegotiated = (SBTypes.TNotifyEvent)Delegate.Remove(FOnCiphersNegotiated, value);
            }
        }

        public event SBUtils.TSBErrorEvent OnSSLError
        {
            add
            {
                FOnSSLError = (SBUtils.TSBErrorEvent)Delegate.Combine(FOnSSLError, value);
            }
            remove
            {
                FOnSSLError = (SBUtils.TSBErrorEvent)Delegate.Remove(FOnSSLError, value);
            }
        }

        public event SBSSLCommon.TSBExtensionsReceivedEvent OnExtensionsReceived
        {
            add
            {
                FOnExtensionsReceived = (SBSSLCommon.TSBExtensionsReceivedEvent)Delegate.Combine(FOnExtensionsReceived, value);
            }
            remove
            {
                FOnExtensionsReceived = (SBSSLCommon.TSBExtensionsReceivedEvent)Delegate.Remove(FOnExtensionsReceived, value);
            }
        }

        public event SBSSLCommon.TSBExtensionsPreparedEvent OnExtensionsPrepared
        {
            add
            {
                FOnExtensionsPrepared = (SBSSLCommon.TSBExtensionsPreparedEvent)Delegate.Combine(FOnExtensionsPrepared, value);
            }
            remove
            {
                FOnExtensionsPrepared = (SBSSLCommon.TSBExtensionsPreparedEvent)Delegate.Remove(FOnExtensionsPrepared, value);
            }
        }

        public event SBSSLServer.TSBServerKeyNeededEvent OnKeyNeeded
        {
            add
            {
                FOnKeyNeeded = (SBSSLServer.TSBServerKeyNeededEvent)Delegate.Combine(FOnKeyNeeded, value);
            }
            remove
            {
                FOnKeyNeeded = (SBSSLServer.TSBServerKeyNeededEvent)Delegate.Remove(FOnKeyNeeded, value);
            }
        }

        public event SBUtils.TSBCloseConnectionEvent OnCloseConnection
        {
            add
            {
                FOnCloseConnection = (SBUtils.TSBCloseConnectionEvent)Delegate.Combine(FOnCloseConnection, value);
            }
            remove
            {
                FOnCloseConnection = (SBUtils.TSBCloseConnectionEvent)Delegate.Remove(FOnCloseConnection, value);
            }
        }

        public event SBSSLCommon.TSBRenegotiationStartEvent OnRenegotiationStart
        {
            add
            {
                FOnRenegotiationStart = (SBSSLCommon.TSBRenegotiationStartEvent)Delegate.Combine(FOnRenegotiationStart, value);
            }
            remove
            {
                FOnRenegotiationStart = (SBSSLCommon.TSBRenegotiationStartEvent)Delegate.Remove(FOnRenegotiationStart, value);
            }
        }
    }
}
