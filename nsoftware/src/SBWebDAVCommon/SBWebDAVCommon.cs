/*
 * Declares WebDAV types in two namespaces. The first holds shared enums for principals, ACL
 * errors, depth, filters and lock scope. The second holds the server's event signatures plus enums
 * for If-header lists and states and for PROPFIND modes. Handlers return results through ref flags
 * such as Accept, Allow, Success, Unique or OwnList, or through ref values such as StatusCode,
 * Privileges, Principal, Error or a property Value. The free-busy and expand events instead return
 * a calendar as the delegate's result. A handler that leaves a ref argument untouched hands back
 * whatever the raising code put into it.
 */
using System;
using SBLists;
using SBWebDAVCommon;
using SBWebDAVServer;
namespace SBWebDAVCommon
{
	/// <summary>
	/// The int values 0 to 8 are fixed, so code that stores or compares them as numbers depends on
	/// this order.
	/// </summary>
	public enum TSBPrincipalType : int
	{
		wptNone = 0,
		wptAll = 1,
		wptAuthenticated = 2,
		wptUnauthenticated = 3,
		wptSelf = 4,
		wptHref = 5,
		wptProperty = 6,
		wptPropertyOwner = 7,
		wptPropertyGroup = 8
	}
	/// <summary>
	/// default(TSBWebDAVACLError) is waeNone, because waeNone is the member valued 0.
	/// </summary>
	public enum TSBWebDAVACLError : int
	{
		waeNone = 0,
		waeNoACEConflict = 1,
		waeNoProtectedACEConflict = 2,
		waeNoInheritedACEConflict = 3,
		waeLimitedNumberOfACEs = 4,
		waeDenyBeforeGrant = 5,
		waeGrantOnly = 6,
		waeNoInvert = 7,
		waeNoAbstract = 8,
		waeNoSupportedPrivilege = 9,
		waeMissingRequiredPrincipal = 10,
		waeRecognizedPrincipal = 11,
		wasAllowedPrincipal = 12
	}
	/// <summary>
	/// The values are enum ordinals, so casting wddInfinity to int gives 2, not a count of levels.
	/// </summary>
	public enum TSBWebDAVDepth : int
	{
		wddZero = 0,
		wddOne = 1,
		wddInfinity = 2
	}
	public enum TSBWebDAVFilterTest : int
	{
		wdftAnyOf = 0,
		wdftAllOf = 1
	}
	public enum TSBWebDAVFilterTextMatchCollation : int
	{
		wdfcAscii = 0,
		wdfcUnicode = 1,
		wdfcOctet = 2
	}
	public enum TSBWebDAVFilterTextMatchType : int
	{
		wdfmEquals = 0,
		wdfmContains = 1,
		wdfmStartsWith = 2,
		wdfmEndsWith = 3
	}
	public enum TSBWebDAVLockScope : int
	{
		wlsExclusive = 0,
		wlsShared = 1
	}
}
namespace SBWebDAVServer
{
	public delegate void TSBCheckUIDUniquenessEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, SBVCard.TElDirInfoPropertiesList PropList, ref bool Unique);
	/// <summary>
	/// Unlike the plain before-request event, this variant adds ConnectionId. StatusCode and
	/// ReasonPhrase are ref alongside Accept, so one handler can return a decision and a status
	/// together.
	/// </summary>
	public delegate void TSBSimpleWebDAVBeforeRequestEvent(Object Sender, long ConnectionId, SBHTTPSServer.TElHTTPServerRequestParams Params, ref bool Accept, ref int StatusCode, ref string ReasonPhrase);
	/// <summary>
	/// Available and Used are both ref longs, and a handler reports quota by overwriting them.
	/// </summary>
	public delegate void TSBSimpleWebDAVQueryQuotaEvent(Object Sender, long ConnectionId, string Username, ref long Available, ref long Used);
	/// <summary>
	/// URL is ref, so a handler can change the URL as well as deny the request through Allow.
	/// </summary>
	public delegate void TSBWebDAVBeforeDownloadEvent(Object Sender, ref string URL, ref bool Allow);
	public delegate void TSBWebDAVBeforeRequestEvent(Object Sender, SBHTTPSServer.TElHTTPServerRequestParams Params, ref bool Accept, ref int StatusCode, ref string ReasonPhrase);
	public delegate void TSBWebDAVBeforeUploadEvent(Object Sender, ref string URL, ref bool Allow);
	/// <summary>
	/// Returns the calendar directly; with several handlers attached, only the last handler's
	/// result is returned.
	/// </summary>
	public delegate SBVCard.TElVCalendar TSBWebDAVCalculateFreeBusyEvent(Object Sender, string URL, DateTime StartRange, DateTime EndRange);
	public delegate void TSBWebDAVCheckIfAddressBookEvent(Object Sender, string URL, ref bool Success);
	public delegate void TSBWebDAVCheckIfCalendarEvent(Object Sender, string URL, ref bool Success);
	/// <summary>
	/// Also returns its result directly. Index and MaxRecurrenceInstances come in by value, and the
	/// handler cannot change them.
	/// </summary>
	public delegate SBVCard.TElVCalendar TSBWebDAVExpandCalendarEvent(Object Sender, string URL, SBVCard.TElVCalendar Calendar, TElWebDAVExpand ExpandPeriod, int Index, int MaxRecurrenceInstances);
	public delegate void TSBWebDAVGetACLEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, ArrayList List, ref bool OwnList);
	public delegate void TSBWebDAVGetACLRestrictionsEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, SBWebDAVCommon.TElWebDAVACLRestrictions Restrictions);
	/// <summary>
	/// Privilege is a short code. Description and Language are ref, so a handler supplies both
	/// strings.
	/// </summary>
	public delegate void TSBWebDAVGetPrivilegeDescriptionEvent(Object Sender, short Privilege, ref string Description, ref string Language);
	public delegate void TSBWebDAVGetURLSetEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, SBStringList.TElStringList List);
	public enum TSBWebDAVIfListType : int
	{
		ltNoTagged = 0,
		ltTagged = 1,
		ltUnknown = 2
	}
	public enum TSBWebDAVIfStateType : int
	{
		stLockToken = 0,
		stEtag = 1
	}
	/// <summary>
	/// Value is ref, so a handler can rewrite the value already read; unlike the read events, there
	/// is no Success flag.
	/// </summary>
	public delegate void TSBWebDAVPropertyAfterReadValueEvent(Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element);
	public delegate void TSBWebDAVPropertyBeforeWriteValueEvent(Object Sender, string URL, string NS, string Name, ref string Value, ref bool Success);
	/// <summary>
	/// Matches the read-value event below but adds a Param object passed through to the handler.
	/// </summary>
	public delegate void TSBWebDAVPropertyReadExValueEvent(Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, Object Param, ref bool Success);
	public delegate void TSBWebDAVPropertyReadValueEvent(Object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success);
	public delegate void TSBWebDAVPropertyRemoveEvent(Object Sender, string URL, string NS, string Name, ref bool Success);
	/// <summary>
	/// Value is passed by value here, whereas the before-write event above passes it by ref with a
	/// Success flag.
	/// </summary>
	public delegate void TSBWebDAVPropertyWriteValueEvent(Object Sender, string URL, string NS, string Name, string Value, ref bool Success);
	/// <summary>
	/// Internal, so only code in this assembly can use these modes.
	/// </summary>
	internal enum TSBWebDAVPropfindMode : int
	{
		pfmProp = 0,
		pfmPropname = 1,
		pfmAllprop = 2
	}
	public delegate void TSBWebDAVQueryQuotaEvent(Object Sender, ref long Available, ref long Used);
	public delegate void TSBWebDAVReadOwnerEvent(Object Sender, string URL, ref SBWebDAVServer.TElWebDAVPrincipal Principal);
	/// <summary>
	/// Privileges is a plain int rather than an enum, so both sides must agree on its values.
	/// </summary>
	public delegate void TSBWebDAVReadPrivilegesEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, ref int Privileges);
	public delegate void TSBWebDAVReadSupportedPrivilegesEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, ref int Privileges);
	public delegate void TSBWebDAVRequestEvent(Object Sender, SBHTTPSServer.TElHTTPServerRequestParams Params, System.IO.MemoryStream Data);
	public delegate void TSBWebDAVResponseEvent(Object Sender, SBHTTPSServer.TElHTTPServerResponseParams Params, System.IO.MemoryStream Data);
	/// <summary>
	/// Error and StatusCode are both ref, so one handler can report an ACL error kind and a status
	/// code together.
	/// </summary>
	public delegate void TSBWebDAVSetACLEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, ArrayList List, ref TSBWebDAVACLError Error, ref int StatusCode);
	public delegate void TSBWebDAVSetAsAddressBookEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, ref bool Success);
	public delegate void TSBWebDAVSetAsCalendarEvent(Object Sender, string URL, SBWebDAVServer.TElWebDAVPrincipal Principal, ref bool Success);
	/// <summary>
	/// StatusCode is ref, and the request and response parameter objects come in beside it.
	/// </summary>
	public delegate void TSBWebDAVStatusCodeEvent(Object Sender, ref int StatusCode, SBHTTPSServer.TElHTTPServerRequestParams ReqParams, SBHTTPSServer.TElHTTPServerResponseParams RespParams);
	public delegate void TSBWebDAVTransferFinishedEvent(Object Sender);
}
