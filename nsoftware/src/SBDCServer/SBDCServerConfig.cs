/*
 * Checks a certificate's key usage flags against a comma-separated criteria string, holds the
 * server's signature policy and error type, and prepares one incoming DC request for processing. A
 * request starts through either BeginProcess overload, from a node tree or from an existing state,
 * and both paths end in PreprocessState. PreprocessState lets the owner's callback accept or drop
 * each signature message, validates the accepted ones, and copies only the messages those
 * signatures cover into a trusted state. ValidateSignature finds a handler, hashes the targeted
 * messages in sorted order and passes the digest to the handler. Parameters and
 * signing-certificate details are then read only from the trusted state, so FOwner must be set
 * before any BeginProcess call.
 */
using System;

namespace SBDCServer {
public class __Global {

/// <summary>
/// Returns true only when every comma-separated criterion matches Cert. A leading '+' means the
/// flag must be set, '-' means it must be clear, and no prefix means the whole entry names a flag
/// that must be set. For example "+signature,-crlsign" passes only if DigitalSignature is true and
/// CRLSign is false. Null or empty criteria always pass. Names are compared after lowercasing, and
/// a malformed or unknown entry throws EElDCServerError instead of being skipped.
/// </summary>
public static bool CheckKeyUsage(SBX509.TElX509Certificate Cert, string KeyUsage)
	{
		bool result = false;
		string[] KeyUsageSet = null;
		int i = 0;
		char Crit = (char)0;
		string Attr = "";
		bool Required = false;
		if ((KeyUsage == null) || (KeyUsage.Length == 0))
		{
			result = true;
			return result;
		}
		// A null or empty split result is treated the same as no criteria and passes.
		KeyUsageSet = SBStrUtils.__Global.StringSplit(KeyUsage, ',', true);
		if ((KeyUsageSet == null) || (KeyUsageSet.Length == 0))
		{
			result = true;
			return result;
		}
		for (i = 0; i < KeyUsageSet.Length; i++)
		{
			// Entries shorter than two characters are rejected, so a bare "+" or a one-letter name
			// fails even without a prefix.
			if ((KeyUsageSet[i] == null) || (KeyUsageSet[i].Length < 2))
			{
				throw new EElDCServerError("Wrong key usage search criteria format");
			}
			Crit = KeyUsageSet[i][0];
			Attr = SBStrUtils.__Global.StringToLower(SBStrUtils.__Global.StringSubstring(KeyUsageSet[i], 1));
			if (Crit == '+')
			{
				Required = true;
			}
			else if (Crit == '-')
			{
				Required = false;
			}
			else
			{
				// Without a prefix the first character is part of the name, so the whole entry is
				// lowercased again; "ServerAuth" checks ServerAuthentication and requires it to be
				// true.
				Required = true;
				Attr = SBStrUtils.__Global.StringToLower(KeyUsageSet[i]);
			}
			// The first mismatch returns false at once, because result is still false at that
			// point; later entries are not examined.
			if (SBStrUtils.__Global.StringEquals("signature", Attr))
			{
				if (Cert.Extensions.KeyUsage.DigitalSignature != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("nonrepudiation", Attr))
			{
				if (Cert.Extensions.KeyUsage.NonRepudiation != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("keyencipherment", Attr))
			{
				if (Cert.Extensions.KeyUsage.KeyEncipherment != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("dataencipherment", Attr))
			{
				if (Cert.Extensions.KeyUsage.DataEncipherment != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("keyagreement", Attr))
			{
				if (Cert.Extensions.KeyUsage.KeyAgreement != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("keycertsign", Attr))
			{
				if (Cert.Extensions.KeyUsage.KeyCertSign != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("crlsign", Attr))
			{
				if (Cert.Extensions.KeyUsage.CRLSign != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("encipheronly", Attr))
			{
				if (Cert.Extensions.KeyUsage.EncipherOnly != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("decipheronly", Attr))
			{
				if (Cert.Extensions.KeyUsage.DecipherOnly != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("serverauth", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.ServerAuthentication != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("clientauth", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.ClientAuthentication != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("codesigning", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.CodeSigning != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("emailprotection", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.EmailProtection != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("timestamping", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.TimeStamping != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("ocspsigning", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.OCSPSigning != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("smartcardlogon", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.SmartCardLogon != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("keypurposeclientauth", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.KeyPurposeClientAuth != Required)
				{
					return result;
				}
			}
			else if (SBStrUtils.__Global.StringEquals("keypurposekdc", Attr))
			{
				if (Cert.Extensions.ExtendedKeyUsage.KeyPurposeKDC != Required)
				{
					return result;
				}
			}
			else
			{
				// An unrecognised name raises an error instead of being ignored, so a misspelt
				// criterion cannot silently pass.
				throw new EElDCServerError("Wrong key usage search criteria format");
			}
		}
		// Reached only after every entry has matched its required state.
		result = true;
		return result;
	}
}

/// <summary>
/// Server-wide policy read by each request during preprocessing.
/// </summary>
public class TElDCServerSecurityParameters : SBBaseClasses.TSBDisposableBase
{
    /// <summary>
    /// When true, PreprocessState rejects a request that has no accepted signature message.
    /// </summary>
    protected bool FRequireSignature;

    public TElDCServerSecurityParameters()
    {
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public bool RequireSignature {
        get {
            return FRequireSignature;
        }
        set {
            FRequireSignature = value;
        }
    }

}


/// <summary>
/// Raised for malformed key usage criteria, unsigned requests under RequireSignature, unknown
/// signature types, unmatched signature targets and unknown hash algorithms.
/// </summary>
public class EElDCServerError : SBBaseClasses.EZalreNoError
{
    public EElDCServerError(string AMessage): base(AMessage)
    {
    }

    public EElDCServerError(int AErrorCode, string AMessage): base(AErrorCode, AMessage)
    {
    }
}

/// <summary>
/// Holds one incoming request. The raw state is kept in FInState, and FInStateTrusted is built from
/// it and holds only messages that passed validation, or every message when unsigned requests are
/// allowed. FParameters, FSigningCertInfo and FRequestedCertificates are filled only from the
/// trusted state.
/// </summary>
public class TElDCSingleServerRequest : SBBaseClasses.TSBDisposableBase
{
    /// <summary>
    /// Raw state as received. It is freed in Destroy only when FOwnsState is true.
    /// </summary>
    protected internal SBDC.TElDCAsyncState FInState;

    /// <summary>
    /// Created in the constructor and filled during PreprocessState. Only messages covered by a
    /// validated signature are added to it, or all messages when no signature was accepted and none
    /// is required.
    /// </summary>
    protected internal SBDC.TElDCAsyncState FInStateTrusted;

    /// <summary>
    /// Tells Destroy whether FInState was created or cloned here or is borrowed from the caller.
    /// </summary>
    protected internal bool FOwnsState;

    /// <summary>
    /// Each parameters message found in the trusted state is copied into this object, in message
    /// order.
    /// </summary>
    protected internal SBRDN.TElRelativeDistinguishedName FParameters;

    /// <summary>
    /// Starts as rcoSigningOnly and is overwritten by each operation request message in the trusted
    /// state, so the last one wins.
    /// </summary>
    protected internal SBDC.TSBDCRequestedCertificatesOption FRequestedCertificates;

    protected internal SBRDN.TElRelativeDistinguishedName FSigningCertInfo;

    /// <summary>
    /// Supplies the signature callbacks, the registered handlers and SecurityParameters, and is
    /// read without a null check during preprocessing.
    /// </summary>
    protected internal TElDCStandardServer FOwner;

    /// <summary>
    /// Builds an owned state from a decoded node tree and then preprocesses it.
    /// </summary>
    protected internal void BeginProcess(SBDCEnc.TElDCNode Root)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && Root != null) {
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "Root Name: " + Root.Name);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "Root Value: " + Root.Value);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "Root NodeCount: " + SBStrUtils.__Global.IntToStr(Root.NodeCount));
        }
        FInState = new SBDC.TElDCAsyncState();
        // If loading fails, the half-built state is freed and the exception is rethrown, which
        // leaves FInState null and not owned.
        try {
            FInState.LoadFromNode(Root);
            FOwnsState = true;
        } catch (System.Exception) {
            object tmp = FInState;
            SBUtils.__Global.FreeAndNil(ref tmp);
            FInState = (SBDC.TElDCAsyncState)tmp;
            throw;
        }
        // Runs outside the try block, so a preprocessing failure leaves FInState owned, and
        // Destroy frees it.
        this.PreprocessState();
    }

    /// <summary>
    /// With CloneState true the request owns a copy of the state. With false it borrows State, and
    /// the caller must keep it alive for the life of this request and free it afterwards.
    /// </summary>
    protected internal void BeginProcess(SBDC.TElDCAsyncState State, bool CloneState)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0) {
            if (State != null) {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "State StateType: " + State.StateType);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "State UserData:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", State.UserData, 0, State.UserData != null ? State.UserData.Length : 0);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "State Generator: " + State.Generator);
            }
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "CloneState: " + SBUtils.__Global.SBBoolToStr(CloneState));
        }
        if (CloneState) {
            FInState = new SBDC.TElDCAsyncState();
            try {
                // The clone becomes the owned state that Destroy will free.
                FInState = State.Clone();
                FOwnsState = true;
            } catch (System.Exception) {
                object tmp = FInState;
                SBUtils.__Global.FreeAndNil(ref tmp);
                FInState = (SBDC.TElDCAsyncState)tmp;
                throw;
            }
        } else {
            FInState = State;
            FOwnsState = false;
        }
        this.PreprocessState();
    }

    /// <summary>
    /// Sorts the raw messages into the trusted state. Accepted signatures are validated, and only
    /// the messages they cover are copied over. Unsigned requests are copied in full unless policy
    /// forbids them. Known parameters are then extracted from the trusted messages.
    /// </summary>
    protected internal void PreprocessState()
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && FInState != null) {
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "FInState Messages Count: " + SBStrUtils.__Global.IntToStr(FInState.Messages.Count));
        }
        int i = 0;
        SBLists.ArrayList SignatureMessages = new SBLists.ArrayList();
        try {
            // Starts as false so the flag means nothing until a signature message is seen.
            bool IsTrusted = false;
            {
                int lastMessage = FInState.Messages.Count - 1;
                i = 0;
                if (i <= lastMessage) {
                    do {
                        if (FInState.Messages[i] is SBDC.TElDCSignatureMessage) {
                            // Reset to true before each callback, so every signature is accepted
                            // unless OnSignatureFound sets the flag to false.
                            IsTrusted = true;
                            if (FOwner.FOnSignatureFound != null) {
                                FOwner.FOnSignatureFound(this, ((SBDC.TElDCSignatureMessage)FInState.Messages[i]).SignatureType, ((SBDC.TElDCSignatureMessage)FInState.Messages[i]).SignatureParams, ref IsTrusted);
                            }
                            if (IsTrusted) {
                                SignatureMessages.Add(FInState.Messages[i]);
                            }
                        }
                        i++;
                    } while (i != lastMessage + 1);
                }
            }
            // The trusted state is set up from FInState before any verified messages are added to
            // it.
            FInStateTrusted.Assign(FInState, false);
            if (SignatureMessages.Count > 0) {
                {
                    int lastSignature = SignatureMessages.Count - 1;
                    i = 0;
                    if (i <= lastSignature) {
                        do {
                            // A failing signature is ignored unless it is the last accepted one.
                            // With three accepted signatures, failures of the first two are
                            // swallowed and a failure of the third propagates. Messages covered
                            // only by a failed signature never enter the trusted state.
                            try {
                                this.ValidateSignature((SBDC.TElDCSignatureMessage)SignatureMessages[i], FInStateTrusted);
                            } catch (System.Exception) {
                                if (i == SignatureMessages.Count - 1) {
                                    throw;
                                }
                            }
                            i++;
                        } while (i != lastSignature + 1);
                    }
                }
            } else {
                // This branch also runs when signatures were present but the callback rejected all
                // of them, so such a request is treated as unsigned.
                if (FOwner.SecurityParameters.RequireSignature) {
                    throw new EElDCServerError("Unsigned request received");
                }
                {
                    int lastUnsigned = FInState.Messages.Count - 1;
                    i = 0;
                    if (i <= lastUnsigned) {
                        do {
                            // With no accepted signature and no requirement, every raw message is
                            // treated as trusted.
                            FInStateTrusted.Messages.Add(FInState.Messages[i], true);
                            i++;
                        } while (i != lastUnsigned + 1);
                    }
                }
            }
            {
                // Only trusted messages are scanned, so parameters from unverified messages are
                // never applied.
                int lastTrusted = FInStateTrusted.Messages.Count - 1;
                i = 0;
                if (i <= lastTrusted) {
                    do {
                        if (FInStateTrusted.Messages[i] is SBDC.TElDCParametersMessage) {
                            ((SBDC.TElDCParametersMessage)FInStateTrusted.Messages[i]).Pars.CopyTo(FParameters);
                        } else if (FInStateTrusted.Messages[i] is SBDC.TElDCOperationRequestMessage) {
                            this.ExtractKnownRequestParameters((SBDC.TElDCOperationRequestMessage)FInStateTrusted.Messages[i]);
                        }
                        i++;
                    } while (i != lastTrusted + 1);
                }
            }
        } finally {
            // Frees only the temporary list; the messages in it remain in FInState.
            object tmp = SignatureMessages;
            SBUtils.__Global.FreeAndNil(ref tmp);
            SignatureMessages = (SBLists.ArrayList)tmp;
        }
    }

    /// <summary>
    /// Validates one signature message. It selects a handler by signature type and collects every
    /// message whose ID matches a target. It reads the hash algorithm from the "HashAlg" parameter
    /// and hashes the collected messages in sorted order. Only if Handler.ValidateSignature returns
    /// without throwing are those messages added to TrustedState.
    /// </summary>
    protected internal void ValidateSignature(SBDC.TElDCSignatureMessage SigMsg, SBDC.TElDCAsyncState TrustedState)
    {
        int I = 0;
        int J = 0;
        SBLists.ArrayList TrustedSigState = null;
        SBHashFunction.TElHashFunction Hash = null;
        int HashAlg = 0;
        System.IO.MemoryStream MemStream = null;
        byte[] Data = null;
        byte[] HashResult = null;
        TElDCServerRequestSignatureHandler Handler = null;
        bool IsSignedMessageFound = false;
        SBDC.TElDCSigMessageSortComparer Comparer = null;
        // This block only logs the signature, its parameters and its targets.
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && SigMsg != null) {
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ValidateSignature", "SigMsg SignatureType: " + SigMsg.SignatureType);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ValidateSignature", "SigMsg Signature: " + SBUtils.__Global.BinaryToString(SigMsg.Signature));
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ValidateSignature", "SigMsg SignatureParams: " + SBStrUtils.__Global.IntToStr(SigMsg.SignatureParams.Count));
            {
                int lastParam = SigMsg.SignatureParams.Count - 1;
                I = 0;
                if (I <= lastParam) {
                    do {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ValidateSignature", SigMsg.SignatureParams[I]);
                        I++;
                    } while (I != lastParam + 1);
                }
            }
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ValidateSignature", "SigMsg Targets: " + SBStrUtils.__Global.IntToStr(SigMsg.Targets.Count));
            {
                int lastTarget = SigMsg.Targets.Count - 1;
                I = 0;
                if (I <= lastTarget) {
                    do {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ValidateSignature", SigMsg.Targets[I]);
                        I++;
                    } while (I != lastTarget + 1);
                }
            }
        }
        TrustedSigState = new SBLists.ArrayList();
        try {
            Handler = null;
            {
                // The first registered handler whose name equals SignatureType exactly is used.
                int lastHandler = FOwner.RequestSignatureHandlerCount - 1;
                I = 0;
                if (I <= lastHandler) {
                    do {
                        if (SBStrUtils.__Global.StringEquals(FOwner.get_RequestSignatureHandlers(I).GetName(), SigMsg.SignatureType)) {
                            Handler = FOwner.get_RequestSignatureHandlers(I);
                            break;
                        }
                        I++;
                    } while (I != lastHandler + 1);
                }
            }
            // The owner's callback is asked for a handler only when no registered handler matched.
            if (Handler == null && FOwner.FOnSignatureHandlerNeeded != null) {
                FOwner.FOnSignatureHandlerNeeded(FOwner, SigMsg.SignatureType, SigMsg.SignatureParams, ref Handler);
            }
            if (Handler == null) {
                throw new EElDCServerError(string.Format("Unsupported signature format ({0})", new object[]{SigMsg.SignatureType}));
            }
            {
                // Each target must match at least one message ID in the raw state, otherwise the
                // whole signature fails. Every message with a matching ID is collected, so
                // duplicate IDs, or a target listed twice, add the same message more than once.
                int lastTarget = SigMsg.Targets.Count - 1;
                I = 0;
                if (I <= lastTarget) {
                    do {
                        IsSignedMessageFound = false;
                        {
                            int lastMessage = FInState.Messages.Count - 1;
                            J = 0;
                            if (J <= lastMessage) {
                                do {
                                    if (SBStrUtils.__Global.StringEquals(FInState.Messages[J].ID, SigMsg.Targets[I])) {
                                        TrustedSigState.Add(FInState.Messages[J]);
                                        IsSignedMessageFound = true;
                                    }
                                    J++;
                                } while (J != lastMessage + 1);
                            }
                        }
                        if (!IsSignedMessageFound) {
                            throw new EElDCServerError("Bad signature target");
                        }
                        I++;
                    } while (I != lastTarget + 1);
                }
            }
            // Only the first "HashAlg" parameter is used. A value that cannot be parsed as an OID
            // is swallowed here and then causes the unknown-algorithm error below.
            HashAlg = SBConstants.__Global.SB_ALGORITHM_UNKNOWN;
            {
                int lastParam = SigMsg.SignatureParams.Count - 1;
                I = 0;
                if (I <= lastParam) {
                    do {
                        if (SBStrUtils.__Global.StringEquals(SigMsg.SignatureParams.Name(I), "HashAlg")) {
                            try {
                                HashAlg = SBConstants.__Global.GetAlgorithmByOID(SBStrUtils.__Global.StrToOID(SigMsg.SignatureParams.Value(I)), false);
                            } catch (System.Exception) {
                            }
                            break;
                        }
                        I++;
                    } while (I != lastParam + 1);
                }
            }
            if (HashAlg == SBConstants.__Global.SB_ALGORITHM_UNKNOWN) {
                throw new EElDCServerError("Unsupported hash algorithm");
            }
            Comparer = new SBDC.TElDCSigMessageSortComparer();
            try {
                // Sorting fixes the order in which messages are hashed, so the digest does not
                // depend on the order the targets were listed in.
                TrustedSigState.Sort(Comparer);
            } finally {
                object tmp = Comparer;
                SBUtils.__Global.FreeAndNil(ref tmp);
                Comparer = (SBDC.TElDCSigMessageSortComparer)tmp;
            }
            Hash = new SBHashFunction.TElHashFunction(HashAlg, (SBCryptoProv.TElCustomCryptoProvider)null);
            try {
                MemStream = new System.IO.MemoryStream();
                try {
                    {
                        int lastSigned = TrustedSigState.Count - 1;
                        I = 0;
                        if (I <= lastSigned) {
                            do {
                                // The stream is emptied for each message so that each encoding is
                                // read back on its own.
                                MemStream.SetLength(0);
                                ((SBDC.TElDCBaseMessage)TrustedSigState[I]).SaveToStream(MemStream, SBDCCanonEnc.__Global.DCCanonEncoding(), "");
                                // Each message contributes its UTF-8 ID and then its canonical
                                // encoding. For messages A and B, sorted in that order, the digest
                                // covers ID_A, enc_A, ID_B and enc_B concatenated. Data is reused
                                // as the read buffer and resized to the stream length.
                                Data = SBStrUtils.__Global.StrToUTF8(((SBDC.TElDCBaseMessage)TrustedSigState[I]).ID);
                                Hash.Update(Data);
                                SBUtils.__Global.SetLength(ref Data, (int)MemStream.Length);
                                MemStream.Position = 0;
                                MemStream.Read(Data, 0, Data != null ? Data.Length : 0);
                                Hash.Update(Data);
                                I++;
                            } while (I != lastSigned + 1);
                        }
                    }
                } finally {
                    object tmp = MemStream;
                    SBUtils.__Global.FreeAndNil(ref tmp);
                    MemStream = (System.IO.MemoryStream)tmp;
                }
                // Finish is called only after every collected message has been fed to the hash.
                HashResult = Hash.Finish();
            } finally {
                object tmp = Hash;
                SBUtils.__Global.FreeAndNil(ref tmp);
                Hash = (SBHashFunction.TElHashFunction)tmp;
            }
            // If this call throws, the loop below is skipped, and none of the targeted messages
            // reach TrustedState.
            Handler.ValidateSignature(SigMsg.Signature, HashResult, HashAlg, SigMsg.SignatureParams);
            {
                int lastSigned = TrustedSigState.Count - 1;
                I = 0;
                if (I <= lastSigned) {
                    do {
                        TrustedState.Messages.Add((SBDC.TElDCBaseMessage)TrustedSigState[I], true);
                        I++;
                    } while (I != lastSigned + 1);
                }
            }
        } finally {
            object tmp = TrustedSigState;
            SBUtils.__Global.FreeAndNil(ref tmp);
            TrustedSigState = (SBLists.ArrayList)tmp;
        }
        // The trusted state is logged under the BeginProcess label.
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && TrustedState != null) {
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "TrustedState StateType: " + TrustedState.StateType);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "TrustedState UserData:");
            SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", TrustedState.UserData, 0, TrustedState.UserData != null ? TrustedState.UserData.Length : 0);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "BeginProcess", "TrustedState Generator: " + TrustedState.Generator);
        }
    }

    /// <summary>
    /// Called for each operation request message in the trusted state. The signing-certificate
    /// details and the requested-certificates option therefore come from the last such message.
    /// </summary>
    protected internal void ExtractKnownRequestParameters(SBDC.TElDCOperationRequestMessage Msg)
    {
        if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0 && Msg != null) {
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ExtractKnownRequestParameters", "Msg Operation: " + SBStrUtils.__Global.IntToStr((int)Msg.Operation));
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ExtractKnownRequestParameters", "Msg OperationID: " + Msg.OperationID);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSingleServerRequest", "ExtractKnownRequestParameters", "Msg Source:");
            SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCSingleServerRequest", "ExtractKnownRequestParameters", Msg.Source, 0, Msg.Source != null ? Msg.Source.Length : 0);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ExtractKnownRequestParameters", "Msg HashAlgorithm:");
            SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ExtractKnownRequestParameters", Msg.HashAlgorithm, 0, Msg.HashAlgorithm != null ? Msg.HashAlgorithm.Length : 0);
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCSingleServerRequest", "ExtractKnownRequestParameters", "Msg TransactionID: " + Msg.TransactionID);
        }
        // Assign copies into the request's own object, which stays owned and is freed in Destroy.
        FSigningCertInfo.Assign(Msg.SigningCertInfo);
        FRequestedCertificates = Msg.RequestedCertificates;
    }

    /// <summary>
    /// Creates the owned helper objects. FInState stays null and unowned until a BeginProcess
    /// overload runs, and the rcoSigningOnly default holds when no operation request message is
    /// trusted.
    /// </summary>
    public TElDCSingleServerRequest(TElDCStandardServer Owner)
    {
        FParameters = new SBRDN.TElRelativeDistinguishedName();
        FInState = null;
        FOwnsState = false;
        FOwner = Owner;
        FInStateTrusted = new SBDC.TElDCAsyncState();
        FRequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoSigningOnly;
        FSigningCertInfo = new SBRDN.TElRelativeDistinguishedName();
    }

    /// <summary>
    /// FParameters, FInStateTrusted and FSigningCertInfo are always owned and freed. FInState is
    /// freed only when FOwnsState is set, so a borrowed state is left to the caller.
    /// </summary>
    public override void Destroy()
    {
        object tmp = null;
        if (FInState != null && FOwnsState) {
            tmp = FInState;
            SBUtils.__Global.FreeAndNil(ref tmp);
            FInState = (SBDC.TElDCAsyncState)tmp;
        }
        tmp = FParameters;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FParameters = (SBRDN.TElRelativeDistinguishedName)tmp;
        tmp = FInStateTrusted;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FInStateTrusted = (SBDC.TElDCAsyncState)tmp;
        tmp = FSigningCertInfo;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FSigningCertInfo = (SBRDN.TElRelativeDistinguishedName)tmp;
        base.Destroy();
    }

    /// <summary>
    /// Read-only view of the parameters gathered from trusted messages, which stays empty until
    /// preprocessing has run.
    /// </summary>
    public SBRDN.TElRelativeDistinguishedName Parameters {
        get {
            return FParameters;
        }
    }
}
}
