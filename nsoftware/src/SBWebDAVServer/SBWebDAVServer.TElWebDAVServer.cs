/*
 * Reads for WebDAV properties, each filling a caller-supplied XML element with child elements in
 * the DAV:, CardDAV or CalDAV namespaces and reporting the outcome through a ref Success flag.
 * Some handlers copy data from ACLOptions callbacks (FOnGetACL, FOnGetInheritedACLSet) or from
 * ACLOptions.PrincipalBackend into the element, mostly as DAV:href children. Others build fixed
 * content or read server state such as FPrincipal, FUsername, FCurrentRequest and the
 * CardDAV/CalDAV switches. Each temporary list is created in the handler and released in a finally
 * block. Every element name passes through AppendPrefix with its namespace URI, and nodes are
 * created from Element's owner document.
 */
#region Using Directives

using SBCustomFSAdapter;
using SBUtils;
using SBWebDAVCommon;
using SBXMLCore;
using SBStringList;

#endregion

namespace SBWebDAVServer
{
	public partial class TElWebDAVServer : SBBaseClasses.TElTransportControlBase
	{
		/// <summary>
		/// Adds one DAV:ace under Element for each ACE the FOnGetACL callback puts into the list.
		/// Each ace holds, in order, a principal or invert wrapper naming the principal, optional
		/// inherited and protected markers, then grant and deny lists of non-abstract privileges.
		/// Without a callback, Success is false and nothing is added.
		/// </summary>
		protected internal void DoAclReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			// Debug output is written only when a global dumper exists and its level is not NONE,
			// so these calls have no effect on the XML that is produced.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAclReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAclReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAclReadValue", "Name: " + Name);
			}

			// With no callback assigned, the handler reports failure and leaves Element untouched.
			if (self.ACLOptions.FOnGetACL == null)
				Success = false;
			else
			{
				SBLists.ArrayList ACL = new SBLists.ArrayList();
				// The callback may set b to true. In that case the finally block frees every ACE
				// in the list; otherwise the ACE objects are not freed here and only the list
				// container is released.
				bool b = false;
				try
				{
					self.ACLOptions.FOnGetACL(this, URL, FPrincipal, ACL, ref b);

					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAclReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
					}
					// The new nodes are created from the document that owns Element, so that they
					// can be appended under Element.
					TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;

					TElXMLDOMElement EAceNode;
					TElXMLDOMElement EACE = null;
					TElXMLDOMElement ETmp;
					TElXMLDOMElement ETmp2;

				    for (var i = 0; i < ACL.Count; i++)
						{
							// Each list item is expected to be a TElWebDAVACE; the cast result is
							// used below without a null check.
							TElWebDAVACE ACE = ACL[i] as TElWebDAVACE;
							EAceNode = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "ace"));
							Element.AppendChild(EAceNode);

							// An ACE with wptUnknown raises EElWebDAVServerError. The finally
							// block still runs, and the ace elements appended so far stay under
							// Element.
							if (ACE.PrincipalType != TSBPrincipalType.wptUnknown)
							{
								// ETmp becomes the wrapper that the switch below appends the
								// principal kind into: DAV:invert when Invert is set, otherwise
								// DAV:principal.
								if (ACE.Invert)
									ETmp = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "invert"));
								else
									ETmp = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "principal"));
								EAceNode.AppendChild(ETmp);
							}
							else
								throw new EElWebDAVServerError("Internal error");

							// Maps the principal type to its XML form. For example,
							// wptPropertyOwner yields principal/property/owner and wptHref yields
							// an href whose text is ACE.Value. wptProperty uses ACE.Value as the
							// local name of a DAV: element inside property.
							switch (ACE.PrincipalType)
							{
								case TSBPrincipalType.wptAll:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "all"));
									ETmp.AppendChild(EACE);
									break;
								case TSBPrincipalType.wptAuthenticated:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "authenticated"));
									ETmp.AppendChild(EACE);
									break;
								case TSBPrincipalType.wptUnauthenticated:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "unauthenticated"));
									ETmp.AppendChild(EACE);
									break;
								case TSBPrincipalType.wptSelf:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "self"));
									ETmp.AppendChild(EACE);
									break;
								case TSBPrincipalType.wptPropertyOwner:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "property"));
									ETmp.AppendChild(EACE);
									ETmp2 = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "owner"));
									EACE.AppendChild(ETmp2);
									break;
								case TSBPrincipalType.wptPropertyGroup:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "property"));
									ETmp.AppendChild(EACE);
									ETmp2 = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "group"));
									EACE.AppendChild(ETmp2);
									break;
								case TSBPrincipalType.wptHref:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
									EACE.TextContent = ACE.Value;
									ETmp.AppendChild(EACE);
									break;
								case TSBPrincipalType.wptProperty:
									EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "property"));
									ETmp.AppendChild(EACE);
									ETmp2 = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", ACE.Value));
									EACE.AppendChild(ETmp2);
									break;
							}

							// The inherited and protected markers attach to the ace itself, after
							// the principal wrapper, not inside it.
							if (ACE._Inherited)
							{
								EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "inherited"));
								EAceNode.AppendChild(EACE);
							}
							if (ACE._Protected)
							{
								EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "protected"));
								EAceNode.AppendChild(EACE);
							}

							short[] Privileges;

							// PrivilegesArray turns the Grant value into an array of privilege
							// codes. The same three flags are passed for both Grant and Deny.
							Privileges = __Global.PrivilegesArray(ACE.Grant, true, true, true);
							// A grant element is created only when there is at least one code.
							// EACE then points at it, and the privileges below are appended to it.
							if (Privileges != null && Privileges.Length > 0)
							{
								EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "grant"));
								EAceNode.AppendChild(EACE);
							}

							if (Privileges != null)
							{
								for (var j = 0; j < Privileges.Length; j++)
										{
											// Abstract privileges are skipped, so a grant can hold
											// fewer privilege entries than there are codes, or
											// none at all when every code is abstract.
											if (!self.IsPrivilegeAbstract(Privileges[j]))
											{
												ETmp = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "privilege"));
												EACE.AppendChild(ETmp);
												// Each DAV:privilege wraps one DAV: element whose
												// local name comes from PrivilegeToStr for that
												// code.
												ETmp2 = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", __Global.PrivilegeToStr(Privileges[j])));
												ETmp.AppendChild(ETmp2);
											}
										}
							}

							// Builds the deny list the same way as the grant list, from ACE.Deny,
							// and appends it after the grant.
							Privileges = __Global.PrivilegesArray(ACE.Deny, true, true, true);
							if (Privileges != null && Privileges.Length > 0)
							{
								EACE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "deny"));
								EAceNode.AppendChild(EACE);
							}

							if (Privileges != null)
							{
								for (var j = 0; j < Privileges.Length; j++)
										{
											if (!self.IsPrivilegeAbstract(Privileges[j]))
											{
												ETmp = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "privilege"));
												EACE.AppendChild(ETmp);
												ETmp2 = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", __Global.PrivilegeToStr(Privileges[j])));
												ETmp.AppendChild(ETmp2);
											}
										}
							}
						}

					// Success is set only after every ACE has been written. An exception leaves it
					// at whatever value the caller passed in.
					Success = true;
				}
				finally
				{
					// Releases the ACE objects only when the callback set b. The list itself is
					// always released.
					if (b)
					{
					    for (var i = 0; i < ACL.Count; i++)
								{
									(ACL[i] as TElWebDAVACE).Free();
								}
					}
					object ACLObj = ACL;
					SBUtils.__Global.FreeAndNil(ref ACLObj);
				}
			}
		}

		/// <summary>
		/// Accepts a write to this property by reporting success without storing Value or acting on
		/// any other argument.
		/// </summary>
		protected internal void DoAclWriteValue(object Sender, string URL, string NS, string Name, string Value, ref bool Success)
		{
			Success = true;
		}

		/// <summary>
		/// Gets a list of URLs from the FOnGetInheritedACLSet callback and appends each one as a
		/// DAV:href, in list order. Without a callback, Success is false. An empty list still
		/// succeeds but adds no children.
		/// </summary>
		protected internal void DoInheritedAclSetReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoInheritedAclSetReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoInheritedAclSetReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoInheritedAclSetReadValue", "Name: " + Name);
			}

			if (self.ACLOptions.FOnGetInheritedACLSet == null)
				Success = false;
			else
			{
				TElStringList ACLSet = new TElStringList();
				try
				{
					// Unlike FOnGetACL, this callback has no ownership flag; the string list is
					// always released in the finally block.
					self.ACLOptions.FOnGetInheritedACLSet(this, URL, FPrincipal, ACLSet);

					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoInheritedAclSetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
					}
					TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
					TElXMLDOMElement EHref;
				    for (var i = 0; i < ACLSet.Count; i++)
					{
						EHref = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
						EHref.TextContent = ACLSet[i];
						Element.AppendChild(EHref);
					}
					Success = true;
				}
				finally
				{
					object ACLSetObj = ACLSet;
					SBUtils.__Global.FreeAndNil(ref ACLSetObj);
				}
			}
		}

		/// <summary>
		/// Asks PrincipalBackend for the principal collection set of URL and appends each returned
		/// string as a DAV:href under Element.
		/// </summary>
		protected internal void DoPrincipalCollectionSetReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalCollectionSetReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalCollectionSetReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalCollectionSetReadValue", "Name: " + Name);
			}

			TElStringList Value2 = new TElStringList();
			try
			{
				self.ACLOptions.PrincipalBackend.GetPrincipalCollectionSet(URL, Value2);

				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalCollectionSetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
				}
				TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
				TElXMLDOMElement EHref;

			    for (var i = 0; i < Value2.Count; i++)
					{
						EHref = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
						EHref.TextContent = Value2[i];
						Element.AppendChild(EHref);
					}
			}
			finally
			{
				object Value2Obj = Value2;
				SBUtils.__Global.FreeAndNil(ref Value2Obj);
			}
			// Success is assigned after the finally block, so an exception from the backend or
			// from node creation leaves it unchanged.
			Success = true;
		}

		/// <summary>
		/// Lists the supported reports. Four DAV: reports are always added, two CardDAV reports
		/// follow when UseCardDAV is set, and three CalDAV reports follow when UseCalDAV is set.
		/// With both options on, 4 + 2 + 3 = 9 children; with neither, 4. URL plays no part.
		/// </summary>
		protected internal void DoSupportedReportSetReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedReportSetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
			}
			TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
			TElXMLDOMElement EReport;

			EReport = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "acl-principal-prop-set"));
			Element.AppendChild(EReport);

			EReport = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "principal-match"));
			Element.AppendChild(EReport);

			EReport = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "principal-property-search"));
			Element.AppendChild(EReport);

			EReport = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "principal-search-property-set"));
			Element.AppendChild(EReport);

			if (self.CardDAVOptions.UseCardDAV)
			{
				EReport = XMLDOMDocument.CreateElementNS("urn:ietf:params:xml:ns:carddav", self.AppendPrefix("urn:ietf:params:xml:ns:carddav", "addressbook-query"));
				Element.AppendChild(EReport);

				EReport = XMLDOMDocument.CreateElementNS("urn:ietf:params:xml:ns:carddav", self.AppendPrefix("urn:ietf:params:xml:ns:carddav", "addressbook-multiget"));
				Element.AppendChild(EReport);
			}

			if (self.CalDAVOptions.UseCalDAV)
			{
				EReport = XMLDOMDocument.CreateElementNS("urn:ietf:params:xml:ns:caldav", self.AppendPrefix("urn:ietf:params:xml:ns:caldav", "calendar-query"));
				Element.AppendChild(EReport);

				EReport = XMLDOMDocument.CreateElementNS("urn:ietf:params:xml:ns:caldav", self.AppendPrefix("urn:ietf:params:xml:ns:caldav", "calendar-multiget"));
				Element.AppendChild(EReport);

				EReport = XMLDOMDocument.CreateElementNS("urn:ietf:params:xml:ns:caldav", self.AppendPrefix("urn:ietf:params:xml:ns:caldav", "free-busy-query"));
				Element.AppendChild(EReport);
			}
			Success = true;
		}

		/// <summary>
		/// Adds exactly one child. If FPrincipal is set, it is a DAV:href holding FPrincipal.URL;
		/// otherwise it is DAV:unauthenticated.
		/// </summary>
		protected internal void DoCurrentUserPrincipalReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCurrentUserPrincipalReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
			}
			TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
			TElXMLDOMElement EPrincipal;

			if (FPrincipal != null)
			{
				EPrincipal = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
				EPrincipal.TextContent = FPrincipal.URL;
			}
			else
			{
				EPrincipal = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "unauthenticated"));
			}
			Element.AppendChild(EPrincipal);
			Success = true;
		}

		/// <summary>
		/// Looks up the principal by FUsername, not by the URL argument, and appends each of its
		/// alternate URIs as a DAV:href. If no principal is found, or the principal is a group,
		/// Success is false and no children are added.
		/// </summary>
		protected internal void DoAltURISetReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAltURISetReadValue", "FUsername: " + FUsername);
			}

			TElWebDAVPrincipal pr = self.ACLOptions.PrincipalBackend.FindPrincipalByName(FUsername);
			// The result is not null-checked beyond this point, so this early return guards the
			// AlternateURISet access below.
			if (pr == null || pr.IsGroup)
			{
				Success = false;
				return;
			}

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAltURISetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
			}
			TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
			TElXMLDOMElement EAltURI;

			for (var i = 0; i < pr.AlternateURISet.Count; i++)
			{
				EAltURI = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
				EAltURI.TextContent = pr.AlternateURISet[i];
				Element.AppendChild(EAltURI);
			}
			Success = true;
		}

		/// <summary>
		/// Looks up the principal by FUsername, as the alternate URI handler does, and rejects a
		/// missing principal or a group with Success false.
		/// </summary>
		protected internal void DoPrincipalURLReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalURLReadValue", "FUsername: " + FUsername);
			}

			TElWebDAVPrincipal pr = self.ACLOptions.PrincipalBackend.FindPrincipalByName(FUsername);
			if (pr == null || pr.IsGroup)
			{
				Success = false;
				return;
			}

			// This handler alone accepts a null Element. With an element, the URL goes into an
			// href child; without one, it is returned as plain text in Value.
			if (Element != null)
			{
				TElXMLDOMElement EAltURI = Element.OwnerDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
				EAltURI.TextContent = pr.URL;
				Element.AppendChild(EAltURI);
			}
			else
			{
				Value = pr.URL;
			}

			Success = true;

			// When Element is non-null, the logged Value is the caller's original value, because
			// only the null-Element branch assigns it.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalURLReadValue", "Value: " + Value);
			}
		}

		/// <summary>
		/// Fills Element from GetGroupMemberSet, using FCurrentRequest.URL rather than the URL
		/// argument. Each returned string becomes a DAV:href.
		/// </summary>
		protected internal void DoGroupMemberSetReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupMemberSetReadValue", "FCurrentRequest URL: " + FCurrentRequest.URL);
			}
			TElStringList Value2 = new TElStringList();
			try
			{
				// Returning inside the try block still runs the finally block, so the list is
				// released. Success stays false because the assignment after the finally block is
				// skipped.
				if (!self.ACLOptions.PrincipalBackend.GetGroupMemberSet(FCurrentRequest.URL, Value2))
				{
					Success = false;
					return;
				}

				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupMemberSetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
				}
				TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
				TElXMLDOMElement Href;
			    for (var i = 0; i < Value2.Count; i++)
				{
					Href = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
					Href.TextContent = Value2[i];
					Element.AppendChild(Href);
				}
			}
			finally
			{
				object Value2Obj = Value2;
				SBUtils.__Global.FreeAndNil(ref Value2Obj);
			}
			Success = true;
		}

		/// <summary>
		/// Works like the group member handler but fills the list from GetGroupMembership, again
		/// keyed on FCurrentRequest.URL.
		/// </summary>
		protected internal void DoGroupMembershipReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupMembershipReadValue", "FCurrentRequest URL: " + FCurrentRequest.URL);
			}

			TElStringList Value2 = new TElStringList();
			try
			{
				// A false result from the backend ends the handler with Success false; the finally
				// block still frees the list.
				if (!self.ACLOptions.PrincipalBackend.GetGroupMembership(FCurrentRequest.URL, Value2))
				{
					Success = false;
					return;
				}

				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupMembershipReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
				}
				TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
				TElXMLDOMElement EHref;

			    for (var i = 0; i < Value2.Count; i++)
				{
					EHref = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "href"));
					EHref.TextContent = Value2[i];
					Element.AppendChild(EHref);
				}
			}
			finally
			{
				object Value2Obj = Value2;
				SBUtils.__Global.FreeAndNil(ref Value2Obj);
			}
			Success = true;
		}

		/// <summary>
		/// Builds the same two DAV:lockentry children for every resource: an exclusive write lock,
		/// then a shared write lock. URL and the other arguments play no part.
		/// </summary>
		protected internal void DoSupportedlockReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE && Element.OwnerDocument != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedlockReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
			}
			TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
			TElXMLDOMElement ELE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "lockentry"));
			Element.AppendChild(ELE);

			TElXMLDOMElement ELS = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "lockscope"));
			ELE.AppendChild(ELS);

			TElXMLDOMElement ET = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "exclusive"));
			ELS.AppendChild(ET);

			TElXMLDOMElement ELT = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "locktype"));
			ELE.AppendChild(ELT);

			// ET is reused for a second node: after serving as the lockscope child, it becomes the
			// write element under locktype.
			ET = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "write"));
			ELT.AppendChild(ET);

			// The local variables are reassigned here to build the second entry, which is
			// identical to the first except that shared replaces exclusive.
			ELE = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "lockentry"));
			Element.AppendChild(ELE);

			ELS = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "lockscope"));
			ELE.AppendChild(ELS);

			ET = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "shared"));
			ELS.AppendChild(ET);

			ELT = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "locktype"));
			ELE.AppendChild(ELT);

			ET = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "write"));
			ELT.AppendChild(ET);

			Success = true;
		}

		/// <summary>
		/// ResourceType returns the file type and sets three flags for URL, which together choose
		/// the resourcetype children. A plain file that is not a principal gets no children, but
		/// Success is still true.
		/// </summary>
		protected internal void DoResourceTypeReadValue(object Sender, string URL, string NS, string Name, ref string Value,
			TElXMLDOMElement Element, ref bool Success)
		{
		    TElWebDAVServer self = this;

			TSBFileType ft;
			bool IsCardDAV = false;
			bool IsCalDAV = false;
			bool IsPrincipal = false;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDebugLevel.NONE)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoResourceTypeReadValue", "URL: " + URL);
				if (Element.OwnerDocument != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoResourceTypeReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
				}
			}

			// The flags are initialised to false before the call, so a flag that ResourceType
			// leaves unset reads as false.
			ft = self.ResourceType(URL, ref IsPrincipal, ref IsCardDAV, ref IsCalDAV);

			TElXMLDOMDocument XMLDOMDocument = Element.OwnerDocument;
			TElXMLDOMElement ETmp;

			// A directory always gets collection. It also gets addressbook when IsCardDAV is set,
			// or calendar when only IsCalDAV is set; CardDAV takes precedence when both are set.
			if (ft == TSBFileType.ftDirectory)
			{
				ETmp = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "collection"));
				Element.AppendChild(ETmp);

				if (IsCardDAV)
				{
					ETmp = XMLDOMDocument.CreateElementNS("urn:ietf:params:xml:ns:carddav", self.AppendPrefix("urn:ietf:params:xml:ns:carddav", "addressbook"));
					Element.AppendChild(ETmp);
				}
				else if (IsCalDAV)
				{
					ETmp = XMLDOMDocument.CreateElementNS("urn:ietf:params:xml:ns:caldav", self.AppendPrefix("urn:ietf:params:xml:ns:caldav", "calendar"));
					Element.AppendChild(ETmp);
				}
			}
			else if (IsPrincipal)
			{
				ETmp = XMLDOMDocument.CreateElementNS("DAV:", self.AppendPrefix("DAV:", "principal"));
				Element.AppendChild(ETmp);
			}
			Success = true;
		}
	}
}
