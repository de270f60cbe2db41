/*
 * Holds three KMIP information structures (extension, profile and validation) and converts each to
 * and from a TElKMIPNode tree. Strings use "" to mean absent, and optional integers have separate
 * IsSet flags because any integer, zero included, can be a real value. SaveToNode writes nothing
 * unless IsSet reports the required fields present; it then sets the node's tag and type and
 * appends one child per present field. LoadFromNode checks the node's tag, calls Clear, reads
 * every matching child and then checks IsSet again, so a load that returns without throwing has
 * all required fields. Assign copies another instance field by field.
 */
using System;

namespace SBKMIPCommon
{
	#region External classes

	/// <summary>
	/// Extension information: the name is required and the tag and type are optional. Each optional
	/// value has a flag that records whether it was given.
	/// </summary>
	public class TElKMIPExtensionInformation : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// An empty string means no name. IsSet looks only at this field, so an object without a
		/// name cannot be saved.
		/// </summary>
		protected internal string FExtensionName;

		protected internal int FExtensionTag;

		protected internal int FExtensionType;

		/// <summary>
		/// This flag, not the value, decides whether the tag is written. Clear resets the flag but
		/// leaves the old FExtensionTag number in place, so read ExtensionTag only when
		/// IsSetExtensionTag is true.
		/// </summary>
		protected internal bool FIsSetExtensionTag;

		protected internal bool FIsSetExtensionType;

		/// <summary>
		/// Both setters raise the flag and store the value, and both are used by LoadFromNode. Zero
		/// or a negative number counts as a set value.
		/// </summary>
		protected internal void SetExtensionTag(int Value)
		{
			FIsSetExtensionTag = true;
			FExtensionTag = Value;
		}

		protected internal void SetExtensionType(int Value)
		{
			FIsSetExtensionType = true;
			FExtensionType = Value;
		}

		/// <summary>
		/// Resets the name and both flags. The two integer fields keep their old values, which is
		/// harmless only because the flags hide them.
		/// </summary>
		protected internal void Clear()
		{
			FExtensionName = "";
			FIsSetExtensionTag = false;
			FIsSetExtensionType = false;
		}

		/// <summary>
		/// Clear runs first so the flags start false. With the default empty name the object is
		/// unset, and SaveToNode would throw until a name is loaded or assigned.
		/// </summary>
		public TElKMIPExtensionInformation(string ExtensionName = "")
		{
			Clear();
			FExtensionName = ExtensionName;
		}

		public bool IsSet()
		{
			bool Result = FExtensionName != "";
			return Result;
		}

		/// <summary>
		/// Throws before touching ANode if there is no name. The children are appended with
		/// AddChildNode and nothing here removes earlier ones, so pass a node that does not already
		/// hold them.
		/// </summary>
		public void SaveToNode(SBKMIPEncodingCommon.TElKMIPNode ANode)
		{
			if (!IsSet())
			{
				throw new SBKMIPConstants.EElKMIPError("Invalid Extension Information");
			}
			ANode.TagName = SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_INFORMATION;
			ANode.TagType = 1;
			ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_NAME, 7, FExtensionName));
			// The tag and type children are written only when their flags are set, which keeps a
			// default 0 from being sent as if it were real data.
			if (FIsSetExtensionTag)
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_TAG, 2, FExtensionTag, null));
			}
			if (FIsSetExtensionType)
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_TYPE, 2, FExtensionType, null));
			}
		}

		/// <summary>
		/// Fills this object from a node whose tag must be SB_KMIP_TAG_EXTENSION_INFORMATION; any
		/// other tag throws "Wrong Tag Name" and leaves the object unchanged.
		/// </summary>
		public void LoadFromNode(SBKMIPEncodingCommon.TElKMIPNode ANode)
		{
			if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_INFORMATION))
			{
				// Clearing first stops a name or flag from an earlier load surviving when this
				// node lacks that child.
				Clear();
				int i = 0;
				// The loop runs i from 0 through stop inclusive. With 3 children, stop is 2 and
				// the body runs for 0, 1 and 2; after i=2 the test 2 != 2 fails. With no children,
				// stop is -1, the loop is skipped and IsSet then throws.
				int stop = ANode.ChildNodesCount - 1;
				if (i <= stop)
				{
					do
					{
						// Each child is tested against every known tag. Children with other tags
						// are ignored, and if a tag appears twice the later child wins.
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_NAME))
						{
							FExtensionName = ANode[i].ValueAsString;
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_TAG))
						{
							SetExtensionTag(ANode[i].ValueAsInteger);
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_EXTENSION_TYPE))
						{
							SetExtensionType(ANode[i].ValueAsInteger);
						}
					}
					while (i++ != stop);
				}
				// This check fails when no name child was present or when its value was an empty
				// string.
				if (!IsSet())
				{
					throw new SBKMIPConstants.EElKMIPError("Invalid Extension Information");
				}
			}
			else
			{
				throw new SBKMIPConstants.EElKMIPError("Wrong Tag Name");
			}
		}

		/// <summary>
		/// Copies through the public getters, flags included, so the unset/set state carries over
		/// exactly. A null Source raises NullReferenceException.
		/// </summary>
		public void Assign(TElKMIPExtensionInformation Source)
		{
			FExtensionName = Source.ExtensionName;
			FExtensionTag = Source.ExtensionTag;
			FIsSetExtensionTag = Source.IsSetExtensionTag;
			FExtensionType = Source.ExtensionType;
			FIsSetExtensionType = Source.IsSetExtensionType;
		}

		public string ExtensionName { get { return FExtensionName; } }

		public int ExtensionTag { get { return FExtensionTag; } }

		public int ExtensionType { get { return FExtensionType; } }

		public bool IsSetExtensionTag { get { return FIsSetExtensionTag; } }

		public bool IsSetExtensionType { get { return FIsSetExtensionType; } }

	} // class TElKMIPExtensionInformation

	/// <summary>
	/// Profile information: the profile name is required and must lie in 1..120. The server URI and
	/// port are optional.
	/// </summary>
	public class TElKMIPProfileInformation : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// 0 means unset and is what IsSet tests. Any stored value other than 0 has passed
		/// SetProfileName's 1..120 check.
		/// </summary>
		protected internal int FProfileName;

		protected internal string FServerURI;

		protected internal int FServerPort;

		/// <summary>
		/// Port presence is tracked by this flag because 0 could be a stored port value. Clear
		/// resets the flag but not FServerPort.
		/// </summary>
		protected internal bool FIsSetServerPort;

		/// <summary>
		/// Rejects values outside 1..120 and leaves the stored name as it was. For example, 121
		/// throws "Unknown Profile Name" and 120 is stored.
		/// </summary>
		protected internal void SetProfileName(int Value)
		{
			int tmp0 = Value;
			if (tmp0 >= 1 && tmp0 <= 120)
			{
				FProfileName = Value;
			}
			else
			{
				throw new SBKMIPConstants.EElKMIPError("Unknown Profile Name");
			}
		}

		protected internal void SetServerPort(int Value)
		{
			FIsSetServerPort = true;
			FServerPort = Value;
		}

		protected internal void Clear()
		{
			FProfileName = 0;
			FServerURI = "";
			FIsSetServerPort = false;
		}

		public TElKMIPProfileInformation() : base()
		{
			Clear();
		}

		public bool IsSet()
		{
			bool Result = FProfileName > 0;
			return Result;
		}

		/// <summary>
		/// Writes the profile name, then the URI only if it is non-empty, then the port only if its
		/// flag is set, in that order.
		/// </summary>
		public void SaveToNode(SBKMIPEncodingCommon.TElKMIPNode ANode)
		{
			if (!IsSet())
			{
				throw new SBKMIPConstants.EElKMIPError("Invalid Profile Information");
			}
			ANode.TagName = SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PROFILE_INFORMATION;
			ANode.TagType = 1;
			ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PROFILE_NAME, 5, FProfileName, null));
			if (FServerURI != "")
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_SERVER_URI, 7, FServerURI));
			}
			if (FIsSetServerPort)
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_SERVER_PORT, 2, FServerPort, null));
			}
		}

		public void LoadFromNode(SBKMIPEncodingCommon.TElKMIPNode ANode)
		{
			if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PROFILE_INFORMATION))
			{
				Clear();
				int iPN;
				int i = 0;
				int stop = ANode.ChildNodesCount - 1;
				if (i <= stop)
				{
					do
					{
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PROFILE_NAME))
						{
							// The range is checked here and again inside SetProfileName, and both
							// paths throw the same message. A bad value stops the load after
							// Clear, leaving any fields already read from earlier children.
							iPN = ANode[i].ValueAsInteger;
							int tmp0 = iPN;
							if (tmp0 >= 1 && tmp0 <= 120)
							{
								SetProfileName(iPN);
							}
							else
							{
								throw new SBKMIPConstants.EElKMIPError("Unknown Profile Name");
							}
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_SERVER_URI))
						{
							FServerURI = ANode[i].ValueAsString;
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_SERVER_PORT))
						{
							SetServerPort(ANode[i].ValueAsInteger);
						}
					}
					while (i++ != stop);
				}
				// This fails only when no profile-name child was present. An out-of-range name has
				// already thrown above.
				if (!IsSet())
				{
					throw new SBKMIPConstants.EElKMIPError("Invalid Profile Information");
				}
			}
			else
			{
				throw new SBKMIPConstants.EElKMIPError("Wrong Tag Name");
			}
		}

		/// <summary>
		/// Copies the name, URI, port and port flag from Source, with no range check on the name.
		/// </summary>
		public void Assign(TElKMIPProfileInformation Source)
		{
			FProfileName = Source.ProfileName;
			FServerURI = Source.ServerURI;
			FServerPort = Source.ServerPort;
			FIsSetServerPort = Source.IsSetServerPort;
		}

		public int ProfileName { get { return FProfileName; } }

		public string ServerURI { get { return FServerURI; } }

		public int ServerPort { get { return FServerPort; } }

		public bool IsSetServerPort { get { return FIsSetServerPort; } }

	} // class TElKMIPProfileInformation

	/// <summary>
	/// Validation information has four required parts: authority type, major version, validation
	/// type and level. The rest are optional strings, a minor version and a list of profile
	/// strings.
	/// </summary>
	public class TElKMIPValidationInformation : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// This list is owned by the object: it is created in the constructor and released in
		/// Destroy. Assign copies its contents rather than sharing the list.
		/// </summary>
		protected internal SBStringList.TElStringList FValidationProfiles;

		/// <summary>
		/// 0 means unset; SetValidationAuthorityType accepts only 1..3.
		/// </summary>
		protected internal int FValidationAuthorityType;

		protected internal string FValidationAuthorityCountry;

		protected internal string FValidationAuthorityURI;

		protected internal int FValidationVersionMajor;

		protected internal int FValidationVersionMinor;

		/// <summary>
		/// 0 means unset; SetValidationType accepts only 1..5.
		/// </summary>
		protected internal int FValidationType;

		protected internal int FValidationLevel;

		protected internal string FValidationCertificateIdentifier;

		protected internal string FValidationCertificateURI;

		protected internal string FValidationVendorURI;

		/// <summary>
		/// The major version, minor version and level are plain integers, so these flags record
		/// whether each was given. Clear resets the flags but not the numbers.
		/// </summary>
		protected internal bool FIsSetValidationVersionMajor;

		protected internal bool FIsSetValidationVersionMinor;

		protected internal bool FIsSetValidationLevel;

		/// <summary>
		/// For example, 2 is stored, while 0 or 4 throws "Unknown Validation Authority Type" and
		/// leaves the field unchanged.
		/// </summary>
		protected internal void SetValidationAuthorityType(int Value)
		{
			int tmp0 = Value;
			if (tmp0 >= 1 && tmp0 <= 3)
			{
				FValidationAuthorityType = Value;
			}
			else
			{
				throw new SBKMIPConstants.EElKMIPError("Unknown Validation Authority Type");
			}
		}

		protected internal void SetValidationVersionMajor(int Value)
		{
			FIsSetValidationVersionMajor = true;
			FValidationVersionMajor = Value;
		}

		protected internal void SetValidationVersionMinor(int Value)
		{
			FIsSetValidationVersionMinor = true;
			FValidationVersionMinor = Value;
		}

		protected internal void SetValidationType(int Value)
		{
			int tmp0 = Value;
			if (tmp0 >= 1 && tmp0 <= 5)
			{
				FValidationType = Value;
			}
			else
			{
				throw new SBKMIPConstants.EElKMIPError("Unknown Validation Type");
			}
		}

		protected internal void SetValidationLevel(int Value)
		{
			FIsSetValidationLevel = true;
			FValidationLevel = Value;
		}

		/// <summary>
		/// Also empties the profile list, so the list must exist first. The constructor creates it
		/// before calling Clear.
		/// </summary>
		protected internal void Clear()
		{
			FValidationAuthorityType = 0;
			FValidationAuthorityCountry = "";
			FValidationAuthorityURI = "";
			FIsSetValidationVersionMajor = false;
			FIsSetValidationVersionMinor = false;
			FValidationType = 0;
			FIsSetValidationLevel = false;
			FValidationCertificateIdentifier = "";
			FValidationCertificateURI = "";
			FValidationVendorURI = "";
			FValidationProfiles.Clear();
		}

		public TElKMIPValidationInformation() : base()
		{
			FValidationProfiles = new SBStringList.TElStringList();
			Clear();
		}

		/// <summary>
		/// The list goes through an object local because a ref argument must match the parameter
		/// type exactly. Whatever FreeAndNil leaves in the local is cast back into the field before
		/// base.Destroy runs.
		/// </summary>
		public override void Destroy()
		{
			object o = FValidationProfiles;
			SBUtils.__Global.FreeAndNil(ref o);
			FValidationProfiles = (SBStringList.TElStringList)o;
			base.Destroy();
		}

		public bool IsSet()
		{
			// The minor version, the strings and the profile list are optional and do not affect
			// this result.
			bool Result = (FValidationAuthorityType > 0) && FIsSetValidationVersionMajor && (FValidationType > 0) && FIsSetValidationLevel;
			return Result;
		}

		/// <summary>
		/// The children are written in this order: authority type, country, authority URI, major,
		/// minor, type, level, certificate identifier, certificate URI, vendor URI, then one child
		/// per profile. Optional strings are skipped when empty, and the minor version is skipped
		/// when its flag is clear.
		/// </summary>
		public void SaveToNode(SBKMIPEncodingCommon.TElKMIPNode ANode)
		{
			if (!IsSet())
			{
				throw new SBKMIPConstants.EElKMIPError("Invalid Validation Information");
			}
			ANode.TagName = SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_INFORMATION;
			ANode.TagType = 1;
			ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_AUTHORITY_TYPE, 5, FValidationAuthorityType, null));
			if (FValidationAuthorityCountry != "")
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_AUTHORITY_COUNTRY, 7, FValidationAuthorityCountry));
			}
			if (FValidationAuthorityURI != "")
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_AUTHORITY_URI, 7, FValidationAuthorityURI));
			}
			ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_VERSION_MAJOR, 2, FValidationVersionMajor, null));
			if (FIsSetValidationVersionMinor)
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_VERSION_MINOR, 2, FValidationVersionMinor, null));
			}
			ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_TYPE, 5, FValidationType, null));
			ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_LEVEL, 2, FValidationLevel, null));
			if (FValidationCertificateIdentifier != "")
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_CERTIFICATE_IDENTIFIER, 7, FValidationCertificateIdentifier));
			}
			if (FValidationCertificateURI != "")
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_CERTIFICATE_URI, 7, FValidationCertificateURI));
			}
			if (FValidationVendorURI != "")
			{
				ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_VENDOR_URI, 7, FValidationVendorURI));
			}
			// Same inclusive loop form as in LoadFromNode. An empty profile list gives stop = -1,
			// so no profile children are written.
			int i = 0;
			int stop = FValidationProfiles.Count - 1;
			if (i <= stop)
			{
				do
				{
					ANode.AddChildNode(new SBKMIPEncodingCommon.TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_PROFILE, 7, FValidationProfiles[i]));
				}
				while (i++ != stop);
			}
		}

		/// <summary>
		/// Like the other loaders, this checks the tag, clears the object, reads each matching
		/// child and then requires IsSet.
		/// </summary>
		public void LoadFromNode(SBKMIPEncodingCommon.TElKMIPNode ANode)
		{
			if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_INFORMATION))
			{
				Clear();
				int iVAT;
				int iVT;
				int i = 0;
				int stop = ANode.ChildNodesCount - 1;
				if (i <= stop)
				{
					do
					{
						int tmp0;
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_AUTHORITY_TYPE))
						{
							iVAT = ANode[i].ValueAsInteger;
							// Range checks here duplicate those in the setters. A bad authority
							// type or validation type aborts the load part way, after Clear.
							tmp0 = iVAT;
							if (tmp0 >= 1 && tmp0 <= 3)
							{
								SetValidationAuthorityType(iVAT);
							}
							else
							{
								throw new SBKMIPConstants.EElKMIPError("Unknown Validation Authority Type");
							}
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_AUTHORITY_COUNTRY))
						{
							FValidationAuthorityCountry = ANode[i].ValueAsString;
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_AUTHORITY_URI))
						{
							FValidationAuthorityURI = ANode[i].ValueAsString;
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_VERSION_MAJOR))
						{
							SetValidationVersionMajor(ANode[i].ValueAsInteger);
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_VERSION_MINOR))
						{
							SetValidationVersionMinor(ANode[i].ValueAsInteger);
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_TYPE))
						{
							iVT = ANode[i].ValueAsInteger;
							tmp0 = iVT;
							if (tmp0 >= 1 && tmp0 <= 5)
							{
								SetValidationType(iVT);
							}
							else
							{
								throw new SBKMIPConstants.EElKMIPError("Unknown Validation Type");
							}
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_LEVEL))
						{
							SetValidationLevel(ANode[i].ValueAsInteger);
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_CERTIFICATE_IDENTIFIER))
						{
							FValidationCertificateIdentifier = ANode[i].ValueAsString;
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_CERTIFICATE_URI))
						{
							FValidationCertificateURI = ANode[i].ValueAsString;
						}
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_VENDOR_URI))
						{
							FValidationVendorURI = ANode[i].ValueAsString;
						}
						// Profiles build up rather than replace one another: three profile
						// children give three list entries in node order. Clear has already
						// emptied the list, so none carry over from an earlier load.
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_VALIDATION_PROFILE))
						{
							AddValidationProfile(ANode[i].ValueAsString);
						}
					}
					while (i++ != stop);
				}
				// This throws if any of the four required children was missing, even when the
				// optional children were read.
				if (!IsSet())
				{
					throw new SBKMIPConstants.EElKMIPError("Invalid Validation Information");
				}
			}
			else
			{
				throw new SBKMIPConstants.EElKMIPError("Wrong Tag Name");
			}
		}

		/// <summary>
		/// Copies every scalar and flag, and copies the profile list with its Assign method so the
		/// two objects keep separate lists. Source must not be null.
		/// </summary>
		public void Assign(TElKMIPValidationInformation Source)
		{
			FValidationAuthorityType = Source.ValidationAuthorityType;
			FValidationAuthorityCountry = Source.ValidationAuthorityCountry;
			FValidationAuthorityURI = Source.ValidationAuthorityURI;
			FValidationVersionMajor = Source.ValidationVersionMajor;
			FValidationVersionMinor = Source.ValidationVersionMinor;
			FValidationType = Source.ValidationType;
			FValidationLevel = Source.ValidationLevel;
			FValidationCertificateIdentifier = Source.ValidationCertificateIdentifier;
			FValidationCertificateURI = Source.ValidationCertificateURI;
			FValidationVendorURI = Source.ValidationVendorURI;
			FValidationProfiles.Assign(Source.FValidationProfiles);
			FIsSetValidationVersionMajor = Source.IsSetValidationVersionMajor;
			FIsSetValidationVersionMinor = Source.IsSetValidationVersionMinor;
			FIsSetValidationLevel = Source.IsSetValidationLevel;
		}

		/// <summary>
		/// Appends to the owned list and returns the index reported by the list's Add method;
		/// SaveToNode writes the entries in this order.
		/// </summary>
		public int AddValidationProfile(string ValidationProfile)
		{
			int Result = FValidationProfiles.Add(ValidationProfile);
			return Result;
		}

		public int ValidationAuthorityType { get { return FValidationAuthorityType; } }

		public string ValidationAuthorityCountry { get { return FValidationAuthorityCountry; } }

		public string ValidationAuthorityURI { get { return FValidationAuthorityURI; } }

		public int ValidationVersionMajor { get { return FValidationVersionMajor; } }

		public int ValidationVersionMinor { get { return FValidationVersionMinor; } }

		public int ValidationType { get { return FValidationType; } }

		public int ValidationLevel { get { return FValidationLevel; } }

		public string ValidationCertificateIdentifier { get { return FValidationCertificateIdentifier; } }

		public string ValidationCertificateURI { get { return FValidationCertificateURI; } }

		public string ValidationVendorURI { get { return FValidationVendorURI; } }

		public bool IsSetValidationVersionMajor { get { return FIsSetValidationVersionMajor; } }

		public bool IsSetValidationVersionMinor { get { return FIsSetValidationVersionMinor; } }

		public bool IsSetValidationLevel { get { return FIsSetValidationLevel; } }

	} // class TElKMIPValidationInformation

	#endregion
} // namespace SBKMIPCommon
