/*
 * Handles several WebDAV REPORT bodies and prepares a PUT upload for the server class. The
 * principal-match and principal-property-search reports first collect candidate URLs, either from
 * the file-system adapter or from the principal backend. They then filter those URLs against the
 * authenticated principal or against the requested property matches, and write a DAV multistatus
 * document to FResponse with status 207. InitProcessPutReq runs permission, quota, privilege,
 * lock, content-type and precondition checks in order, then opens FCurrentFile and stores metadata
 * properties, returning true only at its end. Each rejection sets a status through DoStatusCode
 * and returns early, while lists, documents and codecs created here are released in finally
 * blocks.
 */
namespace SBWebDAVServer
{
	public partial class TElWebDAVServer : SBBaseClasses.TElTransportControlBase
	{
		/// <summary>
		/// Rejects the request with 401 when no principal is authenticated, and with 400 for any
		/// depth other than zero or a body with neither a principal-property nor a self child.
		/// Candidate URLs come from a folder listing when the request URL is not a principal
		/// collection, and from the principal backend's enumeration when it is.
		/// </summary>
		protected internal void ProcessPrincipalMatchReport(SBWebDAVCommon.TSBWebDAVDepth Depth, SBXMLCore.TElXMLDOMElement Base, int Privileges)
		{
			SBCustomFSAdapter.TSBFileType resourceType;
			bool resourceFlag = false;
			SBCustomFSAdapter.TElVFSEntryInformationList entries = null;
			string principalURL = null;
			// Logging runs only when a dumper is installed and its level is not disabled; the full
			// request body is written only at trace detail.
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperLevel.dlDisabled))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalMatchReport", "Depth: " + SBStrUtils.__Global.IntToStr((int)(Depth)));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalMatchReport", "Base: " + Base.InnerXML);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalMatchReport", "Privileges: " + SBStrUtils.__Global.IntToStr(Privileges));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalMatchReport", "FCurrentRequest URL: " + FCurrentRequest.URL);
			}
			// Stays sftUnknown when the URL is a principal collection, which makes the branch
			// below enumerate principals instead of folder entries.
			resourceType = SBCustomFSAdapter.TSBFileType.sftUnknown;
			if (FPrincipal == null)
			{
				DoStatusCode(401);
				return;
			}
			if (Depth != SBWebDAVCommon.TSBWebDAVDepth.ddZeroLevel)
			{
				DoStatusCode(400);
				return;
			}
			// Only local names are checked here; the DAV: namespace is checked again further down,
			// so a same-named element in another namespace passes this test but is rejected there
			// with 400.
			if ((SBXMLUtils.__Global.FindChildElementByLocalName(Base, "principal-property") == null) && (SBXMLUtils.__Global.FindChildElementByLocalName(Base, "self") == null))
			{
				DoStatusCode(400);
				return;
			}
			// A URL that is not a principal collection is accepted only if it is a folder;
			// anything else ends with 400.
			if (!ACLOptions.PrincipalBackend.CollectionExists(FCurrentRequest.URL))
			{
				resourceType = ResourceType(FCurrentRequest.URL, ref resourceFlag);
				if (resourceType != SBCustomFSAdapter.TSBFileType.sftFolder)
				{
					DoStatusCode(400);
					return;
				}
			}
			// Owned by this method and freed in the outermost finally, including on every early
			// return below.
			SBStringList.TElStringList urls = new SBStringList.TElStringList();
			object temp;
			try
			{
				if (resourceType == SBCustomFSAdapter.TSBFileType.sftFolder)
				{
					try
					{
						// Any nonzero result from the adapter is treated as failure and answered
						// with 500; each entry's FullName is joined to the request URL after the
						// slash helpers are applied.
						if (FFSAdapter.EnumDirectoryEntries(FCurrentRequest.URL, "*", true, out entries) != 0)
						{
							DoStatusCode(500);
							return;
						}
						if (entries != null)
						{
							for (int index = 0; index < entries.Count; index++)
							{
								urls.Add(SBWebDAVCommon.__Global.URLAddPostfixSlash(FCurrentRequest.URL) + SBWebDAVCommon.__Global.URLFixSlashes(entries[index].FullName));
							}
						}
					}
					finally
					{
						// FreeAndNil takes an object by reference, so each release goes through
						// temp and the typed local is then set back to the nulled value.
						temp = entries;
						SBUtils.__Global.FreeAndNil(ref temp);
						entries = (SBCustomFSAdapter.TElVFSEntryInformationList)temp;
					}
				}
				else
				{
					ACLOptions.PrincipalBackend.EnumPrincipals(FCurrentRequest.URL, urls);
				}
				SBXMLCore.TElXMLDOMDocument doc = new SBXMLCore.TElXMLDOMDocument();
				SBXMLCharsets.TElXMLCodec codec = new SBXMLCharsets.TElXMLUTF8Codec();
				codec.WriteBOM = false;
				try
				{
					// props collects registered properties requested in prop; unknownProps records
					// names with no registered property so the response builder can still account
					// for them.
					SBLists.ArrayList props = new SBLists.ArrayList();
					SBLists.TSBDisposableObjectList unknownProps = new SBLists.TSBDisposableObjectList();
					try
					{
						SBXMLCore.TElXMLDOMNode node = SBXMLUtils.__Global.FindChildElement(Base, "principal-property", "DAV:", "");
						// With self instead of principal-property, a URL matches when it is the
						// authenticated principal's own URL.
						bool matchSelf = (node == null) && (SBXMLUtils.__Global.FindChildElement(Base, "self", "DAV:", "") != null);
						if ((node == null) && !matchSelf)
						{
							DoStatusCode(400);
							return;
						}
						// The element inside principal-property names the property to compare;
						// SingleChildElement returning null ends with 400.
						SBXMLCore.TElXMLDOMNode propNode = matchSelf ? null : SBWebDAVCommon.__Global.SingleChildElement(node);
						if (!matchSelf && (propNode == null))
						{
							DoStatusCode(400);
							return;
						}
						// The named property must be registered and flagged PrincipalMatch,
						// otherwise 400.
						TElWebDAVProperty matchProp = matchSelf ? null : GetProperty(propNode.NamespaceURI, propNode.LocalName);
						if (!matchSelf && ((matchProp == null) || !matchProp.PrincipalMatch))
						{
							DoStatusCode(400);
							return;
						}
						// prop is found by local name only, so its namespace is not checked here.
						// Only nodes with NodeType 1 (elements) are considered, and text or
						// whitespace between them is skipped.
						node = SBXMLUtils.__Global.FindChildElementByLocalName(Base, "prop");
						if (node != null)
						{
							for (node = node.FirstChild; node != null; node = node.NextSibling)
							{
								if (node.NodeType == 1)
								{
									TElWebDAVProperty prop = GetProperty(node.NamespaceURI, node.LocalName);
									if (prop != null)
									{
										props.Add(prop);
									}
									else
									{
										unknownProps.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo(node.NamespaceURI, node.LocalName, ""));
									}
								}
							}
						}
						// The root is created before matching, so a request with no matching URL
						// still gets an empty multistatus with 207.
						SBXMLCore.TElXMLDOMNode multistatus = doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "multistatus"));
						doc.AppendChild(multistatus);
						for (int index = 0; index < urls.Count; index++)
						{
							// Cleared for each URL so every Read starts from null rather than from
							// the previous URL's value.
							principalURL = null;
							// A URL is reported only when the property value (or, with self, the URL
							// itself) equals the authenticated principal's URL exactly.
							if (matchSelf ? SBStrUtils.__Global.StringEquals(urls[index], FPrincipal.URL) : (matchProp.Read(urls[index], ref principalURL) && SBStrUtils.__Global.StringEquals(principalURL, FPrincipal.URL)))
							{
								SBXMLCore.TElXMLDOMNode response = CreatePrincipalMatchResponse(doc, urls[index], Privileges, props, unknownProps);
								multistatus.AppendChild(response);
							}
						}
					}
					finally
					{
						temp = props;
						SBUtils.__Global.FreeAndNil(ref temp);
						props = (SBLists.ArrayList)temp;
						temp = unknownProps;
						SBUtils.__Global.FreeAndNil(ref temp);
						unknownProps = (SBLists.TSBDisposableObjectList)temp;
					}
					// Written with UTF-8 and no BOM once props and unknownProps have been
					// released; early returns inside the inner try skip this save and the 207.
					doc.SaveToStream(FResponse, 0, codec);
					DoStatusCode(207);
				}
				finally
				{
					temp = codec;
					SBUtils.__Global.FreeAndNil(ref temp);
					codec = (SBXMLCharsets.TElXMLCodec)temp;
					temp = doc;
					SBUtils.__Global.FreeAndNil(ref temp);
					doc = (SBXMLCore.TElXMLDOMDocument)temp;
				}
			}
			finally
			{
				temp = urls;
				SBUtils.__Global.FreeAndNil(ref temp);
				urls = (SBStringList.TElStringList)temp;
			}
		}

		/// <summary>
		/// Ignores Depth and Base and hands the request to the parameterless ProcessPropfindReq.
		/// </summary>
		protected internal void ProcessAddressBookQueryReport(SBWebDAVCommon.TSBWebDAVDepth Depth, SBXMLCore.TElXMLDOMElement Base)
		{
			ProcessPropfindReq();
		}

		/// <summary>
		/// Accepts depth zero only and lists each registered property whose Search flag is set,
		/// with its description and an empty element naming it in its own namespace; it answers 200
		/// rather than 207.
		/// </summary>
		protected internal void ProcessPrincipalSearchPropertySetReport(SBWebDAVCommon.TSBWebDAVDepth Depth, SBXMLCore.TElXMLDOMElement Base)
		{
			if (Depth != SBWebDAVCommon.TSBWebDAVDepth.ddZeroLevel)
			{
				DoStatusCode(400);
				return;
			}
			SBXMLCore.TElXMLDOMDocument doc = new SBXMLCore.TElXMLDOMDocument();
			SBXMLCharsets.TElXMLCodec codec = new SBXMLCharsets.TElXMLUTF8Codec();
			codec.WriteBOM = false;
			try
			{
				SBXMLCore.TElXMLDOMElement root = doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "principal-search-property-set"));
				doc.AppendChild(root);
				// With no searchable property the root element is still written, giving an empty
				// principal-search-property-set.
				for (int index = 0; index < FPropList.Count; index++)
				{
					TElWebDAVProperty prop = GetPropertyByIndex(index);
					if (prop.Search)
					{
						SBXMLCore.TElXMLDOMElement searchProp = doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "principal-search-property"));
						root.AppendChild(searchProp);
						SBXMLCore.TElXMLDOMElement elem = doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "description"));
						elem.TextContent = prop.Description;
						// xml:lang is attached through the standard XML namespace URI, using the
						// property's DescLang value.
						elem.SetAttributeNS("http://www.w3.org/XML/1998/namespace", "lang", prop.DescLang);
						searchProp.AppendChild(elem);
						elem = doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "prop"));
						searchProp.AppendChild(elem);
						SBXMLCore.TElXMLDOMElement propElem = doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
						elem.AppendChild(propElem);
					}
				}
				doc.SaveToStream(FResponse, 0, codec);
				DoStatusCode(200);
			}
			finally
			{
				object temp = codec;
				SBUtils.__Global.FreeAndNil(ref temp);
				codec = (SBXMLCharsets.TElXMLCodec)temp;
				temp = doc;
				SBUtils.__Global.FreeAndNil(ref temp);
				doc = (SBXMLCore.TElXMLDOMDocument)temp;
			}
		}

		/// <summary>
		/// Requires depth zero and, unless apply-to-principal-collection-set is present, a request
		/// URL that is a principal collection. Every property-search element must name exactly one
		/// registered property and carry a match element, otherwise 400. Principals matching all
		/// criteria become responses, capped by MatchingPrincipalsLimit.
		/// </summary>
		protected internal void ProcessPrincipalPropertySearchReport(SBWebDAVCommon.TSBWebDAVDepth Depth, SBXMLCore.TElXMLDOMElement Base, int Privileges)
		{
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperLevel.dlDisabled))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalPropertySearchReport", "Depth: " + SBStrUtils.__Global.IntToStr((int)(Depth)));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalPropertySearchReport", "Base LocalName: " + Base.LocalName);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalPropertySearchReport", "Base: " + Base.InnerXML);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalPropertySearchReport", "Privileges: " + SBStrUtils.__Global.IntToStr(Privileges));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessPrincipalPropertySearchReport", "FCurrentRequest URL: " + FCurrentRequest.URL);
			}
			if (Depth != SBWebDAVCommon.TSBWebDAVDepth.ddZeroLevel)
			{
				DoStatusCode(400);
				return;
			}
			// When this element is present, principals come from the principal collection set for
			// the request URL rather than from the URL itself.
			bool applyToCollectionSet = !(SBXMLUtils.__Global.FindChildElement(Base, "apply-to-principal-collection-set", "DAV:", "") == null);
			if (!applyToCollectionSet && !ACLOptions.PrincipalBackend.CollectionExists(FCurrentRequest.URL))
			{
				DoStatusCode(400);
				return;
			}
			SBLists.ArrayList searchProps = new SBLists.ArrayList();
			SBStringList.TElStringList matchValues = new SBStringList.TElStringList();
			SBXMLCore.TElXMLDOMNode node, propNode;
			TElWebDAVProperty prop;
			object temp;
			try
			{
				SBXMLCore.TElXMLNamespaceMap nsMap = new SBXMLCore.TElXMLNamespaceMap();
				SBXMLCore.TElXMLNodeSet searchNodes = null;
				try
				{
					nsMap.AddNamespace("D", "DAV:");
					// The prefix D is bound to DAV:, so only property-search children in that
					// namespace are selected; an empty selection is answered with 400.
					searchNodes = Base.SelectNodes("D:property-search", nsMap);
					if (searchNodes.Count == 0)
					{
						DoStatusCode(400);
						return;
					}
					// searchProps and matchValues are filled in step, and the matching loop below
					// relies on the same index pairing a property with its match text.
					for (int index = 0; index < searchNodes.Count; index++)
					{
						node = SBXMLUtils.__Global.FindChildElement(searchNodes.get_NodeDefault(index) as SBXMLCore.TElXMLDOMElement, "prop", "DAV:", "");
						if (node == null)
						{
							DoStatusCode(400);
							return;
						}
						propNode = SBWebDAVCommon.__Global.SingleChildElement(node);
						if (propNode == null)
						{
							DoStatusCode(400);
							return;
						}
						prop = GetProperty(propNode.NamespaceURI, propNode.LocalName);
						if (prop == null)
						{
							DoStatusCode(400);
							return;
						}
						node = SBXMLUtils.__Global.FindChildElement(searchNodes.get_NodeDefault(index) as SBXMLCore.TElXMLDOMElement, "match", "DAV:", "");
						if (node == null)
						{
							DoStatusCode(400);
							return;
						}
						searchProps.Add(prop);
						// The match element's text content is stored unchanged and later handed to
						// PrincipalMatchesProperty.
						matchValues.Add((node as SBXMLCore.TElXMLDOMElement).TextContent);
					}
				}
				finally
				{
					// The node set and namespace map are released even when validation returns
					// early.
					temp = searchNodes;
					SBUtils.__Global.FreeAndNil(ref temp);
					searchNodes = (SBXMLCore.TElXMLNodeSet)temp;
					temp = nsMap;
					SBUtils.__Global.FreeAndNil(ref temp);
					nsMap = (SBXMLCore.TElXMLNamespaceMap)temp;
				}
				SBStringList.TElStringList principals = new SBStringList.TElStringList();
				SBStringList.TElStringList matched = new SBStringList.TElStringList();
				try
				{
					// For a collection set, the same principals list is passed to EnumPrincipals
					// for every collection returned by the backend.
					if (applyToCollectionSet)
					{
						SBStringList.TElStringList collections = new SBStringList.TElStringList();
						try
						{
							ACLOptions.PrincipalBackend.GetPrincipalCollectionSet(FCurrentRequest.URL, collections);
							for (int index = 0; index < collections.Count; index++)
							{
								ACLOptions.PrincipalBackend.EnumPrincipals(collections[index], principals);
							}
						}
						finally
						{
							temp = collections;
							SBUtils.__Global.FreeAndNil(ref temp);
							collections = (SBStringList.TElStringList)temp;
						}
					}
					else
					{
						ACLOptions.PrincipalBackend.EnumPrincipals(FCurrentRequest.URL, principals);
					}
					// Matching is a logical AND: a principal is kept only if every search property
					// matches, and checking stops at the first failure. With two property-search
					// elements, both must match.
					for (int index = 0; index < principals.Count; index++)
					{
						bool allMatch = true;
						for (int propIndex = 0; propIndex < searchProps.Count; propIndex++)
						{
							if (!PrincipalMatchesProperty(principals[index], searchProps[propIndex] as TElWebDAVProperty, matchValues[propIndex]))
							{
								allMatch = false;
								break;
							}
						}
						if (allMatch)
						{
							matched.Add(principals[index]);
						}
					}
					SBXMLCore.TElXMLDOMDocument doc = new SBXMLCore.TElXMLDOMDocument();
					SBXMLCharsets.TElXMLUTF8Codec codec = new SBXMLCharsets.TElXMLUTF8Codec();
					codec.WriteBOM = false;
					try
					{
						SBLists.ArrayList props = new SBLists.ArrayList();
						SBLists.TSBDisposableObjectList unknownProps = new SBLists.TSBDisposableObjectList();
						try
						{
							// Unlike the principal-match report, the prop element here is required
							// to be in the DAV: namespace.
							node = SBXMLUtils.__Global.FindChildElement(Base, "prop", "DAV:", "");
							if (node != null)
							{
								for (node = node.FirstChild; node != null; node = node.NextSibling)
								{
									if (node.NodeType == 1)
									{
										prop = GetProperty(node.NamespaceURI, node.LocalName);
										if (prop != null)
										{
											props.Add(prop);
										}
										else
										{
											unknownProps.Add(new SBWebDAVCommon.TElWebDAVPropertyInfo(node.NamespaceURI, node.LocalName, ""));
										}
									}
								}
							}
							SBXMLCore.TElXMLDOMElement multistatus = doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "multistatus"));
							doc.AppendChild(multistatus);
							SBXMLCore.TElXMLDOMElement response;
							for (int index = 0; index < matched.Count; index++)
							{
								// When the index reaches the limit, one limit-exceeded response
								// for the request URL replaces the rest. With a limit of 2 and 5
								// matches, the output is two principal responses and then the
								// limit response. With exactly 2 matches the loop ends first, so
								// no limit response is written, and a negative limit never equals
								// an index, so nothing is cut.
								if (index == ACLOptions.MatchingPrincipalsLimit)
								{
									response = CreateLimitExceededResponse(doc, FCurrentRequest.URL);
									multistatus.AppendChild(response);
									break;
								}
								response = CreatePrincipalSearchResponse(doc, matched[index], Privileges, props, unknownProps);
								multistatus.AppendChild(response);
							}
						}
						finally
						{
							temp = props;
							SBUtils.__Global.FreeAndNil(ref temp);
							props = (SBLists.ArrayList)temp;
							temp = unknownProps;
							SBUtils.__Global.FreeAndNil(ref temp);
							unknownProps = (SBLists.TSBDisposableObjectList)temp;
						}
						doc.SaveToStream(FResponse, 0, codec);
						DoStatusCode(207);
					}
					finally
					{
						temp = codec;
						SBUtils.__Global.FreeAndNil(ref temp);
						codec = (SBXMLCharsets.TElXMLUTF8Codec)temp;
						temp = doc;
						SBUtils.__Global.FreeAndNil(ref temp);
						doc = (SBXMLCore.TElXMLDOMDocument)temp;
					}
				}
				finally
				{
					temp = matched;
					SBUtils.__Global.FreeAndNil(ref temp);
					matched = (SBStringList.TElStringList)temp;
					temp = principals;
					SBUtils.__Global.FreeAndNil(ref temp);
					principals = (SBStringList.TElStringList)temp;
				}
			}
			finally
			{
				temp = matchValues;
				SBUtils.__Global.FreeAndNil(ref temp);
				matchValues = (SBStringList.TElStringList)temp;
				temp = searchProps;
				SBUtils.__Global.FreeAndNil(ref temp);
				searchProps = (SBLists.ArrayList)temp;
			}
		}

		/// <summary>
		/// Chooses by the report element's local name: free-busy-query goes to
		/// ProcessFreeBusyReport, and any other name goes to ProcessPropfindReq with the body and
		/// true.
		/// </summary>
		protected internal void ProcessCalendarQueryReport(SBWebDAVCommon.TSBWebDAVDepth Depth, SBXMLCore.TElXMLDOMElement Base)
		{
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperLevel.dlDisabled))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessCalendarQueryReport", "Depth: " + SBStrUtils.__Global.IntToStr((int)(Depth)));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessCalendarQueryReport", "Base LocalName: " + Base.LocalName);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessCalendarQueryReport", "Base: " + Base.InnerXML);
			}
			if (SBStrUtils.__Global.StringEquals(Base.LocalName, "free-busy-query"))
			{
				ProcessFreeBusyReport(Base);
			}
			else
			{
				ProcessPropfindReq(Base, true);
			}
		}

		/// <summary>
		/// Answers 403 when no free-busy handler is assigned or the URL is not a folder. The
		/// request body must load into a free-busy request, otherwise 400. The handler's calendar
		/// is written as text/calendar with 200, a null calendar gives 500, and the returned
		/// calendar is freed here after writing.
		/// </summary>
		protected internal void ProcessFreeBusyReport(SBXMLCore.TElXMLDOMElement Base)
		{
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperLevel.dlDisabled))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessFreeBusyReport", "Base LocalName: " + Base.LocalName);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessFreeBusyReport", "Base: " + Base.InnerXML);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessFreeBusyReport", "FCurrentRequest URL: " + FCurrentRequest.URL);
			}
			if (CalDAVOptions.FOnCalculateFreeBusy == null)
			{
				DoStatusCode(403);
				return;
			}
			SBCustomFSAdapter.TSBFileType resourceType = ResourceType(FCurrentRequest.URL);
			if (resourceType != SBCustomFSAdapter.TSBFileType.sftFolder)
			{
				DoStatusCode(403);
				return;
			}
			// Starts with every bit set; privilege bit 256 is demanded only when
			// DoGetUserPrivileges returns true, and otherwise no privilege check is made.
			int privileges = -1;
			if (DoGetUserPrivileges(FCurrentRequest.URL, ref privileges) && ((privileges & 256) != 256))
			{
				ReportNeedPrivileges(FCurrentRequest.URL, 256);
				return;
			}
			TElWebDAVFreeBusyRequest request = new TElWebDAVFreeBusyRequest();
			object temp;
			try
			{
				if (!request.LoadFromXML(Base))
				{
					DoStatusCode(400);
					return;
				}
				SBVCard.TElVCalendar calendar = CalDAVOptions.FOnCalculateFreeBusy(this, FCurrentRequest.URL, request.TimeRange.Start, request.TimeRange.End_);
				if (calendar == null)
				{
					DoStatusCode(500);
					return;
				}
				try
				{
					calendar.SaveToStream(FResponse);
					FCurrentResponse.ContentType = "text/calendar";
					DoStatusCode(200);
				}
				finally
				{
					temp = calendar;
					SBUtils.__Global.FreeAndNil(ref temp);
					calendar = (SBVCard.TElVCalendar)temp;
				}
			}
			finally
			{
				temp = request;
				SBUtils.__Global.FreeAndNil(ref temp);
				request = (TElWebDAVFreeBusyRequest)temp;
			}
		}

		/// <summary>
		/// Returns true only after every check passes and FCurrentFile is open at the write
		/// position; any false return has already set a status code.
		/// </summary>
		protected internal bool InitProcessPutReq()
		{
			SBLists.ArrayList locks = null;
			TElWebDAVProperty prop;
			string parentURL;
			string ifHeader = null;
			string contentType;
			int statusCode = 0;
			uint fileMode;
			bool exists, allow;
			bool resourceFlag = false;
			int privileges = 0;
			string etag = null;
			long quota = 0L, used = 0L;
			if ((SBDumper.__Global.Dumper != null) && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperLevel.dlDisabled))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "InitProcessPutReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "InitProcessPutReq", "FCurrentRequest IfNoneMatch: " + FCurrentRequest.IfNoneMatch);
			}
			// Set before any check, so it stays true even when this method returns false.
			FPutStarted = true;
			allow = true;
			// FOnBeforeUpload may change FPutURL or veto the upload; the later existence, lock and
			// file steps use FPutURL, while the privilege checks use the request URL.
			FPutURL = FCurrentRequest.URL;
			if (FOnBeforeUpload != null)
			{
				FOnBeforeUpload(this, ref FPutURL, ref allow);
			}
			if (!allow)
			{
				DoStatusCode(403);
				return false;
			}
			// An existing resource for which ResourceExists sets resourceFlag is refused with 403,
			// and an existing folder with 405.
			exists = ResourceExists(FPutURL, ref resourceFlag);
			if (exists && resourceFlag)
			{
				DoStatusCode(403);
				return false;
			}
			if (exists && (ResourceType(FPutURL) == SBCustomFSAdapter.TSBFileType.sftFolder))
			{
				DoStatusCode(405);
				return false;
			}
			// If-None-Match of * forbids overwriting, so an existing target gives 412.
			if (exists && SBStrUtils.__Global.StringEquals(FCurrentRequest.IfNoneMatch, "*"))
			{
				DoStatusCode(412);
				return false;
			}
			// Checked only when a quota handler exists and the body length is positive. With quota
			// 1000, used 900 and a length of 150, the total of 1050 exceeds the quota, giving 507
			// and the error body in FRespXML.
			if ((FOnQueryQuota != null) && (FCurrentRequest.ContentLength > 0))
			{
				FOnQueryQuota(this, ref quota, ref used);
				if ((used + FCurrentRequest.ContentLength) > quota)
				{
					DoStatusCode(507);
					FRespXML = "<?xml version=\"1.0\"?><error xmlns=\"DAV:\"><quota-not-exceeded/></error>";
					return false;
				}
			}
			// Bit 2 is required to overwrite an existing resource and bit 8 to create a new one;
			// both checks are skipped when DoGetUserPrivileges returns false.
			if (DoGetUserPrivileges(FCurrentRequest.URL, ref privileges))
			{
				if (exists && ((privileges & 2) != 2))
				{
					ReportNeedPrivileges(FCurrentRequest.URL, 2);
					return false;
				}
				if (!exists && ((privileges & 8) != 8))
				{
					ReportNeedPrivileges(FCurrentRequest.URL, 8);
					return false;
				}
			}
			// The If header is validated under the global lock list, which is entered here and
			// left through Done. A failing UnlockURL supplies its own status code, and a found
			// lock that refuses BeginUse gives 423; the temporary locks list is freed either way.
			if (FGlobalLockList != null)
			{
				ifHeader = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "If");
				FGlobalLockList.Enter(false);
				try
				{
					if (!UnlockURL(FPutURL, ifHeader, ref locks, ref FCurrentLock, ref statusCode, ref FRespXML))
					{
						DoStatusCode(statusCode);
						return false;
					}
					if ((FCurrentLock != null) && !FCurrentLock.BeginUse())
					{
						DoStatusCode(423);
						return false;
					}
				}
				finally
				{
					FGlobalLockList.Done();
					object temp = locks;
					SBUtils.__Global.FreeAndNil(ref temp);
					locks = (SBLists.ArrayList)temp;
				}
			}
			// A PUT into an address book is detected from the configured AddressBookURLs list or,
			// failing that, from the handler; calendars are detected only through their handler,
			// and FPutCal is reset first.
			if (CardDAVOptions.UseCardDAV)
			{
				parentURL = SBWebDAVCommon.__Global.URLExtractParent(FPutURL);
				FPutVCard = (CardDAVOptions.AddressBookURLs.IndexOf(parentURL) >= 0);
				if (!FPutVCard && (CardDAVOptions.FOnCheckIfAddressBook != null))
				{
					CardDAVOptions.FOnCheckIfAddressBook(this, parentURL, ref FPutVCard);
				}
				SBUtils.__Global.ReleaseString(ref parentURL);
			}
			if (CalDAVOptions.UseCalDAV)
			{
				parentURL = SBWebDAVCommon.__Global.URLExtractParent(FPutURL);
				FPutCal = false;
				if (CalDAVOptions.FOnCheckIfCalendar != null)
				{
					CalDAVOptions.FOnCheckIfCalendar(this, parentURL, ref FPutCal);
				}
				SBUtils.__Global.ReleaseString(ref parentURL);
			}
			// Ranged uploads are refused with 400 for vCard and calendar targets.
			if ((FPutVCard || FPutCal) && __Global.ContentRangePresent(FCurrentRequest))
			{
				DoStatusCode(400);
				return false;
			}
			// The MIME map keyed by file extension takes precedence, and the request's
			// Content-Type header is used only when the map yields nothing.
			contentType = FMIMETypesMap.Value(SBWebDAVCommon.__Global.URLExtractExtension(FPutURL));
			if (string.IsNullOrEmpty(contentType))
			{
				contentType = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Content-Type");
			}
			// An empty content type passes. If the map returns anything other than text/vcard for
			// an address-book target, 415 follows even when the header says text/vcard.
			if (!string.IsNullOrEmpty(contentType) && ((FPutVCard && !SBStrUtils.__Global.StringEquals(contentType, "text/vcard")) || (FPutCal && !SBStrUtils.__Global.StringEquals(contentType, "text/calendar"))))
			{
				DoStatusCode(415);
				return false;
			}
			// A ranged write or an If-Match update opens the existing file with mode 2; a plain
			// PUT deletes any existing file and opens with mode 4.
			if (__Global.ContentRangePresent(FCurrentRequest))
			{
				fileMode = 2u;
			}
			else
			{
				// If-Match requires the target to exist and a readable getetag property, otherwise
				// 412.
				if (!string.IsNullOrEmpty(FCurrentRequest.IfMatch))
				{
					if (!exists)
					{
						DoStatusCode(412);
						return false;
					}
					prop = GetProperty("DAV:", "getetag");
					if ((prop == null) || !prop.Read(FPutURL, ref etag))
					{
						DoStatusCode(412);
						return false;
					}
					// A header starting with a quote is cut to its inner part before comparison;
					// the header is handled as one tag and compared exactly with StringEquals.
					if (FCurrentRequest.IfMatch[0] == '"')
					{
						FCurrentRequest.IfMatch = SBStrUtils.__Global.StringSubstring(FCurrentRequest.IfMatch, 1, FCurrentRequest.IfMatch.Length - 2);
					}
					if (!SBStrUtils.__Global.StringEquals(FCurrentRequest.IfMatch, etag))
					{
						DoStatusCode(412);
						return false;
					}
					fileMode = 2u;
				}
				else
				{
					// An existing file that cannot be deleted gives 500 before anything is opened.
					if (FFSAdapter.FileExists(FPutURL) && (FFSAdapter.FileDelete(FPutURL) != 0))
					{
						DoStatusCode(500);
						return false;
					}
					fileMode = 4u;
				}
			}
			// FCurrentFile is filled by reference and opened with writes denied to others; any
			// nonzero result gives 500.
			if (FFSAdapter.FileOpen(FPutURL, fileMode, SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite, ref FCurrentFile) != 0)
			{
				DoStatusCode(500);
				return false;
			}
			// The response echoes the requested range with full size -1. An invalid range or a
			// failed seek gives 416. FUploadLimit is the inclusive span, so start 100 and end 199
			// allow 100 bytes.
			if (__Global.ContentRangePresent(FCurrentRequest))
			{
				FCurrentResponse.ContentRangeStart = FCurrentRequest.ContentRangeStart;
				FCurrentResponse.ContentRangeEnd = FCurrentRequest.ContentRangeEnd;
				FCurrentResponse.ContentRangeFullSize = -1;
				if (!__Global.CheckContentRange(FCurrentRequest))
				{
					DoStatusCode(416);
					return false;
				}
				if (FFSAdapter.FileSeek(FCurrentFile, FCurrentRequest.ContentRangeStart, SBCustomFSAdapter.TSBFileSeekOrigin.sfsoBegin) < 0)
				{
					DoStatusCode(416);
					return false;
				}
				FUploadLimit = FCurrentResponse.ContentRangeEnd - FCurrentResponse.ContentRangeStart + 1;
			}
			// These lookups are used without null checks, so getcontenttype, getcontentlanguage
			// and displayname must be registered; the display name is taken from the resource name
			// in FPutURL.
			prop = GetProperty("DAV:", "getcontenttype");
			prop.Write(FPutURL, contentType);
			prop = GetProperty("DAV:", "getcontentlanguage");
			prop.Write(FPutURL, SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Content-Language"));
			prop = GetProperty("DAV:", "displayname");
			prop.Write(FPutURL, SBWebDAVCommon.__Global.URLExtractResourceName(FPutURL));
			SBUtils.__Global.ReleaseString(ref ifHeader);
			SBUtils.__Global.ReleaseString(ref contentType);
			return true;
		}
	}
}
