/*
 * Evaluates CardDAV and CalDAV query filters against parsed vCard and calendar data, and returns
 * whether an item matches. For contacts, EvaluateFilter combines property filters under an all-of
 * or any-of test through EvaluateSubFilter, which applies text matches and parameter filters to
 * the named property's values. For calendars, EvaluateFilter passes the top component filter to
 * EvaluateCompFilter, which recurses through nested components and property filters, with
 * EvaluatePropFilter and EvaluateParamFilter narrowing the test to properties and their
 * parameters. Text comparisons end in EvaluateTextMatch or EvaluateTextMatchSingle, which build a
 * collation for each call, free it afterwards, and turn any exception into a non-match. Each step
 * writes debug traces only when the global dumper exists and is not switched off.
 */
using System;
using System.Net.Sockets;
using SBUtils;
using SBConstants;
using SBSocket;

using SBX509;
using SBPEM;

using SBHTTPServer;
using SBHTTPCommon;

using SBDumper;
using SBMIME;
using SBVCard;
using SBWebDAVCommon;
using SBBaseClasses;
using SBWebDAV;

namespace SBWebDAVServer
{
/// <summary>
/// Contains methods and properties to implement server-side behaviours of WebDAV protocol.
/// </summary>
public partial class TElWebDAVServer : TElTransportControlBase
{
    #region Filter evaluation routines

    /// <summary> 
    /// Determines if the specified VCard matches the given CardDAV filter. 
    /// </summary> 
    protected internal bool EvaluateFilter(TElVCard VCard, TElWebDAVAddressBookRequest Filter)
    {
        // Tracing runs only when a global dumper is set and its level is not off, and the
        // evaluation below never reads anything it writes.
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
        {
            if (Filter != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "BuildCompPropList", "Filter Filters Count: " + SBStrUtils.__Global.IntToStr(Filter.Filters.Count));

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "BuildCompPropList", "Filter Test: " + SBStrUtils.__Global.IntToStr((int) Filter.Test));
            }

            if (VCard != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "BuildCompPropList", "VCard Name: " + VCard.Name);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "BuildCompPropList", "VCard FullPath: " + VCard.FullPath);
            }
        }

        // An address-book filter with no property filters matches every card, before Test is even
        // looked at.
        if (Filter.Filters.Count == 0)
            return true;

        // Seeds the answer for a loop that ends without an early return. Under all-of, every
        // subfilter passed, so the answer is true. Under any-of, none matched, so it is false. A
        // Test value that is neither makes the loop do nothing, and the result stays false.
        bool result = Filter.Test == TSBWebDAVFilterTest.wdtAllOf;
        
        int i, max_i = Filter.Filters.Count - 1;
        for (i = 0; i <= max_i; i++)
        {
            // The as cast yields null for an entry that is not a CardDAV property filter, and that
            // null is passed on to EvaluateSubFilter unchanged.
            TElCardDavPropFilter subfilter = Filter.Filters[i] as TElCardDavPropFilter;

            if (Filter.Test == TSBWebDAVFilterTest.wdtAnyOf)
            {
                // Any-of returns at the first matching property filter. With filters on EMAIL and
                // TEL and only TEL satisfied, the EMAIL test fails, the loop moves on, and TEL
                // returns true.
                if (EvaluateSubFilter(VCard, subfilter))
                    return true;
            }
            else if (Filter.Test == TSBWebDAVFilterTest.wdtAllOf)
            {
                // All-of returns false at the first failing property filter, so later filters are
                // never evaluated.
                if (!EvaluateSubFilter(VCard, subfilter))
                    return false;
            }
        }

        return result;
    }
    
    /// <summary> 
    /// Determines if the specified VCalendar matches the given CalDAV filter. 
    /// </summary> 
    protected internal bool EvaluateFilter(TElVCalendar VCal, TElWebDAVCalendarRequest Filter)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
        {
            if (Filter.CompFilter != null)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateFilter", "Filter CompFilter: NOT NULL");
            else
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateFilter", "Filter CompFilter: NULL");
        }

        bool result;
        
        // A calendar request without a component filter matches any calendar. Otherwise the whole
        // calendar object is passed as the starting section for the recursive walk.
        if (Filter.CompFilter != null)
            result = EvaluateCompFilter(VCal, Filter.CompFilter);
        else
            result = true;

        return result;
    }

    /// <summary> 
    /// Determines if the specified VCalendarSection matches the given CalDAV component filter. 
    /// </summary> 
    protected internal bool EvaluateCompFilter(TElDirInfo Section, TElCalDAVCompFilter Filter)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
        {
            if (Filter != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateCompFilter", "Filter Name: " + Filter.Name);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateCompFilter", "Filter Empty: " + SBUtils.__Global.SBBoolToStr(Filter.Empty));
                
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateCompFilter", "Filter SubFilters Count: " + SBStrUtils.__Global.IntToStr(Filter.SubFilters.Count));
            }
            
            if (Section != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateCompFilter", "Section Name: " + Section.Name);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateCompFilter", "Section FullPath: " + Section.FullPath);
            }
        }

        bool result = false;
        
        // A name other than VCALENDAR is looked up as a child section of the current one. Because
        // the recursive call below passes the section already found, each nesting level descends
        // one step: a VEVENT filter finds VEVENT under the calendar, and a VALARM filter inside it
        // looks under that VEVENT. A VCALENDAR filter keeps the section it was given.
        if (!SBStrUtils.__Global.StringEquals(Filter.Name, "VCALENDAR"))
            Section = Section.SectionByName(Filter.Name);
        
        // The section must exist and carry the filter's name. For VCALENDAR this is the only check
        // that the object passed in is a calendar at all.
        if (Section == null || !SBStrUtils.__Global.StringEquals(Filter.Name, Section.Name))
            return result;
        
        // An empty component filter only asks that the component exist, so it matches as soon as
        // the name check has passed.
        if (Filter.Empty)
        {
            result = true;
            return result;
        }
        
        // The time range is tested on the section before any subfilter, and a miss ends evaluation
        // with false.
        if (Filter.TimeRange != null)
        {
            result = EvaluateTimeRange(Section, Filter.TimeRange);

            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateCompFilter", "Result: " + SBUtils.__Global.SBBoolToStr(result));

            if (!result)
                return result;
        }

        // Subfilters combine with logical AND, and the first false result returns. A non-empty
        // filter with neither a time range nor subfilters keeps the initial false and does not
        // match. An entry of any other type leaves result at its previous value.
        int i, max_i = Filter.SubFilters.Count - 1;
        for (i = 0; i <= max_i; i++)
        {
            if (Filter.SubFilters[i] is TElCalDavPropFilter)
            {
                TElCalDavPropFilter PropFilter = Filter.SubFilters[i] as TElCalDavPropFilter;
                result = EvaluatePropFilter(Section, PropFilter);
            }
            else if (Filter.SubFilters[i] is TElCalDAVCompFilter)
            {
                TElCalDAVCompFilter CompFilter = Filter.SubFilters[i] as TElCalDAVCompFilter;
                // The child component filter is resolved relative to this section, not the
                // calendar root.
                result = EvaluateCompFilter(Section, CompFilter);
            }

            if (!result)
                return result;
        }

        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateCompFilter", "Result: " + SBUtils.__Global.SBBoolToStr(result));

        return result;
    }

    /// <summary> 
    /// Determines if the specified VCalendarSection matches the given CalDAV property filter. 
    /// </summary> 
    protected internal bool EvaluatePropFilter(TElDirInfo Section, TElCalDavPropFilter Filter)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
        {
            if (Filter != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluatePropFilter", "Filter Name: " + Filter.Name);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluatePropFilter", "Filter Empty: " + SBUtils.__Global.SBBoolToStr(Filter.Empty));

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluatePropFilter", "Filter IsNotDefined: " + SBUtils.__Global.SBBoolToStr(Filter.IsNotDefined));
            }

            if (Section != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluatePropFilter", "Section Name: " + Section.Name);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluatePropFilter", "Section FullPath: " + Section.FullPath);
            }
        }

        bool result = false;
        // The list holds every instance of the named property in this section, or is null when the
        // section has none.
        TElDirInfoPropertiesList PropList = Section[Filter.Name];
        
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff && PropList == null)
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluatePropFilter", "PropList: NULL");

        // An empty property filter on an existing property matches without further tests. On a
        // missing property it falls through to the checks below.
        if (PropList != null && Filter.Empty)
        {
            result = true;
            return result;
        }
        
        // Is-not-defined matches only when the property is absent, whatever else the filter
        // carries.
        if (Filter.IsNotDefined)
        {
            result = (PropList == null);
            return result;
        }

        // From here on a missing property fails every kind of test.
        if (PropList == null)
            return result;
        
        // Every instance of the property must pass every parameter filter, and a single failure
        // returns false. For example, if one of two ATTENDEE lines fails a parameter filter, the
        // whole property filter fails even though the other one passed.
        int i, max_i = PropList.SubPropertyCount - 1;
        for (i = 0; i <= max_i; i++)
        {
            TElDirInfoProperty Prop = PropList[i];

            int j, max_j = Filter.SubFilters.Count - 1;
            for (j = 0; j <= max_j; j++)
            {
                // The as cast gives null for entries that are not CalDAV parameter filters.
                TElCalDavParamFilter ParamFilter = Filter.SubFilters[j] as TElCalDavParamFilter;

                if (!EvaluateParamFilter(Prop, ParamFilter))
                    return result;
            }
        }

        // A non-empty, defined property filter may carry a time range or a text match. The time
        // range takes precedence when both are set. With neither, the passed parameter checks
        // alone decide, and the property matches.
        if (Filter.TimeRange != null)
            result = EvaluateTimeRange(PropList, Filter.TimeRange);
        else if (Filter.TextMatch != null)
            result = EvaluateTextMatch(PropList, Filter.TextMatch);
        else
            result = true;

        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluatePropFilter", "Result: " + SBUtils.__Global.SBBoolToStr(result));

        return result;
    }

    /// <summary> 
    /// Determines if the specified VCalendarProperty matches the given CalDAV parameter filter. 
    /// </summary> 
    protected internal bool EvaluateParamFilter(TElDirInfoProperty Prop, TElCalDavParamFilter ParamFilter)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff && ParamFilter != null)
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "ParamFilter Name: " + ParamFilter.Name);

            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "ParamFilter Empty: " + SBUtils.__Global.SBBoolToStr(ParamFilter.Empty));

            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "ParamFilter IsNotDefined: " + SBUtils.__Global.SBBoolToStr(ParamFilter.IsNotDefined));
        }

        TElDirInfoAttribute Attr;
        bool result = false;
        // The parameter is looked up by name on this one property instance, and Attr is null when
        // the parameter is absent.
        Attr = Prop.AttributeByName(ParamFilter.Name);

        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff && Attr == null)
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "Attr: NULL");

        // Uses the same precedence as property filters. An empty filter matches a present
        // parameter, and is-not-defined matches an absent one.
        if (Attr != null && ParamFilter.Empty)
        {
            result = true;
            return result;
        }

        if (ParamFilter.IsNotDefined)
        {
            result = (Attr == null);
            return result;
        }

        // Without a text match, a filter that is neither empty nor is-not-defined leaves result
        // false. An absent parameter that reaches the text match arrives as a null attribute, and
        // the exception handler in EvaluateTextMatchSingle turns it into false.
        if (ParamFilter.TextMatch != null)
            result = EvaluateTextMatchSingle(Attr, ParamFilter.TextMatch);

        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "Result: " + SBUtils.__Global.SBBoolToStr(result));

        return result;
    }

    /// <summary> 
    /// Determines if the specified VCardProperty matches the given CardDAV parameter filter. 
    /// </summary> 
    protected internal bool EvaluateParamFilter(TElDirInfoPropertiesList PropList, TElCardDavParamFilter ParamFilter)
    {
        TElDirInfoProperty Prop;
        TElDirInfoAttribute Attr;
        int i, max_i;

        // Lists every instance's name and value before evaluation, so the cost of this trace grows
        // with the property count.
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
        {
            if (PropList != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "PropList: " + SBStrUtils.__Global.IntToStr(PropList.SubPropertyCount));
                
                max_i = PropList.SubPropertyCount - 1;
                for (i = 0; i <= max_i; i++)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "Name: " + PropList[i].Name);

                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "Value: " + PropList[i].Value);
                }                
            }
            
            if (ParamFilter != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "SubFilter Name: " + ParamFilter.Name);
              
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "SubFilter FullPath: " + ParamFilter.FullPath);
              
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "SubFilter Empty: " + SBUtils.__Global.SBBoolToStr(ParamFilter.Empty));

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateParamFilter", "SubFilter IsNotDefined: " + SBUtils.__Global.SBBoolToStr(ParamFilter.IsNotDefined));
            }
        }

        bool result = false;

        // The card variant walks every instance of the property and succeeds on the first one
        // whose parameter satisfies the filter. The CalDAV property filter instead requires all
        // instances to pass. An empty list returns false.
        max_i = PropList.SubPropertyCount - 1;
        for (i = 0; i <= max_i; i++)
        {
            Prop = PropList[i];

            Attr = Prop.AttributeByName(ParamFilter.Name);
            // An empty filter returns true at the first instance that carries the parameter.
            // Instances without it move on to the checks below.
            if (Attr != null && ParamFilter.Empty)
            {
                result = true;
                return result;
            }

            // Is-not-defined returns at the first instance examined, so only that instance's
            // parameter decides. If the first TEL has no TYPE and the second has one, the result
            // is still true.
            if (ParamFilter.IsNotDefined)
            {
                result = (Attr == null);
                return result;
            }

            // With no text match, result stays false through every instance. A missing parameter
            // that reaches the text match yields false through that method's exception handler.
            if (ParamFilter.TextMatch != null)
                result = EvaluateTextMatchSingle(Attr, ParamFilter.TextMatch);

            // A false outcome moves on to the next instance, so only a match ends the loop early.
            if (result)
                return result;
        }

        return result;
    }

    /// <summary> 
    /// Determines if the specified VCard matches the given CardDAV SubFilter. 
    /// </summary> 
    protected internal bool EvaluateSubFilter(TElVCard VCard, TElCardDavPropFilter SubFilter)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff && SubFilter != null)
        {
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateSubFilter", "SubFilter Name: " + SubFilter.Name);

            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateSubFilter", "SubFilter Test: " + SBStrUtils.__Global.IntToStr((int) SubFilter.Test));

            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateSubFilter", "SubFilter SubFilterCount: " + SBStrUtils.__Global.IntToStr(SubFilter.SubFilterCount));

            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateSubFilter", "SubFilter IsNotDefined: " + SBUtils.__Global.SBBoolToStr(SubFilter.IsNotDefined));
        }

        // Gets all instances of the named property on the card, or null when the card lacks it.
        TElDirInfoPropertiesList PropList = VCard[SubFilter.Name];
        TElWebDAVFilter TFilter;
        TElWebDAVTextMatchFilter TextMatch;
        TElCardDavParamFilter ParamFilter;
        int i, max_i;
        bool result;

        // A missing property matches only if the filter asks for it to be undefined. A present
        // property goes on to the subfilter checks whatever IsNotDefined says.
        if (PropList == null)
        {
            result = SubFilter.IsNotDefined;
            return result;
        }

        // A present property with no sub-tests matches.
        if (SubFilter.SubFilterCount == 0)
        {
            result = true;
            return result;
        }

        // Seeded the same way as in the card-level EvaluateFilter: true survives an all-of loop
        // with no failures, and false survives an any-of loop with no hits.
        result = SubFilter.Test == TSBWebDAVFilterTest.wdtAllOf;

        max_i = SubFilter.SubFilterCount - 1;
        for (i = 0; i <= max_i; i++)
        {
            TFilter = SubFilter[i];
            // Text matches compare against the values of all instances of the property, and
            // parameter filters examine all instances.
            if (TFilter is TElWebDAVTextMatchFilter)
            {
                TextMatch = TFilter as TElWebDAVTextMatchFilter;
                if (SubFilter.Test == TSBWebDAVFilterTest.wdtAnyOf)
                {
                    if (EvaluateTextMatch(PropList, TextMatch))
                    {
                        result = true;
                        return result;
                    }
                }
                else if (SubFilter.Test == TSBWebDAVFilterTest.wdtAllOf)
                {
                    if (!EvaluateTextMatch(PropList, TextMatch))
                    {
                        result = false;
                        return result;
                    }
                }
            }
            else if (TFilter is TElCardDavParamFilter)
            {
                ParamFilter = TFilter as TElCardDavParamFilter;
                if (SubFilter.Test == TSBWebDAVFilterTest.wdtAnyOf)
                {
                    if (EvaluateParamFilter(PropList, ParamFilter))
                    {
                        result = true;
                        return result;
                    }
                }
                else if (SubFilter.Test == TSBWebDAVFilterTest.wdtAllOf)
                {
                    if (!EvaluateParamFilter(PropList, ParamFilter))
                    {
                        result = false;
                        return result;
                    }
                }
            }
            else
            {
                // Any other filter type aborts the whole evaluation with an exception instead of
                // counting as a mismatch.
                throw new EElWebDAVError("Filter type is not supported");
            }            
        }

        return result;
    }

    /// <summary> 
    /// Matches the values of the specified property list against the text match filter. 
    /// </summary> 
    protected internal bool EvaluateTextMatch(TElDirInfoPropertiesList PropList, TElWebDAVTextMatchFilter TextMatch)
    {
        TElWebDAVCollation Coll;
        int i, max_i;

        // Traces every value in the list plus all text-match settings before comparing.
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
        {
            if (PropList != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "PropList: " + SBStrUtils.__Global.IntToStr(PropList.SubPropertyCount));
                
                max_i = PropList.SubPropertyCount - 1;
                for (i = 0; i <= max_i; i++)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "Name: " + PropList[i].Name);

                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "Value: " + PropList[i].Value);
                }                
            }

            if (TextMatch != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "TextMatch Collation: " + SBStrUtils.__Global.IntToStr((int) TextMatch.Collation));

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "TextMatch MatchType: " + SBStrUtils.__Global.IntToStr((int) TextMatch.MatchType));

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "TextMatch Value: " + TextMatch.Value);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "TextMatch NegateCondition: " + SBUtils.__Global.SBBoolToStr(TextMatch.NegateCondition));
            }
        }

        bool result = false;
        try
        {
            // The collation is created from the filter's setting for this call only and freed in
            // the finally block below, including when a comparison throws.
            Coll = TElWebDAVCollation.CreateInstance(TextMatch.Collation);
            try
            {
                max_i = PropList.SubPropertyCount - 1;
                for (i = 0; i <= max_i; i++)
                {
                    // Each value is tested against the filter text, and result accumulates with
                    // OR. An unrecognized match type leaves it unchanged for that value.
                    switch (TextMatch.MatchType)
                    {
                        case TSBWebDAVFilterTextMatchType.wdfmContains:
                            result |= (Coll.IndexOf(PropList[i].Value, TextMatch.Value) >= 0);
                            break;
                        case TSBWebDAVFilterTextMatchType.wdfmEquals:
                            result |= Coll.Equals(PropList[i].Value, TextMatch.Value);
                            break;
                        case TSBWebDAVFilterTextMatchType.wdfmStartsWith:
                            result |= Coll.StartsWith(PropList[i].Value, TextMatch.Value);
                            break;
                        case TSBWebDAVFilterTextMatchType.wdfmEndsWith:
                            result |= Coll.EndsWith(PropList[i].Value, TextMatch.Value);
                            break;
                    }
                    // The loop stops at the first value that matches, so later values are not
                    // compared.
                    if (result)
                        break;
                }

                // Negation applies to the combined result, so a negated filter means no value
                // matches. With values Smith and Jones and contains mit, the result is true and
                // negation turns it false. With xyz, nothing matches and negation gives true.
                if (TextMatch.NegateCondition)
                    result = !result;
            }                
            finally
            {
                // FreeAndNil takes an object reference by ref, so the collation is first copied
                // into an object-typed local.
                object CollRef = Coll;
                SBUtils.__Global.FreeAndNil(ref CollRef);
            }
        }
        catch (Exception E)
        {
            // Any exception from creating the collation or comparing, including a null list or
            // filter, is logged and reported as no match. Negation is not applied on this path.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
                SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", E);

            result = false;
            return result;
        }

        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatch", "Result: " + SBUtils.__Global.SBBoolToStr(result));

        return result;    
    }

    /// <summary> 
    /// Matches the specified string value against the text match filter 
    /// </summary> 
    protected internal bool EvaluateTextMatchSingle(TElDirInfoAttribute Attr, TElWebDAVTextMatchFilter TextMatch)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
        {
            if (Attr != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", "Attr Name: " + Attr.Name);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", "Attr Value: " + Attr.Value);
            }
            
            if (TextMatch != null)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", "TextMatch Collation: " + SBStrUtils.__Global.IntToStr((int) TextMatch.Collation));

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", "TextMatch MatchType: " + SBStrUtils.__Global.IntToStr((int) TextMatch.MatchType));

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", "TextMatch Value: " + TextMatch.Value);

                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", "TextMatch NegateCondition: " + SBUtils.__Global.SBBoolToStr(TextMatch.NegateCondition));
            }
        }

        TElWebDAVCollation Coll;       
        bool result = false;
        try
        {
            // The collation has the same lifetime as in EvaluateTextMatch, but there is one value
            // and no loop.
            Coll = TElWebDAVCollation.CreateInstance(TextMatch.Collation);
            try
            {
                // Since result starts false, each or-assignment here simply stores the single
                // comparison's outcome.
                switch (TextMatch.MatchType)
                {
                    case TSBWebDAVFilterTextMatchType.wdfmContains:
                        result |= (Coll.IndexOf(Attr.Value, TextMatch.Value) >= 0);
                        break;
                    case TSBWebDAVFilterTextMatchType.wdfmEquals:
                        result |= Coll.Equals(Attr.Value, TextMatch.Value);
                        break;
                    case TSBWebDAVFilterTextMatchType.wdfmStartsWith:
                        result |= Coll.StartsWith(Attr.Value, TextMatch.Value);
                        break;
                    case TSBWebDAVFilterTextMatchType.wdfmEndsWith:
                        result |= Coll.EndsWith(Attr.Value, TextMatch.Value);
                        break;
                }

                // Negation inverts the one comparison. An equals filter on value WORK against WORK
                // gives true, and negated gives false.
                if (TextMatch.NegateCondition)
                    result = !result;
            }
            finally
            {
                object CollRef = Coll;
                SBUtils.__Global.FreeAndNil(ref CollRef);
            }
        }
        catch (Exception E)
        {
            // A null attribute makes the Value access above throw, so an absent parameter lands
            // here and is reported as false, with negation skipped.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
                SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", E);

            result = false;
            return result;
        }

        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
            SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", nameof(TElWebDAVServer), "EvaluateTextMatchSingle", "Result: " + SBUtils.__Global.SBBoolToStr(result));

        return result;    
    }

    #endregion
}
}
