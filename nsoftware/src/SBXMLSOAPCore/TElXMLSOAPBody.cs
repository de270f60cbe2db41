/*
 * Wraps a SOAP Body element and keeps one entry wrapper for each child element of the underlying
 * DOM element. LoadFromXML lets the base check the element's name and namespace, then
 * ReloadEntries rebuilds the entry list. Clear and Destroy free every entry, and Destroy then also
 * frees the list. Callers read entries through EntryCount and the Entries indexer, which rejects
 * any index outside 0..Count-1.
 */
using SBXMLCore;
using SBXMLDefs;
using SBUtils;

using System;
using System.Collections;

namespace SBXMLSOAPCore
{
	public class TElXMLSOAPBody : TElXMLSOAPElement
	{
		/// <summary>
		/// The body owns these entries: ClearEntries frees each one.
		/// </summary>
		private SBLists.ArrayList FEntries;

		private void ClearEntries()
		{
			int i;

			for (i = 0; i <= FEntries.Count - 1; i++)
			{
				((TElXMLSOAPBodyEntry)(FEntries[i])).Free();
				FEntries[i] = null;
			}
		
			FEntries.Clear();
		}

		private TElXMLSOAPBodyEntry GetEntry(int Index)
		{
			if ((Index >= 0) && (Index < FEntries.Count))
				return ((TElXMLSOAPBodyEntry)(FEntries[Index]));
			else
				throw new EElXMLSOAPError(724995, "Index out of bounds ({0}).", Index);
		}

		private int GetEntryCount()
		{
			return FEntries.Count;
		}
	
		public TElXMLSOAPBody(short AVersion, string ANamespaceURI) 
				: this(AVersion, ANamespaceURI, "Body")
		{
		}
		
		public TElXMLSOAPBody(short AVersion, string ANamespaceURI, string AName) 
				: base(AVersion, ANamespaceURI, AName)
		{
			FEntries = new SBLists.ArrayList();
		}

		/// <summary>
		/// Creates a new element named Body and appends it as the last child of ParentElement.
		/// </summary>
		public TElXMLSOAPBody(TElXMLDOMElement ParentElement, short AVersion, string ANamespaceURI) 
				: this(ParentElement, null, AVersion, ANamespaceURI, "Body")
		{
		}

		public TElXMLSOAPBody(TElXMLDOMElement ParentElement, TElXMLDOMElement BeforeChild, short AVersion, string ANamespaceURI, string AName) 
				: base(ParentElement, BeforeChild, AVersion, ANamespaceURI, AName)
		{
			FEntries = new SBLists.ArrayList();
		}

		// Public destructor.
		public override void Destroy()
		{
			Clear();
			object Obj = FEntries;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FEntries = (SBLists.ArrayList)Obj;
			base.Destroy();
		}

		// Clears the element. Use this method to release the memory 
		// associated with the element before disposing it.
		public override void Clear()
		{
			base.Clear();
			ClearEntries();
		}

		public void ReloadEntries()
		{
			TElXMLDOMNode N;
			TElXMLSOAPBodyEntry E;

			// Old entries are freed before the check, so a body with no DOM element is left empty
			// when it throws.
			ClearEntries();

			if (FXMLElement == null)
				throw new EElXMLSOAPError(729102, "Body element is not loaded");

			N = FXMLElement.FirstChild;
			while (N != null)
			{
				// Node type 1 is an element; text, comment and other nodes are skipped.
				if (N.NodeType == 1)
				{
					E = new TElXMLSOAPBodyEntry(FNamespaceURI);
					try
					{
						E.LoadFromXML(N as TElXMLDOMElement);
						FEntries.Add(E);
					}
					catch (Exception ex)
					{
						object Obj = E;
						SBUtils.__Global.FreeAndNil(ref Obj);
						E = (TElXMLSOAPBodyEntry)Obj;
						throw;
					}
				}
				
				N = N.NextSibling;
			}
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			ReloadEntries();
		}

		public int EntryCount
		{
			get
			{
				return GetEntryCount();
			}
		}
		
		[System.Runtime.CompilerServices.IndexerName("Entries")]
		public TElXMLSOAPBodyEntry this[int Index]
		{
			get
			{
				return GetEntry(Index);
			}
		}
	}
}
