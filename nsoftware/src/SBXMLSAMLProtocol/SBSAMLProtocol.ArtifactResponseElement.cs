/*
 * Models an artifact response that carries, besides the status-response content handled by its
 * base class, one extra child kept as a raw DOM element. LoadFromXML lets the base parse first,
 * then takes the first element child whose local name is not among the base's known child names.
 * SaveToXML appends that kept element after everything the base wrote. The child is held as the
 * DOM node itself, and Cleanup only drops the reference.
 */
using SBUtils;
using SBStrUtils;
using SBDumper;
using SBXMLCore;
using SBXMLSAMLCore;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLArtifactResponseElement : TElSAMLStatusResponseType
    {
		/// <summary>
		/// The single extra child. It is null until it is loaded or assigned through Optional.
		/// </summary>
		protected TElXMLDOMElement FOptional;
		
		private void Cleanup()
		{
			FOptional = null;
		}
		
		public TElSAMLArtifactResponseElement() : base()
		{
			
			FElementName = "ArtifactResponse";
		}
		
		public override void Destroy()
		{
			TElSAMLArtifactResponseElement intf = this;
			intf.Cleanup();
			base.Destroy();
		}
		
		public override void Clear()
		{
			TElSAMLArtifactResponseElement intf = this;
			intf.Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			TElXMLDOMNode node;
			bool found;
			int i;
			int count;
			// Text, comment and other non-element nodes are skipped. The loop stops at the first
			// element that no base name matches, so any later unknown children are ignored.
			for (node = Element.FirstChild; node != null; node = node.NextSibling)
			{
				if (!(node is TElXMLDOMElement))
					continue;
				found = false;
				// With no base name list, count is 0 and the inner loop never runs, so the very
				// first element child is taken as the optional one.
				if (FBaseElementNames != null)
					count = FBaseElementNames.Length;
				else
					count = 0;
				for (i = 0; i <= count - 1; i++)
				{
					if (SBStrUtils.__Global.StringEquals(node.LocalName, FBaseElementNames[i]))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					FOptional = node as TElXMLDOMElement;
					break;
				}
			}
			// Load fails when every element child matched a base name, or when there were no
			// element children at all.
			if (FOptional == null)
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement result;
			TElXMLDOMElement el;
			el = base.SaveToXML(Document, Formatter);
			// Nothing is appended when no optional element is set.
			if (FOptional != null)
				el.AppendChild(FOptional);
			DoAfterSave(Document, el);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && el != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLArtifactResponseElement", "SaveToXML", "Result: " + el.InnerXML);
			}
			result = el;
			return result;
		}
		
		public TElXMLDOMElement Optional
		{
			get { return FOptional; }
			set { FOptional = value; }
		}
	}
	
	
}
