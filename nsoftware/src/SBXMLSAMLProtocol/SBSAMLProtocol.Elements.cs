/*
 * Holds a status response together with the assertions it carries, and provides a factory that
 * picks the matching response class from a document's root name. LoadFromXML lets the base class
 * read the common status fields. It then turns each child in the SAML 2.0 assertion namespace
 * named Assertion or EncryptedAssertion into an assertion object, giving each its own clone of the
 * security handler. SaveToXML writes the base element and appends the stored assertions in list
 * order. The list is created in the constructor, handed to FreeList by Clear through Cleanup, and
 * the list object itself is released in Destroy.
 */
using System;
using System.Runtime.CompilerServices;

using SBUtils;
using SBStrUtils;
using SBDumper;
using SBLists;
using SBXMLCore;
using SBXMLSAMLCore;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLResponseElement : TElSAMLStatusResponseType
    {
		/// <summary>
		/// Owned list of TElSAMLAssertionType items in the order they were added. Both AddAssertion
		/// and LoadFromXML append to it.
		/// </summary>
		protected SBLists.ArrayList FAssertions;
		
		private void Cleanup()
		{
			SBXMLSAMLCore.__Global.FreeList(FAssertions);
		}
		
		protected TElSAMLAssertionType GetAssertion(int Index)
		{
			TElSAMLAssertionType result;
			// Out-of-range indexes, including negative ones, yield null rather than throwing. For
			// example, with two assertions, index 2 returns null.
			if (Index >= 0 && Index < FAssertions.Count)
				result = FAssertions[Index] as TElSAMLAssertionType;
			else
				result = null;
			return result;
		}
		
		protected int GetAssertionCount()
		{
			int result = FAssertions.Count;
			return result;
		}
		
		public TElSAMLResponseElement() : base()
		{
			
			FAssertions = new SBLists.ArrayList();
			FElementName = "Response";
		}
		
		public override void Destroy()
		{
			TElSAMLResponseElement intf = this;
			intf.Cleanup();
			// FreeAndNil takes an object reference, so the list passes through a temporary and the
			// result is cast back to the field.
			object list = FAssertions;
			SBUtils.__Global.FreeAndNil(ref list);
			FAssertions = list as SBLists.ArrayList;
			base.Destroy();
		}

		/// <summary>
		/// Chooses the class by the root element's local name only, not by its namespace. The
		/// returned object is not loaded here. An unrecognized root such as AuthnRequest yields
		/// null, so callers must check the result before using it.
		/// </summary>
		public static new TElSAMLStatusResponseType GetInstance(TElXMLDOMDocument Doc)
		{
			TElSAMLStatusResponseType result;
			TElXMLDOMElement el;
			el = Doc.DocumentElement;
			if (el.LocalName == "Response")
			{
				result = new TElSAMLResponseElement();
			}
			else
			if (el.LocalName == "LogoutResponse")
			{
				result = new TElSAMLLogoutResponseElement();
			}
			else
			if (el.LocalName == "ArtifactResponse")
			{
				result = new TElSAMLArtifactResponseElement();
			}
			else
			if (el.LocalName == "NameIDMappingResponse")
			{
				result = new TElSAMLNameIDMappingResponseElement();
			}
			else
			{
				result = null;
			}
			return result;
		}
		
		public override void Clear()
		{
			TElSAMLResponseElement intf = this;
			intf.Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			TElXMLDOMNode node;
			TElSAMLAssertionType Assertion;
			for (node = Element.FirstChild; node != null; node = node.NextSibling)
			{
				// Non-element nodes and children outside the assertion namespace are skipped.
				// Unknown local names inside that namespace leave Assertion null and are skipped
				// as well.
				if (node is TElXMLDOMElement && node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion")
				{
					if (node.LocalName == "Assertion")
					{
						Assertion = new TElSAMLAssertionElement();
					}
					else
					if (node.LocalName == "EncryptedAssertion")
					{
						Assertion = new TElSAMLEncryptedAssertionElement();
					}
					else
					{
						Assertion = null;
					}
					if (Assertion != null)
					{
						// Each assertion gets its own clone of the handler and is marked as its
						// owner, rather than sharing this response's handler.
						if (FHandler != null)
						{
							Assertion.Handler = FHandler.Clone() as TElSAMLSecurityHandler;
							Assertion.OwnHandler = true;
						}
						Assertion.LoadFromXML(node as TElXMLDOMElement);
						// The assertion is added only after its own load succeeds. If LoadFromXML
						// throws, it is never stored.
						FAssertions.Add(Assertion);
					}
				}
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement result;
			TElXMLDOMElement element;
			int i;
			TElXMLDOMElement el;
			TElSAMLAssertionType tmp;
			el = base.SaveToXML(Document, Formatter);
			// Each saved assertion element is appended after the base output, in list order.
			for (i = 0; i < FAssertions.Count; i++)
			{
				tmp = FAssertions[i] as TElSAMLAssertionType;
				element = tmp.SaveToXML(Document, Formatter);
				el.AppendChild(element);
			}
			DoAfterSave(Document, el);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && el != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLResponseElement", "SaveToXML", "Result: " + el.InnerXML);
			}
			result = el;
			return result;
		}
		
		public int AddAssertion(TElSAMLAssertionType Assertion)
		{
			// Stores the reference as given and returns the index the list assigns to it.
			int result = FAssertions.Add(Assertion);
			return result;
		}
		
		/// <summary>
		/// Read-only indexer exposed under the name Assertions. It follows GetAssertion's rule of
		/// returning null for a bad index.
		/// </summary>
		[IndexerName("Assertions")]
		public TElSAMLAssertionType this[int Index]
		{
			get { return GetAssertion(Index); }
		}
		
		public int AssertionCount
		{
			get { return GetAssertionCount(); }
		}
	}
	
	
}
