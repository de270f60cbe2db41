/*
 * Maps trust service status list XML onto a tree of nodes, each loading from and saving to one
 * element. TElTSLNode holds the element's local name and a list version. Its LoadFromXML clears
 * the node and rejects a missing element or one whose name or namespace does not fit the version;
 * its SaveToXML creates the bare element in that version's namespace. Subclasses call the base
 * first and then read or emit their children. Before saving each child they copy their own version
 * into it, so the whole subtree shares one namespace. On load, a child element missing from the
 * XML leaves that part cleared.
 */
using System;

namespace SBTrustedListCore
{

	public class TElTSLTSPType : TElTSLNode
	{
		protected internal TElTSLTSPInformation FTSPInformation;
		protected internal TElTSLTSPServices FTSPServices;

		/// <summary>
		/// Default local name is "TrustServiceProvider"; the other constructor lets a caller choose
		/// another name.
		/// </summary>
		public TElTSLTSPType() : this("TrustServiceProvider")
		{
		}

		public TElTSLTSPType(string AXMLName) : base(AXMLName)
		{
			FTSPInformation = new TElTSLTSPInformation();
			FTSPServices = new TElTSLTSPServices();
		}

		public override void Destroy()
		{
			object o = FTSPInformation;
			SBUtils.__Global.FreeAndNil(ref o);
			FTSPInformation = (TElTSLTSPInformation)o;
			o = FTSPServices;
			SBUtils.__Global.FreeAndNil(ref o);
			FTSPServices = (TElTSLTSPServices)o;
			base.Destroy();
		}

		public override void Clear()
		{
			base.Clear();
			FTSPInformation.Clear();
			FTSPServices.Clear();
		}

		/// <summary>
		/// Empty only when both the information part and the services part are empty.
		/// </summary>
		public override bool IsEmpty()
		{
			bool result = FTSPInformation.IsEmpty() && FTSPServices.IsEmpty();
			return result;
		}

		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			// The base call checks the element and, through the virtual Clear, empties both parts.
			// A part absent from the XML therefore stays empty.
			base.LoadFromXML(Element, ATSLVersion);
			SBXMLCore.TElXMLDOMElement ChildElement;
			string NS = __Global.GetTSLNamespaceURI(ATSLVersion);
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "TSPInformation", NS);
			if (ChildElement != null)
			{
				FTSPInformation.LoadFromXML(ChildElement, ATSLVersion);
			}
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "TSPServices", NS);
			if (ChildElement != null)
			{
				FTSPServices.LoadFromXML(ChildElement, ATSLVersion);
			}
		}

		/// <summary>
		/// Writes both parts every time, information before services, even when they are empty.
		/// Each part first receives this node's version, so it is created in the same namespace.
		/// </summary>
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			string NS;
			SBXMLCore.TElXMLDOMElement result = base.SaveToXML(Document, Formatter);
			NS = __Global.GetTSLNamespaceURI(FTSLVersion);
			FTSPInformation.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FTSPInformation, Document);
			FTSPServices.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FTSPServices, Document);
			return result;
		}

		public TElTSLTSPInformation TSPInformation
		{
			get
			{
				return FTSPInformation;
			}
		}

		public TElTSLTSPServices TSPServices
		{
			get
			{
				return FTSPServices;
			}
		}
	}


	public abstract class TElTSLNode : SBXMLCore.TElXMLCustomElement
	{
		/// <summary>
		/// Local name required on load and used on save. The namespace comes from FTSLVersion.
		/// </summary>
		protected internal string FXMLName;
		/// <summary>
		/// Selects the namespace. It is 5 until a load or a parent sets another value, and parents
		/// overwrite it before saving a child.
		/// </summary>
		protected internal short FTSLVersion;

		/// <summary>
		/// Parents check this to decide whether an optional child is written.
		/// </summary>
		public abstract bool IsEmpty();

		public TElTSLNode(string AXMLName)
		{
			FXMLName = AXMLName;
			FTSLVersion = 5;
		}

		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FXMLName);
			base.Destroy();
		}

		/// <summary>
		/// Loading without a version assumes version 5.
		/// </summary>
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element)
		{
			LoadFromXML(Element, (short)5);
		}

		public virtual void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			// Clear runs before the checks, so a rejected element still leaves the node cleared.
			Clear();
			if (Element == null)
			{
				throw new EElTSLXMLError(741643, "No XML element available.");
			}
			// Local name and namespace must both match. An element with the right name but another
			// version's namespace is rejected. The error message builds the expected name from
			// GetTSLVersionedPrefix and FXMLName.
			if (Element.LocalName != FXMLName || Element.NamespaceURI != __Global.GetTSLNamespaceURI(ATSLVersion))
			{
				throw new EElTSLXMLError(741645, "Invalid XML element: expected {0}:{1} element", __Global.GetTSLVersionedPrefix(ATSLVersion), 
					FXMLName);
			}
			FXMLElement = Element;
			FTSLVersion = ATSLVersion;
		}

		/// <summary>
		/// Creates only this node's bare element and records it as FXMLElement; subclasses append
		/// children to the returned element. Throws when Document is null.
		/// </summary>
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			SBXMLCore.TElXMLDOMElement result;
			if (Document == null)
			{
				throw new EElTSLXMLError(741644, "No XML document available.");
			}
			result = Document.CreateElementNS(__Global.GetTSLNamespaceURI(FTSLVersion), FXMLName);
			FXMLElement = result;
			return result;
		}
	}


	public class TElTSLTSPService : TElTSLNode
	{
		protected internal TElTSLTSPServiceInformation FServiceInformation;
		protected internal TElTSLServiceHistory FServiceHistory;

		public TElTSLTSPService() : this("TSPService")
		{
		}

		public TElTSLTSPService(string AXMLName) : base(AXMLName)
		{
			FServiceInformation = new TElTSLTSPServiceInformation();
			FServiceHistory = new TElTSLServiceHistory();
		}

		public override void Destroy()
		{
			object o = FServiceInformation;
			SBUtils.__Global.FreeAndNil(ref o);
			FServiceInformation = (TElTSLTSPServiceInformation)o;
			o = FServiceHistory;
			SBUtils.__Global.FreeAndNil(ref o);
			FServiceHistory = (TElTSLServiceHistory)o;
			base.Destroy();
		}

		public override void Clear()
		{
			base.Clear();
			FServiceInformation.Clear();
			FServiceHistory.Clear();
		}

		/// <summary>
		/// Empty only when both the information part and the history part are empty.
		/// </summary>
		public override bool IsEmpty()
		{
			bool result = FServiceInformation.IsEmpty() && FServiceHistory.IsEmpty();
			return result;
		}

		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			// The base call empties both parts through Clear, so either part can be absent from
			// the XML.
			base.LoadFromXML(Element, ATSLVersion);
			SBXMLCore.TElXMLDOMElement ChildElement;
			string NS = __Global.GetTSLNamespaceURI(ATSLVersion);
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceInformation", NS);
			if (ChildElement != null)
			{
				FServiceInformation.LoadFromXML(ChildElement, ATSLVersion);
			}
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceHistory", NS);
			if (ChildElement != null)
			{
				FServiceHistory.LoadFromXML(ChildElement, ATSLVersion);
			}
		}

		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			string NS;
			SBXMLCore.TElXMLDOMElement result = base.SaveToXML(Document, Formatter);
			NS = __Global.GetTSLNamespaceURI(FTSLVersion);
			FServiceInformation.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceInformation, Document);
			// ServiceHistory is written only when it has content, while ServiceInformation is
			// always written.
			if (!FServiceHistory.IsEmpty())
			{
				FServiceHistory.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceHistory, Document);
			}
			return result;
		}

		public TElTSLTSPServiceInformation ServiceInformation
		{
			get
			{
				return FServiceInformation;
			}
		}

		public TElTSLServiceHistory ServiceHistory
		{
			get
			{
				return FServiceHistory;
			}
		}
	}


	/// <summary>
	/// One history entry of a service, holding its type identifier, names, digital identities,
	/// status, status starting time and extensions.
	/// </summary>
	public class TElTSLServiceHistoryInstance : TElTSLNode
	{
		protected internal string FServiceTypeIdentifier;
		protected internal TElTSLInternationalNames FServiceName;
		protected internal TElTSLDigitalIdentityList FServiceDigitalIdentity;
		protected internal string FServiceStatus;
		protected internal System.DateTime FStatusStartingTime;
		protected internal TElTSLExtensionList FServiceInformationExtensions;

		public TElTSLServiceHistoryInstance() : this("ServiceHistoryInstance")
		{
		}

		public TElTSLServiceHistoryInstance(string AXMLName) : base(AXMLName)
		{
			// Strings start empty and the time starts at EmptyDateTime, the same values Clear
			// restores.
			FServiceTypeIdentifier = SBStrUtils.__Global.EmptyString;
			FServiceName = new TElTSLInternationalNames("ServiceName");
			FServiceDigitalIdentity = new TElTSLDigitalIdentityList();
			FServiceStatus = SBStrUtils.__Global.EmptyString;
			FStatusStartingTime = SBUtils.__Global.EmptyDateTime();
			FServiceInformationExtensions = new TElTSLExtensionList("ServiceInformationExtensions");
		}

		public override void Destroy()
		{
			object o = FServiceName;
			SBUtils.__Global.FreeAndNil(ref o);
			FServiceName = (TElTSLInternationalNames)o;
			o = FServiceDigitalIdentity;
			SBUtils.__Global.FreeAndNil(ref o);
			FServiceDigitalIdentity = (TElTSLDigitalIdentityList)o;
			o = FServiceInformationExtensions;
			SBUtils.__Global.FreeAndNil(ref o);
			FServiceInformationExtensions = (TElTSLExtensionList)o;
			SBUtils.__Global.ReleaseString(ref FServiceTypeIdentifier);
			SBUtils.__Global.ReleaseString(ref FServiceStatus);
			base.Destroy();
		}

		public override void Clear()
		{
			base.Clear();
			SBUtils.__Global.ReleaseString(ref FServiceTypeIdentifier);
			FServiceName.Clear();
			FServiceDigitalIdentity.Clear();
			SBUtils.__Global.ReleaseString(ref FServiceStatus);
			FStatusStartingTime = SBUtils.__Global.EmptyDateTime();
			FServiceInformationExtensions.Clear();
		}

		/// <summary>
		/// Null and empty strings count alike. StatusStartingTime takes no part, so an instance
		/// that holds only a time still counts as empty.
		/// </summary>
		public override bool IsEmpty()
		{
			string _str = FServiceTypeIdentifier;
			bool result = ((_str == null) ? 0 : _str.Length) == 0 && FServiceName.IsEmpty() && FServiceDigitalIdentity.IsEmpty() && ((_str = FServiceStatus) == null ? 0 : _str.Length) == 0 && FServiceInformationExtensions.IsEmpty();
			return result;
		}

		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			base.LoadFromXML(Element, ATSLVersion);
			SBXMLCore.TElXMLDOMElement ChildElement;
			string NS = __Global.GetTSLNamespaceURI(ATSLVersion);
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceTypeIdentifier", NS);
			if (ChildElement != null)
			{
				// Text is read strictly from the element and converted with XMLStringToString.
				// Absent elements keep their cleared values.
				FServiceTypeIdentifier = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(ChildElement));
			}
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceName", NS);
			if (ChildElement != null)
			{
				FServiceName.LoadFromXML(ChildElement, ATSLVersion);
			}
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceDigitalIdentity", NS);
			if (ChildElement != null)
			{
				FServiceDigitalIdentity.LoadFromXML(ChildElement, ATSLVersion);
			}
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceStatus", NS);
			if (ChildElement != null)
			{
				FServiceStatus = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(ChildElement));
			}
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "StatusStartingTime", NS);
			if (ChildElement != null)
			{
				// Parsed with XMLStringToDateTime. Without the element the time stays at
				// EmptyDateTime.
				FStatusStartingTime = SBXMLUtils.__Global.XMLStringToDateTime(SBXMLUtils.__Global.GetStrictTextFromXMLElement(ChildElement));
			}
			ChildElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceInformationExtensions", NS);
			if (ChildElement != null)
			{
				FServiceInformationExtensions.LoadFromXML(ChildElement, ATSLVersion);
			}
		}

		/// <summary>
		/// Writes the children in a fixed order: ServiceTypeIdentifier, ServiceName,
		/// ServiceDigitalIdentity, ServiceStatus, StatusStartingTime, then the extensions. Every
		/// child but the extensions is written even when empty.
		/// </summary>
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			SBXMLCore.TElXMLDOMElement ChildElement;
			string S;
			string NS;
			SBXMLCore.TElXMLDOMElement result = base.SaveToXML(Document, Formatter);
			NS = __Global.GetTSLNamespaceURI(FTSLVersion);
			ChildElement = Document.CreateElementNS(NS, "ServiceTypeIdentifier");
			S = SBXMLUtils.__Global.StringToXMLString(FServiceTypeIdentifier);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, ChildElement, S, 0);
			// Each child list receives this node's version before AppendElement saves it, so it
			// uses the same namespace.
			FServiceName.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceName, Document);
			FServiceDigitalIdentity.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceDigitalIdentity, Document);
			ChildElement = Document.CreateElementNS(NS, "ServiceStatus");
			S = SBXMLUtils.__Global.StringToXMLString(FServiceStatus);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, ChildElement, S, 0);
			ChildElement = Document.CreateElementNS(NS, "StatusStartingTime");
			// Formatted with seconds. A cleared instance writes EmptyDateTime in this format
			// instead of leaving the element out.
			S = SBXMLUtils.__Global.DateTimeToXMLString(FStatusStartingTime, SBXMLUtils.TSBXMLDateTimeFormat.xdfDateTimeWithSeconds);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, ChildElement, S, 0);
			// The extensions are the only optional child here; they are written only when IsEmpty
			// reports content.
			if (!FServiceInformationExtensions.IsEmpty())
			{
				FServiceInformationExtensions.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceInformationExtensions, Document);
			}
			return result;
		}

		public string ServiceTypeIdentifier
		{
			get
			{
				return FServiceTypeIdentifier;
			}
		}

		public TElTSLInternationalNames ServiceName
		{
			get
			{
				return FServiceName;
			}
		}

		public string ServiceStatus
		{
			get
			{
				return FServiceStatus;
			}
		}

		public System.DateTime StatusStartingTime
		{
			get
			{
				return FStatusStartingTime;
			}
		}

		public TElTSLExtensionList ServiceInformationExtensions
		{
			get
			{
				return FServiceInformationExtensions;
			}
		}
	}
}
