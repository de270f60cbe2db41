/*
 * Builds the XML elements a WebDAV server returns and evaluates the helpers its request handling
 * relies on. The property builders create a response element holding an href and one propstat
 * block per outcome: properties whose Read succeeds go under 200, denied or unreadable ones under
 * 403, and unknown ones under 404. ApplyPropertyUpdates writes properties in order and reports
 * per-property status in one propstat. Parsing helpers turn CalDAV durations, start/end periods
 * and vCard date properties into DateTime values. WriteStreamToFile copies a request stream into
 * FCurrentFile through FFSAdapter, feeding FCurrentHash and setting a status code on failure.
 */
using SBBaseClasses;
using SBCustomFSAdapter;
using SBLists;
using SBSSLServer;
using SBStringList;
using SBVCard;
using SBWebTransportCommon;
using SBWebTransportServer;
using SBXMLCore;
using System;
using System.IO;

namespace SBWebDAVServer {
    public partial class TElWebDAVServer : TElTransportControlBase {

        /// <summary>
        /// Handlers are chained with Delegate.Combine, so several subscribers can share the one
        /// FOnCertificateURLs field; removing a handler that was never added leaves the chain
        /// unchanged.
        /// </summary>
        public event TSBCertificateURLsEvent OnCertificateURLs {
            add => FOnCertificateURLs = (TSBCertificateURLsEvent) Delegate.Combine(FOnCertificateURLs, value);
            remove => FOnCertificateURLs = (TSBCertificateURLsEvent) Delegate.Remove(FOnCertificateURLs, value);
        }

        /// <summary>
        /// Conditions in one If resource are ANDed: the loop stops at the first one that evaluates
        /// false. An empty resource, or one holding only state types other than lock token and
        /// ETag, returns true. Example: token T with Condition true, where T is found and locks the
        /// URL, then ETag "x" with Condition false and a stored ETag of "y", gives true, true, so
        /// the result is true.
        /// </summary>
        private static bool EvaluateIfResource(ref jm State, TElWebDAVIfResource Resource) {
            string ETag = null;
            bool Success = false;
            bool Res = true;
            for (int i = 0; i < Resource.Count; i++) {
                TSBWebDAVIfStateType StateType = Resource[i].AType;
                if (StateType == TSBWebDAVIfStateType.stLockToken) {
                    // The token is looked up in the server-wide lock list, not in a per-request
                    // list, so a lock taken by any request can satisfy it.
                    SBWebDAVCommon.TElWebDAVLock Lock = State.dgo.FGlobalLockList.Find(Resource[i].Value);
                    // An unknown token counts as not held: a plain condition fails and a negated
                    // condition passes.
                    if (Lock != null) {
                        if (Resource[i].Condition)
                            Res = Lock.LocksURL(State.Header.URL);
                        else
                            Res = !Lock.LocksURL(State.Header.URL);
                    } else
                        Res = !Resource[i].Condition;
                } else if (StateType == TSBWebDAVIfStateType.stEtag) {
                    // The ETag is fetched through the property read handler for DAV:getetag on the
                    // request URL, not from a stored field.
                    State.dgo.DoReadProperty(State.dgo, State.Header.URL, "DAV:", "getetag", ref ETag, null, ref Success);
                    // A failed ETag read makes the condition false even when it is negated.
                    if (!Success)
                        Res = false;
                    else if (Resource[i].Condition)
                        Res = ETag == Resource[i].Value;
                    else
                        Res = ETag != Resource[i].Value;
                }
                // Res only changes on the two handled types, so an unhandled entry keeps the true
                // value from the previous step.
                if (!Res)
                    break;
            }
            return Res;
        }

        /// <summary>
        /// Produces one supported-privilege entry: a privilege element wrapping the named
        /// privilege, an abstract marker when IsPrivilegeAbstract says so, and a description. The
        /// description text and its xml:lang both come from DoGetPrivilegeDescription.
        /// </summary>
        public SBXMLCore.TElXMLDOMElement BuildSupportedPrivilege(SBXMLCore.TElXMLDOMDocument Doc, short Privilege) {
            TElXMLDOMElement Res;
            TElXMLDOMElement Child;
            string Text = null;
            string Lang = null;
            Res = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "supported-privilege"));
            Child = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
            Res.AppendChild(Child);
            Child.AppendChild(Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", __Global.PrivilegeToStr(Privilege))));
            // The abstract element is a sibling of privilege under supported-privilege, not a
            // child of it.
            if (IsPrivilegeAbstract(Privilege)) {
                Child = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "abstract"));
                Res.AppendChild(Child);
            }
            DoGetPrivilegeDescription(Privilege, ref Text, ref Lang);
            Child = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "description"));
            Child.SetAttributeNS("http://www.w3.org/XML/1998/namespace", "lang", Lang);
            Child.TextContent = Text;
            Res.AppendChild(Child);
            return Res;
        }

        /// <summary>
        /// Turns a list of vCard property names into filter entries. Example: FN and EMAIL give
        /// "C:/VCARD", "P:/VCARD/FN" and "P:/VCARD/EMAIL".
        /// </summary>
        private static TElStringList MakeVCardPropertyFilter(TElStringList SL) {
            TElStringList Res = new TElStringList();
            // An empty name list yields an empty filter rather than one holding only the C:/VCARD
            // entry.
            if (SL.Count == 0)
                return Res;
            Res.Add("C:/VCARD");
            for (int i = 0; i < SL.Count; i++)
                Res.Add("P:/VCARD/" + SL[i]);
            return Res;
        }

        /// <summary>
        /// Converts the single value of a vCard property to a DateTime and reports through
        /// IsDateTime whether it carried a time part.
        /// </summary>
        private static DateTime DirInfoPropertyToDateTime(TElDirInfoPropertiesList Pl, ref bool IsDateTime) {
            DateTime Res = new DateTime(0);
            string Value = Pl.SingleProperty.Value;
            TElDirInfoAttribute Attr = Pl.SingleProperty.AttributeByName("VALUE");
            // A VALUE=DATE attribute marks a date-only value. It is read as fixed positions:
            // characters 0 to 3 are the year, 4 and 5 the month, 6 and 7 the day, and the time is
            // midnight.
            if (Attr != null && SBStrUtils.__Global.StringEquals(Attr.Value, "DATE")) {
                IsDateTime = false;
                string SYear = SBStrUtils.__Global.StringSubstring(Value, 0, 4);
                string SMonth = SBStrUtils.__Global.StringSubstring(Value, 4, 2);
                string SDay = SBStrUtils.__Global.StringSubstring(Value, 6, 2);
                int Year = SBStrUtils.__Global.StrToInt(SYear);
                int Month = SBStrUtils.__Global.StrToInt(SMonth);
                int Day = SBStrUtils.__Global.StrToInt(SDay);
                Res = SBUtils.__Global.SBEncodeDateTime(Year, Month, Day, 0, 0, 0, 0);
            } else {
                // Any other value, including one with no VALUE attribute, goes through the CalDAV
                // date-time parser.
                IsDateTime = true;
                Res = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Value);
            }
            return Res;
        }

        /// <summary>
        /// Parses a signed duration such as "-P1W2D", which gives Negative true, Weeks 1 and Days
        /// 2. Only the unit letters W, D, H, M and S and the time separator T are accepted after
        /// the leading P, and M always means minutes. Any other character makes the result false.
        /// A repeated unit overwrites the earlier value, and a bare "P" succeeds with all parts
        /// zero.
        /// </summary>
        private static bool ParseDuration(string Duration, ref bool Negative, ref int Weeks, ref int Days, ref int Hours, ref int Mins, ref int Secs) {
            string Period = null;
            string CurNum = null;
            int Cur = 0;
            bool Res = false;
            // A null or empty input returns false before the outputs are reset, so the caller's
            // Negative, Weeks and other values stay as they were.
            if (Duration == null || (Duration.Length == 0))
                return Res;
            Weeks = 0;
            Days = 0;
            Hours = 0;
            Mins = 0;
            Secs = 0;
            Period = Duration;
            CurNum = SBStrUtils.__Global.EmptyString;
            // The sign is recorded before it is stripped; a leading plus is accepted and leaves
            // Negative false.
            Negative = Period[0] == '-';
            if (Period[0] == '-' || (Period[0] == '+'))
                Period = SBStrUtils.__Global.StringSubstring(Period, 1);
            if (Period[0] != 'P')
                return Res;
            // Digits gather in CurNum until a unit letter commits them. Example: "-PT1H30M" skips
            // T, sets Hours to 1 at H and Mins to 30 at M, with Negative true.
            for (int i = 1; i < Period.Length; i++) {
                Cur = Period[i];
                if (Cur >= '0' && Cur <= '9')
                    CurNum = CurNum + new String(Period[i], 1);
                else {
                    try {
                        switch (Cur) {
                            case 'W':
                                Weeks = SBStrUtils.__Global.StrToInt(CurNum);
                                break;
                            case 'D':
                                Days = SBStrUtils.__Global.StrToInt(CurNum);
                                break;
                            case 'H':
                                Hours = SBStrUtils.__Global.StrToInt(CurNum);
                                break;
                            case 'M':
                                Mins = SBStrUtils.__Global.StrToInt(CurNum);
                                break;
                            case 'S':
                                Secs = SBStrUtils.__Global.StrToInt(CurNum);
                                break;
                            // T is valid only where no digits are pending, so "PT5M" passes and
                            // "P5T" fails.
                            case 'T':
                                if (CurNum.Length > 0)
                                    return Res;
                                break;
                            default:
                                return Res;
                        }
                    } catch (Exception ee) {
                        // Any exception from a number conversion is logged at debug level when a
                        // dumper is active and non-zero, and then makes the parse fail.
                        if (SBDumper.__Global.Dumper != null && !((int) SBDumper.__Global.Dumper.Level == 0))
                            SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", ee);
                        return Res;
                    }
                    // The digit buffer is cleared after each unit so the next number starts fresh.
                    CurNum = SBStrUtils.__Global.EmptyString;
                }
            }
            // Trailing digits with no unit letter, as in "P5", make the whole parse fail.
            if (CurNum.Length > 0)
                return Res;
            Res = true;
            return Res;
        }

        /// <summary>
        /// Adds or subtracts the duration in a fixed order: weeks as days times 7, then days,
        /// hours, minutes and seconds. Example: P1W2DT3H moves DT forward 9 days and 3 hours; with
        /// Negative true it moves back by the same amount.
        /// </summary>
        private static DateTime ApplyDuration(DateTime DT, bool Negative, int Weeks, int Days, int Hours, int Mins, int Secs) {
            DateTime Res;
            if (!Negative) {
                Res = SBUtils.__Global.DateTimeAddDays(DT, Weeks * 7);
                Res = SBUtils.__Global.DateTimeAddDays(Res, Days);
                Res = SBUtils.__Global.DateTimeAddHours(Res, Hours);
                Res = SBUtils.__Global.DateTimeAddMinutes(Res, Mins);
                Res = SBUtils.__Global.DateTimeAddSeconds(Res, Secs);
            } else {
                Res = SBUtils.__Global.DateTimeAddDays(DT, -(Weeks * 7));
                Res = SBUtils.__Global.DateTimeAddDays(Res, -Days);
                Res = SBUtils.__Global.DateTimeAddHours(Res, -Hours);
                Res = SBUtils.__Global.DateTimeAddMinutes(Res, -Mins);
                Res = SBUtils.__Global.DateTimeAddSeconds(Res, -Secs);
            }
            return Res;
        }

        /// <summary>
        /// Reads a "start/end" pair such as a free-busy period. Both halves go through the CalDAV
        /// date-time parser.
        /// </summary>
        private static bool ParsePeriod(string FB, ref DateTime Start, ref DateTime End_) {
            string[] Items;
            bool Res = false;
            Items = SBStrUtils.__Global.StringSplit(FB, '/');
            // Anything other than exactly two slash-separated parts fails without touching Start
            // or End_.
            if (Items == null || (Items.Length != 2))
                return Res;
            Start = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Items[0]);
            End_ = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Items[1]);
            // Start and End_ are already assigned here, so they hold the parsed values even when
            // the result is false because one of them is the empty date-time.
            Res = !SBUtils.__Global.DateTimeEquals(Start, SBUtils.__Global.EmptyDateTime()) && (!SBUtils.__Global.DateTimeEquals(End_, SBUtils.__Global.EmptyDateTime()));
            return Res;
        }

        /// <summary>
        /// Reads every property in List for URL at build time. The 200 propstat is always emitted,
        /// even when it ends up empty; the 403 and 404 blocks appear only when they have entries.
        /// NotFound holds property-info items, not properties, and may be null.
        /// </summary>
        public SBXMLCore.TElXMLDOMElement BuildPropResponse(SBXMLCore.TElXMLDOMDocument Doc, string URL, ArrayList List, ArrayList NotFound) {
            ArrayList NotWritten;
            TElWebDAVProperty Prop;
            SBWebDAVCommon.TElWebDAVPropertyInfo PropInfo;
            TElXMLDOMElement PropStat;
            TElXMLDOMElement Res;
            TElXMLDOMElement Prop_;
            TElXMLDOMElement Child;
            string Text = null;
            NotWritten = new ArrayList();
            try {
                Res = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "response"));
                PropStat = Doc.CreateElement(AppendPrefix("DAV:", "href"));
                PropStat.InnerXML = SBWebDAVCommon.__Global.URLEncodeEx(URL);
                Res.AppendChild(PropStat);
                PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                Res.AppendChild(PropStat);
                Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                PropStat.AppendChild(Prop_);
                // Each child is appended first so that Read can fill it directly when it produces
                // XML; a property read as plain text gets its content below.
                for (int i = 0; i < List.Count; i++) {
                    Prop = List[i] as TElWebDAVProperty;
                    Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                    Prop_.AppendChild(Child);
                    // When Read fails, the empty child is removed from the 200 block and the
                    // property is listed only under 403.
                    if (!Prop.Read(URL, ref Text, Child, null)) {
                        NotWritten.Add(Prop);
                        Prop_.RemoveChild(Child);
                    } else if (!Prop.AsXML) {
                        if (SBStrUtils.__Global.StringEquals(Prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(Prop.Name, "displayname")) {
                            SBXMLUtils.__Global.AddTextToXMLElement(Text, Child);
                        } else {
                            Child.InnerXML = Text;
                        }
                    }
                    // Text is passed by reference into the next Read call, so it is released after
                    // every property.
                    SBUtils.__Global.ReleaseString(ref Text);
                }
                // The status element is added after the prop element, giving each propstat the
                // order prop then status.
                Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                Prop_.InnerXML = "HTTP/1.1 200 OK";
                PropStat.AppendChild(Prop_);
                // The 403 block lists only names, with empty elements, because these properties
                // produced no value.
                if (NotWritten.Count > 0) {
                    PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                    Res.AppendChild(PropStat);
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                    PropStat.AppendChild(Prop_);
                    for (int i = 0; i < NotWritten.Count; i++) {
                        Prop = NotWritten[i] as TElWebDAVProperty;
                        Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                        Prop_.AppendChild(Child);
                    }
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                    Prop_.InnerXML = "HTTP/1.1 403 Forbidden";
                    PropStat.AppendChild(Prop_);
                }
                if (NotFound != null && NotFound.Count > 0) {
                    PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                    Res.AppendChild(PropStat);
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                    PropStat.AppendChild(Prop_);
                    for (int i = 0; i < NotFound.Count; i++) {
                        PropInfo = NotFound[i] as SBWebDAVCommon.TElWebDAVPropertyInfo;
                        Child = Doc.CreateElementNS(PropInfo.NS, AppendPrefix(PropInfo.NS, PropInfo.Name));
                        Prop_.AppendChild(Child);
                    }
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                    Prop_.InnerXML = "HTTP/1.1 404 Not Found";
                    PropStat.AppendChild(Prop_);
                }
            } finally {
                // The temporary NotWritten list is freed in the finally block, so it is released
                // even if building throws partway through.
                object NotWrittenObj = NotWritten;
                SBUtils.__Global.FreeAndNil(ref NotWrittenObj);
                NotWritten = (ArrayList) NotWrittenObj;
            }
            return Res;
        }

        /// <summary>
        /// Works like BuildPropResponse, with an access check in front of each Read and the href
        /// written as text content. A negative Privileges value turns the check off.
        /// </summary>
        public SBXMLCore.TElXMLDOMElement BuildPrivilegedPropResponse(SBXMLCore.TElXMLDOMDocument Doc, string URL, int Privileges, ArrayList List, ArrayList NotFound) {
            ArrayList NotWritten;
            TElWebDAVProperty Prop;
            SBWebDAVCommon.TElWebDAVPropertyInfo PropInfo;
            TElXMLDOMElement PropStat;
            TElXMLDOMElement Res;
            TElXMLDOMElement Prop_;
            TElXMLDOMElement Child;
            string Text = null;
            NotWritten = new ArrayList();
            try {
                Res = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "response"));
                PropStat = Doc.CreateElement(AppendPrefix("DAV:", "href"));
                PropStat.TextContent = SBWebDAVCommon.__Global.URLEncodeEx(URL);
                Res.AppendChild(PropStat);
                PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                Res.AppendChild(PropStat);
                Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                PropStat.AppendChild(Prop_);
                for (int i = 0; i < List.Count; i++) {
                    Prop = List[i] as TElWebDAVProperty;
                    Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                    Prop_.AppendChild(Child);
                    if (Privileges >= 0) {
                        // DAV:current-user-privilege-set needs bit 64 of Privileges and DAV:acl
                        // needs bit 32. Without the bit, the property goes to the 403 block and
                        // Read is never called. Example: Privileges 32 returns acl but denies
                        // current-user-privilege-set.
                        if (SBStrUtils.__Global.StringEquals(Prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(Prop.Name, "current-user-privilege-set") && (Privileges & 64) != 64) {
                            NotWritten.Add(Prop);
                            Prop_.RemoveChild(Child);
                            continue;
                        }
                        if (SBStrUtils.__Global.StringEquals(Prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(Prop.Name, "acl") && (Privileges & 32) != 32) {
                            NotWritten.Add(Prop);
                            Prop_.RemoveChild(Child);
                            continue;
                        }
                    }
                    // The privilege check runs before Read, so a denied property's read handler is
                    // not invoked at all.
                    if (!Prop.Read(URL, ref Text, Child, null)) {
                        NotWritten.Add(Prop);
                        Prop_.RemoveChild(Child);
                    } else if (!Prop.AsXML) {
                        if (SBStrUtils.__Global.StringEquals(Prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(Prop.Name, "displayname")) {
                            SBXMLUtils.__Global.AddTextToXMLElement(Text, Child);
                        } else {
                            Child.InnerXML = Text;
                        }
                    }
                }
                Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                Prop_.InnerXML = "HTTP/1.1 200 OK";
                PropStat.AppendChild(Prop_);
                if (NotWritten.Count > 0) {
                    PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                    Res.AppendChild(PropStat);
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                    PropStat.AppendChild(Prop_);
                    for (int i = 0; i < NotWritten.Count; i++) {
                        Prop = NotWritten[i] as TElWebDAVProperty;
                        Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                        Prop_.AppendChild(Child);
                    }
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                    Prop_.InnerXML = "HTTP/1.1 403 Forbidden";
                    PropStat.AppendChild(Prop_);
                }
                if (NotFound != null && NotFound.Count > 0) {
                    PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                    Res.AppendChild(PropStat);
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                    PropStat.AppendChild(Prop_);
                    for (int i = 0; i < NotFound.Count; i++) {
                        PropInfo = NotFound[i] as SBWebDAVCommon.TElWebDAVPropertyInfo;
                        Child = Doc.CreateElementNS(PropInfo.NS, AppendPrefix(PropInfo.NS, PropInfo.Name));
                        Prop_.AppendChild(Child);
                    }
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                    Prop_.InnerXML = "HTTP/1.1 404 Not Found";
                    PropStat.AppendChild(Prop_);
                }
            } finally {
                object NotWrittenObj = NotWritten;
                SBUtils.__Global.FreeAndNil(ref NotWrittenObj);
                NotWritten = (ArrayList) NotWrittenObj;
            }
            return Res;
        }

        /// <summary>
        /// Case-insensitive substring test on a property's text value. Example: a stored value of
        /// "Meeting Notes" and S of "NOTES" both lower to contain "notes", so the result is true.
        /// </summary>
        public bool PropertyContains(string URL, TElWebDAVProperty Prop, string S) {
            string Text = null;
            bool Res = false;
            // A property that cannot be read never matches.
            if (!Prop.Read(URL, ref Text))
                return Res;
            Text = SBStrUtils.__Global.StringToLower(Text);
            S = SBStrUtils.__Global.StringToLower(S);
            Res = SBStrUtils.__Global.StringIndexOf(Text, S) >= 0;
            return Res;
        }

        /// <summary>
        /// Builds the same response element as BuildPrivilegedPropResponse, with the same bit 64
        /// and bit 32 checks and the same 200, 403 and 404 blocks.
        /// </summary>
        public SBXMLCore.TElXMLDOMElement BuildPrivilegedReportResponse(SBXMLCore.TElXMLDOMDocument Doc, string URL, int Privileges, ArrayList List, ArrayList NotFound) {
            ArrayList NotWritten;
            TElWebDAVProperty Prop;
            SBWebDAVCommon.TElWebDAVPropertyInfo PropInfo;
            TElXMLDOMElement PropStat;
            TElXMLDOMElement Res;
            TElXMLDOMElement Prop_;
            TElXMLDOMElement Child;
            string Text = null;
            NotWritten = new ArrayList();
            try {
                Res = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "response"));
                PropStat = Doc.CreateElement(AppendPrefix("DAV:", "href"));
                PropStat.TextContent = SBWebDAVCommon.__Global.URLEncodeEx(URL);
                Res.AppendChild(PropStat);
                PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                Res.AppendChild(PropStat);
                Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                PropStat.AppendChild(Prop_);
                for (int i = 0; i < List.Count; i++) {
                    Prop = List[i] as TElWebDAVProperty;
                    Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                    Prop_.AppendChild(Child);
                    // A negative Privileges value skips both checks, so every property reaches
                    // Read.
                    if (Privileges >= 0) {
                        if (SBStrUtils.__Global.StringEquals(Prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(Prop.Name, "current-user-privilege-set") && (Privileges & 64) != 64) {
                            NotWritten.Add(Prop);
                            Prop_.RemoveChild(Child);
                            continue;
                        }
                        if (SBStrUtils.__Global.StringEquals(Prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(Prop.Name, "acl") && (Privileges & 32) != 32) {
                            NotWritten.Add(Prop);
                            Prop_.RemoveChild(Child);
                            continue;
                        }
                    }
                    // A Read failure sends the property to the 403 block, the same as a denied
                    // privilege.
                    if (!Prop.Read(URL, ref Text, Child, null)) {
                        NotWritten.Add(Prop);
                        Prop_.RemoveChild(Child);
                    } else if (!Prop.AsXML) {
                        if (SBStrUtils.__Global.StringEquals(Prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(Prop.Name, "displayname")) {
                            SBXMLUtils.__Global.AddTextToXMLElement(Text, Child);
                        } else {
                            Child.InnerXML = Text;
                        }
                    }
                }
                Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                Prop_.InnerXML = "HTTP/1.1 200 OK";
                PropStat.AppendChild(Prop_);
                if (NotWritten.Count > 0) {
                    PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                    Res.AppendChild(PropStat);
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                    PropStat.AppendChild(Prop_);
                    for (int i = 0; i < NotWritten.Count; i++) {
                        Prop = NotWritten[i] as TElWebDAVProperty;
                        Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                        Prop_.AppendChild(Child);
                    }
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                    Prop_.InnerXML = "HTTP/1.1 403 Forbidden";
                    PropStat.AppendChild(Prop_);
                }
                if (NotFound != null && NotFound.Count > 0) {
                    PropStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
                    Res.AppendChild(PropStat);
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                    PropStat.AppendChild(Prop_);
                    for (int i = 0; i < NotFound.Count; i++) {
                        PropInfo = NotFound[i] as SBWebDAVCommon.TElWebDAVPropertyInfo;
                        Child = Doc.CreateElementNS(PropInfo.NS, AppendPrefix(PropInfo.NS, PropInfo.Name));
                        Prop_.AppendChild(Child);
                    }
                    Prop_ = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                    Prop_.InnerXML = "HTTP/1.1 404 Not Found";
                    PropStat.AppendChild(Prop_);
                }
            } finally {
                object NotWrittenObj = NotWritten;
                SBUtils.__Global.FreeAndNil(ref NotWrittenObj);
                NotWritten = (ArrayList) NotWrittenObj;
            }
            return Res;
        }

        /// <summary>
        /// Builds a response for URL with status 507, an error element holding
        /// number-of-matches-within-limits, and an English responsedescription. Unlike the property
        /// builders it has no propstat.
        /// </summary>
        public TElXMLDOMElement BuildLimitedMatchesResponse(TElXMLDOMDocument Doc, string URL) {
            TElXMLDOMElement Res;
            TElXMLDOMElement Child;
            TElXMLDOMElement child2;
            Res = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "response"));
            Child = Doc.CreateElement(AppendPrefix("DAV:", "href"));
            Child.TextContent = SBWebDAVCommon.__Global.URLEncodeEx(URL);
            Res.AppendChild(Child);
            Child = Doc.CreateElement(AppendPrefix("DAV:", "status"));
            Child.TextContent = "HTTP/1.1 507 Insufficient Storage";
            Res.AppendChild(Child);
            // The error element is appended before its child is added; the Child variable is then
            // reused for the description.
            Child = Doc.CreateElement(AppendPrefix("DAV:", "error"));
            Res.AppendChild(Child);
            child2 = Doc.CreateElement(AppendPrefix("DAV:", "number-of-matches-within-limits"));
            Child.AppendChild(child2);
            Child = Doc.CreateElement(AppendPrefix("DAV:", "responsedescription"));
            Child.TextContent = "Only limited number of matching records were returned";
            Child.SetAttributeNS("http://www.w3.org/XML/1998/namespace", "lang", "en");
            Res.AppendChild(Child);
            return Res;
        }

        /// <summary>
        /// Writes new values in list order, pairing each property with the value at the same index
        /// in NewValues. The first protected property, or the first whose Write fails, stops the
        /// loop. Properties already written before it are not reverted by this method.
        /// </summary>
        public SBXMLCore.TElXMLDOMElement ApplyPropertyUpdates(SBXMLCore.TElXMLDOMDocument Doc, string URL, SBLists.ArrayList List, TElStringList NewValues) {
            TElWebDAVProperty Prop;
            TElXMLDOMElement Child;
            TElXMLDOMElement child2;
            int FailedIndex;
            TElXMLDOMElement Res = null;
            FailedIndex = -1;
            try {
                for (int Index = 0; Index < List.Count; Index++) {
                    Prop = List[Index] as TElWebDAVProperty;
                    // Protect is tested before Write, so a protected property is never written.
                    if (Prop.Protect || !Prop.Write(URL, NewValues[Index])) {
                        FailedIndex = Index;
                        break;
                    }
                }
            } finally {
                // The propstat is built in the finally block from FailedIndex alone.
                Res = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "propstat"));
                // When every write succeeded, all names go into one prop element with a single 200
                // status.
                if (FailedIndex == -1) {
                    child2 = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                    Res.AppendChild(child2);
                    for (int Index = 0; Index < List.Count; Index++) {
                        Prop = List[Index] as TElWebDAVProperty;
                        Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                        child2.AppendChild(Child);
                    }
                    Child = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                    Child.InnerXML = "HTTP/1.1 200 OK";
                    Res.AppendChild(Child);
                } else {
                    // On failure, each property gets its own prop element with its status inside
                    // it, including those written before the failing one.
                    for (int Index = 0; Index < List.Count; Index++) {
                        child2 = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
                        Res.AppendChild(child2);
                        Prop = List[Index] as TElWebDAVProperty;
                        Child = Doc.CreateElementNS(Prop.NS, AppendPrefix(Prop.NS, Prop.Name));
                        child2.AppendChild(Child);
                        Child = Doc.CreateElement(AppendPrefix("DAV:", "status"));
                        child2.AppendChild(Child);
                        // The failing property gets 403 if it is protected and 409 if Write
                        // returned false. Example: with three properties and index 1 failing, the
                        // statuses are 424, 409 and 424.
                        if (Index == FailedIndex) {
                            if ((List[FailedIndex] as TElWebDAVProperty).Protect) {
                                Child.InnerXML = "HTTP/1.1 403 Forbidden";
                            } else {
                                Child.InnerXML = "HTTP/1.1 409 Conflict";
                            }
                        } else {
                            Child.InnerXML = "HTTP/1.1 424 Failed Dependency";
                        }
                    }
                }
            }
            return Res;
        }

        /// <summary>
        /// Overwrites FCurrentFile from offset 0 with the stream's contents in 10240-byte chunks,
        /// adding each written chunk to FCurrentHash. Failures set a status code and return early;
        /// data already written stays in the file.
        /// </summary>
        public void WriteStreamToFile(Stream Strm) {
            byte[] Buffer = null;
            int Res;
            int OldLen;
            int WriteRes;
            int ErrorCode = 0;
            // The truncation size is the stream's full Length while reading starts at its current
            // position, so the stream is expected at its start. Both sizes are cast to int.
            Res = (int) Strm.Length;
            OldLen = (int) FFSAdapter.FileGetSize(FCurrentFile);
            // A longer existing file is cut to the new length first so no old tail remains; a
            // shorter one grows as chunks are written.
            if (OldLen > Res)
                FFSAdapter.FileSetSize(FCurrentFile, Res);
            FFSAdapter.FileSeek(FCurrentFile, 0, TSBFileSeekOrigin.sfsoBegin);
            SBUtils.__Global.SetLength(ref Buffer, 10240);
            do {
                // Read returns 0 at the end of the stream, which ends the loop.
                Res = Strm.Read(Buffer, 0, Buffer.Length);
                if (Res > 0) {
                    WriteRes = FFSAdapter.FileWrite(FCurrentFile, Buffer, 0, Res, ref ErrorCode);
                    // Adapter error code 103456 sets status 507 and an XML error body in FRespXML.
                    if (ErrorCode == 103456) {
                        DoStatusCode(507);
                        FRespXML = "<?xml version=\"1.0\"?><error xmlns=\"DAV:\"><quota-not-exceeded/></error>";
                        return;
                    }
                    // Any other error, or fewer bytes written than were read, sets status 500.
                    if (ErrorCode != 0 || (WriteRes != Res)) {
                        DoStatusCode(500);
                        return;
                    }
                    // The hash is updated only after a chunk is fully written, so it covers
                    // exactly the bytes now in the file.
                    FCurrentHash.Update(Buffer, 0, Res);
                }
            } while (Res > 0);
            SBUtils.__Global.ReleaseArray(ref Buffer);
        }
    }
}
