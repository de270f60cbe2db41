/*
 * Reads a Manifest element into a reference list. LoadFromXML empties the manifest, checks the
 * element, keeps a pointer to it and builds one TElXMLReference per matching direct child. Clear
 * and Destroy only drop the element pointer, while the base list frees the references.
 */
namespace SBXMLSig
{
	#pragma warning disable 1573
	#pragma warning disable 1591

	#region Import

	using SBUtils;
	using SBXMLCore;
	using SBXMLSec;
	using SBXMLDefs;

	#endregion
	
	public class TElXMLManifest : SBXMLSec.TElXMLReferenceList
	{
		
		protected internal SBXMLCore.TElXMLDOMElement FXMLElement;
		protected internal string FID;
		
		public TElXMLManifest() : base()
		{
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FXMLElement = null;
		}
		
		public override void Destroy()
		{

			SBUtils.__Global.ReleaseString(ref FID);
			// The element is only dropped, never freed, because the manifest just points at it.
			FXMLElement = null;

			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FXMLElement = null;
		}
		
		public void LoadFromXML(SBXMLCore.TElXMLDOMElement Element)
		{
			{   TElXMLManifest __d1__t1__ = this;   __d1__t1__.Clear();   }
			
			if (Element == null)
			{
				throw new SBXMLDefs.EElXMLSecurityError(725006, "No XML element available.");
			}
			// Passes when the local name is Manifest and either the namespace URI is
			// XMLNamespace_DSIG or the prefix matches the fixed two-character prefix. This works
			// because && binds tighter than ||.
			if ((Element.LocalName != "Manifest") || (Element.NamespaceURI != SBXMLDefs.__Global.XMLNamespace_DSIG) && (Element.Prefix != new string(new char[] { (char)(100), (char)(115) })))
			{
				throw new SBXMLDefs.EElXMLSecurityError(725009, "Invalid XML element: expected {0}:{1} element", new string(new char[] { (char)(100), (char)(115) }), "Manifest");
			}
			
			FXMLElement = Element;
			SBXMLCore.TElXMLDOMNode node = Element.FirstChild;
			while (node != null)
			{
				// Only direct element children named Reference in that namespace, or with that
				// prefix, are loaded; deeper descendants are not searched.
				if ((node.NodeType == SBXMLCore.__Global.ELEMENT_NODE) && (node.LocalName == "Reference") && ((node.NamespaceURI == SBXMLDefs.__Global.XMLNamespace_DSIG) || (node.Prefix == new string(new char[] { (char)(100), (char)(115) }))))
				{
					TElXMLReference Ref = new TElXMLReference();
					// The reference is added before it is loaded, so if its LoadFromXML throws,
					// the list already owns it and a later Clear or Destroy frees it.
					this.Add(Ref);
					Ref.LoadFromXML(node as TElXMLDOMElement);
				}
				node = node.NextSibling;
			}
		}
	}
}
