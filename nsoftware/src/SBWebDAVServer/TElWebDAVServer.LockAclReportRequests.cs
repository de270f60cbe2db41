/*
 * Handles the WebDAV lock-refresh, UNLOCK, ACL, REPORT and MKCALENDAR methods, answers unsupported
 * methods with 501, and sends the finished response. Most handlers log the request URL, check that
 * the resource exists and that the caller has the needed privilege bits, then record the outcome
 * with DoStatusCode. They either leave an XML body in FRespXML or write directly into FResponse.
 * Work on shared locks is bracketed by FGlobalLockList.Enter(false) and Done in a try/finally, so
 * the list is released on every return. SendResponse runs after a handler: it turns FRespXML or a
 * redirect into the body and headers, calls SetResponseHeaders, sends headers and data, and closes
 * the connection if the client asked for that.
 */
using System;
using SBWebDAVCommon;


namespace SBWebDAVServer
{


	public partial class TElWebDAVServer : SBBaseClasses.TElTransportControlBase
	{
		/// <summary>
		/// Refreshes the lock named by the request's If header and replies with the resource's
		/// DAV:lockdiscovery property wrapped in a DAV:prop element.
		/// </summary>
		protected internal void ProcessRefreshLockReq()
		{
			TElWebDAVServer o = this;
			TElWebDAVIfHeader header;
			SBWebDAVCommon.TElWebDAVLock webDAVLock;
			TElWebDAVProperty prop;
			string ifhead = default;
			string outProp = null;
			long to_;
			bool ex = false;
			int priv = 0;
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessRefreshLockReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
			// Without a global lock list the request is rejected with 400 before any resource or
			// privilege check.
			if (FGlobalLockList == null)
			{
				o.DoStatusCode(400);
				return;
			}
			if (!(o.ResourceExists(FCurrentRequest.URL, ref ex)))
			{
				o.DoStatusCode(404);
				return;
			}
			// The privilege check only applies when DoGetUserPrivileges returns true, in which
			// case bit 2 must be set in priv. When it returns false, the refresh goes on with no
			// privilege check.
			if (o.DoGetUserPrivileges(FCurrentRequest.URL, ref priv))
			{
				if ((priv & 2) != 2)
				{
					o.ReportNeedPrivileges(FCurrentRequest.URL, 2);
					return;
				}
			}
			header = new TElWebDAVIfHeader(FCurrentRequest.URL);
			// The list is entered before the If header is read, and the finally calls Done even on
			// the early 400 and 412 returns below.
			FGlobalLockList.Enter(false);
			try
			{
				ifhead = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "If");
				// An If header that cannot be parsed gives 400, while a parsable one whose
				// conditions do not hold gives 412.
				if (!(header.Process(ifhead)))
				{
					o.DoStatusCode(400);
					return;
				}
				if (!(o.EvaluateIfHeader(header)))
				{
					o.DoStatusCode(412);
					return;
				}
				// Only one list holding exactly one lock-token term is accepted. For example, two
				// tokens in one list give 400 even if EvaluateIfHeader passed.
				if ((header.Count == 1) && (header[0].Count == 1) && header[0][0].AType == TSBWebDAVIfTermType.wdittLock)
				{
					webDAVLock = FGlobalLockList.Find(header[0][0].Value);
				}
				else
				{
					o.DoStatusCode(400);
					return;
				}
				if (webDAVLock != null)
				{
					try
					{
						// If the Timeout header is missing or fails to parse and
						// DefaultExceptionHandler does not ask to rethrow, the timeout becomes 0.
						to_ = SBWebDAVCommon.TElWebDAVLock.StringToTimeout(SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Timeout"));
					}
					catch (Exception e)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(e))
							throw;
						to_ = 0L;
					}
					// A nonzero parsed timeout replaces the lock's timeout, and 0 refreshes it
					// with the lock's existing Timeout.
					if (to_ != 0L)
					{
						webDAVLock.Refresh(to_);
					}
					else
					{
						webDAVLock.Refresh(webDAVLock.Timeout);
					}
					prop = o.GetProperty("DAV:", "lockdiscovery");
					prop.Read(FCurrentRequest.URL, ref outProp);
					// Every element uses the prefix FNSMap gives for DAV:, and the prefix is bound
					// on the prop element. SendResponse later writes this string into the body.
					FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><" + FNSMap.GetPrefix("DAV:") + ":prop xmlns:" + FNSMap.GetPrefix("DAV:") + "=\"DAV:\"><" + FNSMap.GetPrefix("DAV:") + ":lockdiscovery>" + outProp + "</" + FNSMap.GetPrefix("DAV:") + ":lockdiscovery></" + FNSMap.GetPrefix("DAV:") + ":prop>";
					o.DoStatusCode(200);
				}
				else
				{
					// A token that passed the If evaluation but is not found in the global list
					// gives 412.
					o.DoStatusCode(412);
				}
			}
			finally
			{
				object _temp_ref_3 = header;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_3);
				header = (TElWebDAVIfHeader)(_temp_ref_3);
				FGlobalLockList.Done();
				SBUtils.__Global.ReleaseString(ref ifhead);
				SBUtils.__Global.ReleaseString(ref outProp);
			}
		}

		/// <summary>
		/// Removes the lock named by the Lock-Token header once the caller is allowed to release
		/// it.
		/// </summary>
		protected internal void ProcessUnlockReq()
		{
			TElWebDAVServer t = this;
			SBWebDAVCommon.TElWebDAVLock lock_;
			string lt;
			bool ex = false;
			int priv = 0;
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessUnlockReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
			if (!(t.ResourceExists(FCurrentRequest.URL, ref ex)))
			{
				t.DoStatusCode(404);
				return;
			}
			lt = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Lock-Token");
			// The header must be non-empty and start with '<' and end with '>'. The Substring call
			// below passes a length two less than the header's, which is the count of characters
			// between the brackets.
			if (FGlobalLockList == null || (String.IsNullOrEmpty(lt)) || !(lt[0] == '<') || !(lt[lt.Length - 1] == '>'))
			{
				t.DoStatusCode(400);
				return;
			}
			lt = SBWebDAVCommon.__Global.Substring(lt, 1, lt.Length - 1 - 1);
			FGlobalLockList.Enter(false);
			try
			{
				// An unknown token gives 409. A known token whose lock does not cover the request
				// URL gives 412.
				lock_ = FGlobalLockList.Find(lt);
				if (lock_ == null)
				{
					t.DoStatusCode(409);
				}
				else if (lock_.LocksURL(FCurrentRequest.URL))
				{
					// A principal other than the lock's owner needs bit 128, but only when a
					// principal is set and DoGetUserPrivileges returns true. This early return
					// still runs the finally, so Done is called.
					if (FPrincipal != null && !SBStrUtils.__Global.StringEquals(lock_.Owner, FPrincipal.URL) && t.DoGetUserPrivileges(FCurrentRequest.URL, ref priv) && (priv & 128) != 128)
					{
						t.ReportNeedPrivileges(FCurrentRequest.URL, 128);
						return;
					}
					// The lock is removed from the shared list before it is freed, so the list
					// does not refer to a freed lock. Success is 204 with no body.
					FGlobalLockList.Remove(lock_);
					object _temp_ref_3 = lock_;
					SBUtils.__Global.FreeAndNil(ref _temp_ref_3);
					lock_ = (SBWebDAVCommon.TElWebDAVLock)(_temp_ref_3);
					t.DoStatusCode(204);
				}
				else
				{
					t.DoStatusCode(412);
				}
			}
			finally
			{
				FGlobalLockList.Done();
				SBUtils.__Global.ReleaseString(ref lt);
			}
		}

		/// <summary>
		/// Parses a DAV:acl body into a list of ACEs, checks them against the restrictions supplied
		/// by FOnGetACLRestrictions, and passes the list to FOnSetACL.
		/// </summary>
		protected internal void ProcessACLReq()
		{
			TElWebDAVServer al = this;
			string ifhead;
			int priv = 0;
			bool ex = false;
			SBLists.ArrayList aces = null;
			int outErr = 0;
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessACLReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
			// Gives 403 when ACL support is off, when there is no principal backend, or when there
			// is no lock list.
			if (!al.ACLOptions.UseACL || al.ACLOptions.PrincipalBackend == null || FGlobalLockList == null)
			{
				al.DoStatusCode(403);
				return;
			}
			if (!(al.ResourceExists(FCurrentRequest.URL, ref ex)))
			{
				al.DoStatusCode(404);
				return;
			}
			// As in the other handlers, bit 4 is required only when DoGetUserPrivileges returns
			// true.
			if (al.DoGetUserPrivileges(FCurrentRequest.URL, ref priv))
			{
				if ((priv & 4) != 4)
				{
					al.ReportNeedPrivileges(FCurrentRequest.URL, 4);
					return;
				}
			}
			ifhead = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "If");
			FGlobalLockList.Enter(false);
			try
			{
				// UnlockURL checks lock conditions for FPutURL against the If header. On failure
				// its outErr becomes the status, and FRespXML is passed by reference so it can
				// carry an error body. If a current lock results and BeginUse fails, the reply is
				// 423. The aces list is freed in the finally either way.
				if (!(al.UnlockURL(FPutURL, ifhead, ref aces, ref FCurrentLock, ref outErr, ref FRespXML)))
				{
					al.DoStatusCode(outErr);
					return;
				}
				if ((FCurrentLock != null) && (!(FCurrentLock.BeginUse())))
				{
					al.DoStatusCode(423);
					return;
				}
			}
			finally
			{
				FGlobalLockList.Done();
				object _temp_ref_4 = aces;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_4);
				aces = (SBLists.ArrayList)(_temp_ref_4);
			}
			// An empty body is rejected only after the lock section, so the lock list has already
			// been released.
			if (FData.Length == 0L)
			{
				al.DoStatusCode(400);
				return;
			}
			SBXMLCore.TElXMLDOMDocument doc = new SBXMLCore.TElXMLDOMDocument();
			try
			{
				SBXMLCore.TElXMLDOMElement root;
				try
				{
					// A parse failure gives 400 unless DefaultExceptionHandler asks for the
					// exception to be rethrown.
					doc.LoadFromStream(FData);
					root = doc.DocumentElement;
				}
				catch (Exception e)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(e))
						throw;
					al.DoStatusCode(400);
					return;
				}
				// The root element must be acl in the DAV: namespace.
				if (root == null || !SBStrUtils.__Global.StringEquals(root.LocalName, "acl") || !SBStrUtils.__Global.StringEquals(root.NamespaceURI, "DAV:"))
				{
					al.DoStatusCode(400);
					return;
				}
				SBXMLCore.TElXMLNamespaceMap nsMap;
				SBXMLCore.TElXMLNodeSet nl = default;
				SBLists.ArrayList nace;
				SBWebDAVCommon.TElWebDAVACE ace;
				nace = new SBLists.ArrayList();
				try
				{
					nsMap = new SBXMLCore.TElXMLNamespaceMap();
					try
					{
						nsMap.AddNamespace("D", "DAV:");
						// The D prefix is mapped to DAV: so that only ace children in that
						// namespace are selected.
						nl = root.SelectNodes("D:ace", nsMap);
						int i;
						int stop;
						// This loop runs Count times and does not run at all on an empty set. For
						// example, Count 3 gives stop 2, stop becomes 3, and i takes the values 0,
						// 1 and 2. The other loops in this file follow the same pattern.
						stop = nl.Count - 1;
						i = 0;
						if (i <= stop)
						{
							stop++;
							do
							{
								ace = new SBWebDAVCommon.TElWebDAVACE();
								try
								{
									// Any ACE that fails to load ends the request with 400. ACEs
									// already added to nace are freed by the outer finally.
									ace.LoadFromXML(nl.get_NodeDefault(i) as SBXMLCore.TElXMLDOMElement);
									nace.Add(ace);
								}
								catch (Exception e)
								{
									if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
										SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessACLReq", e);
									al.DoStatusCode(400);
									return;
								}
								i++;
							} while (!(i == stop));
						}
					}
					finally
					{
						object _temp_ref_9 = nl;
						SBUtils.__Global.FreeAndNil(ref _temp_ref_9);
						nl = (SBXMLCore.TElXMLNodeSet)(_temp_ref_9);
						object _temp_ref_10 = nsMap;
						SBUtils.__Global.FreeAndNil(ref _temp_ref_10);
						nsMap = (SBXMLCore.TElXMLNamespaceMap)(_temp_ref_10);
					}
					SBWebDAVCommon.TElWebDAVACLRestrictions restrictions;
					restrictions = new SBWebDAVCommon.TElWebDAVACLRestrictions();
					try
					{
						// Restrictions apply only when the handler is assigned. Without it, every
						// parsed ACE goes straight to FOnSetACL.
						if (al.ACLOptions.FOnGetACLRestrictions != null)
						{
							al.ACLOptions.FOnGetACLRestrictions(this, FCurrentRequest.URL, FPrincipal, restrictions);
							int i;
							int stop;
							// With GrantOnly set, any ACE with Deny greater than zero fails with a
							// grant-only error body.
							if (restrictions.GrantOnly)
							{
								stop = nace.Count - 1;
								i = 0;
								if (i <= stop)
								{
									stop++;
									do
									{
										if ((nace[i] as SBWebDAVCommon.TElWebDAVACE).Deny > 0)
										{
											al.DoStatusCode(403);
											FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:grant-only/></D:error>";
											return;
										}
										i++;
									} while (!(i == stop));
								}
							}
							if (restrictions.NoInvert)
							{
								stop = nace.Count - 1;
								i = 0;
								if (i <= stop)
								{
									stop++;
									do
									{
										if ((nace[i] as SBWebDAVCommon.TElWebDAVACE).Invert)
										{
											al.DoStatusCode(403);
											FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:no-invert/></D:error>";
											return;
										}
										i++;
									} while (!(i == stop));
								}
							}
							// Once a granting ACE has been seen, a later ACE that denies without
							// granting fails. For example, deny then grant passes, and grant then
							// deny gives 403. An ACE that both grants and denies counts as a grant
							// because of the else-if.
							if (restrictions.DenyBeforeGrant)
							{
								bool gotGrant = false;
								stop = nace.Count - 1;
								i = 0;
								if (i <= stop)
								{
									stop++;
									do
									{
										if ((nace[i] as SBWebDAVCommon.TElWebDAVACE).Grant > 0)
										{
											gotGrant = true;
										}
										else if (gotGrant && (nace[i] as SBWebDAVCommon.TElWebDAVACE).Deny > 0)
										{
											al.DoStatusCode(403);
											FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:deny-before-grant/></D:error>";
											return;
										}
										i++;
									} while (!(i == stop));
								}
							}
							// At least one ACE must have the required principal type. For the href
							// type, its Value must also equal Hrefs[0]. The loop stops at the
							// first match, and wdappUnknown turns the check off.
							if (restrictions.RequiredPrincipal != TSBWebDAVACPrincipalType.wdappUnknown)
							{
								bool gotPriv = false;
								stop = nace.Count - 1;
								i = 0;
								if (i <= stop)
								{
									stop++;
									do
									{
										if ((restrictions.RequiredPrincipal == TSBWebDAVACPrincipalType.wdappAll && (nace[i] as SBWebDAVCommon.TElWebDAVACE).PrincipalType == TSBWebDAVACPrincipalType.wdappAll) || (restrictions.RequiredPrincipal == TSBWebDAVACPrincipalType.wdappAuthenticated && (nace[i] as SBWebDAVCommon.TElWebDAVACE).PrincipalType == TSBWebDAVACPrincipalType.wdappAuthenticated) || (restrictions.RequiredPrincipal == TSBWebDAVACPrincipalType.wdappUnauthenticated && (nace[i] as SBWebDAVCommon.TElWebDAVACE).PrincipalType == TSBWebDAVACPrincipalType.wdappUnauthenticated) || (restrictions.RequiredPrincipal == TSBWebDAVACPrincipalType.wdappOwner && (nace[i] as SBWebDAVCommon.TElWebDAVACE).PrincipalType == TSBWebDAVACPrincipalType.wdappOwner) || (restrictions.RequiredPrincipal == TSBWebDAVACPrincipalType.wdappSelf && (nace[i] as SBWebDAVCommon.TElWebDAVACE).PrincipalType == TSBWebDAVACPrincipalType.wdappSelf) || (restrictions.RequiredPrincipal == TSBWebDAVACPrincipalType.wdappGroup && (nace[i] as SBWebDAVCommon.TElWebDAVACE).PrincipalType == TSBWebDAVACPrincipalType.wdappGroup))
										{
											gotPriv = true;
											break;
										}
										else if (restrictions.RequiredPrincipal == TSBWebDAVACPrincipalType.wdappHref && (nace[i] as SBWebDAVCommon.TElWebDAVACE).PrincipalType == TSBWebDAVACPrincipalType.wdappHref && SBStrUtils.__Global.StringEquals((nace[i] as SBWebDAVCommon.TElWebDAVACE).Value, restrictions.Hrefs[0]))
										{
											gotPriv = true;
											break;
										}
										i++;
									} while (!(i == stop));
								}
								// No match, which includes an empty ACE list, gives 403 with
								// missing-required-principal.
								if (!gotPriv)
								{
									al.DoStatusCode(403);
									FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:missing-required-principal/></D:error>";
									return;
								}
							}
						}
					}
					finally
					{
						object _temp_ref_11 = restrictions;
						SBUtils.__Global.FreeAndNil(ref _temp_ref_11);
						restrictions = (SBWebDAVCommon.TElWebDAVACLRestrictions)(_temp_ref_11);
					}
					// The handler gets the parsed ACEs and may change code and err. Any code other
					// than 200 is sent as the status, and an err other than waeNone names the
					// element placed inside D:error through dgl.
					if (al.ACLOptions.FOnSetACL != null)
					{
						int code;
						code = 200;
						SBWebDAVCommon.TSBWebDAVACLError err;
						err = SBWebDAVCommon.TSBWebDAVACLError.waeNone;
						al.ACLOptions.FOnSetACL(this, FCurrentRequest.URL, FPrincipal, nace, ref err, ref code);
						if (code != 200)
						{
							al.DoStatusCode(code);
							if (err != SBWebDAVCommon.TSBWebDAVACLError.waeNone)
							{
								FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:" + dgl(err) + "/></D:error>";
							}
							return;
						}
					}
					al.DoStatusCode(200);
				}
				finally
				{
					// Each ACE is freed and then the list itself, on every exit from the block
					// including the early 400 and 403 returns.
					int i;
					int stop;
					stop = nace.Count - 1;
					i = 0;
					if (i <= stop)
					{
						stop++;
						do
						{
							((SBWebDAVCommon.TElWebDAVACE)(nace[i])).Free();
							i++;
						} while (!(i == stop));
					}
					object _temp_ref_13 = nace;
					SBUtils.__Global.FreeAndNil(ref _temp_ref_13);
					nace = (SBLists.ArrayList)(_temp_ref_13);
				}
			}
			finally
			{
				object _temp_ref_14 = doc;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_14);
				doc = (SBXMLCore.TElXMLDOMDocument)(_temp_ref_14);
			}
		}

		/// <summary>
		/// Dispatches a REPORT request to the matching report handler based on the root element of
		/// the body.
		/// </summary>
		protected internal void ProcessReportReq()
		{
			TElWebDAVServer r = this;
			SBWebDAVCommon.TSBWebDAVDepth dp;
			SBXMLCore.TElXMLDOMDocument reqXML;
			SBXMLCore.TElXMLDOMElement root;
			bool ex = false;
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessReportReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
			if (FData.Length == 0L)
			{
				r.DoStatusCode(400);
				return;
			}
			if (!(r.ResourceExists(FCurrentRequest.URL, ref ex)))
			{
				r.DoStatusCode(404);
				return;
			}
			int priv;
			// priv starts at -1, which has every bit set. If DoGetUserPrivileges returns false,
			// the read check passes and -1 is what the principal-match and property-search
			// handlers receive.
			priv = -1;
			if (r.DoGetUserPrivileges(FCurrentRequest.URL, ref priv) && (priv & __Global.wdpRead) != __Global.wdpRead)
			{
				r.ReportNeedPrivileges(FCurrentRequest.URL, __Global.wdpRead);
				return;
			}
			try
			{
				// A Depth header that fails to parse falls back to depth zero unless
				// DefaultExceptionHandler asks to rethrow.
				dp = SBWebDAVCommon.__Global.StrToDepth(SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Depth"));
			}
			catch (Exception e)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(e))
					throw;
				dp = SBWebDAVCommon.TSBWebDAVDepth.wddZero;
			}
			reqXML = new SBXMLCore.TElXMLDOMDocument();
			try
			{
				try
				{
					reqXML.LoadFromStream(FData);
				}
				catch (Exception e)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(e))
						throw;
					r.DoStatusCode(400);
					return;
				}
				root = reqXML.DocumentElement;
				if (SBStrUtils.__Global.StringEquals(root.LocalName, "acl-principal-prop-set") && SBStrUtils.__Global.StringEquals(root.NamespaceURI, "DAV:"))
				{
					r.ProcessACLPrincipalPropSetReport(dp, root);
				}
				else if (SBStrUtils.__Global.StringEquals(root.LocalName, "principal-match") && SBStrUtils.__Global.StringEquals(root.NamespaceURI, "DAV:"))
				{
					r.ProcessPrincipalMatchReport(dp, root, priv);
				}
				else if (SBStrUtils.__Global.StringEquals(root.LocalName, "principal-property-search"))
				{
					r.ProcessPrincipalPropertySearchReport(dp, root, priv);
				}
				else if (SBStrUtils.__Global.StringEquals(root.LocalName, "principal-search-property-set"))
				{
					r.ProcessPrincipalSearchPropertySetReport(dp, root);
				}
				else if (FCardDAVOptions.UseCardDAV && (SBStrUtils.__Global.StringEquals(root.LocalName, "addressbook-query") || SBStrUtils.__Global.StringEquals(root.LocalName, "addressbook-multiget")) && SBStrUtils.__Global.StringEquals(root.NamespaceURI, "urn:ietf:params:xml:ns:carddav"))
				{
					r.ProcessAddressBookQueryReport(dp, root);
				}
				else if (FCalDAVOptions.UseCalDAV && (SBStrUtils.__Global.StringEquals(root.LocalName, "calendar-query") || SBStrUtils.__Global.StringEquals(root.LocalName, "calendar-multiget") || SBStrUtils.__Global.StringEquals(root.LocalName, "free-busy-query")) && SBStrUtils.__Global.StringEquals(root.NamespaceURI, "urn:ietf:params:xml:ns:caldav"))
				{
					r.ProcessCalendarQueryReport(dp, root);
				}
				else
				{
					r.DoStatusCode(400);
					return;
				}
			}
			finally
			{
				object _temp_ref_7 = reqXML;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_7);
				reqXML = (SBXMLCore.TElXMLDOMDocument)(_temp_ref_7);
			}
		}

		/// <summary>
		/// Creates a calendar collection: it makes the directory, writes default properties,
		/// applies requested DAV: properties from the body, and lets FOnSetAsCalendar accept or
		/// refuse the result.
		/// </summary>
		protected internal void ProcessMkCalendarReq()
		{
			TElWebDAVServer ab = this;
			TElWebDAVProperty prop;
			int ffserr;
			bool ex = false;
			string parentURL;
			int privs2 = 0;
			bool isCalendar = false;
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessMkCalendarReq", "FCurrentRequest URL: " + FCurrentRequest.URL);
			if (!(ab.CalDAVOptions.UseCalDAV) || FData.Length == 0L)
			{
				ab.DoStatusCode(400);
				return;
			}
			// An existing resource gives 423 with a resource-must-be-null error body.
			if (ab.ResourceExists(FCurrentRequest.URL, ref ex))
			{
				FRespXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><D:error xmlns:D=\"DAV:\"><D:resource-must-be-null/></D:error>";
				ab.DoStatusCode(423);
				return;
			}
			parentURL = SBWebDAVCommon.__Global.URLExtractParent(FCurrentRequest.URL);
			try
			{
				// Privileges are checked on the parent URL, which must have bit 8 set when
				// DoGetUserPrivileges returns true.
				if (ab.DoGetUserPrivileges(parentURL, ref privs2))
				{
					if ((privs2 & 8) != 8)
					{
						ab.ReportNeedPrivileges(parentURL, 8);
						return;
					}
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseString(ref parentURL);
			}
			// A nonzero result from DirectoryMake ends the request. The value 103427 gives 409 and
			// any other nonzero value gives 500.
			ffserr = FFSAdapter.DirectoryMake(FCurrentRequest.URL);
			if (ffserr != 0)
			{
				if (ffserr == 103427)
				{
					ab.DoStatusCode(409);
				}
				else
				{
					ab.DoStatusCode(500);
				}
				return;
			}
			SBXMLCore.TElXMLDOMDocument doc;
			SBXMLCore.TElXMLDOMDocument doc2;
			SBXMLCharsets.TElXMLCodec enc;
			SBXMLCore.TElXMLDOMNode root, realRC, child;
			SBLists.ArrayList values;
			SBStringList.TElStringList chv;
			// needsCleanup stays true until the try block finishes, so every early return or
			// exception inside it removes the directory that was just made.
			bool needsCleanup = true;
			// The defaults are a directory content type, the Content-Language header value, a
			// random 20-character etag, and the last URL segment as the display name. Status 201
			// is recorded before the body is parsed.
			prop = ab.GetProperty("DAV:", "getcontenttype");
			prop.Write(FCurrentRequest.URL, "httpd/unix-directory");
			prop = ab.GetProperty("DAV:", "getcontentlanguage");
			prop.Write(FCurrentRequest.URL, SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(FCurrentRequest.CustomHeaders, "Content-Language"));
			prop = ab.GetProperty("DAV:", "getetag");
			prop.Write(FCurrentRequest.URL, SBWebDAVCommon.__Global.GenerateRandomStr(20));
			prop = ab.GetProperty("DAV:", "displayname");
			prop.Write(FCurrentRequest.URL, SBWebDAVCommon.__Global.URLExtractResourceName(FCurrentRequest.URL));
			ab.DoStatusCode(201);
			doc = new SBXMLCore.TElXMLDOMDocument();
			doc2 = new SBXMLCore.TElXMLDOMDocument();
			enc = new SBXMLCharsets.TElXMLUTF8Codec();
			// The UTF-8 codec writes no byte-order mark, so the saved response starts with the XML
			// declaration.
			enc.WriteBOM = false;
			values = new SBLists.ArrayList();
			chv = new SBStringList.TElStringList();
			try
			{
				try
				{
					doc.LoadFromStream(FData);
				}
				catch (Exception e)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(e))
						throw;
					ab.DoStatusCode(400);
					return;
				}
				root = doc.DocumentElement;
				// The root must be mkcalendar in the CalDAV namespace, and there must be a set
				// element containing a prop element, or the reply is 400.
				if (root == null || root.LocalName != "mkcalendar" || root.NamespaceURI != "urn:ietf:params:xml:ns:caldav")
				{
					ab.DoStatusCode(400);
					return;
				}
				realRC = doc2.CreateElementNS("urn:ietf:params:xml:ns:caldav", ab.AppendPrefix("urn:ietf:params:xml:ns:caldav", "mkcalendar-response"));
				doc2.AppendChild(realRC);
				child = SBXMLUtils.__Global.FindChildElementByLocalName(root as SBXMLCore.TElXMLDOMElement, "set");
				if (child == null)
				{
					ab.DoStatusCode(400);
					return;
				}
				if (child != null)
				{
					child = SBXMLUtils.__Global.FindChildElementByLocalName(child as SBXMLCore.TElXMLDOMElement, "prop");
					if (child == null)
					{
						ab.DoStatusCode(400);
						return;
					}
					child = child.FirstChild;
					while (child != null)
					{
						prop = ab.GetProperty(child.NamespaceURI, child.LocalName);
						// Only DAV: getcontentlanguage, getetag, displayname and resourcetype are
						// kept. values and chv are filled together, so index i in values pairs
						// with the inner XML at index i in chv.
						if (prop != null && SBStrUtils.__Global.StringEquals(prop.NS, "DAV:") && (SBStrUtils.__Global.StringEquals(prop.Name, "getcontentlanguage") || SBStrUtils.__Global.StringEquals(prop.Name, "getetag") || SBStrUtils.__Global.StringEquals(prop.Name, "displayname") || SBStrUtils.__Global.StringEquals(prop.Name, "resourcetype")))
						{
							values.Add(prop);
							chv.Add((child as SBXMLCore.TElXMLDOMElement).InnerXML);
						}
						child = child.NextSibling;
					}
				}
				// When the handler is assigned and leaves isCalendar false, the reply is 500 and
				// the finally removes the directory. Without a handler, creation goes on.
				if (ab.CalDAVOptions.FOnSetAsCalendar != null)
				{
					ab.CalDAVOptions.FOnSetAsCalendar(this, FCurrentRequest.URL, FPrincipal, ref isCalendar);
					if (!isCalendar)
					{
						ab.DoStatusCode(500);
						return;
					}
				}
				// When dgm returns a node, it goes under mkcalendar-response, the document is
				// saved into FResponse, and the status becomes 207. When it returns null, the
				// recorded 201 stands.
				child = dgm(doc2, FCurrentRequest.URL, values, chv);
				if (child != null)
				{
					realRC.AppendChild(child);
					doc2.SaveToStream(FResponse, 0, enc);
					ab.DoStatusCode(207);
				}
				// Reaching this line keeps the new directory.
				needsCleanup = false;
			}
			finally
			{
				if (needsCleanup)
				{
					FFSAdapter.DirectoryRemove(FCurrentRequest.URL);
				}
				object _temp_ref_23 = doc;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_23);
				doc = (SBXMLCore.TElXMLDOMDocument)(_temp_ref_23);
				object _temp_ref_24 = doc2;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_24);
				doc2 = (SBXMLCore.TElXMLDOMDocument)(_temp_ref_24);
				object _temp_ref_25 = enc;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_25);
				enc = (SBXMLCharsets.TElXMLCodec)(_temp_ref_25);
				object _temp_ref_26 = values;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_26);
				values = (SBLists.ArrayList)(_temp_ref_26);
				object _temp_ref_27 = chv;
				SBUtils.__Global.FreeAndNil(ref _temp_ref_27);
				chv = (SBStringList.TElStringList)(_temp_ref_27);
			}
		}

		protected internal void ProcessUnknownReq()
		{
			TElWebDAVServer a = this;
			a.DoStatusCode(501);
		}

		/// <summary>
		/// Fills in the Server header and a default content type, gives FOnResponse a chance to
		/// change the response, and decides keep-alive and whether to close.
		/// </summary>
		protected internal void SetResponseHeaders(ref bool DoClose)
		{
			if (FServerName != null && FServerName.Length > 0)
			{
				FCurrentResponse.Server = FServerName;
			}
			if (FCurrentResponse.ContentType == null || FCurrentResponse.ContentType.Length == 0)
			{
				// An explicit content type set by a handler is kept, and FResponseContentType only
				// fills an empty one.
				FCurrentResponse.ContentType = FResponseContentType;
			}
			if (FOnResponse != null)
			{
				FOnResponse(this, FCurrentResponse, FResponse);
			}
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SetResponseHeaders", "FCurrentRequest Connection: " + FCurrentRequest.Connection);
			// A Connection value of CLOSE requests a close. Keep-alive is used only when the
			// header is present and not CLOSE. An empty header disables keep-alive without closing
			// the connection.
			DoClose = SBStrUtils.__Global.StringEquals(FCurrentRequest.Connection, "CLOSE");
			if (DoClose || FCurrentRequest.Connection == null || FCurrentRequest.Connection.Length == 0)
			{
				FCurrentResponse.UseKeepAlive = false;
			}
			else
			{
				FCurrentResponse.UseKeepAlive = true;
			}
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SetResponseHeaders", "DoClose: " + SBUtils.__Global.SBBoolToStr(DoClose));
		}

		/// <summary>
		/// Turns the handler's result into an HTTP response: it either builds a redirect or takes
		/// the body from FRespXML and FResponse, then sends headers, body and completion.
		/// </summary>
		protected internal void SendResponse()
		{
			TElWebDAVServer o = this;
			bool closeconn = false;
			SBStringList.TElStringList ds;
			byte[] arr;
			if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponse", "FCurrentRequest Method: " + SBStrUtils.__Global.IntToStr((int)FCurrentRequest.Method));
			// Nothing is sent when the request method value is 0.
			if ((int)FCurrentRequest.Method == 0)
			{
				return;
			}
			// For redirects the first home-set entry from the principal backend becomes a 303
			// Location. An empty set gives 404, and the body is empty either way.
			if (FRedirectToAddressBook || FRedirectToCalendar)
			{
				ds = new SBStringList.TElStringList();
				try
				{
					if (FRedirectToAddressBook)
					{
						o.ACLOptions.PrincipalBackend.GetPrincipalAddressBookHomeSet(FPrincipal.URL, ds);
					}
					else if (FRedirectToCalendar)
					{
						o.ACLOptions.PrincipalBackend.GetPrincipalCalendarHomeSet(FPrincipal.URL, ds);
					}
					if (ds.Count > 0)
					{
						FCurrentResponse.StatusCode = 303;
						FCurrentResponse.ReasonPhrase = SBHTTPSServer.__Global.GetDefaultReasonPhrase(303);
						FCurrentResponse.Location = ds[0];
					}
					else
					{
						FCurrentResponse.StatusCode = 404;
						FCurrentResponse.ReasonPhrase = SBHTTPSServer.__Global.GetDefaultReasonPhrase(404);
					}
					FCurrentResponse.ContentLength = 0;
				}
				finally
				{
					object _temp_ref_3 = ds;
					SBUtils.__Global.FreeAndNil(ref _temp_ref_3);
					ds = (SBStringList.TElStringList)(_temp_ref_3);
				}
			}
			else
			{
				// FRespXML is appended at FResponse's current position and then cleared so it is
				// not sent twice. Rewinding to 0 makes the whole stream the body, and its length
				// becomes Content-Length.
				if (FRespXML != null && FRespXML.Length > 0)
				{
					arr = SBUtils.__Global.BytesOfString(FRespXML);
					FResponse.Write(arr, 0, (arr != null) ? arr.Length : 0);
					SBUtils.__Global.ReleaseArray(ref arr);
					FRespXML = "";
				}
				FResponse.Position = 0L;
				FCurrentResponse.ContentLength = FResponse.Length;
			}
			// Headers are finished here so FOnResponse sees the final status, length and content
			// type before SendResponseHeaders sends them.
			o.SetResponseHeaders(ref closeconn);
			o.SendResponseHeaders(FCurrentRequest, FCurrentResponse);
			if (FCurrentResponse.ContentLength > 0)
			{
				if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponse", "FResponse:");
				if (SBDumper.__Global.Dumper != null && !(SBDumper.__Global.Dumper.Level == SBDumper.TSBDumperDetailLevel.ddlNone))
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SendResponse", FResponse);
				FHTTPSServer.SendResponseData(FResponse);
			}
			// ResponseComplete is called after the optional body. The connection is then closed
			// only when SetResponseHeaders saw Connection: CLOSE.
			FHTTPSServer.ResponseComplete();
			if (closeconn)
			{
				FHTTPSServer.Close(false);
			}
		}
	}
}
