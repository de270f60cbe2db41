/*
 * Represents a multi-valued Link attribute made of a link type and a linked object identifier, and
 * converts it to and from a KMIP node tree. Both the value constructor and loading accept only
 * link types from 257 to 267, and IsSet requires a nonzero type and a non-empty identifier, so
 * saving or loading an incomplete link throws. The base class handles its own part of the node,
 * and this class adds the attribute value child.
 */
using System;

using SBKMIPEncodingCommon;
using SBKMIPConstants;
using static SBKMIPEncodingCommon.__Global;

namespace SBKMIPAttributes
{
	public class TElKMIPLinkAttribute : TElKMIPAttribute
	{
		protected internal int FLinkType;
		protected internal string FObjectIdentifier;

		/// <summary>
		/// An out-of-range value throws and leaves the current link type unchanged.
		/// </summary>
		protected internal void SetLinkType(int Value)
		{
			if ((Value >= 257) && (Value <= 267))
				FLinkType = Value;
			else
				throw (new EElKMIPError("Unknown LinkType"));
		}

		protected internal override void Clear()
		{
			base.Clear();
			// Zero and the empty string are the unset states that IsSet tests for.
			FLinkType = 0;
			FObjectIdentifier = "";
		}

		public TElKMIPLinkAttribute() : base()
		{
			this.Clear();
			FName = "Link";
			// FMultiple marks that several Link attributes may coexist, told apart by FIndex.
			FMultiple = true;
		}

		/// <summary>
		/// this() runs first, so fields are cleared and the name set before the link type is
		/// validated.
		/// </summary>
		public TElKMIPLinkAttribute(int LinkType, string ObjectIdentifier, int Index = 0) : this()
		{
			this.SetLinkType(LinkType);
			FObjectIdentifier = ObjectIdentifier;
			FIndex = Index;
		}

		public override bool IsSet()
		{
			bool result = base.IsSet() && (FLinkType > 0) && (FObjectIdentifier != "");
			return result;
		}

		public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
		{
			if (!IsSet()) throw (new EElKMIPError("Invalid Attribute"));

			base.SaveToNode(ANode, SaveIndex);

			// The base writes its children first; the value is then appended as one structure
			// holding the link type and the identifier.
			int i = ANode.AddChildNode(new TElKMIPNode(SB_KMIP_TAG_ATTRIBUTE_VALUE));
			ANode[i].AddChildNode(new TElKMIPNode(SB_KMIP_TAG_LINK_TYPE, 5, FLinkType, null));
			ANode[i].AddChildNode(new TElKMIPNode(SB_KMIP_TAG_LINKED_OBJECT_IDENTIFIER, 7, FObjectIdentifier));
		}

		public override void LoadFromNode(TElKMIPNode ANode)
		{
			int childIndex, nodeToCheck;
			int jInd;

			if (SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_ATTRIBUTE))
			{
				this.Clear();
				// LoadFromBaseNode returns the position of the value child, and a negative result
				// is treated as invalid. Other child tags are ignored, and a repeated tag
				// overwrites the earlier value.
				int ind = LoadFromBaseNode(ANode);
				if (ind >= 0)
				{
					var jNode = ANode[ind];
					for (childIndex = 0, nodeToCheck = jNode.ChildNodesCount - 1; childIndex <= nodeToCheck; childIndex++)
					{
						if (SBUtils.__Global.CompareContent(jNode[childIndex].TagName, SB_KMIP_TAG_LINK_TYPE))
						{
							jInd = jNode[childIndex].ValueAsInteger;
							if ((jInd >= 257) && (jInd <= 267))
								SetLinkType(jInd);
							else throw (new EElKMIPError("Unknown LinkType"));
						}
						if (SBUtils.__Global.CompareContent(jNode[childIndex].TagName, SB_KMIP_TAG_LINKED_OBJECT_IDENTIFIER))
							FObjectIdentifier = jNode[childIndex].ValueAsString;
					}
				}
				else throw (new EElKMIPError("Invalid Attribute"));

				// Catches a value node lacking either child.
				if (!IsSet()) throw (new EElKMIPError("Invalid Attribute"));
			}
			else throw (new EElKMIPError("Wrong Tag Name"));
		}

		public override void Assign(TElKMIPAttribute Source)
		{
			if (!(Source is TElKMIPLinkAttribute)) throw (new EElKMIPError("Invalid type cast"));

			base.Assign(Source);
			FLinkType = ((TElKMIPLinkAttribute)Source).LinkType;
			FObjectIdentifier = ((TElKMIPLinkAttribute)Source).ObjectIdentifier;
		}

		
		#region ClassProperties
		/// <summary>
		/// LinkType has no setter; it changes only through the constructor, LoadFromNode or Assign.
		/// </summary>
		public int LinkType { get { return FLinkType; } }
		public string ObjectIdentifier { get { return FObjectIdentifier; } set { FObjectIdentifier = value; } }
		#endregion
	}
}
