/*
 * Part of a WebDAV server class: the fields hold configuration, event handlers and the state of
 * the request being served, and the methods answer lock, existence and type questions about a URL
 * and carry out delete, copy and empty-file creation through the file-system adapter. Lock
 * questions go to the server-wide lock list, and unlock requests are checked by parsing the lock
 * token into an If header that EvaluateIfHeader and UnlockTokenProvided then test. ResourceType
 * and ResourceExists add principal, address-book and calendar flags from the ACL, CardDAV and
 * CalDAV options. Each method writes debug lines to the global dumper when one is set and its
 * level is not ddlNo. Methods return adapter codes or HTTP-style statuses such as 201, 207, 400,
 * 412 and 500.
 */
using System;
using System.IO;
using SBCustomFSAdapter;
using SBHTTPSServer;
using SBWebDAVCommon;
using SBBaseClasses;
using SBHashFunction;
using SBHTTPSCommon;
using SBSSLCommon;
using SBSSLServer;
using SBTypes;
using SBUtils;
using SBX509;
using SBStrUtils;
using SBStringList;
using SBLists;
using SBDumper;

namespace SBWebDAVServer
{
public partial class TElWebDAVServer : TElTransportControlBase
{
    protected internal bool FSendHeaders;
    /// <summary>
    /// Storage backend behind every existence check, delete, copy, move and file open below; its
    /// calls return an int code, and ResourceCopy treats any code other than 0 as a failure to pass
    /// straight back.
    /// </summary>
    protected internal SBCustomFSAdapter.TElCustomFileSystemAdapter FFSAdapter;
    protected internal SBHTTPSServer.TElHTTPSServer FHTTPSServer;
    /// <summary>
    /// Server-wide lock store: URLLocked brackets its lookup with Enter and Done, while UnlockURL
    /// calls FindAll on it, so it must be assigned before UnlockURL runs.
    /// </summary>
    protected internal TElWebDAVCustomLockList FGlobalLockList;
    /// <summary>
    /// Namespace-to-prefix table that AppendPrefix reads when building qualified XML element names.
    /// </summary>
    protected internal SBWebDAVCommon.TElWebDAVNamespacePrefixMap FNSMap;
    /// <summary>
    /// Extension-to-MIME-type table; CreateEmptyFile looks here first and falls back to the
    /// request's Content-Type header only when it yields an empty string.
    /// </summary>
    protected internal SBStringList.TElStringList FMIMETypesMap;
    protected internal string FResponseContentType;
    protected internal bool FMSCompatible;
    protected internal string FServerName;
    /// <summary>
    /// Request being served; CreateEmptyFile takes the target URL and the Content-Type and
    /// Content-Language headers from it, so it must be set before that call.
    /// </summary>
    protected internal SBHTTPSServer.TElHTTPServerRequestParams FCurrentRequest;
    protected internal SBHTTPSServer.TElHTTPServerResponseParams FCurrentResponse;
    protected internal SBWebDAVCommon.TElWebDAVLock FCurrentLock;
    protected internal object FCurrentFile;
    protected internal SBHashFunction.TElHashFunction FCurrentHash;
    protected internal long FUploaded;
    protected internal long FUploadLimit;
    protected internal bool FSkipData;
    protected internal bool FPutStarted;
    protected internal string FPutURL;
    protected internal bool FPutVCard;
    protected internal bool FPutCal;
    protected internal MemoryStream FData;
    protected internal MemoryStream FResponse;
    protected internal string FRespXML;
    protected internal int FSendBufferSize;
    protected internal long FDefaultLockTimeout;
    protected internal bool FAllowInfinity;
    protected internal SBLists.ArrayList FPropList;
    protected internal bool FPublishExclusiveLocks;
    protected internal bool FPublishSharedLocks;
    protected internal bool FDeleteWithProperties;
    protected internal TSBWebDAVBeforeRequestEvent FOnBeforeRequest;
    protected internal TSBWebDAVRequestEvent FOnRequest;
    protected internal TSBWebDAVResponseEvent FOnResponse;
    protected internal TSBWebDAVStatusCodeEvent FOnStatusCode;
    protected internal TSBWebDAVBeforeUploadEvent FOnBeforeUpload;
    protected internal TSBWebDAVBeforeDownloadEvent FOnBeforeDownload;
    protected internal TSBWebDAVTransferFinishedEvent FOnTransferFinished;
    protected internal SBHTTPSServer.TSBGetUserDigestAuthInfoEvent FOnGetUserDigestAuthInfo;
    protected internal SBHTTPSServer.TSBVerifyUserAuthInfoEvent FOnVerifyUserAuthInfo;
    protected internal TSBWebDAVQueryQuotaEvent FOnQueryQuota;
    protected internal SBSSLServer.TSBServerSrpDbNeededEvent FSRPDbNeeded;
    protected internal SBUtils.TSBSendEvent FOnSend;
    protected internal SBUtils.TSBReceiveEvent FOnReceive;
    protected internal SBUtils.TSBOpenConnectionEvent FOnOpenConnection;
    protected internal SBTypes.TNotifyEvent FOnCiphersNegotiated;
    protected internal SBUtils.TSBErrorEvent FOnSSLError;
    protected internal SBX509.TSBCertificateValidateEvent FOnCertificateValidate;
    protected internal SBSSLCommon.TSBExtensionsReceivedEvent FOnExtensionsReceived;
    protected internal SBSSLCommon.TSBExtensionsPreparedEvent FOnExtensionsPrepared;
    protected internal SBSSLServer.TSBServerKeyNeededEvent FOnKeyNeeded;
    protected internal SBSSLCommon.TSBRenegotiationStartEvent FOnRenegotiationStart;
    protected internal SBSSLServer.TSBCertificateURLsEvent FOnCertificateURLs;
    protected internal SBUtils.TSBCloseConnectionEvent FOnCloseConnection;
    protected internal string FUsername;
    protected internal TElWebDAVPrincipal FPrincipal;
    protected internal TElWebDAVACLOptions FACLOptions;
    protected internal TElCardDAVOptions FCardDAVOptions;
    protected internal TElCalDAVOptions FCalDAVOptions;
    protected internal bool FUseWellKnownURIs;
    protected internal bool FRedirectToCalendar;
    protected internal bool FRedirectToAddressBook;

    /// <summary>
    /// Returns true when at least one entry of the parsed If header is satisfied, testing each one
    /// through dfr with a Context that carries both this server and the header.
    /// </summary>
    protected internal bool EvaluateIfHeader(TElWebDAVIfHeader Header)
    {
        // Context is built once and passed by ref to dfr for every header entry, so anything dfr
        // stores in it carries over from one entry to the next.
        TElWebDAVServer.jm Context = default(TElWebDAVServer.jm);
        Context.dgo = this;
        Context.Header = Header;
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo) && Context.Header != null)
        {
            // The extra Header != null check only guards these debug lines; the loop below reads
            // Header.Count unconditionally, so callers must pass a header.
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateIfHeader", "Header URL: " + Context.Header.URL);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateIfHeader", "Header Count: " + SBStrUtils.__Global.IntToStr(Context.Header.Count));
        }
        int i;
        bool result = false;
        // Entries are combined with OR. For example, with Count 3, entry 0 false and entry 1 true,
        // the method returns true without testing entry 2; with Count 0 it returns false.
        for (i = 0; i <= Context.Header.Count - 1; i++)
        {
            result = dfr(ref Context, Context.Header[i]);
            if (result)
            {
                // Returning here also skips the result dump below, so that dump line only ever
                // logs a false outcome.
                return result;
            }
        }
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateIfHeader", "Result: " + SBUtils.__Global.SBBoolToStr(result));
        }
        return result;
    }

    /// <summary>
    /// Returns the first lock in LockList whose token appears in an If header list aimed at URL, or
    /// null when there is none; UnlockURL uses the result to decide whether the unlock may proceed.
    /// </summary>
    protected internal SBWebDAVCommon.TElWebDAVLock UnlockTokenProvided(string URL, TElWebDAVIfHeader IfHeader, SBLists.ArrayList LockList)
    {
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockTokenProvided", "URL: " + URL);
            if (IfHeader != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockTokenProvided", "IfHeader URL: " + IfHeader.URL);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockTokenProvided", "IfHeader Count: " + SBStrUtils.__Global.IntToStr(IfHeader.Count));
            }
            if (LockList != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockTokenProvided", "LockList Count: " + SBStrUtils.__Global.IntToStr(LockList.Count));
            }
        }
        int i, j;
        SBWebDAVCommon.TElWebDAVLock Result = null;
        // IfHeader is dereferenced here without a null check, so callers must supply one. Only
        // lists whose URI matches URL under URLComparePaths are searched; lists tagged for other
        // resources are ignored.
        for (i = 0; i <= IfHeader.Count - 1; i++)
        {
            if (SBWebDAVCommon.__Global.URLComparePaths(IfHeader[i].URI, URL))
            {
                for (j = 0; j <= IfHeader[i].Count - 1; j++)
                {
                    // Only conditions whose AType is 0 are looked up; conditions of any other type
                    // are skipped.
                    if (IfHeader[i][j].AType == 0)
                    {
                        // FindLockInList searches LockList for the condition's Value. The first
                        // hit returns at once, so later conditions and later lists are never
                        // examined.
                        Result = __Global.FindLockInList(LockList, IfHeader[i][j].Value);
                        if (Result != null)
                        {
                            return Result;
                        }
                    }
                }
            }
        }
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo) && Result != null)
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockTokenProvided", "Result URL: " + Result.URL);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockTokenProvided", "Result Token: " + Result.Token);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockTokenProvided", "Result Scope: " + SBStrUtils.__Global.IntToStr(((int)Result.Scope)));
        }
        return Result;
    }

    /// <summary>
    /// Returns the first lock that the global list's FindFirst reports for URL, or null when no
    /// lock list is assigned or nothing matches.
    /// </summary>
    protected internal SBWebDAVCommon.TElWebDAVLock URLLocked(string URL)
    {
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "URLLocked", "URL: " + URL);
        }
        object CurSorted = null;
        SBWebDAVCommon.TElWebDAVLock Result;
        if (FGlobalLockList != null)
        {
            // Enter(true) and Done bracket the lookup, and the finally block guarantees Done runs
            // even if FindFirst throws.
            FGlobalLockList.Enter(true);
            try
            {
                // The cursor starts as null, so FindClose still receives a defined value if
                // FindFirst fails before assigning it.
                CurSorted = null;
                Result = FGlobalLockList.FindFirst(ref CurSorted, URL);
            }
            finally
            {
                // The cursor is closed before Done releases the list, so the search handle is
                // never used after the list is left.
                FGlobalLockList.FindClose(CurSorted);
                FGlobalLockList.Done();
            }
        }
        else
        {
            // With no lock list there is nothing to hold locks, so every URL reports as unlocked.
            Result = null;
        }
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo) && Result != null)
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "URLLocked", "Result URL: " + Result.URL);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "URLLocked", "Result Token: " + Result.Token);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "URLLocked", "Result Scope: " + SBStrUtils.__Global.IntToStr(((int)Result.Scope)));
        }
        return Result;
    }

    /// <summary>
    /// Reports whether URL names a file, a directory, a principal collection or a principal;
    /// IsPrincipal is set only in the last case.
    /// </summary>
    protected internal bool ResourceExists(string URL, ref bool IsPrincipal)
    {
        TElWebDAVServer _this = this;
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceExists", "URL: " + URL);
        }
        // IsPrincipal is cleared first, so callers read false whenever the URL is not a principal,
        // including when the method returns true for a file or directory.
        IsPrincipal = false;
        // The checks short-circuit left to right, so the adapter is asked about files before
        // directories, and the principal backend is only consulted when ACL is on and neither was
        // found.
        bool Result = FFSAdapter.FileExists(URL) || FFSAdapter.DirectoryExists(URL) || (_this.ACLOptions.UseACL && _this.ACLOptions.PrincipalBackend.CollectionExists(URL));
        // PrincipalExists is only tried once every other check has failed, so a URL that is both a
        // directory and a principal reports IsPrincipal false.
        if (!Result && _this.ACLOptions.UseACL)
        {
            Result = _this.ACLOptions.PrincipalBackend.PrincipalExists(URL);
            if (Result)
            {
                IsPrincipal = true;
            }
        }
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceExists", "IsPrincipal: " + SBUtils.__Global.SBBoolToStr(IsPrincipal));
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceExists", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
        }
        return Result;
    }

    /// <summary>
    /// Classifies URL through the adapter only. A file takes precedence over a directory, and a URL
    /// that is neither yields sftUnknown; ACL and DAV extensions play no part here.
    /// </summary>
    protected internal TSBFileType ResourceType(string URL)
    {
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceType", "URL: " + URL);
        }
        TSBFileType Result;
        if (FFSAdapter.FileExists(URL))
        {
            Result = TSBFileType.sftFile;
        }
        else if (FFSAdapter.DirectoryExists(URL))
        {
            Result = TSBFileType.sftDirectory;
        }
        else
        {
            Result = TSBFileType.sftUnknown;
        }
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceType", "Result: " + SBStrUtils.__Global.IntToStr(((int)Result)));
        }
        return Result;
    }

    /// <summary>
    /// Convenience overload: it forwards to the three-flag form and throws away the address-book
    /// flag.
    /// </summary>
    protected internal TSBFileType ResourceType(string URL, ref bool IsPrincipal)
    {
        TElWebDAVServer _this = this;
        bool IsAddressBook = false;
        TSBFileType Result = _this.ResourceType(URL, ref IsPrincipal, ref IsAddressBook);
        return Result;
    }

    /// <summary>
    /// Convenience overload: it forwards to the full form and throws away the calendar flag.
    /// </summary>
    protected internal TSBFileType ResourceType(string URL, ref bool IsPrincipal, ref bool IsAddressBook)
    {
        TElWebDAVServer _this = this;
        bool IsCalendar = false;
        TSBFileType Result = _this.ResourceType(URL, ref IsPrincipal, ref IsAddressBook, ref IsCalendar);
        return Result;
    }

    /// <summary>
    /// Full classification. The basic file type comes from the adapter, then principal,
    /// address-book and calendar flags are added according to the ACL, CardDAV and CalDAV options.
    /// </summary>
    protected internal TSBFileType ResourceType(string URL, ref bool IsPrincipal, ref bool IsAddressBook, ref bool IsCalendar)
    {
        TElWebDAVServer _this = this;
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceType", "URL: " + URL);
        }
        TSBFileType Result = _this.ResourceType(URL);
        // All three flags are reset before any test, so each one reads false unless a check below
        // sets it.
        IsPrincipal = false;
        IsAddressBook = false;
        IsCalendar = false;
        // Principal lookup only happens for URLs the adapter does not know, so a file or directory
        // is never flagged as a principal.
        if (Result == TSBFileType.sftUnknown && _this.ACLOptions.UseACL)
        {
            IsPrincipal = _this.ACLOptions.PrincipalBackend.PrincipalExists(URL);
        }
        // Address-book and calendar checks apply only to directories; files keep both flags false
        // even when the options are enabled.
        if (Result == TSBFileType.sftDirectory && (_this.CardDAVOptions.UseCardDAV || _this.CalDAVOptions.UseCalDAV))
        {
            if (_this.CardDAVOptions.UseCardDAV)
            {
                // AddressBookURLs is matched with IndexOf against the URL as given, so a listed
                // entry that differs from the URL in any character, such as a trailing slash, is
                // not found.
                IsAddressBook = _this.CardDAVOptions.AddressBookURLs.IndexOf(URL) >= 0;
                // When the list gives no match, the FOnCheckIfAddressBook handler, if assigned,
                // gets the final say and may set the flag through its ref argument.
                if (!IsAddressBook && _this.CardDAVOptions.FOnCheckIfAddressBook != null)
                {
                    _this.CardDAVOptions.FOnCheckIfAddressBook(this, URL, ref IsAddressBook);
                }
            }
            // Calendar detection runs only when the directory is not already an address book and
            // relies solely on FOnCheckIfCalendar. For example, a directory listed in
            // AddressBookURLs never reaches the calendar handler, even with CalDAV enabled.
            if (!IsAddressBook && _this.CalDAVOptions.UseCalDAV && _this.CalDAVOptions.FOnCheckIfCalendar != null)
            {
                _this.CalDAVOptions.FOnCheckIfCalendar(this, URL, ref IsCalendar);
            }
        }
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceType", "IsPrincipal: " + SBUtils.__Global.SBBoolToStr(IsPrincipal));
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceType", "IsAddressBook: " + SBUtils.__Global.SBBoolToStr(IsAddressBook));
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceType", "IsCalendar: " + SBUtils.__Global.SBBoolToStr(IsCalendar));
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceType", "Result: " + SBStrUtils.__Global.IntToStr(((int)Result)));
        }
        return Result;
    }

    /// <summary>
    /// Deletes a file or directory through the adapter and returns the adapter's code; when
    /// DeleteWithProperties is set it also removes URL from every registered property.
    /// </summary>
    protected internal int ResourceDelete(string URL)
    {
        TElWebDAVServer _this = this;
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceDelete", "URL: " + URL);
        }
        int i;
        TElWebDAVProperty p;
        int Result;
        // The file test comes first, matching ResourceType, so a URL the adapter reports as both a
        // file and a directory is deleted as a file.
        if (FFSAdapter.FileExists(URL))
        {
            Result = FFSAdapter.FileDelete(URL);
        }
        else if (FFSAdapter.DirectoryExists(URL))
        {
            Result = FFSAdapter.DirectoryRemove(URL);
        }
        else
        {
            // A URL that is neither a file nor a directory yields 104448 rather than an adapter
            // code.
            Result = 104448;
        }
        // Property removal runs whatever the deletion result was, including when the resource did
        // not exist or the adapter returned an error.
        if (_this.DeleteWithProperties)
        {
            // Each registered property, fetched by index from 0 to PropertiesCount - 1, has its
            // value for URL removed.
            for (i = 0; i <= _this.PropertiesCount - 1; i++)
            {
                p = _this.GetPropertyByIndex(i);
                p.Remove(URL);
            }
        }
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceDelete", "Result: " + SBStrUtils.__Global.IntToStr(Result));
        }
        return Result;
    }

    /// <summary>
    /// Copies or moves one resource from SrcURL to DestURL. Files are handled completely here; a
    /// directory only gets its destination created, and for a move the source is queued in
    /// ToDelete.
    /// </summary>
    protected internal int ResourceCopy(string SrcURL, string DestURL, bool MoveOp, SBStringList.TElStringList ToDelete, bool Overwrite)
    {
        TElWebDAVServer _this = this;
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceCopy", "SrcURL: " + SrcURL);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceCopy", "DestURL: " + DestURL);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceCopy", "MoveOp: " + SBUtils.__Global.SBBoolToStr(MoveOp));
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceCopy", "Overwrite: " + SBUtils.__Global.SBBoolToStr(Overwrite));
        }
        int Result;
        // The source is classified with the adapter-only ResourceType, so principal, address-book
        // and calendar resources are treated as plain files, plain directories or unknown.
        switch (_this.ResourceType(SrcURL))
        {
            case TSBFileType.sftFile:
                // With Overwrite set, an existing destination file is deleted first. Without it,
                // whether an existing destination is replaced is left to the adapter's FileCopy or
                // FileMove.
                if (Overwrite && FFSAdapter.FileExists(DestURL))
                {
                    Result = FFSAdapter.FileDelete(DestURL);
                    if (Result != 0)
                    {
                        // A failed pre-delete returns that adapter code at once, before any copy
                        // or move, and skips the result dump.
                        return Result;
                    }
                }
                if (!MoveOp)
                {
                    Result = FFSAdapter.FileCopy(SrcURL, DestURL);
                }
                else
                {
                    Result = FFSAdapter.FileMove(SrcURL, DestURL);
                }
                break;
            case TSBFileType.sftDirectory:
                // Only the destination directory itself is made; none of the source directory's
                // members are touched here. An existing destination counts as success with code 0.
                if (!FFSAdapter.DirectoryExists(DestURL))
                {
                    Result = FFSAdapter.DirectoryMake(DestURL);
                }
                else
                {
                    Result = 0;
                }
                if (MoveOp)
                {
                    // For a move, the source directory is added to ToDelete instead of being
                    // removed, so ToDelete must be non-null whenever a directory is moved; it is
                    // not used for file moves.
                    ToDelete.Add(SrcURL);
                }
                break;
            default:
                // A source that is neither a file nor a directory yields 104448, the same code
                // ResourceDelete uses for that case.
                Result = 104448;
                break;
        } 
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ResourceCopy", "Result: " + SBStrUtils.__Global.IntToStr(Result));
        }
        return Result;
    }

    /// <summary>
    /// Creates a zero-length file at the current request URL and stores its content type, etag,
    /// display name and content language as DAV: properties. It returns 201 on success and 500 when
    /// the file cannot be opened.
    /// </summary>
    protected internal int CreateEmptyFile()
    {
        TElWebDAVServer _this = this;
        // Dump message
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "CreateEmptyFile", "Creating empty file");
        }
        TElWebDAVProperty p;
        object f = null;
        string ContentType;
        int Result;
        try
        {
            // The file is opened with mode 4u and exclusive sharing, then closed at once without
            // writing, which leaves the file in place. Any code other than 0 aborts with 500
            // before any property is written.
            if (FFSAdapter.FileOpen(FCurrentRequest.URL, 4u, TSBFileShareMode.ssmExclusive, ref f) != 0)
            {
                // Dump result
                if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "CreateEmptyFile", "Result: 500");
                }
                // The return passes through the finally block, so FileClose still runs on this
                // failure path.
                return 500;
            }
        }
        finally
        {
            // FileClose is called even when FileOpen failed, in which case f may still be null.
            FFSAdapter.FileClose(f);
        }
        // The type is looked up in FMIMETypesMap by the URL's extension; for a URL whose extension
        // has no entry, the result is empty and the fallback below applies.
        ContentType = FMIMETypesMap.Value(SBWebDAVCommon.__Global.URLExtractExtension(FCurrentRequest.URL));
        // Treating null and "" alike means a missing map entry falls back to the Content-Type
        // header the client sent.
        if ((ContentType ?? "").Length == 0)
        {
            ContentType = TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Content-Type");
        }
        p = _this.GetProperty("DAV:", "getcontenttype");
        p.Write(FCurrentRequest.URL, ContentType);
        p = _this.GetProperty("DAV:", "getetag");
        // The etag is a fresh random 20-character string, so each newly created empty file gets a
        // different etag.
        p.Write(FCurrentRequest.URL, SBWebDAVCommon.__Global.GenerateRandomStr(20));
        p = _this.GetProperty("DAV:", "displayname");
        // The display name is the resource name taken from the URL itself, not from any request
        // header.
        p.Write(FCurrentRequest.URL, SBWebDAVCommon.__Global.URLExtractResourceName(FCurrentRequest.URL));
        p = _this.GetProperty("DAV:", "getcontentlanguage");
        // Content-Language is copied from the request header as it stands, even when the header is
        // absent.
        p.Write(FCurrentRequest.URL, TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Content-Language"));
        // 201 is reached only after all four properties have been written.
        Result = 201;
        // Dump message
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "CreateEmptyFile", "Result: " + SBStrUtils.__Global.IntToStr(Result));
        }
        return Result;
    }

    /// <summary>
    /// Decides whether the locks on URL may be released using the submitted Token. It returns true
    /// when no lock exists or the token matches a lock and no lock on URL is InUse without being
    /// Unlocked; otherwise StatusCode and XMLStr carry the failure reply.
    /// </summary>
    protected internal bool UnlockURL(string URL, string Token, ref SBLists.ArrayList LockList, ref SBWebDAVCommon.TElWebDAVLock Lock, ref int StatusCode, ref string XMLStr)
    {
        TElWebDAVServer _this = this;
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "URL: " + URL);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "Token: " + Token);
        }
        TElWebDAVIfHeader If;
        int i;
        bool Result = false;
        // All out values are reset first, so a caller always sees a defined Lock, StatusCode and
        // XMLStr, even on the early returns.
        Lock = null;
        StatusCode = 0;
        XMLStr = "";
        // The If header is bound to URL before Token is parsed into it.
        If = new TElWebDAVIfHeader(URL);
        try
        {
            // An empty token skips parsing and evaluation entirely; in that case the method can
            // only succeed when URL holds no locks.
            if (!__Global.EmptyLockToken(Token))
            {
                // A token that does not parse as an If header gives 400 and false.
                if (!If.Process(Token))
                {
                    StatusCode = 400;
                    return Result;
                }
                // A token that parses but that EvaluateIfHeader rejects gives 412 and false.
                if (!_this.EvaluateIfHeader(If))
                {
                    StatusCode = 412;
                    return Result;
                }
            }
            // LockList is replaced with every lock FindAll reports for URL. FGlobalLockList must
            // be assigned here, since this call has no null guard.
            LockList = FGlobalLockList.FindAll(URL);
            // No locks on URL means there is nothing to release, so the method succeeds with
            // StatusCode still 0.
            if (LockList.Count == 0)
            {
                Result = true;
                return Result;
            }
            if (!__Global.EmptyLockToken(Token))
            {
                // Lock is kept even if the checks below set Result back to false, so callers can
                // see which lock the token matched.
                Lock = _this.UnlockTokenProvided(URL, If, LockList);
                Result = Lock != null;
                if (Result)
                {
                    // One lock that is InUse and not Unlocked is enough to refuse. For example, if
                    // the token matches L1 but L2 in the same list is InUse and not Unlocked,
                    // Result becomes false.
                    for (i = 0; i <= LockList.Count - 1; i++)
                    {
                        if ((LockList[i] as SBWebDAVCommon.TElWebDAVLock).InUse && !(LockList[i] as SBWebDAVCommon.TElWebDAVLock).Unlocked)
                        {
                            Result = false;
                            break;
                        }
                    }
                }
            }
            // Any refusal with locks present, including an empty token, builds a 207 multistatus
            // listing every lock in LockList as 423 Locked with lock-token-submitted, the matched
            // lock included.
            if (!Result)
            {
                for (i = 0; i <= LockList.Count - 1; i++)
                {
                    XMLStr = XMLStr + "<d:response><d:href>" + (LockList[i] as SBWebDAVCommon.TElWebDAVLock).URL + "</d:href>" + "<d:status>HTTP/1.1 423 Locked</d:status><d:error><d:lock-token-submitted/></d:error></d:response>";
                }
                // The per-lock responses gathered above are wrapped in one XML declaration and a
                // multistatus root that binds the d prefix to DAV:.
                XMLStr = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" + "<d:multistatus xmlns:d=\"DAV:\">" + XMLStr + "</d:multistatus>";
                StatusCode = 207;
            }
        }
        finally
        {
            // FreeAndNil takes a ref object parameter, and a ref argument must match its parameter
            // type exactly, so the header goes through an object temporary and is assigned back to
            // If as null.
            object tmpRefParam = If;
            SBUtils.__Global.FreeAndNil(ref tmpRefParam);
            If = (TElWebDAVIfHeader)tmpRefParam;
            // Dump result
            if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
            {
                if (LockList != null)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "LockList: " + SBStrUtils.__Global.IntToStr(LockList.Count));
                    for (i = 0; i <= LockList.Count - 1; i++)
                    {
                        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "Item URL: " + (LockList[i] as SBWebDAVCommon.TElWebDAVLock).URL);
                    }
                }
                if (Lock != null)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "Lock URL: " + Lock.URL);
                }
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "StatusCode: " + SBStrUtils.__Global.IntToStr(StatusCode));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "XMLStr: " + XMLStr);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "UnlockURL", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
        }
        return Result;
    }

    /// <summary>
    /// Turns a namespace and local name into a qualified XML name using FNSMap. For example, if the
    /// map gives prefix d for DAV:, then DAV: and displayname become d:displayname.
    /// </summary>
    protected internal string AppendPrefix(string NS, string Name)
    {
        // Dump params
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "AppendPrefix", "NS: " + NS);
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "AppendPrefix", "Name: " + Name);
        }
        string Prefix = FNSMap.GetPrefix(NS);
        string Result;
        // A null or empty prefix leaves the name unqualified, so a namespace missing from the map
        // yields just Name.
        if ((Prefix ?? "").Length > 0)
        {
            Result = Prefix + ":" + Name;
        }
        else
        {
            Result = Name;
        }
        // The prefix is released only after Result has been built from it; Result is a separate
        // string and keeps its value.
        SBUtils.__Global.ReleaseString(ref Prefix);
        // Dump result
        if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNo))
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "AppendPrefix", "Result: " + Result);
        }
        return Result;
    }

}

}
