/*
 * Defines the message objects exchanged as trees of TElDCNode values, plus the static helpers that
 * turn booleans, operation kinds and certificate options into text and back. Each message class
 * reports a type ID string and overrides CustomSaveToNode and CustomLoadFromNode to write or read
 * its own child nodes. TElDCMessageFactory keeps one prototype instance per class. It reads the
 * node's "MessageType" value, picks the first prototype whose type ID matches, creates a fresh
 * message from it and loads that message from the node. Binary fields are written as
 * BinaryToString text and read back through Base16DecodeString.
 */
using System;
using SBDC;
using SBDCEnc;
using SBLists;
using SBStringList;
using SBDumper;
using SBBaseClasses;


namespace SBDC
{
	/// <summary>
	/// Static conversion helpers used by the message classes when writing and reading node text,
	/// plus a shared counter.
	/// </summary>
	public class __Global
	{
		
		/// <summary>
		/// Produces only the exact literals "true" or "false", which DCStrToBool recognises on the
		/// way back.
		/// </summary>
		public static string DCBoolToStr(bool B)
		{
			string Result = "";
			if (B)
				Result = "true";
			else
				Result = "false";
			return Result;
		}

		/// <summary>
		/// Anything other than "true" or "false" yields Def; for example, "yes" with Def = true
		/// gives true, and "yes" with Def = false gives false.
		/// </summary>
		public static bool DCStrToBool(string S, bool Def)
		{
			bool Result = false;
			if (SBStrUtils.__Global.StringEquals(S, "true"))
				Result = true;
			else if (SBStrUtils.__Global.StringEquals(S, "false"))
				Result = false;
			else
				Result = Def;
			return Result;
		}

		/// <summary>
		/// Byte form of DCBoolToStr, encoded as UTF-8; DCByteArrayToBool decodes UTF-8 and applies
		/// the same Def fallback.
		/// </summary>
		public static byte[] DCBoolToByteArray(bool B)
		{
			byte[] Result = SBStrUtils.__Global.StrToUTF8(DCBoolToStr(B));
			return Result;
		}

		public static bool DCByteArrayToBool(byte[] S, bool Def)
		{
			bool Result = DCStrToBool(SBStrUtils.__Global.UTF8ToStr(S), Def);
			return Result;
		}

		/// <summary>
		/// Byte codes 0 to 3, one per requested-certificates option.
		/// </summary>
		public static readonly byte[] SB_DC_REQUESTED_CERTIFICATES_OPTION_TO_CODE =
			new byte[] {0, 1, 2, 3};

		/// <summary>
		/// Reverse table indexed by code: 0 gives rcoNone, 1 rcoSigningOnly, 2 rcoChain, 3
		/// rcoAllAvailable; an index outside 0..3 throws IndexOutOfRangeException.
		/// </summary>
		public static readonly TSBDCRequestedCertificatesOption[] SB_DC_REQUESTED_CERTIFICATES_OPTION_FROM_CODE =
			new TSBDCRequestedCertificatesOption[] {TSBDCRequestedCertificatesOption.rcoNone, TSBDCRequestedCertificatesOption.rcoSigningOnly, TSBDCRequestedCertificatesOption.rcoChain, TSBDCRequestedCertificatesOption.rcoAllAvailable};

		/// <summary>
		/// Process-wide counter shared by every caller; TickCounter adds one per call.
		/// </summary>
		internal static long G_TickCounter = 0;

		internal static void TickCounter()
		{
			G_TickCounter++;
		}

		/// <summary>
		/// dcUnknown and any value without its own case map to "Unknown", which StrToOperationType
		/// turns back into dcUnknown.
		/// </summary>
		internal static string OperationTypeToStr(TSBDCOperation Op)
		{
			string Result = "";
			switch (Op)
			{
				case TSBDCOperation.dcRawSign:
					{
						Result = "Sign.Raw";
						break;
					}

				case TSBDCOperation.dcPKCS7Sign:
					{
						Result = "Sign.PKCS7";
						break;
					}

				default:
					{
						Result = "Unknown";
						break;
					}

			}
			return Result;
		}

		/// <summary>
		/// Both sides are lowercased before CompareStr, so the match ignores case; for example,
		/// "sign.pkcs7" gives dcPKCS7Sign and any other text gives dcUnknown.
		/// </summary>
		internal static TSBDCOperation StrToOperationType(string Op)
		{
			TSBDCOperation Result = TSBDCOperation.dcUnknown;
			if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Op), SBStrUtils.__Global.LowerCase("Sign.Raw")) == 0)
				Result = TSBDCOperation.dcRawSign;
			else if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Op), SBStrUtils.__Global.LowerCase("Sign.PKCS7")) == 0)
				Result = TSBDCOperation.dcPKCS7Sign;
			else
				Result = TSBDCOperation.dcUnknown;
			return Result;
		}

		/// <summary>
		/// The text names differ from the enum names ("Signing" for rcoSigningOnly, "All" for
		/// rcoAllAvailable), so this and StrToRequestedCertificates must be changed together.
		/// </summary>
		internal static string RequestedCertificatesToStr(TSBDCRequestedCertificatesOption Rc)
		{
			string Result = "";
			switch (Rc)
			{
				case TSBDCRequestedCertificatesOption.rcoNone:
					{
						Result = "None";
						break;
					}

				case TSBDCRequestedCertificatesOption.rcoSigningOnly:
					{
						Result = "Signing";
						break;
					}

				case TSBDCRequestedCertificatesOption.rcoChain:
					{
						Result = "Chain";
						break;
					}

				case TSBDCRequestedCertificatesOption.rcoAllAvailable:
					{
						Result = "All";
						break;
					}

				default:
					{
						Result = "Unknown";
						break;
					}

			}
			return Result;
		}

		/// <summary>
		/// Matching ignores case, and any unrecognised text, including "Unknown" from
		/// RequestedCertificatesToStr, falls back to rcoNone.
		/// </summary>
		internal static TSBDCRequestedCertificatesOption StrToRequestedCertificates(string Rc)
		{
			TSBDCRequestedCertificatesOption Result = TSBDCRequestedCertificatesOption.rcoNone;
			if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Rc), SBStrUtils.__Global.LowerCase("None")) == 0)
				Result = TSBDCRequestedCertificatesOption.rcoNone;
			else if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Rc), SBStrUtils.__Global.LowerCase("Signing")) == 0)
				Result = TSBDCRequestedCertificatesOption.rcoSigningOnly;
			else if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Rc), SBStrUtils.__Global.LowerCase("Chain")) == 0)
				Result = TSBDCRequestedCertificatesOption.rcoChain;
			else if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Rc), SBStrUtils.__Global.LowerCase("All")) == 0)
				Result = TSBDCRequestedCertificatesOption.rcoAllAvailable;
			else
				Result = TSBDCRequestedCertificatesOption.rcoNone;
			return Result;
		}
	}


	/// <summary>
	/// Raised by the message classes' Assign when the source is of another message class.
	/// </summary>
	public class EElDCMessageError : EZalreNoError
	{
		
		public EElDCMessageError(string AMessage) : base(AMessage)
		{
		}
	}


	/// <summary>
	/// Builds message objects from nodes by matching the node's message type against registered
	/// prototype instances.
	/// </summary>
	public class TElDCMessageFactory : TSBDisposableBase
	{
		
		/// <summary>
		/// Prototype message instances; they are used only for their type ID and their
		/// CreateInstance, and they are never handed out to callers.
		/// </summary>
		protected internal ArrayList FRegisteredClasses;

		/// <summary>
		/// Registration order is the search order in CreateInstance, so the first class registered
		/// for a given type ID is the one used.
		/// </summary>
		protected internal void RegisterDefaultMessageClasses()
		{
			RegisterClass(new TElDCBaseMessage());
			RegisterClass(new TElDCOperationRequestMessage());
			RegisterClass(new TElDCOperationResponseMessage());
			RegisterClass(new TElDCBatchMessage());
			RegisterClass(new TElDCMessageMDCMessage());
			RegisterClass(new TElDCUnsupportedMessage());
			RegisterClass(new TElDCErrorMessage());
			RegisterClass(new TElDCDataMessage());
			RegisterClass(new TElDCParametersMessage());
			RegisterClass(new TElDCSignatureMessage());
		}

		protected internal void UnregisterClasses()
		{
			FRegisteredClasses.Clear();
		}

		public TElDCMessageFactory() : base()
		{
			FRegisteredClasses = new ArrayList();
			RegisterDefaultMessageClasses();
		}

		/// <summary>
		/// Empties the list first, then frees the list object itself before the base teardown.
		/// </summary>
		public override void Destroy()
		{
			UnregisterClasses();
			object Classes = FRegisteredClasses;
			SBUtils.__Global.FreeAndNil(ref Classes);
			FRegisteredClasses = (ArrayList)Classes;
			base.Destroy();
		}

		/// <summary>
		/// Scans the prototypes in registration order and compares type IDs case-insensitively. For
		/// example, MessageType "message.data" matches TElDCDataMessage's "Message.Data", so a new
		/// TElDCDataMessage is created and filled from Node.
		/// </summary>
		public TElDCBaseMessage CreateInstance(TElDCNode Node)
		{
			TElDCBaseMessage Result = null;
			string S = "";
			S = Node.ReadString("MessageType", "", true);
			int LastIndex = FRegisteredClasses.Count - 1;
			int i;
			TElDCBaseMessage M = null;
			i = 0;
			// With no registered classes the loop is skipped and the unsupported-message fallback
			// below is returned.
			if (i <= LastIndex)
			{
				int EndIndex = LastIndex + 1;
				do
				{
					M = FRegisteredClasses[i] as TElDCBaseMessage;
					if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(M.GetMessageTypeID()), SBStrUtils.__Global.LowerCase(S)) == 0)
					{
						// A new object is created from the prototype, so the registered instance
						// itself is never modified by LoadFromNode.
						Result = M.CreateInstance();
						Result.LoadFromNode(Node);
						break;
					}
					i++;
				}
				while (i != EndIndex);
			}
			// The fallback is a blank TElDCUnsupportedMessage; it is not loaded from Node, so the
			// node's content is not carried into it.
			if (Result == null)
				Result = new TElDCUnsupportedMessage();
			return Result;
		}

		/// <summary>
		/// Appends without checking for duplicates; a class whose type ID is already registered is
		/// never chosen by CreateInstance.
		/// </summary>
		public void RegisterClass(TElDCBaseMessage Cls)
		{
			FRegisteredClasses.Add(Cls);
		}
	}


	/// <summary>
	/// Placeholder message with no fields of its own; the factory returns it when a node's message
	/// type matches no registered class.
	/// </summary>
	public class TElDCUnsupportedMessage : TElDCBaseMessage
	{
		
		protected internal override string GetMessageTypeID()
		{
			string Result = "Message.Unsupported";
			return Result;
		}

		protected internal override void CustomSaveToNode(TElDCNode Node)
		{
		}

		protected internal override void CustomLoadFromNode(TElDCNode Node)
		{
		}

		public TElDCUnsupportedMessage() : base()
		{
		}

		/// <summary>
		/// Every message class follows the same Assign pattern: reject a source of another class,
		/// copy the base state, then copy the class's own fields.
		/// </summary>
		public override void Assign(TElDCBaseMessage Source)
		{
			if (!(Source is TElDCUnsupportedMessage))
				throw new EElDCMessageError("Bad object type");
			base.Assign(Source);
		}

		public override TElDCBaseMessage CreateInstance()
		{
			TElDCBaseMessage Result = new TElDCUnsupportedMessage();
			return Result;
		}

		/// <summary>
		/// Clone is a new instance plus Assign, so it copies exactly what Assign copies.
		/// </summary>
		public override TElDCBaseMessage Clone()
		{
			TElDCBaseMessage Result = new TElDCUnsupportedMessage();
			Result.Assign(this);
			return Result;
		}
	}


	/// <summary>
	/// Carries a target ID string and a binary MDC value.
	/// </summary>
	public class TElDCMessageMDCMessage : TElDCBaseMessage
	{
		
		protected internal string FTargetID;
		protected internal byte[] FMDC;

		protected internal override string GetMessageTypeID()
		{
			string Result = "Message.MDC";
			return Result;
		}

		/// <summary>
		/// The debug output is produced only when a dumper exists and is enabled; the node gets
		/// "Target" and the MDC as BinaryToString text.
		/// </summary>
		protected internal override void CustomSaveToNode(TElDCNode Node)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCMessageMDCMessage", "CustomSaveToNode", "TargetID: " + FTargetID);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCMessageMDCMessage", "CustomSaveToNode", "MDC: " + SBUtils.__Global.BinaryToString(FMDC));
			}
			Node.AddNode("Target", FTargetID);
			Node.AddNode("MDC", SBUtils.__Global.BinaryToString(FMDC));
		}

		/// <summary>
		/// The debug output reads the node a second time; the fields are then set from the same
		/// children, and missing children give "" and the result of decoding "".
		/// </summary>
		protected internal override void CustomLoadFromNode(TElDCNode Node)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCMessageMDCMessage", "CustomLoadFromNode", "TargetID: " + Node.ReadString("Target", "", false));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCMessageMDCMessage", "CustomLoadFromNode", "MDC: " + Node.ReadString("MDC", "", false));
			}
			FTargetID = Node.ReadString("Target", "", false);
			// Text written by BinaryToString on save is read back with Base16DecodeString, so
			// those two encodings must stay compatible.
			FMDC = SBEncoding.__Global.Base16DecodeString(Node.ReadString("MDC", "", false));
		}

		/// <summary>
		/// The value is passed through CloneArray and the result is stored, rather than the
		/// caller's reference being kept directly.
		/// </summary>
		protected internal void SetMDC(byte[] Value)
		{
			FMDC = SBUtils.__Global.CloneArray((byte[])Value);
		}

		public TElDCMessageMDCMessage() : base()
		{
			FMDC = new byte[0];
			FTargetID = "";
		}

		/// <summary>
		/// The target ID is copied as a string reference and the MDC through CloneArray.
		/// </summary>
		public override void Assign(TElDCBaseMessage Source)
		{
			if (!(Source is TElDCMessageMDCMessage))
				throw new EElDCMessageError("Bad object type");
			base.Assign(Source);
			FTargetID = ((TElDCMessageMDCMessage)Source).FTargetID;
			FMDC = SBUtils.__Global.CloneArray((byte[])((TElDCMessageMDCMessage)Source).FMDC);
		}

		public override TElDCBaseMessage CreateInstance()
		{
			TElDCBaseMessage Result = new TElDCMessageMDCMessage();
			return Result;
		}

		public override TElDCBaseMessage Clone()
		{
			TElDCBaseMessage Result = new TElDCMessageMDCMessage();
			Result.Assign(this);
			return Result;
		}

		public string TargetID
		{
			get
			{
				return FTargetID;
			}
			set
			{
				FTargetID = value;
			}
		}

		public byte[] MDC
		{
			get
			{
				return FMDC;
			}
			set
			{
				SetMDC(value);
			}
		}
	}


	/// <summary>
	/// Carries a binary data value and a data ID string, written as the "Data" and "DataID"
	/// children.
	/// </summary>
	public class TElDCDataMessage : TElDCBaseMessage
	{
		
		protected internal byte[] FData;
		protected internal string FDataID;

		protected internal override string GetMessageTypeID()
		{
			string Result = "Message.Data";
			return Result;
		}

		protected internal override void CustomSaveToNode(TElDCNode Node)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCDataMessage", "CustomSaveToNode", "Data: " + SBUtils.__Global.BinaryToString(FData));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCDataMessage", "CustomSaveToNode", "DataID: " + FDataID);
			}
			Node.AddNode("Data", SBUtils.__Global.BinaryToString(FData));
			Node.AddNode("DataID", FDataID);
		}

		/// <summary>
		/// Missing children give an empty DataID and the decoding of "" for Data.
		/// </summary>
		protected internal override void CustomLoadFromNode(TElDCNode Node)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCDataMessage", "CustomLoadFromNode", "Data: " + Node.ReadString("Data", "", false));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCDataMessage", "CustomLoadFromNode", "DataID: " + Node.ReadString("DataID", "", false));
			}
			FData = SBEncoding.__Global.Base16DecodeString(Node.ReadString("Data", "", false));
			FDataID = Node.ReadString("DataID", "", false);
		}

		/// <summary>
		/// The setter goes through CloneArray, like SetMDC.
		/// </summary>
		protected internal void SetData(byte[] Value)
		{
			FData = SBUtils.__Global.CloneArray((byte[])Value);
		}

		public TElDCDataMessage() : base()
		{
			FData = new byte[0];
			FDataID = "";
		}

		public override void Assign(TElDCBaseMessage Source)
		{
			if (!(Source is TElDCDataMessage))
				throw new EElDCMessageError("Bad object type");
			base.Assign(Source);
			FData = SBUtils.__Global.CloneArray((byte[])((TElDCDataMessage)Source).FData);
			FDataID = ((TElDCDataMessage)Source).FDataID;
		}

		public override TElDCBaseMessage CreateInstance()
		{
			TElDCBaseMessage Result = new TElDCDataMessage();
			return Result;
		}

		public override TElDCBaseMessage Clone()
		{
			TElDCBaseMessage Result = new TElDCDataMessage();
			Result.Assign(this);
			return Result;
		}

		public byte[] Data
		{
			get
			{
				return FData;
			}
			set
			{
				SetData(value);
			}
		}
	}


	/// <summary>
	/// A message with no fields of its own; it saves and loads nothing beyond what the base class
	/// handles.
	/// </summary>
	public class TElDCParametersMessage : TElDCBaseMessage
	{
		
		protected internal override string GetMessageTypeID()
		{
			string Result = "Message.Pars";
			return Result;
		}

		protected internal override void CustomSaveToNode(TElDCNode Node)
		{
		}

		protected internal override void CustomLoadFromNode(TElDCNode Node)
		{
		}

		public TElDCParametersMessage() : base()
		{
		}

		public override void Destroy()
		{
			base.Destroy();
		}

		public override void Assign(TElDCBaseMessage Source)
		{
			if (!(Source is TElDCParametersMessage))
				throw new EElDCMessageError("Bad object type");
			base.Assign(Source);
		}

		public override TElDCBaseMessage CreateInstance()
		{
			TElDCBaseMessage Result = new TElDCParametersMessage();
			return Result;
		}

		public override TElDCBaseMessage Clone()
		{
			TElDCBaseMessage Result = new TElDCParametersMessage();
			Result.Assign(this);
			return Result;
		}
	}


	/// <summary>
	/// Carries a signature value, its type name, a list of signature parameters and a list of
	/// target strings.
	/// </summary>
	public class TElDCSignatureMessage : TElDCBaseMessage
	{
		
		/// <summary>
		/// Both string lists are created in the constructor, owned by this message and freed in
		/// Destroy.
		/// </summary>
		protected internal TElStringList FTargets;
		protected internal string FSignatureType;
		protected internal byte[] FSignature;
		protected internal TElStringList FSignatureParams;

		protected internal override string GetMessageTypeID()
		{
			string Result = "Message.Sig";
			return Result;
		}

		/// <summary>
		/// The debug section logs each parameter and each target on its own line after the counts;
		/// the node then gets two plain children and two list children.
		/// </summary>
		protected internal override void CustomSaveToNode(TElDCNode Node)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomSaveToNode", "SignatureType: " + FSignatureType);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomSaveToNode", "Signature: " + SBUtils.__Global.BinaryToString(FSignature));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomSaveToNode", "SignatureParams: " + SBStrUtils.__Global.IntToStr(FSignatureParams.Count));
				int LastIndex = FSignatureParams.Count - 1;
				int i;
				i = 0;
				if (i <= LastIndex)
				{
					int EndIndex = LastIndex + 1;
					do
					{
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomSaveToNode", FSignatureParams[i]);
						i++;
					}
					while (i != EndIndex);
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomSaveToNode", "Targets: " + SBStrUtils.__Global.IntToStr(FTargets.Count));
				LastIndex = FTargets.Count - 1;
				i = 0;
				if (i <= LastIndex)
				{
					int EndIndex2 = LastIndex + 1;
					do
					{
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomSaveToNode", FTargets[i]);
						i++;
					}
					while (i != EndIndex2);
				}
			}
			Node.AddNode("SigType", FSignatureType);
			Node.AddNode("SigValue", SBUtils.__Global.BinaryToString(FSignature));
			// Each list is written as one child holding one item node per string, named "Param" or
			// "Target".
			Node.AddNode("SigParams", FSignatureParams, "Param");
			Node.AddNode("Targets", FTargets, "Target");
		}

		/// <summary>
		/// Unlike the other messages, debug output here comes after loading, so the counts and
		/// items logged are the values now held.
		/// </summary>
		protected internal override void CustomLoadFromNode(TElDCNode Node)
		{
			// Targets is emptied before reading, so a node without "Targets" leaves the list
			// empty.
			FTargets.Clear();
			FSignatureType = Node.ReadString("SigType", "", false);
			FSignature = SBEncoding.__Global.Base16DecodeString(Node.ReadString("SigValue", "", false));
			Node.ReadStringList("SigParams", FSignatureParams, false);
			Node.ReadStringList("Targets", FTargets, false);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomLoadFromNode", "SignatureType: " + FSignatureType);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomLoadFromNode", "Signature: " + SBUtils.__Global.BinaryToString(FSignature));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomLoadFromNode", "SignatureParams: " + SBStrUtils.__Global.IntToStr(FSignatureParams.Count));
				int LastIndex = FSignatureParams.Count - 1;
				int i;
				i = 0;
				if (i <= LastIndex)
				{
					int EndIndex = LastIndex + 1;
					do
					{
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomLoadFromNode", FSignatureParams[i]);
						i++;
					}
					while (i != EndIndex);
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomLoadFromNode", "Targets: " + SBStrUtils.__Global.IntToStr(FTargets.Count));
				LastIndex = FTargets.Count - 1;
				i = 0;
				if (i <= LastIndex)
				{
					int EndIndex2 = LastIndex + 1;
					do
					{
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCSignatureMessage", "CustomLoadFromNode", FTargets[i]);
						i++;
					}
					while (i != EndIndex2);
				}
			}
		}

		public TElDCSignatureMessage() : base()
		{
			FTargets = new TElStringList();
			FSignatureType = "";
			FSignature = new byte[0];
			FSignatureParams = new TElStringList();
		}

		/// <summary>
		/// Frees both owned lists and sets the fields to null; the Targets and SignatureParams
		/// properties return null afterwards.
		/// </summary>
		public override void Destroy()
		{
			object ListObject = FTargets;
			SBUtils.__Global.FreeAndNil(ref ListObject);
			FTargets = (TElStringList)ListObject;
			ListObject = FSignatureParams;
			SBUtils.__Global.FreeAndNil(ref ListObject);
			FSignatureParams = (TElStringList)ListObject;
			base.Destroy();
		}

		/// <summary>
		/// The lists are filled through their own Assign, so the list objects owned by this message
		/// stay the same instances and only their contents change.
		/// </summary>
		public override void Assign(TElDCBaseMessage Source)
		{
			if (!(Source is TElDCSignatureMessage))
				throw new EElDCMessageError("Bad object type");
			base.Assign(Source);
			FTargets.Assign(((TElDCSignatureMessage)Source).Targets);
			FSignatureType = ((TElDCSignatureMessage)Source).SignatureType;
			FSignature = SBUtils.__Global.CloneArray((byte[])((TElDCSignatureMessage)Source).Signature);
			FSignatureParams.Assign(((TElDCSignatureMessage)Source).SignatureParams);
		}

		public override TElDCBaseMessage CreateInstance()
		{
			TElDCBaseMessage Result = new TElDCSignatureMessage();
			return Result;
		}

		public override TElDCBaseMessage Clone()
		{
			TElDCBaseMessage Result = new TElDCSignatureMessage();
			Result.Assign(this);
			return Result;
		}

		/// <summary>
		/// Read-only: callers change the owned list's contents, not the list object.
		/// </summary>
		public TElStringList Targets
		{
			get
			{
				return FTargets;
			}
		}

		public string SignatureType
		{
			get
			{
				return FSignatureType;
			}
			set
			{
				FSignatureType = value;
			}
		}

		/// <summary>
		/// The setter stores the given array directly, whereas Data and MDC go through CloneArray.
		/// </summary>
		public byte[] Signature
		{
			get
			{
				return FSignature;
			}
			set
			{
				FSignature = value;
			}
		}

		public TElStringList SignatureParams
		{
			get
			{
				return FSignatureParams;
			}
		}
	}


	/// <summary>
	/// Error type declared for asynchronous state failures; nothing in this document raises it.
	/// </summary>
	public class EElDCAsyncStateError : EZalreNoError
	{
		
		public EElDCAsyncStateError(string AMessage) : base(AMessage)
		{
		}
	}
}
