/*
 * Reads files and stores WebDAV dead properties through the file-system adapter FFSAdapter, and
 * answers property reads for principal and ACL properties. Dead properties are stored as file tags
 * whose key is built from the namespace and name, so the write, read and remove handlers must
 * build the key the same way. Reads, writes and removals on URLs that ResourceType flags as
 * Context are refused or answered from the principal backend. The ACL handlers fill the caller's
 * XML element through handlers on ACLOptions for the current FPrincipal. Each method traces its
 * inputs and results through the global dumper when its level is not ddlNone.
 */
using System;
using System.IO;

namespace SBWebDAVServer
{
	public partial class TElWebDAVServer : SBBaseClasses.TElTransportControlBase
	{
		/// <summary>
		/// Copies the whole content of URL into Strm and returns true only if every read succeeds.
		/// On a read error it returns false, and Strm keeps whatever was already written, so
		/// callers must not trust Strm on false.
		/// </summary>
		protected internal bool ReadAllFile(string URL, MemoryStream Strm)
		{
			object Handle = null;
			int br;
			byte[] buf = null;
			int ecode = 0;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ReadAllFile", "URL: " + URL);
			}
			bool result = false;
			// If the open fails, the method returns before the try block, so there is no handle to
			// close and no buffer to release.
			if (FFSAdapter.FileOpen(URL, 0x00000001, SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite, ref Handle) != 0)
			{
				return result;
			}
			try
			{
				// Reads go through a 102400-byte buffer. For example, a 250000-byte file takes
				// reads of 102400, 102400 and 45200 bytes, then a fourth read returns 0 and ends
				// the loop.
				SBUtils.__Global.SetLength(ref buf, 102400);
				do
				{
					// The read count is checked only after ecode, so an error ends the method even
					// if a partial count came back.
					br = FFSAdapter.FileRead(Handle, buf, 0, buf != null ? buf.Length : 0, ref ecode);
					if (ecode != 0)
					{
						return result;
					}

					if (br > 0)
					{
						Strm.Write(buf, 0, br);
					}
				}
				while (br > 0);
			}
			finally
			{
				// This runs on every exit from the try block, including the early return on a read
				// error, so the handle is always closed and the buffer released once the open has
				// succeeded.
				FFSAdapter.FileClose(Handle);
				SBUtils.__Global.ReleaseArray(ref buf);
			}
			result = true;
			// Strm is dumped only after a full read, at trace level, because it can hold the whole
			// file.
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) && Strm != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ReadAllFile", "Strm:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "ReadAllFile", Strm);
			}
			return result;
		}
		/// <summary>
		/// Appends to the caller's List, without clearing it, each registered property from
		/// FPropList that applies to URL. A property with none of the Principal, AddressBook or
		/// Calendar flags always applies. A flagged property applies only when the URL has at least
		/// one of the same kinds.
		/// </summary>
		protected internal void BuildPropnameList(string URL, SBLists.ArrayList List)
		{
			TElWebDAVProperty Prop;
			bool Principal = false;
			bool AddressBook = false;
			bool Calendar = false;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildPropnameList", "URL: " + URL);
			}
			// ResourceType sets the three flags for URL, and they stay false when it does not set
			// them.
			this.ResourceType(URL, ref Principal, ref AddressBook, ref Calendar);
			// The else-if chain adds each property at most once per call. For example, on an
			// address-book URL, a property flagged both AddressBook and Calendar is added by the
			// second branch. A property flagged only Calendar is skipped.
			for (int I = 0, _for0_to = FPropList.Count - 1; I <= _for0_to; ++I)
			{
				Prop = (this.FPropList[I] as TElWebDAVProperty);
				if (Principal && Prop.Principal)
				{
					List.Add(Prop);
				}
				else if (AddressBook && Prop.AddressBook)
				{
					List.Add(Prop);
				}
				else if (Calendar && Prop.Calendar)
				{
					List.Add(Prop);
				}
				else if (!Prop.Principal && !Prop.AddressBook && !Prop.Calendar)
				{
					List.Add(Prop);
				}
			}
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) && List != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildPropnameList", "List: " + SBStrUtils.__Global.IntToStr(List.Count));
				for (int I = 0, _for1_to = List.Count - 1; I <= _for1_to; ++I)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildPropnameList", "NS : " + (List[I] as TElWebDAVProperty).NS);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildPropnameList", "Name : " + (List[I] as TElWebDAVProperty).Name);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "BuildPropnameList", "Description : " + (List[I] as TElWebDAVProperty).Description);
				}
			}
		}
		/// <summary>
		/// Stores Value as a dead property of URL through WriteFileTag and reports success when the
		/// adapter returns 0.
		/// </summary>
		protected internal void DoWriteProperty(object Sender, string URL, string NS, string Name, string Value, ref bool Success)
		{
			int ecode;
			string TagValue;
			bool Context = false;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWriteProperty", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWriteProperty", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWriteProperty", "Name: " + Name);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWriteProperty", "Value: " + Value);
			}
			// This overload of ResourceType takes a single flag. Any URL it marks as Context gets
			// Success false, and nothing is written.
			this.ResourceType(URL, ref Context);
			if (Context)
			{
				Success = false;
				return;
			}
			// The tag key wraps the namespace and name. For example, NS "DAV:" and Name "author"
			// give "<ns>DAV:</ns><name>author</name>". DoReadProperty and DoRemoveProperty build
			// the identical key, so any change here must be made in all three places.
			TagValue = "<ns>" + NS + "</ns><name>" + Name + "</name>";
			ecode = FFSAdapter.WriteFileTag(URL, TagValue, Value);
			Success = ecode == 0;
			// This adapter code is not reported through Success. It becomes an
			// EElWebDAVServerError with the message that the adapter events are not set, so the
			// caller sees an exception instead of a failed property.
			if (ecode == 0x00019432)
			{
				throw new SBWebDAVCommon.EElWebDAVServerError(0x0002BA06, ecode, "FileSystemAdapter events are not set");
			}
			SBUtils.__Global.ReleaseString(ref TagValue);
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoWriteProperty", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}
		//read callback method
		protected internal void DoReadProperty(object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
		{
			// For Context URLs, a fixed set of DAV: properties is answered from the principal
			// backend or from constants. Any other URL is read from the file tag with the same key
			// that DoWriteProperty writes. Success starts as true for Context URLs and is cleared
			// by any branch that cannot supply a value.
			int ecode;
			string TagValue;
			bool Context = false;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReadProperty", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReadProperty", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReadProperty", "Name: " + Name);
			}
			this.ResourceType(URL, ref Context);
			if (Context)
			{
				Success = true;
				TElWebDAVPrincipal Principal;
				// The namespace must equal "DAV:" exactly through StringEquals. Any other
				// namespace on a Context URL fails, even for a name listed below.
				if ((SBStrUtils.__Global.StringEquals(NS, "DAV:")))
				{
					if ((SBStrUtils.__Global.StringEquals(Name, "displayname")))
					{
						// displayname and getetag depend on FindPrincipalByURL. When it returns
						// null, Success is false and Value is left as the caller passed it.
						Principal = this.ACLOptions.PrincipalBackend.FindPrincipalByURL(URL);
						{
							if(Principal != null)
								Value = Principal.DisplayName;
							else
								Success = false;
						}
					}
					else if ((SBStrUtils.__Global.StringEquals(Name, "getcontentlanguage")))
					{
						// The content language, type and length are constants for Context URLs: an
						// empty string, "application/xml" and "0". These need no backend lookup.
						Value = SBStrUtils.__Global.EmptyString;
					}
					else if ((SBStrUtils.__Global.StringEquals(Name, "getcontenttype")))
					{
						Value = "application/xml";
					}
					else if ((SBStrUtils.__Global.StringEquals(Name, "getcontentlength")))
					{
						Value = "0";
					}
					else if ((SBStrUtils.__Global.StringEquals(Name, "getetag")))
					{
						Principal = this.ACLOptions.PrincipalBackend.FindPrincipalByURL(URL);
						{
							if (Principal != null)
								Value = Principal.ETag;
							else
								Success = false;
						}
					}
					else
					{
						Success = false;
					}
				}
				else
				{
					Success = false;
				}
			}
			else
			{
				TagValue = "<ns>" + NS + "</ns><name>" + Name + "</name>";
				// Value is passed by ref straight to the adapter, so on failure it holds whatever
				// ReadFileTag left in it.
				ecode = FFSAdapter.ReadFileTag(URL, TagValue, ref Value);
				Success = ecode == 0;
				if (ecode == 0x00019432)
				{
					throw new SBWebDAVCommon.EElWebDAVServerError("FileSystemAdapter events are not set");
				}
				SBUtils.__Global.ReleaseString(ref TagValue);
			}
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReadProperty", "Value: " + Value);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoReadProperty", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}
		//remove callback method
		protected internal void DoRemoveProperty(object Sender, string URL, string NS, string Name, ref bool Success)
		{
			// Deletes the dead-property tag for NS and Name from URL. It mirrors DoWriteProperty:
			// Context URLs fail without touching storage, and success means the adapter returned
			// 0.
			int ecode;
			string TagValue;
			bool Context = false;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoRemoveProperty", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoRemoveProperty", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoRemoveProperty", "Name: " + Name);
			}
			this.ResourceType(URL, ref Context);
			if (Context)
			{
				Success = false;
				return;
			}
			TagValue = "<ns>" + NS + "</ns><name>" + Name + "</name>";
			ecode = FFSAdapter.DeleteFileTag(URL, TagValue);
			Success = ecode == 0;
			// This is the same adapter code that the write and read handlers turn into an
			// exception. Here, too, it is raised rather than reported as a failed removal.
			if (ecode == 0x00019432)
			{
				throw new SBWebDAVCommon.EElWebDAVServerError("FileSystemAdapter events are not set");
			}
			SBUtils.__Global.ReleaseString(ref TagValue);
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoRemoveProperty", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}
		/// <summary>
		/// Reports a write as successful without storing Value anywhere. A property bound to this
		/// handler accepts writes that have no effect on later reads.
		/// </summary>
		protected internal void DoSuccessStubWriteValue(object Sender, string URL, string NS, string Name, string Value, ref bool Success)
		{
			Success = true;
		}
		/// <summary>
		/// Reports a removal as successful without deleting anything, the counterpart of
		/// DoSuccessStubWriteValue.
		/// </summary>
		protected internal void DoSuccessStubRemove(object Sender, string URL, string NS, string Name, ref bool Success)
		{
			Success = true;
		}
		//read callback method owner property
		protected internal void DoOwnerReadValue(object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
		{
			// The owner comes from the FOnReadOwner handler as a principal. Its URL is written
			// either as a DAV:href child of Element or, when there is no element, as the plain
			// Value. With no handler assigned, Success is false.
			TElWebDAVPrincipal Prop = null;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoOwnerReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoOwnerReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoOwnerReadValue", "Name: " + Name);
			}
			if (this.ACLOptions.FOnReadOwner != null)
			{
				this.ACLOptions.FOnReadOwner(this, URL, ref Prop);
				if (Element != null)
				{
					// The href is created in Element's own document, because a node made elsewhere
					// could not be appended to Element.
					SBXMLCore.TElXMLDOMElement TempElement = Element.OwnerDocument.CreateElementNS("DAV:", AppendPrefix("DAV:", "href"));
					TempElement.TextContent = Prop.URL;
					Element.AppendChild(TempElement);
				}
				else
				{
					Value = Prop.URL;
				}
				Success = true;
			}
			else
			{
				Success = false;
			}
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoOwnerReadValue", "Value: " + Value);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoOwnerReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}
		//read callback method
		protected internal void DoGroupReadValue(object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
		{
			// Reports only the first entry of the principal's Groups, as a DAV:href child or as
			// Value. An empty Groups list still gives Success true, with nothing added and Value
			// unchanged.
			TElWebDAVPrincipal Prop = null;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupReadValue", "Name: " + Name);
			}
			if (this.ACLOptions.FOnReadOwner != null)
			{
				this.ACLOptions.FOnReadOwner(this, URL, ref Prop);
				if (Prop.Groups.Count > 0)
				{
					if (Element != null)
					{
						SBXMLCore.TElXMLDOMElement TempElement = Element.OwnerDocument.CreateElementNS("DAV:", AppendPrefix("DAV:", "href"));
						TempElement.TextContent = Prop.Groups[0];
						Element.AppendChild(TempElement);
					}
					else
					{
						Value = Prop.Groups[0];
					}
				}
				Success = true;
			}
			else
			{
				Success = false;
			}
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupReadValue", "Value: " + Value);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoGroupReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}
		/// <summary>
		/// Builds the DAV current-user-privilege-set for FPrincipal on URL. It appends one
		/// privilege element, wrapping a single named child, to Element for each bit set in the
		/// mask that FOnReadCurrentUserPrivileges returns. Element must have an OwnerDocument,
		/// since every node is created from it. Value is never set here, and the result lives only
		/// in Element.
		/// </summary>
		protected internal void DoCurrentUserPrivilegeSetReadValue(object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
		{
			int DavPrivileges = 0;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCurrentUserPrivilegeSetReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCurrentUserPrivilegeSetReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCurrentUserPrivilegeSetReadValue", "Name: " + Name);
			}
			if (this.ACLOptions.FOnReadCurrentUserPrivileges != null)
			{
				this.ACLOptions.FOnReadCurrentUserPrivileges(this, URL, FPrincipal, ref DavPrivileges);
				// The mask must include bit 0x40, the bit that this method emits as
				// read-current-user-privilege-set. Without it, Success is false and no privilege
				// elements are added.
				if ((DavPrivileges & 0x00000040) != 0x00000040)
				{
					Success = false;
					return;
				}
				if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) && Element.OwnerDocument!=null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCurrentUserPrivilegeSetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
				}
				SBXMLCore.TElXMLDOMDocument Document = Element.OwnerDocument;
				SBXMLCore.TElXMLDOMElement TempElement;
				SBXMLCore.TElXMLDOMElement Node;
				// The checks run in a fixed order, so the output order is always read, read-acl,
				// read-current-user-privilege-set, write, write-properties, write-content,
				// write-acl, bind, unbind, unlock. For example, a mask of 0x60 adds read-acl and
				// read-current-user-privilege-set, plus any of the wdpRead or wdpWrite entries
				// whose bits it shares.
				if ((DavPrivileges & __Global.wdpRead) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "read"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000020) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "read-acl"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000040) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "read-current-user-privilege-set"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & __Global.wdpWrite) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "write"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000001) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "write-properties"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000002) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "write-content"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000004) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "write-acl"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000008) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "bind"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000010) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "unbind"));
					TempElement.AppendChild(Node);
				}
				if ((DavPrivileges & 0x00000080) > 0)
				{
					TempElement = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "privilege"));
					Element.AppendChild(TempElement);
					Node = Document.CreateElementNS("DAV:", AppendPrefix("DAV:", "unlock"));
					TempElement.AppendChild(Node);
				}
				// Success is true whenever the handler exists and bit 0x40 was set, even if no
				// other bit produced an element.
				Success = true;
			}
			else
			{
				Success = false;
			}
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCurrentUserPrivilegeSetReadValue", "Value: " + Value);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoCurrentUserPrivilegeSetReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}
		/// <summary>
		/// Builds the DAV supported-privilege-set tree for URL under Element from the mask that
		/// DoGetSupportedPrivileges fills. When that call returns false, Success is false and
		/// Element is untouched. Every node comes from dfs with Element's owner document, and Value
		/// is never set.
		/// </summary>
		protected internal void DoSupportedPrivilegeSetReadValue(object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
		{
			int DavPrivileges = 0;
			SBXMLCore.TElXMLDOMDocument Document;
			SBXMLCore.TElXMLDOMElement Node;
			SBXMLCore.TElXMLDOMElement TempElement;
			SBXMLCore.TElXMLDOMElement ChildElement;
			short[] ReadPrivileges;
			short[] WritePrivileges;
			short[] NestedPrivileges;
			short[] TempPrivileges = null;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedPrivilegeSetReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedPrivilegeSetReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedPrivilegeSetReadValue", "Name: " + Name);
			}
			if (!this.DoGetSupportedPrivileges(URL, ref DavPrivileges))
			{
				Success = false;
				return;
			}
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) && Element.OwnerDocument!=null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedPrivilegeSetReadValue", "Element OwnerDocument: " + Element.OwnerDocument.InnerXML);
			}
			Document = Element.OwnerDocument;
			// If the mask shares bits with wdpAll, the wdpAll node becomes the parent of all later
			// entries. Otherwise the entries are appended directly to Element.
			if ((DavPrivileges & __Global.wdpAll) > 0)
			{
				Node = dfs(Document, __Global.wdpAll);
				Element.AppendChild(Node);
			}
			else
			{
				Node = Element;
			}
			// The (short) cast keeps only the low 16 bits of the mask. The three boolean positions
			// select which list PrivilegesArray returns: the top-level entries, the children
			// placed under wdpRead, or the children placed under wdpWrite.
			ReadPrivileges = __Global.PrivilegesArray((short)DavPrivileges, true, false, false);
			NestedPrivileges = __Global.PrivilegesArray((short)DavPrivileges, false, true, false);
			WritePrivileges = __Global.PrivilegesArray((short)DavPrivileges, false, false, true);
			if (ReadPrivileges != null)
			{
				for (int _for_to = 0; _for_to < ReadPrivileges.Length; ++_for_to)
				{
					int I2 = _for_to;
					TempElement = dfs(Document, ReadPrivileges[I2]);
					Node.AppendChild(TempElement);
					// Only the wdpRead and wdpWrite entries get children. For example, with
					// wdpAll, wdpRead and wdpWrite in the mask, the tree is wdpAll holding wdpRead
					// over the nested list and wdpWrite over the write list.
					if (ReadPrivileges[I2] == __Global.wdpRead)
					{
						TempPrivileges = NestedPrivileges;
					}
					else if (ReadPrivileges[I2] == __Global.wdpWrite)
					{
						TempPrivileges = WritePrivileges;
					}
					else
					{
						// Clearing TempPrivileges here keeps an entry that is neither read nor
						// write from reusing the children of the previous entry.
						SBUtils.__Global.SetLength(ref TempPrivileges, 0);
					}
					if ((TempPrivileges != null ? TempPrivileges.Length : 0) > 0 && TempPrivileges != null)
					{
						for (int _for2_to = 0; _for2_to < TempPrivileges.Length; ++_for2_to)
						{
							int J2 = _for2_to;
							ChildElement = dfs(Document, TempPrivileges[J2]);
							TempElement.AppendChild(ChildElement);
						}
					}
				}
			}
			Success = true;
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedPrivilegeSetReadValue", "Value: " + Value);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoSupportedPrivilegeSetReadValue", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}
		/// <summary>
		/// Writes the ACL restrictions for URL and FPrincipal into Element. A new restrictions
		/// object is filled by FOnGetACLRestrictions when that handler is assigned. It is saved in
		/// either case, so with no handler its initial state is written and Success is still true.
		/// </summary>
		protected internal void DoAclRestrictionsReadValue(object Sender, string URL, string NS, string Name, ref string Value, SBXMLCore.TElXMLDOMElement Element, ref bool Success)
		{
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAclRestrictionsReadValue", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAclRestrictionsReadValue", "NS: " + NS);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVServer", "SBWebDAVServer", "TElWebDAVServer", "DoAclRestrictionsReadValue", "Name: " + Name);
			}
			SBWebDAVCommon.TElWebDAVACLRestrictions Restrictions = new SBWebDAVCommon.TElWebDAVACLRestrictions();
			try
			{
				if (this.ACLOptions.FOnGetACLRestrictions != null)
				{
					this.ACLOptions.FOnGetACLRestrictions(this, URL, FPrincipal, Restrictions);
				}
				Restrictions.SaveToXML(Element);
				Success = true;
			}
			finally
			{
				// FreeAndNil takes a ref object, so the restrictions pass through an object
				// variable and are cast back. The object is freed even if the handler or SaveToXML
				// throws, in which case Success is left unset.
				object tempRestrictions = Restrictions;
				SBUtils.__Global.FreeAndNil(ref tempRestrictions);
				Restrictions = (SBWebDAVCommon.TElWebDAVACLRestrictions) tempRestrictions;
			}
		}
	}
}
