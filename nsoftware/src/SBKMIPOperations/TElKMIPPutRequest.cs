/*
 * Represents one request batch item carrying a unique identifier, a put function, an optional
 * replaced identifier, one managed object and a list of attributes. SaveToNode writes nothing
 * unless IsSet holds and then places these under a request payload node; LoadFromNode reads them
 * back from a batch item node, reporting each problem through ParsingError with a code, a message
 * and LiberalMode. The request owns its object and attribute list: SetPutObject and Assign store
 * copies, and Clear and Destroy free them.
 */
using System;
using SBKMIPCommon;
using SBKMIPEncodingCommon;
using SBKMIPAttributes;
using SBKMIPConstants;
using static SBKMIPCommon.__Global;
using static SBKMIPEncodingCommon.__Global;

namespace SBKMIPOperations
{
	public class TElKMIPPutRequest : TElKMIPRequestBatchItem
	{
		protected internal string FUniqueIdentifier;
		/// <summary>
		/// Loading accepts 1 and 2; a value of 2 also requires FReplacedUniqueIdentifier to be
		/// non-empty.
		/// </summary>
		protected internal int FPutFunction;
		protected internal string FReplacedUniqueIdentifier;
		protected internal TElKMIPObject FPutObject;
		protected internal TElKMIPAttributesList FAttributes;

		/// <summary>
		/// Frees the current object, then stores a factory-made copy of Value; a null Value leaves
		/// no object.
		/// </summary>
		protected internal void SetPutObject(TElKMIPObject Value)
		{
			if (FPutObject != null)
			{
				object freed = FPutObject;
				SBUtils.__Global.FreeAndNil(ref freed);
				FPutObject = (TElKMIPObject)freed;
			}

			if (Value != null)
			{
				TElKMIPObjectFactory factory = new TElKMIPObjectFactory();
				try
				{
					FPutObject = factory.CreateInstance(Value);
					FPutObject.Assign(Value);
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
					object freed = factory;
					SBUtils.__Global.FreeAndNil(ref freed);
					factory = null;
				}
			}
		}

		protected internal override void Clear()
		{
			base.Clear();
			FUniqueIdentifier = "";
			FPutFunction = 0;
			FReplacedUniqueIdentifier = "";
			if (FPutObject != null)
			{
				object freed = FPutObject;
				SBUtils.__Global.FreeAndNil(ref freed);
				FPutObject = (TElKMIPObject)freed;
			}
			// Only the entries are dropped; the list object itself lives until Destroy.
			FAttributes.Clear();
		}

		public TElKMIPPutRequest(byte[] UniqueID = null) : base(28, UniqueID)
		{
			FPutObject = null;
			// The attribute list is created once here and reused across Clear and LoadFromNode.
			FAttributes = new TElKMIPAttributesList();
			FUniqueIdentifier = "";
			FPutFunction = 0;
			FReplacedUniqueIdentifier = "";
		}

		override public void Destroy()
		{
			object freed = FAttributes;
			SBUtils.__Global.FreeAndNil(ref freed);
			FAttributes = (TElKMIPAttributesList)freed;
			if (FPutObject != null)
			{
				freed = FPutObject;
				SBUtils.__Global.FreeAndNil(ref freed);
				FPutObject = (TElKMIPObject)freed;
			}

			base.Destroy();
		}

		/// <summary>
		/// Example: put function 2 with an empty replaced identifier gives false, while put
		/// function 1 does not need one. The object must also report IsSet itself.
		/// </summary>
		public override bool IsSet()
		{
			bool result = base.IsSet() && (FUniqueIdentifier != "") && (FPutFunction > 0) && FPutObject != null && FPutObject.IsSet();

			if ((result) && (FPutFunction == 2))
				result = FReplacedUniqueIdentifier != "";

			return result;
		}

		public override void SaveToNode(TElKMIPNode ANode)
		{
			if (!IsSet()) throw new EElKMIPError("Invalid Batch Item");

			base.SaveToNode(ANode);

			int idx = ANode.AddChildNode(new TElKMIPNode(SB_KMIP_TAG_REQUEST_PAYLOAD));
			ANode[idx].AddChildNode(new TElKMIPNode(SB_KMIP_TAG_UNIQUE_IDENTIFIER, 7, FUniqueIdentifier));
			ANode[idx].AddChildNode(new TElKMIPNode(SB_KMIP_TAG_PUT_FUNCTION, 5, FPutFunction, null));
			// The replaced identifier is written only when non-empty, whatever the put function.
			if (FReplacedUniqueIdentifier != "")
			ANode[idx].AddChildNode(new TElKMIPNode(SB_KMIP_TAG_REPLACED_UNIQUE_IDENTIFIER, 7, FReplacedUniqueIdentifier));

			if (FPutObject != null)
				FPutObject.SaveToNode(ANode[idx][ANode[idx].AddChildNode(null)]);
			if (FAttributes.IsSet())
				FAttributes.SaveToParentNode(ANode[idx]);
		}

		public override void LoadFromNode(TElKMIPNode ANode, bool LiberalMode = true)
		{
			int childIndex, nodeToCheck, i;
			bool uniqueIDExists = false, functionExists = false, replacedIDExists = false, objectExists = false;

			if (SBUtils.__Global.CompareContent(ANode.TagName, SB_KMIP_TAG_BATCH_ITEM))
			{
				// Clear runs before the base parse so no value from an earlier load survives.
				Clear();
				// BaseLoadFromNode returns the position of the payload child, or -1 when it is
				// missing.
				childIndex = BaseLoadFromNode(ANode, true);
				if (childIndex > -1)
				{
					var childNode = ANode[childIndex];
					for (i = 0, nodeToCheck = childNode.ChildNodesCount - 1; i <= nodeToCheck; i++)
					{
						if (SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_UNIQUE_IDENTIFIER))
						{
							// A second occurrence is reported as a duplicate; if ParsingError
							// returns, the later value still overwrites the earlier one, and the
							// same holds for the other fields.
							if (uniqueIDExists)
								ParsingError(3, "Message contains duplicate fields", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
							else
								uniqueIDExists = true;
							FUniqueIdentifier = childNode[i].ValueAsString;
						}
						else
							if (SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_PUT_FUNCTION))
						{
							if (functionExists)
								ParsingError(3, "Message contains duplicate fields", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
							else
								functionExists = true;
							FPutFunction = childNode[i].ValueAsInteger;
							int putFunction = FPutFunction;
							// A put function outside 1 to 2 is reported, but the value stays in
							// FPutFunction.
							if (!((putFunction >= 1) && (putFunction <= 2)))
							    ParsingError(4, "Unknown Put Function", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
						}
						else
							if (SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_REPLACED_UNIQUE_IDENTIFIER))
						{
							if (replacedIDExists)
								ParsingError(3, "Message contains duplicate fields", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
							else
								replacedIDExists = true;
							FReplacedUniqueIdentifier = childNode[i].ValueAsString;
						}
						else
							if (SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_CERTIFICATE) ||
								SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_SYMMETRIC_KEY) ||
								SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_PUBLIC_KEY) ||
								SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_PRIVATE_KEY) ||
								SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_SPLIT_KEY) ||
								SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_SECRET_DATA) ||
								SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_OPAQUE_OBJECT) ||
								SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_PGP_KEY))
						{
							if (objectExists)
								ParsingError(3, "Message contains duplicate fields", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
							else
								objectExists = true;
							TElKMIPObjectFactory factory = new TElKMIPObjectFactory();
							try
							{
								// The factory chooses the object class from the child's tag name;
								// any exception while creating or loading is reported as an
								// invalid object instead of propagating.
								FPutObject = factory.CreateInstance(childNode[i].TagName);
								FPutObject.LoadFromNode(childNode[i]);
							}
							catch (Exception)
							{
								ParsingError(5, "Invalid Object", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
							}
							finally
							{
								object freed = factory;
								SBUtils.__Global.FreeAndNil(ref freed);
								factory = null;
							}
						}
						else
		if (SBUtils.__Global.CompareContent(childNode[i].TagName, SB_KMIP_TAG_ATTRIBUTE))
						{
							TElKMIPAttributeFactory factory = new TElKMIPAttributeFactory();
							try
							{
								// childIndex is reused for the new attribute's position; Add
								// stores a copy, so loading runs on the stored entry through the
								// indexer.
								childIndex = FAttributes.Add(factory.CreateInstance(childNode[i]));
								FAttributes[childIndex].LoadFromNode(childNode[i]);
							}
							catch (Exception)
							{
								ParsingError(5, "Invalid Attribute", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
							}
							finally
							{
								object freed = factory;
								SBUtils.__Global.FreeAndNil(ref freed);
								factory = null;
							}
						}
						else
							ParsingError(2, "Message contains unknown field(s)", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
					}
				}
				else
					ParsingError(5, "Invalid Batch Item", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
				// The final completeness check catches missing fields, such as a missing replaced
				// identifier for put function 2.
				if (!IsSet())	
					ParsingError(5, "Invalid Batch Item", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
			}
			else
				ParsingError(5, "Wrong Tag Name", LiberalMode, ref FLoadResult, ref FLoadErrorMessage);
		}

		public override void Assign(TElKMIPRequestBatchItem Source)
		{
			// The attribute list is copied by its own Assign and the object by SetPutObject, so
			// source and target share neither.
			if (!(Source is TElKMIPPutRequest))	throw new EElKMIPError("Invalid type cast");

			base.Assign(Source);
			FUniqueIdentifier = ((TElKMIPPutRequest)Source).UniqueIdentifier;
			FPutFunction = ((TElKMIPPutRequest)Source).PutFunction;
			FReplacedUniqueIdentifier = ((TElKMIPPutRequest)Source).ReplacedUniqueIdentifier;
			FAttributes.Assign(((TElKMIPPutRequest)Source).Attributes);
			SetPutObject(((TElKMIPPutRequest)Source).PutObject);
		}

		/// <summary>
		/// These properties are read-only; within this class the values come from LoadFromNode and
		/// Assign.
		/// </summary>
		public string UniqueIdentifier { get { return FUniqueIdentifier; } }
		public int PutFunction { get { return FPutFunction; } }
		public string ReplacedUniqueIdentifier { get { return FReplacedUniqueIdentifier; } }
		public TElKMIPObject PutObject { get { return FPutObject; } }
		public TElKMIPAttributesList Attributes { get { return FAttributes; } }
	}
}
