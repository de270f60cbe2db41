/*
 * Routes each incoming WebDAV, CardDAV or CalDAV request to a handler chosen by its HTTP method,
 * builds the server's list of known properties, and seeds an extension-to-MIME-type map.
 * IntProcessHeaders runs when a request's headers arrive: it checks that a file system adapter and
 * the ten DAV: standard properties are present, stores the request, and clears all per-request
 * state. It then lets OnBeforeRequest accept or reject the request. ProcessRequest reads the
 * FCurrentRequest, FData and redirect fields that IntProcessHeaders sets, so it depends on header
 * processing having run for the same request. SetupStandardProperties must run before
 * IntProcessHeaders, or the standard-property check throws.
 */
using SBBaseClasses;
using SBDumper;
using SBHTTPSCommon;
using SBHTTPSServer;
using SBWebDAVCommon;
namespace SBWebDAVServer
{
	/// <summary>
	/// Represents the WebDAV server that can handle DAV clients requests. 
	/// </summary>
	public partial class TElWebDAVServer : TElTransportControlBase
	{
		/// <summary>
		/// Dispatches the current request to one handler, unless a well-known-URI redirect case is
		/// detected first. Standard HTTP verbs are matched on the enum value. WebDAV extension
		/// verbs arrive as hmCustom and are matched on the method name string. Exactly one
		/// Process*Req method runs per call.
		/// </summary>
		protected internal void ProcessRequest()
		{
			// Holds the upper-cased custom method name. It is only filled in the hmCustom branch.
			string DAVMethod = string.Empty;
			bool AddressBook = false;
			bool Calendar = false;
			// The redirect path needs all three conditions: IntDetectDAVClient must report a DAV
			// client, well-known URIs must be enabled, and ACL must be on. IntDetectDAVClient also
			// fills the two flags that say which kind of collection the client wants.
			if ((IntDetectDAVClient(ref AddressBook, ref Calendar)) && FUseWellKnownURIs && ACLOptions.UseACL)
			{
				// Address book is tested first, so a client reported as both address book and
				// calendar is redirected to the address book when CardDAV is enabled.
				if (CardDAVOptions.UseCardDAV && AddressBook)
					FRedirectToAddressBook = true;
				else
					if (CalDAVOptions.UseCalDAV && Calendar)
						FRedirectToCalendar = true;
				// Returns without dispatching to any handler. If detection succeeded but the
				// matching CardDAV or CalDAV option is off, neither redirect flag is set and the
				// request still gets no handler here.
				return;
			}
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff))
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessRequest", "FCurrentRequest Method: " + SBStrUtils.__Global.IntToStr((int)(FCurrentRequest.Method)));
			switch (FCurrentRequest.Method)
			{
				// GET, HEAD, OPTIONS and DELETE map one-to-one onto dedicated handlers.
				case TSBHTTPMethod.hmGet:
				{
					ProcessGetReq();
					break;
				}
				case TSBHTTPMethod.hmHead:
				{
					ProcessHeadReq();
					break;
				}
				case TSBHTTPMethod.hmOptions:
				{
					ProcessOptionsReq();
					break;
				}
				case TSBHTTPMethod.hmDelete:
				{
					ProcessDeleteReq();
					break;
				}
				case TSBHTTPMethod.hmPost:
				// POST shares the PUT handler, so both upload the request body the same way.
				case TSBHTTPMethod.hmPut:
				{
					ProcessPutReq();
					break;
				}
				case TSBHTTPMethod.hmCustom:
				{
					// Upper-casing with the invariant culture makes the match case-insensitive, so
					// "propfind" or "Propfind" reaches the PROPFIND handler.
					DAVMethod = SBStrUtils.__Global.StringToUpperInvariant(FCurrentRequest.CustomMethod);
					if (DAVMethod == "LOCK")
					{
						// A LOCK with a buffered request body is treated as a new lock request. A
						// LOCK with an empty body is treated as a refresh of an existing lock,
						// which WebDAV sends without a body.
						if (FData.Length > 0)
							ProcessLockReq();
						else
							ProcessRefreshLockReq();
					}
					else
						if (DAVMethod == "MKCOL")
						ProcessMkColReq();
					else
						if (DAVMethod == "MOVE")
					{
						// MOVE and COPY share one handler, and the boolean selects the move
						// behaviour. MOVE passes true.
						ProcessCopyReq(true);
					}
					else
						if (DAVMethod == "COPY")
					{
						// COPY passes false to the shared handler, so the source is kept.
						ProcessCopyReq(false);
					}
					else
						if (DAVMethod == "UNLOCK")
					{
						ProcessUnlockReq();
					}
					else
						if (DAVMethod == "PROPFIND")
					{
						ProcessPropfindReq();
					}
					else
						if (DAVMethod == "PROPPATCH")
					{
						ProcessProppatchReq();
					}
					else
						if (DAVMethod == "ACL")
					{
						ProcessACLReq();
					}
					else
						if (DAVMethod == "REPORT")
					{
						ProcessReportReq();
					}
					else
						if (DAVMethod == "MKCALENDAR")
					{
						ProcessMkCalendarReq();
					}
					else
					{
						// Any custom verb not listed above falls through to the same
						// unknown-request handler as an unrecognised enum value.
						ProcessUnknownReq();
					}
					break;
				}
				// Covers every method enum value that has no case of its own.
				default:
				{
					ProcessUnknownReq();
					break;
				}
			}
		}
		/// <summary>
		/// Rebuilds the property list from scratch. Ten DAV: properties are always registered. The
		/// Microsoft, quota, ACL, CardDAV and CalDAV groups are added only when their option or
		/// event is set at the time of the call. Changing those options afterwards has no effect
		/// until this runs again.
		/// </summary>
		protected internal void SetupStandardProperties()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff))
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SetupStandardProperties", "Setup standard properties");
			TElWebDAVProperty prop = null;
			// Frees every property object still in the list before the list is emptied. FreeAndNil
			// nils only the local copy, so the list still holds the entries until the Clear that
			// follows.
			for (var i = 0; i <= FPropList.Count - 1; i++)
			{
				prop = FPropList[i] as TElWebDAVProperty;
				object propObj = prop;
				SBUtils.__Global.FreeAndNil(ref propObj);
				prop = propObj as TElWebDAVProperty;
			}
			FPropList.Clear();
			// Properties created with the server as the first argument and given no explicit
			// handlers rely on whatever wiring the constructor does. The ones created with null
			// get all their behaviour from the handlers attached next.
			prop = new TElWebDAVProperty(this, "DAV:", "displayname", true, false, false, false, false, false, false, true);
			// displayname is the only property here marked as searchable and given a description.
			prop.Search = true;
			prop.Description = "Full name";
			AddProperty(prop);
			AddProperty(new TElWebDAVProperty(this, "DAV:", "getcontentlanguage", true, false, false, false, false, false, false, true));
			AddProperty(new TElWebDAVProperty(this, "DAV:", "getcontenttype", true, false, false, false, false, false, false, true));
			AddProperty(new TElWebDAVProperty(this, "DAV:", "getetag", true, false, false, false, false, false, false, true));
			// creationdate and getlastmodified get dedicated read and write handlers. The
			// remaining computed DAV: properties below send writes to DoSuccessStubWriteValue
			// instead.
			prop = new TElWebDAVProperty(null, "DAV:", "creationdate", true, true, false, false, false, false, false, false);
			prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoCreationDateReadValue);
			prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoCreationDateWriteValue);
			prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
			AddProperty(prop);
			prop = new TElWebDAVProperty(null, "DAV:", "getlastmodified", true, true, false, false, false, false, false, false);
			prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoLastModifiedReadValue);
			prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoLastModifiedWriteValue);
			prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
			AddProperty(prop);
			// getcontentlength is the last computed property among the ten registered
			// unconditionally. The count of ten is what IntProcessHeaders checks for.
			prop = new TElWebDAVProperty(null, "DAV:", "getcontentlength", true, true, false, false, false, false, false, false);
			prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoContentLengthReadValue);
			prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
			prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
			AddProperty(prop);
			// resourcetype, lockdiscovery and supportedlock differ from the entries above in the
			// fifth constructor flag, which is set to true here.
			prop = new TElWebDAVProperty(null, "DAV:", "resourcetype", true, true, true, false, false, false, false, false);
			prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoResourceTypeReadValue);
			prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
			prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
			AddProperty(prop);
			prop = new TElWebDAVProperty(null, "DAV:", "lockdiscovery", true, true, true, false, false, false, false, false);
			prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoLockdiscoveryReadValue);
			prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
			prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
			AddProperty(prop);
			prop = new TElWebDAVProperty(null, "DAV:", "supportedlock", true, true, true, false, false, false, false, false);
			prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoSupportedlockReadValue);
			prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
			prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
			AddProperty(prop);
			// When the Microsoft-compatibility option is on, four Win32 properties in the
			// Microsoft namespace are added. Only the first of them passes true as the first flag.
			if (FMSCompatible)
			{
				prop = new TElWebDAVProperty(this, "urn:schemas-microsoft-com:", "Win32FileAttributes", true, false, false, false, false, false, false, true);
				// The -= removes DoReadProperty if the constructor attached it, so only the
				// Win32-specific handler supplies the value. If it was never attached, the removal
				// does nothing.
				prop.OnReadValue -= new TSBWebDAVPropertyReadValueEvent(DoReadProperty);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoWin32FileAttributesReadValue);
				AddProperty(prop);
				prop = new TElWebDAVProperty(this, "urn:schemas-microsoft-com:", "Win32CreationTime", false, false, false, false, false, false, false, true);
				prop.OnReadValue -= new TSBWebDAVPropertyReadValueEvent(DoReadProperty);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoWin32CreationTimeReadValue);
				AddProperty(prop);
				prop = new TElWebDAVProperty(this, "urn:schemas-microsoft-com:", "Win32LastAccessTime", false, false, false, false, false, false, false, true);
				prop.OnReadValue -= new TSBWebDAVPropertyReadValueEvent(DoReadProperty);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoWin32LastAccessTimeReadValue);
				AddProperty(prop);
				prop = new TElWebDAVProperty(this, "urn:schemas-microsoft-com:", "Win32LastModifiedTime", false, false, false, false, false, false, false, true);
				prop.OnReadValue -= new TSBWebDAVPropertyReadValueEvent(DoReadProperty);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoWin32LastModifiedTimeReadValue);
				AddProperty(prop);
			}
			// The quota properties exist only if an OnQueryQuota handler is assigned before this
			// method runs. Assigning one later does not add them.
			if (FOnQueryQuota != null)
			{
				prop = new TElWebDAVProperty(null, "DAV:", "quota-available-bytes", true, true, false, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoQuotaAvailableReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "quota-used-bytes", true, true, false, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoQuotaUsedReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
			}
			// The ACL property group needs both ACL enabled and a principal backend. With ACL on
			// but no backend, none of these properties exist.
			if (ACLOptions.UseACL && (ACLOptions.PrincipalBackend != null))
			{
				prop = new TElWebDAVProperty(null, "DAV:", "alternate-URI-set", true, true, true, false, true, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoAltURISetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// principal-URL, owner and group set the fourth constructor flag to true. The
				// other ACL properties leave it false.
				prop = new TElWebDAVProperty(null, "DAV:", "principal-URL", true, true, true, true, true, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoPrincipalURLReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "group-member-set", true, true, true, false, true, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoGroupMemberSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "group-membership", true, true, true, false, true, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoGroupMembershipReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "owner", true, true, true, true, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoOwnerReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "group", true, true, true, true, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoGroupReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "current-user-privilege-set", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoCurrentUserPrivilegeSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "supported-privilege-set", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoSupportedPrivilegeSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "acl-restrictions", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoAclRestrictionsReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// acl is the only property in the ACL group with its own write handler,
				// DoAclWriteValue. The others in the group send writes to the stub.
				prop = new TElWebDAVProperty(null, "DAV:", "acl", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoAclReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoAclWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "inherited-acl-set", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoInheritedAclSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "principal-collection-set", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoPrincipalCollectionSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "supported-report-set", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoSupportedReportSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "DAV:", "current-user-principal", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoCurrentUserPrincipalReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
			}
			// The CardDAV properties all live in the carddav namespace. Their names may repeat
			// names in the caldav namespace, because properties are looked up by namespace and
			// name together.
			if (CardDAVOptions.UseCardDAV)
			{
				// addressbook-description is owned by the server and gets no explicit handlers,
				// like the plain DAV: properties at the top.
				prop = new TElWebDAVProperty(this, "urn:ietf:params:xml:ns:carddav", "addressbook-description", true, false, false, false, false, true, false, true);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:carddav", "supported-address-data", true, true, true, false, false, true, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoSupportedAddressDataReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:carddav", "max-resource-size", true, true, false, false, false, true, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoMaxCardResourceSizeReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// addressbook-home-set and principal-address set both the fourth and fifth
				// constructor flags to true, like principal-URL.
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:carddav", "addressbook-home-set", true, true, true, true, true, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoAddressBookHomeSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(this, "urn:ietf:params:xml:ns:carddav", "principal-address", true, true, true, true, true, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoPrincipalAddressReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// This supported-collation-set is separate from the caldav one registered below,
				// and each has its own read handler.
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:carddav", "supported-collation-set", true, true, true, false, false, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoCardSupportedCollationSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// address-data is read through OnReadExValue rather than OnReadValue, so it uses
				// the extended read event signature.
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:carddav", "address-data", true, true, true, false, false, false, false, false);
				prop.OnReadExValue += new TSBWebDAVPropertyReadExValueEvent(DoAddressDataReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
			}
			// The CalDAV group mirrors the CardDAV one in its own namespace. Enabling both options
			// registers both sets side by side.
			if (CalDAVOptions.UseCalDAV)
			{
				// calendar-description and calendar-timezone are server-owned and have no explicit
				// handlers. They set the seventh flag, where the CardDAV description sets the
				// sixth.
				prop = new TElWebDAVProperty(this, "urn:ietf:params:xml:ns:caldav", "calendar-description", true, false, false, false, false, false, true, true);
				AddProperty(prop);
				prop = new TElWebDAVProperty(this, "urn:ietf:params:xml:ns:caldav", "calendar-timezone", true, false, false, false, false, false, true, true);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "supported-calendar-data", true, true, true, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoSupportedCalendarDataReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "supported-calendar-component-set", true, true, true, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoSupportedCalendarComponentSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// max-resource-size also exists in the carddav namespace. The two stay distinct
				// because their namespaces differ.
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "max-resource-size", true, true, false, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoMaxCalResourceSizeReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "min-date-time", true, true, false, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoMinDataTimeReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "max-date-time", true, true, false, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoMaxDataTimeReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "max-instances", true, true, false, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoMaxInstancesReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "max-attendees-per-instance", true, true, false, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoMaxAttendeesPerInstanceReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// calendar-home-set sets the fifth flag, but unlike addressbook-home-set it does
				// not set the fourth.
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "calendar-home-set", true, true, true, false, true, false, false, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoCalendarHomeSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "supported-collation-set", true, true, true, false, false, false, true, false);
				prop.OnReadValue += new TSBWebDAVPropertyReadValueEvent(DoCalSupportedCollationSetReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
				// calendar-data uses the extended read event, like address-data, and leaves all
				// six trailing flags false.
				prop = new TElWebDAVProperty(null, "urn:ietf:params:xml:ns:caldav", "calendar-data", true, true, true, false, false, false, false, false);
				prop.OnReadExValue += new TSBWebDAVPropertyReadExValueEvent(DoCalendarDataReadValue);
				prop.OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(DoSuccessStubWriteValue);
				prop.OnRemove += new TSBWebDAVPropertyRemoveEvent(DoSuccessStubRemove);
				AddProperty(prop);
			}
		}
		/// <summary>
		/// Appends extension-to-type pairs as "ext=type" strings. Extensions carry no leading dot,
		/// so "pdf" maps to application/pdf. The map is not cleared first.
		/// </summary>
		protected internal void SetupStandardMimeTypes()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff))
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "SetupStandardMimeTypes", "Setup standard MimeTypes");
			FMIMETypesMap.Add("txt=text/plain");
			FMIMETypesMap.Add("html=text/html");
			FMIMETypesMap.Add("rtf=text/rtf");
			FMIMETypesMap.Add("xml=text/xml");
			FMIMETypesMap.Add("pdf=application/pdf");
			FMIMETypesMap.Add("zip=application/zip");
			FMIMETypesMap.Add("png=image/png");
			FMIMETypesMap.Add("jpg=image/jpeg");
			FMIMETypesMap.Add("vcf=text/vcard");
			FMIMETypesMap.Add("ics=text/calendar");
		}
		/// <summary>
		/// Starts a new request: it validates the server's configuration, stores the request, and
		/// resets every per-request field. It then asks OnBeforeRequest whether to accept. Accepted
		/// is always written, starting as true and possibly turned false by that event. For
		/// rejected requests the error response is sent from here.
		/// </summary>
		protected internal void IntProcessHeaders(TElHTTPServerRequestParams RequestInfo, bool SendHeaders, ref bool Accepted)
		{
			// Logs only whether an Authorization header is present, never its value.
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff))
			{
				if (RequestInfo != null)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "IntProcessHeaders", "RequestInfo URL: " + RequestInfo.URL);
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "IntProcessHeaders", "RequestInfo RequireAuth: " + SBUtils.__Global.SBBoolToStr(RequestInfo.RequireAuth));
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "IntProcessHeaders", "RequestInfo Authorization: " + (SBStrUtils.__Global.StringIsEmpty(RequestInfo.Authorization) ? "(none)" : "(present)"));
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "IntProcessHeaders", "SendHeaders: " + SBUtils.__Global.SBBoolToStr(SendHeaders));
			}
			// Saved before validation, so the flag is set even when one of the checks below
			// throws.
			FSendHeaders = SendHeaders;
			// Throws before the request is stored, so a missing adapter leaves the previous
			// request's state untouched.
			if (FFSAdapter == null)
				throw new EElWebDAVServerError("FileSystemAdapter property is not set");
			// Checks the first ten names of the common standard-property table in the DAV:
			// namespace. Removing any of those properties from the list makes every request throw
			// here.
			for (int i = 1; i <= 10; i++)
			{
				if (GetProperty("DAV:", SBWebDAVCommon.__Global.WebDAVStandardProperties[i - 1]) == null)
					throw new EElWebDAVServerError("Not all standard WebDAV property classes set");
			}
			// From here on, the handlers read the request through FCurrentRequest and build the
			// reply in the fresh FCurrentResponse.
			FCurrentRequest = RequestInfo;
			FCurrentResponse = new TElHTTPServerResponseParams();
			// The URL is cut down to its path part and then URL-decoded, so a path segment
			// "My%20File" becomes "My File" before any handler sees it.
			FCurrentRequest.URL = SBEncoding.__Global.URLDecode(SBWebDAVCommon.__Global.URLExtractPath(FCurrentRequest.URL), false);
			// The response defaults to an empty body sent without chunked transfer. Handlers
			// change these when they produce content.
			FCurrentResponse.ContentLength = 0;
			FCurrentResponse.UseChunkedTransfer = false;
			// Clears the request body buffer and the response buffer, so nothing from the previous
			// request on this server instance carries over.
			FData.SetLength(0);
			FResponse.SetLength(0);
			FSkipData = false;
			// Resets the PUT tracking fields: started flag, target URL, vCard and calendar
			// markers, and the uploaded byte count.
			FPutStarted = false;
			FPutURL = "";
			FPutVCard = false;
			FPutCal = false;
			FUploaded = 0;
			// The upload limit is reset to -1 for every request.
			FUploadLimit = -1;
			FRespXML = SBStrUtils.__Global.EmptyString;
			// Clears the per-request file and lock, the redirect flags that ProcessRequest may
			// set, and the running hash.
			FCurrentFile = null;
			FCurrentLock = null;
			FRedirectToCalendar = false;
			FRedirectToAddressBook = false;
			FCurrentHash.Reset();
			// The request is accepted by default. StatCode 403 and an empty reason are used only
			// if the event rejects it without supplying its own values.
			Accepted = true;
			int StatCode = 403;
			string ReasonPhrase = SBStrUtils.__Global.EmptyString;
			// A request that needs authentication but carries no Authorization header releases the
			// stored user name, so it cannot act under an earlier user's identity.
			if (FCurrentRequest.RequireAuth && SBStrUtils.__Global.StringIsEmpty(FCurrentRequest.Authorization))
				SBUtils.__Global.ReleaseString(ref FUsername);
			// The event receives the stored request and can set Accepted, the status code and the
			// reason phrase by reference.
			if (FOnBeforeRequest != null)
				FOnBeforeRequest(this, FCurrentRequest, ref Accepted, ref StatCode, ref ReasonPhrase);
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff))
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "IntProcessHeaders", "Accepted: " + SBUtils.__Global.SBBoolToStr(Accepted));
			if (!Accepted)
			{
				// Sends the status chosen by the event immediately. FSkipData is set after
				// sending, marking the rest of this request to be skipped.
				DoStatusCode(StatCode);
				FCurrentResponse.ReasonPhrase = ReasonPhrase;
				SendResponse();
				FSkipData = true;
				return;
			}
			if (FOnRequest != null)
			{
				// OnRequest fires here only for requests with no body: a content length of zero or
				// less and not chunked. FData was just cleared, so the handler always receives an
				// empty buffer from this call.
				if ((FCurrentRequest.ContentLength <= 0) && (!FCurrentRequest.Chunked))
					FOnRequest(this, FCurrentRequest, FData);
			}
		}
	}
}
