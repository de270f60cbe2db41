/*
 * Declares shared Office enums for document format and document type, a version pair, and
 * temporary stream events. Each enum here has Unknown at 0 as its default.
 */
using System;
using System.IO;
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using System.IO.Compression;
using SBTypes;
using SBOfficeCommon;
using SBConstants;

namespace SBOfficeCommon
{
	public enum TSBOfficeBinaryDocumentType
	{
		Unknown = 0,
		Document,
		Spreadsheet,
		Presentation
	}
	public delegate void TSBOfficeCloseTemporaryStreamEvent(System.Object Sender, System.IO.Stream Stream);
	/// <summary>
	/// Stream and FreeOnClose are ref: a handler supplies a stream and says whether it is freed on
	/// close; ExpectedSize is the size hint.
	/// </summary>
	public delegate void TSBOfficeCreateTemporaryStreamEvent(System.Object Sender, long ExpectedSize, ref System.IO.Stream Stream, ref bool FreeOnClose);
	public enum TSBOfficeDocumentFormat
	{
		Unknown = 0,
		Binary,
		OpenXML,
		OpenXPS,
		OpenDocument
	}
	public enum TSBOfficeOpenXMLDocumentType
	{
		Unknown = 0,
		Document,
		DocumentTemplate,
		Spreadsheet,
		SpreadsheetTemplate,
		SpreadsheetBinary,
		SpreadsheetAddIn,
		Presentation,
		PresentationTemplate,
		PresentationSlideshow,
		PresentationAddIn
	}
	/// <summary>
	/// A value type of two UInt16 fields, so its default is Major 0, Minor 0.
	/// </summary>
	public struct TSBOfficeVersion
	{
		public UInt16 Major;
		public UInt16 Minor;
	}
	public enum TSBOpenOfficeDocumentType
	{
		Unknown = 0,
		Text,
		TextTemplate,
		TextMaster,
		TextWeb,
		Spreadsheet,
		SpreadsheetTemplate,
		Drawing,
		DrawingTemplate,
		Presentation,
		PresentationTemplate,
		Chart,
		ChartTemplate,
		Image,
		ImageTemplate,
		Formula,
		FormulaTemplate,
		Database
	}
}
