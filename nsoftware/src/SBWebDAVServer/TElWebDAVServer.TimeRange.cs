/*
 * Evaluates CalDAV time-range filters against parsed iCalendar data, checks dates against
 * configured limits, counts attendees and answers the principal-property-set report for
 * TElWebDAVServer. The two EvaluateTimeRange overloads test TimeRange.Start and End_ against
 * either a list of date values or a whole component (VEVENT, VTODO, VJOURNAL, VFREEBUSY, VALARM).
 * They convert values with CalDAVTimeToDateTime or GetDateTimeProperty and derive end times with
 * ParseCalDAVDuration and CalcDateTime. CheckDateTimeLimits and GetAttendeeCount walk a TElDirInfo
 * tree recursively through its sub-sections. The report handler reads the current request and
 * principal from FCurrentRequest and FPrincipal, calls the ACL and owner/group handlers, and
 * writes multistatus XML to FResponse.
 */
using System;

using SBUtils;
using SBSharedResource;
using SBStringList;
using SBHTTPSServer;
using SBXMLCore;
using SBWebDAVCommon;
using SBLists;
using SBVCard;
using SBWebDAVConstants;
using SBBaseClasses;
using SBRecurrence;

using SBHTTPCommon;

using SBXMLUtils;    
using SBConstants;
using SBStrUtils;
using SBXMLCharsets;

namespace SBWebDAVServer {
public partial class TElWebDAVServer : TElTransportControlBase {

  /// <summary>
  /// Returns true as soon as one sub-property value, converted with CalDAVTimeToDateTime, falls in
  /// the half-open window Start &lt;= value &lt; End_, and an empty list returns false. For
  /// example, with a range of 10:00–12:00 and values 09:00 and 11:00, the first value misses and
  /// the second matches, which ends the loop.
  /// </summary>
  protected internal bool EvaluateTimeRange(TElDirInfoPropertiesList PropList, TElWebDAVTimeRangeBase TimeRange) {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone) && (TimeRange != null)) {
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", "TimeRange Start: " + SBUtils.__Global.DateTimeToString(TimeRange.Start));
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", "TimeRange End: " + SBUtils.__Global.DateTimeToString(TimeRange.End_));
      }
      String sValue; 
      DateTime datetime; 
      Int32 intI;
      Boolean bResult = false;
      for (intI = 0; intI <= PropList.SubPropertyCount-1; intI ++) {
          sValue = PropList[intI].Value;
          if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)) {
              SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", "SubProperties Value: " + sValue);
          }
          datetime = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(sValue);
          bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, datetime) <= 0) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, datetime) > 0);
          if (bResult) {
              break;
          }
      }
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone))
      {
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", "Result: " + SBUtils.__Global.SBBoolToStr(bResult));
      }
      return bResult;
  }

  /// <summary>
  /// Decides whether one iCalendar component overlaps TimeRange, choosing the rule by Section.Name.
  /// Names other than VEVENT, VTODO, VJOURNAL, VFREEBUSY and VALARM give false. Section must be
  /// non-null, because its Name is read outside the logging guard. A rejected duration or period,
  /// or an exception that DefaultExceptionHandler does not ask to rethrow, ends the method with
  /// false.
  /// </summary>
  protected internal bool EvaluateTimeRange(TElDirInfo Section, TElWebDAVTimeRangeBase TimeRange) {
      TElDirInfoPropertiesList Prop;
      TElDirInfoProperty DirInfoProperty;
      TElDirInfo Parent;
      TElDirInfoAttribute DirInfoAttribute;
      String sRelated;
      DateTime dtValueDate, dtStartDate, dtEndDate, dtDueDate, dtCompletedDate, dtCreatedDate, dtStart, dtEnd;
      Boolean bResult, bStartDefined, bEndDefined, bDueDefined, bCompletedDefined, bCreatedDefined,
          bDurationDefined, bRepeatDefined, bDefaultTimeZone, bRelatedDefined, bDurationNotZero;
      Int32 iIndex, iDurationMinutes, iDurationHours, iDurationDays, iDurationWeeks, iDurationSeconds, 
          iRepeatWeeks, iRepeatMinutes, iRepeatHours, iRepeatDays, iRepeatSeconds, 
          iTriggerWeeks, iTriggerDays, iTriggerHours, iTriggerMinutes, iTriggerSeconds, iRepeat;
      Boolean bDurationNegative, bRepeatNegative, bNegative;

      dtEnd = new DateTime();
      dtStart = new DateTime();
      dtDueDate = new DateTime();
      dtCompletedDate = new DateTime();
      dtCreatedDate = new DateTime();
      dtStartDate = new DateTime();
      dtEndDate = new DateTime();
      dtValueDate = new DateTime();
      bDefaultTimeZone = false;
      iDurationMinutes = 0;
      iDurationHours = 0; 
      iDurationDays = 0;
      iDurationWeeks = 0;
      iDurationSeconds = 0;
      iRepeatWeeks = 0;
      iRepeatMinutes = 0; 
      iRepeatHours = 0;
      iRepeatDays = 0;
      iRepeatSeconds = 0;
      iTriggerWeeks = 0;
      iTriggerDays = 0;
      iTriggerHours = 0;
      iTriggerMinutes = 0;
      iTriggerSeconds = 0;
      bDurationNegative = false;
      bRepeatNegative = false;
      bNegative = false;
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)) {
          if (Section != null) {
              SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", "Section Name: " + Section.Name);
          }
          if (TimeRange != null) {
              SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", "TimeRange Start: " + SBUtils.__Global.DateTimeToString(TimeRange.Start));
              SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", "TimeRange End: " + SBUtils.__Global.DateTimeToString(TimeRange.End_));
          }
      }
      bResult = false;
      bDurationNotZero = false;
      // DTEND is converted with CalDAVTimeToDateTime. DTSTART goes through GetDateTimeProperty,
      // which also sets bDefaultTimeZone; that flag later chooses between an instant test and a
      // one-day window.
      if (SBStrUtils.__Global.StringEquals(Section.Name, "VEVENT")) {
          // Поиск DTEND
          Prop = Section["DTEND"];
          if (bEndDefined = (Prop != null) && (Prop.IsSingle)) {
              dtEnd = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Prop.SingleProperty.Value);
          }
          Prop = Section["DURATION"];
          // A DURATION that ParseCalDAVDuration rejects ends the method with false. A DURATION
          // that throws is only logged and is treated as zero length.
          if (bDurationDefined = (Prop != null) && (Prop.IsSingle)) {
              try {
                  if (!ParseCalDAVDuration(Prop.SingleProperty.Value, ref bDurationNegative, 
                      ref iDurationWeeks, ref iDurationDays, ref iDurationHours, ref iDurationMinutes, 
                      ref iDurationSeconds)) {
                      return bResult;
                  }
                  // Any positive field makes the duration count as non-zero; the sign flag is not
                  // consulted here.
                  bDurationNotZero = ((iDurationWeeks > 0) || (iDurationDays > 0) || (iDurationHours > 0) || 
                      (iDurationMinutes > 0) || (iDurationSeconds  > 0));
              }
              catch(Exception E) {
                  if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)) {
                      SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "EvaluateTimeRange", E);
                  }
                  bDurationNotZero = false;
              }
          }
          bDefaultTimeZone = false;
          try {
              Prop = Section["DTSTART"];
              if (bStartDefined = (Prop != null) && (Prop.IsSingle)) {
                  dtStart = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
          }
          catch(Exception E) {
              // DefaultExceptionHandler decides the outcome: when it returns true the exception is
              // rethrown, otherwise the event does not match.
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                  throw;
              }
              return bResult;
          }
          // Every VEVENT rule below needs DTSTART, so an event without it does not match.
          if (!bStartDefined) {
              return bResult;
          }
          if ((bEndDefined) && (!bDurationDefined) && (!bDurationNotZero)) {
              // Overlap test with exclusive bounds: for a range of 10:00–12:00 and an event of
              // 12:00–13:00, 10:00 < 13:00 holds but 12:00 > 12:00 fails, so there is no match.
              // When both DTEND and DURATION are present, none of these branches matches and the
              // result stays false.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtEnd) < 0) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
          else if ((!bEndDefined) && (bDurationDefined) && (bDurationNotZero)) {
              // The end is derived by CalcDateTime from DTSTART and the parsed duration. With a
              // range of 10:00–12:00, DTSTART 11:00 and PT2H, the end is 13:00, so 10:00 < 13:00
              // and 12:00 > 11:00 give a match.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, 
                  CalcDateTime(
                      dtStart,
                      bDurationNegative, 
                      iDurationWeeks, 
                      iDurationDays, 
                      iDurationHours, 
                      iDurationMinutes, 
                      iDurationSeconds)) < 0) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
          else if ((!bEndDefined) && (bDurationDefined) && (!bDurationNotZero)) {
              // A zero-length duration reduces the event to the instant DTSTART, tested as Start
              // <= DTSTART < End_.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtStart) <= 0) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
          else if ((!bEndDefined) && (!bDurationDefined) && (!bDurationNotZero) && (bDefaultTimeZone)) {
              // With neither DTEND nor DURATION, a DTSTART for which bDefaultTimeZone came back
              // true is tested as a single instant.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtStart) <= 0) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
          else if ((!bEndDefined) && (!bDurationDefined) && (!bDurationNotZero) && (!bDefaultTimeZone)) {
              // Otherwise the event spans one day from DTSTART. For example, a DTSTART at midnight
              // matches a range starting at 18:00 that day, because 18:00 is before DTSTART plus
              // one day.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, SBUtils.__Global.DateTimeAddDays(dtStart, 1)) < 0) && 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
      }
      else if (SBStrUtils.__Global.StringEquals(Section.Name, "VTODO")) {
          // Если определено свойство DTSTART
          Prop = Section["DTSTART"];
          // Unlike the VEVENT case, DTSTART, COMPLETED and CREATED are converted with
          // CalDAVTimeToDateTime, and only DUE goes through GetDateTimeProperty with exception
          // handling. A DURATION that fails to parse ends the method with false.
          if (bStartDefined = (Prop != null) && (Prop.IsSingle)) {
              // Вычислить дату и время начала
              dtStart = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Prop.SingleProperty.Value);
          }
          // Если определено свойство DURATION 
          Prop = Section["DURATION"];
          if (bDurationDefined = (Prop != null) && (Prop.IsSingle)) {
              // Rазбор строки продолжительности
              if (!ParseCalDAVDuration(Prop.SingleProperty.Value, ref bDurationNegative, 
                  ref iDurationWeeks, ref iDurationDays, ref iDurationHours, ref iDurationMinutes, 
                  ref iDurationSeconds)) {
                  return bResult;
              }
          }
          // Если  определено свойство DUE
          Prop = Section["DUE"];
          if (bDueDefined = (Prop != null) && (Prop.IsSingle)) {
              // Вычислить дату и время окончания
              try {
                  dtDueDate = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
              catch(Exception E) {
                  if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                      throw;
                  }
                  return bResult;
              }
          }
          // Если определено свойство COMPLETED
          Prop = Section["COMPLETED"];
          if (bCompletedDefined = (Prop != null) && (Prop.IsSingle)) {
              // Вычислить дату и время завершения
              dtCompletedDate = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Prop.SingleProperty.Value);
          }
          // Если определено свойство CREATED
          Prop = Section["CREATED"];
          if (bCreatedDefined = (Prop != null) && (Prop.IsSingle)) {
              // Вычислить дату и время создания
              dtCreatedDate = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Prop.SingleProperty.Value);
          }
          // Варианты оценки свойств компонента
          if ((bStartDefined) && (bDurationDefined) && (!bDueDefined)) {
              // With DTSTART and DURATION but no DUE, the range must begin no later than DTSTART
              // plus the duration. It must also end after DTSTART, or at or after that computed
              // end. Combinations such as DURATION without DTSTART, or DURATION together with DUE,
              // reach no branch and give false.
              bResult = (
                      SBUtils.__Global.DateTimeCompare(TimeRange.Start, 
                         CalcDateTime(
                             dtStart,
                             bDurationNegative,
                             iDurationWeeks,
                             iDurationDays,
                             iDurationHours,
                             iDurationMinutes,
                             iDurationSeconds)) <= 0) &&
                      ((SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0) ||
                          (SBUtils.__Global.DateTimeCompare(TimeRange.End_, 
                             CalcDateTime(
                                 dtStart,
                                 bDurationNegative,
                                 iDurationWeeks,
                                 iDurationDays,
                                 iDurationHours,
                                 iDurationMinutes,
                                 iDurationSeconds)) >= 0));
          }
          else if ((bStartDefined) && (!bDurationDefined) && (bDueDefined)) {
              // With DTSTART and DUE, each bound test is widened by an OR. For example, with
              // DTSTART 09:00, DUE 11:00 and a range of 10:00–10:30, both 10:00 < 11:00 and 10:30
              // > 09:00 hold, so the to-do matches.
              bResult = ((SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtDueDate) < 0) || 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtStart) <= 0)) && 
                  ((SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0) || 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtDueDate) >= 0));
          }
          else if ((bStartDefined) && (!bDurationDefined) && (!bDueDefined)) {
              // With only DTSTART, the to-do is the instant DTSTART, tested as Start <= DTSTART <
              // End_.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtStart) <= 0) && 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
          else if ((!bStartDefined) && (!bDurationDefined) && (bDueDefined)) {
              // With only DUE, the to-do matches when Start < DUE and End_ >= DUE, so here the end
              // bound is inclusive.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtDueDate) < 0) && 
                  !(SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtDueDate) < 0);
          }
          else if ((!bStartDefined) && (!bDurationDefined) && (!bDueDefined)) {
              if ((bCompletedDefined) && (bCreatedDefined)) {
                  // With none of DTSTART, DURATION and DUE present, CREATED and COMPLETED decide,
                  // and both ends are inclusive in these tests.
                  bResult = ((SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtCreatedDate) <= 0) || 
                      (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtCompletedDate) <= 0)) && 
                      ((SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtCreatedDate) >= 0) || 
                      (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtCompletedDate) >= 0));
              }
              else if ((bCompletedDefined) && (!bCreatedDefined)) {
                  // With only COMPLETED, the test is Start <= COMPLETED <= End_.
                  bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtCompletedDate) <= 0) && 
                      !(SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtCompletedDate) < 0);
              }
              else if ((!bCompletedDefined) && (bCreatedDefined)) {
                  // With only CREATED, any range ending after CREATED matches, whatever its start.
                  bResult = SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtCreatedDate) > 0;
              }
              else if ((!bCompletedDefined) && (!bCreatedDefined)) {
                  // A to-do with none of these date properties matches every range.
                  bResult = true;
              }
          }
      }
      else if (SBStrUtils.__Global.StringEquals(Section.Name, "VJOURNAL")) {
          // The journal entry is judged by DTSTART alone. As in the VEVENT case, bDefaultTimeZone
          // from GetDateTimeProperty selects between an instant test and a one-day window.
          bDefaultTimeZone = false;
          try {
              // Если определено свойство DTSTART
              Prop = Section["DTSTART"];
              if (bStartDefined = (Prop != null) && (Prop.IsSingle)) {
                  // Вычислить дату и время начала
                  dtStart = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
          }
          catch(Exception E) {
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                  throw;
              }
              return bResult;
          }
          if ((bStartDefined) && (bDefaultTimeZone)) {
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtStart) <= 0) && 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
          else if ((bStartDefined) && (!bDefaultTimeZone)) {
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, SBUtils.__Global.DateTimeAddDays(dtStart, 1)) < 0) && 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0);
          }
          else if (!bStartDefined) {
              bResult = false;
          }
      }
      else if (SBStrUtils.__Global.StringEquals(Section.Name, "VFREEBUSY")) {
          // DTSTART and DTEND share one try block, so an exception from either is handled the same
          // way. Both write bDefaultTimeZone, which this branch does not read.
          bDefaultTimeZone = false;
          try {
              Prop = Section["DTSTART"];
              if(bStartDefined = (Prop != null) && (Prop.IsSingle)) {
                  dtStart = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
              Prop = Section["DTEND"];
              if(bEndDefined = (Prop != null) && (Prop.IsSingle)) {
                  dtEnd = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
          }
          catch(Exception E) {
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                  throw;
              }
              return bResult;
          }
          Prop = Section["FREEBUSY"];
          // bCreatedDefined is reused here to mean that a FREEBUSY property exists.
          bCreatedDefined = Prop != null;
          if((bStartDefined) && (bEndDefined)) {
              // With both DTSTART and DTEND, the component is tested as one interval. Here the
              // start test is inclusive, so a range starting exactly at DTEND still matches.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtEnd) <= 0) && 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStart) > 0); 
          }
          else if(bCreatedDefined) {
              // Each FREEBUSY value is split by ParseFreeBusyPeriod into dtStartDate and
              // dtEndDate. A parse failure or any non-overlapping period returns false at once, so
              // the result is true only when every period overlaps the range. An empty FREEBUSY
              // list leaves the result false.
              for(iIndex=0; iIndex <= Prop.SubPropertyCount - 1; iIndex++) {
                  DirInfoProperty = Prop[iIndex];
                  if(!ParseFreeBusyPeriod(DirInfoProperty.Value, ref dtStartDate, ref dtEndDate)) {
                      return bResult;
                  }
                  bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtEndDate) < 0) && 
                      (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtStartDate) > 0);
                  if (!bResult) {
                      return bResult;
                  }
              }
          }
          else {
              bResult = false;
          }
      }
      else if (SBStrUtils.__Global.StringEquals(Section.Name, "VALARM")) {
          // An alarm is evaluated against its enclosing component, which must be a VEVENT or
          // VTODO. Without such a parent, or without a single TRIGGER, the result is false.
          Parent = Section.Parent;
          if ((Parent == null) || (!SBStrUtils.__Global.StringEquals(Parent.Name, "VEVENT") && 
              (!SBStrUtils.__Global.StringEquals(Parent.Name, "VTODO")))) {
              return bResult;
          }
          Prop = Section["TRIGGER"];
          if ((Prop == null) || (!Prop.IsSingle)) {
              return bResult;
          }
          try {
              dtValueDate = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              // TRIGGER is first read as a date-time. Only when that yields EmptyDateTime is the
              // value parsed as a duration into the iTrigger fields, and a failed parse returns
              // false.
              if ((SBUtils.__Global.DateTimeEquals(dtValueDate, SBUtils.__Global.EmptyDateTime())) && !ParseCalDAVDuration(Prop.SingleProperty.Value, 
                  ref bNegative, ref iTriggerWeeks, ref iTriggerDays, ref iTriggerHours, ref iTriggerMinutes, ref iTriggerSeconds)) {
                  return bResult;
              }
              // Without a RELATED attribute, the trigger is taken relative to the parent's start.
              DirInfoAttribute = Prop.SingleProperty.AttributeByName("RELATED");
              if (bRelatedDefined = (DirInfoAttribute != null)) {
                  sRelated = DirInfoAttribute.Value;
              }
              else {
                  sRelated = "START";
              }
              // -1 marks a missing REPEAT and disables the repetition loop below.
              Prop = Section["REPEAT"];
              if ((Prop != null) && (Prop.IsSingle)) {
                  iRepeat = SBStrUtils.__Global.StrToInt(Prop.SingleProperty.Value);
              }
              else {
                  iRepeat = -1;
              }
              Prop = Section["DURATION"];
              // The alarm's own DURATION fills the iRepeat fields and is the step between
              // repetitions; bRepeatDefined records whether it exists.
              if ((bRepeatDefined = (Prop != null) && (Prop.IsSingle)) && (!ParseCalDAVDuration(Prop.SingleProperty.Value, 
                  ref bRepeatNegative, ref iRepeatWeeks, ref iRepeatDays, ref iRepeatHours, 
                  ref iRepeatMinutes, ref iRepeatSeconds))) {
                  return bResult;
              }
              // From here on, values come from the parent component: DTSTART, DTEND and DUE
              // through GetDateTimeProperty, and DURATION into the iDuration fields. A rejected
              // DURATION returns false, and exceptions go to DefaultExceptionHandler.
              bDefaultTimeZone = false;
              Prop = Parent["DTSTART"];
              if (bStartDefined = (Prop != null) && (Prop.IsSingle)) {
                  dtStart = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
              Prop = Parent["DTEND"];
              if (bEndDefined = (Prop != null) && (Prop.IsSingle)) {
                  dtEnd = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
              Prop = Parent["DURATION"];
              if ((bDurationDefined = (Prop != null) && (Prop.IsSingle)) && 
                  (!ParseCalDAVDuration(Prop.SingleProperty.Value, ref bDurationNegative, 
                      ref iDurationWeeks, ref iDurationDays, ref iDurationHours, ref iDurationMinutes, 
                      ref iDurationSeconds))) {
                  return bResult;
              }
              Prop = Parent["DUE"];
              if (bDueDefined = (Prop != null) && (Prop.IsSingle)) {
                  dtDueDate = GetDateTimeProperty(Prop, ref bDefaultTimeZone);
              }
          }
          catch(Exception E) {
              if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
                  throw;
              }
              return bResult;
          }
          // An absolute trigger is tested as the instant Start <= trigger < End_. Repetitions are
          // considered only for relative triggers.
          if (!(SBUtils.__Global.DateTimeEquals(dtValueDate, SBUtils.__Global.EmptyDateTime()))) {
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtValueDate) <= 0) && 
                  (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtValueDate) > 0);
          }
          else {
              // A START-related trigger is computed from the parent's DTSTART. Otherwise the
              // following branches require RELATED=END; if none matches, the method returns
              // false.
              if ((SBStrUtils.__Global.StringEquals(sRelated, "START")) && (bStartDefined)) {
                  // For example, a parent DTSTART of 09:00 and a TRIGGER of PT15M give an alarm
                  // time of 09:15.
                  dtValueDate = CalcDateTime(dtStart, bNegative, iTriggerWeeks, iTriggerDays, iTriggerHours, 
                      iTriggerMinutes, iTriggerSeconds);
              }
              else if ((SBStrUtils.__Global.StringEquals(Parent.Name, "VEVENT")) && (SBStrUtils.__Global.StringEquals(sRelated, "END"))) {
                  // For a VEVENT, an END-related trigger is measured from DTEND, or from DTSTART
                  // plus DURATION when DTEND is missing; with neither, the result is false.
                  if (bEndDefined) {
                      dtValueDate = CalcDateTime(dtEnd, bNegative, iTriggerWeeks, iTriggerDays, iTriggerHours, 
                          iTriggerMinutes, iTriggerSeconds);
                  }
                  else if ((bStartDefined) && (bDurationDefined)) {
                      dtEnd = CalcDateTime(dtStart, bDurationNegative, iDurationWeeks, iDurationDays, iDurationHours, 
                          iDurationMinutes, iDurationSeconds);
                      dtValueDate = CalcDateTime(dtEnd, bNegative, iTriggerWeeks, iTriggerDays, iTriggerHours, 
                          iTriggerMinutes, iTriggerSeconds);
                  }
                  else {
                      return bResult;
                  }
              }
              else if ((SBStrUtils.__Global.StringEquals(Parent.Name, "VTODO")) && (SBStrUtils.__Global.StringEquals(sRelated, "END"))) {
                  // For a VTODO, the end is DUE, or DTSTART plus DURATION when DUE is missing.
                  if (bDueDefined) {
                      dtValueDate = CalcDateTime(dtDueDate, bNegative, iTriggerWeeks, iTriggerDays, iTriggerHours, 
                          iTriggerMinutes, iTriggerSeconds);
                  }
                  else if ((bStartDefined) && (bDurationDefined)) {
                      dtEnd = CalcDateTime(dtStart, bDurationNegative, iDurationWeeks, iDurationDays, iDurationHours, 
                          iDurationMinutes, iDurationSeconds);
                      dtValueDate = CalcDateTime(dtEnd, bNegative, iTriggerWeeks, iTriggerDays, iTriggerHours, 
                          iTriggerMinutes, iTriggerSeconds);
                  }
                  else {
                      return bResult;
                  }
              }
              else {
                  return bResult;
              }
              // The first alarm time is tested with an inclusive start and an exclusive end.
              bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtValueDate) <= 0) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtValueDate) > 0);
              // Если не попадает в диапазон и заданы повторения
              if ((!bResult) && (bRepeatDefined) && (iRepeat != -1)) {
                  DateTime dtPrevDate;
                  // Для каждого повторения
                  for (iIndex=0; iIndex <= iRepeat - 1; iIndex++) {
                      // Each pass moves dtValueDate by the alarm DURATION, at most REPEAT times,
                      // so a REPEAT of 0 runs no pass. For example, an alarm at 08:45 with
                      // DURATION PT10M, REPEAT 4 and a range of 09:00–10:00 gives 08:55, a miss,
                      // then 09:05, a hit that ends the loop.
                      dtPrevDate = dtValueDate;
                      // Перевычислить значение dtValueDate
                      dtValueDate = CalcDateTime(dtValueDate, bRepeatNegative, iRepeatWeeks, iRepeatDays, iRepeatHours, iRepeatMinutes,
                          iRepeatSeconds);
                      // Если попадает в диапазон
                      bResult = (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtValueDate) <= 0) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtValueDate) > 0);
                      if (bResult) {
                          break;
                      }
                      // Следующие повторения не могут попасть в диапазон
                      if (SBUtils.__Global.DateTimeEquals(dtPrevDate, dtValueDate) ||
                          ((!bRepeatNegative) && (SBUtils.__Global.DateTimeCompare(TimeRange.End_, dtValueDate) <= 0)) ||
                          ((bRepeatNegative) && (SBUtils.__Global.DateTimeCompare(TimeRange.Start, dtValueDate) > 0))) {
                          // The loop also stops when a step leaves the time unchanged, or when the
                          // time has passed End_ while moving forward or fallen before Start while
                          // moving backward. Later steps would only move further from the range.
                          break;
                      }
                  }
              }
          }
      }
      else {
          bResult = false;
      }
      return bResult;
  }

  /// <summary>
  /// Walks every property value of Di and its nested sections, reporting -1 for a date before
  /// CalDAVOptions.MinDateTime, 1 for a date after MaxDateTime, and 0 within the limits. Values
  /// that CalDAVTimeToDateTime turns into EmptyDateTime are skipped.
  /// </summary>
  protected internal Int32 CheckDateTimeLimits(TElDirInfo Di) {
      Int32 CheckDateTimeLimits = 0;
      TElDirInfoPropertiesList PropList = null;
      TElDirInfoProperty Property = null;
      String[] N = null;
      Int32 I = 0;
      Int32 J = 0;
      DateTime DateTIme = new DateTime();
      N = Di.GetPropertyNames();
      if (N != null) for (I = 0; I < N.Length; I++) {
        PropList = Di[N[I]];
        for (J = 0; J <= PropList.SubPropertyCount - 1; J++) {
          Property = PropList[J];
          DateTIme = SBWebDAVCommon.__Global.CalDAVTimeToDateTime(Property.Value);
          // Each non-empty value overwrites the result, so among this section's own properties the
          // last such value visited sets it.
          if (!SBUtils.__Global.DateTimeEquals(DateTIme, SBUtils.__Global.EmptyDateTime())) {
            if (SBUtils.__Global.DateTimeBefore(DateTIme, this.CalDAVOptions.MinDateTime)) {
              CheckDateTimeLimits = -1;
            } else if (SBUtils.__Global.DateTimeAfter(DateTIme, this.CalDAVOptions.MaxDateTime)) {
              CheckDateTimeLimits = 1;
            } else {
              CheckDateTimeLimits = 0;
            }
          }
        }
      }
      for (J = 0; J <= Di.SectionCount - 1; J++) {
        // A nonzero result from a subsection returns immediately. A zero result from a
        // subsection keeps the value computed from this section's own properties.
        Int32 SubResult = this.CheckDateTimeLimits(Di.get_Sections(J));
        if (SubResult != 0) return SubResult;
      }
      return CheckDateTimeLimits;
  }

  /// <summary>
  /// Adds the number of ATTENDEE values in Di and all nested sections to Count. The caller supplies
  /// the starting value, because Count is only ever added to. For example, a section with two
  /// ATTENDEE values and one sub-section with three adds 5.
  /// </summary>
  protected internal void GetAttendeeCount(TElDirInfo Di, ref Int32 Count) {
      TElDirInfoPropertiesList PropList = null;
      Int32 I = 0;
      PropList = Di["ATTENDEE"];
      if (PropList != null) {
        Count = (Count + PropList.SubPropertyCount);
      }
      for (I = 0; I <= Di.SectionCount - 1; I++) {
        this.GetAttendeeCount(Di.get_Sections(I), ref Count);
      }
  }

  /// <summary>
  /// Answers a principal-property-set report. It collects the distinct principals named in the ACL
  /// for the current request URL. It then writes a DAV: multistatus document to FResponse holding,
  /// for each principal, the properties listed under the request's prop element, and sets status
  /// 207. A failed owner or group lookup gives 500, and a missing prop element gives 400.
  /// </summary>
  protected internal void ProcessACLPrincipalPropSetReport(TSBWebDAVDepth Depth, TElXMLDOMElement Base) {
      ArrayList List = null;
      TElStringList Principals = null;
      bool Cached = false;
      TElXMLDOMDocument Doc = null;
      TElXMLCodec Codec = null;
      TElXMLDOMNode MultiStatus = null, N = null, E = null;
      ArrayList RP = null;
      TSBDisposableObjectList UV = null;
      TElWebDAVProperty P = null;
      TElWebDAVPropertyInfo I = null;
      Int32 iIndex;
      TElWebDAVACE ACE;
      String Principal = null;
      bool Result = false;

      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)) {
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessACLPrincipalPropSetReport", "Depth: " + SBStrUtils.__Global.IntToStr((Int32) (Depth)));
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessACLPrincipalPropSetReport", "Base: " + Base.InnerXML);
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ProcessACLPrincipalPropSetReport", "FCurrentRequest URL: " + FCurrentRequest.URL);
      }

      Principals = new TElStringList();
      try {
        List = new ArrayList();
        try {
          Cached = false;
          // The ACL handler fills List with ACE objects and sets Cached. When Cached comes back
          // true, the finally block below frees each ACE before freeing the list itself.
          this.ACLOptions.FOnGetACL(this, FCurrentRequest.URL, FPrincipal, List, ref Cached);
          for (iIndex = 0; iIndex <= List.Count - 1; iIndex++) {
            ACE = (List[iIndex] as TElWebDAVACE);
            // Href principals are used as given, while owner and group entries are resolved
            // through DoOwnerReadValue and DoGroupReadValue. The IndexOf check drops duplicates,
            // so two ACEs naming the same href yield one response entry.
            if (ACE.PrincipalType == TSBWebDAVPrincipalType.ptHref) {
              // Add Href to Principals if not there yet
              if (Principals.IndexOf(ACE.Value) < 0) {
                Principals.Add(ACE.Value);
              }
            } else if (ACE.PrincipalType == TSBWebDAVPrincipalType.ptOwner) {
              this.DoOwnerReadValue(this, FCurrentRequest.URL, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, ref Principal, null, ref Result);
              if (!Result) {
                // A failed owner lookup stops the report with status 500. The finally blocks still
                // release List and Principals.
                this.DoStatusCode(500);
                return;
              }
              if (Principals.IndexOf(Principal) < 0) {
                Principals.Add(Principal);
              }
            } else if (ACE.PrincipalType == TSBWebDAVPrincipalType.ptGroup) {
              this.DoGroupReadValue(this, FCurrentRequest.URL, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, ref Principal, null, ref Result);
              if (!Result) {
                this.DoStatusCode(500);
                return;
              }
              if (Principals.IndexOf(Principal) < 0) {
                Principals.Add(Principal);
              }
            }
          }
        } finally {
          if (Cached) {
            for (iIndex = 0; iIndex <= List.Count - 1; iIndex++) {
              (List[iIndex] as TElWebDAVACE).Free();
            }
          }
          Object TempObject = List; SBUtils.__Global.FreeAndNil(ref TempObject); List = (ArrayList) TempObject;
        }
        // The prop check comes after the ACL walk, so the handlers above run even for a request
        // that is answered with 400.
        if (SBXMLUtils.__Global.FindChildElementByLocalName(Base, "prop") == null) {
          this.DoStatusCode(400);
          return;
        }
        Doc = new TElXMLDOMDocument();
        // The document is saved through a UTF-8 codec without a byte order mark.
        Codec = new TElXMLUTF8Codec();
        Codec.WriteBOM = false;
        try {
          MultiStatus = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "multistatus"));
          Doc.AppendChild(MultiStatus);
          // For each principal, the requested property names are read again from the prop element.
          // Names that GetProperty knows go to RP, and unknown ones are wrapped in
          // TElWebDAVPropertyInfo and kept in UV. GetPropertyValueForPrincipal then turns both
          // lists into one response element.
          for (iIndex = 0; iIndex <= Principals.Count - 1; iIndex++) {
            RP = new ArrayList();
            UV = new TSBDisposableObjectList();
            try {
              N = SBXMLUtils.__Global.FindChildElementByLocalName(Base, "prop");
              N = N.FirstChild;
              while (N != null) {
                // Only element nodes (NodeType 1) name properties; text and other nodes between
                // them are skipped.
                if (N.NodeType == 1) {
                  P = GetProperty(N.NamespaceURI, N.LocalName);
                  if (P != null) {
                    RP.Add(P);
                  } else {
                    I = new TElWebDAVPropertyInfo(N.NamespaceURI, N.LocalName, "");
                    UV.Add(I);
                  }
                }
                N = N.NextSibling;
              }
              E = GetPropertyValueForPrincipal(Doc, Principals[iIndex], RP, UV);
              MultiStatus.AppendChild(E);
            } finally {
              // RP and UV are rebuilt for every principal and released at the end of each pass.
              Object TempObject1 = RP; SBUtils.__Global.FreeAndNil(ref TempObject1); RP = (ArrayList) TempObject1;
              Object TempObject2 = UV; SBUtils.__Global.FreeAndNil(ref TempObject2); UV = (TSBDisposableObjectList) TempObject2;
            }
          }
          // The body is written before status 207 is set. If an exception occurs, the finally
          // blocks free Codec and Doc, and this method sets no status.
          Doc.SaveToStream(FResponse, 0, Codec);
          this.DoStatusCode(207);
        } finally {
          Object TempObject3 = Codec; SBUtils.__Global.FreeAndNil(ref TempObject3); Codec = (TElXMLCodec) TempObject3;
          Object TempObject4 = Doc; SBUtils.__Global.FreeAndNil(ref TempObject4); Doc = (TElXMLDOMDocument) TempObject4;
        }
      } finally {
        Object TempObject5 = Principals; SBUtils.__Global.FreeAndNil(ref TempObject5); Principals = (TElStringList) TempObject5;
      }
  }
}
}
