/*
 * Handles WebDAV PROPFIND requests (with CardDAV and CalDAV query and multiget reports routed
 * through the same path) and PROPPATCH requests. Each handler writes an XML multistatus body into
 * FResponse and sets the status through DoStatusCode. Both read the request from FCurrentRequest
 * and FData and check that the resource exists and that the user has the needed privilege before
 * parsing. Every error ends the method early with a status code, and finally blocks free every
 * object the method created. ProcessPropfindReq collects a list of hrefs and emits one response
 * per href, while ProcessProppatchReq holds a lock in use around parsing the body and emits a
 * single response.
 */
using System;
using SBHTTPSCommon;
using SBHTTPSServer;
using SBMIMECommon;
using SBCustomFSAdapter;
using SBUtils;
using SBBaseClasses;
using SBWebDAVCommon;


using SBLists;

using SBXMLCore;
using SBXMLCharsets;
using SBXMLUtils;
using SBStringList;
using SBXMLConsts;
using SBStandardFSAdapter;

namespace SBWebDAVServer
{
	public partial class TElWebDAVServer : TElTransportControlBase
	{

		/// <summary>
		/// Root, when not null, is an already parsed body element whose owner document is then used
		/// instead of reading FData. DefaultZeroDepth picks depth zero, rather than infinity, when
		/// the Depth header cannot be parsed.
		/// </summary>
		protected internal void ProcessPropfindReq(TElXMLDOMElement Root, bool DefaultZeroDepth)
		{
			// Starts as null so that the finally block after enumeration frees nothing when no
			// listing was obtained.
			TElVFSEntryInformationList Entries = null;
			TSBWebDAVDepth Depth;
			
			TElWebDAVServer self = this;
			TElXMLDOMDocument Doc, OutDoc;
			TElXMLDOMNode RootElement, Prop, MultiStatus, Response;
			TElXMLCodec Codec;
			TElStringList HrefsList;
			ArrayList Props;
			TSBDisposableObjectList UnknownProps;
			TSBWebDAVPropfindMode Mode;

			bool FileExists = false;
			int Size;
			
			int CurrentPrivileges;
			int i;
			bool CardDAV;
			bool CalDAV;
			bool IsReport;
			TElWebDAVExtendedRequest EReq = null;
            Exception E;
            TElWebDAVProperty Property;
            TElWebDAVPropertyInfo UnknownProperty;
            string Buf;
            string ns = null;
            TSBFileType FT;
            object Obj;

            // Trace output is written only when a dumper is installed and its level differs from
            // the default.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != default(SBDumper.TSBDumperDetailLevel)) {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer",
					"ProcessPropfindReq", "Root: " + (Root != null ? Root.InnerXML : ""));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer",
					"ProcessPropfindReq", "DefaultZeroDepth: " + SBUtils.__Global.SBBoolToStr(DefaultZeroDepth));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer",
					"ProcessPropfindReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
			}
			CardDAV = false;
			CalDAV = false;
			IsReport = false;

			// The call also sets FileExists, which later decides whether infinite depth is refused
			// and whether a directory listing is built.
			if (! self.ResourceExists(FCurrentRequest.URL, ref FileExists)) {
				self.DoStatusCode(404);
				return;
			}
			// With -1 all bits are set, and this value is passed on unchanged when
			// DoGetUserPrivileges returns false and the read check is skipped.
			CurrentPrivileges = -1;
			if (self.DoGetUserPrivileges(FCurrentRequest.URL, ref CurrentPrivileges) && !(((CurrentPrivileges & __Global.wdpRead) == __Global.wdpRead))) {
				self.ReportNeedPrivileges(FCurrentRequest.URL, __Global.wdpRead);
				return;
			}

			try {
				// When StrToDepth throws, the depth falls back to the DefaultZeroDepth choice,
				// unless DefaultExceptionHandler asks for the exception to be rethrown.
				Depth = SBWebDAVCommon.__Global.StrToDepth(SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Depth"));
			} catch (Exception Ex) {
				E = Ex;
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				if (DefaultZeroDepth) {
					Depth = TSBWebDAVDepth.wddZero;
				} else {
					Depth = TSBWebDAVDepth.wddInfinity;
				}
			}
			// The URL is escaped with SecurityElement.Escape so that characters such as ampersand
			// or angle brackets cannot break the error XML.
			if (FileExists && Depth == TSBWebDAVDepth.wddInfinity) {
				FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" 
					+ "<D:error xmlns:D=\"DAV:\"><D:propfind-finite-depth>"
					+ "<D:href>" + System.Security.SecurityElement.Escape(FCurrentRequest.URL) + "</D:href>" + "</D:propfind-finite-depth></D:error>";
				self.DoStatusCode(403);
				return;
			}

			FT = self.ResourceType(FCurrentRequest.URL);
			// When FAllowInfinity is off, an infinite-depth request on a directory gets the same
			// propfind-finite-depth error body with status 403.
			if (!FAllowInfinity && FT == TSBFileType.ftDirectory && Depth == TSBWebDAVDepth.wddInfinity) {
				FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" 
	                + "<D:error xmlns:D=\"DAV:\"><D:propfind-finite-depth>"
					+ "<D:href>" + System.Security.SecurityElement.Escape(FCurrentRequest.URL) + "</D:href>" + "</D:propfind-finite-depth></D:error>";
				self.DoStatusCode(403);
				return;
			}
			// A document taken from Root belongs to the caller and is not freed in the outer
			// finally, while one created here is freed there.
			if (Root != null) {
				Doc = Root.OwnerDocument;
			} else {
				Doc = new TElXMLDOMDocument();
			}
			OutDoc = new TElXMLDOMDocument();

			HrefsList = new TElStringList();
			Codec = new TElXMLUTF8Codec();
			// With WriteBOM off, the saved response starts directly with the XML declaration.
			Codec.WriteBOM = false;
			try {
				// Parse the body to see if it is a valid XML. If yes, then parse it too.
				if (FData.Length > 0) {
					if (Root == null) {
						try {
							// The stream is rewound so the whole body is parsed, whatever reading
							// took place before.
							FData.Position = 0;
							Doc.LoadFromStream(FData);
						} catch (Exception Ex) {
							E = Ex;
							if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
								throw;
							self.DoStatusCode(400);
							return;
						}
					}

					RootElement = Doc.DocumentElement;
					if (RootElement == null) {
						self.DoStatusCode(400);
						return;
					}
					
                    string RootName = RootElement.LocalName;
					// The root element picks the request kind: addressbook-query or
					// addressbook-multiget in the CardDAV namespace, calendar-query or
					// calendar-multiget in the CalDAV namespace, or DAV:propfind. Any other root
					// gives 400.
					if ((RootName == "addressbook-query" || RootName == "addressbook-multiget") && RootElement.NamespaceURI == "urn:ietf:params:xml:ns:carddav") {
						CardDAV = true;
					} else if ((RootName == "calendar-query" || RootName == "calendar-multiget") && RootElement.NamespaceURI == "urn:ietf:params:xml:ns:caldav") {
						CalDAV = true;
					} else if (!(RootElement.LocalName == "propfind" && RootElement.NamespaceURI == "DAV:")) {
						self.DoStatusCode(400);
						return;
					}
	                
					IsReport = CardDAV || CalDAV;
					if (CardDAV) {
						EReq = new TElWebDAVAddressBookRequest();
					} else if (CalDAV) {
						EReq = new TElWebDAVCalendarRequest();
					} else {
						EReq = null;
					}

					if (IsReport) {
						try {
							// A report body that EReq cannot load gives 400. An exception here is
							// only logged and is not passed to DefaultExceptionHandler.
							if (!EReq.LoadFromXML(RootElement as TElXMLDOMElement)) {
								self.DoStatusCode(400);
								return;
							}
						} catch (Exception Ex) {
							E = Ex;
							if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != default(SBDumper.TSBDumperDetailLevel)) {
								SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer",
									"TElWebDAVServer", "ProcessPropfindReq", E);
							}
                            
							self.DoStatusCode(400);
							return;
						}
					}

					// When several mode elements are present, allprop wins over propname, which
					// wins over prop. A root with no child at all also means allprop.
					if (RootElement.FirstChild == null) {
						Mode = TSBWebDAVPropfindMode.pfmAllprop;
					}
					else if (SBXMLUtils.__Global.FindChildElementByLocalName(RootElement as TElXMLDOMElement, "allprop") != null) {
						Mode = TSBWebDAVPropfindMode.pfmAllprop;
					} else if (SBXMLUtils.__Global.FindChildElementByLocalName(RootElement as TElXMLDOMElement, "propname") != null) {
						Mode = TSBWebDAVPropfindMode.pfmPropname;
					}
					else if (SBXMLUtils.__Global.FindChildElementByLocalName(RootElement as TElXMLDOMElement, "prop") != null) {
						Mode = TSBWebDAVPropfindMode.pfmProp;
					} else {
						self.DoStatusCode(400);
						return;
					}
					
				} else {
					RootElement = null;
					Mode = TSBWebDAVPropfindMode.pfmAllprop;
				}
                
				// Check for report features
				if (CardDAV && (FT != TSBFileType.ftDirectory || Depth == TSBWebDAVDepth.wddZero)) {
					self.DoStatusCode(400);
					return;
				}
				
				// A plain PROPFIND always lists the request URL first. Report hrefs come only from
				// the enumeration or from EReq.Hrefs.
				if (!IsReport) {
					HrefsList.Add(FCurrentRequest.URL);
				}

                // Because && binds tighter than ||, this is true for plain PROPFIND and for any
                // report whose name ends in "-query". Multiget reports take the else branch.
                if (!IsReport || IsReport && SBStrUtils.__Global.StringEndsWith(EReq.ReportName, "-query")) {
                    // Entries are listed only for a directory, with a non-zero depth, when
                    // FileExists is false.
                    if (!FileExists && FT == TSBFileType.ftDirectory && Depth != TSBWebDAVDepth.wddZero) {
                        // Get all URLs in the directory.
                        try {
                            // The listing is recursive only for infinite depth. Any non-zero
                            // result gives 500.
                            if (FFSAdapter.EnumDirectoryEntries(FCurrentRequest.URL, "*", Depth == TSBWebDAVDepth.wddInfinity, out Entries) != 0) {
                                self.DoStatusCode(500);
                                return;
                            }

                            if (Entries != null) {
                                // This loop runs i from 0 to Count - 1 and is skipped when the
                                // list is empty. For Count 3, Size becomes 2, then 3 after the
                                // increment, and i takes the values 0, 1 and 2.
                                Size = Entries.Count - 1;
                                i = 0;
                                if (i <= Size) {
                                    Size++;
                                    do {
                                        // At infinite depth, FullName is used as a full path and
                                        // given a leading slash. Otherwise it is appended to the
                                        // request URL after URLAddPostfixSlash.
                                        if (Depth == TSBWebDAVDepth.wddInfinity) {
                                            Buf = SBWebDAVCommon.__Global.URLAddPrefixSlash(SBWebDAVCommon.__Global.URLFixSlashes(Entries[i].FullName));
                                        } else {
                                            Buf = SBWebDAVCommon.__Global.URLAddPostfixSlash(FCurrentRequest.URL) + SBWebDAVCommon.__Global.URLFixSlashes(Entries[i].FullName);
                                        }
                                        // Directory hrefs end with a slash.
                                        if (Entries[i].FileType == TSBFileType.ftDirectory) {
                                            Buf = Buf + "/";
                                        }
                                        HrefsList.Add(Buf);
                                        SBUtils.__Global.ReleaseString(ref Buf);
                                        i++;
                                    } while (!(i == Size));
                                }
                            }
                        } finally {
                            // The listing is freed here even when the method returns 500 above.
                            Obj = Entries;
                            SBUtils.__Global.FreeAndNil(ref Obj);
                        }
                    }
                } else {
                    // Or just put in all report results
                    Size = EReq.Hrefs.Count - 1;
                    i = 0;
                    if (i <= Size) {
                        Size++;
                        do {
                            HrefsList.Add(EReq.Hrefs[i]);
                            i++;
                        } while (!(i == Size));
                    }
                }
				// Prepare the response body.
				MultiStatus = OutDoc.CreateElementNS("DAV:", AppendPrefix("DAV:", "multistatus"));
				OutDoc.AppendChild(MultiStatus);
				Size = HrefsList.Count - 1;
				i = 0;
				if (i <= Size) {
					Size++;
					do {
						// For an addressbook-query with a positive Limit, the loop stops once i
						// reaches Limit and appends the result of dgf for the request URL instead.
						// With Limit 2 and five hrefs, hrefs 0 and 1 get responses, then the dgf
						// element is added and the loop ends.
						if (IsReport && SBStrUtils.__Global.StringEquals(EReq.ReportName, "addressbook-query") && ((TElWebDAVAddressBookRequest)EReq).Limit > 0 && i == ((TElWebDAVAddressBookRequest)EReq).Limit) {
							Response = dgf(OutDoc, FCurrentRequest.URL);
							MultiStatus.AppendChild(Response);
							break;
						}
						switch (Mode) {
                            case TSBWebDAVPropfindMode.pfmAllprop:
							{
								Props = new ArrayList();
								try {
									// The first ten names of WebDAVStandardProperties in the DAV:
									// namespace are always included. If any of them is not
									// registered, the whole request ends with 500.
									for (int Index = 1; Index <= 10; Index++) {
										Property = self.GetProperty("DAV:", SBWebDAVCommon.__Global.WebDAVStandardProperties[Index - 1]);
										if (Property == null) {
											self.DoStatusCode(500);
											return;
										}
										Props.Add(Property);
									}
                                    
									// Only properties whose Live flag is false are added in this
									// pass.
									for (int Index = 0; Index <= self.PropertiesCount - 1; Index++) {
										Property = self.GetPropertyByIndex(Index);
										if (!(Property.Live))
											Props.Add(Property);
									}
									if (CardDAV)
										ns = "urn:ietf:params:xml:ns:carddav";
									else if (CalDAV)
										ns = "urn:ietf:params:xml:ns:caldav";

									// Reports also add every registered property whose NS equals
									// the CardDAV or CalDAV namespace chosen above.
									if (IsReport) {
										for (int Index = 0; Index <= self.PropertiesCount - 1; Index++) {
											Property = self.GetPropertyByIndex(Index);
											if (SBStrUtils.__Global.StringEquals(Property.NS, ns))
												Props.Add(Property);
										}
									}
									// Properties named under an include element are added only
									// when they are registered and not already in Props. Only
									// element nodes, DOM node type 1, are considered.
									if (RootElement != null && RootElement.FirstChild != null) {
										Prop = SBXMLUtils.__Global.FindChildElementByLocalName(RootElement as TElXMLDOMElement, "include");
										if (Prop != null) {
											Prop = Prop.FirstChild;
											for (; Prop != null; Prop = Prop.NextSibling) {
												if (Prop.NodeType == 1) {
													Property = self.GetProperty(Prop.NamespaceURI, Prop.LocalName);
													if (Property != null && Props.IndexOf(Property) < 0)
														Props.Add(Property);
												}
											}
										}
									}

									// The three modes pass different flags to dgh: allprop passes
									// true and false, while propname and prop pass false or true
									// followed by whether the report name ends in "-multiget". A
									// null result adds nothing to the multistatus.
									Response = dgh(OutDoc, HrefsList[i], CurrentPrivileges, Props, null, true, false, EReq);
									if (Response != null) {
										MultiStatus.AppendChild(Response);
									}
								} finally {
									Obj = Props;
									SBUtils.__Global.FreeAndNil(ref Obj);
								}
								break;
							}
                            case TSBWebDAVPropfindMode.pfmPropname:
							{
								Props = new ArrayList();
								try {
									// The property list for propname mode is built for each href
									// by BuildPropnameList.
									self.BuildPropnameList(HrefsList[i], Props);
									Response = dgh(OutDoc, HrefsList[i], CurrentPrivileges, Props, null, false, EReq != null && SBStrUtils.__Global.StringEndsWith(EReq.ReportName, "-multiget"), EReq);
									if (Response != null) {
										MultiStatus.AppendChild(Response);
									}
								} finally {
									Obj = Props;
									SBUtils.__Global.FreeAndNil(ref Obj);
								}
								break;
							}
                            case TSBWebDAVPropfindMode.pfmProp:
							{
								Props = new ArrayList();
								UnknownProps = new TSBDisposableObjectList();
								try {
									// This cannot be null here, because prop mode is chosen only
									// after this same lookup succeeded on RootElement.
									Prop = SBXMLUtils.__Global.FindChildElementByLocalName(RootElement as TElXMLDOMElement, "prop");
									Prop = Prop.FirstChild;
									for (; Prop != null; Prop = Prop.NextSibling) {
										if (Prop.NodeType == 1) {
											Property = self.GetProperty(Prop.NamespaceURI, Prop.LocalName);
											if (Property != null) {
												Props.Add(Property);
											} else {
                                                // A requested name that is not registered is kept as
                                                // a TElWebDAVPropertyInfo with an empty value and
                                                // passed to dgh separately from Props.
                                                UnknownProperty = new TElWebDAVPropertyInfo(Prop.NamespaceURI, Prop.LocalName, "");
												UnknownProps.Add(UnknownProperty);
											}
										}
									}
									Response = dgh(OutDoc, HrefsList[i], CurrentPrivileges, Props, UnknownProps, true, EReq != null && SBStrUtils.__Global.StringEndsWith(EReq.ReportName, "-multiget"), EReq);
									if (Response != null) {
										MultiStatus.AppendChild(Response);
									}
								} finally {
									Obj = Props;
									SBUtils.__Global.FreeAndNil(ref Obj);
									Obj = UnknownProps;
									SBUtils.__Global.FreeAndNil(ref Obj);
								}
								break;
							}
						}
						i++;
					} while (!(i == Size));
				}
				// Write the XML document to FResponse
				OutDoc.SaveToStream(FResponse, (short)0, Codec);
				self.DoStatusCode(207);
			} finally {
				// EReq may be null for a plain PROPFIND, and the document is freed only when it
				// was created in this method.
				Obj = EReq;
				SBUtils.__Global.FreeAndNil(ref Obj);
				if (Root == null) {
					Obj = Doc;
					SBUtils.__Global.FreeAndNil(ref Obj);
				}
				Obj = HrefsList;
				SBUtils.__Global.FreeAndNil(ref Obj);
				Obj = OutDoc;
				SBUtils.__Global.FreeAndNil(ref Obj);
				Obj = Codec;
				SBUtils.__Global.FreeAndNil(ref Obj);
			}
		}

		/// <summary>
		/// Applies a DAV:propertyupdate body to the request URL and answers with a single-response
		/// multistatus.
		/// </summary>
		protected internal void ProcessProppatchReq()
		{
            TElXMLDOMNode RootElement, SetProp, RemoveProp, MultiStatus, Response;
			TElWebDAVLock Lock = null;
			ArrayList Props;
			ArrayList LocksList;
			TSBDisposableObjectList UnknownProps;
			TElStringList Values;
			TElWebDAVProperty Property;
            int errCode = 0;
            object Obj;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != default(SBDumper.TSBDumperDetailLevel)) {
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessProppatchReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
			}
			TElWebDAVServer self = this;
			LocksList = null;
			bool FileExists = false;
			if (!(self.ResourceExists(FCurrentRequest.URL, ref FileExists))) {
				self.DoStatusCode(404);
				return;
			}
			int CurrentPrivileges = 0;
			// The user must hold privilege bit 1. When DoGetUserPrivileges returns false, the
			// check is skipped.
			if (self.DoGetUserPrivileges(FCurrentRequest.URL, ref CurrentPrivileges) && !((CurrentPrivileges & 1) == 1)) {
				self.ReportNeedPrivileges(FCurrentRequest.URL, 1);
				return;
			}
			TElXMLDOMDocument Doc = new TElXMLDOMDocument();
            TElXMLDOMDocument OutDoc = new TElXMLDOMDocument();
			TElXMLCodec Codec = new TElXMLUTF8Codec();
			Codec.WriteBOM = false;
			try {
				// Check if it is locked.
				if (FGlobalLockList != null) {
					String Condition = TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "If");
					// Enter and Done bracket every access to the lock list. The same pairing is
					// used around EndUse in the outer finally.
					FGlobalLockList.Enter(false);
					try {
						if (!self.UnlockURL(FCurrentRequest.URL, Condition, ref LocksList, ref Lock, ref errCode, ref FRespXML)) {
							self.DoStatusCode(errCode);
							return;
						}
						// A lock that cannot be put into use gives 423. The outer finally later
						// calls EndUse for any non-null Lock.
						if (Lock != null && !Lock.BeginUse()) {
							self.DoStatusCode(423);
							return;
						}
					} finally {
						FGlobalLockList.Done();
						Obj = LocksList;
						// LocksList is freed right after the check, because only Lock is used from
						// here on.
						SBUtils.__Global.FreeAndNil(ref Obj);
					}
				}
				// Parse the body.
				try {
					Doc.LoadFromStream(FData);
				} catch (Exception Ex) {
					if (SBBaseClasses.__Global.DefaultExceptionHandler(Ex))
						throw;
					self.DoStatusCode(400);
					return;
				}
				RootElement = Doc.DocumentElement;
				// The root must be propertyupdate in the DAV: namespace, and at least one set or
				// remove child must follow.
				if (RootElement == null || RootElement.LocalName != "propertyupdate" || RootElement.NamespaceURI != "DAV:") {
					self.DoStatusCode(400);
					return;
				}
				// Prepare the response.
				MultiStatus = OutDoc.CreateElementNS("DAV:", AppendPrefix("DAV:", "multistatus"));
				OutDoc.AppendChild(MultiStatus);
				// After that tear the 'set' and 'remove' nodes in the body.
				SetProp = SBXMLUtils.__Global.FindChildElementByLocalName(RootElement as TElXMLDOMElement, "set");
				RemoveProp = SBXMLUtils.__Global.FindChildElementByLocalName(RootElement as TElXMLDOMElement, "remove");
				// Well-formedness check supposes at least one 'set'or one 'remove' element.
				if (SetProp == null && RemoveProp == null) {
					self.DoStatusCode(400);
					return;
				}
				Props = new ArrayList();
				Values = new TElStringList();
				UnknownProps = new TSBDisposableObjectList();
				try {
					// First of all, parse the 'set' element.
					if (SetProp != null) {
						// Both a set element and a remove element must contain a prop element, or
						// the request gets 400.
						SetProp = SBXMLUtils.__Global.FindChildElementByLocalName(SetProp as TElXMLDOMElement, "prop");
						if (SetProp == null) {
							self.DoStatusCode(400);
							return;
						}
						// Walk through the 'prop' element and find all requested properties.
						SetProp = SetProp.FirstChild;
						for (; SetProp != null; SetProp = SetProp.NextSibling) {
							if (SetProp.NodeType != 1)
								continue;
							// Only set entries add a value, taken from the inner XML of the
							// element. Known set properties therefore fill the first Values.Count
							// entries of Props with matching indexes, and known remove properties
							// follow them with no value.
							Property = self.GetProperty(SetProp.NamespaceURI, SetProp.LocalName);
							if (Property != null) {
								Props.Add(Property);
								Values.Add(((TElXMLDOMElement)SetProp).InnerXML);
							} else {
								// Names that are not registered go to UnknownProps through dgj,
								// both for set and for remove.
								UnknownProps.Add(dgj(SetProp.NamespaceURI, SetProp.LocalName));
							}
						}
					}
					// Then parse the 'remove' element.
					if (RemoveProp != null) {
						RemoveProp = SBXMLUtils.__Global.FindChildElementByLocalName(RemoveProp as TElXMLDOMElement, "prop");
						if (RemoveProp == null) {
							self.DoStatusCode(400);
							return;
						}
						// Walk through the 'prop' element and find all requested properties.
						RemoveProp = RemoveProp.FirstChild;
						for (; RemoveProp != null; RemoveProp = RemoveProp.NextSibling) {
							if (RemoveProp.NodeType != 1)
								continue;
							Property = self.GetProperty(RemoveProp.NamespaceURI, RemoveProp.LocalName);
							if (Property != null) {
								Props.Add(Property);
							} else {
								UnknownProps.Add(dgj(RemoveProp.NamespaceURI, RemoveProp.LocalName));
							}
						}
					}
					// One response for the request URL is built from the known properties, their
					// values and the unknown names.
					Response = dgi(OutDoc, FCurrentRequest.URL, Props, Values, UnknownProps);
					MultiStatus.AppendChild(Response);
					OutDoc.SaveToStream(FResponse, (short)0, Codec);
					self.DoStatusCode(207);
				} finally {
					Obj = Props;
					SBUtils.__Global.FreeAndNil(ref Obj);
					Obj = UnknownProps;
					SBUtils.__Global.FreeAndNil(ref Obj);
					Obj = Values;
					SBUtils.__Global.FreeAndNil(ref Obj);
				}
			} finally {
				// This releases the use taken by BeginUse, under the lock list, even when parsing
				// failed or the method returned early.
				if (FGlobalLockList != null && Lock != null) {
					FGlobalLockList.Enter(false);
					try {
						Lock.EndUse();
					} finally {
						FGlobalLockList.Done();
					}
				}
				Obj = Doc;
				SBUtils.__Global.FreeAndNil(ref Obj);
				Obj = OutDoc;
				SBUtils.__Global.FreeAndNil(ref Obj);
				Obj = Codec;
				SBUtils.__Global.FreeAndNil(ref Obj);
            }
		}
        


    }
}
