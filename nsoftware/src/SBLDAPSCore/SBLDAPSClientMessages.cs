/*
 * Parses LDAP messages received from a server and builds outgoing search requests, working on
 * ASN.1 tag trees. TElLDAPMessage.LoadFromBuffer parses a buffer into FRootTag, checks the outer
 * envelope and records the message ID, the operation node (FOpTag) and that node's tag byte
 * (FCode). TElLDAPSearchEntryMessage then reads the entry name from the operation node and wraps
 * each attribute in a TElLDAPPartialAttribute, which wraps each of its values in a
 * TElLDAPAttributeValue. On the way out, TElLDAPSearchMessage appends the request fields under the
 * root tag that the base constructor built, and passes the filter string to the __Global parser,
 * which recurses through parenthesized groups and adds one ASN.1 node per filter term. Structural
 * errors raise code 82, other failures are either rethrown or wrapped as code 81, and filter
 * syntax errors raise EElLDAPSFilterError.
 */
using System;

using SBBaseClasses;
using SBArrayUtils;
using SBASN1Tree;
using SBUtils;

namespace SBLDAPSCore
{
	/// <summary>
	/// Represents a pack of attributes for a particular LDAP directory entity.
	/// </summary>
	public class TElLDAPPartialAttribute : TSBDisposableBase
	{
		private string FType;
		/// <summary>
		/// Holds the TElLDAPAttributeValue objects this attribute creates; Destroy frees them
		/// before freeing the list.
		/// </summary>
		private SBLists.ArrayList FVals;
		/// <summary>
		/// Set when the type name contains ";binary" anywhere after its first character.
		/// </summary>
		private bool FBinary;

		/// <summary>
		/// The number of attribute values in the attribute.
		/// </summary>
		public int Count
		{
			get
			{
				TElLDAPPartialAttribute _this = this;    //Workaround to implement property on top of field

				return _this.GetValuesCount();
			}
		}

		/// <summary>
		/// Attribute value at the specific index.
		/// </summary>
		/// <param name="Index">The Index of the attribute value.</param>
		[System.Runtime.CompilerServices.IndexerName("Values")]
		public TElLDAPAttributeValue this[int Index]
		{
			get
			{
				TElLDAPPartialAttribute _this = this;    //Workaround to implement property on top of field

				return _this.GetValue(Index);
			}
		}

		/// <summary>
		/// Returns the type of the attribute.
		/// </summary>
		public string Type_
		{
			get
			{
				return FType;
			}
		}


		private int GetValuesCount()
		{
			int _result;

			_result = FVals.Count;

			return _result;
		}

		private TElLDAPAttributeValue GetValue(int Index)
		{
			TElLDAPAttributeValue _result;

			_result = FVals[Index] as TElLDAPAttributeValue;

			return _result;
		}


		/// <summary>
		/// Builds the attribute from a parsed SEQUENCE node. Field 0 is a simple tag whose bytes
		/// become the type name, and field 1 is a SET whose simple tags become the values, in
		/// order. Example: a SEQUENCE holding the name "mail" and a SET of two strings gives Type_
		/// "mail" and Count 2.
		/// </summary>
		public TElLDAPPartialAttribute(ref TElASN1ConstrainedTag Tag) : base()
		{
			try
			{
				// The node must be a SEQUENCE (0x30) with exactly two fields; any other shape is
				// reported as code 82.
				if ((Tag.Count != 2) || (!Tag.CheckType(0x30, true)))
				{
					throw new EElLDAPSClientError(82, "Wrong message content");
				}

				TElASN1ConstrainedTag vs;

				TElASN1SimpleTag NameTag = TElASN1CustomTag.op_Implicit(Tag.GetField(0));

				vs = TElASN1CustomTag.op_Implicit(Tag.GetField(1));

				// The values must sit in a SET (0x31). An empty SET is accepted and gives Count 0.
				if (!vs.CheckType(0x31, true))
				{
					throw new EElLDAPSClientError(82, "Wrong message content");
				}

				FType = SBUtils.__Global.StringOfBytes(NameTag.Content);
				FVals = new SBLists.ArrayList();

				// Uses "> 0" rather than ">= 0", so a type that starts with ";binary" does not set
				// the flag.
				if (SBStrUtils.__Global.StringIndexOf(FType, ";binary") > 0)
				{
					FBinary = true;
				}

				for (int i = 0, loopTo = vs.Count - 1; i <= loopTo; i++)
				{
					NameTag = TElASN1CustomTag.op_Implicit(vs.GetField(i));

					FVals.Add(new TElLDAPAttributeValue(NameTag.Content));
				}
			}
			catch (Exception ex)
			{
				// Every exception, including the code-82 errors thrown above, goes through
				// DefaultExceptionHandler. When it returns true the original exception is
				// rethrown; otherwise it is replaced by a code-81 error that carries the original
				// message.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSClientError(81, "Internal error: %s", ex.Message);
			}
		}

		public override void Destroy()
		{
			TElLDAPAttributeValue vs;

			for (int i = 0, loopTo = FVals.Count - 1; i <= loopTo; i++)
			{
				vs = FVals[i] as TElLDAPAttributeValue;
				// FreeAndNil takes an object parameter by reference, so the item is routed through
				// an object-typed temporary, and the result is cast back afterwards.
				object TempObj = vs;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				vs = (TElLDAPAttributeValue)TempObj;
			}

			object TempObj2 = FVals;
			SBUtils.__Global.FreeAndNil(ref TempObj2);
			FVals = (SBLists.ArrayList)TempObj2;
			base.Destroy();
		}
	}

	/// <summary>
	/// This class represents the SearchEntry LDAPv3 message, received from 
	/// the LDAPS server in response to a SearchRequest message.
	/// </summary>
	/// <remarks>
	/// When a directory entry is found, a SearchEntry message is returned to 
	/// the LDAPS client if the attributes of the entry match the search filter and 
	/// requested attributes of the search specification. This message contains 
	/// the DN of the directory entry along with a set of the requested attributes.
	/// </remarks>
	public class TElLDAPSearchEntryMessage : TElLDAPMessage
	{
		/// <summary>
		/// The DN of the returned entry, read from field 0 of the operation node.
		/// </summary>
		private string FObjectName;
		/// <summary>
		/// Holds the TElLDAPPartialAttribute objects created from field 1 of the operation node, in
		/// the order the server sent them.
		/// </summary>
		private SBLists.ArrayList FAttributes;

		/// <summary>
		/// The number of attributes in the search message.
		/// </summary>
		public int Count
		{
			get
			{
				TElLDAPSearchEntryMessage _this = this;    //Workaround to implement property on top of field

				return _this.GetAttributesCount();
			}
		}

		/// <summary>
		/// The attribute at the specific index.
		/// </summary>
		/// <param name="Index">The index of the attribute.</param>
		[System.Runtime.CompilerServices.IndexerName("Attributes")]
		public TElLDAPPartialAttribute this[int Index]
		{
			get
			{
				TElLDAPSearchEntryMessage _this = this;    //Workaround to implement property on top of field

				return _this.GetAttribute(Index);
			}
		}

		/// <summary>
		/// The attribute with the specified type.
		/// </summary>
		/// <param name="Index">The type of the attribute.</param>
		[System.Runtime.CompilerServices.SpecialName]
		public TElLDAPPartialAttribute get_ByType(string Index)
		{
			TElLDAPSearchEntryMessage _this = this;    //Workaround to implement property on top of field

			return _this.GetAttributeByType(Index);
		}


		private int GetAttributesCount()
		{
			int _result;

			_result = FAttributes.Count;

			return _result;
		}

		private TElLDAPPartialAttribute GetAttribute(int Index)
		{
			TElLDAPPartialAttribute _result;

			_result = FAttributes[Index] as TElLDAPPartialAttribute;

			return _result;
		}

		/// <summary>
		/// Both sides go through LowerCase, so "CN" finds an attribute typed "cn". The first match
		/// in list order is returned, and null is returned when nothing matches.
		/// </summary>
		private TElLDAPPartialAttribute GetAttributeByType(string Index)
		{
			TElLDAPPartialAttribute Attr;
			TElLDAPPartialAttribute _result = null;

			for (int i = 0, loopTo = FAttributes.Count - 1; i <= loopTo; i++)
			{
				Attr = FAttributes[i] as TElLDAPPartialAttribute;
				if (SBStrUtils.__Global.LowerCase(Attr.Type_) == SBStrUtils.__Global.LowerCase(Index))
				{
					_result = Attr;

					return _result;
				}
			}

			return _result;
		}

		/// <summary>
		/// Loads a message from the LDAP server.
		/// </summary>
		/// <param name="Buf">The buffer that contains LDAP server response.</param>
		/// <param name="StartIndex">Start index.</param>
		/// <param name="Size">The data size.</param>
		public TElLDAPSearchEntryMessage(ref byte[] Buf, int StartIndex, int Size) : base()
		{
			// Runs outside the try block, so errors raised while parsing the envelope reach the
			// caller without the wrapping below.
			LoadFromBuffer(ref Buf, StartIndex, Size);
			try
			{
				TElLDAPPartialAttribute Attr;

				TElASN1ConstrainedTag opTag = TElASN1CustomTag.op_Implicit(FOpTag);
				// The operation must have exactly two fields, the object name and the attribute
				// list, and its tag byte (FCode, set by DoLoad) must be 100. Any other operation
				// is rejected as code 82.
				if ((opTag.Count != 2) || (FCode != 100))
				{
					throw new EElLDAPSClientError(82, "Wrong message content");
				}

				TElASN1ConstrainedTag vs;

				TElASN1SimpleTag NameTag = TElASN1CustomTag.op_Implicit(opTag.GetField(0));
				vs = TElASN1CustomTag.op_Implicit(opTag.GetField(1));
				FObjectName = SBUtils.__Global.StringOfBytes(NameTag.Content);

				FAttributes = new SBLists.ArrayList();
				TElASN1ConstrainedTag v;
				for (int i = 0, loopTo = vs.Count - 1; i <= loopTo; i++)
				{
					v = TElASN1CustomTag.op_Implicit(vs.GetField(i));
					// Each element of the attribute list is checked by the TElLDAPPartialAttribute
					// constructor, so one malformed attribute makes the whole entry fail.
					Attr = new TElLDAPPartialAttribute(ref v);
					FAttributes.Add(Attr);
				}
			}
			catch (Exception ex)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSClientError(81, "Internal error: %s", ex.Message);
			}
		}

		public override void Destroy()
		{
			// FAttributes stays null when construction stopped before the list was created, and
			// the attributes are freed only when it exists.
			if (FAttributes != null)
			{
				TElLDAPPartialAttribute Attr;

				for (int i = 0, loopTo = FAttributes.Count - 1; i <= loopTo; i++)
				{
					Attr = FAttributes[i] as TElLDAPPartialAttribute;
					object TempObj = Attr;
					SBUtils.__Global.FreeAndNil(ref TempObj);
					Attr = (TElLDAPPartialAttribute)TempObj;
				}

				SBUtils.__Global.SetLength(ref FObjectName, 0);
				FObjectName = "";

				object TempObj2 = FAttributes;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
				FAttributes = (SBLists.ArrayList)TempObj2;
			}

			base.Destroy();
		}
	}

	/// <summary>
	/// LDAP protocol message. 
	/// </summary>
	public class TElLDAPMessage : TSBDisposableBase
	{
		protected internal int FMessageID;
		/// <summary>
		/// Tag byte of the operation node. It is -1 until a message is loaded, or the value given
		/// to the building constructor.
		/// </summary>
		protected internal int FCode;
		/// <summary>
		/// When a message is loaded, this is a container whose single field is the message
		/// SEQUENCE. When a message is built, this node is itself that SEQUENCE.
		/// </summary>
		protected internal TElASN1ConstrainedTag FRootTag;
		/// <summary>
		/// Points into FRootTag's tree: field 1 of the message SEQUENCE.
		/// </summary>
		protected internal TElASN1CustomTag FOpTag;

		/// <summary>
		/// Loads a LDAP message from an input buffer.
		/// </summary>
		protected internal void LoadFromBuffer(ref byte[] Buf, int StartIndex, int Size)
		{
			TElLDAPMessage _this = this;
			// The raw input is traced only when a global Dumper exists and its level is not
			// ddlNone.
			if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSCore", "TElLDAPMessage", "LoadFromBuffer", "Buf:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSCore", "TElLDAPMessage", "LoadFromBuffer", Buf, StartIndex, Size);
			}

			// If FRootTag cannot parse the bytes, the error is code 82. Otherwise DoLoad validates
			// the tree it produced.
			if (FRootTag.LoadFromBuffer(Buf, StartIndex, Size))
			{
				_this.DoLoad();
			}
			else
			{
				throw new EElLDAPSClientError(82, "Wrong message content");
			}
		}
		private void DoLoad()
		{
			try
			{
				// After parsing, the root container must hold exactly one field, and that field
				// must be a SEQUENCE (0x30).
				if ((FRootTag.Count != 1) || (!FRootTag.GetField(0).CheckType(0x30, true)))
				{
					throw new EElLDAPSClientError(82, "Wrong message content");
				}

				TElASN1ConstrainedTag MessageTag = TElASN1CustomTag.op_Implicit(FRootTag.GetField(0));
				TElASN1SimpleTag IDTag;
				// The envelope has two or three fields: the message ID, the operation, and an
				// optional third field that is not read here.
				if ((!(MessageTag.Count >= 2 && MessageTag.Count <= 3)))
				{
					throw new EElLDAPSClientError(82, "Wrong message content");
				}

				IDTag = TElASN1CustomTag.op_Implicit(MessageTag.GetField(0));
				FOpTag = MessageTag.GetField(1);

				if ((IDTag != null) && (FOpTag != null))
				{
					FMessageID = SBASN1Tree.__Global.ASN1ReadInteger(IDTag);
					// The operation node's own tag byte identifies the message kind; subclasses
					// compare FCode against it, as the search entry does with 100.
					FCode = FOpTag.TagId;
				}
				else
				{
					throw new EElLDAPSClientError(82, "Wrong message content");
				}
			}
			catch (Exception ex)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSClientError(81, "Internal error: %s", ex.Message);
			}
		}

		public TElLDAPMessage() : base()
		{
			try
			{
				FMessageID = 0;
				FCode = -1;
				FRootTag = TElASN1ConstrainedTag.CreateInstance();
			}
			catch (Exception ex)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSClientError(81, "Internal error: %s", ex.Message);
			}
		}

		/// <summary>
		/// Used for outgoing messages. The root node itself becomes the envelope SEQUENCE, with the
		/// message ID as an INTEGER (0x02) in field 0; subclasses then append the operation as
		/// field 1.
		/// </summary>
		public TElLDAPMessage(int MessageID, int Code) : base()
		{
			try
			{
				FRootTag = TElASN1ConstrainedTag.CreateInstance();
				FRootTag.TagId = 0x30;
				// AddField returns the new field's index. false adds a simple node and true adds a
				// constructed one, which is why the result is treated here as a TElASN1SimpleTag.
				TElASN1SimpleTag intTag = TElASN1CustomTag.op_Implicit(FRootTag.GetField(FRootTag.AddField(false)));
				intTag.TagId = 0x02;
				SBASN1Tree.__Global.ASN1WriteInteger(intTag, MessageID);
				FMessageID = MessageID;
				FCode = Code;
			}
			catch (Exception ex)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSClientError(81, "Internal error: %s", ex.Message);
			}
		}

		public override void Destroy()
		{
			object TempObj = FRootTag;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FRootTag = (TElASN1ConstrainedTag)TempObj;
			base.Destroy();
		}

		/// <summary>
		/// Saves the LDAP message to an output buffer.
		/// </summary>
		/// <param name="Buf">The output buffer.</param>
		/// <param name="StartIndex">Start index.</param>
		/// <param name="Size">The data size.</param>
		public void SaveToBuffer(ref byte[] Buf, int StartIndex, ref int Size)
		{
			try
			{
				// Serializes the whole tree under FRootTag, including every field added by
				// subclasses. Failures are handled the same way as in the parsing code.
				FRootTag.SaveToBuffer(ref Buf, StartIndex, ref Size);
			}
			catch (Exception ex)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSClientError(81, "Internal error: %s", ex.Message);
			}
		}
		/// <summary>
		/// The message operation code.
		/// </summary>
		public int Code
		{
			get
			{
				return FCode;
			}
		}

		/// <summary>
		/// The message ID.
		/// </summary>
		public int ID
		{
			get
			{
				return FMessageID;
			}
		}
	}

	/// <summary>
	/// Represents a single attribute value in 
	/// <see cref="TElLDAPPartialAttribute">TElLDAPPartialAttribute</see>.
	/// </summary>
	public class TElLDAPAttributeValue : TSBDisposableBase
	{
		private byte[] FValue;

		/// <summary>
		/// The attribute value.
		/// </summary>
		public byte[] Value
		{
			get
			{
				return FValue;
			}
		}

		public TElLDAPAttributeValue(byte[] Value) : base()
		{
			// Stores the result of CloneArray rather than the reference that was passed in.
			FValue = SBUtils.__Global.CloneArray(Value);
		}

		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FValue);
			base.Destroy();
		}

		/// <summary>
		/// Returns the attribute value as text.
		/// </summary>
		public override string ToString()
		{
			string _result;

			// Decodes the stored bytes as UTF-8.
			_result = SBStrUtils.__Global.UTF8ToStr(FValue);

			return _result;
		}

	}

	/// <summary>
	/// Error in LDAPv3 client.
	/// </summary>
	public class EElLDAPSClientError : EZalreNoError
	{

		/// <summary>
		/// This file raises code 82 for malformed message content and code 81 for wrapped internal
		/// failures.
		/// </summary>
		public EElLDAPSClientError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage) { }

		public EElLDAPSClientError(int AErrorCode, int ASupplErrorCode, string AMessage) : base(AErrorCode, ASupplErrorCode, AMessage) { }

		public EElLDAPSClientError(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1) { }

		public EElLDAPSClientError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1) { }

    }

	/// <summary>
	/// LDAP search message sent to LDAP server in the SearchRequest operation.
	/// </summary>
    /// <remarks>
    /// This class encapsulates the SearchRequest LDAPv3 message used to initiate 
	/// a search for specific directory objects in the LDAPS server.
    /// </remarks>
	public class TElLDAPSearchMessage : TElLDAPMessage
	{

		private TElASN1ConstrainedTag FFilterTag;

		/// <summary>
		/// Creates a new instance of the search message.
		/// </summary>
		/// <param name="MessageID">The ID of the message.</param>
		/// <param name="BaseDN">Base DN to search.</param>
		/// <param name="Scope">Scope of the search.</param>
		/// <param name="Filter">Filter to use in the search.</param>
		/// <param name="Attrs">Attributes to retrieve.</param>
		/// <param name="AttrsOnly">Retrieve attrtibutes only.</param>
		public TElLDAPSearchMessage(int MessageID, string BaseDN, TSBLDAPScope Scope, string Filter, string[] Attrs, bool AttrsOnly) : base(MessageID, 99)
		{

			try
			{
				// The operation is added as field 1 of the envelope, after the ID that the base
				// constructor added.
				FOpTag = FRootTag.GetField(FRootTag.AddField(true));
				TElASN1ConstrainedTag ct;
				TElASN1ConstrainedTag ft;
				TElASN1SimpleTag st;
				int i;
				byte[] Val;

				ct = TElASN1CustomTag.op_Implicit(FOpTag);
				// Matches the 99 passed to the base constructor as Code.
				ct.TagId = 99;
				// Base DN
				st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
				st.TagId = 0x04;
				st.Content = SBStrUtils.__Global.StrToUTF8(BaseDN);
				// Scope
				st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
				// Scope is written as 0, 1 or 2 for base, one level and subtree; the tag byte is
				// then set to 0x0A.
				switch (Scope)
				{
                    case TSBLDAPScope.scBase:
                        SBASN1Tree.__Global.ASN1WriteInteger(st, 0);
						break;
                    case TSBLDAPScope.scOneLevel:
                        SBASN1Tree.__Global.ASN1WriteInteger(st, 1);
						break;
                    case TSBLDAPScope.scSubTree:
                        SBASN1Tree.__Global.ASN1WriteInteger(st, 2);
						break;
				}
				st.TagId = 0x0A;
				// deref
				st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
				// Dereferencing, size limit and time limit are all written as 0.
				SBASN1Tree.__Global.ASN1WriteInteger(st, 0);
				st.TagId = 0x0A;
				// size limit, time limit
				st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
				st.TagId = 0x02;
				SBASN1Tree.__Global.ASN1WriteInteger(st, 0);
				st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
				st.TagId = 0x02;
				SBASN1Tree.__Global.ASN1WriteInteger(st, 0);
				// attrs only
				st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
				st.TagId = 0x02;
				SBASN1Tree.__Global.ASN1WriteBoolean(st, AttrsOnly);

				// filter
				if ((SBStrUtils.__Global.StringIsEmpty(Filter)))
				{
					// An empty filter is replaced by "(objectclass=*)", which PutSimpleFilter
					// encodes as a single presence term.
					Filter = "(objectclass=*)";
				}

				ft = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(true)));
				// PutFilterList adds each top-level term as a child of this node, which is tagged
				// 160 like an '&' group. "(cn=a)" therefore ends up as one equality term inside
				// it.
				ft.TagId = 160;

				FFilterTag = ft;

				// The filter string "---" leaves the container empty, and FilterTag exposes that
				// node so it can be filled directly.
				if (!SBStrUtils.__Global.StringEquals(Filter, "---"))
				{
					__Global.PutFilterList(ref ft, Filter);
				}


				// attribute list
                TElASN1ConstrainedTag TagUsedForAssignment1 = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(true)));
                TagUsedForAssignment1.TagId = 0x30;
                ct = TagUsedForAssignment1;
                
				if ((Attrs != null))
				{
					for (i = 0; i < Attrs.Length; i++)
					{
						st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
						st.TagId = 0x04;
						// Attribute names are encoded with BytesOfString, whereas the base DN uses
						// UTF-8.
						Val = SBUtils.__Global.BytesOfString(Attrs[i]);
						st.Content = Val;
						SBUtils.__Global.ReleaseArray(ref Val);
					}
				}
			}
			catch (EElLDAPSFilterError)
			{
				throw;
			}
			catch (Exception ex)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSClientError(81, "Internal error: %s", ex.Message);
			}
		}

		public override void Destroy()
		{
			// FFilterTag is a node inside FRootTag's tree, so nothing beyond base.Destroy runs
			// here.
			base.Destroy();
		}

		/// <summary>
		/// The filter tag.
		/// </summary>
		public TElASN1ConstrainedTag FilterTag
		{
			get
			{
				return FFilterTag;
			}
		}
	}

	/// <summary>
	/// LDAP utilities.
	/// </summary>
	public class __Global
	{
		/// <summary>
		/// Encodes a single "type op value" term and appends it to Tag. Examples: "cn=John" gives
		/// tag 163, "cn&gt;=5" gives 165 with type "cn" and value "5", "cn=*" gives 135, and
		/// "cn=Jo*n" is passed to PutSubstringFilter with tag 164.
		/// </summary>
		public static void PutSimpleFilter(ref TElASN1ConstrainedTag Tag, string s)
		{
		    TElASN1ConstrainedTag ct;
		    TElASN1SimpleTag st;

		    int Pos = SBStrUtils.__Global.StringIndexOf(s, '=');
			if (Pos < 0)
			{
				throw new EElLDAPSFilterError("Invalid filter string");
			}

			// Value is everything after the first '=', so "a=b=c" gives the value "b=c".
			string Value = SBStrUtils.__Global.StringSubstring(s, Pos + 1, (s != null ? s.Length : 0) - Pos - 1);
			Pos -= 1;
			string Type_;
			// Pos now points to the character before '='. If that character is one of < > ~ :, it
			// is the operator and is left out of the type; "cn>=5" gives "cn", and "cn=x" also
			// gives "cn".
			if (s[Pos] == '<' || s[Pos] == '>' || s[Pos] == '~' || s[Pos] == ':')
			{
				Type_ = SBStrUtils.__Global.StringSubstring(s, 0, Pos - 0);
			}
			else
			{
				Type_ = SBStrUtils.__Global.StringSubstring(s, 0, Pos - 0 + 1);
			}

			// A missing type or value, as in "=x" or "cn=", is reported as a filter error.
			if (Type_ == "" || Value == "")
			{
				throw new EElLDAPSFilterError("Invalid filter string");
			}

			int TagId;
			switch (s[Pos])
			{
				case '<':
					TagId = 166;
					break;

				case '>':
					TagId = 165;
					break;

				case '~':
					TagId = 168;
					break;

				case ':':
					throw new EElLDAPSFilterError("Not implemented");

				default:
					// A value of exactly "*" is a presence test: a single simple tag (135) whose
					// content is the type name, with no value node.
					if (Value == "*")
					{
						try
						{
							TagId = 135;
							st = TElASN1CustomTag.op_Implicit(Tag.GetField(Tag.AddField(false)));
							st.TagId = (byte)TagId;
							st.Content = SBUtils.__Global.BytesOfString(Type_);
						}
						catch (Exception ex)
						{
							if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
							{
								throw;
							}
							throw new EElLDAPSFilterError("Internal error: %s" + ex.Message);
						}

					}
					else if (SBStrUtils.__Global.StringIndexOf(Value, '*') < 0)
					{
						TagId = 163;
					}
					else
					{
						TagId = 164;
						PutSubstringFilter(ref Tag, TagId, Type_, Value);
					}

					break;
			}

			// The four two-part kinds share one layout: a constructed node holding the type as an
			// octet string (0x04) and then the value as a UTF-8 octet string.
			if ((TagId == 166 || TagId == 165 || TagId == 168 || TagId == 163))
			{
				try
				{
					ct = TElASN1CustomTag.op_Implicit(Tag.GetField(Tag.AddField(true)));
					ct.TagId = (byte)TagId;
					st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
					st.TagId = 0x04;
					st.Content = SBUtils.__Global.BytesOfString(Type_);
					st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
					st.TagId = 0x04;
					st.Content = SBStrUtils.__Global.StrToUTF8(Value);
				}
				catch (Exception ex)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
					{
						throw;
					}
					throw new EElLDAPSFilterError("Internal error: %s" + ex.Message);
				}

			}

			Type_ = "";
			Value = "";
		}

		/// <summary>
		/// Appends a constructed node tagged TagId that holds the type name and then a SEQUENCE of
		/// pieces. The pieces come from SplitValue: the first piece gets 128 when it is not a star,
		/// a piece in the middle gets 129, and the last piece gets 130. Example: "Jo*n" splits into
		/// "Jo","*","n" and gives 128 "Jo" followed by 130 "n".
		/// </summary>
		public static void PutSubstringFilter(ref TElASN1ConstrainedTag Tag, int TagId, string Type_, string Value)
        {
            TElASN1ConstrainedTag ct, ctl;
            TElASN1SimpleTag st;
            SBStringList.TElStringList List = default;

            try
			{
				ct = TElASN1CustomTag.op_Implicit(Tag.GetField(Tag.AddField(true)));
				ct.TagId = (byte)TagId;
				st = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(false)));
				st.TagId = 0x04;
				st.Content = SBUtils.__Global.BytesOfString(Type_);
				ctl = TElASN1CustomTag.op_Implicit(ct.GetField(ct.AddField(true)));
				ctl.TagId = 0x30;
                string LastSubstr;
                try
                {
                    List = new SBStringList.TElStringList();
                    SplitValue(ref List, Value);

                    LastSubstr = "";
                    for (int i = 0; i < List.Count; i++)
                    {
                        if (List[i] == "*")
                        {
                            // Two stars in a row, as in "a**b", add an empty middle piece (129). A
                            // single star only separates its neighbours and adds nothing.
                            if (string.Equals(LastSubstr, "*"))
                            {
                                st = TElASN1CustomTag.op_Implicit(ctl.GetField(ctl.AddField(false)));
                                st.TagId = 129;
                                st.Content = SBUtils.__Global.EmptyArray();
                            }
                        }
                        else
                        {
                            st = TElASN1CustomTag.op_Implicit(ctl.GetField(ctl.AddField(false)));
                            // Example "*Jo*" splits into "*","Jo","*". "Jo" is at index 1, which
                            // is neither the first nor the last, so it gets 129.
                            if (i == 0)
                            {
                                st.TagId = 128;
                            }
                            else if (i < List.Count - 1)
                            {
                                st.TagId = 129;
                            }
                            else
                            {
                                st.TagId = 130;
                            }

                            st.Content = SBStrUtils.__Global.StrToUTF8(List[i]);
                        }

                        LastSubstr = List[i];
                    }
                }
                finally
                {
                    // The list is freed even when encoding fails; the outer catch then handles the
                    // error.
                    object TempObj = List;
                    SBUtils.__Global.FreeAndNil(ref TempObj);
                    List = (SBStringList.TElStringList)TempObj;
                    LastSubstr = "";
                }
			}
			catch (Exception ex)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
				{
					throw;
				}
				throw new EElLDAPSFilterError("Internal error: %s" + ex.Message);
			}
		}

		/// <summary>
		/// Splits filter value with '*' signs into substrings.
		/// </summary>
		/// <param name="List">The result substrings.</param>
		/// <param name="s">The value string to split.</param>
		public static void SplitValue(ref SBStringList.TElStringList List, string s)
		{
		    int i;
		    string Sub = "";

		    int loopTo = (s?.Length ?? 0) - 1;
			for (i = 0; i <= loopTo; i++)
			{
				if (s[i] != '*')
				{
					Sub = Sub + (new string(s[i], 1));
				}
				else 
				{
					if (Sub != "")
					{
						List.Add(Sub);
						Sub = "";
					}

					List.Add("*");
                }
            }

			if (Sub != "")
			{
				List.Add(Sub);
			}

			Sub = "";
		}

		/// <summary>
		/// Describes filter list.
		/// </summary>
		/// <param name="Tag">Filter tag.</param>
		/// <param name="s">Filter string.</param>
		public static void PutFilterList(ref TElASN1ConstrainedTag Tag, string s)
		{
		    TElASN1ConstrainedTag ct;
			int i, j, l, TagId;
		    string l_s = null;

		    i = 0;
            while (i < (s != null ? s.Length : 0))
            {
                if (s[i] == '(')
                {
                    // Example: for "(&(cn=a)(sn=b))", i is 0 and j is 14, so l is 13 and l_s is
                    // "&(cn=a)(sn=b)". i then moves to j, and the next pass skips the ')'.
                    j = FindRightParen(s, i + 1);
                    l = j - i - 1;
                    l_s = SBStrUtils.__Global.StringSubstring(s, i + 1, l);
                    i = i + l + 1;
                    if (IsAlnum(l_s[0]))
                    {
                        PutSimpleFilter(ref Tag, l_s);
                    }
                    else
                    {
                        // '&', '|' and '!' map to tags 160, 161 and 162. Any other leading
                        // character is reported as a filter error.
                        switch (l_s[0])
                        {
                            case '&':
                                TagId = 160;
                                break;

                            case '|':
                                TagId = 161;
                                break;

                            case '!':
                                TagId = 162;
                                break;

                            default:
                                throw new EElLDAPSFilterError("Invalid filter string");
                        }

                        try
                        {
                            ct = TElASN1CustomTag.op_Implicit(Tag.GetField(Tag.AddField(true)));
                            ct.TagId = (byte)TagId;
                        }
                        catch (Exception ex)
                        {
                            if (SBBaseClasses.__Global.DefaultExceptionHandler(ex))
                            {
                                throw;
                            }
                            throw new EElLDAPSFilterError("Internal error: %s" + ex.Message);
                        }

                        // Dropping the operator leaves "(cn=a)(sn=b)", which the recursive call
                        // encodes as two children of ct.
                        l_s = SBStrUtils.__Global.StringRemove(l_s, 0, 1);
                        PutFilterList(ref ct, l_s);
                    }
                }
                else
                {
                    i = i + 1;
                }
            }
			SBUtils.__Global.ReleaseString(ref l_s);
		}

		/// <summary>
		/// Checks against the ASCII digit range. The letter checks below work the same way, and
		/// IsAlnum uses them to tell a simple term from an operator.
		/// </summary>
		public static bool IsDigit(char c)
		{
		    bool _result = !((byte)c < (byte)'0' || (byte)c > (byte)'9');

			return _result;
		}

		public static bool IsLower(char c)
		{
		    bool _result = !((byte)c < (byte)'a' || (byte)c > (byte)'z');

			return _result;
		}

		public static bool IsUpper(char c)
		{
		    bool _result = !((byte)c < (byte)'A' || (byte)c > (byte)'Z');

			return _result;
		}

		public static bool IsAlpha(char c)
		{
		    bool _result = IsLower(c) || IsUpper(c);

			return _result;
		}

		public static bool IsAlnum(char c)
		{
		    bool _result = IsAlpha(c) || IsDigit(c);

			return _result;
		}

		/// <summary>
		/// Returns how many bytes the length field of a message occupies, assuming the message
		/// SEQUENCE starts at Buf[0]. A Buf[1] value of 128 or less counts as one byte. Values 129
		/// to 132 mean 1 to 4 further length bytes follow, giving 2 to 5. Example: 0x30 0x82 gives
		/// 3.
		/// </summary>
		public static int GetMessageLenSize(ref byte[] Buf, int Size)
		{
			int _result = -1;

			// A first byte other than 0x30, fewer than two bytes, or a length byte above 132 is
			// reported as code 82.
			if ((Size < 2) || (Buf[0] != 0x30) || (Buf[1] > 132))
			{
				throw new EElLDAPSClientError(82, "Wrong message content");
			}

			switch (Buf[1])
			{
				case 129:
					_result = 2;
					break;

				case 130:
					_result = 3;
					break;

				case 131:
					_result = 4;
					break;

				case 132:
					_result = 5;
					break;

				default:
					if (128 >= (int)Buf[1])
					{
						_result = 1;
					}

					break;
			}

			return _result;
		}

		/// <summary>
		/// Returns the type of the message in a message buffer.
		/// </summary>
		/// <param name="Buf">The message buffer.</param>
		/// <param name="Size">The size of the buffer.</param>
		/// <returns>The type of the message.</returns>
		public static int GetMessageType(ref byte[] Buf, int Size)
		{
			int _result;

			int Ofs = 2 + GetMessageLenSize(ref Buf, Size);
			if (Size < Ofs)
			{
				throw new EElLDAPSClientError(82, "Wrong message content");
			}

			_result = Buf[Ofs];
			Ofs = Ofs + _result + 1;
			if (Size < Ofs)
			{
				throw new EElLDAPSClientError(82, "Wrong message content");
			}

			_result = Buf[Ofs];

			return _result;
		}

		/// <summary>
		/// Finds a matching right parenthesis.
		/// </summary>
		internal static int FindRightParen(string s, int Offset)
		{

			int i;

			int p = 1;
		    int loopTo = (s != null ? s.Length : 0) - 1;
			for (i = Offset; i <= loopTo; i++)
			{
				if (s[i] == '(')
				{
					p += 1;
				}
				else if (s[i] == ')')
				{
					p -= 1;
				}

				if (p == 0)
				{
					return i;
				}
			}

			throw new EElLDAPSFilterError("Invalid filter string");
		}
	}
}
