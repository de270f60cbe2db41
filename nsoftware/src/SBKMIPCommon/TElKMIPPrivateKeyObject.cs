/*
 * Wraps one KMIP key block as a private key object and serializes it under the private key tag.
 * The constructor creates the block, the object owns it for its lifetime, and Destroy frees it.
 * Validity, loading and copying are all delegated to that block.
 */
namespace SBKMIPCommon
{
	using System;

	using SBKMIPConstants;
	using SBKMIPEncodingCommon;

	/// <summary>
	/// Class for Private Key Object.
	/// </summary>
	public class TElKMIPPrivateKeyObject : TElKMIPObject
	{
		protected internal TElKMIPKeyBlock FKeyBlock;

		protected internal void Clear()
		{
			FKeyBlock.Clear();
		}

		public TElKMIPPrivateKeyObject()
		{
			FKeyBlock = new TElKMIPKeyBlock();
		}

		public override void Destroy()
		{
			object Obj = FKeyBlock;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FKeyBlock = (TElKMIPKeyBlock)Obj;
			base.Destroy();
		}

		public override bool IsSet()
		{
			bool result;
			result = FKeyBlock.IsSet();
			return result;
		}

		public override void SaveToNode(TElKMIPNode ANode)
		{
			if (!(IsSet()))
				throw new EElKMIPError("Invalid Object");

			ANode.TagName = SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PRIVATE_KEY;
			ANode.TagType = 1;
			int KeyBlockIndex = ANode.AddChildNode(null);
			FKeyBlock.SaveToNode(ANode[KeyBlockIndex]);
		}

		public override void LoadFromNode(TElKMIPNode ANode)
		{
			if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PRIVATE_KEY))
			{
				Clear();
				int i;
				for (i = 0; i <= ANode.ChildNodesCount-1; i++)
				{
					// Each key block child reloads the same block, so the last one wins. With no
					// such child the block stays cleared, and IsSet below throws.
					if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_BLOCK))
						FKeyBlock.LoadFromNode(ANode[i]);	
				}
				if (!(IsSet()))
					throw new EElKMIPError("Invalid Object");
			}
			else
				throw new EElKMIPError("Wrong Tag Name");
		}

		public override void Assign(TElKMIPObject Source)
		{
			if (!((Source is TElKMIPPrivateKeyObject)))
				throw new EElKMIPError("Invalid type cast");

			// Copies the source block's content into this object's own block rather than sharing
			// it.
			FKeyBlock.Assign((Source as TElKMIPPrivateKeyObject).KeyBlock);
		}

		public TElKMIPKeyBlock KeyBlock
		{
			get { return FKeyBlock; }
		}
	
	}
}
