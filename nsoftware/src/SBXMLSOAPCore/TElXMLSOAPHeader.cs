/*
 * Wraps a SOAP Header element and keeps one block wrapper for each child element, in the same way
 * the body keeps its entries. LoadFromXML validates the element through the base, then
 * ReloadBlocks frees the old blocks and wraps each element child through LoadBlockFromXML. Callers
 * can also use LoadBlockFromXML to append a block for any element. Clear and Destroy free every
 * block, and Destroy also frees the list; callers read blocks through BlockCount and the Blocks
 * indexer.
 */
using SBXMLCore;
using SBXMLDefs;
using SBUtils;

using System;

using System.Collections;

namespace SBXMLSOAPCore
{
	public class TElXMLSOAPHeader : TElXMLSOAPElement
	{
		/// <summary>
		/// The header owns these blocks: ClearBlocks frees each one.
		/// </summary>
		private SBLists.ArrayList FBlocks;
	
		private void ClearBlocks()
		{
			int i;
			
			for (i = 0; i <= FBlocks.Count - 1; i++)
			{
				((TElXMLSOAPHeaderBlock)(FBlocks[i])).Free();
				FBlocks[i] = null;
			}

			FBlocks.Clear();
		}
		
		private TElXMLSOAPHeaderBlock GetBlock(int Index)
		{
			if ((Index >= 0) && (Index < FBlocks.Count))
				return ((TElXMLSOAPHeaderBlock)(FBlocks[Index]));
			else
				throw new EElXMLSOAPError(724995, "Index out of bounds ({0}).", Index);
		}
		
		private int GetBlockCount()
		{
			return FBlocks.Count;
		}
	
		public TElXMLSOAPHeader(short AVersion, string ANamespaceURI) 
				: this(AVersion, ANamespaceURI, "Header")
		{
		}

		public TElXMLSOAPHeader(short AVersion, string ANamespaceURI, string AName) 
				: base(AVersion, ANamespaceURI, AName)
		{
			FBlocks = new SBLists.ArrayList();
		}

		public TElXMLSOAPHeader(TElXMLDOMElement ParentElement, short AVersion, string ANamespaceURI) 
				: this(ParentElement, null, AVersion, ANamespaceURI, "Header")
		{
		}

		/// <summary>
		/// BeforeChild lets the envelope place a new Header ahead of a Body that already exists.
		/// </summary>
		public TElXMLSOAPHeader(TElXMLDOMElement ParentElement, TElXMLDOMElement BeforeChild, short AVersion, string ANamespaceURI, string AName) 
				: base(ParentElement, BeforeChild, AVersion, ANamespaceURI, AName)
		{
			FBlocks = new SBLists.ArrayList();
		}

		// Public destructor.
		public override void Destroy()
		{
			Clear();
			object Obj = FBlocks;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FBlocks = (SBLists.ArrayList)Obj;
			base.Destroy();
		}

		// Clears this element. Use this method to clear the element before disposing it.
		public override void Clear()
		{
			base.Clear();
			ClearBlocks();
		}

		public void ReloadBlocks()
		{
			TElXMLDOMNode N;
			
			// Blocks are freed before the null check, so an unloaded header is left with no blocks
			// when it throws.
			ClearBlocks();

			if (FXMLElement == null)
				throw new EElXMLSOAPError(729103, "Header element is not loaded");

			N = FXMLElement.FirstChild;
			while (N != null)
			{
				// Only element nodes (type 1) become blocks; text and comment nodes are skipped.
				if (N.NodeType == 1)
					LoadBlockFromXML(N as TElXMLDOMElement);
				
				N = N.NextSibling;
			}
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			ReloadBlocks();
		}

		/// <summary>
		/// Appends a block for any element it is given, not only a child of this header, and
		/// returns it; the header then owns and frees that block.
		/// </summary>
		public TElXMLSOAPHeaderBlock LoadBlockFromXML(TElXMLDOMElement Element)
		{
			TElXMLSOAPHeaderBlock PE;
			
			PE = new TElXMLSOAPHeaderBlock(FNamespaceURI);
			try
			{
				PE.LoadFromXML(Element);
				FBlocks.Add(PE);
			}
			catch (Exception ex)
			{
				object Obj = PE;
				SBUtils.__Global.FreeAndNil(ref Obj);
				PE = (TElXMLSOAPHeaderBlock)Obj;
				throw;
			}

			return PE;
		}

		public int BlockCount
		{
			get
			{
				return GetBlockCount();
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Blocks")]
		public TElXMLSOAPHeaderBlock this[int Index]
		{
			get
			{
				return this.GetBlock(Index);
			}
		}
	}
}
