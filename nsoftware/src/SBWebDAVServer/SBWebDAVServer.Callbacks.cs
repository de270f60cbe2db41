/*
 * Supplies the values of WebDAV, CardDAV and CalDAV properties, with one handler per property
 * sharing a common signature. Each handler receives the resource URL, fills either the ref Value
 * string or child nodes of the passed XML Element, and reports the outcome through the ref Success
 * flag. File-backed properties (size, modification and creation dates) go through FFSAdapter,
 * which fills or applies a TElVFSEntryInformation object that each handler creates and frees
 * itself. Capability properties are built from fixed lists or from CardDAVOptions and
 * CalDAVOptions, and principal properties come from ACLOptions.PrincipalBackend. The address and
 * calendar data handlers first read getcontenttype through DoReadProperty, then parse the stored
 * file, run EvaluateFilter against the request passed as Param, and write the filtered text back
 * into Element.
 */
using System;
using System.IO;
using SBConstants;
using SBStringList;
using SBConverter;
using SBUtils;
using System.Net.NetworkInformation;
using SBVCLUtils;
using SBHTTPSCommon;
using SBX509;
using SBWinCertStorage;
using SBSSLConstants;
using SBSSLExtTypes;
using SBBaseClasses;
using SBSSLCommon;
using SBSSLServerCommon;
using SBSSLServer;
using SBWinsockCommon;
using SBWinsock;
using SBSimpleServer;
using SBASN1;
using SBPKCS11;
using SBPKCS10;
using SBXMLCore;
using SBXMLUtils;
using SBXMLSec;
using SBXMLEnc;
using SBCustomFSAdapter;
using SBJSON;
using SBWebDAVCommon;
using SBVCard;
using SBRDCCommon;
using SBInterop;
using SBDumper;
using SBStrUtils;
using SBBencode;
using SBRDNUtils;

namespace SBWebDAVServer
{
    partial class TElWebDAVServer
    {
        /// <summary>
        /// Reads the size of the entry at URL and returns it as a decimal string in Value; for
        /// example, an entry of 2048 bytes yields "2048". Success mirrors whether the adapter
        /// lookup returned 0, and on any other result Value is left as the caller passed it.
        /// </summary>
        protected internal void DoContentLengthReadValue(Object Sender, String URL, String NS, String Name, ref String Value, TElXMLDOMElement Element, ref Boolean Success)
        {
            // Debug output is written only when a global dumper exists and its level is not
            // ddlFatal; every handler here repeats this guard around its logging.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoContentLengthReadValue", $"URL: {URL}");
            }
            // A fresh info object is created for each call and filled by the adapter, so no entry
            // state is carried between property reads.
            TElVFSEntryInformation EntryInformation = new TElVFSEntryInformation();
            try
            {
                // A return code of 0 is the only value treated as success; any nonzero code sets
                // Success to false without touching Value.
                if (FFSAdapter.GetEntryInformation(URL, EntryInformation) == 0)
                {
                    // The size is converted with IntToStr, so the value is plain digits with no
                    // unit suffix.
                    Value = SBStrUtils.__Global.IntToStr(EntryInformation.Size);
                    Success = true;
                }
                else
                {
                    Success = false;
                }
            }
            finally
            {
                // FreeAndNil takes an object by ref, and C# only accepts a ref argument of the
                // exact declared type. The typed variable is therefore copied into an object,
                // released, and the nulled result is copied back. Because this runs in finally,
                // the info object is released even when the adapter call throws.
                object Temp = EntryInformation;
                SBUtils.__Global.FreeAndNil(ref Temp);
                EntryInformation = (TElVFSEntryInformation)Temp;
            }
            // The result logging sits after the finally block, so it is skipped when
            // GetEntryInformation throws.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoContentLengthReadValue", $"Value: {Value}");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoContentLengthReadValue", $"Success: {SBUtils.__Global.SBBoolToStr(Success)}");
            }
        }

        /// <summary>
        /// Performs the same lookup as the content-length reader, but formats DateModified as an
        /// HTTP date string through TElHTTPUtils. Success is false and Value is unchanged when the
        /// adapter does not return 0.
        /// </summary>
        protected internal void DoLastModifiedReadValue(Object Sender, String URL, String NS, String Name, ref String Value, TElXMLDOMElement Element, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLastModifiedReadValue", $"URL: {URL}");
            }
            TElVFSEntryInformation EntryInformation = new TElVFSEntryInformation();
            try
            {
                if (FFSAdapter.GetEntryInformation(URL, EntryInformation) == 0)
                {
                    Value = TElHTTPUtils.DateTimeToHTTPTime(EntryInformation.DateModified);
                    Success = true;
                }
                else
                {
                    Success = false;
                }
            }
            finally
            {
                object Temp = EntryInformation;
                SBUtils.__Global.FreeAndNil(ref Temp);
                EntryInformation = (TElVFSEntryInformation)Temp;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLastModifiedReadValue", $"Value: {Value}");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLastModifiedReadValue", $"Success: {SBUtils.__Global.SBBoolToStr(Success)}");
            }
        }

        /// <summary>
        /// Parses Value as an HTTP date into DateModified and asks the adapter to apply it, passing
        /// 2 as the third argument; the creation-date writer makes the same call with 4. Success is
        /// true only when SetEntryInformation returns 0.
        /// </summary>
        protected internal void DoLastModifiedWriteValue(Object Sender, String URL, String NS, String Name, String Value, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLastModifiedWriteValue", $"URL: {URL}");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLastModifiedWriteValue", $"Value: {Value}");
            }
            TElVFSEntryInformation EntryInformation = new TElVFSEntryInformation();
            try
            {
                // Parsing happens inside the try, so if HTTPTimeToDateTime throws, the info object
                // is still freed, Success keeps its incoming value, and the exception reaches the
                // caller.
                EntryInformation.DateModified = TElHTTPUtils.HTTPTimeToDateTime(Value);
                // Only DateModified is assigned on the new object; every other field keeps the
                // value the constructor gives it.
                Success = FFSAdapter.SetEntryInformation(URL, EntryInformation, 2) == 0;
            }
            finally
            {
                object Temp = EntryInformation;
                SBUtils.__Global.FreeAndNil(ref Temp);
                EntryInformation = (TElVFSEntryInformation)Temp;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoLastModifiedWriteValue", $"Success: {SBUtils.__Global.SBBoolToStr(Success)}");
            }
        }

        /// <summary>
        /// Works like the modification-date reader but formats DateCreated with DateTimeToISOTime.
        /// Creation dates therefore come out in that ISO form, while modification dates use the
        /// HTTP date form.
        /// </summary>
        protected internal void DoCreationDateReadValue(Object Sender, String URL, String NS, String Name, ref String Value, TElXMLDOMElement Element, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCreationDateReadValue", $"URL: {URL}");
            }
            TElVFSEntryInformation EntryInformation = new TElVFSEntryInformation();
            try
            {
                if (FFSAdapter.GetEntryInformation(URL, EntryInformation) == 0)
                {
                    Value = SBWebDAVCommon.__Global.DateTimeToISOTime(EntryInformation.DateCreated);
                    Success = true;
                }
                else
                {
                    Success = false;
                }
            }
            finally
            {
                object Temp = EntryInformation;
                SBUtils.__Global.FreeAndNil(ref Temp);
                EntryInformation = (TElVFSEntryInformation)Temp;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCreationDateReadValue", $"Value: {Value}");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCreationDateReadValue", $"Success: {SBUtils.__Global.SBBoolToStr(Success)}");
            }
        }

        /// <summary>
        /// Mirrors DoLastModifiedWriteValue for DateCreated: Value is parsed with ISOTimeToDateTime
        /// and applied with 4 as the third argument. A parse exception propagates after the info
        /// object is freed.
        /// </summary>
        protected internal void DoCreationDateWriteValue(Object Sender, String URL, String NS, String Name, String Value, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCreationDateWriteValue", $"URL: {URL}");
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCreationDateWriteValue", $"Value: {Value}");
            }
            TElVFSEntryInformation EntryInformation = new TElVFSEntryInformation();
            try
            {
                EntryInformation.DateCreated = SBWebDAVCommon.__Global.ISOTimeToDateTime(Value);
                Success = FFSAdapter.SetEntryInformation(URL, EntryInformation, 4) == 0;
            }
            finally
            {
                object Temp = EntryInformation;
                SBUtils.__Global.FreeAndNil(ref Temp);
                EntryInformation = (TElVFSEntryInformation)Temp;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCreationDateWriteValue", $"Success: {SBUtils.__Global.SBBoolToStr(Success)}");
            }
        }

        /// <summary>
        /// Leaves Value untouched and instead appends two address-data-type children to Element.
        /// Both carry content-type text/vcard, the first with version 3.0 and the second with 4.0.
        /// Success is always set to true.
        /// </summary>
        protected internal void DoSupportedAddressDataReadValue(Object Sender, String URL, String NS, String Name, ref String Value, TElXMLDOMElement Element, ref Boolean Success)
        {
            // The trace dumps the whole owning document rather than just Element, showing the
            // property in the context of the response being built.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal) && (Element.OwnerDocument != null))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedAddressDataReadValue", $"Element OwnerDocument: {Element.OwnerDocument.InnerXML}");
            }
            // Children are created through the document that owns Element, so they belong to the
            // same tree they are then appended to.
            TElXMLDOMDocument XMLDoc = Element.OwnerDocument;
            // AppendPrefix supplies the qualified name for the CardDAV namespace, and both
            // attributes are set in that same namespace rather than left unqualified.
            TElXMLDOMElement El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:carddav", AppendPrefix("urn:ietf:params:xml:ns:carddav", "address-data-type"));
            El.SetAttributeNS("urn:ietf:params:xml:ns:carddav", "content-type", "text/vcard");
            El.SetAttributeNS("urn:ietf:params:xml:ns:carddav", "version", "3.0");
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:carddav", AppendPrefix("urn:ietf:params:xml:ns:carddav", "address-data-type"));
            El.SetAttributeNS("urn:ietf:params:xml:ns:carddav", "content-type", "text/vcard");
            El.SetAttributeNS("urn:ietf:params:xml:ns:carddav", "version", "4.0");
            Element.AppendChild(El);
            Success = true;
        }
        /// <summary>
        /// Reports the CardDAV maximum resource size as a decimal string. A positive
        /// CardDAVOptions.MaxResourceSize is used as is, so 1048576 gives "1048576". Zero or any
        /// negative value is replaced by int.MaxValue, giving "2147483647", so the property always
        /// carries a positive number.
        /// </summary>
        protected internal void DoMaxCardResourceSizeReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            int MaxResourceSize;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMaxCardResourceSizeReadValue", $"CardDAVOptions MaxResourceSize: {SBStrUtils.__Global.IntToStr(this.CardDAVOptions.MaxResourceSize)}");
            }
            // The test is strictly greater than zero, so 0 is handled the same way as negative
            // settings.
            if (this.CardDAVOptions.MaxResourceSize > 0)
            {
                MaxResourceSize = this.CardDAVOptions.MaxResourceSize;
            }
            else
            {
                MaxResourceSize = int.MaxValue;
            }
            Value = SBStrUtils.__Global.IntToStr(MaxResourceSize);
            Success = true;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMaxCardResourceSizeReadValue", $"Value: {Value}");
            }
        }
        /// <summary>
        /// Applies the same rule as the CardDAV size reader but reads
        /// CalDAVOptions.MaxResourceSize. For example, a setting of -1 yields "2147483647" and
        /// 500000 yields "500000".
        /// </summary>
        protected internal void DoMaxCalResourceSizeReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            int MaxResourceSize;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMaxCalResourceSizeReadValue", $"CalDAVOptions.MaxResourceSize: {SBStrUtils.__Global.IntToStr(this.CalDAVOptions.MaxResourceSize)}");
            }
            if (this.CalDAVOptions.MaxResourceSize > 0)
            {
                MaxResourceSize = this.CalDAVOptions.MaxResourceSize;
            }
            else
            {
                MaxResourceSize = int.MaxValue;
            }
            Value = SBStrUtils.__Global.IntToStr(MaxResourceSize);
            Success = true;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMaxCalResourceSizeReadValue", $"Value: {Value}");
            }
        }
        /// <summary>
        /// Asks the principal backend for the address-book home set of URL and appends one DAV:
        /// href child per returned string, in list order. Value is not touched. Success is set to
        /// true even when the list comes back empty, which leaves the property element with no
        /// children.
        /// </summary>
        protected internal void DoAddressBookHomeSetReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            TElStringList Principals = new TElStringList();
            try
            {
                // The backend fills Principals in place; the list is created and freed by this
                // method.
                this.ACLOptions.PrincipalBackend.GetPrincipalAddressBookHomeSet(URL, Principals);
                TElXMLDOMDocument XMLDoc = Element.OwnerDocument;
                int i;
                // The loop bound is Count - 1 and inclusive, so an empty list gives stop = -1 and
                // the body never runs.
                int stop = Principals.Count - 1;
                for (i = 0; i <= stop; i++)
                {
                    TElXMLDOMElement El = XMLDoc.CreateElementNS("DAV:", AppendPrefix("DAV:", "href"));
                    El.TextContent = Principals[i];
                    Element.AppendChild(El);
                }
            }
            finally
            {
                object Temp = Principals;
                SBUtils.__Global.FreeAndNil(ref Temp);
                Principals = (TElStringList)Temp;
            }
            // Success is assigned after the finally block, so it keeps its incoming value if the
            // backend or the XML calls throw.
            Success = true;
        }
        /// <summary>
        /// Resolves URL to a principal through the backend and appends a single DAV: href holding
        /// Principal.Address. When no principal is found, Success is false and no child is added.
        /// </summary>
        protected internal void DoPrincipalAddressReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalAddressReadValue", $"URL: {URL}");
            }
            TElWebDAVPrincipal Principal = this.ACLOptions.PrincipalBackend.FindPrincipalByURL(URL);
            if (Principal == null)
            {
                // Returning before any XML work keeps Element empty for an unknown principal.
                Success = false;
                return;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal) && (Element.OwnerDocument != null))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoPrincipalAddressReadValue", $"Element OwnerDocument: {Element.OwnerDocument.InnerXML}");
            }
            TElXMLDOMDocument XMLDoc = Element.OwnerDocument;
            TElXMLDOMElement El = XMLDoc.CreateElementNS("DAV:", AppendPrefix("DAV:", "href"));
            El.TextContent = Principal.Address;
            Element.AppendChild(El);
            Success = true;
        }
        /// <summary>
        /// Appends three CardDAV supported-collation children with the fixed texts i;ascii-casemap,
        /// i;unicode-casemap and i;octet, in that order. The result does not depend on URL or
        /// configuration, Value is untouched, and Success is always true.
        /// </summary>
        protected internal void DoCardSupportedCollationSetReadValue(Object Sender, String URL, String NS, String Name,
                ref String Value, TElXMLDOMElement Element, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal) && (Element.OwnerDocument != null))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCardSupportedCollationSetReadValue", $"Element OwnerDocument: {Element.OwnerDocument.InnerXML}");
            }
            TElXMLDOMDocument XMLDoc = Element.OwnerDocument;
            TElXMLDOMElement El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:carddav", AppendPrefix("urn:ietf:params:xml:ns:carddav", "supported-collation"));
            El.TextContent = "i;ascii-casemap";
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:carddav", AppendPrefix("urn:ietf:params:xml:ns:carddav", "supported-collation"));
            El.TextContent = "i;unicode-casemap";
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:carddav", AppendPrefix("urn:ietf:params:xml:ns:carddav", "supported-collation"));
            El.TextContent = "i;octet";
            Element.AppendChild(El);
            Success = true;
        }
        /// <summary>
        /// Matches the CardDAV collation set in names and order, except that every element is
        /// created in the CalDAV namespace.
        /// </summary>
        protected internal void DoCalSupportedCollationSetReadValue(Object Sender, String URL, String NS, String Name,
                ref String Value, TElXMLDOMElement Element, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal) && (Element.OwnerDocument != null))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCalSupportedCollationSetReadValue", $"Element OwnerDocument: {Element.OwnerDocument.InnerXML}");
            }
            TElXMLDOMDocument XMLDoc = Element.OwnerDocument;
            TElXMLDOMElement El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "supported-collation"));
            El.TextContent = "i;ascii-casemap";
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "supported-collation"));
            El.TextContent = "i;unicode-casemap";
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "supported-collation"));
            El.TextContent = "i;octet";
            Element.AppendChild(El);
            Success = true;
        }
        /// <summary>
        /// Produces the address data of a vCard resource. It reads getcontenttype through
        /// DoReadProperty, loads the file into a TElVCard, evaluates the request filter, and on a
        /// match writes the serialized card into Element's text. Param must be a
        /// TElWebDAVAddressBookRequest. Its EvaluationResult is set here, which is the only thing
        /// that separates a match from a non-match, because both paths end with Success true.
        /// </summary>
        protected internal void DoAddressDataReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, Object Param, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAddressDataReadValue", $"URL: {URL}");
            }
            String ContentType = null;
            // Success is passed straight through, so the result of the content-type read becomes
            // this handler's starting result; a failed read returns immediately.
            DoReadProperty(this, URL, "DAV:", "getcontenttype", ref ContentType, null, ref Success);
            if (!Success)
            {
                return;
            }
            // Only resources whose content type compares equal to text/vcard are processed; any
            // other type ends with Success false and no text.
            if (!SBStrUtils.__Global.StringEquals(ContentType, "text/vcard"))
            {
                Success = false;
                return;
            }
            TElVCard VCard = new TElVCard();
            try
            {
                MemoryStream FileStream = new MemoryStream();
                try
                {
                    ReadAllFile(URL, FileStream);
                    // ReadAllFile writes the resource into the memory stream, leaving Position at
                    // the end. Rewinding it lets LoadFromStream read from the first byte.
                    FileStream.Position = 0;
                    try
                    {
                        VCard.LoadFromStream(FileStream);
                    }
                    catch (Exception E)
                    {
                        if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
                        {
                            SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAddressDataReadValue", E);
                        }
                        Success = false;
                        return;
                    }
                }
                finally
                {
                    object Temp = FileStream;
                    SBUtils.__Global.FreeAndNil(ref Temp);
                    FileStream = (MemoryStream)Temp;
                }
                // The as cast gives null for any Param of another type, so the caller has to pass
                // the address-book request object here.
                TElWebDAVAddressBookRequest Request = Param as TElWebDAVAddressBookRequest;
                // The filter result is stored on the request, so it outlives this call, and it
                // alone decides whether any card text is emitted.
                Request.EvaluationResult = EvaluateFilter(VCard, Request);
                if (Request.EvaluationResult)
                {
                    // When specific properties were requested, Include is assigned from the list
                    // dft builds from Request.Names, and that list is freed right after. With
                    // AllProp, Include is left as it was after loading.
                    if (!Request.AllProp)
                    {
                        TElStringList PropList = dft(Request.Names);
                        try
                        {
                            VCard.Include.Assign(PropList);
                        }
                        finally
                        {
                            object Temp = PropList;
                            SBUtils.__Global.FreeAndNil(ref Temp);
                            PropList = (TElStringList)Temp;
                        }
                    }
                    // FreeAndNil set FileStream to null above, so a new stream is needed before
                    // the card can be saved.
                    FileStream = new MemoryStream();
                    byte[] VCardECText;
                    try
                    {
                        VCard.SaveToStream(FileStream);
                        FileStream.Position = 0;
                        // The buffer is sized to the saved length and filled from position 0. For
                        // example, a 300-byte card gives a 300-byte array, which is then decoded
                        // as UTF-8 into Element's text.
                        VCardECText = new byte[FileStream.Length];
                        FileStream.Read(VCardECText, 0, VCardECText?.Length ?? 0);
                    }
                    finally
                    {
                        object Temp = FileStream;
                        SBUtils.__Global.FreeAndNil(ref Temp);
                        FileStream = (MemoryStream)Temp;
                    }
                    // On the matching path Success is never reassigned; it stays true from the
                    // content-type step.
                    Element.TextContent = SBStrUtils.__Global.UTF8ToStr(VCardECText);
                    SBUtils.__Global.ReleaseArray(ref VCardECText);
                }
                else
                {
                    // On a non-match, Element is left empty and Success is true, as it already was
                    // after the content-type check.
                    Success = true;
                }
            }
            finally
            {
                object Temp = VCard;
                SBUtils.__Global.FreeAndNil(ref Temp);
                VCard = (TElVCard)Temp;
            }
            // This logging runs only on paths that reach the end of the method, so it is skipped
            // after a failed content-type check or a parse failure.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                if (Element != null)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAddressDataReadValue", $"Element TextContent: {Element.TextContent}");
                }
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAddressDataReadValue", $"Success: {SBUtils.__Global.SBBoolToStr(Success)}");
            }
        }

        /// <summary>
        /// CalDAV counterpart of DoAddressDataReadValue. It requires getcontenttype text/calendar,
        /// parses a TElVCalendar, evaluates the TElWebDAVCalendarRequest passed as Param, and on a
        /// match writes the SaveToString output into Element. Unlike the vCard handler, its result
        /// logging sits in the outer finally. That logging therefore runs on every exit after the
        /// calendar is created, including parse failures and non-matches, but not after the
        /// content-type checks.
        /// </summary>
        protected internal void DoCalendarDataReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, Object Param, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCalendarDataReadValue", $"URL: {URL}");
            }
            String ContentType = null;
            DoReadProperty(this, URL, "DAV:", "getcontenttype", ref ContentType, null, ref Success);
            if (!Success)
            {
                return;
            }
            if (!SBStrUtils.__Global.StringEquals(ContentType, "text/calendar"))
            {
                Success = false;
                return;
            }
            TElVCalendar VCalendar = new TElVCalendar();
            try
            {
                MemoryStream FileStream = new MemoryStream();
                try
                {
                    ReadAllFile(URL, FileStream);
                    // Rewinding after ReadAllFile lets LoadFromStream start at the first byte of
                    // the buffered file.
                    FileStream.Position = 0;
                    try
                    {
                        VCalendar.LoadFromStream(FileStream);
                    }
                    catch (Exception E)
                    {
                        if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
                        {
                            SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCalendarDataReadValue", E);
                        }
                        Success = false;
                        return;
                    }
                }
                finally
                {
                    object Temp = FileStream;
                    SBUtils.__Global.FreeAndNil(ref Temp);
                    FileStream = (MemoryStream)Temp;
                }
                TElWebDAVCalendarRequest Request = Param as TElWebDAVCalendarRequest;
                Request.EvaluationResult = EvaluateFilter(VCalendar, Request);
                // A non-match returns with Success true and an empty Element; the match outcome is
                // carried only by Request.EvaluationResult.
                if (!Request.EvaluationResult)
                {
                    Success = true;
                    return;
                }
                TElStringList PropList = new TElStringList();
                try
                {
                    // Include is changed only when the request has a Comp selection that is not
                    // AllComp, in which case BuildCompPropList fills PropList from that selection.
                    // With no Comp, or with AllComp, PropList stays empty and is never assigned,
                    // so Include keeps its loaded value.
                    if ((Request.Comp != null) && !Request.Comp.AllComp)
                    {
                        BuildCompPropList(Request.Comp, PropList);
                        VCalendar.Include.Assign(PropList);
                    }
                }
                finally
                {
                    object Temp = PropList;
                    SBUtils.__Global.FreeAndNil(ref Temp);
                    PropList = (TElStringList)Temp;
                }
                // SaveToString yields the text directly, without the byte buffer and UTF-8
                // decoding step used by the vCard path.
                Element.TextContent = VCalendar.SaveToString();
            }
            finally
            {
                object Temp = VCalendar;
                SBUtils.__Global.FreeAndNil(ref Temp);
                VCalendar = (TElVCalendar)Temp;
                if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
                {
                    if (Element != null)
                    {
                        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCalendarDataReadValue", $"Element TextContent: {Element.TextContent}");
                    }
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCalendarDataReadValue", $"Success: {SBUtils.__Global.SBBoolToStr(Success)}");
                }
            }
        }

        /// <summary>
        /// Sets content-type text/calendar and version 2.0 as CalDAV-namespaced attributes on
        /// Element itself, rather than adding children. Value is untouched and Success is always
        /// true.
        /// </summary>
        protected internal void DoSupportedCalendarDataReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal) && (Element != null))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedCalendarDataReadValue", $"Element: {Element.InnerXML}");
            }
            Element.SetAttributeNS("urn:ietf:params:xml:ns:caldav", "content-type", "text/calendar");
            Element.SetAttributeNS("urn:ietf:params:xml:ns:caldav", "version", "2.0");
            Success = true;
        }
        /// <summary>
        /// Appends five CalDAV comp children named VEVENT, VTODO, VJOURNAL, VFREEBUSY and
        /// VTIMEZONE, in that order. The list is fixed and depends neither on URL nor on options.
        /// </summary>
        protected internal void DoSupportedCalendarComponentSetReadValue(Object Sender, String URL, String NS, String Name,
                ref String Value, TElXMLDOMElement Element, ref Boolean Success)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal) && (Element.OwnerDocument != null))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedCalendarComponentSetReadValue", $"Element OwnerDocument: {Element.OwnerDocument.InnerXML}");
            }
            TElXMLDOMDocument XMLDoc = Element.OwnerDocument;
            TElXMLDOMElement El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "comp"));
            // The name attribute is set without a namespace, unlike the namespaced attributes in
            // the address-data-type and supported-calendar-data handlers.
            El.SetAttribute("name", "VEVENT");
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "comp"));
            El.SetAttribute("name", "VTODO");
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "comp"));
            El.SetAttribute("name", "VJOURNAL");
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "comp"));
            El.SetAttribute("name", "VFREEBUSY");
            Element.AppendChild(El);
            El = XMLDoc.CreateElementNS("urn:ietf:params:xml:ns:caldav", AppendPrefix("urn:ietf:params:xml:ns:caldav", "comp"));
            El.SetAttribute("name", "VTIMEZONE");
            Element.AppendChild(El);
            Success = true;
        }
        /// <summary>
        /// Formats CalDAVOptions.MinDateTime with DateTimeToXMLString into Value. There is no check
        /// for an unset option, so whatever it holds is reported, and Success is always true.
        /// </summary>
        protected internal void DoMinDataTimeReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            Value = SBXMLUtils.__Global.DateTimeToXMLString(this.CalDAVOptions.MinDateTime);
            Success = true;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMinDataTimeReadValue", $"Value: {Value}");
            }
        }
        /// <summary>
        /// Works like the minimum reader but reports CalDAVOptions.MaxDateTime, with the same
        /// formatting and an unconditional Success.
        /// </summary>
        protected internal void DoMaxDataTimeReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            Value = SBXMLUtils.__Global.DateTimeToXMLString(this.CalDAVOptions.MaxDateTime);
            Success = true;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMaxDataTimeReadValue", $"Value: {Value}");
            }
        }
        /// <summary>
        /// Reports the recurrence-instance limit with the same rule as the resource-size readers. A
        /// positive MaxRecurrenceInstances such as 100 gives "100", while 0 or a negative value
        /// gives int.MaxValue, "2147483647". Unlike those readers, it logs only the resulting value
        /// and not the configured option.
        /// </summary>
        protected internal void DoMaxInstancesReadValue(Object Sender, String URL, String NS, String Name, ref String Value,
                TElXMLDOMElement Element, ref Boolean Success)
        {
            int MaxInstances;
            if (this.CalDAVOptions.MaxRecurrenceInstances > 0)
            {
                MaxInstances = this.CalDAVOptions.MaxRecurrenceInstances;
            }
            else
            {
                MaxInstances = int.MaxValue;
            }
            Value = SBStrUtils.__Global.IntToStr(MaxInstances);
            Success = true;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlFatal))
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoMaxInstancesReadValue", $"Value: {Value}");
            }
        }
    }
}
