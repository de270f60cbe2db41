/*
 * Maps three parts of a trusted-list XML document onto object trees: a service's information
 * block, the scheme information block, and an ordered list of multi-language names. Each class
 * owns the child nodes it creates in its constructor. LoadFromXML looks up child elements in the
 * namespace chosen by the passed version and fills the matching fields. SaveToXML appends child
 * elements in a fixed order, always writing some and skipping others that report IsEmpty. Before
 * appending any child node, the parent copies its own FTSLVersion into that child, so the whole
 * tree is written under one namespace. Clear empties children in place, IsEmpty combines the
 * children's results, and Destroy frees the children before calling the base Destroy.
 */
namespace SBTrustedListCore {
	/// <summary>
	/// Holds one service information element: two text codes, one status time, and seven child
	/// nodes that it owns. The shown methods reuse these child instances and do not replace them,
	/// so the references are the same from construction until Destroy.
	/// </summary>
	public class TElTSLTSPServiceInformation : TElTSLNode
	{
		// Accessors
		// ---------
		public string ServiceTypeIdentifier { get { return FServiceTypeIdentifier; } }
		/// <summary>
		/// Each accessor returns the owned child object itself, not a copy, so callers can read or
		/// edit this node's content through it.
		/// </summary>
		public TElTSLInternationalNames ServiceName { get { return FServiceName; } }
		public TElTSLDigitalIdentityList ServiceDigitalIdentity { get { return FServiceDigitalIdentity; } }
		public string ServiceStatus { get { return FServiceStatus; } }
		public System.DateTime StatusStartingTime { get { return FStatusStartingTime; } }
		public TElTSLMultiLangURIList SchemeServiceDefinitionURI { get { return FSchemeServiceDefinitionURI; } }
		public TElTSLServiceSupplyPoints ServiceSupplyPoints { get { return FServiceSupplyPoints; } }
		public TElTSLMultiLangURIList TSPServiceDefinitionURI { get { return FTSPServiceDefinitionURI; } }
		public TElTSLExtensionList ServiceInformationExtensions { get { return FServiceInformationExtensions; } }

		// Fields
		// ------
		protected internal string FServiceTypeIdentifier;
		/// <summary>
		/// The fields are protected internal, so subclasses and code in the same assembly can
		/// assign them even though the public accessors are get-only.
		/// </summary>
		protected internal TElTSLInternationalNames FServiceName;
		protected internal TElTSLDigitalIdentityList FServiceDigitalIdentity;
		protected internal string FServiceStatus;
		protected internal System.DateTime FStatusStartingTime;
		protected internal TElTSLMultiLangURIList FSchemeServiceDefinitionURI;
		protected internal TElTSLServiceSupplyPoints FServiceSupplyPoints;
		protected internal TElTSLMultiLangURIList FTSPServiceDefinitionURI;
		protected internal TElTSLExtensionList FServiceInformationExtensions;

		// Construction, destruction
		// -------------------------
		public TElTSLTSPServiceInformation(): this("ServiceInformation")
		{
		}

		/// <summary>
		/// Each child is given the element name it is written under, such as "ServiceName". The
		/// digital identity list and supply points use their own parameterless constructors.
		/// </summary>
		public TElTSLTSPServiceInformation(string AXMLName): base(AXMLName)
		{
			FServiceTypeIdentifier = SBStrUtils.__Global.EmptyString;
			FServiceName = new TElTSLInternationalNames("ServiceName");
			FServiceDigitalIdentity = new TElTSLDigitalIdentityList();
			FServiceStatus = SBStrUtils.__Global.EmptyString;
			// This placeholder date stays in place until a StatusStartingTime element is loaded.
			// SaveToXML writes the field either way, so an unloaded node still emits this value.
			FStatusStartingTime = SBUtils.__Global.EmptyDateTime();
			FSchemeServiceDefinitionURI = new TElTSLMultiLangURIList("SchemeServiceDefinitionURI");
			FServiceSupplyPoints = new TElTSLServiceSupplyPoints();
			FTSPServiceDefinitionURI = new TElTSLMultiLangURIList("TSPServiceDefinitionURI");
			FServiceInformationExtensions = new TElTSLExtensionList("ServiceInformationExtensions");
		}

		/// <summary>
		/// Each child goes through a temporary object variable because a C# ref parameter of type
		/// object cannot bind directly to a field of a more specific type; the result is cast back
		/// into the field. The children and strings are released before base.Destroy, so the base
		/// teardown runs last.
		/// </summary>
		public override void Destroy()
		{
			{ object __temp_object = FServiceName; SBUtils.__Global.FreeAndNil(ref __temp_object);FServiceName = (TElTSLInternationalNames)__temp_object; };
			{ object __temp_object = FServiceDigitalIdentity; SBUtils.__Global.FreeAndNil(ref __temp_object);FServiceDigitalIdentity = (TElTSLDigitalIdentityList)__temp_object; };
			{ object __temp_object = FSchemeServiceDefinitionURI; SBUtils.__Global.FreeAndNil(ref __temp_object);FSchemeServiceDefinitionURI = (TElTSLMultiLangURIList)__temp_object; };
			{ object __temp_object = FServiceSupplyPoints; SBUtils.__Global.FreeAndNil(ref __temp_object);FServiceSupplyPoints = (TElTSLServiceSupplyPoints)__temp_object; };
			{ object __temp_object = FTSPServiceDefinitionURI; SBUtils.__Global.FreeAndNil(ref __temp_object);FTSPServiceDefinitionURI = (TElTSLMultiLangURIList)__temp_object; };
			{ object __temp_object = FServiceInformationExtensions; SBUtils.__Global.FreeAndNil(ref __temp_object);FServiceInformationExtensions = (TElTSLExtensionList)__temp_object; };
			SBUtils.__Global.ReleaseString(ref FServiceTypeIdentifier);
			SBUtils.__Global.ReleaseString(ref FServiceStatus);
			base.Destroy();
		}

		// Methods
		// -------
		public override void Clear()
		{
			// The base state is reset first, then this node's own fields. The children are cleared
			// in place rather than recreated, so references obtained earlier through the accessors
			// still point at the live children.
			base.Clear();
			SBUtils.__Global.ReleaseString(ref FServiceTypeIdentifier);
			FServiceName.Clear();
			FServiceDigitalIdentity.Clear();
			SBUtils.__Global.ReleaseString(ref FServiceStatus);
			FStatusStartingTime = SBUtils.__Global.EmptyDateTime();
			FSchemeServiceDefinitionURI.Clear();
			FServiceSupplyPoints.Clear();
			FTSPServiceDefinitionURI.Clear();
			FServiceInformationExtensions.Clear();
		}

		public override bool IsEmpty()
		{
			// A null string and a zero-length string both count as length 0 here, so either one is
			// treated as empty.
			int a;
			int b;
			{
				string __temp_string = FServiceTypeIdentifier;
				a = ((__temp_string != null) ? __temp_string.Length : 0);
			};
			{
				string __temp_string = FServiceStatus;
				b = ((__temp_string != null) ? __temp_string.Length : 0);
			};
			// FStatusStartingTime takes no part in this check. A node whose only content is a
			// loaded status time still reports empty, and parents that test IsEmpty treat it that
			// way.
			bool result = a == 0 && FServiceName.IsEmpty() && FServiceDigitalIdentity.IsEmpty() && b == 0 && FSchemeServiceDefinitionURI.IsEmpty() && FServiceSupplyPoints.IsEmpty() && FTSPServiceDefinitionURI.IsEmpty() && FServiceInformationExtensions.IsEmpty();
			return result;
		}

		/// <summary>
		/// Any child element that is absent leaves its field untouched. Values from an earlier load
		/// or edit survive when the new element lacks that child, because nothing here resets the
		/// fields first. Lookup goes by element name, so the order of elements in the input does
		/// not matter.
		/// </summary>
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			base.LoadFromXML(Element, ATSLVersion);
			SBXMLCore.TElXMLDOMElement LElement;
			string LTslNamespaceURI;
			// The namespace comes from the version passed in, not from FTSLVersion, so a node can
			// be read under one version and written under another.
			LTslNamespaceURI = __Global.GetTSLNamespaceURI(ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceTypeIdentifier", LTslNamespaceURI);
			// The raw text is fetched with GetStrictTextFromXMLElement and then decoded with
			// XMLStringToString before it is stored. ServiceStatus below is read the same way.
			if (LElement != null) FServiceTypeIdentifier = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceName", LTslNamespaceURI);
			if (LElement != null) FServiceName.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceDigitalIdentity", LTslNamespaceURI);
			if (LElement != null) FServiceDigitalIdentity.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceStatus", LTslNamespaceURI);
			if (LElement != null) FServiceStatus = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "StatusStartingTime", LTslNamespaceURI);
			if (LElement != null) FStatusStartingTime = SBXMLUtils.__Global.XMLStringToDateTime(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeServiceDefinitionURI", LTslNamespaceURI);
			if (LElement != null) FSchemeServiceDefinitionURI.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceSupplyPoints", LTslNamespaceURI);
			if (LElement != null) FServiceSupplyPoints.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "TSPServiceDefinitionURI", LTslNamespaceURI);
			if (LElement != null) FTSPServiceDefinitionURI.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "ServiceInformationExtensions", LTslNamespaceURI);
			if (LElement != null) FServiceInformationExtensions.LoadFromXML(LElement, ATSLVersion);
		}

		/// <summary>
		/// The base call creates this node's own element, and children are appended to it in the
		/// order below. ServiceTypeIdentifier, ServiceName, ServiceDigitalIdentity, ServiceStatus
		/// and StatusStartingTime are written unconditionally. The two URI lists, the supply points
		/// and the extensions are written only when they are not empty.
		/// </summary>
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			SBXMLCore.TElXMLDOMElement LElement;
			string LText;
			string LTslNamespaceURI;
			SBXMLCore.TElXMLDOMElement result = base.SaveToXML(Document, Formatter);
			// FTSLVersion selects the namespace for writing. A parent node sets this field on its
			// children before appending them, as this method does for its own children below.
			LTslNamespaceURI = __Global.GetTSLNamespaceURI(FTSLVersion);
			LElement = Document.CreateElementNS(LTslNamespaceURI, "ServiceTypeIdentifier");
			LText = SBXMLUtils.__Global.StringToXMLString(FServiceTypeIdentifier);
			// An empty identifier still produces a ServiceTypeIdentifier element, just with empty
			// text.
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);

			// The version is copied into the child before it is appended, so the child builds its
			// element in the same namespace as this one. Each child node below repeats this step.
			FServiceName.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceName, Document);

			FServiceDigitalIdentity.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceDigitalIdentity, Document);

			LElement = Document.CreateElementNS(LTslNamespaceURI, "ServiceStatus");
			LText = SBXMLUtils.__Global.StringToXMLString(FServiceStatus);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);

			LElement = Document.CreateElementNS(LTslNamespaceURI, "StatusStartingTime");
			// The date is written with seconds. If no status time was loaded, the EmptyDateTime
			// placeholder from the constructor is written instead.
			LText = SBXMLUtils.__Global.DateTimeToXMLString(FStatusStartingTime, SBXMLUtils.TSBXMLDateTimeFormat.xdfDateTimeWithSeconds);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);
			// Each of the four optional children is skipped entirely when its IsEmpty is true, so
			// no empty wrapper element appears in the output.
			if (!(FSchemeServiceDefinitionURI.IsEmpty()))
			{
				FSchemeServiceDefinitionURI.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FSchemeServiceDefinitionURI, Document);
			}

			if (!(FServiceSupplyPoints.IsEmpty()))
			{
				FServiceSupplyPoints.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceSupplyPoints, Document);
			}

			if (!(FTSPServiceDefinitionURI.IsEmpty()))
			{
				FTSPServiceDefinitionURI.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FTSPServiceDefinitionURI, Document);
			}

			if (!(FServiceInformationExtensions.IsEmpty()))
			{
				FServiceInformationExtensions.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FServiceInformationExtensions, Document);
			}

			return result;
		}
	}

	/// <summary>
	/// Holds the scheme information element: three integers, four text fields counting the issue
	/// date, and ten child nodes it owns. It is loaded and saved with the same pattern as the
	/// service information class above.
	/// </summary>
	public class TElTSLSchemeInformation : TElTSLNode
	{
		// Accessors
		// ---------
		public int TSLVersionIdentifier { get { return FTSLVersionIdentifier; } }
		/// <summary>
		/// The accessors are read-only, and the child accessors return the owned instances
		/// themselves, so callers edit content through them.
		/// </summary>
		public int TSLSequenceNumber { get { return FTSLSequenceNumber; } }
		public string TSLType { get { return FTSLType; } }
		public TElTSLInternationalNames SchemeOperatorName { get { return FSchemeOperatorName; } }
		public TElTSLAddress SchemeOperatorAddress { get { return FSchemeOperatorAddress; } }
		public TElTSLInternationalNames SchemeName { get { return FSchemeName; } }
		public TElTSLMultiLangURIList SchemeInformationURI { get { return FSchemeInformationURI; } }
		public string StatusDeterminationApproach { get { return FStatusDeterminationApproach; } }
		public TElTSLSchemeTypeCommunityRules SchemeTypeCommunityRules { get { return FSchemeTypeCommunityRules; } }
		public string SchemeTerritory { get { return FSchemeTerritory; } }
		public TElTSLPolicyOrLegalNotice PolicyOrLegalNotice { get { return FPolicyOrLegalNotice; } }
		public int HistoricalInformationPeriod { get { return FHistoricalInformationPeriod; } }
		public TElTSLOtherTSLPointers PointersToOtherTSL { get { return FPointersToOtherTSL; } }
		public System.DateTime ListIssueDateTime { get { return FListIssueDateTime; } }
		public TElTSLNextUpdate NextUpdate { get { return FNextUpdate; } }
		public TElTSLURIList DistributionPoints { get { return FDistributionPoints; } }
		public TElTSLExtensionList SchemeExtensions { get { return FSchemeExtensions; } }

		// Fields
		// ------
		protected internal int FTSLVersionIdentifier;
		/// <summary>
		/// These fields are protected internal, so they can be assigned from subclasses and from
		/// the same assembly.
		/// </summary>
		protected internal int FTSLSequenceNumber;
		protected internal string FTSLType;
		protected internal TElTSLInternationalNames FSchemeOperatorName;
		protected internal TElTSLAddress FSchemeOperatorAddress;
		protected internal TElTSLInternationalNames FSchemeName;
		protected internal TElTSLMultiLangURIList FSchemeInformationURI;
		protected internal string FStatusDeterminationApproach;
		protected internal TElTSLSchemeTypeCommunityRules FSchemeTypeCommunityRules;
		protected internal string FSchemeTerritory;
		protected internal TElTSLPolicyOrLegalNotice FPolicyOrLegalNotice;
		protected internal int FHistoricalInformationPeriod;
		protected internal TElTSLOtherTSLPointers FPointersToOtherTSL;
		protected internal System.DateTime FListIssueDateTime;
		protected internal TElTSLNextUpdate FNextUpdate;
		protected internal TElTSLURIList FDistributionPoints;
		protected internal TElTSLExtensionList FSchemeExtensions;

		// Construction, destruction
		// -------------------------
		public TElTSLSchemeInformation(): this("SchemeInformation")
		{
		}

		public TElTSLSchemeInformation(string AXMLName): base(AXMLName)
		{
			// These defaults, 3 and 1, are written out by SaveToXML even if no XML was ever
			// loaded, and Clear restores the same two values.
			FTSLVersionIdentifier = 3;
			FTSLSequenceNumber = 1;
			FTSLType = SBStrUtils.__Global.EmptyString;
			FSchemeOperatorName = new TElTSLInternationalNames("SchemeOperatorName");
			FSchemeOperatorAddress = new TElTSLAddress("SchemeOperatorAddress");
			FSchemeName = new TElTSLInternationalNames("SchemeName");
			FSchemeInformationURI = new TElTSLMultiLangURIList("SchemeInformationURI");
			FStatusDeterminationApproach = SBStrUtils.__Global.EmptyString;
			FSchemeTypeCommunityRules = new TElTSLSchemeTypeCommunityRules();
			FSchemeTerritory = SBStrUtils.__Global.EmptyString;
			FPolicyOrLegalNotice = new TElTSLPolicyOrLegalNotice();
			FHistoricalInformationPeriod = 0;
			FPointersToOtherTSL = new TElTSLOtherTSLPointers();
			FListIssueDateTime = SBUtils.__Global.EmptyDateTime();
			FNextUpdate = new TElTSLNextUpdate();
			FDistributionPoints = new TElTSLURIList("DistributionPoints");
			FSchemeExtensions = new TElTSLExtensionList("SchemeExtensions");
		}

		/// <summary>
		/// Frees the ten owned children through a temporary object variable so they can be passed
		/// by ref, then releases the three strings, then runs the base teardown last.
		/// </summary>
		public override void Destroy()
		{
			{ object __temp_object = FSchemeOperatorName; SBUtils.__Global.FreeAndNil(ref __temp_object);FSchemeOperatorName = (TElTSLInternationalNames)__temp_object; };
			{ object __temp_object = FSchemeOperatorAddress; SBUtils.__Global.FreeAndNil(ref __temp_object);FSchemeOperatorAddress = (TElTSLAddress)__temp_object; };
			{ object __temp_object = FSchemeName; SBUtils.__Global.FreeAndNil(ref __temp_object);FSchemeName = (TElTSLInternationalNames)__temp_object; };
			{ object __temp_object = FSchemeInformationURI; SBUtils.__Global.FreeAndNil(ref __temp_object);FSchemeInformationURI = (TElTSLMultiLangURIList)__temp_object; };
			{ object __temp_object = FSchemeTypeCommunityRules; SBUtils.__Global.FreeAndNil(ref __temp_object);FSchemeTypeCommunityRules = (TElTSLSchemeTypeCommunityRules)__temp_object; };
			{ object __temp_object = FPolicyOrLegalNotice; SBUtils.__Global.FreeAndNil(ref __temp_object);FPolicyOrLegalNotice = (TElTSLPolicyOrLegalNotice)__temp_object; };
			{ object __temp_object = FPointersToOtherTSL; SBUtils.__Global.FreeAndNil(ref __temp_object);FPointersToOtherTSL = (TElTSLOtherTSLPointers)__temp_object; };
			{ object __temp_object = FNextUpdate; SBUtils.__Global.FreeAndNil(ref __temp_object);FNextUpdate = (TElTSLNextUpdate)__temp_object; };
			{ object __temp_object = FDistributionPoints; SBUtils.__Global.FreeAndNil(ref __temp_object);FDistributionPoints = (TElTSLURIList)__temp_object; };
			{ object __temp_object = FSchemeExtensions; SBUtils.__Global.FreeAndNil(ref __temp_object);FSchemeExtensions = (TElTSLExtensionList)__temp_object; };
			SBUtils.__Global.ReleaseString(ref FTSLType);
			SBUtils.__Global.ReleaseString(ref FStatusDeterminationApproach);
			SBUtils.__Global.ReleaseString(ref FSchemeTerritory);
			base.Destroy();
		}

		public override void Clear()
		{
			base.Clear();
			// The integers go back to the constructor's defaults rather than to zero. The strings
			// are set to EmptyString instead of being released.
			FTSLVersionIdentifier = 3;
			FTSLSequenceNumber = 1;
			FTSLType = SBStrUtils.__Global.EmptyString;
			FSchemeOperatorName.Clear();
			FSchemeOperatorAddress.Clear();
			FSchemeName.Clear();
			FSchemeInformationURI.Clear();
			FStatusDeterminationApproach = SBStrUtils.__Global.EmptyString;
			FSchemeTypeCommunityRules.Clear();
			FSchemeTerritory = SBStrUtils.__Global.EmptyString;
			FPolicyOrLegalNotice.Clear();
			FHistoricalInformationPeriod = 0;
			FPointersToOtherTSL.Clear();
			FListIssueDateTime = SBUtils.__Global.EmptyDateTime();
			FNextUpdate.Clear();
			FDistributionPoints.Clear();
			FSchemeExtensions.Clear();
		}

		// Methods
		// -------
		public override bool IsEmpty()
		{
			// Each string's length is taken with a null check, so a null string and an empty
			// string both count as 0.
			int a;
			int b;
			int c;
			{
				string __temp_string = FTSLType;
				a = ((__temp_string != null) ? __temp_string.Length : 0);
			};
			{
				string __temp_string = FSchemeTerritory;
				b = ((__temp_string != null) ? __temp_string.Length : 0);
			};
			{
				string __temp_string = FStatusDeterminationApproach;
				c = ((__temp_string != null) ? __temp_string.Length : 0);
			};
			// The three integers and FListIssueDateTime take no part in this check. For example,
			// after loading only a TSLSequenceNumber of 5, IsEmpty still returns true.
			bool result = a == 0 && b == 0 && c == 0 && FSchemeOperatorName.IsEmpty() && FSchemeOperatorAddress.IsEmpty() && FSchemeName.IsEmpty() && FSchemeInformationURI.IsEmpty() && FSchemeTypeCommunityRules.IsEmpty() && FPolicyOrLegalNotice.IsEmpty() && FPointersToOtherTSL.IsEmpty() && FNextUpdate.IsEmpty() && FDistributionPoints.IsEmpty() && FSchemeExtensions.IsEmpty();
			return result;
		}

		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			base.LoadFromXML(Element, ATSLVersion);
			SBXMLCore.TElXMLDOMElement LElement;
			string LTslNamespaceURI;
			// The namespace comes from the passed version, and every child below is looked up in
			// it. A missing element leaves its field at its current value.
			LTslNamespaceURI = __Global.GetTSLNamespaceURI(ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "TSLVersionIdentifier", LTslNamespaceURI);
			// The element text is decoded and then converted with StrToInt. For example,
			// <TSLVersionIdentifier>5</TSLVersionIdentifier> stores 5. The sequence number and
			// HistoricalInformationPeriod are parsed the same way.
			if (LElement != null) FTSLVersionIdentifier = SBStrUtils.__Global.StrToInt(SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement)));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "TSLSequenceNumber", LTslNamespaceURI);
			if (LElement != null) FTSLSequenceNumber = SBStrUtils.__Global.StrToInt(SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement)));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "TSLType", LTslNamespaceURI);
			if (LElement != null) FTSLType = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeOperatorName", LTslNamespaceURI);
			if (LElement != null) FSchemeOperatorName.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeOperatorAddress", LTslNamespaceURI);
			if (LElement != null) FSchemeOperatorAddress.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeName", LTslNamespaceURI);
			if (LElement != null) FSchemeName.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeInformationURI", LTslNamespaceURI);
			if (LElement != null) FSchemeInformationURI.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "StatusDeterminationApproach", LTslNamespaceURI);
			if (LElement != null) FStatusDeterminationApproach = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeTypeCommunityRules", LTslNamespaceURI);
			if (LElement != null) FSchemeTypeCommunityRules.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeTerritory", LTslNamespaceURI);
			if (LElement != null) FSchemeTerritory = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "PolicyOrLegalNotice", LTslNamespaceURI);
			if (LElement != null) FPolicyOrLegalNotice.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "HistoricalInformationPeriod", LTslNamespaceURI);
			if (LElement != null) FHistoricalInformationPeriod = SBStrUtils.__Global.StrToInt(SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement)));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "PointersToOtherTSL", LTslNamespaceURI);
			if (LElement != null) FPointersToOtherTSL.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "ListIssueDateTime", LTslNamespaceURI);
			if (LElement != null) FListIssueDateTime = SBXMLUtils.__Global.XMLStringToDateTime(SBXMLUtils.__Global.GetStrictTextFromXMLElement(LElement));

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "NextUpdate", LTslNamespaceURI);
			if (LElement != null) FNextUpdate.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "DistributionPoints", LTslNamespaceURI);
			if (LElement != null) FDistributionPoints.LoadFromXML(LElement, ATSLVersion);

			LElement = SBXMLUtils.__Global.FindChildElement(Element, "SchemeExtensions", LTslNamespaceURI);
			if (LElement != null) FSchemeExtensions.LoadFromXML(LElement, ATSLVersion);
		}

		/// <summary>
		/// The base call creates this node's element, and children follow in the fixed order below.
		/// The integers, TSLType, the operator name and address, SchemeName, SchemeInformationURI,
		/// StatusDeterminationApproach, ListIssueDateTime and NextUpdate are always written. The
		/// community rules, territory, notice, pointers, distribution points and extensions are
		/// written only when they hold content.
		/// </summary>
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			SBXMLCore.TElXMLDOMElement LElement;
			string LText;
			string LTslNamespaceURI;
			SBXMLCore.TElXMLDOMElement result = base.SaveToXML(Document, Formatter);
			LTslNamespaceURI = __Global.GetTSLNamespaceURI(FTSLVersion);
			LElement = Document.CreateElementNS(LTslNamespaceURI, "TSLVersionIdentifier");
			// Each integer is turned into text with IntToStr and then encoded. For example, the
			// default version 3 is written as "3".
			LText = SBXMLUtils.__Global.StringToXMLString(SBStrUtils.__Global.IntToStr(FTSLVersionIdentifier));
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);

			LElement = Document.CreateElementNS(LTslNamespaceURI, "TSLSequenceNumber");
			LText = SBXMLUtils.__Global.StringToXMLString(SBStrUtils.__Global.IntToStr(FTSLSequenceNumber));
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);

			LElement = Document.CreateElementNS(LTslNamespaceURI, "TSLType");
			LText = SBXMLUtils.__Global.StringToXMLString(FTSLType);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);

			FSchemeOperatorName.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FSchemeOperatorName, Document);

			FSchemeOperatorAddress.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FSchemeOperatorAddress, Document);

			FSchemeName.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FSchemeName, Document);

			FSchemeInformationURI.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FSchemeInformationURI, Document);

			LElement = Document.CreateElementNS(LTslNamespaceURI, "StatusDeterminationApproach");
			LText = SBXMLUtils.__Global.StringToXMLString(FStatusDeterminationApproach);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);
			if (!(FSchemeTypeCommunityRules.IsEmpty()))
			{
				FSchemeTypeCommunityRules.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FSchemeTypeCommunityRules, Document);
			}

			// Unlike the child nodes, the territory is a plain string, so it is tested by length.
			// A null value or a zero-length value suppresses the element.
			if (((FSchemeTerritory != null) ? FSchemeTerritory.Length : 0) > 0)
			{
				LElement = Document.CreateElementNS(LTslNamespaceURI, "SchemeTerritory");
				LText = SBXMLUtils.__Global.StringToXMLString(FSchemeTerritory);
				SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);
			}

			if (!(FPolicyOrLegalNotice.IsEmpty()))
			{
				FPolicyOrLegalNotice.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FPolicyOrLegalNotice, Document);
			}

			// This element is always written, so the default of 0 appears as "0" even when no
			// period was ever loaded.
			LElement = Document.CreateElementNS(LTslNamespaceURI, "HistoricalInformationPeriod");
			LText = SBXMLUtils.__Global.StringToXMLString(SBStrUtils.__Global.IntToStr(FHistoricalInformationPeriod));
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);
			if (!(FPointersToOtherTSL.IsEmpty()))
			{
				FPointersToOtherTSL.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FPointersToOtherTSL, Document);
			}

			LElement = Document.CreateElementNS(LTslNamespaceURI, "ListIssueDateTime");
			LText = SBXMLUtils.__Global.DateTimeToXMLString(FListIssueDateTime, SBXMLUtils.TSBXMLDateTimeFormat.xdfDateTimeWithSeconds);
			SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, result, LElement, LText, 0);

			// NextUpdate is appended without an IsEmpty test, so its element appears even when it
			// holds nothing.
			FNextUpdate.FTSLVersion = FTSLVersion;
			SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FNextUpdate, Document);
			if (!(FDistributionPoints.IsEmpty()))
			{
				FDistributionPoints.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FDistributionPoints, Document);
			}

			if (!(FSchemeExtensions.IsEmpty()))
			{
				FSchemeExtensions.FTSLVersion = FTSLVersion;
				SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, FSchemeExtensions, Document);
			}

			return result;
		}
	}

	/// <summary>
	/// Keeps an ordered list of multi-language name entries that the list owns. Loading appends
	/// entries, ClearNames frees them, and saving writes them back in the same order.
	/// </summary>
	public class TElTSLInternationalNames : TElTSLNode
	{
		// Accessors
		// ---------
		public int Count { get { return GetCount(); }}
		/// <summary>
		/// The IndexerName attribute exposes this indexer as "Names" to other .NET languages. Each
		/// read goes through GetName, so an out-of-range index throws instead of returning null.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Names")]
		public TElTSLMultiLangString this[int Index] { get { return GetName(Index); }}

		// Fields
		// ------
		protected internal SBLists.ArrayList FNames;

		/// <summary>
		/// This loop is written as an inclusive counter running up to stop. For example, with Count
		/// 3, stop becomes 2 and then 3, and i takes the values 0, 1 and 2. With Count 0, stop is
		/// -1, the test fails and the loop body never runs.
		/// </summary>
		protected internal void ClearNames()
		{
			int i;
			int stop;
			stop = FNames.Count - 1;
			i = 0;
			if (i <= stop)
			{
				stop++;
				do
				{
					(FNames[i] as TElTSLMultiLangString).Free();
					// The slot is set to null after its entry is freed, so the list holds no
					// reference to a freed entry before FNames.Clear empties it.
					FNames[i] = null;
					i++;
				} while (i != stop);
			}

			FNames.Clear();
		}
		
		protected internal int GetCount()
		{
			int result;
			result = FNames.Count;
			return result;
		}
		
		protected internal TElTSLMultiLangString GetName(int Index)
		{
			TElTSLMultiLangString result;
			// Valid indices run from 0 to Count - 1. For example, with two names, index 2 or index
			// -1 throws an EElTSLError whose message includes the index.
			if (Index >= 0 && Index < Count)
			{
				result = (FNames[Index] as TElTSLMultiLangString);
			}
			else
			{
				throw new EElTSLError(741379, "Index out of bounds ({0}).", Index);
			}

			return result;
		}
		
		// Construction, destruction
		// -------------------------
		public TElTSLInternationalNames(string AXMLName): base(AXMLName)
		{
			// The list starts out empty, so a new instance reports IsEmpty as true until names are
			// loaded.
			FNames = new SBLists.ArrayList();
		}

		public override void Destroy()
		{
			// The entries are freed through ClearNames while the list still exists. Freeing FNames
			// first would lose the only references to them.
			ClearNames();
			{ object __temp_object = FNames; SBUtils.__Global.FreeAndNil(ref __temp_object);FNames = (SBLists.ArrayList)__temp_object; };
			base.Destroy();
		}

		// Methods
		// -------
		public override void Clear()
		{
			base.Clear();
			// The entries are freed and the list is emptied, but the list object itself is kept
			// for later loads.
			ClearNames();
		}
		
		public override bool IsEmpty()
		{
			bool result;

			result = FNames.Count == 0;

			return result;
		}
		
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
		{
			base.LoadFromXML(Element, ATSLVersion);

			SBXMLCore.TElXMLDOMNode lNode;
			// Only the direct children of Element are walked. An element counts as an entry when
			// its local name is "Name", and its namespace is not compared. Text and other node
			// kinds are skipped. New entries are appended after any already in FNames, because
			// nothing here clears the list first.
			lNode = Element.FirstChild;

			while (lNode != null)
			{
				if (lNode.NodeType == (short)SBXMLDefs.TSBXMLNodeType.ntElement && lNode.LocalName == "Name")
				{
					TElTSLMultiLangString lchild = new TElTSLMultiLangString("Name", true);

					// A new entry joins FNames only after it loads successfully. If loading fails,
					// the entry is freed and the exception is rethrown, while names added earlier
					// in the loop stay in the list.
					try
					{
						lchild.LoadFromXML(lNode as SBXMLCore.TElXMLDOMElement, ATSLVersion);
						FNames.Add(lchild);
					}
					catch (System.Exception)
					{
						{ object __temp_object = lchild; SBUtils.__Global.FreeAndNil(ref __temp_object);lchild = (TElTSLMultiLangString)__temp_object; };
						throw;
					}
				}

				lNode = lNode.NextSibling;
			}
		}
		
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			TElTSLMultiLangString LChild;
			int i;
			int stop;
			SBXMLCore.TElXMLDOMElement result = base.SaveToXML(Document, Formatter);
			// The names are appended in list order, each after being given this node's
			// FTSLVersion. An empty list leaves the base element with no children; the same
			// inclusive counter as in ClearNames skips the loop when Count is 0.
			stop = FNames.Count - 1;
			i = 0;
			if (i <= stop)
			{
				stop++;
				do
				{
					LChild = FNames[i] as TElTSLMultiLangString;
					LChild.FTSLVersion = FTSLVersion;
					SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, result, LChild, Document);
					i++;
				} while (i != stop);
			}

			return result;
		}
	}
}
