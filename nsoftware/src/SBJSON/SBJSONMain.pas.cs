/*
 * Holds JSON documents as a tree of entities and converts them to and from text. The static Read
 * on the base class decodes bytes as UTF-8, rejecting buffers whose first bytes contain zeros in
 * the patterns checked. It requires the root to start with '{' or '['. It then passes the shared
 * text and a moving index to the root's Read, which builds an object, array or value child for
 * each element from that element's first character. Objects keep name/entity pairs in a string
 * list, and arrays keep entities in a plain array that is reallocated on each resize. Write walks
 * the same tree back to text, either compact or wrapped and indented.
 */
using System;
using SBUtils;
using SBStrUtils;
using SBStringList;
using SBBaseClasses;

namespace SBJSON {
	public abstract class TElJsonEntity : TSBDisposableBase {

		/// <summary>
		/// Parses one element starting at Index, which is passed by ref so that on return it points
		/// just past the element; LastIndex is the last valid position in Text, not its length.
		/// </summary>
		protected internal abstract void Read(string Text, ref int Index, int LastIndex);

		/// <summary>
		/// IndentLevel counts indent steps, each CharsPerIndentLevel copies of IndentChar; when
		/// WrapLines is false the object and array overrides ignore the other three arguments and
		/// pass '\0', 0, 0 down to their children.
		/// </summary>
		protected internal abstract string Write(bool WrapLines, char IndentChar, byte CharsPerIndentLevel, ushort IndentLevel);

		public abstract void Assign(TElJsonEntity Source);

		public abstract TElJsonEntity Clone();

		public static TElJsonEntity Read(string Text) {
			TElJsonEntity result = default(TElJsonEntity);
			int LastIndex = 0;
			int Index = 0;
			if (0 == (((Text) == null) ? 0 : Text.Length)) {
			throw new EElJsonError("Invalid JSON text format");
			};
			Index = 0;
			// LastIndex is the final character position, e.g. 1 for the text "{}".
			LastIndex = ((((Text) == null) ? 0 : Text.Length)) - 1;
			__Global.SkipWhitespaces(Text, ref Index, LastIndex);
			// If the first non-whitespace character is also the last character, no complete root
			// can follow, so for example "  {" is rejected here.
			if (Index == LastIndex) {
			throw new EElJsonError("Invalid JSON text format");
			};
			result = null;
			// The root kind comes from its first character alone; a quote, digit or letter is
			// rejected, so a bare scalar cannot be a document root.
			if (Text[Index] == '{') {
			result = new TElJsonObject();
			} else if (Text[Index] == '[') {
			result = new TElJsonArray();
			} else {
			throw new EElJsonError(String.Format("Invalid character \"{0}\" at position {1}", new object[]{Text[Index], Index}));
			};
      // On a parse failure the partly built root is freed before the exception is rethrown, so the
      // caller never receives a half-read tree.
      try {
			result.Read(Text, ref Index, LastIndex);
      } catch(Exception) {
			object Obj = result;
			SBUtils.__Global.FreeAndNil(ref Obj);
        throw;
      }
			return result;
		}

		// Reads the JSON from the given byte array.
		public static TElJsonEntity Read(byte[] Buffer) {
			TElJsonEntity result = default(TElJsonEntity);
			result = Read(Buffer, 0, (((Buffer) == null) ? 0 : Buffer.Length));
			return result;
		}

		// Reads JSON from byte array.
		public static TElJsonEntity Read(byte[] Buffer, int StartIndex, int Length) {
			TElJsonEntity result = default(TElJsonEntity);
			byte Bom1 = 0;
			byte Bom2 = 0;
			byte[] bb = null;
			string Text;
			// A range running past the end is shortened to what remains, e.g. a 10-byte buffer
			// with StartIndex 4 and Length 20 gives Length 6.
			if ((StartIndex + Length) > Buffer.Length) {
				Length = Buffer.Length - StartIndex;
			}
			if (Length < 2) {
			throw new EElJsonError("Invalid JSON text format");
			};
			// Only when both of the first two bytes are non-zero does decoding go on as UTF-8; any
			// zero in them leads to one of the encoding errors below.
			Bom1 = Buffer[StartIndex];
			Bom2 = Buffer[StartIndex + 1];
			if ((Bom1 == 0) && (Bom2 == 0)) {
			throw new EElJsonError(String.Format("Unsupported encoding detected {0}", new object[]{"UTF-32BE"}));
			} else if ((Bom1 == 0) && (Bom2 != 0)) {
			throw new EElJsonError(String.Format("Unsupported encoding detected {0}", new object[]{"UTF-16BE"}));
			} else if ((Bom1 != 0) && (Bom2 == 0)) {
				// LSBFIRST machine; LE
				if (Length < 4) {
			throw new EElJsonError("Invalid JSON text format");
				};
				// This branch handles a non-zero byte followed by a zero byte; bytes three and
				// four then choose the message, and every path throws, e.g. 7B 00 22 00 reports
				// UTF-16LE while 7B 00 00 00 reports UTF-32LE.
				Bom1 = Buffer[StartIndex + 2];
				Bom2 = Buffer[StartIndex + 3];
				if ((Bom1 == 0) && (Bom2 == 0)) {
			throw new EElJsonError(String.Format("Unsupported encoding detected {0}", new object[]{"UTF-32LE"}));
				} else if ((Bom1 == 0) || (Bom2 != 0)) {
			throw new EElJsonError("Unknown encoding detected");
				};
			throw new EElJsonError(String.Format("Unsupported encoding detected {0}", new object[]{"UTF-16LE"}));
			};
			// The slice is copied into a temporary array, decoded, released, and the resulting
			// string goes through the text overload.
			bb = null;
			SBUtils.__Global.SetLength(ref bb, Length);
			SBUtils.__Global.SBMove(Buffer, StartIndex, bb, 0, Length);
			Text = SBStrUtils.__Global.UTF8ToStr(bb);
			SBUtils.__Global.ReleaseArray(ref bb);
			result = Read(Text);
			return result;
		}

		/// <summary>
		/// Produces compact text with no line breaks; like Read, it accepts only an object or an
		/// array as the root.
		/// </summary>
		public string Write() {
			string result = default(string);
			TElJsonEntity This = this;
			if ((!(This is TElJsonObject)) && (!(This is TElJsonArray))) {
			throw new EElJsonError(String.Format("Invalid class of JSON root element ({0})", new object[]{This.GetType().FullName}));
			};
			result = Write(false, '\0', 0, 0);
			return result;
		}

		protected TElJsonEntity() {
		}
	};

	[System.Reflection.DefaultMember("Value")]
	public class TElJsonObject : TElJsonEntity {

		/// <summary>
		/// Names are the list's strings and the child entities are its attached objects at the same
		/// index, so FValues[I] and get_Objects(I) always describe one pair.
		/// </summary>
		protected internal SBStringList.TElStringList FValues;

		protected internal int GetCount() {
			int result = default(int);
			result = FValues.Count;
			return result;
		}

		/// <summary>
		/// Returns without change if SkipWhitespaces reports no text left; otherwise expects '{'
		/// and repeats name, ':', value, then ',' or '}', leaving Index just past the closing
		/// brace.
		/// </summary>
		protected internal override void Read(string Text, ref int Index, int LastIndex) {
			string Name = default(string);
			TElJsonEntity AValue = default(TElJsonEntity);
			if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
				return;
			}
			if (Text[Index] != '{') {
			throw new EElJsonError(String.Format("\"{0}\" expected but \"{1}\" found at position {2}", new object[]{'{', Text[Index], Index}));
			};
			Index++;
			if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
			};
			// An empty object "{}" ends here with no pairs added.
			if (Text[Index] == '}') {
			Index++;
			return;
			};
			while (true) {
				// Names are not compared with those already read, so a repeated name adds a second
				// pair.
				Name = __Global.ExtractQuotedString(Text, ref Index, LastIndex);
				if (0 == (((Name) == null) ? 0 : Name.Length)) {
			throw new EElJsonError("Empty value name not allowed");
				};
				if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
				};
				if (Text[Index] != ':') {
			throw new EElJsonError(String.Format("\"{0}\" expected but \"{1}\" found at position {2}", new object[]{':', Text[Index], Index}));
				};
				Index++;
				if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
				};
				// The child type is chosen by its first character; everything other than '[' or
				// '{' goes to TElJsonValue, whose Read parses or rejects it.
				switch (Text[Index]) {
					case '[':
							AValue = new TElJsonArray();
							break;
					case '{':
							AValue = new TElJsonObject();
							break;
					default:
							AValue = new TElJsonValue();
							break;
				};
        // A child is added only after it has been read completely; if reading throws, the child is
        // freed and FValues is left without it.
        try {
				AValue.Read(Text, ref Index, LastIndex);
				FValues.AddObject(Name, AValue);
        } catch(Exception) {
			object Obj = AValue;
			SBUtils.__Global.FreeAndNil(ref Obj);
          throw;
        }
				if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
				};
				// After each value a comma continues the loop and a closing brace ends the object.
				switch (Text[Index]) {
					case ',':
							Index++;
							if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
							};
							break;
					case '}':
							Index++;
							return;
					default:
			throw new EElJsonError(String.Format("\"{0}\" expected but \"{1}\" found at position {2}", new object[]{",}", Text[Index], Index}));
				};
			};
		}

		/// <summary>
		/// Example with IndentChar ' ', CharsPerIndentLevel 2, IndentLevel 1: the opening line is "
		/// {", each name gets 4 spaces, a scalar follows ": " on the same line, a container starts
		/// on the next line written at level 3 (6 spaces), and the closing line is "  }".
		/// </summary>
		protected internal override string Write(bool WrapLines, char IndentChar, byte CharsPerIndentLevel, ushort IndentLevel) {
			string result = default(string);
			int I = 0;
			int Last = 0;
			TElJsonEntity SubElem = null;
			string S = null;
			string IndStr = null;
			if (WrapLines) {
				IndStr = __Global.StringOfChar(IndentChar, IndentLevel * CharsPerIndentLevel);
				result = IndStr + '{' + '\r' + '\n';
				IndStr = IndStr + __Global.StringOfChar(IndentChar, CharsPerIndentLevel);
			} else {
				result = "{";
			};
			Last = FValues.Count - 1;
			for (int stop = Last, I_ = 0; I_ <= stop; ++I_) {
				I = I_;
				SubElem = FValues.get_Objects(I) as TElJsonEntity;
				if (WrapLines) {
					result += IndStr + __Global.QuoteString(FValues[I]) + ':';
					if (SubElem is TElJsonValue) {
						result += ' ';
					} else {
						result += "\r\n";
					};
					result += SubElem.Write(true, IndentChar, CharsPerIndentLevel, (ushort)(IndentLevel + 2));
					if (I < Last) {
						result += ",\r\n";
					} else {
						result += "\r\n";
					};
				} else {
					// Compact form puts a comma between pairs but none after the last, e.g.
					// {"a":…,"b":…}.
					result += __Global.QuoteString(FValues[I]) + ':' + SubElem.Write(false, '\0', 0, 0);
					if (I < Last) {
						result += ',';
					};
				};
			};
			if (WrapLines) {
				result += __Global.StringOfChar(IndentChar, IndentLevel * CharsPerIndentLevel) + '}';
			} else {
				result += '}';
			};
			return result;
		}

		// class TElJsonObject : TElJsonEntity

		public TElJsonObject() : base() {
			// The list is created with Sorted off; Write emits pairs in list index order.
			FValues = new SBStringList.TElStringList();
			FValues.Sorted = false;
		}

		/// <summary>
		/// With a null Original, Assign does nothing, so the result is an empty object; SetObject
		/// relies on this constructor.
		/// </summary>
		public TElJsonObject(TElJsonObject Original) : this() {
			Assign(Original);
		}

		/// <summary>
		/// Children are cleared before the list is freed, and the field is set to null afterwards.
		/// </summary>
		public override void Destroy() {
			TElJsonObject This = this;
			This.Clear();
			object Values = FValues;
			SBUtils.__Global.FreeAndNil(ref Values);
			FValues = null;
			base.Destroy();
		}

		/// <summary>
		/// Only another object is copied; a null Source or one of another type leaves this object
		/// unchanged. The pair copy itself is done by the list's AssignDeep.
		/// </summary>
		public override void Assign(TElJsonEntity Source) {
			TElJsonObject This = this;
			if (Source is TElJsonObject) {
				This.Clear();
				FValues.AssignDeep((Source as TElJsonObject).FValues);
			};
		}

		public override TElJsonEntity Clone() {
			TElJsonEntity result = default(TElJsonEntity);
			result = new TElJsonObject(this);
			return result;
		}

		public void Clear() {
			FValues.Clear();
		}

		/// <summary>
		/// Index must lie in 0..Count-1, otherwise an EElJsonError is thrown.
		/// </summary>
		public void Delete(int Index) {
			if ((Index < 0) || (Index >= FValues.Count)) {
			throw new EElJsonError(String.Format("Value index out of bounds: {0}", new object[]{Index}));
			};
			FValues.RemoveAt(Index);
		}

		/// <summary>
		/// A missing name is a no-op rather than an error.
		/// </summary>
		public void DeleteValue(string Name) {
			TElJsonObject This = this;
			int Idx = 0;
			Idx = This.IndexOf(Name);
			if (Idx >= 0) {
				This.Delete(Idx);
			};
		}

		/// <summary>
		/// Throws when the name is missing (through GetValue) or when the value is not an array.
		/// </summary>
		public TElJsonArray GetArray(string Name) {
			TElJsonArray result = default(TElJsonArray);
			TElJsonObject This = this;
			TElJsonEntity V = null;
			V = This.GetValue(Name);
			if (!(V is TElJsonArray)) {
			throw new EElJsonError("Not expected type of the value");
			};
			result = V as TElJsonArray;
			return result;
		}

		// Returns named array if it represents a value inside this object, nil otherwise.
		public TElJsonArray GetArrayIfExists(string Name) {
			TElJsonArray result = default(TElJsonArray);
			int Index = 0;
			object V = null;
			result = null;
			Index = FValues.IndexOf(Name);
			if (Index >= 0) {
				V = FValues.get_Objects(Index);
				if (V is TElJsonArray) {
					result = V as TElJsonArray;
				};
			};
			return result;
		}

		// Returns integer value for the given name.
		public long GetIntegerValue(string Name) {
			long result = default(long);
			TElJsonObject This = this;
			TElJsonEntity V = null;
			if (SBStrUtils.__Global.StringIsEmpty(Name)) {
			throw new EElJsonError("Empty value name not allowed");
			};
			V = This.GetValue(Name);
			if (!(V is TElJsonValue)) {
			throw new EElJsonError("Not expected type of the value");
			};
			result = (V as TElJsonValue).AsInteger;
			return result;
		}

		/// <summary>
		/// Throws when the name is missing or the value is not an object.
		/// </summary>
		public TElJsonObject GetObject(string Name) {
			TElJsonObject result = default(TElJsonObject);
			TElJsonObject This = this;
			TElJsonEntity V = null;
			V = This.GetValue(Name);
			if (!(V is TElJsonObject)) {
			throw new EElJsonError("Not expected type of the value");
			};
			result = V as TElJsonObject;
			return result;
		}

		// Returns named object if it represents a value inside this object, nil otherwise.
		public TElJsonObject GetObjectIfExists(string Name) {
			TElJsonObject result = default(TElJsonObject);
			if (SBStrUtils.__Global.StringIsEmpty(Name)) {
			throw new EElJsonError("Empty value name not allowed");
			};
			int Index = 0;
			object V = null;
			result = null;
			Index = FValues.IndexOf(Name);
			if (Index >= 0) {
				V = FValues.get_Objects(Index);
				if (V is TElJsonObject) {
					result = V as TElJsonObject;
				};
			};
			return result;
		}

		// Returns string value for the given name.
		public string GetStringValue(string Name) {
			string result = default(string);
			TElJsonObject This = this;
			TElJsonEntity V = null;
			if (SBStrUtils.__Global.StringIsEmpty(Name)) {
			throw new EElJsonError("Empty value name not allowed");
			};
			V = This.GetValue(Name);
			if (!(V is TElJsonValue)) {
			throw new EElJsonError("Not expected type of the value");
			};
			result = (V as TElJsonValue).AsString;
			return result;
		}

		/// <summary>
		/// Never throws for a missing name, a non-scalar value or a value whose IsNull is true;
		/// each of these returns Default.
		/// </summary>
		public string GetStringValue(string Name, string Default) {
			string result = default(string);
			TElJsonObject This = this;
			TElJsonEntity Value = null;
			Value = This.GetValueIfExists(Name);
			if ((Value == null) || (!(Value is TElJsonValue))) {
				result = Default;
			} else if ((Value as TElJsonValue).IsNull) {
				result = Default;
			} else {
				result = (Value as TElJsonValue).AsString;
			};
			return result;
		}

		// Returns value for the given name or nil, if no such is found.
		public TElJsonEntity GetValueIfExists(string Name) {
			TElJsonEntity result = default(TElJsonEntity);
			int Index = 0;
			Index = FValues.IndexOf(Name);
			if (Index >= 0) {
				result = FValues.get_Objects(Index) as TElJsonEntity;
			} else {
				result = null;
			};
			return result;
		}

		/// <summary>
		/// Callers in this class treat a negative result as "not present".
		/// </summary>
		public int IndexOf(string Name) {
			int result = default(int);
			result = FValues.IndexOf(Name);
			return result;
		}

		/// <summary>
		/// Index must lie in 0..Count-1, otherwise an EElJsonError is thrown.
		/// </summary>
		public string NameAtIndex(int Index) {
			string result = default(string);
			if ((Index < 0) || (Index >= FValues.Count)) {
			throw new EElJsonError(String.Format("Value index out of bounds: {0}", new object[]{Index}));
			};
			result = FValues[Index];
			return result;
		}

		/// <summary>
		/// Index must lie in 0..Count-1, otherwise an EElJsonError is thrown.
		/// </summary>
		public TElJsonEntity ValueAtIndex(int Index) {
			TElJsonEntity result = default(TElJsonEntity);
			if ((Index < 0) || (Index >= FValues.Count)) {
			throw new EElJsonError(String.Format("Value index out of bounds: {0}", new object[]{Index}));
			};
			result = FValues.get_Objects(Index) as TElJsonEntity;
			return result;
		}

		// Checks if value with the given name exists in this object.
		public bool ValueExists(string Name) {
			bool result = default(bool);
			result = FValues.IndexOf(Name) >= 0;
			return result;
		}

		/// <summary>
		/// When the name is absent, a new array built by the copy constructor is added, so Value
		/// itself is not stored and a null Value adds an empty array. An existing array is
		/// overwritten through Assign, and any other type throws.
		/// </summary>
		public void SetArray(string Name, TElJsonArray Value) {
			TElJsonObject This = this;
			TElJsonEntity V = null;
			TElJsonArray E = null;
			V = This.GetValueIfExists(Name);
			if (V == null) {
				E = new TElJsonArray(Value);
				FValues.AddObject(Name, E);
			} else if (V is TElJsonArray) {
				(V as TElJsonArray).Assign(Value);
			} else {
			throw new EElJsonError("Not expected type of the value");
			};
		}

		/// <summary>
		/// An existing scalar is updated in place through AsInteger; a missing name appends a new
		/// value, and a non-scalar throws.
		/// </summary>
		public void SetIntegerValue(string Name, long Value) {
			TElJsonObject This = this;
			TElJsonEntity V = null;
			V = This.GetValueIfExists(Name);
			if (V == null) {
				V = new TElJsonValue(Value);
				FValues.AddObject(Name, V);
			} else if (V is TElJsonValue) {
				(V as TElJsonValue).AsInteger = Value;
			} else {
			throw new EElJsonError("Not expected type of the value");
			};
		}

		/// <summary>
		/// Same rules as SetArray: a new object is copied from Value, with null giving an empty
		/// object, and an existing object is overwritten through Assign.
		/// </summary>
		public void SetObject(string Name, TElJsonObject Value) {
			TElJsonObject This = this;
			TElJsonEntity V = null;
			TElJsonObject E = null;
			V = This.GetValueIfExists(Name);
			if (V == null) {
				E = new TElJsonObject(Value);
				FValues.AddObject(Name, E);
			} else if (V is TElJsonObject) {
				(V as TElJsonObject).Assign(Value);
			} else {
			throw new EElJsonError("Not expected type of the value");
			};
		}

		/// <summary>
		/// An existing scalar is updated in place through AsString; a missing name appends a new
		/// value, and a non-scalar throws.
		/// </summary>
		public void SetStringValue(string Name, string Value) {
			TElJsonObject This = this;
			TElJsonEntity V = null;
			V = This.GetValueIfExists(Name);
			if (V == null) {
				V = new TElJsonValue(Value);
				FValues.AddObject(Name, V);
			} else if (V is TElJsonValue) {
				(V as TElJsonValue).AsString = Value;
			} else {
			throw new EElJsonError("Not expected type of the value");
			};
		}

		public override string ToString() {
			string result = default(string);
			TElJsonObject This = this;
			result = This.Write();
			return result;
		}

		/// <summary>
		/// Unlike GetValueIfExists, a missing name raises an error naming it.
		/// </summary>
		public TElJsonEntity GetValue(string Name) {
			TElJsonEntity result = default(TElJsonEntity);
			int Index = 0;
			Index = FValues.IndexOf(Name);
			if (Index < 0) {
			throw new EElJsonError(String.Format("Name \"{0}\" was not found", new object[]{Name}));
			};
			result = FValues.get_Objects(Index) as TElJsonEntity;
			return result;
		}

		/// <summary>
		/// Stores the given instance itself, not a copy; an existing name keeps its position and
		/// only its entity is replaced.
		/// </summary>
		public void SetValue(string Name, TElJsonEntity AValue) {
			if (0 == (((Name) == null) ? 0 : Name.Length)) {
			throw new EElJsonError("Empty value name not allowed");
			};
			if (AValue == null) {
			throw new EElJsonError("Nil values not allowed");
			};
			int Index = FValues.IndexOf(Name);
			if (Index < 0) {
				FValues.AddObject(Name, AValue);
			} else {
				FValues.set_Objects(Index, AValue);
			};
		}

		public int Count {
			get {
				TElJsonObject This = this;
				return This.GetCount();
			}
		}

		public string GetText() {
			string result = default(string);
			TElJsonObject This = this;
			result = This.Write();
			return result;
		}

		/// <summary>
		/// The text is parsed into a separate tree, copied into this object with Assign, and the
		/// parsed tree is freed in the finally block whether or not the copy succeeded; a root that
		/// is an array throws.
		/// </summary>
		public void SetText(string Value) {
			TElJsonEntity Root = null;
			Root = Read(Value);
			try {
				if (Root is TElJsonObject) {
					Assign((Root as TElJsonObject));
				} else {
			throw new EElJsonError("Not expected type of the value");
				};
			} finally {
				object Obj = Root;
				SBUtils.__Global.FreeAndNil(ref Obj);
			};
		}

		public string Text {
			get {
				TElJsonObject This = this;
				return This.GetText();
			}
			set {
				TElJsonObject This = this;
				This.SetText(value);
			}
		}
	}

	public class TElJsonArray : TElJsonEntity {

		/// <summary>
		/// The array is always exactly Length long; slots added by growing through SetLength stay
		/// null until filled.
		/// </summary>
		protected internal TElJsonEntity[] FItems;

		protected internal TElJsonEntity GetItem(int Index) {
			TElJsonEntity result = default(TElJsonEntity);
			TElJsonArray This = this;
			This.CheckIndex(Index);
			result = FItems[Index] as TElJsonEntity;
			return result;
		}

		protected internal int GetLength() {
			int result = default(int);
			result = FItems.Length;
			return result;
		}

		/// <summary>
		/// Keeps the common prefix and leaves new slots null, e.g. 2 to 4 keeps items 0 and 1 with
		/// slots 2 and 3 null, while 3 to 1 keeps only item 0.
		/// </summary>
		protected internal void SetLength(int Value) {
			TElJsonArray This = this;
			TElJsonEntity[] NewItems = null;
			if (Value == FItems.Length) {
				return;
			};
			if (Value == 0) {
				This.Clear();
			};
			NewItems = new TElJsonEntity[Value];
			if (Value < FItems.Length) {
				Array.Copy(FItems, 0, NewItems, 0, Value);
			} else {
				Array.Copy(FItems, 0, NewItems, 0, FItems.Length);
			};
			FItems = NewItems;
		}

		protected internal void CheckIndex(int Index) {
			TElJsonArray This = this;
			if (!This.IsIndexValid(Index)) {
			throw new EElJsonError(String.Format("Array index out of bounds: {0}", new object[]{Index}));
			};
		}

		/// <summary>
		/// Valid indexes are 0..Length-1, so an empty array accepts none.
		/// </summary>
		protected internal bool IsIndexValid(int Index) {
			bool result = default(bool);
			TElJsonArray This = this;
			result = (Index >= 0) && (Index < This.Length);
			return result;
		}

		/// <summary>
		/// Follows the same scheme as the object Read without names: '[' then a list of values
		/// separated by commas, leaving Index just past ']'.
		/// </summary>
		protected internal override void Read(string Text, ref int Index, int LastIndex) {
			TElJsonEntity NewItem = null;
			TElJsonArray This = this;
			if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
				return;
			}
			if (Text[Index] != '[') {
			throw new EElJsonError(String.Format("\"{0}\" expected but \"{1}\" found at position {2}", new object[]{'[', Text[Index], Index}));
			};
			Index++;
			if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
			};
			if (Text[Index] == ']') {
			Index++;
			return;
			};
			while (true) {
				switch (Text[Index]) {
					case '[':
							NewItem = new TElJsonArray();
							break;
					case '{':
							NewItem = new TElJsonObject();
							break;
					default:
							NewItem = new TElJsonValue();
							break;
				};
        try {
				// An item is appended only after it has been read completely; a failed item is
				// freed before rethrowing.
				NewItem.Read(Text, ref Index, LastIndex);
				This.Append(NewItem);
        } catch(Exception) {
			object Obj = NewItem;
			SBUtils.__Global.FreeAndNil(ref Obj);
          throw;
        }
				if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
				};
				switch (Text[Index]) {
					case ',':
							Index++;
							if (!__Global.SkipWhitespaces(Text, ref Index, LastIndex)) {
			throw new EElJsonError("Invalid JSON object format at position {0}");
							};
							break;
					case ']':
							Index++;
							return;
					default:
			throw new EElJsonError(String.Format("\"{0}\" expected but \"{1}\" found at position {2}", new object[]{",}", Text[Index], Index}));
				};
			};
		}

		/// <summary>
		/// Null slots are written through a temporary default TElJsonValue that is freed in the
		/// finally block. When wrapping, scalar items get (IndentLevel+1) steps of indentation
		/// here, while containers indent themselves at IndentLevel+1.
		/// </summary>
		protected internal override string Write(bool WrapLines, char IndentChar, byte CharsPerIndentLevel, ushort IndentLevel) {
			string result = default(string);
			int I = 0;
			int Last = 0;
			TElJsonEntity I_subElem = null;
			TElJsonValue NullValue = null;
			if (WrapLines) {
				result = __Global.StringOfChar(IndentChar, IndentLevel * CharsPerIndentLevel) + '[' + '\r' + '\n';
			} else {
				result = "[";
			};
      try {
			NullValue = new TElJsonValue();
			Last = (Length - 1);
			for (int stop = Last, I_ = 0; I_ <= stop; ++I_) {
				I = I_;
				I_subElem = FItems[I];
				if (I_subElem == null) {
					I_subElem = NullValue;
				};
				if (WrapLines) {
					if (I_subElem is TElJsonValue) {
						result += __Global.StringOfChar(IndentChar, ((IndentLevel + 1) * CharsPerIndentLevel));
					};
					result += I_subElem.Write(true, IndentChar, CharsPerIndentLevel, (ushort)(IndentLevel + 1));
					if (I < Last) {
						result = result + ',' + '\r' + '\n';
					} else {
						result += "\r\n";
					};
				} else {
					result += I_subElem.Write(false, '\0', 0, 0);
					if (I < Last) {
						result += ',';
					};
				};
			};
      } finally {
			object Obj = NullValue;
			SBUtils.__Global.FreeAndNil(ref Obj);
      };
			if (WrapLines) {
				result = result + __Global.StringOfChar(IndentChar, IndentLevel * CharsPerIndentLevel) + ']';
			} else {
				result = result + ']';
			};
			return result;
		}

		// class TElJsonArray : TElJsonEntity

		public TElJsonArray() : base() {
			// Starts with a zero-length array so Length and Append work without null checks.
			FItems = new TElJsonEntity[0];
		}

		/// <summary>
		/// With a null Original, Assign does nothing, so the result is an empty array.
		/// </summary>
		public TElJsonArray(TElJsonArray Original) : this() {
			Assign(Original);
		}

		public override void Destroy() {
			TElJsonArray This = this;
			This.Clear();
			base.Destroy();
		}

		/// <summary>
		/// Only another array is copied; the items are copied as references, so both arrays then
		/// hold the same item instances.
		/// </summary>
		public override void Assign(TElJsonEntity Source) {
			TElJsonArray This = this;
			if (Source is TElJsonArray) {
				This.Clear();
				This.Length = (Source as TElJsonArray).Length;
				Array.Copy((Source as TElJsonArray).FItems, 0, FItems, 0, This.Length);
			};
		}

		public override TElJsonEntity Clone() {
			TElJsonEntity result = default(TElJsonEntity);
			result = new TElJsonArray(this);
			return result;
		}

		/// <summary>
		/// Reallocates one slot larger on every call and returns the new item's index, e.g. 3 when
		/// appending to an array of length 3.
		/// </summary>
		public int Append(TElJsonEntity Value) {
			int result = default(int);
			int OldLength = 0;
			TElJsonEntity[] NewItems = null;
			OldLength = FItems.Length;
			NewItems = new TElJsonEntity[OldLength + 1];
			Array.Copy(FItems, 0, NewItems, 0, OldLength);
			FItems = NewItems;
			FItems[OldLength] = Value;
			result = OldLength;
			return result;
		}

		public void Clear() {
			FItems = new TElJsonEntity[0];
		}

		/// <summary>
		/// Index is range-checked through GetItem, then the item's type is checked.
		/// </summary>
		public TElJsonObject GetObject(int Index) {
			TElJsonObject result = default(TElJsonObject);
			TElJsonArray This = this;
			TElJsonEntity I = null;
			I = This.GetItem(Index);
			if (!(I is TElJsonObject)) {
			throw new EElJsonError("Not expected type of the value");
			};
			result = I as TElJsonObject;
			return result;
		}

		/// <summary>
		/// Read-only; an out-of-range index throws through CheckIndex.
		/// </summary>
		public TElJsonEntity this[int Index] {
			get {
				TElJsonArray This = this;
				return This.GetItem(Index);
			}
		}

		/// <summary>
		/// Setting Length resizes through SetLength, keeping the existing prefix.
		/// </summary>
		public int Length {
			get {
				TElJsonArray This = this;
				return This.GetLength();
			}
			set {
				TElJsonArray This = this;
				This.SetLength(value);
			}
		}
	}

}
