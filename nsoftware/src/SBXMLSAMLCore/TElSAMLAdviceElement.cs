/*
 * Represents a SAML 2.0 Advice element as a list of assertion objects that it owns. LoadFromXML
 * first clears any prior content. It then turns each child in the assertion namespace into an ID
 * reference, URI reference, plain assertion or encrypted assertion object and lets that object
 * load itself. SaveToXML rebuilds an Advice element by appending each object's own output in list
 * order. Cleanup frees the held objects and is shared by Clear and Destroy.
 */
namespace SBXMLSAMLCore {
using ElVCLUtils;
using SBUtils;
using SBSAMLCommon;
using SBXMLCore;
using SBXML;
using SBXMLUtils;
using SBAppDefs;
using SBEncryptedKey;
using SBEncryptedData;
using SBStrUtils;
using SBConstants;
using SBSAMLCommonUtil;
using SBSAMLExtendedProcessor;
using SBBinaryReader;
using SBUtilsCore;
using SBRandom;
using SBMessageAuthHash;
using SBRandomHash;
using SBSharedResource;
using SBLog;
using SBLists;

public class TElSAMLAdviceElement : TElSAMLElement
{
	/// <summary>
	/// Holds TElSAMLAssertionType objects in document order; Cleanup frees them, so the list owns
	/// whatever is placed in it.
	/// </summary>
	protected ArrayList FAssertions;
	protected ArrayList FOthers;
	
	/// <summary>
	/// Frees every held object and empties both lists, leaving the instance ready to load again; it
	/// must run while the lists themselves still exist.
	/// </summary>
	private void  Cleanup()
	{
		TElSAMLAssertionType Assertion;
		object Data;
		int i;
		object o;
		for (i = 0; i <= FAssertions.Count - 1; i++)
		{
			Assertion = FAssertions[i] as TElSAMLAssertionType;
			o = Assertion;
			SBUtils.__Global.FreeAndNil(ref o);
			Assertion = (TElSAMLAssertionType)o;
		}
		for (i = 0; i <= FOthers.Count - 1; i++)
		{
			Data = FOthers[i];
			o = Data;
			SBUtils.__Global.FreeAndNil(ref o);
			Data = o;
		}
		FAssertions.Clear();
		FOthers.Clear();
	}
	
	public TElSAMLAdviceElement() : base()
	{
		FAssertions = new ArrayList();
		FOthers = new ArrayList();
	}

	public override void  Destroy()
	{
		object o;
		// Must come before the lists are freed, since Cleanup walks their contents.
		Cleanup();
		o = FAssertions;
		SBUtils.__Global.FreeAndNil(ref o);
		FAssertions = (ArrayList)o;
		o = FOthers;
		SBUtils.__Global.FreeAndNil(ref o);
		FOthers = (ArrayList)o;
		base.Destroy();
	}
	
	public override void  Clear()
	{
		Cleanup();
		base.Clear();
	}
	
	public override void  LoadFromXML(TElXMLDOMElement Element)
	{
		if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Element != null)
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAdviceElement", 
				"LoadFromXML", "Element: "  + Element.InnerXML);

		TElXMLDOMNode Node;

		if (Element == null)
		{
			throw new EElSAMLError(725003, "No XML element available.");
		}

		if (Element.LocalName != "Advice")
		{
			throw new EElSAMLError(725009, "Invalid XML element.");
		}

		// Clearing first makes repeated loads replace the previous content rather than append to
		// it.
		Clear();

		FXMLElement = Element;

		// Children outside the SAML assertion namespace, including text and comments, are skipped;
		// an element in that namespace with any other local name aborts the load with error
		// 725009.
		for (Node = Element.FirstChild; Node != null; Node = Node.NextSibling)
		{
			if (Node is TElXMLDOMElement && Node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion")
			{
				TElSAMLAssertionType a;
				if (Node.LocalName == "AssertionIDRef")
				{
					a = new TElSAMLAssertionIDRefElement();
				}
				else if (Node.LocalName == "AssertionURIRef")
				{
					a = new TElSAMLAssertionURIRefElement();
				}
				else if (Node.LocalName == "Assertion")
				{
					a = new TElSAMLAssertionElement();
				}
				else if (Node.LocalName == "EncryptedAssertion")
				{
					a = new TElSAMLEncryptedAssertionElement();
				}
				else
					throw new EElSAMLError(725009, "Invalid XML element.");

				a.LoadFromXML(Node as TElXMLDOMElement);
				FAssertions.Add(a);
			}
		}
	}
	
	public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
	{
		if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAdviceElement", 
				"SaveToXML", "Document: "  + Document.InnerXML);

		TElXMLDOMElement Result;
		TElXMLDOMElement el;
		int i;
		Result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "Advice");
		// Children are written in list order, so a load followed by a save keeps the document
		// order of the supported children.
		for (i = 0; i <= FAssertions.Count - 1; i++)
		{
			el = (FAssertions[i] as TElSAMLAssertionType).SaveToXML(Document, Formatter);
			Result.AppendChild(el);
		}

		if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAdviceElement",
				"SaveToXML", "Result: "  + Result.InnerXML);

		return Result;
	}
}
}
