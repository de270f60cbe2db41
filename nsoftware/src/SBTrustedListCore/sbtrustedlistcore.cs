/*
 * Maps parts of a trusted service list to and from XML as a tree of TElTSLNode objects, each
 * owning its child nodes and named after its XML element. LoadFromXML on a node finds its child
 * elements by local name, in the namespace chosen by the version argument where a lookup is used,
 * and hands each one to the matching child object. SaveToXML has the base class create the node's
 * own element, copies the node's FTSLVersion into each child, and appends the child elements
 * through the formatter. Destroy frees the children before the node, while Clear empties them but
 * keeps the objects. Errors are raised as EElTSLError or its subclasses.
 */
using System;
using SBUtils;

namespace SBTrustedListCore
{
	/// <summary>
	/// Holds a provider's names, trade names, postal and electronic address, information URIs and
	/// extensions, each as a child node created in the constructor and never replaced.
	/// </summary>
	public class TElTSLTSPInformation : TElTSLNode
	{
		protected internal TElTSLInternationalNames FTSPName;
		
		protected internal TElTSLInternationalNames FTSPTradeName;
		
		protected internal TElTSLAddress FTSPAddress;
		
		protected internal TElTSLMultiLangURIList FTSPInformationURI;
		
		protected internal TElTSLExtensionList FTSPInformationExtensions;
		
		public TElTSLTSPInformation() : this("TSPInformation")
		{
		}
		
		public TElTSLTSPInformation(string AXMLName) : base(AXMLName)
		{
			// Each child gets the element name that LoadFromXML later looks up, so these strings
			// and the lookup names must stay in step.
			FTSPName = new TElTSLInternationalNames("TSPName");
			FTSPTradeName = new TElTSLInternationalNames("TSPTradeName");
			FTSPAddress = new TElTSLAddress("TSPAddress");
			FTSPInformationURI = new TElTSLMultiLangURIList("TSPInformationURI");
			FTSPInformationExtensions = new TElTSLExtensionList("TSPInformationExtensions");
		}
		
		public override void Destroy()
		{
			// FreeAndNil takes a ref object, and a ref argument must be a variable of exactly that
			// type, so each field is copied into Obj, freed, and the nulled value is cast back.
			object Obj = FTSPName;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FTSPName = (TElTSLInternationalNames)Obj;
			Obj = FTSPTradeName;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FTSPTradeName = (TElTSLInternationalNames)Obj;
			Obj = FTSPAddress;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FTSPAddress = (TElTSLAddress)Obj;
			Obj = FTSPInformationURI;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FTSPInformationURI = (TElTSLMultiLangURIList)Obj;
			Obj = FTSPInformationExtensions;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FTSPInformationExtensions = (TElTSLExtensionList)Obj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			// Children are cleared rather than freed, so the properties still return usable
			// objects after Clear.
			base.Clear();
			FTSPName.Clear();
			FTSPTradeName.Clear();
			FTSPAddress.Clear();
			FTSPInformationURI.Clear();
			FTSPInformationExtensions.Clear();
		}
		
		public override bool IsEmpty()
		{
			bool Result;
			// The node counts as empty only when all five children are empty; one non-empty child
			// makes it non-empty.
			Result = FTSPName.IsEmpty() && FTSPTradeName.IsEmpty() && FTSPAddress.IsEmpty() && FTSPInformationURI.IsEmpty() && FTSPInformationExtensions.IsEmpty();
			return Result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			string ns;
			SBXMLCore.TElXMLDOMElement E;
			base.LoadFromXML(Element, ATSLVersion);
			ns = SBTrustedListCore.__Global.GetTSLNamespaceURI(ATSLVersion);
			// A missing child element is skipped, and that child keeps whatever it held before
			// this call.
			E = SBXMLUtils.__Global.FindChildElement(Element, "TSPName", ns);
			if (E != null)
			{
				FTSPName.LoadFromXML(E, ATSLVersion);
			}
			E = SBXMLUtils.__Global.FindChildElement(Element, "TSPTradeName", ns);
			if (E != null)
			{
				FTSPTradeName.LoadFromXML(E, ATSLVersion);
			}
			E = SBXMLUtils.__Global.FindChildElement(Element, "TSPAddress", ns);
			if (E != null)
			{
				FTSPAddress.LoadFromXML(E, ATSLVersion);
			}
			E = SBXMLUtils.__Global.FindChildElement(Element, "TSPInformationURI", ns);
			if (E != null)
			{
				FTSPInformationURI.LoadFromXML(E, ATSLVersion);
			}
			E = SBXMLUtils.__Global.FindChildElement(Element, "TSPInformationExtensions", ns);
			if (E != null)
			{
				FTSPInformationExtensions.LoadFromXML(E, ATSLVersion);
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			SBXMLCore.TElXMLDOMElement Result;
			string tslNamespace;
			Result = base.SaveToXML(Document, Formatter);
			tslNamespace = SBTrustedListCore.__Global.GetTSLNamespaceURI(FTSLVersion);
			// Name, address and information URI are always written, even when empty, while trade
			// name and extensions are written only when they hold data.
			FTSPName.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FTSPName, Document);
			if (!FTSPTradeName.IsEmpty())
			{
				FTSPTradeName.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FTSPTradeName, Document);
			}
			FTSPAddress.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FTSPAddress, Document);
			FTSPInformationURI.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FTSPInformationURI, Document);
			if (!FTSPInformationExtensions.IsEmpty())
			{
				FTSPInformationExtensions.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FTSPInformationExtensions, Document);
			}
			return Result;
		}
		
		public TElTSLInternationalNames TSPName
		{
			get
			{
				return FTSPName;
			}
		}
		
		public TElTSLInternationalNames TSPTradeName
		{
			get
			{
				return FTSPTradeName;
			}
		}
		
		public TElTSLAddress TSPAddress
		{
			get
			{
				return FTSPAddress;
			}
		}
		
		public TElTSLMultiLangURIList TSPInformationURI
		{
			get
			{
				return FTSPInformationURI;
			}
		}
		
		public TElTSLExtensionList TSPInformationExtensions
		{
			get
			{
				return FTSPInformationExtensions;
			}
		}
	}

	/// <summary>
	/// Keeps a list of TElTSLAttributedURI objects, one per ServiceSupplyPoint element, and owns
	/// them.
	/// </summary>
	[System.Reflection.DefaultMember("Points")]
	public class TElTSLServiceSupplyPoints : TElTSLNode
	{
		protected internal SBLists.ArrayList FPoints;
		
		protected internal void ClearPoints()
		{
			int i;
			// Walks indexes 0 to Count-1: last is raised by one so the do-while stops after the
			// final item, and the outer check skips an empty list.
			int last = FPoints.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					(FPoints[i] as TElTSLAttributedURI).Free();
					FPoints[i] = null;
					i++;
				} while(i != last);
			}
			FPoints.Clear();
		}
		
		public TElTSLServiceSupplyPoints() : this("ServiceSupplyPoints")
		{
		}
		
		public TElTSLServiceSupplyPoints(string AXMLName) : base(AXMLName)
		{
			FPoints = new SBLists.ArrayList();
		}
		
		public override void Destroy()
		{
			// Points are freed first, then the list that held them, then the base node.
			ClearPoints();
			object Obj = FPoints;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FPoints = (SBLists.ArrayList)Obj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			ClearPoints();
		}
		
		public override bool IsEmpty()
		{
			bool Result;
			Result = FPoints.Count == 0;
			return Result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			TElTSLAttributedURI PURI;
			base.LoadFromXML(Element, ATSLVersion);
			{
				// Only direct child elements named ServiceSupplyPoint are read, matched by local
				// name with any namespace; text and other children are skipped. Points are
				// appended to any already in the list.
				SBXMLCore.TElXMLDOMNode Node = Element.FirstChild;
				for (; Node != null; Node = Node.NextSibling)
				{
					if (Node.NodeType == 1 && Node.LocalName == "ServiceSupplyPoint")
					{
						PURI = new TElTSLAttributedURI("ServiceSupplyPoint");
						try
						{
							// If one point fails to load, it is freed and the error rethrown;
							// points loaded before it stay in the list.
							PURI.LoadFromXML(Node as SBXMLCore.TElXMLDOMElement, ATSLVersion);
							FPoints.Add(PURI);
						}
						catch (Exception)
						{
							object Obj = PURI;
							SBUtils.__Global.FreeAndNil(ref Obj);
							PURI = (TElTSLAttributedURI)Obj;
							throw;
						}
					}
				}
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			SBXMLCore.TElXMLDOMElement xmlpoint;
			TElTSLAttributedURI PURI;
			string S;
			string ns;
			int i;
			SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
			int last;
			// With FTSLVersion 5 each point is written as its full attributed URI node; for any
			// other version only a plain ServiceSupplyPoint element with the URI text is built, so
			// anything else the point holds is not written.
			if (FTSLVersion == 5)
			{
				last = FPoints.Count - 1;
				i = 0;
				if (i <= last)
				{
					last++;
					do
					{
						// The list's version is pushed into each point before it is appended, so
						// the point saves under the same version.
						PURI = FPoints[i] as TElTSLAttributedURI;
						PURI.FTSLVersion = FTSLVersion;
						SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, PURI, Document);
						i++;
					} while (i != last);
				}
			}
			else
			{
				ns = SBTrustedListCore.__Global.GetTSLNamespaceURI(FTSLVersion);
				last = FPoints.Count - 1;
				i = 0;
				if (i <= last)
				{
					last++;
					do
					{
						// The element is created in the namespace for the list's version and the
						// URI is escaped for XML before being added as text.
						xmlpoint = Document.CreateElementNS(ns, "ServiceSupplyPoint");
						S = SBXMLUtils.__Global.StringToXMLString((FPoints[i] as TElTSLAttributedURI).URI);
						SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, xmlpoint, S, 0);
						i++;
					} while (i != last);
				}
			}
			return Result;
		}
	}

	/// <summary>
	/// Raised for errors in the security area of trusted list handling; it only forwards its code
	/// and message to EElTSLError.
	/// </summary>
	public class EElTSLSecurityError : EElTSLError
	{
		public EElTSLSecurityError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
	}

	/// <summary>
	/// Base error type for trusted list code; each constructor passes its code, message or format
	/// and parameters straight to the base exception.
	/// </summary>
	public class EElTSLError : SBBaseClasses.EZalreNoError
	{
		public EElTSLError(string AMessage) : base(AMessage)
		{
		}
		
		public EElTSLError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
		
		public EElTSLError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1)
		{
		}
		
		public EElTSLError(int AErrorCode, string AMessageFormat, string Param1, string Param2) : base(AErrorCode, AMessageFormat, Param1, Param2)
		{
		}
	}
	
	/// <summary>
	/// Owns the list of TElTSLTSPType providers read from TrustServiceProvider elements and exposes
	/// them by index.
	/// </summary>
	public class TElTSLTrustServiceProviderList : TElTSLNode
	{
		protected internal SBLists.ArrayList FProviders;
		
		protected internal void ClearProviders()
		{
			int i;
			int last = FProviders.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					(FProviders[i] as TElTSLTSPType).Free();
					FProviders[i] = null;
					i++;
				} while(i != last);
			}
			FProviders.Clear();
		}
		
		protected internal int GetCount()
		{
			int Result;
			Result = FProviders.Count;
			return Result;
		}
		
		protected internal TElTSLTSPType GetTrustServiceProvider(int Index)
		{
			TElTSLTSPType Result;
			// Indexes run from 0 to Count-1; any other value, negative ones included, raises
			// EElTSLError with the index in the message, for example 3 on a list of three items.
			if (Index >= 0 && Index < Count)
			{
				Result = FProviders[Index] as TElTSLTSPType;
			}
			else
			{
				throw new EElTSLError(741379, "Index out of bounds ({0}).", Index);
			}
			return Result;
		}
		
		public TElTSLTrustServiceProviderList() : this("TrustServiceProviderList")
		{
		}
		
		public TElTSLTrustServiceProviderList(string AXMLName) : base(AXMLName)
		{
			FProviders = new SBLists.ArrayList();
		}
		
		public override void Destroy()
		{
			ClearProviders();
			object Obj = FProviders;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FProviders = (SBLists.ArrayList)Obj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			ClearProviders();
		}
		
		public override bool IsEmpty()
		{
			bool Result;
			Result = FProviders.Count == 0;
			return Result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			TElTSLTSPType P;
			base.LoadFromXML(Element, ATSLVersion);
			{
				SBXMLCore.TElXMLDOMNode Node = Element.FirstChild;
				for (; Node != null; Node = Node.NextSibling)
				{
					// Children named TrustServiceProvider are matched by local name only; each
					// becomes a new TElTSLTSPType that is added once it loads without error.
					if (Node.NodeType == 1 && Node.LocalName == "TrustServiceProvider")
					{
						P = new TElTSLTSPType();
						try
						{
							P.LoadFromXML(Node as SBXMLCore.TElXMLDOMElement, ATSLVersion);
							FProviders.Add(P);
						}
						catch (Exception)
						{
							object Obj = P;
							SBUtils.__Global.FreeAndNil(ref Obj);
							P = (TElTSLTSPType)Obj;
							throw;
						}
					}
				}
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			TElTSLTSPType P;
			int i;
			SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
			int last = FProviders.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					P = FProviders[i] as TElTSLTSPType;
					// Each provider takes this list's version before being written so its whole
					// subtree saves under one version.
					P.FTSLVersion = FTSLVersion;
					SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, P, Document);
					i++;
				} while (i != last);
			}
			return Result;
		}
		
		public int Count
		{
			get
			{
				return GetCount();
			}
		}
		
		/// <summary>
		/// The indexer is exposed to other .NET languages as a property named
		/// TrustServiceProviders.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("TrustServiceProviders")]
		public TElTSLTSPType this[int Index]
		{
			get
			{
				return GetTrustServiceProvider(Index);
			}
		}
	}

	public class __Global
	{
		/// <summary>
		/// Version 1 maps to the v1.1.1 namespace; every other value, including 0 and 5, maps to
		/// the v2 namespace.
		/// </summary>
		public static string GetTSLNamespaceURI(short TSLVersion)
		{
			string Result;
			if (TSLVersion == 1)
			{
				Result = "http://uri.etsi.org/02231/v1.1.1#";
			}
			else
			{
				Result = "http://uri.etsi.org/02231/v2#";
			}
			return Result;
		}
		
		/// <summary>
		/// Gives the prefix paired with the namespace chosen above, using the same rule: version 1
		/// versus any other value.
		/// </summary>
		internal static string GetTSLVersionedPrefix(short TSLVersion)
		{
			string Result;
			if (TSLVersion == 1)
			{
				Result = "tsl_v111";
			}
			else
			{
				Result = "tsl_v2";
			}
			return Result;
		}
	}

	/// <summary>
	/// Raised for XML problems found while handling a trusted list; both constructors forward to
	/// EElTSLError.
	/// </summary>
	public class EElTSLXMLError : EElTSLError
	{
		public EElTSLXMLError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
		
		public EElTSLXMLError(int AErrorCode, string AMessageFormat, string Param1, string Param2) : base(AErrorCode, AMessageFormat, Param1, Param2)
		{
		}
	}

	/// <summary>
	/// Points to another trusted list: its signing identities, the location of that list and
	/// additional information about it.
	/// </summary>
	public class TElTSLOtherTSLPointer : TElTSLNode
	{
		protected internal TElTSLServiceDigitalIdentityList FServiceDigitalIdentities;
		
		protected internal string FTSLLocation;
		
		protected internal TElTSLAdditionalInformation FAdditionalInformation;
		
		public TElTSLOtherTSLPointer() : this("OtherTSLPointer")
		{
		}
		
		public TElTSLOtherTSLPointer(string AXMLName) : base(AXMLName)
		{
			// Children are built with their default names, ServiceDigitalIdentities and
			// AdditionalInformation, which are the names LoadFromXML searches for.
			FServiceDigitalIdentities = new TElTSLServiceDigitalIdentityList();
			FAdditionalInformation = new TElTSLAdditionalInformation();
			FTSLLocation = SBStrUtils.__Global.EmptyString;
		}
		
		public override void Destroy()
		{
			object Obj = FServiceDigitalIdentities;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FServiceDigitalIdentities = (TElTSLServiceDigitalIdentityList)Obj;
			Obj = FAdditionalInformation;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FAdditionalInformation = (TElTSLAdditionalInformation)Obj;
			// The location string is released as well as the two child nodes.
			SBUtils.__Global.ReleaseString(ref FTSLLocation);
			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			FServiceDigitalIdentities.Clear();
			FAdditionalInformation.Clear();
			SBUtils.__Global.ReleaseString(ref FTSLLocation);
		}
		
		public override bool IsEmpty()
		{
			bool Result;
			// Empty only when both children are empty and the location is null or has length zero;
			// a null location counts the same as an empty one.
			if (FServiceDigitalIdentities.IsEmpty() && FAdditionalInformation.IsEmpty())
			{
				string Location = FTSLLocation;
				int LocationLength;
				if (Location != null)
				{
					LocationLength = Location.Length;
				}
				else
				{
					LocationLength = 0;
				}
				Result = LocationLength == 0;
			}
			else
			{
				Result = false;
			}
			return Result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			string ns;
			SBXMLCore.TElXMLDOMElement E;
			base.LoadFromXML(Element, ATSLVersion);
			ns = SBTrustedListCore.__Global.GetTSLNamespaceURI(ATSLVersion);
			E = SBXMLUtils.__Global.FindChildElement(Element, "ServiceDigitalIdentities", ns);
			if (E != null)
			{
				FServiceDigitalIdentities.LoadFromXML(E, ATSLVersion);
			}
			E = SBXMLUtils.__Global.FindChildElement(Element, "TSLLocation", ns);
			if (E != null)
			{
				// The location is the element's strict text, turned from XML-escaped form back
				// into a plain string; StringToXMLString reverses this on save.
				FTSLLocation = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(E));
			}
			E = SBXMLUtils.__Global.FindChildElement(Element, "AdditionalInformation", ns);
			if (E != null)
			{
				FAdditionalInformation.LoadFromXML(E, ATSLVersion);
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			SBXMLCore.TElXMLDOMElement E;
			string tslNamespace;
			SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
			tslNamespace = SBTrustedListCore.__Global.GetTSLNamespaceURI(FTSLVersion);
			// Identities and additional information are written only when non-empty, but a
			// TSLLocation element is always written, with empty text if no location is set.
			if (!FServiceDigitalIdentities.IsEmpty())
			{
				FServiceDigitalIdentities.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FServiceDigitalIdentities, Document);
			}
			E = Document.CreateElementNS(tslNamespace, "TSLLocation");
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, E, SBXMLUtils.__Global.StringToXMLString(FTSLLocation), 0);
			if (!FAdditionalInformation.IsEmpty())
			{
				FAdditionalInformation.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FAdditionalInformation, Document);
			}
			return Result;
		}
		
		public TElTSLServiceDigitalIdentityList ServiceDigitalIdentities
		{
			get
			{
				return FServiceDigitalIdentities;
			}
		}
		
		public string TSLLocation
		{
			get
			{
				return FTSLLocation;
			}
		}
		
		public TElTSLAdditionalInformation AdditionalInformation
		{
			get
			{
				return FAdditionalInformation;
			}
		}
	}

	/// <summary>
	/// Owns a list of TElTSLOtherTSLPointer objects read from OtherTSLPointer elements; the default
	/// element name is PointersToOtherTSL.
	/// </summary>
	public class TElTSLOtherTSLPointers : TElTSLNode
	{
		protected internal SBLists.ArrayList FPointers;
		
		protected internal void ClearPointers()
		{
			int i;
			int last = FPointers.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					(FPointers[i] as TElTSLOtherTSLPointer).Free();
					FPointers[i] = null;
					i++;
				} while(i != last);
			}
			FPointers.Clear();
		}
		
		protected internal int GetCount()
		{
			int Result;
			Result = FPointers.Count;
			return Result;
		}
		
		protected internal TElTSLOtherTSLPointer GetOtherTSLPointer(int Index)
		{
			TElTSLOtherTSLPointer Result;
			// Valid indexes are 0 to Count-1; anything else raises EElTSLError carrying the index.
			if (Index >= 0 && Index < Count)
			{
				Result = FPointers[Index] as TElTSLOtherTSLPointer;
			}
			else
			{
				throw new EElTSLError(741379, "Index out of bounds ({0}).", Index);
			}
			return Result;
		}
		
		public TElTSLOtherTSLPointers() : this("PointersToOtherTSL")
		{
		}
		
		public TElTSLOtherTSLPointers(string AXMLName) : base(AXMLName)
		{
			FPointers = new SBLists.ArrayList();
		}
		
		public override void Destroy()
		{
			ClearPointers();
			object Obj = FPointers;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FPointers = (SBLists.ArrayList)Obj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			ClearPointers();
		}
		
		public override bool IsEmpty()
		{
			bool Result;
			Result = FPointers.Count == 0;
			return Result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			TElTSLOtherTSLPointer P;
			base.LoadFromXML(Element, ATSLVersion);
			{
				SBXMLCore.TElXMLDOMNode Node = Element.FirstChild;
				for (; Node != null; Node = Node.NextSibling)
				{
					// Children named OtherTSLPointer are matched by local name only; other
					// children are skipped, and new pointers are added after any already held.
					if (Node.NodeType == 1 && Node.LocalName == "OtherTSLPointer")
					{
						P = new TElTSLOtherTSLPointer();
						try
						{
							P.LoadFromXML(Node as SBXMLCore.TElXMLDOMElement, ATSLVersion);
							FPointers.Add(P);
						}
						catch (Exception)
						{
							object Obj = P;
							SBUtils.__Global.FreeAndNil(ref Obj);
							P = (TElTSLOtherTSLPointer)Obj;
							throw;
						}
					}
				}
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			TElTSLOtherTSLPointer P;
			int i;
			SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
			int last = FPointers.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					P = FPointers[i] as TElTSLOtherTSLPointer;
					// Each pointer takes this list's version before being appended.
					P.FTSLVersion = FTSLVersion;
					SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, P, Document);
					i++;
				} while (i != last);
			}
			return Result;
		}
		
		public int Count
		{
			get
			{
				return GetCount();
			}
		}
		
		/// <summary>
		/// The indexer is exposed to other .NET languages as a property named OtherTSLPointers.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("OtherTSLPointers")]
		public TElTSLOtherTSLPointer this[int Index]
		{
			get
			{
				return GetOtherTSLPointer(Index);
			}
		}
	}

	/// <summary>
	/// Holds textual entries and free-form other entries, and can search the other entries for a
	/// scheme territory or MIME type.
	/// </summary>
	public class TElTSLAdditionalInformation : TElTSLNode
	{
		protected internal TElTSLMultiLangStringList FTextualInformation;
		
		protected internal TElTSLAnyTypeList FOtherInformation;
		
		public TElTSLAdditionalInformation() : this("AdditionalInformation")
		{
		}
		
		public TElTSLAdditionalInformation(string AXMLName) : base(AXMLName)
		{
			FTextualInformation = new TElTSLMultiLangStringList();
			FOtherInformation = new TElTSLAnyTypeList();
		}
		
		public override void Destroy()
		{
			object Obj = FTextualInformation;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FTextualInformation = (TElTSLMultiLangStringList)Obj;
			Obj = FOtherInformation;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FOtherInformation = (TElTSLAnyTypeList)Obj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			FTextualInformation.Clear();
			FOtherInformation.Clear();
		}
		
		public override bool IsEmpty()
		{
			bool Result;
			// Empty only when both lists have no items.
			Result = FTextualInformation.Count == 0 && FOtherInformation.Count == 0;
			return Result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			base.LoadFromXML(Element, ATSLVersion);
			for (SBXMLCore.TElXMLDOMNode Node = Element.FirstChild; Node != null; Node = Node.NextSibling)
			{
				TElTSLMultiLangString ML;
				TElTSLAnyType A;
				object Obj;
				// A child is read as textual information or other information by local name;
				// children with any other name are ignored. Items are appended to those already
				// held.
				if (Node.NodeType == 1 && Node.LocalName == "TextualInformation")
				{
					ML = new TElTSLMultiLangString("TextualInformation");
					try
					{
						ML.LoadFromXML(Node as SBXMLCore.TElXMLDOMElement, ATSLVersion);
						FTextualInformation.Add(ML);
					}
					catch (Exception)
					{
						Obj = ML;
						SBUtils.__Global.FreeAndNil(ref Obj);
						ML = (TElTSLMultiLangString)Obj;
						throw;
					}
				}
				else
				{
					if (Node.NodeType == 1 && Node.LocalName == "OtherInformation")
					{
						A = new TElTSLAnyType("OtherInformation");
						try
						{
							A.LoadFromXML(Node as SBXMLCore.TElXMLDOMElement, ATSLVersion);
							FOtherInformation.Add(A);
						}
						catch (Exception)
						{
							Obj = A;
							SBUtils.__Global.FreeAndNil(ref Obj);
							A = (TElTSLAnyType)Obj;
							throw;
						}
					}
				}
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			TElTSLMultiLangString ML;
			TElTSLAnyType A;
			int i;
			SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
			// All textual entries are written before all other entries, so an input where the two
			// kinds were mixed is saved grouped by kind.
			int last = FTextualInformation.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					ML = FTextualInformation[i];
					// The element name is set before each item is appended, so each item is
					// written under the element name this list requires.
					ML.FXMLName = "TextualInformation";
					ML.FTSLVersion = FTSLVersion;
					SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, ML, Document);
					i++;
				} while (i != last);
			}
			last = FOtherInformation.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					A = FOtherInformation[i];
					A.FXMLName = "OtherInformation";
					A.FTSLVersion = FTSLVersion;
					SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, A, Document);
					i++;
				} while (i != last);
			}
			return Result;
		}
		
		public string GetSchemeTerritory()
		{
			TElTSLAnyType A;
			SBXMLCore.TElXMLDOMNode N;
			int i;
			string Result = "";
			// Looks through each other-information item's XML value for a direct child element
			// SchemeTerritory whose namespace matches this node's FTSLVersion, and returns the
			// text of the first one found.
			int last = OtherInformation.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					A = OtherInformation[i];
					// Items without an XML value are skipped rather than read.
					if (A.XMLValue != null)
					{
						for (N = A.XMLValue.FirstChild; N != null; N = N.NextSibling)
						{
							if (N.NodeType == 1 && N.LocalName == "SchemeTerritory" && N.NamespaceURI == __Global.GetTSLNamespaceURI(FTSLVersion))
							{
								Result = (N as SBXMLCore.TElXMLDOMElement).TextContent;
								return Result;
							}
						}
					}
					i++;
				} while (i != last);
			}
			// An empty string means no matching element was found, including when there are no
			// other-information items.
			return Result;
		}
		
		public string GetMimeType()
		{
			TElTSLAnyType A;
			SBXMLCore.TElXMLDOMNode N;
			int i;
			string Result = "";
			// Same search as GetSchemeTerritory, but for a MimeType element in the fixed
			// additional-types namespace, whatever the version.
			int last = OtherInformation.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					A = OtherInformation[i];
					if (A.XMLValue != null)
					{
						for (N = A.XMLValue.FirstChild; N != null; N = N.NextSibling)
						{
							if (N.NodeType == 1 && N.LocalName == "MimeType" && N.NamespaceURI == "http://uri.etsi.org/02231/v2/additionaltypes#")
							{
								Result = (N as SBXMLCore.TElXMLDOMElement).TextContent;
								return Result;
							}
						}
					}
					i++;
				} while (i != last);
			}
			// An empty string is returned when no MimeType element is found.
			return Result;
		}
		
		public TElTSLAnyTypeList OtherInformation
		{
			get
			{
				return FOtherInformation;
			}
		}
	}

	/// <summary>
	/// Owns a list of TElTSLDigitalIdentityList objects, one for each ServiceDigitalIdentity
	/// element.
	/// </summary>
	public class TElTSLServiceDigitalIdentityList : TElTSLNode
	{
		protected internal SBLists.ArrayList FIdLists;
		
		protected internal void ClearServiceDigitalIdentities()
		{
			int i;
			int last = FIdLists.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					(FIdLists[i] as TElTSLDigitalIdentityList).Free();
					FIdLists[i] = null;
					i++;
				} while(i != last);
			}
			FIdLists.Clear();
		}
		
		protected internal int GetCount()
		{
			int Result;
			Result = FIdLists.Count;
			return Result;
		}
		
		protected internal TElTSLDigitalIdentityList GetServiceDigitalIdentity(int Index)
		{
			TElTSLDigitalIdentityList Result;
			// Indexes outside 0 to Count-1 raise EElTSLError with the index in the message.
			if (Index >= 0 && Index < Count)
			{
				Result = FIdLists[Index] as TElTSLDigitalIdentityList;
			}
			else
			{
				throw new EElTSLError(741379, "Index out of bounds ({0}).", Index);
			}
			return Result;
		}
		
		public TElTSLServiceDigitalIdentityList() : this("ServiceDigitalIdentities")
		{
		}
		
		public TElTSLServiceDigitalIdentityList(string AXMLName) : base(AXMLName)
		{
			FIdLists = new SBLists.ArrayList();
		}
		
		public override void Destroy()
		{
			ClearServiceDigitalIdentities();
			object Obj = FIdLists;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FIdLists = (SBLists.ArrayList)Obj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			ClearServiceDigitalIdentities();
		}
		
		public override bool IsEmpty()
		{
			bool Result;
			Result = FIdLists.Count == 0;
			return Result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			base.LoadFromXML(Element, ATSLVersion);
			for (SBXMLCore.TElXMLDOMNode Node = Element.FirstChild; Node != null; Node = Node.NextSibling)
			{
				// Each child named ServiceDigitalIdentity, matched by local name only, is read
				// into its own TElTSLDigitalIdentityList and added to those already held.
				if (Node.NodeType == 1 && Node.LocalName == "ServiceDigitalIdentity")
				{
					TElTSLDigitalIdentityList L = new TElTSLDigitalIdentityList();
					try
					{
						L.LoadFromXML(Node as SBXMLCore.TElXMLDOMElement, ATSLVersion);
						FIdLists.Add(L);
					}
					catch (Exception)
					{
						object Obj = L;
						SBUtils.__Global.FreeAndNil(ref Obj);
						L = (TElTSLDigitalIdentityList)Obj;
						throw;
					}
				}
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			TElTSLDigitalIdentityList L;
			int i;
			SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
			int last = FIdLists.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					L = FIdLists[i] as TElTSLDigitalIdentityList;
					// Each identity list takes this node's version before being written.
					L.FTSLVersion = FTSLVersion;
					SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, L, Document);
					i++;
				} while (i != last);
			}
			return Result;
		}
		
		public int Count
		{
			get
			{
				return GetCount();
			}
		}
		
		/// <summary>
		/// The indexer is exposed to other .NET languages as a property named
		/// ServiceDigitalIdentities.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("ServiceDigitalIdentities")]
		public TElTSLDigitalIdentityList this[int Index]
		{
			get
			{
				return GetServiceDigitalIdentity(Index);
			}
		}
	}
}
