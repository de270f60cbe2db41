/*
 * Defines the data objects used by the WebDAV server code in this namespace: principal records,
 * option holders for ACL, CardDAV and CalDAV support, TElWebDAVIfState groups per URI, an abstract
 * principal lookup backend, property descriptors that route reads, writes and removals to event
 * handlers, and parsers for REPORT request bodies. Most fields are protected internal and exposed
 * through read-only properties, so their values are filled in from inside the assembly. Every
 * class derives from TSBDisposableBase and releases what it owns in Destroy before calling the
 * base. TElWebDAVAddressBookRequest extends TElWebDAVExtendedRequest, whose parse must run first
 * because it sets the report name the subclass branches on.
 */
using System;
using SBBaseClasses;
using SBUtils;
using SBStrUtils;
using SBStringList;
using SBLists;
using SBDumper;
using SBWebDAVCommon;
using SBXMLCore;
using SBXMLUtils;
namespace SBWebDAVServer {
#region Class TElWebDAVPrincipal

/// <summary>
/// Holds one principal's identity and membership data, returned by the backend's FindPrincipalByURL
/// and FindPrincipalByName; outside the assembly every value is read-only.
/// </summary>
public class TElWebDAVPrincipal : TSBDisposableBase
{
	
	protected internal string FUsername;
	
	protected internal string FDisplayName;
	
	protected internal string FURL;
	
	/// <summary>
	/// Nothing in this class creates this list or FAlternateURISet; they are assigned through the
	/// protected internal fields, and the principal frees both in Destroy, so callers reading
	/// Groups or AlternateURISet must not free them.
	/// </summary>
	protected internal TElStringList FGroups;
	
	protected internal TElStringList FAlternateURISet;
	
	protected internal bool FIsGroup;
	
	protected internal string FAddress;
	
	protected internal string FETag;
	
	/// <summary>
	/// The FreeAndNil calls take a ref object, so each list goes through a temporary object
	/// variable and the value left there is copied back into the typed field.
	/// </summary>
	public override void Destroy()
	{
		SBUtils.__Global.ReleaseString(ref FDisplayName);
		SBUtils.__Global.ReleaseString(ref FURL);
		SBUtils.__Global.ReleaseString(ref FUsername);
		SBUtils.__Global.ReleaseString(ref FAddress);
		object __tempObject0 = FAlternateURISet;
		SBUtils.__Global.FreeAndNil(ref __tempObject0);
		FAlternateURISet = (TElStringList)(__tempObject0);
		__tempObject0 = FGroups;
		SBUtils.__Global.FreeAndNil(ref __tempObject0);
		FGroups = (TElStringList)(__tempObject0);
		base.Destroy();
	}
	
	public string DisplayName
	{
		get { return FDisplayName ; }
	}

	public string URL
	{
		get { return FURL ; }
	}

	public TElStringList AlternateURISet
	{
		get { return FAlternateURISet ; }
	}

	public TElStringList Groups
	{
		get { return FGroups ; }
	}

	public bool IsGroup
	{
		get { return FIsGroup ; }
	}

	public string Address
	{
		get { return FAddress ; }
	}

	public string ETag
	{
		get { return FETag ; }
	}

}

#endregion

#region Class TElWebDAVACLOptions

/// <summary>
/// Access-control settings and handlers; ACL use starts disabled and the principal backend starts
/// unset, and both can be changed only through the protected internal fields.
/// </summary>
public class TElWebDAVACLOptions : TSBDisposableBase
{
	
	protected internal bool FUseACL;
	
	protected internal TElWebDAVPrincipalBackend FPrincipalBackend;
	
	protected internal short[] FAbstractPrivileges;
	
	protected internal int FMatchingPrincipalsLimit;
	
	protected internal TSBWebDAVReadPrivilegesEvent FOnReadCurrentUserPrivileges;
	
	protected internal TSBWebDAVReadSupportedPrivilegesEvent FOnReadSupportedPrivileges;
	
	protected internal TSBWebDAVReadOwnerEvent FOnReadOwner;
	
	protected internal TSBWebDAVGetPrivilegeDescriptionEvent FOnGetPrivilegeDescription;
	
	protected internal TSBWebDAVGetACLRestrictionsEvent FOnGetACLRestrictions;
	
	protected internal TSBWebDAVGetACLEvent FOnGetACL;
	
	protected internal TSBWebDAVSetACLEvent FOnSetACL;
	
	protected internal TSBWebDAVGetURLSetEvent FOnGetInheritedACLSet;
	
	public TElWebDAVACLOptions() : base()
	{
		FUseACL = false;
		// The matching-principals limit starts at -1 and has no public setter.
		FMatchingPrincipalsLimit = -1;
		// Fixed four-slot table: the first slot comes from the wdpAll constant and the other three
		// are literal values, so code indexing it must stay within 0 to 3.
		FAbstractPrivileges = new short[4];
		FAbstractPrivileges[0] = (short)__Global.wdpAll;
		FAbstractPrivileges[1] = 32;
		FAbstractPrivileges[2] = 64;
		FAbstractPrivileges[3] = 4;
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	public bool UseACL
	{
		get { return FUseACL ; }
	}

	public TElWebDAVPrincipalBackend PrincipalBackend
	{
		get { return FPrincipalBackend ; }
	}

	public int MatchingPrincipalsLimit
	{
		get { return FMatchingPrincipalsLimit ; }
	}

}

#endregion

#region Class TElCardDAVOptions

/// <summary>
/// CardDAV settings and handlers; the feature starts disabled and the options object owns its
/// address book URL list.
/// </summary>
public class TElCardDAVOptions : TSBDisposableBase
{
	
	protected internal bool FUseCardDAV;
	
	protected internal TElStringList FAddressBookURLs;
	
	protected internal int FNumberOfMatchesLimit;
	
	protected internal int FMaxResourceSize;
	
	protected internal bool FAllowExtendedMkCol;
	
	protected internal TSBWebDAVCheckIfAddressBookEvent FOnCheckIfAddressBook;
	
	protected internal TSBWebDAVSetAsAddressBookEvent FOnSetAsAddressBook;
	
	protected internal TSBCheckUIDUniquenessEvent FOnCheckUIDUniqueness;
	
	public TElCardDAVOptions() : base()
	{
		FUseCardDAV = false;
		// Created here and freed in Destroy, so AddressBookURLs is never null while the object is
		// alive and callers must not free it.
		FAddressBookURLs = new TElStringList();
		FMaxResourceSize = 0;
		// The matches limit defaults to 1000, the resource size limit to 0 and extended MKCOL to
		// allowed; none of these has a public setter.
		FNumberOfMatchesLimit = 1000;
		FAllowExtendedMkCol = true;
	}
	
	public override void Destroy()
	{
		object __tempObject0 = FAddressBookURLs;
		SBUtils.__Global.FreeAndNil(ref __tempObject0);
		FAddressBookURLs = (TElStringList)(__tempObject0);
		base.Destroy();
	}
	
	public bool UseCardDAV
	{
		get { return FUseCardDAV ; }
	}

	public TElStringList AddressBookURLs
	{
		get { return FAddressBookURLs ; }
	}

	public int MaxResourceSize
	{
		get { return FMaxResourceSize ; }
	}

	public bool AllowExtendedMkCol
	{
		get { return FAllowExtendedMkCol ; }
	}

}

#endregion

#region Class TElCalDAVOptions

/// <summary>
/// CalDAV settings and handlers; the feature starts disabled and every limit gets a fixed default
/// in the constructor.
/// </summary>
public class TElCalDAVOptions : TSBDisposableBase
{
	
	protected internal bool FUseCalDAV;
	
	protected internal int FMaxResourceSize;
	
	protected internal DateTime FMinDateTime;
	
	protected internal DateTime FMaxDateTime;
	
	protected internal int FMaxRecurrenceInstances;
	
	protected internal int FMaxAttendeesPerInstance;
	
	protected internal TSBWebDAVCheckIfCalendarEvent FOnCheckIfCalendar;
	
	protected internal TSBWebDAVSetAsCalendarEvent FOnSetAsCalendar;
	
	protected internal TSBCheckUIDUniquenessEvent FOnCheckUIDUniqueness;
	
	protected internal TSBWebDAVExpandCalendarEvent FOnExpandCalendar;
	
	protected internal TSBWebDAVCalculateFreeBusyEvent FOnCalculateFreeBusy;
	
	public TElCalDAVOptions() : base()
	{
		FUseCalDAV = false;
		FMaxResourceSize = 0;
		// Defaults of 100 recurrence instances and 50 attendees per instance; the getters below
		// return the fields unchanged.
		FMaxRecurrenceInstances = 100;
		FMaxAttendeesPerInstance = 50;
		// Both bounds of the default date range are built with SBEncodeDateTime from fixed
		// calendar values, with midnight as the time.
		FMinDateTime = SBUtils.__Global.SBEncodeDateTime(1950, 1, 1, 0, 0, 0, 0);
		FMaxDateTime = SBUtils.__Global.SBEncodeDateTime(2050, 1, 1, 0, 0, 0, 0);
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	public bool UseCalDAV
	{
		get { return FUseCalDAV ; }
	}

	public int MaxResourceSize
	{
		get { return FMaxResourceSize ; }
	}

	public DateTime MinDateTime
	{
		get { return FMinDateTime ; }
	}

	public DateTime MaxDateTime
	{
		get { return FMaxDateTime ; }
	}

	public int MaxRecurrenceInstances
	{
		get { return FMaxRecurrenceInstances ; }
	}

	public int MaxAttendeesPerInstance
	{
		get { return FMaxAttendeesPerInstance ; }
	}

}

#endregion

#region Class TElWebDAVIfResource

/// <summary>
/// Collects the TElWebDAVIfState objects recorded for one URI; it owns every state added and frees
/// them in Destroy.
/// </summary>
public class TElWebDAVIfResource : TSBDisposableBase
{
	
	protected internal string FURI;
	
	protected internal ArrayList FList;
	
	/// <summary>
	/// Appends with no check for null or duplicates; the indexer returns states in the order they
	/// were added.
	/// </summary>
	protected internal void Add(TElWebDAVIfState State)
	{
		FList.Add(State);
	}
	
	/// <summary>
	/// Indexes the ArrayList directly, so an index outside 0 to Count-1 throws
	/// ArgumentOutOfRangeException; the as-cast yields null for an element that is not a
	/// TElWebDAVIfState.
	/// </summary>
	protected internal TElWebDAVIfState GetStateByIndex(int Idx)
	{
		TElWebDAVIfState Result = FList[Idx] as TElWebDAVIfState;
		return Result;
	}
	
	protected internal int GetStatesCount()
	{
		int Result = FList.Count;
		return Result;
	}
	
	public TElWebDAVIfResource(string URI) : base()
	{
		FURI = URI;
		FList = new ArrayList();
	}
	
	public override void Destroy()
	{
		TElWebDAVIfState State;
		int I;
		int __endvar0__ = FList.Count - 1;
		I = 0;
		if (I <= __endvar0__)
		{
			do
			{
				State = FList[I] as TElWebDAVIfState;
				{
					object TempObj_ = State;
					SBUtils.__Global.FreeAndNil(ref TempObj_);
					State = (TElWebDAVIfState)(TempObj_);
				}
				I++;
			}
			while (!(I == __endvar0__ + 1));
		}
		object __tempObject0 = FList;
		SBUtils.__Global.FreeAndNil(ref __tempObject0);
		FList = (ArrayList)(__tempObject0);
		base.Destroy();
	}
	
	public string URI
	{
		get { return FURI ; }
	}

	/// <summary>
	/// Publishes the indexer under the name States for languages that reach indexers by name.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("States")]
	public TElWebDAVIfState this[int Index]
	{
		get { return GetStateByIndex(Index); }
	}

	public int Count
	{
		get { return GetStatesCount(); }
	}

}

#endregion

#region Class TElWebDAVIfState

/// <summary>
/// One condition made of a state type, a boolean flag and a string value, all fixed at construction
/// and read-only afterwards.
/// </summary>
public class TElWebDAVIfState : TSBDisposableBase
{
	
	protected internal TSBWebDAVIfStateType FType;
	
	protected internal bool FCondition;
	
	protected internal string FValue;
	
	public TElWebDAVIfState(TSBWebDAVIfStateType AType, bool Condition, string Value) : base()
	{
		FType = AType;
		FCondition = Condition;
		FValue = Value;
	}
	
	/// <summary>
	/// Clears the value string before the base destruction runs.
	/// </summary>
	public override void Destroy()
	{
		FValue = SBStrUtils.__Global.EmptyString;
		base.Destroy();
	}
	
	public TSBWebDAVIfStateType AType
	{
		get { return FType ; }
	}

	public bool Condition
	{
		get { return FCondition ; }
	}

	public string Value
	{
		get { return FValue ; }
	}

}

#endregion

#region Class TElWebDAVPrincipalBackend

/// <summary>
/// Base for principal lookup: each virtual method throws EElWebDAVServerError until a subclass
/// overrides it, so a subclass must override every method the server calls, and CollectionExists
/// works only once GetPrincipalCollectionSet is overridden.
/// </summary>
public abstract class TElWebDAVPrincipalBackend : TSBDisposableBase
{
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	public virtual bool PrincipalExists(string URL)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	public virtual TElWebDAVPrincipal FindPrincipalByURL(string URL)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	public virtual TElWebDAVPrincipal FindPrincipalByName(string Name)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	/// <summary>
	/// These lookups take a caller-owned list to fill and return a success flag; CollectionExists
	/// shows the pattern of creating the list, calling, and freeing it.
	/// </summary>
	public virtual bool GetGroupMemberSet(string URL, TElStringList List)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	public virtual bool GetGroupMembership(string URL, TElStringList List)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	public virtual bool GetPrincipalCollectionSet(string URL, TElStringList List)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	public virtual bool GetPrincipalAddressBookHomeSet(string URL, TElStringList List)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	public virtual bool GetPrincipalCalendarHomeSet(string URL, TElStringList List)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	public virtual bool EnumPrincipals(string URL, TElStringList List)
	{
		throw new EElWebDAVServerError("Not implemented");
	}
	
	/// <summary>
	/// Asks for the principal collection set with an empty URL and reports whether URL equals any
	/// entry by StringEquals. Example: with two entries where URL equals the second, the loop
	/// returns true at I = 1; if the lookup returns false or nothing matches, the result stays
	/// false.
	/// </summary>
	public bool CollectionExists(string URL)
	{
		bool Result = default(bool);
		TElStringList List;
		int I;
		Result = false;
		List = new TElStringList();
		try
		{
			if (!GetPrincipalCollectionSet(SBStrUtils.__Global.EmptyString, List))
			{
				return Result;
			}
			int __endvar0__ = List.Count - 1;
			I = 0;
			if (I <= __endvar0__)
			{
				do
				{
					if (SBStrUtils.__Global.StringEquals(URL, List[I]))
					{
						Result = true;
						return Result;
					}
					I++;
				}
				while (!(I == __endvar0__ + 1));
			}
		}
		finally
		{
			// The finally frees the temporary list on every exit, including the early returns and
			// an exception from a method that was not overridden.
			object TempObj_ = List;
			SBUtils.__Global.FreeAndNil(ref TempObj_);
			List = (TElStringList)(TempObj_);
		}
		return Result;
	}

}

#endregion

#region Class TElWebDAVProperty

/// <summary>
/// Describes one property by namespace and name plus flags and forwards each read, write and
/// removal to attached event handlers; it stores no property value itself.
/// </summary>
public class TElWebDAVProperty : TSBDisposableBase
{
	
	protected internal string FNamespace;
	
	protected internal string FName;
	
	protected internal bool FLive;
	
	protected internal bool FProtect;
	
	protected internal bool FAsXML;
	
	protected internal bool FPrincipalMatch;
	
	protected internal bool FPrincipal;
	
	protected internal bool FAddressBook;
	
	protected internal bool FCalendar;
	
	protected internal bool FCopy;
	
	protected internal bool FSearch;
	
	protected internal string FDescription;
	
	protected internal string FDescLang;
	
	protected internal TSBWebDAVPropertyReadValueEvent FOnReadValue;
	
	protected internal TSBWebDAVPropertyReadExValueEvent FOnReadExValue;
	
	protected internal TSBWebDAVPropertyAfterReadValueEvent FOnAfterReadValue;
	
	protected internal TSBWebDAVPropertyBeforeWriteValueEvent FOnBeforeWriteValue;
	
	protected internal TSBWebDAVPropertyWriteValueEvent FOnWriteValue;
	
	protected internal TSBWebDAVPropertyRemoveEvent FOnRemove;
	
	/// <summary>
	/// With a Server, its DoReadProperty, DoWriteProperty and DoRemoveProperty are attached as
	/// handlers; with null, handlers must be attached through the events or Read, Write and Remove
	/// throw. Search is not a parameter and starts false, Description starts empty and DescLang
	/// starts as en.
	/// </summary>
	public TElWebDAVProperty(TElWebDAVServer Server, string NS, string Name, bool Live, bool Protect, bool AsXML, bool PrincipalMatch, bool Principal, bool AddressBook, bool Calendar, bool Copy) : base()
	{
		FNamespace = NS;
		FName = Name;
		FLive = Live;
		FProtect = Protect;
		FPrincipalMatch = PrincipalMatch;
		FPrincipal = Principal;
		FAddressBook = AddressBook;
		FCalendar = Calendar;
		FAsXML = AsXML;
		FCopy = Copy;
		FDescription = SBStrUtils.__Global.EmptyString;
		FDescLang = "en";
		if (Server != null)
		{
			OnReadValue += new TSBWebDAVPropertyReadValueEvent(Server.DoReadProperty);
			OnWriteValue += new TSBWebDAVPropertyWriteValueEvent(Server.DoWriteProperty);
			OnRemove += new TSBWebDAVPropertyRemoveEvent(Server.DoRemoveProperty);
		}
	}
	
	public override void Destroy()
	{
		SBUtils.__Global.ReleaseString(ref FNamespace);
		SBUtils.__Global.ReleaseString(ref FName);
		SBUtils.__Global.ReleaseString(ref FDescription);
		SBUtils.__Global.ReleaseString(ref FDescLang);
		base.Destroy();
	}
	
	/// <summary>
	/// Result starts true. For live properties OnBeforeWriteValue may change NewValue and may set
	/// Result false, which skips OnWriteValue so Write returns false without an error. Otherwise
	/// OnWriteValue gets the possibly changed value and decides the result; if it is unset, the
	/// call throws.
	/// </summary>
	public bool Write(string URL, string Value)
	{
		bool Result = default(bool);
		// Dumping runs only when a global dumper exists and its level is not ddlNoDebug; the same
		// guard precedes every dump in this file.
		if ((SBDumper.__Global.Dumper != null) ? SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDebug : false)
		{
			SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Write", "URL: " + URL);
			SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Write", "Value: " + Value);
		}
		string NewValue;
		Result = true;
		NewValue = Value;
		if (FLive && FOnBeforeWriteValue != null)
		{
			FOnBeforeWriteValue(this, URL, FNamespace, FName, ref NewValue, ref Result);
		}
		if (Result)
		{
			if (FOnWriteValue != null)
			{
				FOnWriteValue(this, URL, FNamespace, FName, NewValue, ref Result);
			}
			else
			{
				throw new EElWebDAVServerError("Not all WebDAV property handlers set");
			}
		}
		if ((SBDumper.__Global.Dumper != null) ? SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDebug : false)
		{
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Write", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
			}
		}
		return Result;
	}
	
	/// <summary>
	/// Short form for callers without an XML element or extra parameter; both are passed as null.
	/// </summary>
	public bool Read(string URL, ref string Value)
	{
		bool Result = default(bool);
		Result = this.Read(URL, ref Value, null, null);
		return Result;
	}
	
	/// <summary>
	/// Exactly one read handler runs: OnReadValue if attached, else OnReadExValue, the only one
	/// that gets Param. Result starts false, so it is true only if the handler sets it. For live
	/// properties OnAfterReadValue then sees the value and element even when Result stayed false.
	/// With neither handler, the error names the property as namespace:name.
	/// </summary>
	public bool Read(string URL, ref string Value, TElXMLDOMElement Element, object Param)
	{
		bool Result = default(bool);
		if ((SBDumper.__Global.Dumper != null) ? SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDebug : false)
		{
			SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Read", "URL: " + URL);
		}
		if (FOnReadValue != null)
		{
			FOnReadValue(this, URL, FNamespace, FName, ref Value, Element, ref Result);
		}
		else
		{
			if (FOnReadExValue != null)
			{
				FOnReadExValue(this, URL, FNamespace, FName, ref Value, Element, Param, ref Result);
			}
			else
			{
				throw new EElWebDAVServerError("Not all WebDAV property handlers set [" + FNamespace + ":" + FName + "]");
			}
		}
		if (FLive && FOnAfterReadValue != null)
		{
			FOnAfterReadValue(this, URL, FNamespace, FName, ref Value, Element);
		}
		if ((SBDumper.__Global.Dumper != null) ? SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDebug : false)
		{
			SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Read", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
			SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Read", "Value: " + Value);
			if (Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Read", "Element: " + Element.InnerXML);
			}
		}
		return Result;
	}
	
	/// <summary>
	/// Result starts false and is whatever OnRemove leaves in it; with no handler attached the call
	/// throws instead of returning.
	/// </summary>
	public bool Remove(string URL)
	{
		bool Result = default(bool);
		if ((SBDumper.__Global.Dumper != null) ? SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDebug : false)
		{
			SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVProperty", "Remove", "URL: " + URL);
		}
		if (FOnRemove != null)
		{
			FOnRemove(this, URL, FNamespace, FName, ref Result);
		}
		else
		{
			throw new EElWebDAVServerError("Not all WebDAV property handlers set");
		}
		return Result;
	}
	
	public string NS
	{
		get { return FNamespace ; }
	}

	public string Name
	{
		get { return FName ; }
	}

	public bool Live
	{
		get { return FLive ; }
	}

	public bool Protect
	{
		get { return FProtect ; }
	}

	public bool AsXML
	{
		get { return FAsXML ; }
	}

	public bool PrincipalMatch
	{
		get { return FPrincipalMatch ; }
	}

	public bool Principal
	{
		get { return FPrincipal ; }
	}

	public bool AddressBook
	{
		get { return FAddressBook ; }
	}

	public bool Calendar
	{
		get { return FCalendar ; }
	}

	public bool Copy
	{
		get { return FCopy ; }
	}

	/// <summary>
	/// Search and Description are the only members here settable from outside; the other flags are
	/// fixed by the constructor.
	/// </summary>
	public bool Search
	{
		get { return FSearch ; }
		set { FSearch = value; }
	}

	public string Description
	{
		get { return FDescription ; }
		set { FDescription = value; }
	}

	public string DescLang
	{
		get { return FDescLang ; }
	}

	/// <summary>
	/// Events combine handlers with Delegate.Combine; with several handlers each receives the same
	/// ref arguments in turn, so the final Value or Result is whatever the last one leaves.
	/// </summary>
	public event TSBWebDAVPropertyReadValueEvent OnReadValue
	{
		add { FOnReadValue = (TSBWebDAVPropertyReadValueEvent)Delegate.Combine(FOnReadValue, value) as TSBWebDAVPropertyReadValueEvent; }
		remove { FOnReadValue = (TSBWebDAVPropertyReadValueEvent)Delegate.Remove(FOnReadValue, value) as TSBWebDAVPropertyReadValueEvent; }
	}

	public event TSBWebDAVPropertyReadExValueEvent OnReadExValue
	{
		add { FOnReadExValue = (TSBWebDAVPropertyReadExValueEvent)Delegate.Combine(FOnReadExValue, value) as TSBWebDAVPropertyReadExValueEvent; }
		remove { FOnReadExValue = (TSBWebDAVPropertyReadExValueEvent)Delegate.Remove(FOnReadExValue, value) as TSBWebDAVPropertyReadExValueEvent; }
	}

	public event TSBWebDAVPropertyWriteValueEvent OnWriteValue
	{
		add { FOnWriteValue = (TSBWebDAVPropertyWriteValueEvent)Delegate.Combine(FOnWriteValue, value) as TSBWebDAVPropertyWriteValueEvent; }
		remove { FOnWriteValue = (TSBWebDAVPropertyWriteValueEvent)Delegate.Remove(FOnWriteValue, value) as TSBWebDAVPropertyWriteValueEvent; }
	}

	public event TSBWebDAVPropertyRemoveEvent OnRemove
	{
		add { FOnRemove = (TSBWebDAVPropertyRemoveEvent)Delegate.Combine(FOnRemove, value) as TSBWebDAVPropertyRemoveEvent; }
		remove { FOnRemove = (TSBWebDAVPropertyRemoveEvent)Delegate.Remove(FOnRemove, value) as TSBWebDAVPropertyRemoveEvent; }
	}

}

#endregion

#region Class TElWebDAVAddressBookRequest

/// <summary>
/// Parses CardDAV REPORT bodies: on top of the base report name and hrefs it reads the
/// addressbook-query filter, its test mode and result limit, and the address-data property names to
/// return.
/// </summary>
public class TElWebDAVAddressBookRequest : TElWebDAVExtendedRequest
{
	
	private TSBWebDAVFilterTest FTest;
	
	private ArrayList FFilters;
	
	private int FLimit;
	
	private TElStringList FNames;
	
	/// <summary>
	/// Defaults: any-of matching, a limit of -1 when no limit element is present, no filters or
	/// names, and an evaluation result of false.
	/// </summary>
	public TElWebDAVAddressBookRequest() : base()
	{
		FTest = TSBWebDAVFilterTest.wdftAnyOf;
		FFilters = new ArrayList();
		FLimit = -1;
		FNames = new TElStringList();
		FEvaluationResult = false;
	}
	
	/// <summary>
	/// The request owns every filter LoadFromXML added, so each one is freed before the filter list
	/// and the name list. The loop bounds work as in the other Destroy loops: an empty list skips
	/// the loop.
	/// </summary>
	public override void Destroy()
	{
		int I;
		int __endvar0__ = FFilters.Count - 1;
		I = 0;
		if (I <= __endvar0__)
		{
			do
			{
				(FFilters[I] as TElCardDavPropFilter).Free();
				I++;
			}
			while (!(I == __endvar0__ + 1));
		}
		object __tempObject0 = FFilters;
		SBUtils.__Global.FreeAndNil(ref __tempObject0);
		FFilters = (ArrayList)(__tempObject0);
		__tempObject0 = FNames;
		SBUtils.__Global.FreeAndNil(ref __tempObject0);
		FNames = (TElStringList)(__tempObject0);
		base.Destroy();
	}
	
	/// <summary>
	/// Runs the base parse first, which rejects a null element and sets FReportName; the query part
	/// runs only when that name is addressbook-query, and property selection is then read for any
	/// report name.
	/// </summary>
	public override bool LoadFromXML(TElXMLDOMElement Element)
	{
		bool Result = default(bool);
		TElXMLNodeSet Filters = default(TElXMLNodeSet);
		TElXMLDOMElement AllProp;
		TElXMLDOMElement Prop;
		TElXMLDOMElement AddressData;
		TElXMLDOMElement FilterElement;
		TElXMLDOMElement Limit;
		TElXMLDOMElement NResults;
		TElXMLDOMAttr TestAttr;
		TElXMLNamespaceMap Map;
		TElCardDavPropFilter Filter;
		int I;
		Result = base.LoadFromXML(Element);
		if (!Result)
		{
			return Result;
		}
		if (SBStrUtils.__Global.StringEquals(FReportName, "addressbook-query"))
		{
			Result = false;
			// Both lookups use the CardDAV namespace, so elements with these local names in
			// another namespace are not matched; a query without a filter element fails.
			Limit = SBXMLUtils.__Global.FindChildElement(Element, "limit", "urn:ietf:params:xml:ns:carddav", SBStrUtils.__Global.EmptyString) as TElXMLDOMElement;
			FilterElement = SBXMLUtils.__Global.FindChildElement(Element, "filter", "urn:ietf:params:xml:ns:carddav", SBStrUtils.__Global.EmptyString) as TElXMLDOMElement;
			// An addressbook-query without a CardDAV filter element is rejected; Result is false
			// on every early return in this block and is set to true again after it.
			if (FilterElement == null)
			{
				return Result;
			}
			if (Limit != null)
			{
				NResults = SBXMLUtils.__Global.FindChildElement(Limit, "nresults", "urn:ietf:params:xml:ns:carddav", SBStrUtils.__Global.EmptyString) as TElXMLDOMElement;
				if (NResults == null)
				{
					return Result;
				}
				// Example: a limit element holding an nresults element with text 10 sets FLimit to
				// 10; a limit element without nresults rejects the request.
				FLimit = SBStrUtils.__Global.StrToInt(NResults.TextContent);
			}
			// A missing test attribute keeps the any-of default; anyof or allof select the mode
			// and any other value rejects the request.
			TestAttr = FilterElement.GetAttributeNode("test");
			if (TestAttr != null)
			{
				if (SBStrUtils.__Global.StringEquals(TestAttr.Value, "anyof"))
				{
					FTest = TSBWebDAVFilterTest.wdftAnyOf;
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(TestAttr.Value, "allof"))
					{
						FTest = TSBWebDAVFilterTest.wdftAllOf;
					}
					else
					{
						return Result;
					}
				}
			}
			// The map binds prefix C to the CardDAV namespace so C:prop-filter matches by
			// namespace, whatever prefix the document itself uses.
			Map = new TElXMLNamespaceMap();
			try
			{
				Map.AddNamespace("C", "urn:ietf:params:xml:ns:carddav");
				Filters = FilterElement.SelectNodes("C:prop-filter", Map) as TElXMLNodeSet;
				if (Filters != null)
				{
					int __endvar0__ = Filters.Count - 1;
					I = 0;
					if (I <= __endvar0__)
					{
						do
						{
							// Each prop-filter child is parsed into its own TElCardDavPropFilter;
							// the first one that fails to load rejects the request, while filters
							// loaded before it stay in FFilters.
							Filter = new TElCardDavPropFilter(null);
							if (!Filter.LoadFromXML(Filters[I] as TElXMLDOMElement))
							{
								return Result;
							}
							FFilters.Add(Filter);
							I++;
						}
						while (!(I == __endvar0__ + 1));
					}
				}
			}
			finally
			{
				// The node set and map are freed on every exit from the block, including the early
				// return inside the loop.
				object TempObj_ = Filters;
				SBUtils.__Global.FreeAndNil(ref TempObj_);
				Filters = (TElXMLNodeSet)(TempObj_);
				TempObj_ = Map;
				SBUtils.__Global.FreeAndNil(ref TempObj_);
				Map = (TElXMLNamespaceMap)(TempObj_);
			}
			// Reached only when the filter, optional limit and test attribute all parsed.
			Result = true;
		}
		// A DAV:allprop child ends parsing successfully at once; Names stays empty and FAllProp is
		// not changed here.
		AllProp = SBXMLUtils.__Global.FindChildElement(Element, "allprop", "DAV:", SBStrUtils.__Global.EmptyString) as TElXMLDOMElement;
		if (AllProp != null)
		{
			Result = true;
			return Result;
		}
		// Otherwise the selection comes from DAV:prop, with DAV:propname as a fallback.
		Prop = SBXMLUtils.__Global.FindChildElement(Element, "prop", "DAV:", SBStrUtils.__Global.EmptyString) as TElXMLDOMElement;
		if (Prop == null)
		{
			Prop = SBXMLUtils.__Global.FindChildElement(Element, "propname", "DAV:", SBStrUtils.__Global.EmptyString) as TElXMLDOMElement;
			if (Prop == null)
			{
				return Result;
			}
		}
		// Inside the selection, CardDAV address-data chooses returned properties: a C:allprop
		// child sets FAllProp; otherwise each C:prop child adds its name attribute. Example: two
		// C:prop children named FN and EMAIL give Names FN, EMAIL in document order.
		AddressData = SBXMLUtils.__Global.FindChildElement(Prop, "address-data", "urn:ietf:params:xml:ns:carddav", SBStrUtils.__Global.EmptyString) as TElXMLDOMElement;
		if (AddressData != null)
		{
			FAllProp = SBXMLUtils.__Global.FindChildElement(AddressData, "allprop", "urn:ietf:params:xml:ns:carddav", SBStrUtils.__Global.EmptyString) != null;
			if (!FAllProp)
			{
				Map = new TElXMLNamespaceMap();
				try
				{
					Map.AddNamespace("C", "urn:ietf:params:xml:ns:carddav");
					Filters = AddressData.SelectNodes("C:prop", Map) as TElXMLNodeSet;
					if (Filters != null)
					{
						int __endvar1__ = Filters.Count - 1;
						I = 0;
						if (I <= __endvar1__)
						{
							do
							{
								TestAttr = (Filters[I] as TElXMLDOMElement).GetAttributeNode("name");
								if (TestAttr == null)
								{
									return Result;
								}
								FNames.Add(TestAttr.Value);
								I++;
							}
							while (!(I == __endvar1__ + 1));
						}
					}
				}
				finally
				{
					object TempObj_0 = Filters;
					SBUtils.__Global.FreeAndNil(ref TempObj_0);
					Filters = (TElXMLNodeSet)(TempObj_0);
					TempObj_0 = Map;
					SBUtils.__Global.FreeAndNil(ref TempObj_0);
					Map = (TElXMLNamespaceMap)(TempObj_0);
				}
			}
		}
		Result = true;
		return Result;
	}
	
	public TSBWebDAVFilterTest Test
	{
		get { return FTest ; }
	}

	public ArrayList Filters
	{
		get { return FFilters ; }
	}

	public int Limit
	{
		get { return FLimit ; }
	}

	public TElStringList Names
	{
		get { return FNames ; }
	}

}

#endregion

#region Class TElWebDAVExtendedRequest

/// <summary>
/// Base parser for REPORT request bodies: stores the root element's local name as the report name
/// and, for names ending in -multiget, the href list; EvaluationResult is a flag callers set and
/// read.
/// </summary>
public class TElWebDAVExtendedRequest : TSBDisposableBase
{
	
	protected internal string FReportName;
	
	protected internal TElStringList FHrefs;
	
	protected internal bool FAllProp;
	
	protected internal bool FEvaluationResult;
	
	public TElWebDAVExtendedRequest() : base()
	{
		FReportName = SBStrUtils.__Global.EmptyString;
		FHrefs = new TElStringList();
		FAllProp = false;
	}
	
	public override void Destroy()
	{
		SBUtils.__Global.ReleaseString(ref FReportName);
		object TempObj_ = FHrefs;
		SBUtils.__Global.FreeAndNil(ref TempObj_);
		FHrefs = (TElStringList)(TempObj_);
		base.Destroy();
	}
	
	/// <summary>
	/// Returns false only for a null element; any other root is accepted. Example: a root named
	/// calendar-multiget ends with -multiget, so each DAV:href child's text is added to Hrefs in
	/// document order; a root named addressbook-query records only its name.
	/// </summary>
	public virtual bool LoadFromXML(TElXMLDOMElement Element)
	{
		bool Result = default(bool);
		// The trace dump tests Element for null itself because the method's own null check comes
		// after it.
		if ((SBDumper.__Global.Dumper != null) ? (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDebug) && (Element != null) : false)
		{
			SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVExtendedRequest", "LoadFromXML", "Element: " + Element.InnerXML);
		}
		TElXMLNamespaceMap Map;
		TElXMLNodeSet Hrefs = default(TElXMLNodeSet);
		TElXMLDOMElement Href;
		int I;
		if (Element == null)
		{
			Result = false;
			return Result;
		}
		// LocalName excludes any namespace prefix, so comparisons on the report name here and in
		// subclasses see only the local part.
		FReportName = Element.LocalName;
		if (SBStrUtils.__Global.StringEndsWith(FReportName, "-multiget"))
		{
			Map = new TElXMLNamespaceMap();
			try
			{
				Map.AddNamespace("D", "DAV:");
				Hrefs = Element.SelectNodes("D:href", Map) as TElXMLNodeSet;
				if (Hrefs != null)
				{
					int __endvar0__ = Hrefs.Count - 1;
					I = 0;
					if (I <= __endvar0__)
					{
						do
						{
							Href = Hrefs[I] as TElXMLDOMElement;
							// Nothing clears FHrefs first, so loading twice into one object
							// appends to the earlier entries.
							FHrefs.Add(Href.TextContent);
							I++;
						}
						while (!(I == __endvar0__ + 1));
					}
				}
			}
			finally
			{
				object TempObj_ = Hrefs;
				SBUtils.__Global.FreeAndNil(ref TempObj_);
				Hrefs = (TElXMLNodeSet)(TempObj_);
				TempObj_ = Map;
				SBUtils.__Global.FreeAndNil(ref TempObj_);
				Map = (TElXMLNamespaceMap)(TempObj_);
			}
		}
		Result = true;
		return Result;
	}
	
	public string ReportName
	{
		get { return FReportName ; }
	}

	public TElStringList Hrefs
	{
		get { return FHrefs ; }
	}

	public bool AllProp
	{
		get { return FAllProp ; }
	}

	/// <summary>
	/// Parsing never sets this flag; it starts false and changes only through this setter.
	/// </summary>
	public bool EvaluationResult
	{
		get { return FEvaluationResult ; }
		set { FEvaluationResult = value; }
	}

}

#endregion
}
