/*
 * Defines the operation request message: what to do (the operation kind and ID), the source bytes,
 * the hash algorithm bytes, which certificates to return, signing-certificate name details and a
 * transaction ID. Saving writes each field as a named child of a TElDCNode, using the text helpers
 * in SBDC.__Global for the enum fields and BinaryToString for the byte arrays. Loading reads the
 * same children back, using Base16DecodeString for the byte arrays and defaults for missing
 * entries. Assign and Clone copy every field, and Destroy releases the strings and arrays and
 * frees the owned RDN object.
 */
using System;
using SBDC;
using SBDCEnc;
using SBStrUtils;
using SBUtils;
using SBDumper;
using SBRDN;


namespace SBDC
{
	/// <summary>
	/// Registered with the message factory under the type ID "Message.OperationRequest".
	/// </summary>
	public class TElDCOperationRequestMessage : TElDCBaseMessage
	{
		
		protected internal TSBDCOperation FOperation;
		protected internal string FOperationID;
		protected internal byte[] FSource;
		protected internal byte[] FHashAlgorithm;
		protected internal TSBDCRequestedCertificatesOption FRequestedCertificates;
		/// <summary>
		/// Created in the constructor and owned by this message; it is filled in place by loading
		/// and by Assign, and freed in Destroy.
		/// </summary>
		protected internal TElRelativeDistinguishedName FSigningCertInfo;
		protected internal string FTransactionID;

		protected internal override String GetMessageTypeID()
		{
			String Result = "Message.OperationRequest";
			return Result;
		}

		/// <summary>
		/// Debug output runs only when a dumper is set and enabled; the signing-certificate info is
		/// not included in it, though it is written to the node.
		/// </summary>
		protected internal override void CustomSaveToNode(TElDCNode Node)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomSaveToNode", "Operation: " + __Global.OperationTypeToStr(FOperation));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomSaveToNode", "OperationID: " + FOperationID);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomSaveToNode", "Source: " + SBUtils.__Global.BinaryToString(FSource));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomSaveToNode", "HashAlgorithm: " + SBUtils.__Global.BinaryToString(FHashAlgorithm));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomSaveToNode", "RequestedCertificates: " + __Global.RequestedCertificatesToStr(FRequestedCertificates));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomSaveToNode", "TransactionID: " + FTransactionID);
			}
			// The enum fields are written as their text names, so a value without a name, such as
			// dcUnknown, is written as "Unknown".
			Node.AddNode("Operation", __Global.OperationTypeToStr(FOperation));
			Node.AddNode("OperationID", FOperationID);
			Node.AddNode("Source", SBUtils.__Global.BinaryToString(FSource));
			Node.AddNode("HashAlgorithm", SBUtils.__Global.BinaryToString(FHashAlgorithm));
			Node.AddNode("RequestedCerts", __Global.RequestedCertificatesToStr(FRequestedCertificates));
			// The RDN is written as a child with one item node per element, named "Element".
			Node.AddNode("SigningCertInfo", FSigningCertInfo, "Element");
			Node.AddNode("TrID", FTransactionID);
		}

		/// <summary>
		/// Each field is reset from the node, so any previous state is replaced, with defaults for
		/// missing children.
		/// </summary>
		protected internal override void CustomLoadFromNode(TElDCNode Node)
		{
			String ST = "";
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlDisabled)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomLoadFromNode", "Operation: " + Node.ReadString("Operation", "Unknown", false));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomLoadFromNode", "OperationID: " + Node.ReadString("OperationID", "", false));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomLoadFromNode", "Source: " + Node.ReadString("Source", "", false));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomLoadFromNode", "HashAlgorithm: " + Node.ReadString("HashAlgorithm", "", false));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomLoadFromNode", "RequestedCertificates: " + Node.ReadString("RequestedCerts", "None", false));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Base", "SBDC", "TElDCOperationRequestMessage", "CustomLoadFromNode", "TransactionID: " + Node.ReadString("TrID", "", false));
			}
			ST = Node.ReadString("Operation", "Unknown", false);
			// A missing "Operation" child reads as "Unknown", which maps to dcUnknown.
			FOperation = __Global.StrToOperationType(ST);
			FOperationID = Node.ReadString("OperationID", "", false);
			ST = Node.ReadString("Source", "", false);
			FSource = SBEncoding.__Global.Base16DecodeString(ST);
			ST = Node.ReadString("HashAlgorithm", "", false);
			FHashAlgorithm = SBEncoding.__Global.Base16DecodeString(ST);
			// A missing "RequestedCerts" child reads as "None" and yields rcoNone, so a loaded
			// request can differ from a newly constructed one, which starts with rcoSigningOnly.
			FRequestedCertificates = __Global.StrToRequestedCertificates(Node.ReadString("RequestedCerts", "None", false));
			// Fills the existing FSigningCertInfo object instead of replacing it, so references
			// taken earlier from SigningCertInfo remain valid.
			Node.ReadRDN("SigningCertInfo", FSigningCertInfo, false);
			FTransactionID = Node.ReadString("TrID", "", false);
		}

		protected internal void SetSource(byte[] V)
		{
			FSource = SBUtils.__Global.CloneArray((byte[])V);
		}

		protected internal void SetHashAlgorithm(byte[] V)
		{
			FHashAlgorithm = SBUtils.__Global.CloneArray((byte[])V);
		}

		/// <summary>
		/// Defaults: unknown operation, empty IDs and byte arrays, signing certificate only, and an
		/// empty RDN.
		/// </summary>
		public TElDCOperationRequestMessage() : base()
		{
			FOperation = TSBDCOperation.dcUnknown;
			FOperationID = "";
			FSource = new byte[0];
			FHashAlgorithm = new byte[0];
			FRequestedCertificates = TSBDCRequestedCertificatesOption.rcoSigningOnly;
			FSigningCertInfo = new TElRelativeDistinguishedName();
			FTransactionID = "";
		}

		/// <summary>
		/// After this runs FSigningCertInfo is null, so the message must not be saved, assigned or
		/// assigned from afterwards.
		/// </summary>
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FOperationID);
			SBUtils.__Global.ReleaseArrays(ref FSource, ref FHashAlgorithm);
			SBUtils.__Global.ReleaseString(ref FTransactionID);
			object CertInfo = FSigningCertInfo;
			SBUtils.__Global.FreeAndNil(ref CertInfo);
			FSigningCertInfo = (TElRelativeDistinguishedName)CertInfo;
			base.Destroy();
		}

		/// <summary>
		/// Scalars and strings are copied directly, the byte arrays through CloneArray, and the RDN
		/// through its own Assign.
		/// </summary>
		public override void Assign(TElDCBaseMessage Source)
		{
			if (!(Source is TElDCOperationRequestMessage))
				throw new EElDCMessageError("Bad object type");
			base.Assign(Source);
			FOperation = ((TElDCOperationRequestMessage)Source).FOperation;
			FOperationID = ((TElDCOperationRequestMessage)Source).FOperationID;
			FSource = SBUtils.__Global.CloneArray((byte[])((TElDCOperationRequestMessage)Source).FSource);
			FHashAlgorithm = SBUtils.__Global.CloneArray((byte[])((TElDCOperationRequestMessage)Source).FHashAlgorithm);
			FRequestedCertificates = ((TElDCOperationRequestMessage)Source).FRequestedCertificates;
			FSigningCertInfo.Assign(((TElDCOperationRequestMessage)Source).FSigningCertInfo);
			FTransactionID = ((TElDCOperationRequestMessage)Source).FTransactionID;
		}

		public override TElDCBaseMessage CreateInstance()
		{
			TElDCBaseMessage Result = new TElDCOperationRequestMessage();
			return Result;
		}

		public override TElDCBaseMessage Clone()
		{
			TElDCBaseMessage Result = new TElDCOperationRequestMessage();
			Result.Assign(this);
			return Result;
		}

		public TSBDCOperation Operation
		{
			get
			{
				return FOperation;
			}
			set
			{
				FOperation = value;
			}
		}

		/// <summary>
		/// Read-only from outside; it is set only by loading from a node or by Assign.
		/// </summary>
		public string OperationID
		{
			get
			{
				return FOperationID;
			}
		}

		public byte[] Source
		{
			get
			{
				return FSource;
			}
			set
			{
				SetSource(value);
			}
		}

		public byte[] HashAlgorithm
		{
			get
			{
				return FHashAlgorithm;
			}
			set
			{
				SetHashAlgorithm(value);
			}
		}

		public TSBDCRequestedCertificatesOption RequestedCertificates
		{
			get
			{
				return FRequestedCertificates;
			}
			set
			{
				FRequestedCertificates = value;
			}
		}

		public TElRelativeDistinguishedName SigningCertInfo
		{
			get
			{
				return FSigningCertInfo;
			}
		}

		public string TransactionID
		{
			get
			{
				return FTransactionID;
			}
			set
			{
				FTransactionID = value;
			}
		}
	}
}
