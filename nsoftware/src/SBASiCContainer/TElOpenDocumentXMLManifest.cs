/*
 * Models the manifest element of an OpenDocument package as a list of file entries plus an
 * optional version string. LoadFromXML rebuilds the list from a DOM element's direct file-entry
 * children, and SaveToXML writes the version and every entry under a new prefixed manifest
 * element. Adding entries marks the object modified; Clear, which both loading and Destroy run
 * first, frees all entries and resets that flag.
 */
using System;
using SBUtils;
using SBLists;
using SBXMLCore;

namespace SBASiCContainer
{
	public class TElOpenDocumentXMLManifest : TElOpenDocumentXMLElement
	{
		protected internal ArrayList FFileEntries;
		protected internal string FVersion;
		protected internal int GetCount()
		{
			int
				Result = FFileEntries.Count;
			return Result;
		}
		
		protected internal TElOpenDocumentXMLManifestFileEntry GetFileEntry(int Index)
		{
			TElOpenDocumentXMLManifestFileEntry
				Result;
			// Unlike the container classes, an out-of-range index throws an EElASiCError that
			// carries the index, rather than returning null.
			if ((Index >= 0) && (Index < Count))
				Result = ((FFileEntries[Index])) as TElOpenDocumentXMLManifestFileEntry;
			else
				throw new EElASiCError(737284, "Index out of bounds ({0})", Index);
			return Result;
		}
		
		public TElOpenDocumentXMLManifest()
		{
			FFileEntries = new ArrayList();
		}
		
		public override void Destroy()
		{
			object
				Obj;
			Clear();
			Obj = FFileEntries;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FFileEntries = (ArrayList)Obj;
			base.Destroy();
		}
		
		public int Add(TElOpenDocumentXMLManifestFileEntry AFileEntry)
		{
			int
				Result;
			// A null entry is not stored and gives -1, but the modified flag is still set.
			if (AFileEntry != null)
				Result = FFileEntries.Add(AFileEntry);
			else
				Result = -1;
			FModified = true;
			return Result;
		}
		
		public int Add(string FullPath, string MediaType)
		{
			TElOpenDocumentXMLManifest
				self = this;
			TElOpenDocumentXMLManifestFileEntry
				AFileEntry;
			int
				Result;
			AFileEntry = new TElOpenDocumentXMLManifestFileEntry();
			AFileEntry.FullPath = FullPath;
			AFileEntry.MediaType = MediaType;
			Result = self.Add(AFileEntry);
			return Result;
		}
		
		public override void Clear()
		{
			// The base Clear drops the stored XML element and resets the modified flag before the
			// entries are freed.
			base.Clear();
			int i;
			int stop;
			
			stop = FFileEntries.Count - 1;
			var stop_ = stop;
			i = 0;
			if (i <= stop_)
			{
				stop = stop_ + 1;
				do
				{
					((TElOpenDocumentXMLManifestFileEntry)(FFileEntries[i])).Free();
					// Each slot is nulled after its entry is freed, before the list itself is
					// emptied.
					FFileEntries[i] = null;
					i++;
				} while (i != stop);
			}
			
			FFileEntries.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			TElXMLDOMNode
				Node;
			TElOpenDocumentXMLManifestFileEntry
				FileEntry;
			object
				Obj;
			// Existing entries are freed before validation, so a rejected element still leaves the
			// list empty.
			Clear();
			if (Element == null)
				throw new EElASiCError(737282, "No XML element available");
			if (((!(Element is TElXMLDOMElement)) || ((Element.LocalName != "manifest"))) || ((Element.NamespaceURI != "urn:oasis:names:tc:opendocument:xmlns:manifest:1.0")))
				throw new EElASiCError(737281, "Invalid XML element");
			FXMLElement = Element;
			FVersion = __Global.GetManifestAttribute(Element, "version");
			Node = Element.FirstChild;
			while (Node != null)
			{
				// Node type 1 is the DOM element node type, so text, comment and other nodes are
				// skipped.
				if (((((Node.NodeType == 1)) && ((Node.LocalName == "file-entry")))) && ((Element.NamespaceURI == "urn:oasis:names:tc:opendocument:xmlns:manifest:1.0")))
				{
					FileEntry = new TElOpenDocumentXMLManifestFileEntry();
					try
					{
						FileEntry.LoadFromXML((TElXMLDOMElement)(Node));
						FFileEntries.Add(FileEntry);
					}
					catch(Exception)
					{
						// A file entry that fails to load is freed before the exception is
						// rethrown; entries loaded earlier stay in the list.
						Obj = FileEntry;
						SBUtils.__Global.FreeAndNil(ref Obj);
						FileEntry = (TElOpenDocumentXMLManifestFileEntry)Obj;
						throw;
					}
				}
				Node = Node.NextSibling;
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElOpenDocumentXMLManifest
				self = this;
			TElXMLDOMElement
				Result;
			int i;
			int stop;
			
			if (Document == null)
				throw new EElASiCError(737283, "No XML document available");
			Result = Document.CreateElementNS("urn:oasis:names:tc:opendocument:xmlns:manifest:1.0", "manifest");
			SBXMLUtils.__Global.AddPrefixes(Result, "manifest", "urn:oasis:names:tc:opendocument:xmlns:manifest:1.0");
			FXMLElement = Result;
			var Version = FVersion;
			// A null or empty version writes no version attribute.
			if (((Version) != null ? Version.Length : 0) > 0)
				Result.SetAttributeNS("urn:oasis:names:tc:opendocument:xmlns:manifest:1.0", "version", FVersion);
			stop = self.Count - 1;
			var stop_ = stop;
			i = 0;
			if (i <= stop_)
			{
				stop = stop_ + 1;
				do
				{
					// Entries are written in list order through the formatter.
					TElXMLCustomFormatter.AppendElement(Formatter, Result, self[i], Document);
					i++;
				} while (i != stop);
			}
			
			return Result;
		}
		
		public int Count
		{
			get
			{
				TElOpenDocumentXMLManifest
					self = this;
				return self.GetCount();
			}
		}
		
		[System.Runtime.CompilerServices.IndexerName("FileEntries")]
		public TElOpenDocumentXMLManifestFileEntry this[int Index]
		{
			get
			{
				TElOpenDocumentXMLManifest
					self = this;
				return self.GetFileEntry(Index);
			}
		}
	}
}
