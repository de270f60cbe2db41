/*
 * Handles the WebDAV methods MKCOL, GET, HEAD, OPTIONS, DELETE and PUT. Each handler reads the
 * parsed request from FCurrentRequest and any body from FData, and reports through DoStatusCode,
 * FCurrentResponse headers, the FResponse stream or the FRespXML error text. The handlers ask the
 * file-system adapter FFSAdapter about existence, type and storage, and keep per-resource metadata
 * through GetProperty(...).Read and Write. All handlers except PUT and the PROPFIND forwarder
 * check DoGetUserPrivileges and call ReportNeedPrivileges when a required bit is missing. The
 * shared lock list FGlobalLockList is always bracketed by Enter and Done. GET sends its own
 * headers and data and completes the response; the others only set status, headers and body text
 * here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SBArray;
using SBASN1;
using SBASN1Tree;
using SBAsyncSocket;
using SBCardCalTools;
using SBClientServer;
using SBCMSCommon;
using SBConstants;
using SBCryptoTools;
using SBCRL;
using SBCustomCertStorage;
using SBCustomFSAdapter;
using SBDateTime;
using SBDHCommon;
using SBDigitalSignature;
using SBDSACommon;
using SBDSAKeyFormat;
using SBDumper;
using SBECCommon;
using SBECDHKeyFormat;
using SBEncryptionAlgorithm;
using SBHTTPSCommon;
using SBHTTPSServer;
using SBHTTPUtils;
using SBLDAP;
using SBLDAPCommon;
using SBLists;
using SBMacCommon;
using SBMessages;
using SBParamList;
using SBPKCS10;
using SBPublicKeyCertificate;
using SBRandom;
using SBRDN;
using SBRSA;
using SBRSACommon;
using SBRSAKeyFormat;
using SBSMIMEMessages;
using SBSRP;
using SBStringList;
using SBStrUtils;
using SBSymmetricCrypto;
using SBUtils;
using SBVCard;
using SBWebDAVCalDAV;
using SBWebDAVCardDAV;
using SBWebDAVCommon;
using SBWebDAVServer;
using SBX509;
using SBX509Ext;
using SBXMLCharsets;
using SBXMLCore;
using SBXMLUtils;
using SBUtils._Includes;

namespace SBWebDAVServer
{
    public partial class TElWebDAVServer : SBBaseClasses.TElTransportControlBase
    {
        /// <summary>
        /// Parameterless entry point that forwards to the ProcessPropfindReq overload with a null
        /// first argument and false.
        /// </summary>
        protected internal void ProcessPropfindReq()
        {
            ProcessPropfindReq(null, false);
        }

        /// <summary>
        /// Creates a collection at the request URL. A plain MKCOL has no body. With CardDAV and
        /// AllowExtendedMkCol enabled, a body may also set properties and mark the new collection
        /// as an address book. Standard properties are written right after the directory is made,
        /// and a failed body-processing step removes the directory again.
        /// </summary>
        protected internal void ProcessMkColReq()
        {
            TElWebDAVProperty prop = default;
            int errcode = 0;
            bool exists = false;
            bool forbidden = false;
            string parentURL;
            string path;
            int privs = 0;
            bool isEmpty;
            bool deleteNecessary = false;
            bool success = false;

            // The debug trace is written only when a dumper is installed and its level is not
            // zero; the other handlers use the same guard.
            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer",
                    "SBWebDAVServer", "TElWebDAVServer", "ProcessMkColReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
            }

            // A body counts as present only when FData holds at least one byte; this flag chooses
            // between plain and extended MKCOL for the rest of the method.
            isEmpty = FData.Length <= 0;

            if (!CardDAVOptions.UseCardDAV && !isEmpty)
            {
                /* WebDAV dictates that MKCOLs with bodies must be treated as malformed */
                DoStatusCode(400);
                return;
            }

            // With CardDAV on, a body is accepted only when AllowExtendedMkCol is set; otherwise
            // the request gets 403 rather than the 400 used without CardDAV.
            if (CardDAVOptions.UseCardDAV && !isEmpty)
            {
                /* MKCOLs with bodies must also be forbidden by CardDAV unless the implementation provides an
                 extended MKCOL API */
                if (!CardDAVOptions.AllowExtendedMkCol)
                {
                    DoStatusCode(403);
                    return;
                }
            }

            // When ResourceExists reports true, something already sits at the URL and the method
            // answers 405 without creating anything.
            if (ResourceExists(FCurrentRequest.URL, ref exists))
            {
                DoStatusCode(405);
                return;
            }

            // Creating a member needs bit 8 on the parent collection, not on the new URL; if
            // DoGetUserPrivileges returns false, no check is made and creation proceeds.
            parentURL = SBWebDAVCommon.__Global.URLExtractParent(FCurrentRequest.URL);

            try
            {
                if (DoGetUserPrivileges(parentURL, ref privs))
                {
                    if ((privs & 8) != 8)
                    {
                        ReportNeedPrivileges(parentURL, 8);
                        return;
                    }
                }
            }
            finally
            {
                // The finally releases the parent URL string on both the refusal path and the
                // normal path.
                SBUtils.__Global.ReleaseString(ref parentURL);
            }

            // For extended MKCOL only, each ancestor path is checked: CurrentPath gets the split
            // segments and a count from 1 to the number of segments, and any resulting path that
            // is a directory flagged forbidden stops the request with 403.
            if (!isEmpty)
            {
                string[] parts = null;

                parts = SBStrUtils.__Global.StringSplit(FCurrentRequest.URL, '/', true);
                if (parts != null)
                {
                    for (int i = 0; i < parts.Length; i++)
                    {
                        path = CurrentPath(parts, i + 1);
                        if (ResourceType(path, ref exists, ref forbidden) == TSBFileType.sftDirectory && forbidden)
                        {
                            DoStatusCode(403);
                            return;
                        }
                        SBUtils.__Global.ReleaseString(ref path);
                    }
                }
            }

            // The directory is made before the body is parsed, so body errors below must undo it;
            // the flag set after success drives that cleanup.
            errcode = FFSAdapter.DirectoryMake(FCurrentRequest.URL);
            if (errcode != 0)
            {
                // Only adapter error code 103427 maps to 409 Conflict; every other non-zero code
                // becomes 500.
                if (errcode == 103427)
                {
                    DoStatusCode(409);
                    return;
                }
                else
                {
                    DoStatusCode(500);
                    return;
                }
            }

            // From here on, any return inside the extended-MKCOL block removes the new directory
            // in its finally; a plain MKCOL never reaches that block, so its directory stays.
            deleteNecessary = true;

            // Four DAV: properties are written for every new collection: a fixed directory content
            // type, the request's Content-Language header, a random 20-character ETag, and the
            // last URL segment as display name.
            prop = GetProperty("DAV:", "getcontenttype");
            prop.Write(FCurrentRequest.URL, "httpd/unix-directory");
            prop = GetProperty("DAV:", "getcontentlanguage");
            prop.Write(FCurrentRequest.URL, SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Content-Language"));
            prop = GetProperty("DAV:", "getetag");
            prop.Write(FCurrentRequest.URL, SBWebDAVCommon.__Global.GenerateRandomStr(20));
            prop = GetProperty("DAV:", "displayname");
            prop.Write(FCurrentRequest.URL, SBWebDAVCommon.__Global.URLExtractResourceName(FCurrentRequest.URL));

            // Plain MKCOL ends here with 201; the extended path sets 201 again only after its
            // response document is built.
            DoStatusCode(201);

            if (!isEmpty)
            {
                TElXMLDOMDocument doc = null, respDoc = null;
                TElXMLCodec utw8Codec = null;
                TElXMLDOMNode root = null, parent, child, chld, respRoot, respNode;
                SBLists.ArrayList bypassProperties = null;
                TElStringList bypassValues = null;

                // All five helper objects are created inside the try so the finally frees
                // whichever were allocated, and removes the directory while the flag is still set.
                try
                {
                    doc = new TElXMLDOMDocument();
                    respDoc = new TElXMLDOMDocument();
                    utw8Codec = new TElXMLUTF8Codec();
                    // The response document is later saved with this codec, so it is UTF-8 without
                    // a byte-order mark.
                    utw8Codec.WriteBOM = false;
                    bypassProperties = new SBLists.ArrayList();
                    bypassValues = new TElStringList();
                    try
                    {
                        // A body that fails to parse as XML yields 400, unless
                        // DefaultExceptionHandler asks for the exception to be rethrown.
                        doc.LoadFromStream(FData);
                    }
                    catch (Exception E)
                    {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
                        DoStatusCode(400);
                        return;
                    }

                    root = doc.DocumentElement;
                    // The root must be the mkcol element in the DAV: namespace; a missing root or
                    // any other name or namespace is 400.
                    if (root == null || root.LocalName != "mkcol" || root.NamespaceURI != "DAV:")
                    {
                        DoStatusCode(400);
                        return;
                    }

                    // The reply root is built up front; the per-property result element from
                    // BuildPropertySetResponse is appended to it at the end.
                    respRoot = respDoc.CreateElementNS("DAV:", AppendPrefix("DAV:", "mkcol-response"));
                    respDoc.AppendChild(respRoot);

                    // A set child is mandatory, and its prop child must contain resourcetype;
                    // either missing gives 400.
                    child = SBXMLUtils.__Global.FindChildElementByLocalName(root as TElXMLDOMElement, "set");
                    if (child == null)
                    {
                        DoStatusCode(400);
                        return;
                    }

                    if (child != null)
                    {
                        child = SBXMLUtils.__Global.FindChildElementByLocalName(child as TElXMLDOMElement, "prop");
                        parent = SBXMLUtils.__Global.FindChildElementByLocalName(child as TElXMLDOMElement, "resourcetype");
                        if (parent == null)
                        {
                            DoStatusCode(400);
                            return;
                        }

                        // The resourcetype must contain both a DAV: collection and a CardDAV
                        // addressbook element; lacking either one gives 400, so this path only
                        // creates address books.
                        if (SBXMLUtils.__Global.FindChildElement(parent as TElXMLDOMElement, "collection", "DAV:", "D") == null ||
                            SBXMLUtils.__Global.FindChildElement(parent as TElXMLDOMElement, "addressbook", "urn:ietf:params:xml:ns:carddav", "C") == null)
                        {
                            DoStatusCode(400);
                            return;
                        }

                        // Walks every element under prop and collects the properties still to be
                        // applied; text and other non-element nodes are skipped.
                        chld = child.FirstChild;
                        while (chld != null)
                        {
                            if (!(chld is TElXMLDOMElement))
                            {
                                chld = chld.NextSibling;
                                continue;
                            }
                            prop = GetProperty(chld.NamespaceURI, chld.LocalName);

                            // DAV: properties that are protected, or that were already written
                            // above (language, ETag, display name), are left out of the list.
                            if (prop != null && SBStrUtils.__Global.StringEquals(prop.NS, "DAV:") &&
                                (prop.Protect ||
                                SBStrUtils.__Global.StringEquals(prop.Name, "getcontentlanguage") ||
                                SBStrUtils.__Global.StringEquals(prop.Name, "getetag") ||
                                SBStrUtils.__Global.StringEquals(prop.Name, "displayname")))
                            {
                                // we're bypassing this element - it's either a protected one or already set above
                                chld = chld.NextSibling;
                                continue;
                            }

                            // The two lists stay index-aligned: entry n of bypassValues is the
                            // inner XML of the element that yielded property n of
                            // bypassProperties.
                            bypassProperties.Add(prop);
                            bypassValues.Add((chld as TElXMLDOMElement).InnerXML);
                            chld = chld.NextSibling;
                        }
                    }

                    // When an address-book handler is attached, it receives the URL with a
                    // trailing slash and the current principal; a false result gives 500, and the
                    // finally removes the directory.
                    if (CardDAVOptions.FOnSetAsAddressBook != null)
                    {
                        CardDAVOptions.FOnSetAsAddressBook(this, SBWebDAVCommon.__Global.URLAddPostfixSlash(FCurrentRequest.URL), FPrincipal, ref success);
                        if (!success)
                        {
                            DoStatusCode(500);
                            return;
                        }
                    }

                    // The collected properties and their XML values are applied and reported in
                    // one element under mkcol-response, which is then serialized into FResponse.
                    respNode = BuildPropertySetResponse(respDoc, FCurrentRequest.URL, bypassProperties, bypassValues);
                    respRoot.AppendChild(respNode);

                    respDoc.SaveToStream(FResponse, 0, utw8Codec);

                    DoStatusCode(201);
                    // Clearing the flag only after the response is saved keeps the directory on
                    // success and removes it on any earlier exit.
                    deleteNecessary = false;
                }
                finally
                {
                    if (deleteNecessary)
                        FFSAdapter.DirectoryRemove(FCurrentRequest.URL);

                    // FreeAndNil takes a ref object, so each typed local is copied to an object
                    // temporary and assigned back afterwards; the same pattern appears in every
                    // handler.
                    object Temp_1 = doc;
                    SBUtils.__Global.FreeAndNil(ref Temp_1);
                    doc = (TElXMLDOMDocument)Temp_1;
                    object Temp_2 = respDoc;
                    SBUtils.__Global.FreeAndNil(ref Temp_2);
                    respDoc = (TElXMLDOMDocument)Temp_2;
                    object Temp_3 = utw8Codec;
                    SBUtils.__Global.FreeAndNil(ref Temp_3);
                    utw8Codec = (TElXMLCodec)Temp_3;
                    object Temp_4 = bypassProperties;
                    SBUtils.__Global.FreeAndNil(ref Temp_4);
                    bypassProperties = (SBLists.ArrayList)Temp_4;
                    object Temp_5 = bypassValues;
                    SBUtils.__Global.FreeAndNil(ref Temp_5);
                    bypassValues = (TElStringList)Temp_5;
                }
            }
        }

        /// <summary>
        /// Serves a file's content for GET, either whole (200) or as a single byte range (206). It
        /// sends headers and data itself in buffer-sized pieces, and always completes the response
        /// and closes the file in its finally block.
        /// </summary>
        protected internal void ProcessGetReq()
        {
            object file = null;
            TElWebDAVProperty prop = default;
            byte[] data = null;
            long dataLeft;
            string tempS = null;
            int readBytes;
            int errorCode = 0;
            string URL;
            bool flCanProceed;
            bool exists = false;
            int privs = 0;

            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer",
                    "SBWebDAVServer", "TElWebDAVServer", "ProcessGetReq", "FCurrentRequest Connection: " + FCurrentRequest.Connection);

            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer",
                    "SBWebDAVServer", "TElWebDAVServer", "ProcessGetReq", "FCurrentRequest URL: " + FCurrentRequest.URL);


            DateTime date = default;
            long start = 0;
            // A Connection: CLOSE header is remembered here, and the finally closes the connection
            // after the response; SetResponseHeaders may also change this flag.
            bool closeAfterwards = SBStrUtils.__Global.StringEquals(FCurrentRequest.Connection, "CLOSE");

            // The read-privilege check sits before the try, so a refusal here returns without the
            // finally and does not call ResponseComplete.
            if (DoGetUserPrivileges(FCurrentRequest.URL, ref privs))
            {
                if ((privs & __Global.wdpRead) != __Global.wdpRead)
                {
                    ReportNeedPrivileges(FCurrentRequest.URL, __Global.wdpRead);
                    return;
                }
            }

            try
            {
                flCanProceed = true;

                // The URL is copied so the FOnBeforeDownload handler can redirect the download to
                // another path or veto it; every later step uses this copy.
                URL = FCurrentRequest.URL;
                if (FOnBeforeDownload != null)
                {
                    FOnBeforeDownload(this, ref URL, ref flCanProceed);
                }
                if (!flCanProceed)
                {
                    DoStatusCode(403);
                    SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                    return;
                }

                /* Check resource and resource type */
                if (!ResourceExists(URL, ref exists))
                {
                    DoStatusCode(404);
                    SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                    return;
                }

                // Any existing resource that is not a plain file, such as a directory, is answered
                // with 204 and no body.
                if (ResourceType(URL) != TSBFileType.sftFile)
                {
                    DoStatusCode(204);
                    SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                    return;
                }

                /* Get and check last-modified header */
                if (!SBUtils.__Global.IsEmptyDateTime(FCurrentRequest.IfModifiedSince))
                {
                    prop = GetProperty("DAV:", "getlastmodified");
                    if (prop == null || !prop.Read(URL, ref tempS))
                    {
                        DoStatusCode(500);
                        SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                        return;
                    }
                    date = SBHTTPSCommon.TElHTTPUtils.HTTPTimeToDateTime(tempS);
                    if (SBUtils.__Global.DateTimeCompare(date, FCurrentRequest.IfModifiedSince) < 0)
                    {
                        DoStatusCode(304);
                        SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                        return;
                    }
                }

                /* Get resource type and length */
                prop = GetProperty("DAV:", "getcontenttype");
                // The stored content type is used when present; otherwise the response falls back
                // to text/plain.
                if (prop != null && prop.Read(URL, ref tempS))
                {
                    FCurrentResponse.ContentType = tempS;
                }
                else
                {
                    FCurrentResponse.ContentType = "text/plain";
                }

                prop = GetProperty("DAV:", "getcontentlength");
                // The stored getcontentlength is required; it supplies the byte count to send, so
                // a missing value is 500 rather than a guess.
                if (prop == null || !prop.Read(URL, ref tempS))
                {
                    DoStatusCode(500);
                    SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                    return;
                }
                dataLeft = SBStrUtils.__Global.StrToInt64(tempS);
                SBUtils.__Global.ReleaseString(ref tempS);

                // Only the first range in AcceptRanges is served. As these branches treat it, -2
                // marks a missing bound. For a 1000-byte file, a suffix range of 100 has start -2
                // and end 100, giving bytes 900 to 999. An open range from 500 has end -2, giving
                // 500 to 999.
                if (__Global.RangePresent(FCurrentRequest))
                {
                    start = FCurrentRequest.AcceptRanges.get_RangeStart(0);
                    long end = FCurrentRequest.AcceptRanges[0];
                    if (start == -2L)
                    {
                        start = dataLeft - end;
                        end = dataLeft - 1;
                    }
                    else if (end == -2L)
                    {
                        end = dataLeft - 1;
                    }

                    FCurrentResponse.ContentRangeStart = start;
                    FCurrentResponse.ContentRangeEnd = end;
                    // The full size is -1 while the range is unchecked, so a 416 reply carries no
                    // total; it is set to the real length only after CheckRange passes.
                    FCurrentResponse.ContentRangeFullSize = -1;

                    if (!__Global.CheckRange(FCurrentRequest, dataLeft))
                    {
                        DoStatusCode(416);
                        SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                        return;
                    }
                    FCurrentResponse.ContentRangeFullSize = dataLeft;
                    // The byte count becomes the range length: for 900 to 999 that is 999 - 900 +
                    // 1 = 100.
                    dataLeft = end - start + 1;
                    DoStatusCode(206);
                }
                else
                {
                    DoStatusCode(200);
                }

                /* Open resource */
                if (FFSAdapter.FileOpen(URL, 1u, TSBFileShareMode.ssmDenyWrite, ref file) != 0)
                {
                    DoStatusCode(404);
                    SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                    return;
                }

                // For a range request, the file is positioned at the range start; a negative seek
                // result resets the full size to -1 and answers 416.
                if (__Global.RangePresent(FCurrentRequest))
                {
                    if (FFSAdapter.FileSeek(file, start, TSBFileSeekOrigin.sfsoBegin) < 0)
                    {
                        FCurrentResponse.ContentRangeFullSize = -1;
                        DoStatusCode(416);
                        SendResponseHeaders(FCurrentRequest, FCurrentResponse);
                        return;
                    }
                }

                // Headers go out before any data, with ContentLength set to the remaining byte
                // count, which is the range length for 206.
                SetResponseHeaders(ref closeAfterwards);
                FCurrentResponse.ContentLength = dataLeft;
                SendResponseHeaders(FCurrentRequest, FCurrentResponse);

                // The buffer never exceeds FSendBufferSize or the bytes still owed. For 10000
                // bytes and a 4096-byte buffer, reads are 4096, 4096 and 1808, then the buffer
                // shrinks to zero length.
                SBUtils.__Global.SetLength(ref data, (int)Math.Min(dataLeft, FSendBufferSize));

                /* Send data in chunks of the buffer size until the end of the resource */
                do
                {
                    // The loop ends when the adapter reports zero bytes read. A read error after
                    // the headers were sent only sets 500 and leaves the loop; the finally still
                    // closes the file and completes the response.
                    readBytes = FFSAdapter.FileRead(file, data, 0, data != null ? data.Length : 0, ref errorCode);
                    if (errorCode != 0)
                    {
                        DoStatusCode(500);
                        return;
                    }

                    if (readBytes > 0)
                    {
                        FHTTPSServer.SendResponseData(data, 0, readBytes);
                        dataLeft -= readBytes;
                        SBUtils.__Global.SetLength(ref data, (int)Math.Min(dataLeft, FSendBufferSize));
                    }
                }
                while (readBytes != 0);

                // FOnTransferFinished fires only after the loop ends without a read error.
                if (FOnTransferFinished != null)
                {
                    FOnTransferFinished(this);
                }
            }
            finally
            {
                // This cleanup runs for every exit inside the try, including the early 403, 404,
                // 416 and 500 replies.
                if (file != null)
                {
                    FFSAdapter.FileClose(file);
                }
                FHTTPSServer.ResponseComplete();
                SBUtils.__Global.ReleaseArray(ref data);
                if (closeAfterwards)
                    FHTTPSServer.Close(false);
            }
        }

        /// <summary>
        /// Answers HEAD with status and headers only. A directory gets a fixed directory content
        /// type. A file gets its stored length and content type, with text/plain when no type is
        /// stored.
        /// </summary>
        protected internal void ProcessHeadReq()
        {
            string temp = null;
            TElWebDAVProperty prop = default;
            bool exists = false;
            int privs = 0;

            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer",
                    "SBWebDAVServer", "TElWebDAVServer", "ProcessHeadReq", "FCurrentRequest URL: " + FCurrentRequest.URL);

            // Existence is checked before privileges here, so a client without read rights still
            // learns whether the URL exists.
            if (!ResourceExists(FCurrentRequest.URL, ref exists))
            {
                DoStatusCode(404);
                return;
            }

            if (DoGetUserPrivileges(FCurrentRequest.URL, ref privs))
            {
                if ((privs & __Global.wdpRead) != __Global.wdpRead)
                {
                    ReportNeedPrivileges(FCurrentRequest.URL, __Global.wdpRead);
                    return;
                }
            }

            DoStatusCode(200);
            if (ResourceType(FCurrentRequest.URL) == TSBFileType.sftDirectory)
            {
                FCurrentResponse.ContentType = "httpd/unix-directory";
            }
            else
            {
                prop = GetProperty("DAV:", "getcontentlength");
                // The length header is set only when getcontentlength can be read; otherwise
                // ContentLength is left as it was.
                if (prop.Read(FCurrentRequest.URL, ref temp))
                {
                    FCurrentResponse.ContentLength = SBStrUtils.__Global.StrToInt64(temp);
                }

                prop = GetProperty("DAV:", "getcontenttype");
                if (prop.Read(FCurrentRequest.URL, ref temp))
                {
                    FCurrentResponse.ContentType = temp;
                }
                else
                {
                    FCurrentResponse.ContentType = "text/plain";
                }
                SBUtils.__Global.ReleaseString(ref temp);
            }
        }

        /// <summary>
        /// Answers OPTIONS by advertising the supported methods in an Allow header and the
        /// compliance classes in a DAV header, both driven by the server's current configuration.
        /// </summary>
        protected internal void ProcessOptionsReq()
        {
            bool exists = false;
            string tempS;
            int privs = 0;

            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer",
                    "SBWebDAVServer", "TElWebDAVServer", "ProcessOptionsReq", "FCurrentRequest URL: " + FCurrentRequest.URL);

            if (!ResourceExists(FCurrentRequest.URL, ref exists))
            {
                DoStatusCode(404);
                return;
            }

            if (DoGetUserPrivileges(FCurrentRequest.URL, ref privs))
            {
                if ((privs & __Global.wdpRead) != __Global.wdpRead)
                {
                    ReportNeedPrivileges(FCurrentRequest.URL, __Global.wdpRead);
                    return;
                }
            }

            // The MS-Author-Via header is added only in FMSCompatible mode.
            if (FMSCompatible)
            {
                FCurrentResponse.CustomHeaders.Add("MS-Author-Via: DAV");
            }

            tempS = "Allow: OPTIONS,PUT,POST,GET,HEAD,DELETE,PROPFIND,PROPPATCH,COPY,MOVE,LOCK,UNLOCK";
            // REPORT and ACL are advertised only when ACL is enabled and a principal backend is
            // set; the same pair of conditions adds access-control below.
            if (ACLOptions.UseACL && ACLOptions.PrincipalBackend != null)
            {
                tempS += ",REPORT,ACL";
            }
            if (CalDAVOptions.UseCalDAV)
            {
                tempS += ",MKCALENDAR";
            }
            FCurrentResponse.CustomHeaders.Add(tempS);
            SBUtils.__Global.ReleaseString(ref tempS);

            // Class 2 is listed only when a global lock list exists, so a server without one
            // advertises classes 1 and 3.
            if (FGlobalLockList != null)
            {
                tempS = "DAV: 1,2,3";
            }
            else
            {
                tempS = "DAV: 1,3";
            }

            if (ACLOptions.UseACL && ACLOptions.PrincipalBackend != null)
            {
                tempS += ",access-control";
            }

            if (CalDAVOptions.UseCalDAV)
            {
                tempS += ",calendar-access";
            }

            // CardDAV adds a separate DAV header for extended-mkcol, in addition to appending
            // addressbook to the main DAV header.
            if (CardDAVOptions.UseCardDAV)
            {
                FCurrentResponse.CustomHeaders.Add("DAV: extended-mkcol");
                tempS += ",addressbook";
            }

            FCurrentResponse.CustomHeaders.Add(tempS);
            SBUtils.__Global.ReleaseString(ref tempS);
            DoStatusCode(200);
        }

        /// <summary>
        /// Deletes a file, or a directory with everything beneath it, after checking existence,
        /// parent privileges, the Depth header and locks. Items that are locked or fail to delete
        /// are reported in a 207 multistatus body built in FRespXML; with none, the reply is 204.
        /// </summary>
        protected internal void ProcessDeleteReq()
        {
            TElWebDAVLock lck = null;
            TSBWebDAVDepth depth = default;
            SBLists.ArrayList l = null;
            TElStringList parts = default;
            TElVFSEntryInformationList subDirs = default;
            string parentURL = default;
            string tempS = null;
            int errcode = 0;
            bool exists = false;
            int privs = 0;

            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer",
                    "SBWebDAVServer", "TElWebDAVServer", "ProcessDeleteReq", "FCurrentRequest URL: " + FCurrentRequest.URL);

            parts = new TElStringList();

            try
            {
                // A false return from ResourceExists means 404; a true return that also sets the
                // flag gives 403, so only resources reported without the flag are deleted.
                if (!ResourceExists(FCurrentRequest.URL, ref exists))
                {
                    DoStatusCode(404);
                    return;
                }

                if (exists)
                {
                    DoStatusCode(403);
                    return;
                }

                parentURL = SBWebDAVCommon.__Global.URLExtractParent(FCurrentRequest.URL);
                // Deleting needs bit 16 on the parent collection, as for MKCOL creation; without a
                // privileges answer from DoGetUserPrivileges no check is made.
                if (DoGetUserPrivileges(parentURL, ref privs))
                {
                    if ((privs & 16) != 16)
                    {
                        ReportNeedPrivileges(parentURL, 16);
                        return;
                    }
                }

                if (ResourceType(FCurrentRequest.URL) == TSBFileType.sftDirectory)
                {
                    /* To process deletion in one step we need to generate a list
                     of all subdirectories and files in the specified directory
                     and all its child directories. */
                    /* Now we are choosing directories and files to be deleted. */

                    try
                    {
                        // A Depth header that StrToDepth cannot parse, for example a missing one,
                        // is treated as infinity rather than rejected.
                        depth = SBWebDAVCommon.__Global.StrToDepth(SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Depth"));
                    }
                    catch (Exception E)
                    {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
                        depth = TSBWebDAVDepth.wddInfinity;
                    }


                    /* A DELETE on a collection is only accepted with infinite depth;
                     any other depth is reported as 400 (Bad Request). */

                    if (depth != TSBWebDAVDepth.wddInfinity)
                    {
                        DoStatusCode(400);
                        return;
                    }

                    // The collection itself is listed with a trailing slash, and each descendant
                    // is listed under that prefix, with directories also ending in a slash.
                    parts.Add(SBWebDAVCommon.__Global.URLAddPostfixSlash(FCurrentRequest.URL));

                    try
                    {
                        // Enumeration is recursive with the pattern *, so the list covers every
                        // entry below the collection; an enumeration error stops the request with
                        // 500 before anything is removed.
                        errcode = FFSAdapter.EnumDirectoryEntries(FCurrentRequest.URL, "*", true, out subDirs);
                        if (errcode != 0)
                        {
                            DoStatusCode(500);
                            return;
                        }

                        if (subDirs != null)
                        {
                            for (int i1 = 0, loopTo = subDirs.Count - 1; i1 <= loopTo; i1++)
                            {
                                if (subDirs[i1].FileType == TSBFileType.sftDirectory)
                                {
                                    parts.Add(SBWebDAVCommon.__Global.URLAddPostfixSlash(FCurrentRequest.URL) + SBWebDAVCommon.__Global.URLFixSlashes(subDirs[i1].FullName) + "/");
                                }
                                else
                                {
                                    parts.Add(SBWebDAVCommon.__Global.URLAddPostfixSlash(FCurrentRequest.URL) + SBWebDAVCommon.__Global.URLFixSlashes(subDirs[i1].FullName));
                                }
                            }
                        }
                    }
                    finally
                    {
                        object Temp_1 = subDirs;
                        SBUtils.__Global.FreeAndNil(ref Temp_1);
                        subDirs = (TElVFSEntryInformationList)Temp_1;
                    }

                    /* We want to delete resources in order from child directories upwards. */
                    parts.Sort(new TURLDeleteCompare());
                }
                else
                {
                    parts.Add(FCurrentRequest.URL);
                }

                /* Now actually delete resources*/
                /* Check locks first */
                if (FGlobalLockList != null)
                {
                    // The If header carries the client's lock tokens, and UnlockURL checks them
                    // under the lock-list guard. On success, only locks whose URL equals the
                    // request URL are removed from the global list; a failure replies with the
                    // error code UnlockURL returned.
                    tempS = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "If");

                    FGlobalLockList.Enter(false);

                    try
                    {
                        // UnlockURL receives FRespXML by reference, so any text it adds becomes
                        // part of the multistatus body assembled below.
                        if (UnlockURL(FCurrentRequest.URL, tempS, ref l, ref lck, ref errcode, ref FRespXML))
                        {
                            for (int i1 = 0, loopTo1 = l.Count - 1; i1 <= loopTo1; i1++)
                            {
                                if ((l[i1] as TElWebDAVLock).URL == FCurrentRequest.URL)
                                {
                                    FGlobalLockList.Remove(l[i1] as TElWebDAVLock);
                                }
                            }
                        }
                        else
                        {
                            DoStatusCode(errcode);
                            return;
                        }
                    }
                    finally
                    {
                        FGlobalLockList.Done();
                        object Temp_1 = l;
                        SBUtils.__Global.FreeAndNil(ref Temp_1);
                        l = (SBLists.ArrayList)Temp_1;
                    }
                }

                // Each item is deleted in sorted order. An item held by a lock rooted outside the
                // request URL, as URLChild decides, is recorded as 423 with lock-token-submitted
                // and skipped. A failed delete is recorded as 500, and the loop goes on with the
                // rest.
                for (int i1 = 0, loopTo2 = parts.Count - 1; i1 <= loopTo2; i1++)
                {
                    lck = URLLocked(parts[i1]);
                    if (lck != null && !SBWebDAVCommon.__Global.URLChild(lck.URL, FCurrentRequest.URL))
                    {
                        FRespXML = FRespXML + "<d:response><d:href>" + lck.URL + "</d:href><d:status>HTTP/1.1 423 Locked</d:status><d:error><d:lock-token-submitted/></d:error></d:response>";
                    }
                    else if (ResourceDelete(parts[i1]) != 0)
                    {
                        FRespXML = FRespXML + "<d:response><d:href>" + parts[i1] + "</d:href><d:status>HTTP/1.1 500 Internal Server Error</d:status></d:response>";
                    }
                }

                // Any recorded text, whether from UnlockURL or from the loop, turns the reply into
                // a 207 multistatus document; an empty buffer means every item was removed and the
                // reply is 204.
                tempS = FRespXML;
                int tempForEndVar = tempS != null ? tempS.Length : 0;
                if (tempForEndVar > 0)
                {
                    FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><d:multistatus xmlns:d=\"DAV:\">"
                     + FRespXML + "</d:multistatus>";
                    DoStatusCode(207);
                }
                else
                {
                    DoStatusCode(204);
                }
            }
            finally
            {
                // The item list and both strings are released on every exit, including the early
                // 404, 403 and 400 replies.
                object Temp_3 = parts;
                SBUtils.__Global.FreeAndNil(ref Temp_3);
                parts = (TElStringList)Temp_3;
                SBUtils.__Global.ReleaseString(ref tempS);
                SBUtils.__Global.ReleaseString(ref parentURL);
            }
        }

        /// <summary>
        /// Finishes a PUT whose body has been collected in FData. Address and calendar objects are
        /// validated before WritePutData stores them, and each failed check sets an XML error and
        /// status 423. When the status is still 201 at the end, the hash becomes the ETag. The
        /// finally block closes FCurrentFile and ends use of FCurrentLock.
        /// </summary>
        protected internal void ProcessPutReq()
        {
            TElWebDAVProperty prop = default;
            byte[] outHash;
            string tempS;

            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer",
                "SBWebDAVServer", "TElWebDAVServer", "ProcessPutReq", "FCurrentRequest URL: " + FCurrentRequest.URL);

            // Status 201 is set first and acts as the success marker: each validation failure
            // replaces it, and the ETag step below runs only while it is still 201.
            DoStatusCode(201);
            try
            {
            // With FSkipData set, the body, hash and ETag steps are all bypassed, but the finally
            // cleanup still runs.
            if (!FSkipData)
            {
                if (FPutVCard)
                {
                    /* Check max resource size */
                    if ((CardDAVOptions.MaxResourceSize > 0) && (FData.Length > CardDAVOptions.MaxResourceSize))
                    {
                        FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:carddav\"><C:max-resource-size/></D:error>";
                        DoStatusCode(423);
                        return;
                    }

                    // FData is rewound before each pass (hashing, parsing and writing) because
                    // each pass reads the stream to its end.
                    FData.Position = 0;
                    FCurrentHash.UpdateStream(FData, 0);

                    /* Check and validate VCard */
                    FData.Position = 0;
                    TElVCard vcard = new TElVCard();
                    try
                    {
                        try
                        {
                            vcard.LoadFromStream(FData);
                        }
                        catch (EElVCardCalError E)
                        {
                            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                                SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPutReq", E);
                            // A parse error with ErrorCode 1 is reported as
                            // supported-address-data; any other parse error is reported as
                            // valid-address-data.
                            if (E.ErrorCode == 1)
                            {
                                FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:carddav\"><C:supported-address-data/></D:error>";
                            }
                            else
                            {
                                FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:carddav\"><C:valid-address-data/></D:error>";
                            }

                            DoStatusCode(423);
                            return;
                        }

                        /* Check UID uniqueness */
                        if (vcard["UID"] != null && (CardDAVOptions.FOnCheckUIDUniqueness != null))
                        {
                            bool unique = false;
                            CardDAVOptions.FOnCheckUIDUniqueness(this, FPutURL, FPrincipal, vcard["UID"], ref unique);
                            if (!unique)
                            {
                                FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:carddav\"><C:no-uid-conflict/></D:error>";
                                DoStatusCode(423);
                                return;
                            }
                        }
                    }
                    finally
                    {
                        // The parsed card is only used for validation and is freed here; the raw
                        // bytes in FData are what get stored.
                        object Temp_1 = vcard;
                        SBUtils.__Global.FreeAndNil(ref Temp_1);
                        vcard = (TElVCard)Temp_1;
                    }

                    FData.Position = 0;
                    WritePutData(FData);
                }
                else if (FPutCal)
                {
                    /* Check max resource size */
                    if ((CalDAVOptions.MaxResourceSize > 0) && (FData.Length > CalDAVOptions.MaxResourceSize))
                    {
                        FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:caldav\"><C:max-resource-size/></D:error>";
                        DoStatusCode(423);
                        return;
                    }

                    FData.Position = 0;
                    FCurrentHash.UpdateStream(FData, 0);

                    /* Check and validate Calendar object */
                    FData.Position = 0;
                    TElVCalendar vcal = new TElVCalendar();
                    try
                    {
                        try
                        {
                            vcal.LoadFromStream(FData);
                        }
                        catch (EElVCardCalError E)
                        {
                            if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
                                SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPutReq", E);
                            if (E.ErrorCode == 1)
                            {
                                FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:caldav\"><C:supported-address-data/></D:error>";
                            }
                            else
                            {
                                FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:caldav\"><C:valid-address-data/></D:error>";
                            }

                            DoStatusCode(423);
                            return;
                        }

                        /* Check UID uniqueness */
                        if (vcal["UID"] != null && CalDAVOptions.FOnCheckUIDUniqueness != null)
                        {
                            bool unique = false;
                            CalDAVOptions.FOnCheckUIDUniqueness(this, FPutURL, FPrincipal, vcal["UID"], ref unique);
                            if (!unique)
                            {
                                FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:caldav\"><C:no-uid-conflict/></D:error>";
                                DoStatusCode(423);
                                return;
                            }
                        }

                        /* Check min/max date-time */
                        int dtr = CheckDateTimeLimits(vcal);
                        if (dtr != 0)
                        {
                            string t;
                            if (dtr < 0)
                                t = "min-date-time";
                            else
                                t = "max-date-time";
                            FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:caldav\"><C:" + t + "/></D:error>";
                            DoStatusCode(423);
                            return;
                        }

                        /* Check attendees per instance */
                        int cnt = 0;
                        // The attendee count is compared directly with MaxAttendeesPerInstance,
                        // and any count above it is refused.
                        GetAttendeeCount(vcal, ref cnt);
                        if (cnt > CalDAVOptions.MaxAttendeesPerInstance)
                        {
                            FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\" xmlns:C=\"urn:ietf:params:xml:ns:caldav\"><C:max-attendees-per-instance/></D:error>";
                            DoStatusCode(423);
                            return;
                        }
                    }
                    finally
                    {
                        object Temp_2 = vcal;
                        SBUtils.__Global.FreeAndNil(ref Temp_2);
                        vcal = (TElVCalendar)Temp_2;
                    }

                    FData.Position = 0;
                    WritePutData(FData);
                }

                // WritePutData or an earlier step may have changed the status, so the ETag is
                // computed, stored and sent only when the status is still 201.
                if (FCurrentResponse.StatusCode == 201)
                {
                    outHash = FCurrentHash.Finish();
                    prop = GetProperty("DAV:", "getetag");
                    // The same string is stored as the getetag property of FPutURL and sent in a
                    // quoted ETag header, so later reads of the property match the header.
                    tempS = SBUtils.__Global.BinaryToString(outHash);
                    prop.Write(FPutURL, tempS);
                    if (FOnTransferFinished != null)
                    {
                        FOnTransferFinished(this);
                    }
                    FCurrentResponse.CustomHeaders.Add("ETag: \"" + tempS + "\"");
                    SBUtils.__Global.ReleaseString(ref tempS);
                    SBUtils.__Global.ReleaseArray(ref outHash);
                }
            }
            }
            finally
            {
                // FCurrentFile is closed and cleared on every exit so the next request does not
                // reuse the handle.
                if (FCurrentFile != null)
                {
                    FFSAdapter.FileClose(FCurrentFile);
                    FCurrentFile = null;
                }

                // The current lock's use count is ended under the lock-list guard, with Done in a
                // finally so the guard is released even if EndUse throws.
                if (FGlobalLockList != null && FCurrentLock != null)
                {
                    FGlobalLockList.Enter(false);
                    try
                    {
                        FCurrentLock.EndUse();
                    }
                    finally
                    {
                        FGlobalLockList.Done();
                    }
                }
            }
        }
    }
}
