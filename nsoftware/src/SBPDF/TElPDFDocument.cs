/*
 * Helpers for a PDF document class. They walk the AcroForm field tree to flatten field lists,
 * build dotted field names and find the field whose V value is a given signature dictionary. They
 * also collect the strings and streams reachable from a set of objects while reporting progress,
 * and unlink removed signature fields and the references to them. Others map MDP permission and
 * widget option values to numbers, and finish an asynchronous signing by writing the returned
 * value into a reserved region of the output stream. Recursive helpers share state through small
 * structs passed by ref, mainly a Processed list that stops objects being visited twice and a
 * Removed list of field references already freed.
 */
using System;
using System.IO;
using SBBaseClasses;
using SBLists;
using SBPDFCore;
using SBRDN;
using SBDC;

namespace SBPDF
{

public partial class TElPDFDocument : TSBControlBase {

	/// <summary>
	/// Matches by object identity against each entry's FObject and stops at the first hit; an empty
	/// FSignatureEntries gives false.
	/// </summary>
	public bool SignatureEntryExists(TElPDFObject SigObj) {
		int i = 0;
		bool Result = false;
		for (int stop = FSignatureEntries.Count - 1; i <= stop; i++)
		{
			if (((TElPDFSignature) FSignatureEntries[i]).FObject == SigObj) {
				Result = true;
				return Result;
			}
		}
		return Result;
	}

	/// <summary>
	/// Replaces the contents of F with the given fields followed by their descendants reached
	/// through Kids, each dictionary added once. L is a working queue that grows while it is
	/// walked, and the loop bound is re-read every pass. Kids of item k are inserted at k+j+1, so
	/// they follow their parent: L=[A,B] where A has Kids [A1,A2] becomes [A,A1,A2,B]. L is freed
	/// in the finally block even if a cast throws.
	/// </summary>
	public void ExpandFieldList(ArrayList F) {
		ArrayList L = new ArrayList();
		try {
			int i = F.Count - 1;
			for(int ii = 0; ii <= i; ii++) {
				L.Add(F[ii]);
			}
			F.Clear();
			for(int k = 0; k <= (L.Count - 1) ; k++) {
				// Each queued item is cast to a dictionary, so F must hold only TElPDFDictionary
				// entries or the cast throws.
				TElPDFObject o = (((TElPDFDictionary)L[k])).GetItemByName("Kids");
				if ((o is TElPDFRef) && ((TElPDFRef)o).Obj != null) {
					o = ((TElPDFRef)o).Obj.Obj;
				}
				// Check if this is an array with fields
				if (o is TElPDFArray) {
					int stop = (int)(((TElPDFArray)o).Count - 1);
					for (int j = 0; j <= stop; j++) {
						TElPDFObject f = ((TElPDFArray)o)[j];
						if ((f is TElPDFRef) && ((TElPDFRef)f).Obj != null) {
							f = ((TElPDFRef)f).Obj.Obj;
						}
						if (f is TElPDFDictionary && F.IndexOf(f) < 0) {
							// When k+j+1 would lie past the end of L, the kid is appended instead
							// of inserted.
							if (j + 1 > L.Count - k) {
								L.Add(f);
							} else {
								L.Insert(j + 1 + k, f);
							}
						}
					}
				}
				// A kid can be queued twice, but this check keeps each dictionary only once in the
				// output.
				if (F.IndexOf(L[k]) < 0) {
					F.Add(L[k]);
				}
			}
		}
		finally
		{
			object TempObj_ = L;
			SBUtils.__Global.FreeAndNil(ref TempObj_);
			L = (ArrayList) TempObj_;
		}
	}

	/// <summary>
	/// Climbs Parent links and prefixes each ancestor's non-empty T with a dot; the starting
	/// dictionary's own T is not read, so the caller passes it as ALocalName. Example: local
	/// "Sig1", parent T "P1", grandparent T "Form" gives "Form.P1.Sig1". Parent may be a resolved
	/// reference or a direct dictionary, and anything else ends the walk.
	/// </summary>
	public String GetFullFieldName(TElPDFDictionary ADict, String ALocalName) {
		TElPDFDictionary dict = ADict;
		TElPDFDictionary parent = null;
		String name = ALocalName;
		while (dict != null) {
			TElPDFObject par = dict.GetItemByName("Parent");
			if ((par is TElPDFRef) && ((TElPDFRef)par).Obj != null && ((TElPDFRef)par).Obj.Obj is TElPDFDictionary) {
				parent = ((TElPDFRef)par).Obj.Obj as TElPDFDictionary;
			} else if (par is TElPDFDictionary) {
				parent = par as TElPDFDictionary;
			} else {
				parent = null;
			}
			// A field naming itself as its parent ends the walk instead of looping.
			if (dict == parent) {
				dict = null;
			} else {
				dict = parent;
			}
			if (dict != null) {
				String pn = SBPDFCore.__Global.DecodeTextString(SBPDFCore.__Global.GetStringObjectFromDictionary(dict, "T", false));
				if (pn != null && pn.Length > 0) {
					name = pn + '.' + name;
				}
			}
		}
		return name;
	}

	/// <summary>
	/// P 3 maps to 3, P 2 maps to 1, and every other value maps to 0. With AllowedChangesToDocMDP
	/// this round-trips: 3→3→3, 2→1→2, 1→0→1.
	/// </summary>
	private static short MDPPermissionsToAllowedChanges(ref SignatureLookupState a, int P) {
		short Result = 0;
		if (P == 3) {
			Result = 3;
		} else if (P == 2) {
			Result = 1;
		} else {
			Result = 0;
		}
		return Result;
	}

	/// <summary>
	/// Adds one reference entry to Entry per element of References. Every element must resolve to a
	/// dictionary; an unresolved indirect reference stays a TElPDFRef and also raises the 721186
	/// error. The last entry's digest method is the one left in FMDPHashAlgorithm, and
	/// AllowedChanges is set only by entries whose TransformMethod is 1.
	/// </summary>
	private static void LoadSignatureReferences(ref SignatureLookupState a, TElPDFArray References, TElPDFSignature Entry) {
		int i = 0;
		for (int stop = (int)(References.Count - 1); i <= stop; i++)
		{
			TElPDFObject r = References[i];
			if ((r is TElPDFRef) && ((TElPDFRef)r).Obj != null) {
				r = ((TElPDFRef)r).Obj.Obj;
			}
			if (r is TElPDFDictionary) {
				TElPDFSigRefEntry SigRef = Entry.AddEntry();
				SigRef.LoadFromDictionary(r as TElPDFDictionary);
				Entry.FMDPHashAlgorithm = SigRef.DigestMethod;
				// Process Reference information
				if (SigRef.TransformMethod == 1) {
					Entry.AllowedChanges = MDPPermissionsToAllowedChanges(ref a, SigRef.FP);
				}
			} else {
				throw new EElPDFDocumentError(721186, "Invalid signature information");
			}
		}
	}

	/// <summary>
	/// Depth-first search that checks Kids from last to first before the field's own V. It returns
	/// the first field whose resolved V is the same object as a.Dictionary, or null. a.Processed
	/// must already exist, as FindSignatureFieldInForm arranges.
	/// </summary>
	private static TElPDFDictionary FindSignatureField(ref SignatureLookupState a, TElPDFObject FieldRef, TElPDFArray FieldArray) {
		TElPDFObject Field;
		if (FieldRef is TElPDFRef) {
			if (((TElPDFRef)FieldRef).Obj != null) {
				Field = ((TElPDFRef)FieldRef).Obj.Obj;
			} else {
				Field = null;
			}
		} else {
			Field = FieldRef;
		}
		// Do not process any duplicate references
		if (!(Field is TElPDFDictionary) || (a.Processed.IndexOf(Field) >= 0)) {
			return null;
		}
		// Marking the field before descending stops a Kids cycle from recursing forever.
		a.Processed.Add(Field);
		// Process Kids
		TElPDFObject o = ((TElPDFDictionary)Field).GetItemByName("Kids");
		if ((o is TElPDFRef) && ((TElPDFRef)o).Obj != null) {
			o = ((TElPDFRef)o).Obj.Obj;
		}
		if (o is TElPDFArray) {
			int stop = (int)(((TElPDFArray)o).Count - 1);
			for (int i = stop; i >= 0; i--) {
				TElPDFDictionary result = FindSignatureField(ref a, ((TElPDFArray)o)[i], o as TElPDFArray);
				if (result != null) {
					return result;
				}
			}
		}
		// Try to detect Signature
		TElPDFObject v = ((TElPDFDictionary)Field).GetItemByName("V");
		if ((v is TElPDFRef) && ((TElPDFRef)v).Obj != null) {
			v = ((TElPDFRef)v).Obj.Obj;
		}
		if ((v is TElPDFDictionary) && (v == a.Dictionary)) {
			// signature field
			return Field as TElPDFDictionary;
		}
		return null;
	}

	/// <summary>
	/// Follows trailer Root, then AcroForm, then Fields, and returns null as soon as one is missing
	/// or has the wrong type. AcroForm and Fields may be direct or indirect. The Processed list
	/// lives only for this search and is freed in the finally block, also when a match returns
	/// early.
	/// </summary>
	private static TElPDFDictionary FindSignatureFieldInForm(ref SignatureLookupState a) {
		TElPDFObject Root = a.Document.FPDFFile.Trailer.GetItemByName("Root");
		// Root is accepted only as a resolved indirect reference to a dictionary; otherwise the
		// method falls through to null.
		if (Root != null && Root is TElPDFRef && ((TElPDFRef)Root).Obj != null && ((TElPDFRef)Root).Obj.Obj is TElPDFDictionary) {
			Root = ((TElPDFRef)Root).Obj.Obj;
			TElPDFObject af = ((TElPDFDictionary)Root).GetItemByName("AcroForm");
			if ((af is TElPDFRef) && ((TElPDFRef)af).Obj != null && ((TElPDFRef)af).Obj.Obj is TElPDFDictionary) {
				af = ((TElPDFRef)af).Obj.Obj;
			} else if (!(af is TElPDFDictionary)) {
				return null;
			}
			TElPDFObject arr = ((TElPDFDictionary)af).GetItemByName("Fields");
			if ((arr is TElPDFRef) && ((TElPDFRef)arr).Obj != null && ((TElPDFRef)arr).Obj.Obj is TElPDFArray){
				arr = ((TElPDFRef)arr).Obj.Obj;
			} else if (!(arr is TElPDFArray)) {
				return null;
			}
			a.Processed = new ArrayList();
			try {
				// Process fields from array
				int stop = (int)(((TElPDFArray)arr).Count - 1);
				for (int i = stop; i >= 0; i--) {
					TElPDFDictionary result = FindSignatureField(ref a, ((TElPDFArray)arr)[i], arr as TElPDFArray);
					if (result != null) {
						return result;
					}
				}
			}
			finally
			{
				object TempObj_ = a.Processed;
				SBUtils.__Global.FreeAndNil(ref TempObj_);
				a.Processed = (ArrayList) TempObj_;
			}
		}
		return null;
	}

	/// <summary>
	/// Breadth-first walk that uses ComplexList as its own queue. Children of stream dictionaries,
	/// dictionaries and arrays are appended to its end, and the loop bound re-reads Count so they
	/// are visited too. Strings and streams go into OpaqueList once each, as the flags allow;
	/// stream data is not examined, only the stream's dictionary entries.
	/// </summary>
	private static void CollectOpaqueObjects(ref OpaqueCollectState a, ArrayList ComplexList, ArrayList OpaqueList) {
		int currPerc = 0;
		for (int j = 0; j <= ComplexList.Count - 1; j++) {
			TElPDFObject o = ComplexList[j] as TElPDFObject;
			if (o is TElPDFString && a.IncludeStrings && OpaqueList.IndexOf(o) < 0) {
				OpaqueList.Add(o);
			} else if (o is TElPDFStream) {
				if (a.IncludeStreams && OpaqueList.IndexOf(o) < 0) {
					OpaqueList.Add(o);
				}
				TElPDFDictionary d = ((TElPDFStream)o).Dict;
				int stop = (int)(d.Count - 1);
				for (int i = 0; i <= stop; i++) {
					ComplexList.Add(d[i]);
				}
			} else if (o is TElPDFDictionary) {
				TElPDFDictionary d = o as TElPDFDictionary;
				int stop = (int)(d.Count - 1);
				for (int i = 0; i <= stop; i++) {
					ComplexList.Add(d[i]);
				}
			} else if (o is TElPDFArray) {
				TElPDFArray array = o as TElPDFArray;
				int stop = (int)(array.Count - 1);
				for (int i = 0; i <= stop; i++) {
					ComplexList.Add(array[i]);
				}
			}
			// The percentage is measured against the current queue length, which grows, so it is
			// clamped never to fall. Example: j=9 of 20 gives 50; if Count rises to 40, j=10 gives
			// 27, which is held at 50. 100L keeps (j+1)*100 from overflowing int. The reported
			// value spans 45..84, e.g. 45+50*39/100=64.
			int perc = (int)((j + 1) * 100L / ComplexList.Count);
			if (perc < currPerc) {
				perc = currPerc;
			}
			currPerc = perc;
			// A false return from DoProgress aborts the walk with error 720901.
			if (!a.Document.DoProgress(45 + perc * 39 / 100)) {
				throw new EElPDFDocumentError(720901, "Operation was interrupted by user");
			}
		}
	}

	/// <summary>
	/// Removes Obj and, recursively, everything nested directly in it from List. Only the first
	/// occurrence is removed at each visit.
	/// </summary>
	private static void RemoveObjectTree(ref OpaqueCollectState a, ArrayList List, TElPDFObject Obj) {
		int i = List.IndexOf(Obj);
		if (i >= 0) {
			List.RemoveAt(i);
		}
		if (Obj is TElPDFStream) {
			TElPDFDictionary dict = ((TElPDFStream)Obj).Dict;
			int stop = (int)(dict.Count - 1);
			for (i = 0; i <= stop; i++) {
				RemoveObjectTree(ref a, List, dict[i]);
			}
		} else if (Obj is TElPDFDictionary) {
			TElPDFDictionary dict = Obj as TElPDFDictionary;
			int stop = (int)(dict.Count - 1);
			for (i = 0; i <= stop; i++) {
				RemoveObjectTree(ref a, List, dict[i]);
			}
		} else if (Obj is TElPDFArray) {
			int stop = (int)(((TElPDFArray)Obj).Count - 1);
			for (i = 0; i <= stop; i++) {
				RemoveObjectTree(ref a, List, ((TElPDFArray)Obj)[i]);
			}
		}
	}

	/// <summary>
	/// Handles one field: Kids from last to first, then its own V. Returns true when a change still
	/// has to be written by the caller's container. A change inside an indirect object is
	/// registered with XrefAdd and reported as false instead. a.Processed and a.Removed must
	/// already be set by the caller.
	/// </summary>
	private static bool RemoveSignatureFields(ref SignatureRemovalState a, TElPDFObject FieldRef, TElPDFArray FieldArray) {
		TElPDFObject Field;
		TElPDFObject v, k, t;
		short l = 0;
		bool Result = false;
		if ((FieldRef is TElPDFRef) && ((TElPDFRef)FieldRef).Obj != null) {
			Field = ((TElPDFRef)FieldRef).Obj.Obj;
		} else {
			Field = FieldRef;
		}
		// Do not process any duplicate references
		if (!(Field is TElPDFDictionary) || (a.Processed.IndexOf(Field) >= 0)) {
			return Result;
		}
		a.Processed.Add(Field);
		// Process Kids
		k = ((TElPDFDictionary)Field).GetItemByName("Kids");
		if ((k is TElPDFRef) && ((TElPDFRef)k).Obj != null) {
			k = ((TElPDFRef)k).Obj.Obj;
		}
		if (k is TElPDFArray) {
			for (int j = (int)(((TElPDFArray)k).Count - 1); j >= 0; j--) {
				// Once one kid reports a change, the remaining kids are no longer visited.
				Result = !Result ? RemoveSignatureFields(ref a, ((TElPDFArray)k)[j], k as TElPDFArray) : Result;
			}
			if (Result) {
				// If we delete field from Kids
				k = ((TElPDFDictionary)Field).GetItemByName("Kids");
				if ((k is TElPDFRef) && ((TElPDFRef)k).Obj != null) {
					((TElPDFRef)k).Obj.XrefAdd();
					Result = false;
				} else {
					((TElPDFDictionary)Field).Render = true;
					if ((FieldRef is TElPDFRef) && ((TElPDFRef)FieldRef).Obj != null) {
						((TElPDFRef)FieldRef).Obj.XrefAdd();
						Result = false;
					} else {
						FieldArray.Render = true;
					}
				}
			}
		}
		// Process Signature
		v = ((TElPDFDictionary)Field).GetItemByName("V");
		if ((v is TElPDFRef) && ((TElPDFRef)v).Obj != null) {
			v = ((TElPDFRef)v).Obj.Obj;
		}
		// Each FRemovedSignatures entry is tested against this field, either by its signature
		// object or equal Contents bytes, or by its annotation object. The first match is freed
		// and taken off the list, so each entry is used at most once.
		int last = a.Document.FRemovedSignatures.Count - 1;
		for (int j = 0; j <= last; j++) {
			if (v is TElPDFDictionary && ((TElPDFRemovedSignatureInfo)a.Document.FRemovedSignatures[j]).Signature != null) {
				k = ((TElPDFDictionary)((TElPDFRemovedSignatureInfo)a.Document.FRemovedSignatures[j]).Signature.FObject).GetItemByName("Contents");
				t = ((TElPDFDictionary)v).GetItemByName("Contents");
				if ((((TElPDFRemovedSignatureInfo)a.Document.FRemovedSignatures[j]).Signature.FObject == v) || ((k != null) && (t != null) && SBUtils.__Global.CompareMem(k.Data, t.Data))) {
					// remove signature, but not information
					v = ((TElPDFDictionary)Field).GetItemByName("V");
					if ((v is TElPDFRef) && ((TElPDFRef)v).Obj != null) {
						((TElPDFRef)v).Obj.XrefFree();
					}
				} else {
					continue;
				}
			} else if (!(((TElPDFRemovedSignatureInfo)a.Document.FRemovedSignatures[j]).SignatureInfo != null && ((TElPDFRemovedSignatureInfo)a.Document.FRemovedSignatures[j]).SignatureInfo.FAnnotObject == Field)) {
				continue;
			}
			l = ((TElPDFRemovedSignatureInfo)a.Document.FRemovedSignatures[j]).RemoveOption;
			// RemoveOption 0 drops the appearance and frees the field object, and 1 drops only the
			// appearance. With any other value both are kept, but the field is still unlinked from
			// FieldArray below.
			if (l == 0 || l == 1) {
				// Remove AP first
				k = ((TElPDFDictionary)Field).GetItemByName("AP");
				if (k != null) {
					// free all references
					if ((k is TElPDFRef) && ((TElPDFRef)k).Obj != null) {
						((TElPDFRef)k).Obj.XrefFree();
						k = ((TElPDFRef)k).Obj.Obj;
					}
					if (k is TElPDFDictionary) {
						t = ((TElPDFDictionary)k).GetItemByName("N");
						if ((t is TElPDFRef) && ((TElPDFRef)t).Obj != null) {
							((TElPDFRef)t).Obj.XrefFree();
						}
					}
					((TElPDFDictionary)Field).RemoveItemByName("AP");
				}
			}
			if (l == 0) {
				// If we need also remove field
				if ((FieldRef is TElPDFRef) && ((TElPDFRef)FieldRef).Obj != null) {
					((TElPDFRef)FieldRef).Obj.XrefFree();
					// Recorded so RemoveFieldReferences can drop other references with the same
					// object and generation numbers.
					a.Removed.Add(FieldRef);
				}
			}
			FieldArray.Render = true;
			FieldArray.Remove(FieldRef);
			((TElPDFRemovedSignatureInfo)a.Document.FRemovedSignatures[j]).Free();
			a.Document.FRemovedSignatures.RemoveAt(j);
			a.Changed = true;
			Result = true;
			break;
		}
		return Result;
	}

	/// <summary>
	/// Walks arrays, and the dictionary of a stream, removing elements that reference a field in
	/// a.Removed by object and generation number. Elements are visited from the end so removals do
	/// not shift indices still to be seen.
	/// </summary>
	private static bool RemoveFieldReferences(ref SignatureRemovalState a, TElPDFObject Ref) {
		TElPDFObject Object;
		TElPDFObject o;
		int i;
		bool Result = false;
		if (Ref is TElPDFRef) {
			if (((TElPDFRef)Ref).Obj != null) {
				Object = ((TElPDFRef)Ref).Obj.Obj;
			} else {
				Object = null;
			}
		} else {
			Object = Ref;
		}
		a.Processed.Add(Object);
		if (Object is TElPDFArray) {
			for (int j = (int)(((TElPDFArray)Object).Count - 1); j >= 0; j--) {
				o = ((TElPDFArray)Object)[j];
				bool skip = false;
				if (o is TElPDFRef) {
					for (i = a.Removed.Count - 1; i >= 0; i--) {
						if ((((TElPDFRef)o).ObjNumber == ((TElPDFRef)(a.Removed[i])).ObjNumber) && (((TElPDFRef)o).GenNumber == ((TElPDFRef)(a.Removed[i])).GenNumber)) {
							skip = true;
							break;
						}
					}
				}
				if (skip) {
					if (Object is TElPDFDictionary && SBUtils.__Global.CompareStr(SBPDFCore.__Global.GetNameObjectFromDictionary(Object as TElPDFDictionary, "Type", "", false), "OBJR") == 0) {
						((TElPDFArray)Object).Clear();
						if (Object.Parent != null && Object.Parent is TElPDFArray) {
							((TElPDFArray)(Object.Parent)).Remove(Object);
						} else if (Ref is TElPDFRef) {
							a.Removed.Add(Ref);
						}
						Result = true;
						break;
					} else {
						((TElPDFArray)Object).Remove(o);
						Result = true;
					}
				} else {
					// An exception from a nested call goes to DefaultExceptionHandler; it is
					// rethrown only when the handler returns true, otherwise the walk goes on with
					// the next element.
					try {
						// Do not process any duplicate dereferences
						if ((o is TElPDFRef && ((TElPDFRef)o).Obj != null && a.Processed.IndexOf(((TElPDFRef)o).Obj.Obj) < 0) || (!(o is TElPDFRef) && a.Processed.IndexOf(o) < 0)) {
							Result = !Result ? RemoveFieldReferences(ref a, o) : Result;
						}
					} catch (Exception E) {
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
							throw;
						}
					}
				}
			}
			if (Result) {
				// Render if array was changed
				((TElPDFArray)Object).Render = true;
			}
		} else if (Object is TElPDFStream) {
			Result = RemoveFieldReferences(ref a, ((TElPDFStream)Object).Dict);
		}
		// A changed indirect container is queued for rewriting and false is returned, so outer
		// arrays are not marked; a direct change passes true upward.
		if (Result && Ref is TElPDFRef) {
			((TElPDFRef)Ref).Obj.XrefAdd();
			Result = false;
		}
		return Result;
	}

	/// <summary>
	/// Sets PDF annotation flag bits: Print 4, NoZoom 8, NoRotate 16, NoView 32, ReadOnly 64,
	/// Locked 128, ToggleNoView 256, LockedContents 512. Example: Print and Locked give 132.
	/// </summary>
	private static uint WidgetPropsToFlags(ref WidgetState a, TElPDFSignatureWidgetProps P) {
		uint Result = 0;
		if (P.Print) {
			Result |= 4;
		}
		if (P.NoZoom) {
			Result |= 8;
		}
		if (P.NoRotate) {
			Result |= 16;
		}
		if (P.NoView) {
			Result |= 32;
		}
		if (P.ReadOnly) {
			Result |= 64;
		}
		if (P.Locked) {
			Result |= 128;
		}
		if (P.LockedContents) {
			Result |= 512;
		}
		if (P.ToggleNoView) {
			Result |= 256;
		}
		return Result;
	}

	/// <summary>
	/// Bit value 2 wins over bit value 1: 3 or 2 give 3, 1 gives 2, 0 gives 1.
	/// </summary>
	private static int AllowedChangesToDocMDP(ref WidgetState a, short AllowedChanges) {
		int Result;
		if ((2 & AllowedChanges) == 2) {
			Result = 3;
		} else if ((1 & AllowedChanges) == 1) {
			Result = 2;
		} else {
			Result = 1;
		}
		return Result;
	}

	/// <summary>
	/// The handler's async data is parsed as an RDN whose two OID entries hold, as decimal text,
	/// the offset and length of a reserved region in Stream. Size bytes from Pos+1 are hex-decoded
	/// into the hash passed to CompleteAsyncSign. The converted result is written back at Pos+1; a
	/// shorter result leaves the rest of the region as it was.
	/// </summary>
	public void CompleteAsyncOperation(Stream Stream, TElDCAsyncState AsyncState, TElPDFSecurityHandler Handler) {
		if (Handler == null) {
			throw new SBPDFCore.EElPDFError(721154, "Security handler not found");
		}
		byte[] UserDataArr, HashArr = null, SigArr = null;
		String S = null;
		long Pos;
		int Size;
		UserDataArr = Handler.ExtractAsyncData(AsyncState);
		TElRelativeDistinguishedName r = new TElRelativeDistinguishedName();
		try {
			if (UserDataArr != null && UserDataArr.Length > 0) {
				r.LoadFromBuffer(UserDataArr, 0, UserDataArr.Length, false);
			}
			try {
				Pos = -1;
				Size = -1;
				for (int i = 0; i <= (r.Count - 1); i++) {
					if (SBUtils.__Global.CompareContent(r.get_OIDs(i), __Global.SB_OID_DC_PDF_SIGNATURE_OFFSET)) {
						Pos = SBStrUtils.__Global.StrToInt64(SBUtils.__Global.StringOfBytes(r[i]));
					} else if (SBUtils.__Global.CompareContent(r.get_OIDs(i), __Global.SB_OID_DC_PDF_SIGNATURE_LENGTH)) {
						Size = SBStrUtils.__Global.StrToInt(SBUtils.__Global.StringOfBytes(r[i]));
					}
				}
				// A missing entry leaves -1 and fails here, as does a region running past the
				// stream end: Pos=1000, Size=8192, Length=9000 gives 9192>9000.
				if (Pos < 0 || Size < 0 || Size + Pos > Stream.Length) {
					throw new SBPDFCore.EElPDFError(721211, "Bad asynchronous operation state");
				}
				Stream.Position = Pos + 1;
				SBUtils.__Global.SetLength(ref UserDataArr, Size);
				Stream.Read(UserDataArr, 0, UserDataArr != null ? UserDataArr.Length : 0);
				HashArr = SBEncoding.__Global.Base16DecodeString(SBUtils.__Global.StringOfBytes(UserDataArr));
			}
			catch (Exception E) {
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) {
					throw;
				}
				throw new SBPDFCore.EElPDFError(721211, "Bad asynchronous operation state");
			}
			SigArr = Handler.CompleteAsyncSign(HashArr, AsyncState);
			S = SBUtils.__Global.BinaryToString(SigArr);
			// The signature must fit in the reserved Size; a longer one raises 721176 before
			// anything is written.
			if (S != null && S.Length > Size) {
				throw new SBPDFCore.EElPDFError(721176, "No enough space for signature");
			}
			SigArr = SBUtils.__Global.BytesOfString(S);
			Stream.Position = Pos + 1;
			Stream.Write(SigArr, 0, SigArr != null ? SigArr.Length : 0);
		}
		finally
		{
			object TempObj_2 = r;
			SBUtils.__Global.FreeAndNil(ref TempObj_2);
			r = (TElRelativeDistinguishedName) TempObj_2;
			SBUtils.__Global.ReleaseArray(ref UserDataArr);
			SBUtils.__Global.ReleaseArray(ref HashArr);
			SBUtils.__Global.ReleaseArray(ref SigArr);
			SBUtils.__Global.ReleaseString(ref S);
		}
	}

	/// <summary>
	/// Fills the existing FDSSRevocationInfo instance from the document's DSS data.
	/// </summary>
	public void ReloadRevocationInfoFromDSS() {
		ExtractRevocationInfoFromDSS(FDSSRevocationInfo);
	}

	/// <summary>
	/// IndexerName exposes this indexer as PageInfos to other .NET languages.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("PageInfos")]
	public TElPDFPageInfo this [ int Index ] {
		get { return GetPageInfo(Index); }
	}

	public TElPDFSignature get_Signatures(int Index) {
		return GetSignatureEntry(Index);
	}

 	public TElPDFSignatureInfo get_EmptySignatureFields(int Index) {
		return GetEmptySignatureField(Index);
	}

	public TElPDFArray DocumentID {
		get { return GetDocumentID(); }
	}

	public int EmptySignatureFieldCount {
		get { return GetEmptySignatureFieldCount(); }
	}

	public bool Decrypted {
		get { return FDecrypted; }
	}

	public bool Encrypted {
		get { return GetEncrypted(); }
	}

	public TElPDFSecurityHandler EncryptionHandler {
		get { return FHandler; }
		set { SetHandler(value); }
	}

	public bool Opened {
		get { return FOpened; }
	}

	public int PageInfoCount {
		get { return GetPageInfoCount(); }
	}

	public int SignatureCount {
		get { return GetSignatureEntryCount(); }
	}

	public bool Signed {
		get { return GetSigned(); }
	}

	public int AssemblyOptions {
		get { return FAssemblyOptions; }
	}

	public TElPDFArray DocumentRoot {
		get { return GetDocumentRoot(); }
	}

	public TElPDFFile PDFFile {
		get { return FPDFFile; }
	}

	public short DecryptionMode {
        set { SetDecryptionMode(value); }

	}

	public TElPDFPublicKeyRevocationInfo DSSRevocationInfo {
		get {
			return FDSSRevocationInfo;
		}
	}

	public bool OwnActivatedSecurityHandlers {
        set { FOwnActivatedSecurityHandlers = value; }
	}

	/// <summary>
	/// Delegate.Remove yields null once the last handler is gone, so the field must be null-checked
	/// before raising.
	/// </summary>
	public event TSBPDFCreateTemporaryStreamEvent OnCreateTemporaryStream {
		add {
			FOnCreateTemporaryStream = Delegate.Combine(FOnCreateTemporaryStream, value) as TSBPDFCreateTemporaryStreamEvent;
		}
		remove {
			FOnCreateTemporaryStream = Delegate.Remove(FOnCreateTemporaryStream, value) as TSBPDFCreateTemporaryStreamEvent;
		}
	}

	public event TSBPDFDecryptionInfoNeededEvent OnDecryptionInfoNeeded {
		add {
			FOnDecryptionInfoNeeded = Delegate.Combine(FOnDecryptionInfoNeeded, value) as TSBPDFDecryptionInfoNeededEvent;
		}
		remove {
			FOnDecryptionInfoNeeded = Delegate.Remove(FOnDecryptionInfoNeeded, value) as TSBPDFDecryptionInfoNeededEvent;
		}
	}
	
 /// <summary>
 /// Dictionary is the signature dictionary being sought; Processed exists only during
 /// FindSignatureFieldInForm.
 /// </summary>
 private struct SignatureLookupState
 {
  public TElPDFDocument Document;
  public TElPDFDictionary Dictionary;
  public ArrayList Processed;
 }
 
 
 /// <summary>
 /// The two flags choose which object kinds are collected, and Document receives the progress
 /// calls.
 /// </summary>
 private struct OpaqueCollectState
 {
  public bool IncludeStrings;
  public bool IncludeStreams;
  public TElPDFDocument Document;
 }
 
 
 /// <summary>
 /// Removed holds references to fields already freed, matched by object and generation number;
 /// Changed is set once any signature field has been removed.
 /// </summary>
 private struct SignatureRemovalState
 {
  public TElPDFDocument Document;
  public ArrayList Removed;
  public ArrayList Processed;
  public bool Changed;
 }
 
 
 /// <summary>
 /// Has no fields; it only fills the ref parameter of the widget flag and DocMDP helpers.
 /// </summary>
 private struct WidgetState
 {
 }

}

}
