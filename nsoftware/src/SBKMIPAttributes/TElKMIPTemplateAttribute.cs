/*
 * Writes a list of attributes as one KMIP template structure and loads it back. Saving picks one
 * of four tag names from the template type and writes each attribute as a child; loading accepts
 * any of those four tags and rebuilds the list from its attribute children through the attribute
 * factory. The tag that was read is not recorded, so the template type must be passed again when
 * saving.
 */
using System;

using SBKMIPAttributes;
using SBKMIPConstants;
using SBKMIPEncodingCommon;
using static SBKMIPEncodingCommon.__Global;

namespace SBKMIPAttributes
{
	public class TElKMIPTemplateAttribute : TElKMIPAttributesList
	{
		public void SaveToNode(TElKMIPNode ANode, TSBKMIPTemplateAttributeType TemplateType = TSBKMIPTemplateAttributeType.tatDefault)
		{

			// An empty list cannot be saved; IsSet only checks that at least one attribute exists.
			if (!this.IsSet()) throw (new EElKMIPError("Invalid Template Attribute"));
			switch (TemplateType)
			{
				case TSBKMIPTemplateAttributeType.tatCommon:
					{
						ANode.TagName = SB_KMIP_TAG_COMMON_TEMPLATE_ATTRIBUTE;
						break;
					}
				case TSBKMIPTemplateAttributeType.tatPrivate:
					{
						ANode.TagName = SB_KMIP_TAG_PRIVATE_KEY_TEMPLATE_ATTRIBUTE;
						break;
					}
				case TSBKMIPTemplateAttributeType.tatPublic:
					{
						ANode.TagName = SB_KMIP_TAG_PUBLIC_KEY_TEMPLATE_ATTRIBUTE;
						break;
					}
				default:
					{
						ANode.TagName = SB_KMIP_TAG_TEMPLATE_ATTRIBUTE;
						break;
					}
			}
			// The node is given tag type 1 and then receives one child per attribute through
			// SaveToParentNode.
			ANode.TagType = 1;
			base.SaveToParentNode(ANode);
		}

		public void LoadFromNode(TElKMIPNode ANode)
		{
			int i, to1, ind;
			if (SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_TEMPLATE_ATTRIBUTE) ||
				SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_COMMON_TEMPLATE_ATTRIBUTE) ||
				SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_PRIVATE_KEY_TEMPLATE_ATTRIBUTE) ||
				SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_PUBLIC_KEY_TEMPLATE_ATTRIBUTE))
			{
				// Earlier contents are dropped first; children with other tags are skipped without
				// error.
				this.Clear();
				TElKMIPAttributeFactory facrory = new TElKMIPAttributeFactory();
				try
				{
					to1 = ANode.ChildNodesCount - 1;
					for (i = 0; i <= to1; i++)
					{
						if (SBUtils.__Global.CompareContent(ANode[i].TagName, SB_KMIP_TAG_ATTRIBUTE))
						{
							try
							{
								// Add stores a copy of the blank factory instance, so the load
								// runs on the stored entry at the returned position; -1 means
								// nothing was added.
								ind = Add(facrory.CreateInstance(ANode[i]));
								if (ind >= 0)
									GetItems(ind).LoadFromNode(ANode[i]);
								else throw (new EElKMIPError("Invalid Template Attribute"));
							}
							catch (Exception E)
							{
								// The whole template node is logged, not only the failing child,
								// and the exception is rethrown with attributes read before it
								// left in the list.
								if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
								{
									SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPTemplateAttribute", "LoadFromNode", E.Message);
									SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPTemplateAttribute", "LoadFromNode", "Node with an error:");
									SBKMIPEncodingCommon.__Global.DumperKMIPNode(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPTemplateAttribute", "LoadFromNode", ANode);
								}
								throw;
							}
						}
					}
				}
				finally
				{
					object freed = facrory;
					SBUtils.__Global.FreeAndNil(ref freed);
					facrory = null;
				}
			}
			else throw (new EElKMIPError("Wrong Tag Name"));
		}
	}
}
