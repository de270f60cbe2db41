/*
 * Lists seven date-time formats, 0 to 6, ending with xdfFullDateTime.
 */
namespace SBXMLUtils
{
	public enum TSBXMLDateTimeFormat
	{
		xdfYear = 0,
		xdfYearMonth = 1,
		xdfFullDate = 2,
		xdfDateHoursMinutes = 3,
		xdfDateTimeWithSeconds = 4,
		xdfDateTimeWithSecondFraction = 5,
		xdfFullDateTime = 6
	}
}
