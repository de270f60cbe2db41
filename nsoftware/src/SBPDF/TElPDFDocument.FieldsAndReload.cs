/*
 * Keeps an opened PDF document in step with its file. ReloadDocument saves and reloads the file,
 * switches it to appending changes, and calls ReloadSignatures so each signature entry points at
 * the newly loaded object with the same object and generation numbers. The other helpers copy
 * shared Annots arrays, expand form fields into their descendants, hash a byte range of the
 * stream, or patch bytes at a fixed offset.
 */
using System;
using System.IO;

using SBUtils;
using SBPDFCore;
using SBLists;
using SBStringList;
using SBBaseClasses;


namespace SBPDF
{
	public partial class TElPDFDocument : TSBControlBase
	{
		private struct DictionaryWalkState
		{
			public ArrayList Processed;
			public TElPDFDictionary Dictionary;
			public TElPDFDocument Document;
		}
		
		private struct StringStreamFilter
		{
			public bool IncludeStrings;
			public bool IncludeStreams;
			public TElPDFDocument Document;
		}
		
		private struct RemovalState
		{
			public ArrayList Processed;
			public TElPDFDocument Document;
			public ArrayList Removed;
			public bool Changed;
		}
		
		private struct WidgetState
		{
			public TElPDFDocument Document;
			public int EncodingCount;
			public uint[] EncodingDiff;
			public int FirstChar;
			public int WidgetHeight;
			public int WidgetWidth;
			public TElPDFObject AcroForm;
			public TElPDFObject Page;
		}
		
	    /// <summary>
	    /// Gives each other page that reaches the same Annots array through a reference its own new
	    /// indirect array, so later edits to P's array stay off those pages. It returns unchanged
	    /// unless P is indirect and its Annots entry is a reference to an indirect array.
	    /// </summary>
	    private static void SplitSharedAnnots(ref WidgetState State, TElPDFObject P)
	    {
		    TElPDFObject parentObj = null;
		    TElPDFObject newAnnots = null;
		    TElPDFObject annotsObj = null;
		    TElPDFObject otherAnnots = null;
		    TElPDFArray annotsArray = null;
		    int objNumber = 0;
		    int genNumber = 0;
		    if (!(P is TElPDFIndirect))
		    {
			    return;
		    }
		    bool tempCondition2 = ((P as TElPDFIndirect).Obj as TElPDFDictionary).GetItemByName("Annots") == null;
		    if (tempCondition2)
		    {
			    return;
		    }
		    if (!(((P as TElPDFIndirect).Obj as TElPDFDictionary).GetItemByName("Annots") is TElPDFRef))
		    {
			    return;
		    }
		    annotsObj = (((P as TElPDFIndirect).Obj as TElPDFDictionary).GetItemByName("Annots") as TElPDFRef).Obj;
		    if (annotsObj != null && ((annotsObj as TElPDFIndirect).Obj is TElPDFArray))
		    {
			    annotsArray = (annotsObj as TElPDFIndirect).Obj as TElPDFArray;
		    }
		    else
		    {
			    return;
		    }
		    int i, j;
	        int tempCount = State.Document.PageInfoCount - 1;
		    for (i = 0; i <= tempCount; i++)
		    {
			    parentObj = State.Document[i].FPageObj;
			    parentObj = parentObj.Parent;
			    // A page whose object's parent is State.Page keeps the shared array.
			    if (parentObj == State.Page)
			    {
				    continue;
			    }
			    if (parentObj is TElPDFIndirect)
			    {
				    otherAnnots = ((parentObj as TElPDFIndirect).Obj as TElPDFDictionary).GetItemByName("Annots");
				    if (otherAnnots != null && otherAnnots is TElPDFRef && (otherAnnots as TElPDFRef).Obj == annotsObj)
				    {
					    newAnnots = new TElPDFArray(State.Document.FPDFFile);
	                    int tempCount2 = (int)(annotsArray.Count - 1L);
					    for (j = 0; j <= tempCount2; j++)
					    {
						    // Only reference entries are copied, each as a new reference with the
						    // same object and generation numbers.
						    if (annotsArray[j] is TElPDFRef)
						    {
							    (newAnnots as TElPDFArray).Add(State.Document.CreateReference((annotsArray[j] as TElPDFRef).ObjNumber, (annotsArray[j] as TElPDFRef).GenNumber));
						    }
					    }
					    (newAnnots as TElPDFArray).Render = true;
					    // The copy becomes a new indirect object, that page's Annots is pointed at
					    // it, and XrefAdd records the changed page.
					    State.Document.CreateIndirectObject(newAnnots, ref objNumber, ref genNumber);
					    ((parentObj as TElPDFIndirect).Obj as TElPDFDictionary).SetItemByName("Annots", State.Document.CreateReference(objNumber, genNumber));
					    (parentObj as TElPDFIndirect).XrefAdd();
				    }
			    }
		    }
	    }
		
		/// <summary>
		/// The stream position is put back afterwards, so a caller writing in sequence is not
		/// moved.
		/// </summary>
		public void WriteBufferAt(Stream Stream, long Offset, byte[] Buffer, int StartIndex, int Size)
		{
			long savedPosition = Stream.Position;
			Stream.Position = Offset;
			Stream.Write(Buffer, StartIndex, Size);
			Stream.Position = savedPosition;
		}
		
		/// <summary>
		/// Sends Count bytes of FStream, starting at StartOffset, to Handler in blocks of up to
		/// 8192 bytes. For a Count of 20000 the blocks are 8192, 8192 and 3616. The stream position
		/// is not restored afterwards.
		/// </summary>
		public void HashFileRange(TElPDFSecurityHandler Handler, int StartOffset, int Count)
		{
			byte[] buffer = null;
			SBUtils.__Global.SetLength(ref buffer, 8192);
			try
			{
				FStream.Position = StartOffset;
				while (Count > 0)
				{
					int toRead = (int)(Math.Min(Count, ((buffer != null) ? buffer.Length : 0)));
					int readCount = FStream.Read(buffer, 0, toRead);
					Handler.HashBlock(buffer, 0, readCount);
					Count -= readCount;
					// A zero-byte read means the stream ended early, so the loop stops even though
					// Count is still positive.
					if (readCount == 0)
					{
						break;
					}
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref buffer);
			}
		}
		
		/// <summary>
		/// Replaces F with its fields plus all dictionary descendants reached through Kids, in
		/// depth-first order with each parent before its kids. For example, A with kids B and C,
		/// where B has kid D, gives A, B, D, C.
		/// </summary>
		private static void FlattenFieldList(ArrayList F)
		{
            ArrayList pending = new ArrayList();
            try
            {
				TElPDFObject kids = null;
				TElPDFObject kid = null;
				int index;
                int tempCount = F.Count - 1;
                for (index = 0; index <= tempCount; index++)
                {
					pending.Add(F[index]);
                }
				F.Clear();
				while (pending.Count > 0)
				{
					kids = (pending[0] as TElPDFDictionary).GetItemByName("Kids");
					if (kids is TElPDFRef && (kids as TElPDFRef).Obj != null)
					{
						kids = (kids as TElPDFRef).Obj.Obj;
					}
					if (kids is TElPDFArray)
					{
                        int tempCount2 = (int)(((kids as TElPDFArray).Count - 1L));
						// Kids are inserted right after the current entry, in array order, so they
						// are handled before its remaining siblings.
						int insertAt = 1;
						for (index = 0; index <= tempCount2; index++)
						{
							kid = (kids as TElPDFArray)[index];
							if (kid is TElPDFRef && (kid as TElPDFRef).Obj != null)
							{
								kid = (kid as TElPDFRef).Obj.Obj;
							}
							// Dictionaries already in F or still pending are skipped, which
							// prevents duplicates and loops in the Kids tree.
							if (kid is TElPDFDictionary && !F.Contains(kid) && !pending.Contains(kid))
							{
								pending.Insert(insertAt, kid);
								insertAt++;
							}
						}
					}
					F.Add(pending[0]);
					pending.RemoveAt(0);
				}
            }
            finally
            {
				object tempObject2 = pending;
				SBUtils.__Global.FreeAndNil(ref tempObject2);
				pending = tempObject2 as ArrayList;
            }
		}
		
		/// <summary>
		/// Re-reads file information and points each signature entry at the object now loaded under
		/// the same numbers. It throws EElPDFSignatureError when that object is gone.
		/// </summary>
		public void ReloadSignatures()
		{
			TElPDFDocument doc = this;
			TElPDFObject sigObject = null;
			TElPDFRef reloadedRef = null;
            // The used signature names are saved and written back around ExtractFileInformation.
            string usedNames = FUsedSignatureNames.Text;
            try
            {
                doc.ExtractFileInformation();
                FUsedSignatureNames.Text = usedNames;
            }
            finally
            {
                SBUtils.__Global.ReleaseString(ref usedNames);
            }

            int index;
            int tempCount = FSignatureEntries.Count - 1;
            for (index = 0; index <= tempCount; index++)
            {
                if ((FSignatureEntries[index] as TElPDFSignature).FObject != null)
                {
                    sigObject = (FSignatureEntries[index] as TElPDFSignature).FObject;
                    // Only signature objects held directly in an indirect object are looked up
                    // again; the others keep their old object.
                    if (sigObject.Parent is TElPDFIndirect)
                    {
                        reloadedRef = doc.PDFFile.FindObj((sigObject.Parent as TElPDFIndirect).ObjNumber, (sigObject.Parent as TElPDFIndirect).GenNumber);
                        if (reloadedRef == null)
                        {
                            throw new EElPDFSignatureError(721179, "Failed to reload a signature");
                        }
                        (FSignatureEntries[index] as TElPDFSignature).FObject = reloadedRef.Obj.Obj;
                    }
                }
            }
		}
		
		public void ReloadDocument(bool SavePDFFile = true, bool SignEncrypted = false)
		{
			TElPDFDocument doc = this;
			FTempStream.Position = 0;
			if (SavePDFFile)
			{
				FPDFFile.Save();
			}
			FPDFFile.Clear(false);
			FPDFFile.Load();
            // From here on, later saves are written as appended changes to the reloaded file.
            FPDFFile.AssembleType = TPDFAssembleType.atAppendChanges;
			if (!FPDFFile.Encrypted)
			{
				ReloadSignatures();
			}
			if (SignEncrypted)
			{
				doc.ExtractSecurityInformation(false);
                // The decrypt handler is attached only while strings and streams are decrypted.
                // ReloadSignatures runs between decryption and the re-encryption pass.
                FPDFFile.OnDecryptStream += DecryptCallback;
                doc.EnumerateStringsAndStreams(DecryptCallback, true, false, 0, false, null, true);
				FPDFFile.OnDecryptStream -= DecryptCallback;
				FDecryptedObjectsCount = (int)(doc.DocumentRoot.Count);
				ReloadSignatures();
				doc.EnumerateStringsAndStreams(EncryptCallback, true, false, 0, false, null, false);
			}
		}
	}
}
