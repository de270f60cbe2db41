/*
 * Declares the workbook calculation modes; Unknown is explicitly 0, and Manual through
 * FullCalculationOnLoad follow as 1 to 4.
 */
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBConstants;
using SBTypes;
using SBUtilConstants;
using System.Xml.XPath;

namespace SBOffice
{
	public enum TSBOfficeWorkbookCalculationMode
	{
		Unknown = 0,
		Manual,
		Auto,
		AutoNoTable,
		FullCalculationOnLoad
	}
}
