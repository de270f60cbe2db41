/*
 * Models three kinds of PDF object and how each is read and written. The first wraps a single
 * object in an "N G obj … endobj" frame and records its number pair in the owning file's fTouched
 * list. The second is a stream whose body is either held in FData as a complete "stream …
 * endstream" block or left in the source stream svf at FStreamOffset/FStreamSize. That body can be
 * passed through the file's FOnDecryptStream callback, with FDecryptingStream steering writes into
 * FOrigStream while the callback runs. The third is an "N G R" reference that looks up and loads
 * its target on first access and then keeps it. Indirect objects and streams keep their serialized
 * bytes in FData, and Refresh clears or rebuilds that cache whenever numbers or content change.
 */
using System;
using System.IO;

using static SBUtils.__Global;
using static SBStrUtils.__Global;
using static SBBaseClasses.__Global;
using static SBPDFCore.__Global;

namespace SBPDFCore
{
	/// <summary>
	/// Holds one contained object under an object number and a generation number. The pair (0,0)
	/// counts as unnumbered, so the xref methods do nothing for it.
	/// </summary>
	public class TElPDFIndirect : TElPDFCpxObj
	{


		protected internal int fObjN;
		protected internal int fGenN;
		protected internal TElPDFObject fObj;

		protected internal bool FCompressed;
		protected internal int FStreamObjNumber;
		protected internal int FStreamObjIndex;

		/// <summary>
		/// Returns the cached FData when it is non-empty. Otherwise it serializes the header,
		/// sp_before, the contained object and "endobj" into a memory stream, then copies the
		/// result into FData so later calls reuse it until Refresh. For object 12 0 the header "12
		/// 0 obj" is 8 bytes.
		/// </summary>
		protected internal override byte[] GetData() {
			byte[] result = default;

			byte[] TempArray = FData;
			int Len;
			if (TempArray != null) {
				Len = (TempArray).Length;
			} else {
				Len = 0;
			}
			if (Len > 0) {
				result = base.GetData();
				return result;
			}

			MemoryStream ms = new MemoryStream();
			try {
				WriteArr(ms, BytesOfString(IntToStr(fObjN) + " " + IntToStr(fGenN) + " obj"));
				WriteArr(ms, sp_before);
				// Set before writing, so the contained object's FOffset is its position within
				// this object's own serialized bytes, just after the header and sp_before.
				fObj.FOffset = ms.Position;
				fObj.Write(ms);
				WriteArr(ms, BytesOfString("endobj"));
				SetLength(ref FData, (int) (ms.Length));
				ms.Position = 0;
				ReadArr(ms, FData);
			} finally {
				Object msObj = ms;
				FreeAndNil(ref msObj);
				ms = (MemoryStream) msObj;
			}

			
			result = FData;
			return result;
		}

		/// <summary>
		/// Empties the cache so the next GetData or Write serializes again from the current numbers
		/// and object.
		/// </summary>
		protected internal override void Refresh() {
			FData = EmptyArray();
		}

		/// <summary>
		/// Takes ownership by setting the object's parent, drops the cache and marks this number
		/// pair as in use. A null aObj fails at the parent assignment.
		/// </summary>
		protected internal void wObj(TElPDFObject aObj) {
			TElPDFIndirect self = this;
			fObj = aObj;
			fObj.FParent = this;
			Refresh();
			self.XrefAdd();
		}

		/// <summary>
		/// Only the cache is cleared here; any fTouched entry recorded under the old number is left
		/// as it is.
		/// </summary>
		protected internal void wObjN(int v) {
			fObjN = v;
			Refresh();
		}

		protected internal void wGenN(int v) {
			fGenN = v;
			Refresh();
		}

		/// <summary>
		/// Linear search of FFile.fTouched for an entry with the same object and generation number.
		/// Returns its index, or -1 when nothing matches, there is no file, or the pair is (0,0).
		/// </summary>
		protected internal int GetXref() {
			int i;
			int result = -1;
			if (FFile == null) {
				return result;
			}
			if ((fObjN == 0) && (fGenN == 0)) {
				return result;
			}
			for (i = 0; i <= FFile.fTouched.Count - 1; i++) {
				if (((FFile.fTouched[i] as TElPDFXrefEntry).ObjN == fObjN) && ((FFile.fTouched[i] as TElPDFXrefEntry).GenN == fGenN)) {
					result = i;
					return result;
				}
			}
			return result;
		}

		public TElPDFIndirect(TElPDFFile Owner) : base(Owner)
		{
			fObj = null;
			FCompressed = false;
			fObjN = 0;
			fGenN = 0;
			FStreamObjNumber = 0;
			FStreamObjIndex = 0;
		}

		public override void Destroy() {
			fObj = null;
			base.Destroy();
		}

		/// <summary>
		/// Indirect objects cannot be cloned, so every call throws.
		/// </summary>
		public override TElPDFObject CreateCopy() {
			throw new EElPDFError(720897, "Failed to clone object");
		}

		/// <summary>
		/// Writes straight to s when no cache exists and does not fill FData. FOffset is still the
		/// contained object's offset relative to the start of this object, measured from the header
		/// length written to s.
		/// </summary>
		public override void Write(Stream s) {
			int Len;
			byte[] TempArray = FData;
			if (TempArray != null) {
				Len = (TempArray).Length;
			} else {
				Len = 0;
			}
			if (Len > 0) {
				base.Write(s);
				return;
			}
			long HeaderLen = s.Position;
			WriteArr(s, BytesOfString(IntToStr(fObjN) + " " + IntToStr(fGenN) + " obj"));
			WriteArr(s, sp_before);
			// For "5 0 obj" this is 7 plus the length of sp_before.
			HeaderLen = s.Position - HeaderLen;
			fObj.Write(s);
			fObj.FOffset = HeaderLen;
			WriteArr(s, BytesOfString("endobj"));
		}

		public int ObjNumber {
			set {
				TElPDFIndirect self = this;
				self.wObjN(value);
			}
			get {
				return fObjN;
			}
		}

		public int GenNumber {
			set {
				TElPDFIndirect self = this;
				self.wGenN(value);
			}
			get {
				return fGenN;
			}
		}

		public TElPDFObject Obj {
			set {
				TElPDFIndirect self = this;
				self.wObj(value);
			}
			get {
				return fObj;
			}
		}

		/// <summary>
		/// Ofs acts as a 1/0 in-use flag in fTouched. An existing entry is switched to 1; otherwise
		/// a new entry with Ofs 1 is appended, so each pair appears at most once through this path.
		/// </summary>
		public void XrefAdd() {
			TElPDFIndirect self = this;

			if (FFile == null) {
				return;
			}
			if ((fObjN == 0) && (fGenN == 0)) {
				return;
			}
			TElPDFXrefEntry entry;
			int i = self.GetXref();
			if (i >= 0) {
				(FFile.fTouched[i] as TElPDFXrefEntry).Ofs = 1;
			} else {
				entry = new TElPDFXrefEntry(FFile);
				entry.ObjN = fObjN;
				entry.GenN = fGenN;
				entry.Ofs = 1;
				FFile.fTouched.Add(entry);
			}
		}

		/// <summary>
		/// True only when an fTouched entry exists for this pair and its Ofs is 1.
		/// </summary>
		public bool XrefAdded() {
			TElPDFIndirect self = this;

			int i;
			bool result = false;
			if (FFile == null) {
				return result;
			}
			if ((fObjN == 0) && (fGenN == 0)) {
				return result;
			}
			i = self.GetXref();
			result = (i >= 0) && ((FFile.fTouched[i] as TElPDFXrefEntry).Ofs == 1);
			return result;
		}

		/// <summary>
		/// Same as XrefAdd with Ofs 0, so freeing a pair that was never added still appends an
		/// entry recording it as free.
		/// </summary>
		public void XrefFree() {
			TElPDFIndirect self = this;

			if (FFile == null) {
				return;
			}
			if ((fObjN == 0) && (fGenN == 0)) {
				return;
			}
			TElPDFXrefEntry entry;
			int i = self.GetXref();
			if (i >= 0) {
				(FFile.fTouched[i] as TElPDFXrefEntry).Ofs = 0;
			} else {
				entry = new TElPDFXrefEntry(FFile);
				entry.ObjN = fObjN;
				entry.GenN = fGenN;
				entry.Ofs = 0;
				FFile.fTouched.Add(entry);
			}
		}
	}
	
	/// <summary>
	/// A stream object, whose dictionary is kept separately in fDict and written before the data.
	/// </summary>
	public class TElPDFStream : TElPDFCpxObj
    {


        /// <summary>
        /// Bytes placed between the body and "endstream" when wStream rebuilds FData.
        /// </summary>
        protected internal byte[] fCR2;
        protected internal TElPDFDictionary fDict;
        /// <summary>
        /// Source of the body when FStreamLoaded is false; it is read at FStreamOffset for up to
        /// FStreamSize bytes, and each read restores its Position afterwards.
        /// </summary>
        protected internal Stream svf;

        /// <summary>
        /// Output of Flate decompression. Once non-empty, it is returned directly by
        /// GetDecompressedStream.
        /// </summary>
        protected internal byte[] FDecompressed;
        protected internal int[] FObjNumbers;
        protected internal int[] FObjOffsets;
        protected internal TElPDFObject[] FObjs;
        /// <summary>
        /// Bytes written after the raw body when the stream is not loaded.
        /// </summary>
        protected internal byte[] FEndData;
        protected internal long FStreamOffset;
        protected internal long FStreamSize;
        /// <summary>
        /// True when FData holds the whole "stream … endstream" block; false when the body stays in
        /// svf and FData holds only the bytes before it.
        /// </summary>
        protected internal bool FStreamLoaded;
        protected internal byte[] FOrigStream;
        /// <summary>
        /// True only while FOnDecryptStream runs. During that time wStream stores its argument in
        /// FOrigStream instead of rebuilding FData.
        /// </summary>
        protected internal bool FDecryptingStream;
        /// <summary>
        /// Returns the body bytes without the keywords.
        /// </summary>
        protected internal byte[] rStream() {
			byte[] result = default;
			TElPDFStream self = this;
			int Pos;
			int EndPos;
			int Size;
			

			SetLength(ref result, 0);
			// ftypeerr starts true and is cleared only after a complete read from svf or a
			// successful parse of FData, so every other return leaves it set.
			ftypeerr = true;
			if (FStreamLoaded == false) {
				if (svf == null) {
					return result;
				}
				// The FDecryptingStream check stops a callback that reads Stream from calling
				// itself again.
				if (FFile.FOnDecryptStream != null && !FDecryptingStream) {
					try {
						FDecryptingStream = true;
						FFile.FOnDecryptStream(this);
						result = FOrigStream;
					} finally {
						FDecryptingStream = false;
						SetLength(ref FOrigStream, 0);
					}
					return result;
				}
				// The buffer is sized by AvailableStreamSize, so a truncated svf gives a shorter
				// result rather than an exception.
				SetLength(ref result, AvailableStreamSize());
				long Position = svf.Position;
				svf.Position = FStreamOffset;
				long Val = ReadArr(svf, result);
				svf.Position = Position;
				if (Val == FStreamSize) {
					ftypeerr = false;
				}
				return result;
			}
			int Len;
			byte[] TempArray = FData;
			if (TempArray != null) {
				Len = (TempArray).Length;
			} else {
				Len = 0;
			}
			// 15 is the combined length of "stream" (6) and "endstream" (9), the smallest block
			// that can parse.
			if (Len < 15) {
				return result;
			}
			if (!ArrCmp(Copy(FData, 0, 6), BytesOfString("stream"))) {
				return result;
			}
			Pos = 6;
			while ((Pos < ((TempArray = FData) != null ? (TempArray).Length : 0)) && (FData[Pos] == 0x20)) {
				Pos++;
			}
			if (((TempArray = FData) != null ? (TempArray).Length : 0) - (Pos) < 9) {
				return result;
			}
			// Accepts CRLF, a lone LF or a lone CR after the keyword and any spaces.
			if ((FData[Pos] == 0x0D) && (FData[Pos + 1] == 0x0A)) {
				Pos = Pos + 2;
			} else if (FData[Pos] == 0x0A) {
				Pos = Pos + 1;
			} else if (FData[Pos] == 0x0D) {
				Pos = Pos + 1;
			}
			if (((TempArray = FData) != null ? (TempArray).Length : 0) - (Pos) < 9) {
				return result;
			}
			// The block must end exactly with "endstream", with nothing after it.
			if (!ArrCmp(Copy(FData, ((TempArray = FData) != null ? (TempArray).Length : 0) - 9, 9), BytesOfString("endstream"))) {
				return result;
			}
			EndPos = ((TempArray = FData) != null ? (TempArray).Length : 0) - 9;
			// Removes one end-of-line before "endstream": CRLF, or a single CR or LF.
			if ((FData[EndPos - 2] == 0x0D) && (FData[EndPos - 1] == 0x0A)) {
				EndPos = EndPos - 2;
			} else if ((FData[EndPos - 1] == 0x0D) || (FData[EndPos - 1] == 0x0A)) {
				EndPos = EndPos - 1;
			}
			// Turns the end index into a body length. For "stream\r\nABC\nendstream" (21 bytes),
			// Pos is 8 and EndPos goes 12, 11, then 3, giving "ABC".
			EndPos = EndPos - (Pos);
			if (self.Dict != null) {
				Size = GetIntObjectFromDictionary(self.Dict, "Length", 0, false);
				// The dictionary Length is used only when it is larger than the computed length
				// and still fits after Pos. In the example, Length 4 gives 4 > 3 and 4 < 13, so
				// the result is "ABC\n".
				if (Size > EndPos && Size < ((TempArray = FData) != null ? (TempArray).Length : 0) - Pos) {
					EndPos = Size;
				}
			}
			if (EndPos > 0) {
				SetLength(ref result, EndPos);
				ArrCpy(FData, Pos, result, 0, EndPos);
			} else {
				SetLength(ref result, 0);
			}
			ftypeerr = false;
			return result;
		}

		/// <summary>
		/// Replaces the body. FData is rebuilt as "stream", sp_before, v, fCR2 and "endstream" (the
		/// 15 covers both keywords), and Length is then set to v's length.
		/// </summary>
		protected internal void wStream(byte[] v) {
			TElPDFStream self = this;
			int v_len;
			byte[] TempArray;
			
			// Inside the decryption callback this is how the plaintext is handed back: it is
			// captured in FOrigStream and nothing else changes.
			if (FDecryptingStream == true) {
				FOrigStream = v;
				return;
			}
			FStreamLoaded = true;
			SetLength(ref FData, ((TempArray = sp_before) != null ? (TempArray).Length : 0) + ((TempArray = v) != null ? (TempArray).Length : 0) + ((TempArray = fCR2) != null ? (TempArray).Length : 0) + 15);
			int Offset = 0;
			AddB(ref FData, ref Offset, BytesOfString("stream"));
			AddB(ref FData, ref Offset, sp_before);
			AddB(ref FData, ref Offset, v);
			AddB(ref FData, ref Offset, fCR2);
			AddB(ref FData, ref Offset, BytesOfString("endstream"));
			v_len = (TempArray = v) != null ? (TempArray).Length : 0;
			TElPDFObject lenobj = default;
			int length = v_len;
			// A missing Length gets a new number object. A reference is followed to its indirect
			// object, which is also marked in use. Any other non-number value throws. A null Dict
			// fails here.
			lenobj = self.Dict.GetItemByName("Length");
			if (lenobj == null) {
				lenobj = new TElPDFReal(FFile);
				self.Dict.SetItemByName("Length", lenobj);
			} else if (lenobj is TElPDFRef && (lenobj as TElPDFRef).Obj != null) {
				(lenobj as TElPDFRef).Obj.XrefAdd();
				lenobj = (lenobj as TElPDFRef).Obj.Obj;
			}
			if (!(lenobj is TElPDFReal)) {
				throw new EElPDFError(720899, "Invalid stream dictionary");
			}
			(lenobj as TElPDFReal).IntValue = length;
			self.Dict.Render = true;
		}

		/// <summary>
		/// The data is stored and marked loaded. The rStream result is discarded; the call only
		/// leaves ftypeerr showing whether the new bytes parse as a stream block.
		/// </summary>
		protected internal override void SetData(byte[] d) {
			TElPDFStream self = this;
			base.SetData(d);
			FStreamLoaded = true;
			self.rStream();
		}

		/// <summary>
		/// When the stream is loaded, FData is returned as-is. Otherwise the result is the FData
		/// prefix, then the body, then FEndData.
		/// </summary>
		protected internal override byte[] GetData() {
			long Position;
			long Size;
			byte[] TempArray;
			byte[] result = default;
			if (FStreamLoaded) {
				result = FData;
			} else {
				if (svf == null) {
					throw new EElPDFParseError(720898, "Invalid stream data");
				}
				int Available = AvailableStreamSize();
				// Sized with the undecrypted byte count. On the callback path it is resized once
				// the length of FOrigStream is known.
				SetLength(ref result, (int) (((TempArray = FData) != null ? (TempArray).Length : 0) + Available + ((TempArray = FEndData) != null ? (TempArray).Length : 0)));
				ArrCpy(FData, 0, result, 0, (TempArray = FData) != null ? (TempArray).Length : 0);
				if (FFile.FOnDecryptStream != null) {
					try {
						FDecryptingStream = true;
						FFile.FOnDecryptStream(this);
						ArrCpy(FOrigStream, 0, result, (TempArray = FData) != null ? (TempArray).Length : 0, (TempArray = FOrigStream) != null ? (TempArray).Length : 0);
						SetLength(ref result, ((TempArray = FData) != null ? (TempArray).Length : 0) + ((TempArray = FOrigStream) != null ? (TempArray).Length : 0) + ((TempArray = FEndData) != null ? (TempArray).Length : 0));
						ArrCpy(FEndData, 0, result, ((TempArray = FData) != null ? (TempArray).Length : 0) + ((TempArray = FOrigStream) != null ? (TempArray).Length : 0), (TempArray = FEndData) != null ? (TempArray).Length : 0);
					} finally {
						FDecryptingStream = false;
						SetLength(ref FOrigStream, 0);
					}
				} else {
					Position = svf.Position;
					svf.Position = FStreamOffset;
					Size = svf.Read(result, (TempArray = FData) != null ? (TempArray).Length : 0, Available);
					svf.Position = Position;
					// Unlike rStream, a short read here throws rather than returning fewer bytes.
					if (Size != FStreamSize) {
						throw new EElPDFParseError(720898, "Invalid stream data");
					}
					ArrCpy(FEndData, 0, result, (int) (((TempArray = FData) != null ? (TempArray).Length : 0) + FStreamSize), (TempArray = FEndData) != null ? (TempArray).Length : 0);
				}
			}
			return result;
		}

		/// <summary>
		/// Only FlateDecode is handled. With any other filter, or none, the raw Stream bytes are
		/// returned and nothing is cached.
		/// </summary>
		protected internal byte[] GetDecompressedStream() {
			TElPDFStream self = this;

			SBZlib.TZlibContext Ctx = default(SBZlib.TZlibContext);

			byte[] result = default;

			byte[] TempArray = FDecompressed;
			int Len;
			if (TempArray != null) {
				Len = (TempArray).Length;
			} else {
				Len = 0;
			}
			if (Len > 0) {
				result = FDecompressed;
				return result;
			}
			string s = GetNameObjectFromDictionary(self.Dict, "Filter", "", false);
			// When Filter is not a plain name, a reference is followed and only the first entry of
			// an array is taken, so later filters in a chain are ignored.
			if (s == null || s.Length == 0) {
				TElPDFObject filterobj = self.Dict.GetItemByName("Filter");
				if (filterobj is TElPDFRef && (filterobj as TElPDFRef).Obj != null) {
					filterobj = (filterobj as TElPDFRef).Obj.Obj;
				}
				if (filterobj is TElPDFArray && (filterobj as TElPDFArray).Count > 0) {
					filterobj = (filterobj as TElPDFArray)[0];
				}
				if (filterobj is TElPDFName) {
					s = (filterobj as TElPDFName).Name;
				}
			}
			result = self.Stream;
			if (CompareStr(s, "FlateDecode") == 0) {
				SBZlib.__Global.InitializeDecompressionEx(ref Ctx, true);
				try {
					try {
						// Decompressed chunks accumulate in FDecompressed through HandleZlibOutput
						// rather than in the return value.
						SBZlib.__Global.DecompressEx(ref Ctx, result, (uint) (((TempArray = result) != null ? (TempArray).Length : 0)), this.HandleZlibOutput, null);
					} finally {
						SBZlib.__Global.FinalizeDecompressionEx(ref Ctx);
					}
				} catch (Exception E) {
					// If DefaultExceptionHandler returns true the original exception propagates;
					// otherwise it is wrapped in a PDF error that carries its message.
					if(DefaultExceptionHandler(E))
						throw;
					throw new EElPDFError(720924, "Decompression error: {0}", E.Message);
				}
				int BytesPerRow = 0;
				TElPDFDictionary decparms = GetDictionaryObjectFromDictionary(self.Dict, "DecodeParms", false);
				int predictor;
				if (decparms != null) {
					// Predictor defaults to 1. Columns is read only for predictors above 1 and
					// defaults to 1 as the row width passed to DecodePNG.
					predictor = GetIntObjectFromDictionary(decparms, "Predictor", 1, false);
					if (predictor > 1) {
						BytesPerRow = GetIntObjectFromDictionary(decparms, "Columns", 1, false);
					}
				} else {
					predictor = 1;
				}
				if (predictor != 1) {
					if (SBPDFUtils.__Global.IsPNGPredictor(predictor)) {
						FDecompressed = SBPDFUtils.__Global.DecodePNG(FDecompressed, 0, ((TempArray = FDecompressed) != null ? (TempArray).Length : 0), BytesPerRow);
					} else {
						// Any predictor other than 1 that IsPNGPredictor rejects throws.
						throw new EElPDFError(720927, "Unsupported predictor algorithm: {0}", predictor);
					}
				}
				result = FDecompressed;
			}
			ReleaseString(ref s);
			return result;
		}

		/// <summary>
		/// Sets the dictionary's parent to this stream. Null is accepted and simply clears fDict.
		/// </summary>
		protected internal void SetDict(TElPDFDictionary Obj) {
			fDict = Obj;
			if (Obj != null) {
				Obj.FParent = this;
			}
		}

		/// <summary>
		/// With a decryption callback and an unloaded stream, this returns the bytes as stored in
		/// svf, before decryption; otherwise it returns FOrigStream.
		/// </summary>
		protected internal byte[] GetOrigStream() {
			long Position;
			long Size;
			byte[] result = default;
			if (FFile.FOnDecryptStream != null && FStreamLoaded == false) {
				SetLength(ref result, AvailableStreamSize());
				Position = svf.Position;
				svf.Position = FStreamOffset;
				Size = ReadArr(svf, result);
				svf.Position = Position;
				if (Size == FStreamSize) {
					ftypeerr = false;
				}
			} else {
				result = FOrigStream;
			}
			return result;
		}

		/// <summary>
		/// Clamps FStreamSize to what svf still holds after FStreamOffset, never below zero. With
		/// Length 100, offset 950 and a 1000-byte svf it returns 50.
		/// </summary>
		private int AvailableStreamSize() {
			long Available = svf.Length - FStreamOffset;
			if (Available < 0) {
				Available = 0;
			}
			return (int) Math.Min(FStreamSize, Available);
		}

		/// <summary>
		/// Ignored while the callback runs, so during decryption only wStream can supply
		/// FOrigStream.
		/// </summary>
		protected internal void SetOrigStream(byte[] v) {
			if (FDecryptingStream == false) {
				FOrigStream = v;
			}
		}

		protected internal void SetCR2(byte[] Value) {
			fCR2 = CloneArray(Value);
		}

		/// <summary>
		/// Appends each chunk to FDecompressed and always returns true.
		/// </summary>
		protected internal bool HandleZlibOutput(byte[] Buffer, int Size, object Param) {
			bool result;
			int OldLen;
			OldLen = (FDecompressed != null) ? FDecompressed.Length : 0;
			SetLength(ref FDecompressed, OldLen + Size);
			SBMove(Buffer, 0, FDecompressed, OldLen, Size);
			result = true;
			return result;
		}

		public TElPDFStream(TElPDFFile Owner) : base(Owner)
		{
			FFile = Owner;
			fDict = null;
			svf = null;
			SetLength(ref fCR2, 0);
			SetLength(ref FDecompressed, 0);
			SetLength(ref FObjNumbers, 0);
			SetLength(ref FObjOffsets, 0);
			FObjs = null;
			SetLength(ref FEndData, 0);
			SetLength(ref FOrigStream, 0);
			// New streams start as loaded, so GetData and Write use FData until FStreamLoaded is
			// cleared.
			FStreamLoaded = true;
			FDecryptingStream = false;
		}

		public override void Destroy() {
			ReleaseArray(ref fCR2);
			fDict = null;
			svf = null;
			ReleaseArray(ref FDecompressed);
			ReleaseArray(ref FObjNumbers);
			ReleaseArray(ref FObjOffsets);
			FObjs = null;
			ReleaseArray(ref FEndData);
			ReleaseArray(ref FOrigStream);
			base.Destroy();
		}

		public override TElPDFObject CreateCopy() {
			throw new EElPDFError(720897, "Failed to clone object");
		}

		/// <summary>
		/// Writes the dictionary, then the data. On the unloaded callback path Length is first set
		/// to the decrypted length, so the dictionary matches the bytes that follow.
		/// </summary>
		public override void Write(Stream s) {
			TElPDFStream self = this;
			TElPDFObject tempObj;
			byte[] TempArray;
			byte[] Data = null;
			try {
				if (FStreamLoaded == false && FFile.FOnDecryptStream != null) {
					try {
						FDecryptingStream = true;
						FFile.FOnDecryptStream(this);
						Data = FOrigStream;
					} finally {
						FDecryptingStream = false;
						SetLength(ref FOrigStream, 0);
					}
					tempObj = self.Dict.GetItemByName("Length");
					if (tempObj == null) {
						tempObj = new TElPDFReal(FFile);
						self.Dict.SetItemByName("Length", tempObj);
					} else if (tempObj is TElPDFRef && (tempObj as TElPDFRef).Obj != null) {
						(tempObj as TElPDFRef).Obj.XrefAdd();
						tempObj = (tempObj as TElPDFRef).Obj.Obj;
					}
					if (!(tempObj is TElPDFReal)) {
						throw new EElPDFError(720899, "Invalid stream dictionary");
					}
					(tempObj as TElPDFReal).IntValue = ((TempArray = Data) != null ? (TempArray).Length : 0);
					self.Dict.Render = true;
				}
				self.Dict.Write(s);
				if (FStreamLoaded) {
					base.Write(s);
				} else {
					Refresh();
					// FOffset is where the data block begins in s. FSize counts the prefix, body
					// and FEndData bytes but not sp_after.
					FOffset = s.Position;
					WriteArr(s, FData);
					FSize = (TempArray = FData) != null ? (TempArray).Length : 0;
					if (svf == null) {
						throw new EElPDFParseError(720898, "Invalid stream data");
					}
					if (FFile.FOnDecryptStream == null) {
						long Size;
						long Position;
						// Bodies up to 64 KiB are copied in one read. Larger ones go through a 64
						// KiB buffer until FStreamSize bytes are copied or svf runs out.
						if (FStreamSize <= 65536) {
							SetLength(ref Data, (int) (FStreamSize));
							Position = svf.Position;
							svf.Position = FStreamOffset;
							Size = ReadArr(svf, Data);
							svf.Position = Position;
							if (Size != FStreamSize) {
								throw new EElPDFParseError(720898, "Invalid stream data");
							}
							WriteArr(s, Data);
							FSize = FSize + ((TempArray = Data) != null ? (TempArray).Length : 0);
						} else {
							SetLength(ref Data, 65536);
							long SizeLeft = FStreamSize;
							Position = svf.Position;
							svf.Position = FStreamOffset;
							while (SizeLeft > 0 && svf.Position < svf.Length) {
								Size = (long) Min(SizeLeft, 65536);
								Size = svf.Read(Data, 0, (int) (Size));
								s.Write(Data, 0, (int) (Size));
								SizeLeft = SizeLeft - (Size);
							}
							svf.Position = Position;
							// If svf ended early this throws, but the bytes already copied stay in
							// s.
							if (SizeLeft != 0) {
								throw new EElPDFParseError(720898, "Invalid stream data");
							}
							FSize = FSize + FStreamSize;
						}
					} else {
						WriteArr(s, Data);
						FSize = FSize + ((TempArray = Data) != null ? (TempArray).Length : 0);
					}
					WriteArr(s, FEndData);
					FSize = FSize + ((TempArray = FEndData) != null ? (TempArray).Length : 0);
					if (((TempArray = sp_after) != null ? (TempArray).Length : 0) > 0) {
						WriteArr(s, sp_after);
					}
				}
			} finally {
				ReleaseArray(ref Data);
			}
		}

		/// <summary>
		/// Goes through the overrides, so reading gives the full block and writing marks the stream
		/// loaded.
		/// </summary>
		public override byte[] Data {
			get {
				return GetData();
			}
			set {
				SetData(value);
			}
		}

		public byte[] CR2 {
			set {
				TElPDFStream self = this;
				self.SetCR2(value);
			}
		}

		public byte[] Stream {
			set {
				TElPDFStream self = this;
				self.wStream(value);
			}
			get {
				TElPDFStream self = this;
				return self.rStream();
			}
		}

		public byte[] DecompressedStream {
			get {
				TElPDFStream self = this;
				return self.GetDecompressedStream();
			}
		}

		public TElPDFDictionary Dict {
			set {
				TElPDFStream self = this;
				self.SetDict(value);
			}
			get {
				return fDict;
			}
		}

		public byte[] OrigStream {
			set {
				TElPDFStream self = this;
				self.SetOrigStream(value);
			}
			get {
				TElPDFStream self = this;
				return self.GetOrigStream();
			}
		}
    }
	
	/// <summary>
	/// An "N G R" reference that resolves to its indirect object the first time Obj is read.
	/// </summary>
	public class TElPDFRef : TElPDFObject
	{


		protected internal int fObjN;
		protected internal int fGenN;
		protected internal TElPDFIndirect fObj;
		protected internal bool fArtifical;
		protected internal bool fLoaded;

		/// <summary>
		/// Rebuilds the text form, for example "12 0 R".
		/// </summary>
		protected internal override void Refresh() {
			FData = BytesOfString(string.Format("{0} {1} R", fObjN, fGenN));
		}

		/// <summary>
		/// Looks up the reference registered in FFile.fRoot for the same pair and reuses its object
		/// once that one is loaded. Otherwise it loads from FFile.fStream and attaches the result
		/// to the registered reference. When there is no registered reference it throws.
		/// </summary>
		protected internal TElPDFIndirect loadObj() {
			TElPDFRef rf;
			TElPDFIndirect result;
			int i;
			
			if (fLoaded) {
				result = fObj;
			} else {
				rf = (FFile.fRoot as TElPDFRefSortedArray).Find(fObjN, fGenN);
				if (rf != null && rf.Loaded) {
					fObj = rf.Obj;
				}
				if (fObj == null) {
					fObj = FFile.LoadObjByRef(FFile.fStream, fObjN, fGenN);
					if (fObj != null) {
						fObj.fObj.FParent = fObj;
						if (rf != null) {
							fObj.FParent = rf;
							rf.fObj = fObj;
							rf.fLoaded = true;
						} else {
							throw new EElPDFTypeError(720897, "Internal error");
						}
					} else if (rf != null && rf != this && rf.Obj != null) {
						for (i = 0; i <= FFile.fTouched.Count - 1; i++) {
							if ((FFile.fTouched[i] as TElPDFXrefEntry).ObjN == fObjN && (FFile.fTouched[i] as TElPDFXrefEntry).GenN == fGenN) {
								rf.fLoaded = true;
								fObj = rf.Obj;
								break;
							}
						}
					}
				}
				result = fObj;
				// fLoaded is set only when something was found, so a failed lookup is tried again
				// on the next access.
				if (fObj != null) {
					fLoaded = true;
				}
			}
			return result;
		}

		public TElPDFRef(TElPDFFile Owner) : base(Owner)
		{
			fObj = null;
			fObjN = 0;
			fGenN = 0;
			fArtifical = false;
			fLoaded = false;
		}

		public override void Destroy() {
			fObj = null;
			base.Destroy();
		}

		/// <summary>
		/// The copy shares the same resolved indirect object rather than cloning it.
		/// </summary>
		public override TElPDFObject CreateCopy() {
			TElPDFRef self = this;
			TElPDFObject tempObj;
			tempObj = new TElPDFRef(FFile);
			self.CopyBaseProps(tempObj);
			(tempObj as TElPDFRef).fObjN = fObjN;
			(tempObj as TElPDFRef).fGenN = fGenN;
			(tempObj as TElPDFRef).fObj = fObj;
			(tempObj as TElPDFRef).fArtifical = fArtifical;
			(tempObj as TElPDFRef).fLoaded = fLoaded;
			return tempObj;
		}

		/// <summary>
		/// Only FData is rebuilt; fObj and fLoaded keep whatever target was resolved before.
		/// </summary>
		public void SetNumbers(int ObjNum, int GenNum) {
			fObjN = ObjNum;
			fGenN = GenNum;
			Refresh();
		}

		public int ObjNumber {
			get {
				return fObjN;
			}
		}

		public int GenNumber {
			get {
				return fGenN;
			}
		}

		/// <summary>
		/// Each read goes through loadObj, which returns the kept object once it is loaded.
		/// </summary>
		public TElPDFIndirect Obj {
			get {
				TElPDFRef self = this;
				return self.loadObj();
			}
		}

		public bool Loaded {
			get {
				return fLoaded;
			}
		}
    }

}
