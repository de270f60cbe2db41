/*
 * Wraps a lower-level HTTPS WebDAV transport in file-system-style operations: listing, collection
 * creation, delete, copy, move, rename, property reads and writes, locks, uploads and downloads
 * with append and resume, and principal and address book discovery. Each request method sends its
 * request through that transport and checks the HTTP status. Most methods first point the
 * transport's OutputStream at a fresh memory stream, then parse any multistatus XML reply into
 * objects, properties or error entries, and free the stream. Setting BaseURL rebuilds the server
 * URL, sends OPTIONS to learn the DAV classes and features from the DAV response header, and can
 * go on to read the current user principal and its address book collections. The transport must be
 * assigned before BaseURL or any request, and the request methods throw when it is missing. Local
 * files are opened through a file-system adapter, which is the built-in disk adapter unless
 * another is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBWebDAVCommon;
using SBUtils;
using SBDumper;
using SBHTTPSWebDAVClient;
using SBHTTPSClient;
using SBStrUtils;
using SBStringList;
using SBXMLUtils;
using SBXMLCore;
using SBBaseClasses;
using SBDiskFSAdapter;
using SBCustomFSAdapter;
using SBTypes;

namespace SBWebDAVClient
{
    [SBTypes.PopulateAsyncMethods(true)]
	public class TElWebDAVClient : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Transport used for every request. Its OutputStream, ResponseHeaders and
		/// RequestParameters are shared state: each method sets them up just before a request and
		/// reads them just after it, so headers are inspected before the next request is sent.
		/// </summary>
		protected internal SBHTTPSWebDAVClient.TElHTTPSWebDAVClient FHTTPSWebDAVClient;
		/// <summary>
		/// Base URL after scheme defaulting and AddSlash. DoRedirection overwrites it when no
		/// redirection handler is assigned.
		/// </summary>
		protected internal string FBaseURL;
		protected internal string FServerURL;
		protected internal string FOwner;
		/// <summary>
		/// Set only when List is called with SaveLastURL true. The public List overload always
		/// saves it; the address book scan in ReadCurrentUserPrincipal does not.
		/// </summary>
		protected internal string FLastListedURL;
		/// <summary>
		/// When false, List frees entries whose BackLink flag is set instead of handing them to the
		/// caller.
		/// </summary>
		protected internal bool FIncludeBackLinks;
		/// <summary>
		/// When false, URLEncodeInt returns each URL unchanged, so callers must pass URLs that are
		/// already encoded.
		/// </summary>
		protected internal bool FEncodeURL;
		/// <summary>
		/// Bit mask built by DetectServerFeatures from the DAV header: token "1" sets bit 1, "2"
		/// sets bit 2 and "3" sets bit 4. For example, "1, 2" gives 3.
		/// </summary>
		protected internal short FSupportedClasses;
		protected internal bool FSupportsACL;
		protected internal bool FSupportsAddressBook;
		protected internal bool FSupportsExtendedMkCol;
		protected internal SBCustomFSAdapter.TElCustomFileSystemAdapter FDefaultFSAdapter;
		/// <summary>
		/// Adapter assigned by the caller. While it is null, CurrentFSAdapter returns
		/// FDefaultFSAdapter instead.
		/// </summary>
		protected internal SBCustomFSAdapter.TElCustomFileSystemAdapter FFileSystemAdapter;
		/// <summary>
		/// Clone of the one principal found by ReadCurrentUserPrincipal. It stays null until that
		/// lookup succeeds.
		/// </summary>
		protected internal SBWebDAVClient.TElWebDAVPrincipal FCurrentUserPrincipal;
		protected internal bool FAuthenticated;
		/// <summary>
		/// Set once ReadBaseParameters has parsed the DAV header. ReadCurrentUserPrincipal checks
		/// it so it does not run the detection a second time.
		/// </summary>
		protected internal bool FServerFeaturesDetected;
		/// <summary>
		/// Full URLs of address book collections. ReadCurrentUserPrincipal appends to this list
		/// without clearing it first.
		/// </summary>
		protected internal SBStringList.TElStringList FAddressBookURLs;
		/// <summary>
		/// Optional handler. When it is assigned, it alone decides each redirect and FBaseURL is
		/// left unchanged.
		/// </summary>
		protected internal SBHTTPSClient.TSBHTTPRedirectionEvent FOnRedirection;
		protected internal bool FAllowHashSignInURL;
		/// <summary>
		/// Selects OPTIONS instead of HEAD as the first probe in FileExists and DirectoryExists.
		/// </summary>
		protected internal bool FUseOptionsForExistenceCheck;
		
		/// <summary>
		/// Sends OPTIONS to FBaseURL, discards the body and derives server features from the
		/// reply's DAV headers. A non-success status throws before any feature is read, so
		/// FServerFeaturesDetected stays false in that case.
		/// </summary>
		protected internal void ReadBaseParameters()
		{
            TElWebDAVClient _this = this;

			// Only the class mask is reset here. The boolean feature flags keep any value set by
			// an earlier detection.
			FSupportedClasses = 0;
            System.IO.MemoryStream M = new System.IO.MemoryStream();
			try
			{
				// The body is captured in a throwaway stream. Without this it would land in
				// whatever stream an earlier call left on the transport, such as a download
				// target.
				FHTTPSWebDAVClient.OutputStream = M;
				int N = FHTTPSWebDAVClient.Options(FBaseURL);
                if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

				// Must run before any other request, because DetectServerFeatures reads the
				// transport's current ResponseHeaders.
				_this.DetectServerFeatures();
				FServerFeaturesDetected = true;
			}
			finally
			{
				// FreeAndNil takes an object by reference, so each freed instance goes through an
				// object temporary and the nulled value is copied back.
				object TempObj = M;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				M = (System.IO.MemoryStream)TempObj;
			}
        }

		/// <summary>
		/// Looks up the authenticated principal from the base URL's DAV:current-user-principal
		/// property. When exactly one principal is found, it records that principal, marks the
		/// client authenticated and collects the URLs of the collections under each address book
		/// home set.
		/// </summary>
		protected internal void ReadCurrentUserPrincipal()
		{
            TElWebDAVClient _this = this;
            
            // Uses a depth-zero PROPFIND. ReadProperties throws unless the reply status is exactly
            // 207, so a server without that support makes this method throw.
            SBWebDAVCommon.TElWebDAVPropertyInfo Prop = _this.ReadProperty(FBaseURL, "current-user-principal");
            if (Prop == null)
				return;

            // Debug output only, written when a dumper is present and its level is not none. It
            // has no effect on the result.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "ReadCurrentUserPrincipal", "Prop NS: " + Prop.NS);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "ReadCurrentUserPrincipal", "Prop Name: " + Prop.Name);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "ReadCurrentUserPrincipal", "Prop Value: " + Prop.Value);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "ReadCurrentUserPrincipal", "Prop Status: " + Prop.Status);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "ReadCurrentUserPrincipal", "Prop Hrefs: " + SBStrUtils.__Global.IntToStr(Prop.Hrefs.Count));

				for (int n = 0; n < Prop.Hrefs.Count; n++)
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "ReadCurrentUserPrincipal", Prop.Hrefs[n]);

				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "ReadCurrentUserPrincipal", "Prop Description: " + Prop.Description);
			}
            
            // Gives up when the value mentions "unauthenticated" or when the property has zero or
            // several hrefs. For example, two hrefs return here without setting FAuthenticated.
            // These early returns also skip the feature detection at the end of the method.
            if (SBStrUtils.__Global.StringIndexOf(Prop.Value, "unauthenticated") >= 0 || Prop.Hrefs.Count != 1)
                return;

            SBWebDAVClient.TElWebDAVPrincipalList List = new SBWebDAVClient.TElWebDAVPrincipalList();
            
			try
			{
                // Hrefs may be server-relative. GetFullURL prefixes FServerURL unless the href
                // already starts with "http".
                string URL = _this.GetFullURL(Prop.Hrefs[0]);
                _this.ListPrincipals(URL, List, SBWebDAVCommon.TSBWebDAVDepth.wddZero);

				// A principal is accepted only when exactly one comes back. The entry is cloned
				// because List is freed in the finally block below.
				if (List.Count == 1)
                {
					FCurrentUserPrincipal = List[0].Clone();
					FAuthenticated = true;
					SBWebDAVClient.TElWebDAVObjectList ObjList = default(SBWebDAVClient.TElWebDAVObjectList);
					SBWebDAVClient.TElWebDAVStorageObject CurrObject = default(SBWebDAVClient.TElWebDAVStorageObject);

                    // Each address book home set is listed at depth one with SaveLastURL false, so
                    // FLastListedURL is not disturbed.
                    for (int i = 0; i < FCurrentUserPrincipal.AddressbookHomeSet.Count; i++)
                    {
						ObjList = new SBWebDAVClient.TElWebDAVObjectList();

						try
						{
							URL = _this.GetFullURL(FCurrentUserPrincipal.AddressbookHomeSet[i]);
							_this.List(URL, ObjList, SBWebDAVCommon.TSBWebDAVDepth.wddOne, false);
							SBUtils.__Global.ReleaseString(ref URL);

							for (int j = 0; j < ObjList.Count; j++)
							{
								CurrObject = ObjList[j];

								// Only collections that are not back links are recorded, by their
								// FullURL, and duplicates across home sets are not filtered.
								if (CurrObject.Collection && !CurrObject.BackLink)
									FAddressBookURLs.Add(CurrObject.FullURL);
							}
						}
						finally
						{
							object TempObj = ObjList;
							SBUtils.__Global.FreeAndNil(ref TempObj);
							ObjList = (SBWebDAVClient.TElWebDAVObjectList)TempObj;
						}
                    }
                }
            }
			finally
			{
				object TempObj2 = List;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
				List = (SBWebDAVClient.TElWebDAVPrincipalList)TempObj2;
			}

			// Reached when ReadBaseParameters did not finish. DetectServerFeatures then reads the
			// headers of the most recent PROPFIND sent above, not an OPTIONS reply.
			if (!FServerFeaturesDetected)
            {
                _this.DetectServerFeatures();
            	FServerFeaturesDetected = true;
            }
        }

		/// <summary>
		/// Gathers every DAV response header and splits each value on commas, trimming spaces and
		/// dropping empty tokens. It then maps exact token matches to flags: "1, 2, 3,
		/// access-control" gives FSupportedClasses 7 and FSupportsACL true. Unknown tokens are
		/// ignored, and flags are only ever turned on here.
		/// </summary>
		protected internal void DetectServerFeatures()
		{
            SBStringList.TElStringList Parameters = new SBStringList.TElStringList();
			SBStringList.TElStringList Tokens = default(SBStringList.TElStringList);
			SBStringList.TElStringTokenizer Toker = default(SBStringList.TElStringTokenizer);
			try
			{
				FHTTPSWebDAVClient.GetHeadersByName(FHTTPSWebDAVClient.ResponseHeaders, "DAV", Parameters);
				
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "DetectServerFeatures", "Headers: " + SBStrUtils.__Global.IntToStr(Parameters.Count));

				for (int i = 0; i < Parameters.Count; i++)
				{
					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "DetectServerFeatures", Parameters[i]);

					Toker = new SBStringList.TElStringTokenizer();
					try
					{
						Toker.SourceString = Parameters[i];
						Toker.ReturnEmptyTokens = false;
						Toker.TrimSpaces = true;
						Toker.Delimiters = ",";
						Tokens = Toker.GetAll();

						for (int j = 0; j < Tokens.Count; j++)
						{
							if (Tokens[j] == "1")
								FSupportedClasses |= 1;
							else if (Tokens[j] == "2")
								FSupportedClasses |= 2;
							else if (Tokens[j] == "3")
								FSupportedClasses |= 4;
							else if (Tokens[j] == "addressbook")
								FSupportsAddressBook = true;
							else if (Tokens[j] == "extended-mkcol")
								FSupportsExtendedMkCol = true;
							else if (Tokens[j] == "access-control")
								FSupportsACL = true;
						}
					}
					finally
					{
						// The token list and the tokenizer are freed for each header before the
						// next iteration creates new ones.
						object TempObj = Tokens;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						Tokens = (SBStringList.TElStringList)TempObj;
						TempObj = Toker;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						Toker = (SBStringList.TElStringTokenizer)TempObj;
					}
				}
            }
			finally
			{
				object TempObj3 = Parameters;
				SBUtils.__Global.FreeAndNil(ref TempObj3);
				Parameters = (SBStringList.TElStringList)TempObj3;
			}
        }

		/// <summary>
		/// Every request URL passes through here. When encoding is on, FAllowHashSignInURL is
		/// forwarded to URLEncodeEx, which decides how '#' is treated.
		/// </summary>
		protected internal string URLEncodeInt(string S)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "URLEncodeInt", "S: " + S);

			string Result;
			if (FEncodeURL)
				Result = SBWebDAVCommon.__Global.URLEncodeEx(S, FAllowHashSignInURL);
			else
				Result = S;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "URLEncodeInt", "Result: " + Result);

			return Result;
        }

		/// <summary>
		/// HEAD-based size lookup used when the PROPFIND size cannot be parsed. A non-success HEAD
		/// throws. A missing or empty Content-Length gives -1.
		/// </summary>
		protected internal long GetFileSize2(string URL)
		{
            TElWebDAVClient _this = this;
            
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "GetFileSize2", "URL: " + URL);

            System.IO.MemoryStream M = new System.IO.MemoryStream();
            
            string S = null;
            int N;
            long Result = -1L;
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	N = FHTTPSWebDAVClient.Head(_this.URLEncodeInt(URL));
            	if (!__Global.HTTPSuccess(N))
            		throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

                S = FHTTPSWebDAVClient.GetHeaderByName(FHTTPSWebDAVClient.ResponseHeaders, "Content-Length");
                if (!SBStrUtils.__Global.StringIsEmpty(S))
                {
                    try
                    {
                        Result = SBStrUtils.__Global.StrToInt64(S);
                    }
                    catch (System.Exception E)
                    {
                        // DefaultExceptionHandler decides whether the parse error escapes. When it
                        // returns false, the unparsable header becomes -1.
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                            throw;

                        Result = -1L;
                    }
                }
            }
            finally
            {
                object TempObj = M;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                M = (System.IO.MemoryStream)TempObj;
				S = "";
            }

        	if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "GetFileSize2", "Result: " + SBStrUtils.__Global.IntToStr(Result));
            
            return Result;
        }

		/// <summary>
		/// Returns the assigned adapter, or the default disk adapter while none is assigned. It
		/// never returns null while the constructor's adapter is alive.
		/// </summary>
		protected internal SBCustomFSAdapter.TElCustomFileSystemAdapter CurrentFSAdapter()
		{
            SBCustomFSAdapter.TElCustomFileSystemAdapter Result = default(SBCustomFSAdapter.TElCustomFileSystemAdapter);
			if (FFileSystemAdapter == null)
				Result = FDefaultFSAdapter;
			else
				Result = FFileSystemAdapter;
			return Result;
        }

		/// <summary>
		/// Attached to the transport's OnRedirection in SetHTTPSWebDAVClient. Without a user
		/// handler it accepts every redirect and moves FBaseURL to the new location. FServerURL is
		/// not recomputed, so GetFullURL keeps using the old server.
		/// </summary>
		protected internal void DoRedirection(object Sender, string OldURL, ref string NewURL, ref bool AllowRedirection)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "DoRedirection", "OldURL: " + OldURL);

			if (FOnRedirection != null)
				FOnRedirection(this, OldURL, ref NewURL, ref AllowRedirection);
			else
			{
				FBaseURL = __Global.AddSlash(NewURL);
				AllowRedirection = true;
			}

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "DoRedirection", "NewURL: " + NewURL);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "DoRedirection", "AllowRedirection: " + SBUtils.__Global.SBBoolToStr(AllowRedirection));
			}
        }

		/// <summary>
		/// Lists URL at the given depth with a PROPFIND for the standard properties. It parses each
		/// multistatus response element into a storage object and appends the accepted objects to
		/// the caller's list, which then owns them.
		/// </summary>
		protected internal void List(string URL, SBWebDAVClient.TElWebDAVObjectList Objects, SBWebDAVCommon.TSBWebDAVDepth Depth, bool SaveLastURL)
		{
            TElWebDAVClient _this = this;
            
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "Depth: " + SBStrUtils.__Global.IntToStr((int)Depth));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "SaveLastURL: " + SBUtils.__Global.SBBoolToStr(SaveLastURL));
            }

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            System.IO.MemoryStream M = new System.IO.MemoryStream();
            
            SBWebDAVClient.TElWebDAVMultistatusResponse ResponseDocument = new SBWebDAVClient.TElWebDAVMultistatusResponse();
            SBWebDAVClient.TElWebDAVStorageObject CurrObject;
            
            SBWebDAVCommon.TElWebDAVPropertyInfoList Props = new SBWebDAVCommon.TElWebDAVPropertyInfoList();
			try
			{
                // Recorded before the request, so FLastListedURL changes even when the request
                // then fails.
                if (SaveLastURL)
            		FLastListedURL = __Global.AddSlash(URL);

				// Requests the first ten names of WebDAVStandardProperties (indices 0 to 9), all
				// in the DAV: namespace.
				for (int i = 1; i <= 10; i++)
					Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", SBWebDAVCommon.__Global.WebDAVStandardProperties[i - 1], ""));

            	FHTTPSWebDAVClient.OutputStream = M;
				int N = FHTTPSWebDAVClient.PropFind(_this.URLEncodeInt(URL), Props, false, Depth);

				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

				// Rewinds the captured body before parsing, since the transport left the position
				// at its end.
				M.Position = 0L;

				ResponseDocument.LoadFromStream(M);
				for (int j = 0; j < ResponseDocument.Count; j++)
				{
					// Each object is told the requested URL. The test reads as !ReadFromXML or
					// (!FIncludeBackLinks and BackLink), because && binds tighter than ||.
					// Rejected objects are freed here.
					CurrObject = new SBWebDAVClient.TElWebDAVStorageObject(this, URL);
					if (!CurrObject.ReadFromXML(ResponseDocument[j]) || !FIncludeBackLinks && CurrObject.BackLink)
					{
						object TempObj = CurrObject;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						CurrObject = (SBWebDAVClient.TElWebDAVStorageObject)TempObj;
					}
					else
						Objects.Add(CurrObject);
				}
            }
			finally
			{
				object TempObj2 = M;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
				M = (System.IO.MemoryStream)TempObj2;
				TempObj2 = ResponseDocument;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
				ResponseDocument = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj2;
				TempObj2 = Props;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
				Props = (SBWebDAVCommon.TElWebDAVPropertyInfoList)TempObj2;
			}

			// The summary is logged after cleanup and only when a list was passed in.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Objects != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "Objects: " + SBStrUtils.__Global.IntToStr(Objects.Count));
				for (int i = 0; i < Objects.Count; i++)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "URL: " + Objects[i].URL);
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "FullURL: " + Objects[i].FullURL);
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "DisplayName: " + Objects[i].DisplayName);
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "ParentURL: " + Objects[i].ParentURL);
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVClient", "SBWebDAVClient", "TElWebDAVClient", "List", "CreationDate: " + SBUtils.__Global.DateTimeToString(Objects[i].CreationDate));
				}
			}
        }

		/// <summary>
		/// Public entry point that always records the listed URL in FLastListedURL.
		/// </summary>
		public void List(string URL, SBWebDAVClient.TElWebDAVObjectList Objects, SBWebDAVCommon.TSBWebDAVDepth Depth)
		{
            TElWebDAVClient _this = this;
			_this.List(URL, Objects, Depth, true);
        }

		/// <summary>
		/// Normalises the base URL and derives FServerURL from it. It then probes the server with
		/// OPTIONS and decides whether to look up the current user principal. Setting BaseURL
		/// therefore costs network round trips and can throw.
		/// </summary>
		protected internal void SetBaseURL(string S)
		{
			TElWebDAVClient _this = this;
            
            string P = null;
            string User = null;
            string Pass = null;
            string Host = null;
            string Param = null;
            string Anchor = null;
            string Resource = null;
            
            ushort Port = (ushort)0;
            bool noUnauthorized = false;
            
            // check do we have a valid client reference
            if (FHTTPSWebDAVClient == null)
                throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");
            
            S = SBStrUtils.__Global.StringTrim(S);
            if (!SBStrUtils.__Global.StringStartsWith(S, "http", true))
            {
            	// no protocol specified
            	// defaulting to https if SSL is enabled and http otherwise
            	if (FHTTPSWebDAVClient.SSLEnabled)
            		S = "https://" + S;
            	else
            		S = "http://" + S;
            }

			// The hash-sign setting is pushed to the transport before the URL is parsed and used.
			FHTTPSWebDAVClient.AllowHashSignInURL = FAllowHashSignInURL;
			FBaseURL = __Global.AddSlash(S);

			// ParseURL splits the normalised base URL, and FServerURL is rebuilt from scheme, host
			// and port.
			SBStrUtils.__Global.ParseURL(FBaseURL, true, ref P, ref User, ref Pass, ref Host, ref Port, ref Param, ref Anchor, ref Resource);
			FServerURL = P + "://" + Host;
			if (Port != 0)
				FServerURL = FServerURL + ":" + SBStrUtils.__Global.IntToStr((int)Port);
			else
				if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(P), "https"))
					FServerURL += ":443";

            // EZalreNoError is rethrown when Unauthorized says so and otherwise swallowed with
            // noUnauthorized left false. Other exceptions are rethrown when
            // DefaultExceptionHandler says so, and otherwise set noUnauthorized.
            try
            {
                _this.ReadBaseParameters();
                noUnauthorized = false;

            }
            catch (SBBaseClasses.EZalreNoError E)
            {
                if (__Global.Unauthorized(E))
                    throw;
            }
            catch (System.Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;

                noUnauthorized = true;
            }

			// The principal lookup runs after a swallowed general failure or when the server
			// advertised access-control. A successful OPTIONS from a server without access-control
			// skips it.
			if (noUnauthorized || FSupportsACL)
                _this.ReadCurrentUserPrincipal();
        }

		/// <summary>
		/// Stores the transport and, when it is not null, attaches DoRedirection to its redirect
		/// event. Assigning null leaves every request method throwing until a transport is set.
		/// </summary>
		protected internal void SetHTTPSWebDAVClient(SBHTTPSWebDAVClient.TElHTTPSWebDAVClient Value)
		{
			FHTTPSWebDAVClient = Value;
			if (Value != null)
				FHTTPSWebDAVClient.OnRedirection += DoRedirection;
		}
		
		/// <summary>
		/// Defaults: back links are listed, URLs are encoded, '#' is not allowed in URLs, and
		/// existence checks use HEAD. A disk adapter is created as the fallback file system.
		/// </summary>
		public TElWebDAVClient()
		{
			FBaseURL = SBStrUtils.__Global.EmptyString;
			FOwner = SBStrUtils.__Global.EmptyString;
			FLastListedURL = SBStrUtils.__Global.EmptyString;
			FIncludeBackLinks = true;
			FEncodeURL = true;
			FDefaultFSAdapter = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
            FAuthenticated = false;
			FCurrentUserPrincipal = null;
			FServerFeaturesDetected = false;
            FAddressBookURLs = new SBStringList.TElStringList();
			FAllowHashSignInURL = false;
			FUseOptionsForExistenceCheck = false;
        }

		/// <summary>
		/// Frees the default adapter and any assigned adapter, the string fields and the address
		/// book list, then the base class. An adapter shared with other code must not be used after
		/// this.
		/// </summary>
		public override void Destroy()
		{
			object TempObj = FDefaultFSAdapter;
			SBUtils.__Global.FreeAndNil(ref TempObj);
            FDefaultFSAdapter = (SBCustomFSAdapter.TElCustomFileSystemAdapter)TempObj;
            
            TempObj = FFileSystemAdapter;
            SBUtils.__Global.FreeAndNil(ref TempObj);
			FFileSystemAdapter = (SBCustomFSAdapter.TElCustomFileSystemAdapter)TempObj;

            SBUtils.__Global.ReleaseString(ref FBaseURL);
            SBUtils.__Global.ReleaseString(ref FOwner);
            SBUtils.__Global.ReleaseString(ref FLastListedURL);

            TempObj = FAddressBookURLs;
            SBUtils.__Global.FreeAndNil(ref TempObj);
            FAddressBookURLs = (SBStringList.TElStringList)TempObj;

            base.Destroy();
        }
		
		/// <summary>
		/// Sends MKCOL for URL, adding an If header built from Locks when locks are given. Any
		/// non-success status throws.
		/// </summary>
		public void CreateCollection(string URL, SBWebDAVClient.TElWebDAVLockList Locks = null)
		{
            TElWebDAVClient _this = this;
			
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M;
			string IfHeader = null;
            if (Locks != null)
                IfHeader = Locks.ToIfHeader;
            
            M = new System.IO.MemoryStream();
			
			try
			{
				FHTTPSWebDAVClient.OutputStream = M;				
				int N = FHTTPSWebDAVClient.MkCol(_this.URLEncodeInt(URL), IfHeader);
				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
			}
			finally
			{
				object TempObj = M;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				M = (System.IO.MemoryStream)TempObj;
				SBUtils.__Global.ReleaseString(ref IfHeader);
			}
        }
		
		/// <summary>
		/// Sends DELETE, with an If header when locks are given. A 207 body is parsed into Errors
		/// before the status check, so Errors is filled even when the call then throws. When Errors
		/// is null, the body is ignored.
		/// </summary>
		public void DeleteObject(string URL, SBWebDAVClient.TElWebDAVLockList Locks = null, SBWebDAVClient.TElWebDAVErrorList Errors = null)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M;
			string IfHeader = null;
            if (Locks != null)
                IfHeader = Locks.ToIfHeader;
            
			int N;
            
            M = new System.IO.MemoryStream();
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	N = FHTTPSWebDAVClient.Delete(_this.URLEncodeInt(URL), IfHeader);

				// Rewinds the captured reply so the multistatus parser reads it from the start.
				M.Position = 0L;
				if (N == 207 && Errors != null)
				{
					SBWebDAVClient.TElWebDAVMultistatusResponse Response = new SBWebDAVClient.TElWebDAVMultistatusResponse();
					Response.LoadFromStream(M);
					try
					{
						SBWebDAVClient.TElWebDAVErrorResponse Error = default(SBWebDAVClient.TElWebDAVErrorResponse);
						for (int i = 0; i < Response.Count; i++)
						{
							Error = new SBWebDAVClient.TElWebDAVErrorResponse(Response[i]);
							Errors.Add(Error);
						}
					}
					finally
					{
						object TempObj = Response;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						Response = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
					}
				}

				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
            }
            finally
            {
                object TempObj2 = M;
                SBUtils.__Global.FreeAndNil(ref TempObj2);
                M = (System.IO.MemoryStream)TempObj2;
                IfHeader = "";
            }
        }
		
		/// <summary>
		/// Copies with infinite depth. The multistatus handling matches DeleteObject: entries are
		/// added to Errors before a failure status is raised.
		/// </summary>
		public void CopyObject(string SrcURL, string DestURL, bool Overwrite = false, SBWebDAVClient.TElWebDAVLockList Locks = null, SBWebDAVClient.TElWebDAVErrorList Errors = null)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M;
			string IfHeader = null;
            if (Locks != null)
                IfHeader = Locks.ToIfHeader;
            
			bool C;
            int N;
            
            // Whether SrcURL has the form of a collection URL is passed to the transport's Copy
            // along with the other options.
            C = SBWebDAVCommon.__Global.CollectionURL(SrcURL);
            M = new System.IO.MemoryStream();
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	N = FHTTPSWebDAVClient.Copy(_this.URLEncodeInt(SrcURL), _this.URLEncodeInt(DestURL), SBWebDAVCommon.TSBWebDAVDepth.wddInfinity, Overwrite, C, IfHeader);

				M.Position = 0L;
				if (N == 207 && Errors != null)
				{
					SBWebDAVClient.TElWebDAVMultistatusResponse Response = new SBWebDAVClient.TElWebDAVMultistatusResponse();
					Response.LoadFromStream(M);
					try
					{
						SBWebDAVClient.TElWebDAVErrorResponse Error = default(SBWebDAVClient.TElWebDAVErrorResponse);
						for (int i = 0; i < Response.Count; i++)
						{
							Error = new SBWebDAVClient.TElWebDAVErrorResponse(Response[i]);
							Errors.Add(Error);
						}
					}
					finally
					{
						object TempObj = Response;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						Response = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
					}
				}

				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
            }
            finally
            {
                object TempObj2 = M;
                SBUtils.__Global.FreeAndNil(ref TempObj2);
                M = (System.IO.MemoryStream)TempObj2;
                IfHeader = "";
            }
        }
		
		/// <summary>
		/// Moves with infinite depth. A 207 body fills Errors before the success check, as in
		/// DeleteObject.
		/// </summary>
		public void MoveObject(string SrcURL, string DestURL, bool Overwrite = false, SBWebDAVClient.TElWebDAVLockList Locks = null, SBWebDAVClient.TElWebDAVErrorList Errors = null)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M = null;
			string IfHeader = null;
			if (Locks != null)
				IfHeader = Locks.ToIfHeader;

			int N;
            
            M = new System.IO.MemoryStream();
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	N = FHTTPSWebDAVClient.Move(_this.URLEncodeInt(SrcURL), _this.URLEncodeInt(DestURL), SBWebDAVCommon.TSBWebDAVDepth.wddInfinity, Overwrite, IfHeader);

				M.Position = 0L;
				if (N == 207 && Errors != null)
				{
					SBWebDAVClient.TElWebDAVMultistatusResponse Response = new SBWebDAVClient.TElWebDAVMultistatusResponse();
					Response.LoadFromStream(M);
					try
					{
						SBWebDAVClient.TElWebDAVErrorResponse Error = default(SBWebDAVClient.TElWebDAVErrorResponse);
						for (int i = 0; i < Response.Count; i++)
						{
							Error = new SBWebDAVClient.TElWebDAVErrorResponse(Response[i]);
							Errors.Add(Error);
						}
					}
					finally
					{
						object TempObj = Response;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						Response = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
					}
				}

				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
            }
            finally
            {
                object TempObj2 = M;
                SBUtils.__Global.FreeAndNil(ref TempObj2);
                M = (System.IO.MemoryStream)TempObj2;
                IfHeader = "";
            }
        }
		
		/// <summary>
		/// Renames either by moving the resource to the parent returned by URLExtractParent
		/// followed by NewName, or by setting only its DAV:displayname. The second way leaves the
		/// resource's URL unchanged.
		/// </summary>
		public void Rename(string URL, string NewName, bool MoveToRename = true, SBWebDAVClient.TElWebDAVLockList Locks = null)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			if (MoveToRename)
			{
				try
				{
					// Overwrite is false, so an existing target makes the move fail. No error list
					// is passed, so multistatus details are not collected.
					_this.MoveObject(URL, SBWebDAVCommon.__Global.URLExtractParent(URL) + NewName, false, Locks, null);
				}
				catch (SBWebDAVCommon.EElWebDAVClientError)
				{
					// Every client error from the move propagates, a 403 included, so a refused
					// rename is not reported as done.
					throw;
				}
			}
			else
				_this.SetProperty(URL, new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "displayname", NewName), Locks);
        }
		
		/// <summary>
		/// Applies sets and removals in a single PROPPATCH, with an If header when locks are given.
		/// Any non-success status throws.
		/// </summary>
		public void ChangeProperties(string URL, SBWebDAVCommon.TElWebDAVPropertyInfoList SetProperties, SBWebDAVCommon.TElWebDAVPropertyInfoList RemoveProperties, SBWebDAVClient.TElWebDAVLockList Locks = null)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M;
			string IfHeader = null;
            if (Locks != null)
                IfHeader = Locks.ToIfHeader;
            
			int N;

            M = new System.IO.MemoryStream();
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	N = FHTTPSWebDAVClient.PropPatch(_this.URLEncodeInt(URL), SetProperties, RemoveProperties, IfHeader);
				
				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
            }
            finally
            {
                object TempObj = M;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                M = (System.IO.MemoryStream)TempObj;
                IfHeader = "";
            }
        }
		
		/// <summary>
		/// Wraps one property in a list and sends a PROPPATCH with no removals.
		/// </summary>
		public void SetProperty(string URL, SBWebDAVCommon.TElWebDAVPropertyInfo PropInfo, SBWebDAVClient.TElWebDAVLockList Locks = null)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            System.IO.MemoryStream M;
			SBWebDAVCommon.TElWebDAVPropertyInfoList Props;
			string IfHeader = null;
            if (Locks != null)
                IfHeader = Locks.ToIfHeader;
            
			int N;
            
            M = new System.IO.MemoryStream();
            Props = new SBWebDAVCommon.TElWebDAVPropertyInfoList();

			try
			{
				Props.Add(PropInfo);
				FHTTPSWebDAVClient.OutputStream = M;
				N = FHTTPSWebDAVClient.PropPatch(_this.URLEncodeInt(URL), Props, null, IfHeader);

				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
			}
			finally
			{
				object TempObj = M;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				M = (System.IO.MemoryStream)TempObj;
				TempObj = Props;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Props = (SBWebDAVCommon.TElWebDAVPropertyInfoList)TempObj;
				IfHeader = "";
			}
		}

		/// <summary>
		/// Sends a depth-zero PROPFIND for exactly the properties in Properties and updates
		/// matching entries in place with status, value and hrefs. Properties missing from the
		/// reply keep their earlier Status and Value. Property names in the reply that are not in
		/// the list are skipped.
		/// </summary>
		public void ReadProperties(string URL, SBWebDAVCommon.TElWebDAVPropertyInfoList Properties)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M;
			SBWebDAVClient.TElWebDAVMultistatusResponse ResponseDocument;
			SBWebDAVCommon.TElWebDAVPropertyInfo Property;
			SBXMLCore.TElXMLDOMNode PropStat, PropNode;
			SBXMLCore.TElXMLDOMElement Field;
            string propStatus;
            
            M = new System.IO.MemoryStream();
            ResponseDocument = new SBWebDAVClient.TElWebDAVMultistatusResponse();
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	int N = FHTTPSWebDAVClient.PropFind(_this.URLEncodeInt(URL), Properties, false, SBWebDAVCommon.TSBWebDAVDepth.wddZero);
            	// Only 207 counts as success here. Even a 200 reply throws.
            	if (N != 207)
            		throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

            	M.Position = 0L;

            	ResponseDocument.LoadFromStream(M);
				if (ResponseDocument.Count == 0)
					throw new SBWebDAVCommon.EElWebDAVClientError(178177, "Invalid XML structure");

				// Only the first response element is read. Every propstat in it must hold both a
				// status and a prop child, or an "Invalid XML structure" error is thrown.
				for (PropStat = ResponseDocument[0].FirstChild; PropStat != null; PropStat = PropStat.NextSibling)
				{
					if (PropStat.LocalName != "propstat")
						continue;

					Field = SBXMLUtils.__Global.FindChildElementByLocalName(PropStat as SBXMLCore.TElXMLDOMElement, "status");
					if (Field == null)
						throw new SBWebDAVCommon.EElWebDAVClientError(178177, "Invalid XML structure");

					propStatus = Field.TextContent;
					Field = SBXMLUtils.__Global.FindChildElementByLocalName(PropStat as SBXMLCore.TElXMLDOMElement, "prop");
					if (Field == null)
						throw new SBWebDAVCommon.EElWebDAVClientError(178177, "Invalid XML structure");

				    for (PropNode = Field.FirstChild; PropNode != null; PropNode = PropNode.NextSibling)
				    {
						Property = Properties.Find(PropNode.NamespaceURI, PropNode.LocalName);

					if (Property != null)
					{
						Property.Status = propStatus;

						// Node type 3 is a DOM text node. A single text child yields plain text,
						// so <getcontentlength>42</getcontentlength> gives "42". Any other content
						// yields OuterXML, including the property's own tag.
						if (((PropNode as SBXMLCore.TElXMLDOMElement).ChildNodes.Length == 1) && (((PropNode as SBXMLCore.TElXMLDOMElement).ChildNodes[0].NodeType == 3)))
							Property.Value = (PropNode as SBXMLCore.TElXMLDOMElement).TextContent;
						else
							Property.Value = (PropNode as SBXMLCore.TElXMLDOMElement).OuterXML;

						// Hrefs are gathered only when the property holds an href child element.
						Field = SBXMLUtils.__Global.FindChildElementByLocalName(PropNode as SBXMLCore.TElXMLDOMElement, "href");
					    if (Field != null)
					        __Global.HrefsToList(PropNode as SBXMLCore.TElXMLDOMElement, Property.Hrefs, true);
					}
                    }
                }
            }
            finally
            {
                object TempObj = M;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                M = (System.IO.MemoryStream)TempObj;
                TempObj = ResponseDocument;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                ResponseDocument = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
				propStatus = "";
            }
        }
		
		/// <summary>
		/// Reads one DAV: property and returns a clone, because the list that holds the original is
		/// freed on the way out.
		/// </summary>
		public SBWebDAVCommon.TElWebDAVPropertyInfo ReadProperty(string URL, string PropName)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            SBWebDAVCommon.TElWebDAVPropertyInfoList Props = new SBWebDAVCommon.TElWebDAVPropertyInfoList();
            
            try
            {
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", PropName, ""));
            	_this.ReadProperties(URL, Props);

            	return Props[0].Clone();
            }
            finally
            {
                object TempObj = Props;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Props = (SBWebDAVCommon.TElWebDAVPropertyInfoList)TempObj;
            }
        }
		
		/// <summary>
		/// Sends an allprop PROPFIND at depth one but reads only the first response element.
		/// Properties not already in the list are appended to it.
		/// </summary>
		public void ReadAllProperties(string URL, SBWebDAVCommon.TElWebDAVPropertyInfoList Properties)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            System.IO.MemoryStream M;
			SBWebDAVClient.TElWebDAVMultistatusResponse ResponseDocument;
			SBWebDAVCommon.TElWebDAVPropertyInfo Property;
			SBXMLCore.TElXMLDOMNode PropStat, PropNode;
			SBXMLCore.TElXMLDOMElement Field;
            string propStatus;
            
            M = new System.IO.MemoryStream();
            ResponseDocument = new SBWebDAVClient.TElWebDAVMultistatusResponse();
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	// The allprop flag asks for all properties, so Properties may be empty on entry.
            	int N = FHTTPSWebDAVClient.PropFind(_this.URLEncodeInt(URL), Properties, true, SBWebDAVCommon.TSBWebDAVDepth.wddOne);
            	if (N != 207)
            		throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

            	M.Position = 0L;

            	ResponseDocument.LoadFromStream(M);
				if (ResponseDocument.Count == 0)
					throw new SBWebDAVCommon.EElWebDAVClientError(178177, "Invalid XML structure");

				for (PropStat = ResponseDocument[0].FirstChild; PropStat != null; PropStat = PropStat.NextSibling)
				{
					if (PropStat.LocalName != "propstat")
						continue;

					Field = SBXMLUtils.__Global.FindChildElementByLocalName(PropStat as SBXMLCore.TElXMLDOMElement, "status");
					if (Field == null)
						throw new SBWebDAVCommon.EElWebDAVClientError(178177, "Invalid XML structure");

					propStatus = Field.TextContent;
					Field = SBXMLUtils.__Global.FindChildElementByLocalName(PropStat as SBXMLCore.TElXMLDOMElement, "prop");
					if (Field == null)
						throw new SBWebDAVCommon.EElWebDAVClientError(178177, "Invalid XML structure");

					for(PropNode = Field.FirstChild; PropNode != null; PropNode = PropNode.NextSibling)
					{
						Property = Properties.Find(PropNode.NamespaceURI, PropNode.LocalName);
						if (Property == null)
						{
							Property = new SBWebDAVCommon.TElWebDAVPropertyInfo(PropNode.NamespaceURI, PropNode.LocalName, "");
							Properties.Add(Property);
						}
						Property.Status = propStatus;
						// Text content is used first. When it is empty, InnerXML is used, which
						// leaves out the property's own tag, unlike ReadProperties.
						Property.Value = (PropNode as SBXMLCore.TElXMLDOMElement).TextContent;
						if (Property.Value == null || Property.Value.Length == 0)
							Property.Value = (PropNode as SBXMLCore.TElXMLDOMElement).InnerXML;

						Field = SBXMLUtils.__Global.FindChildElementByLocalName(PropNode as SBXMLCore.TElXMLDOMElement, "href");
					    if (Field != null)
					        __Global.HrefsToList(PropNode as SBXMLCore.TElXMLDOMElement, Property.Hrefs, true);
					}
				}
			}
            finally
            {
                object TempObj = M;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                M = (System.IO.MemoryStream)TempObj;
                TempObj = ResponseDocument;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                ResponseDocument = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
				propStatus = "";
            }
        }
		
		/// <summary>
		/// Downloads with overwrite mode and no restart offset.
		/// </summary>
		public void DownloadFile(string URL, string LocalFileName)
		{
            TElWebDAVClient _this = this;
            
			_this.DownloadFile(URL, LocalFileName, SBTypes.TSBFileTransferMode.ftmOverwrite);
        }

        /// <summary>
        /// Passes -1 as RestartFrom, meaning no explicit offset.
        /// </summary>
        public void DownloadFile(string URL, string LocalFileName, SBTypes.TSBFileTransferMode Mode)
        {
            TElWebDAVClient _this = this;
            
            _this.DownloadFile(URL, LocalFileName, Mode, -1L);
        }
		
		/// <summary>
		/// Opens or creates the local file through the current adapter according to Mode, then
		/// streams the remote body into it with DownloadStream. The file stream is always freed
		/// afterwards.
		/// </summary>
		public void DownloadFile(string URL, string LocalFileName, SBTypes.TSBFileTransferMode Mode, long RestartFrom)
		{
            TElWebDAVClient _this = this;
            
            System.IO.Stream F = null;
            SBCustomFSAdapter.TElCustomFileSystemAdapter Adapter = _this.CurrentFSAdapter();
            int Res;
			// Create-new with an existing local file returns quietly, with no request and no
			// error.
			if ((Mode == SBTypes.TSBFileTransferMode.ftmCreateNew) && (Adapter.FileExists(LocalFileName)))
				return;
							
			// Overwrite, create-new, or append and resume when the local file does not exist yet,
			// all open a new stream with access value 4. For example, a resume with no local file
			// starts from an empty stream.
			if ((Mode != SBTypes.TSBFileTransferMode.ftmAppendToEnd && Mode != SBTypes.TSBFileTransferMode.ftmResume) || !Adapter.FileExists(LocalFileName))
            {
                Res = Adapter.GetFileStream(LocalFileName, 4U, SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite, ref F);
                if (Res != 0)
                    SBCustomFSAdapter.__Global.RaiseVFSAdapterError(Res, LocalFileName);
            }
			else
			{
    			switch (Mode)
				{
					case SBTypes.TSBFileTransferMode.ftmAppendToEnd:
						// An existing file being appended to or resumed is opened with access
						// value 10.
						Res = Adapter.GetFileStream(LocalFileName, 10U, SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite, ref F);
						if (Res != 0)
							SBCustomFSAdapter.__Global.RaiseVFSAdapterError(Res, LocalFileName);
						
						break;
						
					case SBTypes.TSBFileTransferMode.ftmResume:
						Res = Adapter.GetFileStream(LocalFileName, 10U, SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite, ref F);
						if (Res != 0)
							SBCustomFSAdapter.__Global.RaiseVFSAdapterError(Res, LocalFileName);

						// A restart offset beyond the local file's size closes the file and throws
						// before any request is sent.
						if (RestartFrom != -1L && Adapter.FileGetSize(F) < RestartFrom)
						{
							object TempObj = F;
							SBUtils.__Global.FreeAndNil(ref TempObj);
							F = (System.IO.Stream)TempObj;

							throw new SBWebDAVCommon.EElWebDAVClientError(178438, "Resume offset %d is too large", (int)RestartFrom);
						}

						break;
						
					default:
					    return;
				}
			}
			
			try
			{
				_this.DownloadStream(URL, F, Mode, RestartFrom);
			}
			finally
			{
				object TempObj = F;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				F = (System.IO.Stream)TempObj;
			}
        }
		
		/// <summary>
		/// Downloads URL into LocalStream, positioning the stream by Mode. For resume it asks the
		/// server for only the missing byte range.
		/// </summary>
		public void DownloadStream(string URL, System.IO.Stream LocalStream, SBTypes.TSBFileTransferMode Mode, long RestartFrom)
		{
            TElWebDAVClient _this = this;
            
            if (SBUtils.__Global.GetTimeLen() != 1u)
				__Global.TickCounter();

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			long sSize = 0L;
			long XSize = 0L;
			// Create-new and overwrite leave the stream position where the caller set it.
			switch (Mode)
			{
				case SBTypes.TSBFileTransferMode.ftmCreateNew:
					break;
					
				case SBTypes.TSBFileTransferMode.ftmOverwrite:
					break;
					
				case SBTypes.TSBFileTransferMode.ftmAppendToEnd:
					// Append seeks to the end and sends no Range header, so the whole remote file
					// is added after the existing bytes.
					LocalStream.Seek(0L, System.IO.SeekOrigin.End);
					break;
					
				case SBTypes.TSBFileTransferMode.ftmResume:
				    // Resume needs the remote size to build the range end. An unknown size (-1)
				    // throws.
				    XSize = _this.GetFileSize(URL);
					if (XSize == -1L)
						throw new SBWebDAVCommon.EElWebDAVClientError(178437, "Can not read file size");

					if (RestartFrom != -1L)
						sSize = RestartFrom;
					else
						sSize = LocalStream.Length;

					// The offset must not exceed the local data. For example, a local length of
					// 500 with RestartFrom 600 throws.
					if (sSize > LocalStream.Length)
						throw new SBWebDAVCommon.EElWebDAVClientError(178438, "Resume offset %d is too large", (int)sSize);

					if (RestartFrom != -1L)
						LocalStream.Seek(RestartFrom, System.IO.SeekOrigin.Begin);
					else
						LocalStream.Seek(0L, System.IO.SeekOrigin.End);

					break;
			}
			
			// The body is written straight into the caller's stream. The transport keeps this
			// stream as its OutputStream until another method reassigns it.
			FHTTPSWebDAVClient.OutputStream = LocalStream;
			// With sSize 500 and a remote size of 2000, the header is "Range: bytes=500-1999". An
			// sSize of 0 sends no range, so the whole file is fetched.
			if (Mode == SBTypes.TSBFileTransferMode.ftmResume && sSize > 0)
				FHTTPSWebDAVClient.RequestParameters.CustomHeaders.Add("Range: bytes=" + SBStrUtils.__Global.IntToStr(sSize) + "-" + SBStrUtils.__Global.IntToStr(XSize - 1L));
            
			int N;
            try
            {
            	N = FHTTPSWebDAVClient.Get(_this.URLEncodeInt(URL));
            }
            finally
            {
                // All custom headers are cleared even when Get throws, so a Range header cannot
                // leak into the next request. This also drops any custom headers the caller had
                // added.
                FHTTPSWebDAVClient.RequestParameters.CustomHeaders.Clear();
            }
            // The status is checked only after the headers are cleaned up.
            if (!__Global.HTTPSuccess(N))
				throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
        }

		/// <summary>
		/// Uploads the whole file in overwrite mode with no restart offset.
		/// </summary>
		public void UploadFile(string LocalFileName, string URL, SBWebDAVClient.TElWebDAVLockList Locks, SBWebDAVClient.TElWebDAVErrorList Errors)
		{
            TElWebDAVClient _this = this;
            
			_this.UploadFile(LocalFileName, URL, SBTypes.TSBFileTransferMode.ftmOverwrite, -1L, Locks, Errors);
        }
		
		/// <summary>
		/// Opens the local file for reading (access value 1) through the current adapter and passes
		/// it to UploadStream. The stream is freed even on failure.
		/// </summary>
		public void UploadFile(string LocalFileName, string URL, SBTypes.TSBFileTransferMode Mode, long RestartFrom, SBWebDAVClient.TElWebDAVLockList Locks, SBWebDAVClient.TElWebDAVErrorList Errors)
		{
            TElWebDAVClient _this = this;
            
            System.IO.Stream F = null;
            int Res;
            SBCustomFSAdapter.TElCustomFileSystemAdapter Adapter = _this.CurrentFSAdapter();
            Res = Adapter.GetFileStream(LocalFileName, 1U, SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite, ref F);
			if (Res != 0)
				SBCustomFSAdapter.__Global.RaiseVFSAdapterError(Res, LocalFileName);
			
			try
			{
				_this.UploadStream(F, URL, Mode, RestartFrom, Locks, Errors);
			}
			finally
			{
				object TempObj = F;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				F = (System.IO.Stream)TempObj;
			}
        }
		
		/// <summary>
		/// Uploads LocalStream to URL with a PUT. For create-new, append and resume it first checks
		/// the remote size to decide whether to upload at all and which content range to declare.
		/// </summary>
		public void UploadStream(System.IO.Stream LocalStream, string URL, SBTypes.TSBFileTransferMode Mode, long RestartFrom, SBWebDAVClient.TElWebDAVLockList Locks, SBWebDAVClient.TElWebDAVErrorList Errors)
		{
            TElWebDAVClient _this = this;
            
			if (SBUtils.__Global.GetTimeLen() != 1u)
				__Global.TickCounter();

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            System.IO.MemoryStream M;
            SBWebDAVClient.TElWebDAVMultistatusResponse ResponseDocument;
            SBWebDAVClient.TElWebDAVErrorResponse ErrorResponse;
			string IfHeader = null;
            if (Locks != null)
                IfHeader = Locks.ToIfHeader;
			
			long remF = 0L;
			long sSize = 0L;
			bool doUpload = true;
			
			// Overwrite makes no remote check and sends the stream from its current position.
			switch (Mode)
			{
				case SBTypes.TSBFileTransferMode.ftmOverwrite:
				    break;
					
			    case SBTypes.TSBFileTransferMode.ftmCreateNew:
				case SBTypes.TSBFileTransferMode.ftmAppendToEnd:
				case SBTypes.TSBFileTransferMode.ftmResume:
					// A failed size lookup is treated as "remote file absent" (-1) unless
					// DefaultExceptionHandler rethrows it.
					try
					{
						remF = _this.GetFileSize(URL);
					}
					catch (System.Exception E)
					{ 
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;

                    	remF = -1L;
					}

					// When the remote file is absent, all three modes fall through to a plain
					// upload with sSize 0 and no content range.
					if (remF != -1L)
					{
						// Create-new with an existing remote file skips the upload without error.
						if (Mode == SBTypes.TSBFileTransferMode.ftmCreateNew)
							doUpload = false;
						else if (Mode == SBTypes.TSBFileTransferMode.ftmAppendToEnd)
						{
                            // Append declares the local data as starting at the remote file's
                            // current length.
                            sSize = remF;
							doUpload = true;
						}
						else if (Mode == SBTypes.TSBFileTransferMode.ftmResume)
						{
							// Resume uploads only when the local stream is longer than the remote
							// file. For example, 800 local bytes against 800 remote bytes means no
							// upload. The offset checks below still run and can throw first.
							doUpload = LocalStream.Length > remF;
							
							if (RestartFrom == -1L)
								sSize = remF;
							else
                            	sSize = RestartFrom;

							// An explicit RestartFrom past the remote size throws. For example, a
							// remote size of 500 with RestartFrom 600 fails.
							if (sSize > remF)
								throw new SBWebDAVCommon.EElWebDAVClientError(178438, "Resume offset %d is too large", (int)sSize);

							if (sSize != 0L)
								LocalStream.Position = sSize;
						}
					}
					
					break;
			}
            
			if (!doUpload)
				return;
				
			// Append with remote 500 and local length 200 declares the range 500 to 699. Resume
			// with remote 500, local length 800 and the stream at 500 declares 500 + 800 - 500 -
			// 1, which is 799.
			if (sSize > 0L)
			{
				if (Mode == SBTypes.TSBFileTransferMode.ftmAppendToEnd)
				{
					FHTTPSWebDAVClient.RequestParameters.ContentRangeStart = sSize;
					FHTTPSWebDAVClient.RequestParameters.ContentRangeEnd = sSize + LocalStream.Length - 1L;
				}
				else
					if (Mode == SBTypes.TSBFileTransferMode.ftmResume)
					{
						FHTTPSWebDAVClient.RequestParameters.ContentRangeStart = sSize;
						FHTTPSWebDAVClient.RequestParameters.ContentRangeEnd = sSize + LocalStream.Length - LocalStream.Position - 1L;
					}
			}

            M = new System.IO.MemoryStream();
            ResponseDocument = new SBWebDAVClient.TElWebDAVMultistatusResponse();
            
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	// Unlike DeleteObject, the status is checked before the multistatus body is
            	// parsed, so a failing PUT leaves Errors untouched.
            	int N = FHTTPSWebDAVClient.Put(_this.URLEncodeInt(URL), LocalStream, false, IfHeader);            	
            	M.Position = 0L;

				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

				if (N == 207 && Errors != null)
				{
					ResponseDocument.LoadFromStream(M);
					for (int i = 0; i < ResponseDocument.Count; i++)
					{
						ErrorResponse = new SBWebDAVClient.TElWebDAVErrorResponse(ResponseDocument[i]);
						Errors.Add(ErrorResponse);
					}
				}
            }
            finally
            {
                object TempObj = M;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                M = (System.IO.MemoryStream)TempObj;
                TempObj = ResponseDocument;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                ResponseDocument = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
                // The content range is reset to -1 after every upload, so the next PUT is not sent
                // as partial.
                FHTTPSWebDAVClient.RequestParameters.ContentRangeStart = -1L;
                FHTTPSWebDAVClient.RequestParameters.ContentRangeEnd = -1L;
                FHTTPSWebDAVClient.RequestParameters.ContentRangeFullSize = -1L;
                IfHeader = "";
            }
        }
		
		/// <summary>
		/// Asks the transport to abort its current request. Errors from the abort are rethrown only
		/// when DefaultExceptionHandler says so.
		/// </summary>
		public void CancelRequest()
		{
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			try
			{
				FHTTPSWebDAVClient.CancelRequest();
			}
			catch (System.Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
        }
		
		public string GetFullURL(string URL)
		{	
            // assuming that the URL is already URL-encoded when passed to this method
            
            string S = SBStrUtils.__Global.StringToLower(SBStrUtils.__Global.StringSubstring(URL, 0, 4));
            string Result;
            
			if (SBStrUtils.__Global.StringEquals(S, "http"))
                Result = URL;
            else
            {
				Result = FServerURL + URL;
			}
			
			SBUtils.__Global.ReleaseString(ref S);
            return Result;
        }
		
		/// <summary>
		/// Gets the size from the DAV:getcontentlength property, and falls back to a HEAD request's
		/// Content-Length when that value cannot be parsed. The result is -1 when neither source
		/// yields a number.
		/// </summary>
		public long GetFileSize(string URL)
		{
            TElWebDAVClient _this = this;
            
            if (FHTTPSWebDAVClient == null)
                throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            SBWebDAVCommon.TElWebDAVPropertyInfoList Props;
            SBWebDAVCommon.TElWebDAVPropertyInfo Prop;
            long Result = -1L;
            
            Props = new SBWebDAVCommon.TElWebDAVPropertyInfoList();
            try
            {
            	Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "getcontentlength", ""));
            	_this.ReadProperties(URL, Props);

            	Prop = Props[0];
				// A failed propstat status throws here, so the HEAD fallback is not tried in that
				// case.
				if (!SBWebDAVCommon.__Global.CheckStatusCode(Prop.Status))
					throw new SBWebDAVCommon.EElWebDAVClientError(178436, "Status code error: %s", Prop.Status);
                
                try
                {
                    Result = SBStrUtils.__Global.StrToInt64(Prop.Value);
                }
                catch (System.Exception E)
                {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;

                    Result = -1L;
                }
            }
            finally
            {
                object TempObj = Props;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Props = (SBWebDAVCommon.TElWebDAVPropertyInfoList)TempObj;
            }

            // Both the parse failure and a swallowed exception leave -1, which triggers the HEAD
            // request.
            if (Result == -1L)
                Result = _this.GetFileSize2(URL);
			
            return Result;
        }
		
		/// <summary>
		/// Reads DAV:resourcetype. Any value containing "collection" counts as a directory and
		/// anything else as a file. The method either returns one of those two or throws.
		/// </summary>
		public SBCustomFSAdapter.TSBFileType GetResourceType(string URL)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            SBWebDAVCommon.TElWebDAVPropertyInfoList Props;
            Props = new SBWebDAVCommon.TElWebDAVPropertyInfoList();
            
            SBWebDAVCommon.TElWebDAVPropertyInfo Prop;
            SBCustomFSAdapter.TSBFileType Result = SBCustomFSAdapter.TSBFileType.sftUnknown;
            
            try
            {
            	Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "resourcetype", ""));
            	_this.ReadProperties(URL, Props);

            	Prop = Props[0];
				if (!SBWebDAVCommon.__Global.CheckStatusCode(Prop.Status))
					throw new SBWebDAVCommon.EElWebDAVClientError(178436, "Status code error: %s", Prop.Status);

				if (SBStrUtils.__Global.StringIndexOf(Prop.Value, "collection") >= 0)
					Result = SBCustomFSAdapter.TSBFileType.sftDirectory;
				else
					Result = SBCustomFSAdapter.TSBFileType.sftFile;
            }
            finally
            {
                object TempObj = Props;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Props = (SBWebDAVCommon.TElWebDAVPropertyInfoList)TempObj;
            }
            
            return Result;
        }
		
		/// <summary>
		/// True only when the probe returns exactly 200 and the resource type is a file. Redirects
		/// and other 2xx codes count as absent. The URL is sent to the probe through
		/// URLEncodeInt.
		/// </summary>
		public bool FileExists(string URL)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

            int HTTPResult;
            SBCustomFSAdapter.TSBFileType ResourceType = SBCustomFSAdapter.TSBFileType.sftUnknown;

			if (FUseOptionsForExistenceCheck)
				HTTPResult = FHTTPSWebDAVClient.Options(_this.URLEncodeInt(URL));
			else
				HTTPResult = FHTTPSWebDAVClient.Head(_this.URLEncodeInt(URL));

			// A second round trip, the PROPFIND in GetResourceType, runs only after a 200 probe.
			// That PROPFIND throws unless it gets 207, so this method can throw even after the
			// probe succeeds.
			if (HTTPResult == 200)
				ResourceType = _this.GetResourceType(URL);
            
			bool Result = (HTTPResult == 200 && (ResourceType == SBCustomFSAdapter.TSBFileType.sftFile));
            
            return Result;
        }
		
		/// <summary>
		/// Mirrors FileExists: true only when the probe returns exactly 200 and the resource type
		/// is a directory.
		/// </summary>
		public bool DirectoryExists(string URL)
		{
            TElWebDAVClient _this = this;
            
			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");
            
            int HTTPResult;
            SBCustomFSAdapter.TSBFileType ResourceType = SBCustomFSAdapter.TSBFileType.sftUnknown;
            
			if (FUseOptionsForExistenceCheck)
				HTTPResult = FHTTPSWebDAVClient.Options(_this.URLEncodeInt(URL));
			else
				HTTPResult = FHTTPSWebDAVClient.Head(_this.URLEncodeInt(URL));

			// The type lookup is sent only after a 200 probe and can throw when its own reply is
			// not 207.
			if (HTTPResult == 200)
            	ResourceType = _this.GetResourceType(URL);
                
            bool Result = (HTTPResult == 200 && (ResourceType == SBCustomFSAdapter.TSBFileType.sftDirectory));
            
            return Result;
        }
		
		/// <summary>
		/// Requests a lock and returns an object holding its token. The defaults are an exclusive
		/// scope, infinite depth and a timeout of 0. An empty Owner falls back to the Owner
		/// property.
		/// </summary>
		public SBWebDAVCommon.TElWebDAVLock Lock(string URL, string Owner = "", SBWebDAVCommon.TSBWebDAVLockScope Scope = SBWebDAVCommon.TSBWebDAVLockScope.wlsExclusive, SBWebDAVCommon.TSBWebDAVDepth Depth = SBWebDAVCommon.TSBWebDAVDepth.wddInfinity, int Timeout = 0)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M;
			string OwnerURL;
			string LockToken;
			int N;
			SBWebDAVCommon.TElWebDAVLock Result = null;
            
			if (SBStrUtils.__Global.StringIsEmpty(Owner))
				OwnerURL = FOwner;
			else
				OwnerURL = Owner;

			M = new System.IO.MemoryStream();
			try
			{
				FHTTPSWebDAVClient.OutputStream = M;
				N = FHTTPSWebDAVClient.Lock(_this.URLEncodeInt(URL), "", OwnerURL, Scope, Depth, Timeout);
				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

				// The token is taken from the Lock-Token response header when it is present.
				LockToken = FHTTPSWebDAVClient.GetHeaderByName(FHTTPSWebDAVClient.ResponseHeaders, "Lock-Token");
				if (SBStrUtils.__Global.StringIsEmpty(LockToken))
				{
					// no Lock-Token header
					// trying to read it out of the response XML
					M.Position = 0L;
					// Otherwise the captured body is rewound and the token is read from the lock
					// XML.
					LockToken = SBWebDAVCommon.TElWebDAVLock.ReadTokenFromXML(M);
				}
				
				// The returned lock records the values that were requested, including Timeout, not
				// values parsed from the server's reply.
				Result = new SBWebDAVCommon.TElWebDAVLock(URL, OwnerURL, Scope, Depth, Timeout, LockToken);
			}
			finally
			{
				object TempObj = M;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				M = (System.IO.MemoryStream)TempObj;
				OwnerURL = "";
				LockToken = "";
			}
			
			return Result;
        }
		
		/// <summary>
		/// Sends UNLOCK with the lock's string form. A 207 reply with a non-null Errors list is
		/// parsed into that list.
		/// </summary>
		public void Unlock(string URL, SBWebDAVCommon.TElWebDAVLock Lock, SBWebDAVClient.TElWebDAVErrorList Errors)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M = new System.IO.MemoryStream();
			int N;

			try
			{
				FHTTPSWebDAVClient.OutputStream = M;
				N = FHTTPSWebDAVClient.Unlock(_this.URLEncodeInt(URL), Lock.ToString());

				M.Position = 0L;
				if (N == 207 && Errors != null)
				{
					SBWebDAVClient.TElWebDAVMultistatusResponse Response = new SBWebDAVClient.TElWebDAVMultistatusResponse();
					Response.LoadFromStream(M);
					try
					{
						SBWebDAVClient.TElWebDAVErrorResponse Error = default(SBWebDAVClient.TElWebDAVErrorResponse);
						for (int i = 0; i < Response.Count; i++)
						{
							Error = new SBWebDAVClient.TElWebDAVErrorResponse(Response[i]);
							Errors.Add(Error);
						}
					}
					finally
					{
						object TempObj = Response;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						Response = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
					}
				}
				else
					if (N == 204)
						Lock.Unlock();

				// The status check comes after error parsing, so Errors may be filled when this
				// throws.
				if (!__Global.HTTPSuccess(N))
					throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
			}
			finally
			{
				object TempObj2 = M;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
				M = (System.IO.MemoryStream)TempObj2;
			}
        }
		
		/// <summary>
		/// Refreshes a lock by sending LOCK with the lock's If header and an empty owner. Scope,
		/// depth and a timeout of 0 are fixed, and the lock object itself is not updated.
		/// </summary>
		public void RefreshLock(string URL, SBWebDAVCommon.TElWebDAVLock Lock)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M;
			int N;
            
            M = new System.IO.MemoryStream();
            try
            {
                FHTTPSWebDAVClient.OutputStream = M;
            	N = FHTTPSWebDAVClient.Lock(_this.URLEncodeInt(URL), Lock.ToIfHeader, "", SBWebDAVCommon.TSBWebDAVLockScope.wlsExclusive, SBWebDAVCommon.TSBWebDAVDepth.wddInfinity, 0);
            	if (!__Global.HTTPSuccess(N))
            		throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);
            }
            finally
            {
                object TempObj = M;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                M = (System.IO.MemoryStream)TempObj;
            }
        }

		/// <summary>
		/// Sends a PROPFIND at the given depth for six DAV: properties and two CardDAV properties.
		/// Each response element is parsed into a principal, and those that parse are appended to
		/// List, which then owns them.
		/// </summary>
		public void ListPrincipals(string URL, SBWebDAVClient.TElWebDAVPrincipalList List, SBWebDAVCommon.TSBWebDAVDepth Depth)
		{
            TElWebDAVClient _this = this;

			if (FHTTPSWebDAVClient == null)
				throw new SBWebDAVCommon.EElWebDAVClientError(178435, "You must set HTTPSWebDAVClient property first");

			System.IO.MemoryStream M = new System.IO.MemoryStream();
			SBWebDAVClient.TElWebDAVMultistatusResponse ResponseDocument = new SBWebDAVClient.TElWebDAVMultistatusResponse();
			SBWebDAVClient.TElWebDAVPrincipal CurrPrincipal;
			SBWebDAVCommon.TElWebDAVPropertyInfoList Props = new SBWebDAVCommon.TElWebDAVPropertyInfoList();

            try
            {
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "displayname", ""));
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "resourcetype", ""));
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "alternate-URI-set", ""));
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "principal-URL", ""));
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "group-member-set", ""));
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("DAV:", "group-membership", ""));
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("urn:ietf:params:xml:ns:carddav", "principal-address", ""));
                Props.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo("urn:ietf:params:xml:ns:carddav", "addressbook-home-set", ""));

                FHTTPSWebDAVClient.OutputStream = M;
                int N = FHTTPSWebDAVClient.PropFind(_this.URLEncodeInt(URL), Props, false, Depth);
                if (!__Global.HTTPSuccess(N))
            		throw new SBWebDAVCommon.EElWebDAVClientError(178441, N, "HTTP error", N);

                M.Position = 0L;

				ResponseDocument.LoadFromStream(M);
				for (int i = 0; i < ResponseDocument.Count; i++)
				{
					CurrPrincipal = new SBWebDAVClient.TElWebDAVPrincipal();
					// Principals that fail to parse are freed instead of being added.
					if (!CurrPrincipal.ReadFromXML(ResponseDocument[i]))
					{
						object TempObj = CurrPrincipal;
						SBUtils.__Global.FreeAndNil(ref TempObj);
						CurrPrincipal = (SBWebDAVClient.TElWebDAVPrincipal)TempObj;
					}
					else
						List.Add(CurrPrincipal);
				}
            }
            finally
            {
                object TempObj = M;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                M = (System.IO.MemoryStream)TempObj;
                TempObj = ResponseDocument;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                ResponseDocument = (SBWebDAVClient.TElWebDAVMultistatusResponse)TempObj;
                TempObj = Props;
                SBUtils.__Global.FreeAndNil(ref TempObj);
                Props = (SBWebDAVCommon.TElWebDAVPropertyInfoList)TempObj;
            }
        }

		/// <summary>
		/// Setting this goes through SetHTTPSWebDAVClient, which also attaches the redirect
		/// handler.
		/// </summary>
		public SBHTTPSWebDAVClient.TElHTTPSWebDAVClient HTTPSWebDAVClient
		{
			get
			{
			    return FHTTPSWebDAVClient;
			}
			set
			{
                TElWebDAVClient _this = this;
                _this.SetHTTPSWebDAVClient(value);
             }
		}

		/// <summary>
		/// Setting this normalises the URL and contacts the server, so it needs the transport and
		/// can throw on network or HTTP errors.
		/// </summary>
		public string BaseURL
		{
			get
			{
			    return FBaseURL;
			}
			set
			{
                TElWebDAVClient _this = this;
                _this.SetBaseURL(value);
             }
		}

		/// <summary>
		/// Default lock owner, used by Lock when its Owner argument is empty.
		/// </summary>
		public string Owner
		{
			get
			{
			    return FOwner;
			}
			set
			{
                FOwner = value;
             }
		}

		/// <summary>
		/// Controls whether URLEncodeInt encodes request URLs.
		/// </summary>
		public bool EncodeURL
		{
			get
			{
			    return FEncodeURL;
			}
			set
			{
                FEncodeURL = value;
             }
		}

		/// <summary>
		/// Read-only here. Its value is the constructor default, and SetBaseURL passes it to the
		/// transport.
		/// </summary>
		public bool AllowHashSignInURL
		{
			get
			{
			    return FAllowHashSignInURL;
			}
		}

        /// <summary>
        /// When true, FileExists and DirectoryExists probe with OPTIONS instead of HEAD.
        /// </summary>
        public bool UseOptionsForExistenceCheck
		{
			get
			{
			    return FUseOptionsForExistenceCheck;
			}
			set
			{
                FUseOptionsForExistenceCheck = value;
             }
		}
	}
}
