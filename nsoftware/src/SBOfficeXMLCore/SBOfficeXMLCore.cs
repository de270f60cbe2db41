/*
 * Provides string helpers for package part names, type lookups from content and MIME type strings,
 * a one-time registration of the relationship transform, and the core-properties metadata element.
 * The part helpers work on '/'-separated names: path, name, extension and query are found by
 * scanning for the last '/', '.' or first '?', and they combine in GetRelationshipURI and
 * GetRelativePartURI. TElOfficeOpenXMLCoreProperties reads a coreProperties element into plain
 * strings and Dublin Core literal objects. It writes them back in a fixed order, skipping empty
 * values. Initialize must run once before the relationship transform can be looked up through the
 * XML transform registry.
 */
using System;
using System.Text;
using SBOfficeCommon;
using SBOfficeXMLDefs;
using SBOfficeXMLUtils;
using SBOfficeXMLTransform;
using SBOfficeXMLCommon;
using SBXMLDefs;
using SBUtils;
using SBXMLUtils;
using SBXMLTransform;
using SBXMLCore;
using SBStrUtils;
using SBConstants;
namespace SBOfficeXMLCore {
	public partial class __Global {
		/// <summary>
		/// Namespace variants accepted for the relationship transform, with the current form listed
		/// first.
		/// </summary>
		public static String[] ooxmlTransformRelationshipVers = new String[]{"http://schemas.openxmlformats.org/package/2006/RelationshipTransform", "http://schemas.openxmlformats.org/package/2005/06/RelationshipTransform"};
		/// <summary>
		/// Accepted XPS namespace variants, older form first.
		/// </summary>
		public static String[] oxpsNamespaceVers = new String[]{"http://schemas.microsoft.com/xps/2005/06", "http://schemas.openxps.org/oxps/v1.0"};
		/// <summary>
		/// Accepted signature-definitions namespace variants, matching the order of the XPS
		/// namespace list.
		/// </summary>
		public static String[] oxpsSignatureDefinitionsNamespaceVers = new String[]{"http://schemas.microsoft.com/xps/2005/06/signature-definitions", "http://schemas.openxps.org/oxps/v1.0/signature-definitions"};
		/// <summary>
		/// Each versioned URI pairs the first listed namespace with its array of recognised
		/// variants.
		/// </summary>
		public static TElVersionURI ooxmlTransformRelationship = new TElVersionURI("http://schemas.openxmlformats.org/package/2006/RelationshipTransform", "http://schemas.openxmlformats.org/package/2006/RelationshipTransform", ooxmlTransformRelationshipVers);
		public static TElVersionURI oxpsNamespace = new TElVersionURI("http://schemas.microsoft.com/xps/2005/06", "http://schemas.microsoft.com/xps/2005/06", oxpsNamespaceVers);
		public static TElVersionURI oxpsSignatureDefinitionsNamespace = new TElVersionURI("http://schemas.microsoft.com/xps/2005/06/signature-definitions", "http://schemas.microsoft.com/xps/2005/06/signature-definitions", oxpsSignatureDefinitionsNamespaceVers);
		/// <summary>
		/// Set by Initialize so that InternalInitialize runs only on the first call.
		/// </summary>
		internal static bool Initialized = false;
		/// <summary>
		/// Percent-encodes every non-ASCII byte of the UTF-8 form of the name and copies ASCII
		/// bytes unchanged; for example "é" becomes two bytes and so two "%" escapes. A null input
		/// yields an empty string.
		/// </summary>
		public static String ConvertPartIRIToURI(String IRI) {
			StringBuilder Result = null;
			byte[] B = SBStrUtils.__Global.StrToUTF8(IRI);
			try {
				byte[] Bytes = B;
				int Capacity;
				if (Bytes != null) 
					Capacity = Bytes.Length; 
				else 
					Capacity = 0;
				// The UTF-8 byte count is a lower bound on the output length, since each escaped
				// byte takes three characters.
				Result = new StringBuilder (Capacity);
				if (B != null) {
					for (int i = 0; i < B.Length; i ++) {
						// Bytes below 128 are single-byte UTF-8 characters and can be cast
						// straight back to char.
						if (B[i] < 128) 
							Result.Append ((char) B[i]);
						else {
							// Each escaped byte is written as '%' followed by exactly two hex
							// digits.
							Result.Append ('%');
							Result.Append (SBUtils.__Global.IntToHex (B[i], 2));
						}
					}
				}

				return Result.ToString ();
			}
			finally {
				// The UTF-8 buffer is released even if appending throws.
				SBUtils.__Global.ReleaseArray (ref B);
				Result = null;
			}
		}

		/// <summary>
		/// True for ASCII digits, upper- and lower-case letters, and '-', '.', '_' and '~'.
		/// </summary>
		internal static bool is_unreserved(char c) {
			bool Result = c == '-' || c == '.'
				|| c >= '\x30' && c <= '\x39'
				|| c >= '\x41' && c <= '\x5A'
				|| c >= '\x61' && c <= '\x7A'
				|| c == '_' || c == '~';
			return Result;
		}

		/// <summary>
		/// True for ASCII digits and for the letters A to F in either case.
		/// </summary>
		internal static bool is_hexchar(char c) {
			bool Result = c >= '\x30' && c <= '\x39'
				|| c >= '\x41' && c <= '\x46'
				|| c >= '\x61' && c <= '\x66';
			return Result;
		}

		/// <summary>
		/// Orders two part names with String.Compare, using the option stored in the second entry
		/// of BoolStringCompareOption; zero means equal.
		/// </summary>
		public static int ComparePartURI(String X, String Y) {
			int Result = String.Compare (X, Y, SBConstants.__Global.BoolStringCompareOption[1]);
			return Result;
		}

		/// <summary>
		/// Joins a relative target onto a base path with exactly one '/' between them, then
		/// normalizes the result; for example "/word" and "media/a.png" give "/word/media/a.png"
		/// before normalization.
		/// </summary>
		public static String ResolveRelativePartURI(String BaseURI, String TargetURI) {
			String Result;
			// A target that already starts with '/' is absolute and is kept as is, as is any
			// target when the base is empty.
			if (((TargetURI != null) ? TargetURI.Length : 0) > 0 && ((BaseURI != null) ? BaseURI.Length : 0) > 0 && TargetURI[0] != '/') {
				if (BaseURI[((BaseURI != null) ? BaseURI.Length : 0) - 1] == '/') 
					Result = BaseURI + TargetURI;
				else 
					Result = BaseURI + "/" + TargetURI;
			}
			else 
				Result = TargetURI;
			// Every path, absolute or joined, goes through NormalizePartURI.
			Result = __Global.NormalizePartURI (Result);
			return Result;
		}

		/// <summary>
		/// Builds a relative reference from the folder BaseURI to URI by climbing one folder with
		/// "../" per step until the remaining base is a prefix of URI. For example, URI
		/// "/docProps/core.xml" from "/word" fails the prefix test, the base shrinks to "", and the
		/// result is "../docProps/core.xml".
		/// </summary>
		public static String GetRelativePartURI(String URI, String BaseURI) {
			String Result =  "";
			String Base = "";
			Base = BaseURI;
			try {
				// A trailing '/' is dropped so that "/word/" and "/word" behave alike.
				if (((Base != null) ? Base.Length : 0) > 0 && Base[((Base != null) ? Base.Length : 0) - 1] == '/')
					Base = Base.Substring (0, ((Base != null) ? Base.Length : 0) - 1);

				while (((Base != null) ? Base.Length : 0) > 0) {
					// Matches only on a whole folder: "/word" plus "/" must equal the start of
					// URI. "/word/media/a.png" from "/word" gives "media/a.png", while "/wordx/a"
					// does not match.
					if (((Base != null) ? Base.Length : 0) < ((URI != null) ? URI.Length : 0) && ComparePartURI (SBStrUtils.__Global.StringSubstring(URI, 0, ((Base != null) ? Base.Length : 0) + 1), Base + "/") == 0) {
						Result = Result + SBStrUtils.__Global.StringSubstring(URI, ((Base != null) ? Base.Length : 0) + 1 + 0);
						return Result;
					}

					// The base moves up one folder; for "/word" this gives "", which ends the
					// loop.
					Base = __Global.GetPartURIPath(Base);
					Result += "../";
				}

				// No common folder was found, so the full URI, without its leading '/', follows
				// the accumulated "../" steps.
				Base = URI;
				if (((Base != null) ? Base.Length : 0) > 0 && Base[0] == '/')
					Base = SBStrUtils.__Global.StringSubstring(Base, 1);

				Result += Base;
			}
			finally {
				SBUtils.__Global.ReleaseString(ref Base);
			}

			return Result;
		}

		/// <summary>
		/// Places the relationships part beside its source part; "/word/document.xml" gives
		/// "/word/_rels/document.xml.rels", and "/doc.xml" gives "/_rels/doc.xml.rels".
		/// </summary>
		public static String GetRelationshipURI(String PartURI) {
			String Result = GetPartURIPath(PartURI) + "/_rels/" + GetPartURIName(PartURI) + ".rels";
			return Result;
		}

		/// <summary>
		/// Scans backwards for the last '.', stopping at a '/' so that dots in folder names are
		/// ignored. "/word/document.xml" gives "xml", "/a.b/c" gives "", and an empty or null
		/// string gives "".
		/// </summary>
		public static String GetPartURIExtension(String URI) {
			int I;
			String Result = "";
			int Stop = 0;
			// Stop is lowered to -1 so the do-while also examines index 0.
			if ((I = ((URI != null) ? URI.Length : 0) -1) >= Stop) {
				Stop --;
				do {
					if (URI[I] == '.') {
						Result = SBStrUtils.__Global.StringSubstring(URI, I + 1);
						break;
					}
					else 
						if (URI[I] == '/')
						break;
				} while (--I != Stop);
			}
			return Result;
		}

		/// <summary>
		/// Returns everything before the last '/': "/word/document.xml" gives "/word", "/doc.xml"
		/// gives "", and a name without '/' gives "". URI must not be null.
		/// </summary>
		public static String GetPartURIPath(String URI) {
			int I = URI.LastIndexOf('/');
			String PathPart;
			if (I >= 0) 
				PathPart = SBStrUtils.__Global.StringSubstring(URI, 0, I - 0); 
			else 
				PathPart = "";
			return PathPart;
		}

		/// <summary>
		/// Returns everything after the last '/', or the whole string when there is none;
		/// "/word/document.xml" gives "document.xml". URI must not be null.
		/// </summary>
		public static String GetPartURIName(String URI) {
			int I = URI.LastIndexOf('/');
			String NamePart;
			if (I >= 0) 
				NamePart = SBStrUtils.__Global.StringSubstring(URI, I + 1); 
			else 
				NamePart = URI;
			return NamePart;
		}

		/// <summary>
		/// Returns the text after the first '?'; "/a.xml?x=1" gives "x=1", and a name without '?'
		/// gives "".
		/// </summary>
		public static String GetPartURIQueryComponent(String URI) {
			int I;
			String Result = "";
			int Stop = ((URI != null) ? URI.Length : 0) - 1;
			if ((I = 0) <= Stop) {
				Stop ++;
				do {
					if (URI[I] == '?') {
						Result = SBStrUtils.__Global.StringSubstring(URI, I + 1);
						break;
					}
				} while (++I != Stop);
			}
			return Result;
		}

		/// <summary>
		/// Cuts the last extension from the final segment only; "/a/b.c.d" gives "/a/b.c", while
		/// "/a.b/c" is returned unchanged because the scan stops at '/'.
		/// </summary>
		public static String RemovePartURIExtension(String URI) {
			int I;
			String Result = URI;
			int Stop = 0;
			if ((I = ((URI != null) ? URI.Length : 0) -1) >= Stop) {
				Stop --;
				do {
					if (URI[I] == '.') {
						Result = SBStrUtils.__Global.StringSubstring(URI, 0, I - 0);
						break;
					}
					else 
						if (URI[I] == '/')
						break;
				} while (--I != Stop);
			}
			return Result;
		}

		/// <summary>
		/// Cuts the IRI at its first '?'; "/a.xml?x=1" gives "/a.xml".
		/// </summary>
		public static String RemovePartIRIQueryComponent(String IRI) {
			int I;
			String Result = "";
			int Stop = ((IRI != null) ? IRI.Length : 0) - 1;
			if ((I = 0) <= Stop) {
				Stop ++;
				do {
					if (IRI[I] == '?') {
						Result = SBStrUtils.__Global.StringSubstring(IRI, 0, I - 0);
						break;
					}
				} while (++I != Stop);
			}
			return Result;
		}

		/// <summary>
		/// Cuts the URI at its first '?' by the same scan as RemovePartIRIQueryComponent.
		/// </summary>
		public static String RemovePartURIQueryComponent(String URI) {
			int I;
			String Result = "";
			int Stop = ((URI != null) ? URI.Length : 0) - 1;
			if ((I = 0) <= Stop) {
				Stop ++;
				do {
					if (URI[I] == '?') {
						Result = SBStrUtils.__Global.StringSubstring(URI, 0, I - 0);
						break;
					}
				} while (++I != Stop);
			}
			return Result;
		}

		/// <summary>
		/// Looks up Key in an "a=1&amp;b=2" style query. For Key "b", "b=" is not at the start, so
		/// "&amp;b=" is found at index 3; the value starts at 6 and runs to the next '&amp;' or the
		/// end, giving "2".
		/// </summary>
		public static String GetValueFromQueryComponent(String Query, String Key) {
			String Conn = Key + "=";
			int I;
			int Start = 0;
			String Result;
			try {
				// A key at the very start has no leading '&', so it is matched only there;
				// elsewhere the '&' prefix keeps "ab=" from matching key "b".
				if (!SBStrUtils.__Global.StringStartsWith (Query, Conn)) {
					Conn = "&" + Conn;
					Start = SBStrUtils.__Global.StringIndexOf (Query, Conn);
				}
				// A missing key reported as a negative index yields an empty value.
				if (Start < 0) {
					Result = "";
					return Result;
				}

				// Start now points just past the "=", so the value excludes the key and separator.
				Start += ((Conn != null) ? Conn.Length : 0);
				for (I = Start; I <= ((Query != null) ? Query.Length : 0) - 1; I ++) {
					if (Query[I] == '&') 
						break;
				}
				Result = SBStrUtils.__Global.StringSubstring(Query, Start, I - Start);

			}
			finally {
				SBUtils.__Global.ReleaseString (ref Conn);
			}

			return Result;
		}

		/// <summary>
		/// Builds the suffix for one piece of a split item; (3, false) gives "/[3].piece" and (4,
		/// true, true) gives "[4].last.piece".
		/// </summary>
		public static String FormatLogicalItemSuffixName(int PieceNumber, bool IsLast, bool SkipSlash = false) {
			String Result = "";
			if (!SkipSlash)
				Result = "/";

			Result = Result + "[" + SBStrUtils.__Global.IntToStr (PieceNumber);
			if (IsLast)
				Result += "].last.piece";
			else
				Result += "].piece";

			return Result;
		}

		/// <summary>
		/// Tries "idRel1", "idRel2" and so on, and returns the first id that the relationship
		/// collection does not already hold.
		/// </summary>
		public static String GenerateUniqueIdForRelationship(TElOfficeOpenXMLRelationships Relationships) {
			int I;
			String ResultId = "idRel";
			for (I = 1; Relationships.GetRelationshipById (ResultId + SBStrUtils.__Global.IntToStr (I)) != null; I ++) {
			}
			ResultId += SBStrUtils.__Global.IntToStr (I);
			return ResultId;
		}

		/// <summary>
		/// Maps a main-part content type by exact, case-sensitive comparison. The strict and
		/// macro-enabled variants of each kind map to the same type, and anything unlisted gives
		/// Unknown.
		/// </summary>
		public static TSBOfficeOpenXMLDocumentType GetOpenXMLDocumentTypeFromContentType(String ContentType) {
			TSBOfficeOpenXMLDocumentType Result;
			if (ContentType == "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml" || ContentType == "application/vnd.ms-word.document.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.Document;
			else 
				if (ContentType == "application/vnd.openxmlformats-officedocument.wordprocessingml.template.main+xml" || ContentType == "application/vnd.ms-word.template.macroEnabledTemplate.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.DocumentTemplate;
			else 
				if (ContentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml" || ContentType == "application/vnd.ms-excel.sheet.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.Spreadsheet;
			else 
				if (ContentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml" || ContentType == "application/vnd.ms-excel.template.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.SpreadsheetTemplate;
			else 
				if (ContentType == "application/vnd.ms-excel.sheet.binary.macroEnabled.main")
				Result = TSBOfficeOpenXMLDocumentType.SpreadsheetBinary;
			else 
				if (ContentType == "application/vnd.ms-excel.addin.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.SpreadsheetAddIn;
			else 
				if (ContentType == "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml" || ContentType == "application/vnd.ms-powerpoint.presentation.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.Presentation;
			else 
				if (ContentType == "application/vnd.openxmlformats-officedocument.presentationml.template.main+xml" || ContentType == "application/vnd.ms-powerpoint.template.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.PresentationTemplate;
			else 
				if (ContentType == "application/vnd.openxmlformats-officedocument.presentationml.slideshow.main+xml" || ContentType == "application/vnd.ms-powerpoint.slideshow.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.PresentationSlideshow;
			else 
				if (ContentType == "application/vnd.ms-powerpoint.addin.macroEnabled.main+xml")
				Result = TSBOfficeOpenXMLDocumentType.PresentationAddIn;
			else 
				Result = TSBOfficeOpenXMLDocumentType.Unknown;

			return Result;
		}

		/// <summary>
		/// Maps an OpenDocument mimetype string by exact comparison to the document type, with
		/// Unknown for anything not listed.
		/// </summary>
		public static TSBOpenOfficeDocumentType GetOpenDocumentTypeFromMimeType(String MimeType) {
			TSBOpenOfficeDocumentType Result;
			if (MimeType == "application/vnd.oasis.opendocument.text")
				Result = TSBOpenOfficeDocumentType.Text;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.text-template")
				Result = TSBOpenOfficeDocumentType.TextTemplate;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.text-master")
				Result = TSBOpenOfficeDocumentType.TextMaster;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.text-web")
				Result = TSBOpenOfficeDocumentType.TextWeb;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.spreadsheet")
				Result = TSBOpenOfficeDocumentType.Spreadsheet;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.spreadsheet-template")
				Result = TSBOpenOfficeDocumentType.SpreadsheetTemplate;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.graphics")
				Result = TSBOpenOfficeDocumentType.Drawing;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.graphic-template")
				Result = TSBOpenOfficeDocumentType.DrawingTemplate;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.presentation")
				Result = TSBOpenOfficeDocumentType.Presentation;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.presentation-template")
				Result = TSBOpenOfficeDocumentType.PresentationTemplate;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.chart")
				Result = TSBOpenOfficeDocumentType.Chart;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.chart-template")
				Result = TSBOpenOfficeDocumentType.ChartTemplate;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.image")
				Result = TSBOpenOfficeDocumentType.Image;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.image-template")
				Result = TSBOpenOfficeDocumentType.ImageTemplate;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.formula")
				Result = TSBOpenOfficeDocumentType.Formula;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.formula-template")
				Result = TSBOpenOfficeDocumentType.FormulaTemplate;
			else 
				if (MimeType == "application/vnd.oasis.opendocument.base")
				Result = TSBOpenOfficeDocumentType.Database;
			else 
				Result = TSBOpenOfficeDocumentType.Unknown;

			return Result;
		}

		/// <summary>
		/// Adds the relationship transform to the shared XML transform registry.
		/// </summary>
		internal static void InternalInitialize() {
			SBXMLTransform.__Global.RegisterTransform (new TElOfficeOpenXMLRelationshipTransform ());
		}

		/// <summary>
		/// Guards registration with the Initialized flag so repeated calls do not register the
		/// transform again.
		/// </summary>
		public static void Initialize() {
			if (!Initialized) {
				Initialized = true;
				InternalInitialize ();
			}
		}
	}

	/// <summary>
	/// Holds the package core metadata. Plain text properties are kept as strings, and the Dublin
	/// Core ones as literal objects that track their own modified state.
	/// </summary>
	public class TElOfficeOpenXMLCoreProperties : TElOfficeOpenXMLElement {
		private String FCategory;
		private String FContentStatus;
		private TElOfficeXMLDCSimpleLiteral FCreator;
		private TElOfficeXMLDCSimpleLiteral FDescription;
		private TElOfficeXMLDCSimpleLiteral FIdentifier;
		private TElOfficeXMLDCSimpleLiteral FLanguage;
		private String FLastModifiedBy;
		private String FRevision;
		private TElOfficeXMLDCSimpleLiteral FSubject;
		private TElOfficeXMLDCSimpleLiteral FTitle;
		private String FVersion;
		/// <summary>
		/// The element counts as modified if its own flag is set or if any of the six Dublin Core
		/// literals reports a change; the string properties have no flags of their own.
		/// </summary>
		protected override bool GetIsModified() {
			bool Result = base.GetIsModified ();
			if (Result)
				return Result;

			Result = FCreator.IsModified || FDescription.IsModified || FIdentifier.IsModified || FLanguage.IsModified || FSubject.IsModified || FTitle.IsModified;
			return Result;
		}

		/// <summary>
		/// Setting true marks only this element. Setting false also clears the flag on every child
		/// literal, so a saved state reads as unmodified throughout.
		/// </summary>
		protected override void SetIsModified(bool Value) {
			base.SetIsModified (Value);
			if (Value)
				return;

			FCreator.IsModified = false;
			FDescription.IsModified = false;
			FIdentifier.IsModified = false;
			FLanguage.IsModified = false;
			FSubject.IsModified = false;
			FTitle.IsModified = false;
		}

		/// <summary>
		/// Each literal is created with the element local name it reads and writes, and every
		/// string starts as the empty XML string.
		/// </summary>
		public TElOfficeOpenXMLCoreProperties() : base() {
			FCategory = SBXMLDefs.__Global.EmptyXMLString;
			FContentStatus = SBXMLDefs.__Global.EmptyXMLString;
			FCreator = new TElOfficeXMLDCSimpleLiteral ("creator");
			FDescription = new TElOfficeXMLDCSimpleLiteral ("description");
			FIdentifier = new TElOfficeXMLDCSimpleLiteral ("identifier");
			FLanguage = new TElOfficeXMLDCSimpleLiteral ("language");
			FLastModifiedBy = SBXMLDefs.__Global.EmptyXMLString;
			FRevision = SBXMLDefs.__Global.EmptyXMLString;
			FSubject = new TElOfficeXMLDCSimpleLiteral ("subject");
			FTitle = new TElOfficeXMLDCSimpleLiteral ("title");
			FVersion = SBXMLDefs.__Global.EmptyXMLString;
		}

		/// <summary>
		/// Frees the literal children before releasing the strings and finally the base object.
		/// </summary>
		public override void Destroy() {
			object Obj = FTitle;
			SBUtils.__Global.FreeAndNil (ref Obj);
			FTitle = (TElOfficeXMLDCSimpleLiteral)Obj;
			Obj = FSubject;
			SBUtils.__Global.FreeAndNil (ref Obj);
			FSubject = (TElOfficeXMLDCSimpleLiteral)Obj;
			Obj = FLanguage;
			SBUtils.__Global.FreeAndNil (ref Obj);
			FLanguage = (TElOfficeXMLDCSimpleLiteral)Obj;
			Obj = FIdentifier;
			SBUtils.__Global.FreeAndNil (ref Obj);
			FIdentifier = (TElOfficeXMLDCSimpleLiteral)Obj;
			Obj = FDescription;
			SBUtils.__Global.FreeAndNil (ref Obj);
			FDescription = (TElOfficeXMLDCSimpleLiteral)Obj;
			Obj = FCreator;
			SBUtils.__Global.FreeAndNil (ref Obj);
			FCreator = (TElOfficeXMLDCSimpleLiteral)Obj;
			SBUtils.__Global.ReleaseString (ref FCategory);
			SBUtils.__Global.ReleaseString (ref FContentStatus);
			SBUtils.__Global.ReleaseString (ref FLastModifiedBy);
			SBUtils.__Global.ReleaseString (ref FRevision);
			SBUtils.__Global.ReleaseString (ref FVersion);
			base.Destroy ();
		}

		/// <summary>
		/// Resets every property to empty while keeping the same literal objects.
		/// </summary>
		public override void Clear() {
			base.Clear ();
			FCategory = SBXMLDefs.__Global.EmptyXMLString;
			FContentStatus = SBXMLDefs.__Global.EmptyXMLString;
			FCreator.Clear ();
			FDescription.Clear ();
			FIdentifier.Clear ();
			FLanguage.Clear ();
			FLastModifiedBy = SBXMLDefs.__Global.EmptyXMLString;
			FRevision = SBXMLDefs.__Global.EmptyXMLString;
			FSubject.Clear ();
			FTitle.Clear ();
			FVersion = SBXMLDefs.__Global.EmptyXMLString;
		}

		/// <summary>
		/// Clearing first means any property whose child element is absent is left empty instead of
		/// keeping an earlier value.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element) {
			TElXMLDOMElement Child;
			Clear ();
			if (Element == null) 
				throw new EElOfficeXMLParseError (734211, "No XML element available");

			// Only a coreProperties element in the core-properties namespace is accepted; anything
			// else raises a parse error.
			if (Element == null || Element.LocalName != "coreProperties" || Element.NamespaceURI != "http://schemas.openxmlformats.org/package/2006/metadata/core-properties")
				throw new EElOfficeXMLParseError (734210, "Invalid XML element");

			// The source element is remembered before its children are read.
			FXMLElement = Element;
			Child = SBXMLUtils.__Global.FindChildElement (Element, "category", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "");
			if (Child != null)
				FCategory = SBXMLUtils.__Global.GetStrictTextFromXMLElement (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "contentStatus", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "");
			if (Child != null)
				FContentStatus = SBXMLUtils.__Global.GetStrictTextFromXMLElement (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "creator", "http://purl.org/dc/elements/1.1/", "");
			if (Child != null)
				FCreator.LoadFromXML (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "description", "http://purl.org/dc/elements/1.1/", "");
			if (Child != null)
				FDescription.LoadFromXML (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "identifier", "http://purl.org/dc/elements/1.1/", "");
			if (Child != null)
				FIdentifier.LoadFromXML (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "language", "http://purl.org/dc/elements/1.1/", "");
			if (Child != null)
				FLanguage.LoadFromXML (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "lastModifiedBy", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "");
			if (Child != null)
				FLastModifiedBy = SBXMLUtils.__Global.GetStrictTextFromXMLElement (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "revision", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "");
			if (Child != null)
				FRevision = SBXMLUtils.__Global.GetStrictTextFromXMLElement (Child);

			// Subject and title pass "dc" as the fourth lookup argument, where the other children
			// pass an empty string.
			Child = SBXMLUtils.__Global.FindChildElement (Element, "subject", "http://purl.org/dc/elements/1.1/", "dc");
			if (Child != null)
				FSubject.LoadFromXML (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "title", "http://purl.org/dc/elements/1.1/", "dc");
			if (Child != null)
				FTitle.LoadFromXML (Child);

			Child = SBXMLUtils.__Global.FindChildElement (Element, "version", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "");
			if (Child != null)
				FVersion = SBXMLUtils.__Global.GetStrictTextFromXMLElement (Child);
		}

		/// <summary>
		/// Builds a new coreProperties element with the dc, dcterms and xsi prefixes declared. It
		/// then appends each non-empty property in a fixed order, from category to version, and
		/// remembers the new element as the current one.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter) {
			// The document and formatter are bundled into one struct passed by reference to the
			// helper that appends text elements.
			TElOfficeOpenXMLCoreProperties.ip Empty = default(TElOfficeOpenXMLCoreProperties.ip);
			TElOfficeOpenXMLCoreProperties.ip self = Empty;
			self.Document = Document;
			self.Formatter = Formatter;
			if (self.Document == null) 
				throw new EElOfficeXMLError (734212, "No XML document available");


			TElXMLDOMElement Result = self.Document.CreateElementNS ("http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "coreProperties");
			FXMLElement = Result;
			Result.SetAttributeNS ("", "dc", "http://purl.org/dc/elements/1.1/");
			Result.SetAttributeNS ("", "dcterms", "http://purl.org/dc/terms/");
			Result.SetAttributeNS ("", "xsi", "http://www.w3.org/2001/XMLSchema-instance");
			// Empty or null strings are skipped, so they produce no element at all rather than an
			// empty one.
			if (((FCategory != null) ? FCategory.Length : 0) > 0)
				InnerAppendBasicElement (ref self, Result, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "category", FCategory);

			if (((FContentStatus != null) ? FContentStatus.Length : 0) > 0)
				InnerAppendBasicElement (ref self, Result, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "contentStatus", FContentStatus);

			// Literals write their own element through the formatter, and are skipped when IsEmpty
			// reports no content.
			if (!FCreator.IsEmpty ())
				TElXMLCustomFormatter.AppendElement (self.Formatter, Result, FCreator, self.Document);

			if (!FDescription.IsEmpty ())
				TElXMLCustomFormatter.AppendElement (self.Formatter, Result, FDescription, self.Document);

			if (!FIdentifier.IsEmpty ())
				TElXMLCustomFormatter.AppendElement (self.Formatter, Result, FIdentifier, self.Document);

			if (!FLanguage.IsEmpty ())
				TElXMLCustomFormatter.AppendElement (self.Formatter, Result, FLanguage, self.Document);

			if (((FLastModifiedBy != null) ? FLastModifiedBy.Length : 0) > 0)
				InnerAppendBasicElement (ref self, Result, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "lastModifiedBy", FLastModifiedBy);

			if (((FRevision != null) ? FRevision.Length : 0) > 0)
				InnerAppendBasicElement (ref self, Result, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "revision", FRevision);

			if (!FSubject.IsEmpty ())
				TElXMLCustomFormatter.AppendElement (self.Formatter, Result, FSubject, self.Document);

			if (!FTitle.IsEmpty ())
				TElXMLCustomFormatter.AppendElement (self.Formatter, Result, FTitle, self.Document);

			if (((FVersion != null) ? FVersion.Length : 0) > 0)
				InnerAppendBasicElement (ref self, Result, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "version", FVersion);

			return Result;
		}

		/// <summary>
		/// Creates a namespaced element and lets the formatter append it to Parent with Value as
		/// its text.
		/// </summary>
		private static void InnerAppendBasicElement(ref TElOfficeOpenXMLCoreProperties.ip self, TElXMLDOMElement Parent, String NSURI, String ElementName, String Value) {

			TElXMLDOMElement el = self.Document.CreateElementNS (NSURI, ElementName);
			TElXMLCustomFormatter.AppendElementWithText (self.Formatter, Parent, el, Value);
		}

		/// <summary>
		/// Carries the target document and formatter shared by SaveToXML and
		/// InnerAppendBasicElement.
		/// </summary>
		private struct ip {
			public TElXMLDOMDocument Document;
			public TElXMLCustomFormatter Formatter;

		}
	}
}
