#pragma warning disable 1587
/// <summary>
///   <para>The Mail Reader component parses MIME messages, allows to browse parts and view message metadata.</para>
/// </summary>
/// <remarks><para>The Mail Reader component parses MIME messages, allows to browse parts and view message metadata (headers, attached files etc.).</para>
/// <para>The component also supports parsing multipart/signed, multipart/encrypted and application/pkcs7-mime messages allowing to decrypt and validate them.</para>
/// </remarks>
#pragma warning restore 1587
public class sbx200cd : sbx200hz /* (MailReader) */ {
    protected sbx200cc owner;
    protected sbx200t certificates;
    protected sbx200v decryptionCertificate;
    protected sbx200aa externalCrypto;
    protected int gracePeriod;
    protected string headerCharset;
    protected bool offlineMode;
    protected sbx200t knownCertificates;
    protected sbx200ab knownCrls;
    protected sbx200ac knownOcsps;
    protected sbx200b4 message;
    protected bool ignoreChainErrors;
    protected sbx200ad socketSettings;
    protected int revocationCheck;
    protected sbx200cg securityInfo;
    protected sbx200v signingCertificate;
    protected sbx200ae proxySettings;
    protected string tempPath;
    protected string textCharset;
    protected sbx200af tlsSettings;
    protected sbx200t trustedCertificates;
    protected sbx200t usedCertificates;
    protected System.DateTime validationMoment;
    protected SBCustomCertStorage.TElMemoryCertStorage certStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage knownCertStorage;
    protected SBCRLStorage.TElMemoryCRLStorage crlStorage;
    protected SBOCSPStorage.TElOCSPResponseStorage ocspStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage trustedCertStorage;
    protected SBCertValidator.TElX509CertificateValidator validator;
    protected sbx200h8 validatorHandler;
    protected string auxValue;

    /// <summary>
    /// Clears what the previous parse left behind, so a failed parse never mixes old and new parts,
    /// certificates or results. The message object is kept and reset in place; only the security
    /// info is required to exist.
    /// </summary>
    protected void ResetState() {
        if (message!= null) message.b();
        securityInfo.b();
        if (usedCertificates!= null) usedCertificates.Clear();
        object obj = signingCertificate;
        sbx200hu.a(ref obj);
        signingCertificate = (sbx200v) obj;
        // The validation moment is a caller's setting, not a parse result, so it is kept for the
        // chain validation of this and later parses.
    }

    /// <summary>
    /// Within multipart/alternative, only the first inline plain-text part and the first inline
    /// HTML part become bodies. Later text alternatives of the same kind, and inline parts of any
    /// other type, are kept as attachments.
    /// </summary>
    protected void ProcessAlternative(SBMIME.TElMultiPartList parts) {
        sbx200cd reader = this;
        int index;
        SBMIME.TElMessagePart part;
        for (index = 0; index <= parts.PartsCount - 1;  ++index) {
            part = parts.GetPart(index);
            // The emptiness check on the stored body makes the first matching part win. It also
            // means a body read earlier, from an enclosing part, is not overwritten here.
            if ((part.IsTextPlain() && !(part.IsAttachment())) && sbx200hu.u(message.bd())) reader.ReadText(part);
            else if ((part.IsTextHtml() && !(part.IsAttachment())) && sbx200hu.u(message.a6())) reader.ReadText(part);
            else if (part.IsMultipart()) reader.ProcessMultipart(part as SBMIME.TElMultiPartList);
            else reader.AddAttachment(part);
        }

    }

    /// <summary>
    /// Builds one attachment record from a leaf part and appends it to the message. The record is
    /// only added after every field has been read, so a failure leaves the collection unchanged.
    /// </summary>
    protected void AddAttachment(SBMIME.TElMessagePart part) {
        sbx200g5 attachment = new sbx200g5();
        try {
            attachment.j(part.ContentType);
            attachment.i(part.ContentSubtype);
            attachment.l(part.ContentDescription);
            attachment.n(part.ContentID);
            SBMIME.TElMessageHeaderField disposition = part["Content-Disposition"];
            if (disposition!= null) {
                attachment.m(disposition.GetParamValue("filename"));
                attachment.k(sbx200ip.b(disposition.GetParamValue("creation-date")));
                attachment.o(sbx200ip.b(disposition.GetParamValue("modification-date")));
                attachment.p(sbx200ip.b(disposition.GetParamValue("read-date")));
                // A missing or unparsable size parameter becomes -1 rather than zero, so a
                // declared size of 0 can still be told apart from no size.
                attachment.b(sbx200hu.a(disposition.GetParamValue("size"),-1L));
            }
            // This second call is set from the part data itself and comes after the
            // Content-Disposition values, so the decoded data is always the last thing assigned.
            attachment.b(sbx200hu.a(part.Data));
        }
        catch (System.Exception ) {
            // Releases the half-filled record before rethrowing, because it has not been handed to
            // the collection yet and nothing else owns it.
            object obj = attachment;
            sbx200hu.a(ref obj);
            attachment = (sbx200g5) obj;
            throw;
        }
        message.ap().e(attachment);
    }

    /// <summary>
    /// Flattens a whole subtree into attachments: nested multiparts are walked recursively and no
    /// part is read as body text, whatever its type.
    /// </summary>
    protected void AddAttachments(SBMIME.TElMultiPartList parts) {
        sbx200cd reader = this;
        int index;
        SBMIME.TElMessagePart part;
        for (index = 0; index <= parts.PartsCount - 1;  ++index) {
            part = parts.GetPart(index);
            if (part.IsMultipart()) reader.AddAttachments(part as SBMIME.TElMultiPartList);
            else reader.AddAttachment(part);
        }

    }

    /// <summary>
    /// Dispatches a single part: text goes to the body, multiparts to subtype-specific handling,
    /// and anything else becomes an attachment.
    /// </summary>
    protected void ProcessPart(SBMIME.TElMessagePart part) {
        sbx200cd reader = this;
        if (part.IsText()) reader.ReadText(part);
        else if (part.IsMultipart()) reader.ProcessMultipart(part as SBMIME.TElMultiPartList);
        else reader.AddAttachment(part);
    }

    /// <summary>
    /// Shared parse path for the file, stream and byte-array entry points. It releases the previous
    /// message, resets state, parses, and then rebuilds the message from the parsed tree.
    /// </summary>
    protected void ParseStream(System.IO.Stream stream) {
        sbx200cd reader = this;
        SBMIME.TElMessage mimeMessage;
        int result;
        string headerCs, bodyCs;
        bool useHeaderCharset, useTextCharset;
        int parseMode;
        // The old message is released before the reset, so ResetState sees a null message and
        // skips it. A fresh message object is only created after parsing.
        object obj = message;
        sbx200hu.a(ref obj);
        message = (sbx200b4) obj;
        reader.ResetState();
        mimeMessage = new SBMIME.TElMessage(sbx200hu.h());
        try {
            // An empty charset setting falls back to utf-8. The flag passed alongside tells the
            // parser whether the charset was chosen by the caller.
            useHeaderCharset = !(sbx200hu.u(headerCharset));
            if (useHeaderCharset) headerCs = headerCharset;
            else headerCs = "utf-8";
            useTextCharset = !(sbx200hu.u(textCharset));
            if (useTextCharset) bodyCs = textCharset;
            else bodyCs = "utf-8";
            parseMode = 2;
            result = 0;
            try {
                result = mimeMessage.ParseMessage(stream, headerCs, bodyCs, (short) parseMode, useHeaderCharset, useTextCharset, true);
                // Raised only after a successful parse, so handlers receive a fully parsed object.
                // An exception from the parse is turned into error 22020098 by the catch below.
                reader.a(0, "MailReader.Parsed.Message", mimeMessage);
            }
            catch (System.Exception ex) {
                sbx200h1.a(ex, 22020098, "Failed to assemble the mail message");
            }
            // Result codes 1 and 9 are tolerated as well as 0, so partly parsed messages are still
            // read. Any other nonzero code raises error 22020098 with the code.
            if (result != 0 && !(result == 1) && !(result == 9)) sbx200hu.a(22020098, "Failed to parse a message with error code {0}", result);
            // Created only after parsing has succeeded, so on a parse error the message field
            // stays null and the accessors that dereference it must not be used.
            message = new sbx200b4();
            reader.ReadHeaders(mimeMessage);
            // Headers are read before this check, so a message without a main part still exposes
            // its headers but has no bodies or attachments.
            if (mimeMessage.MainPart == null) return;
            // An S/MIME-handled main part goes through decryption or verification first. Every
            // other main part is read directly.
            if (mimeMessage.MainPart.MessagePartHandler as SBSMIMECore.TElMessagePartHandlerSMime!= null) reader.ProcessSecuredPart(mimeMessage.MainPart);
            else reader.ProcessPart(mimeMessage.MainPart);
        }
        finally {
            obj = mimeMessage;
            sbx200hu.a(ref obj);
            mimeMessage = (SBMIME.TElMessage) obj;
        }
    }

    protected void ReadHeaders(SBMIME.TElMessage mimeMessage) {
        sbx200cd reader = this;
        SBMIME.TElMailAddress address;
        sbx200ch sender;
        System.DateTime date;
        int index;
        SBMIME.TElMessageHeaderField field;
        sbx200gw header;
        object obj;
        // Only the first address of the Sender header is used. An empty or missing Sender leaves
        // the sender unset.
        if (mimeMessage.Sender!= null && !(mimeMessage.Sender.Count == 0)) {
            address = mimeMessage.Sender.GetAddress(0);
            if (address!= null) {
                sender = new sbx200ch(address.Alias,address.Address);
                message.c(sender);
                // The message keeps its own data from the sender record, so the temporary record
                // is released straight away.
                obj = sender;
                sbx200hu.a(ref obj);
                sender = (sbx200ch) obj;
            }
        }
        reader.AddAddresses(mimeMessage.From,message.ay());
        reader.AddAddresses(mimeMessage.To_,message.bk());
        reader.AddAddresses(mimeMessage.CC,message.@as());
        reader.AddAddresses(mimeMessage.BCC,message.aq());
        reader.AddAddresses(mimeMessage.ReplyTo,message.bh());
        message.r(mimeMessage.Comments);
        date = sbx200hu.f();
        // The date is stored only when GetDate succeeds. Otherwise the message date keeps its
        // reset value instead of the placeholder moment.
        if (mimeMessage.GetDate(ref date)) message.s(sbx200hu.b(date));
        if (mimeMessage.RequestDeliveryReceipt) message.c(true);
        message.u(mimeMessage.MessageID);
        message.v(mimeMessage.InReplyTo);
        message.w(mimeMessage.Keywords);
        message.ame = mimeMessage["X-Mailer"];
        message.b(sbx200ip.a(mimeMessage.Priority));
        if (mimeMessage.RequestReadReceipt) message.d(true);
        message.y(mimeMessage.References);
        message.z(mimeMessage.ReturnPath);
        message.aa(mimeMessage.Subject);
        // Copies every main-part header that the filter does not exclude into the custom-headers
        // collection, keeping the original order.
        for (index = 0; index <= mimeMessage.MainPart.Header.FieldsCount - 1;  ++index) {
            field = mimeMessage.MainPart.Header.GetField(index);
            if (field!= null && !(sbx200ip.a(field.Name))) {
                header = new sbx200gw(field.Name,field.Body);
                message.bc().e(header);
            }
        }

    }

    /// <summary>
    /// Appends plain addresses first and group members after them, tagging each group member with
    /// its group name. Null entries are skipped, and a null or empty list does nothing.
    /// </summary>
    protected void AddAddresses(SBMIME.TElMailAddressList addresses, sbx200cf recipients) {
        if (addresses == null || addresses.Count == 0 || recipients == null) return;
        SBMIME.TElMailAddress address;
        sbx200ch recipient;
        int i, j;
        SBMIME.TElMailAddressGroup group;
        for (i = 0; i <= addresses.Count - 1;  ++i) {
            address = addresses.GetAddress(i);
            if (address!= null) {
                recipient = new sbx200ch(address.Alias,address.Address);
                recipients.e(recipient);
            }
        }

        for (i = 0; i <= addresses.GroupsCount - 1;  ++i) {
            group = addresses.GetGroup(i);
            for (j = 0; j <= group.AddressesCount - 1;  ++j) {
                address = group[j];
                if (address!= null) {
                    recipient = new sbx200ch(address.Alias,address.Address);
                    recipient.f(group.Name);
                    recipients.e(recipient);
                }
            }

        }

    }

    /// <summary>
    /// multipart/mixed and any unrecognised multipart subtype: the first inline plain and HTML
    /// parts become bodies and all other leaves become attachments.
    /// </summary>
    protected void ProcessMixed(SBMIME.TElMultiPartList parts) {
        sbx200cd reader = this;
        int index;
        SBMIME.TElMessagePart part;
        for (index = 0; index <= parts.PartsCount - 1;  ++index) {
            part = parts.GetPart(index);
            if ((part.IsTextPlain() && !(part.IsAttachment())) && sbx200hu.u(message.bd())) reader.ReadText(part);
            else if ((part.IsTextHtml() && !(part.IsAttachment())) && sbx200hu.u(message.a6())) reader.ReadText(part);
            else if (part.IsMultipart()) reader.ProcessMultipart(part as SBMIME.TElMultiPartList);
            else reader.AddAttachment(part);
        }

    }

    /// <summary>
    /// Subtype matching ignores case. Any subtype other than related or alternative, including
    /// signed, is handled as mixed.
    /// </summary>
    protected void ProcessMultipart(SBMIME.TElMultiPartList parts) {
        sbx200cd reader = this;
        string subtype = parts.ContentSubtype;
        if (SBStrUtils.__Global.StringEquals(subtype , "related" , true)) reader.ProcessRelated(parts);
        else if (SBStrUtils.__Global.StringEquals(subtype , "alternative" , true)) reader.ProcessAlternative(parts);
        else reader.ProcessMixed(parts);
    }

    /// <summary>
    /// In multipart/related only inline HTML can become the body. Plain text and all nested
    /// multiparts are kept as attachments, since related resources belong to the HTML.
    /// </summary>
    protected void ProcessRelated(SBMIME.TElMultiPartList parts) {
        sbx200cd reader = this;
        int index;
        SBMIME.TElMessagePart part;
        for (index = 0; index <= parts.PartsCount - 1;  ++index) {
            part = parts.GetPart(index);
            if ((part.IsTextHtml() && !(part.IsAttachment())) && sbx200hu.u(message.a6())) reader.ReadText(part);
            else if (part.IsMultipart()) reader.AddAttachments(part as SBMIME.TElMultiPartList);
            else reader.AddAttachment(part);
        }

    }

    /// <summary>
    /// Decryption takes priority over signature checking. A part that is both encrypted and signed
    /// is decrypted first, and verification follows on the decoded content.
    /// </summary>
    protected void ProcessSecuredPart(SBMIME.TElMessagePart part) {
        sbx200cd reader = this;
        if (!(part.MessagePartHandler as SBSMIMECore.TElMessagePartHandlerSMime!= null)) {
            reader.ProcessPart(part);
            return;
        }
        SBSMIMECore.TElMessagePartHandlerSMime handler = part.MessagePartHandler as SBSMIMECore.TElMessagePartHandlerSMime;
        if (handler.DecoderIsCrypted()) reader.DecryptPart(part);
        else if (handler.DecoderIsSigned()) reader.VerifyPart(part);
        else reader.ProcessPart(part);
    }

    /// <summary>
    /// Records that the message was encrypted even when decryption later fails. Result code 8194 is
    /// taken as a missing certificate, so it is retried with the configured certificate; any other
    /// error code raises an error at once.
    /// </summary>
    protected void DecryptPart(SBMIME.TElMessagePart part) {
        sbx200cd reader = this;
        securityInfo.apu = true;
        SBSMIMECore.TElMessagePartHandlerSMime handler = part.MessagePartHandler as SBSMIMECore.TElMessagePartHandlerSMime;
        if (handler.IsError) {
            if (handler.ResultCode != 8194) sbx200hu.b(handler.ResultCode, "Failed to decrypt the message");
            SBPKCS7Utils.TElPKCS7Issuer issuer;
            int index, result;
            SBCustomCertStorage.TElMemoryCertStorage storage;
            // Handlers of the decryption-info event get one call per recipient identifier so that
            // they can set decryptionCertificate. The check after this block is what enforces that
            // one was supplied.
            if (decryptionCertificate == null) {
                if (owner!= null && handler.DecoderCertIDs!= null) {
                    for (index = 0; index <= handler.DecoderCertIDs.Count - 1;  ++index) {
                        issuer = handler.DecoderCertIDs[index] as SBPKCS7Utils.TElPKCS7Issuer;
                        owner.FireDecryptionInfoNeeded(issuer.Issuer.SaveToDNString(), issuer.SerialNumber, issuer.SubjectKeyIdentifier);
                    }

                }
            }
            if (decryptionCertificate == null) sbx200hu.b(22020099, "No decryption certificate found");
            storage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
            try {
                // The certificate store is attached only for the duration of Decode and detached
                // in the finally block, so the handler never keeps a reference to a released
                // store.
                storage.Add(decryptionCertificate.bj(), true);
                handler.CertificatesStorage = storage;
                result = handler.Decode(true);
            }
            finally {
                handler.CertificatesStorage = null;
                object obj = storage;
                sbx200hu.a(ref obj);
                storage = (SBCustomCertStorage.TElMemoryCertStorage) obj;
            }
            // After a retry, 8194 again means that the supplied certificate does not match any
            // recipient.
            if (result == 9) {
                if (handler.ResultCode == 8194) sbx200hu.b(22020099, "No decryption certificate found");
                sbx200hu.b(handler.ResultCode, "Failed to decrypt the message");
            }
        }
        securityInfo.apv = sbx200h2.e(handler.DecoderCryptAlgorithm);
        // A signed payload that has no handler of its own is verified on the outer part. A decoded
        // part with its own handler is verified directly.
        if (handler.DecoderIsSigned() && handler.DecodedPart!= null) if (handler.DecodedPart.MessagePartHandler == null) reader.VerifyPart(part);
        else reader.VerifyPart(handler.DecodedPart);
        else reader.ProcessPart(handler.DecodedPart);
    }

    /// <summary>
    /// Fills in the signature fields of the security info, raises the signature events, reads the
    /// signed content, and validates the chain only if the signature check gave 0.
    /// </summary>
    protected void VerifyPart(SBMIME.TElMessagePart part) {
        sbx200cd reader = this;
        securityInfo.h = true;
        SBSMIMECore.TElMessagePartHandlerSMime handler = part.MessagePartHandler as SBSMIMECore.TElMessagePartHandlerSMime;
        SBPKCS7Utils.TElPKCS7Issuer issuer = null;
        // Single-element arrays act as by-reference flags, so event handlers can turn off
        // signature or chain validation.
        bool[] validateSignature = sbx200hu.a(true);
        bool[] validateChain = sbx200hu.a(true);
        securityInfo.apt = handler.DecoderSignTime;
        securityInfo.apw = sbx200h2.d(handler.DecoderHashAlgorithm);
        if (owner!= null && handler.DecoderCertIDs!= null) {
            // Only the first signer identifier is reported. When the identifier list is present it
            // is assumed to hold at least one entry.
            issuer = handler.DecoderCertIDs[0] as SBPKCS7Utils.TElPKCS7Issuer;
            owner.FireSignatureFound(issuer.Issuer.SaveToDNString(), issuer.SerialNumber, issuer.SubjectKeyIdentifier, true, validateSignature, validateChain);
        }
        if (handler.DecoderSignCertStorage!= null && !(handler.DecoderSignCertStorage.Count == 0)) {
            signingCertificate = new sbx200v();
            handler.DecoderSignCertStorage[0].Clone(signingCertificate.bj(), false);
        }
        // Signature result: 0 when correct, 2 when error bit 8 or bit 128 is set, and 4 for any
        // other failure.
        if (handler.DecoderSignIsCorrectly) securityInfo.apx = 0;
        else if ((8 & handler.Errors) != 0 || (128 & handler.Errors) != 0) securityInfo.apx = 2;
        else securityInfo.apx = 4;
        if (owner!= null) {
            if (signingCertificate!= null) owner.FireSignatureValidated(signingCertificate.bf(), signingCertificate.ba(), signingCertificate.bh(), securityInfo.s());
            else if (issuer!= null) owner.FireSignatureValidated(issuer.Issuer.SaveToDNString(), issuer.SerialNumber, issuer.SubjectKeyIdentifier, securityInfo.s());

        }
        // Multipart/signed without decoded content: the first sub-part that is not an
        // application/pkcs7-signature part is taken as the content and the loop then stops. Parts
        // with a handler are sent to decryption.
        if (handler.DecodedPart == null) if (!(part as SBMIME.TElMultiPartList!= null)) reader.ProcessPart(part);
        else {
            int index;
            SBMIME.TElMessagePart subPart;
            for (index = 0; index <= (part as SBMIME.TElMultiPartList).PartsCount - 1;  ++index) {
                subPart = (part as SBMIME.TElMultiPartList).GetPart(index);
                if (!(subPart.IsApplication()) || !(SBStrUtils.__Global.StringEquals(subPart.ContentSubtype , "pkcs7-signature" , true))) {
                    if (subPart.MessagePartHandler == null) reader.ProcessPart(subPart);
                    else reader.DecryptPart(subPart);
                    break;
                }
            }

        }
        else if (handler.DecodedPart.MessagePartHandler!= null && handler.DecodedPart.MessagePartHandler as SBSMIMECore.TElMessagePartHandlerSMime!= null) reader.DecryptPart(handler.DecodedPart);
        else reader.ProcessPart(handler.DecodedPart);
        // The chain is checked only for a valid signature, a present signer certificate, and when
        // no handler has turned the flag off. The content has already been read by this point.
        if (securityInfo.s() == 0 && sbx200hu.a(validateChain) && signingCertificate!= null) reader.ValidateChain(handler);
    }

    /// <summary>
    /// HTML text is stored as the HTML body and any other text as the plain body. A later call
    /// overwrites an earlier body of the same kind.
    /// </summary>
    protected void ReadText(SBMIME.TElMessagePart part) {
        string text = sbx200hu.h();
        int result = part.GetText(ref text);
        // Result code 1 is accepted like 0. Any other nonzero code raises error 22020098 with the
        // content type and code.
        if (result != 0 && !(result == 1)) sbx200hu.a(22020098, "Failed to get text from part {0}/{1} with error code {2}", part.ContentType, part.ContentSubtype, result);
        if (part.IsTextHtml()) message.t(text);
        else message.x(text);
    }

    /// <summary>
    /// Copies all configured certificates, CRLs and OCSP responses into fresh stores for one
    /// validation run. If any step throws, everything built so far is released before rethrowing.
    /// </summary>
    protected void CreateValidator() {
        sbx200cd reader = this;
        try {
            certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
            sbx200h3.a(certificates,certStorage,true);
            knownCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
            sbx200h3.a(knownCertificates,knownCertStorage,true);
            crlStorage = new SBCRLStorage.TElMemoryCRLStorage();
            sbx200h3.a(knownCrls,crlStorage,true);
            ocspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
            sbx200h3.a(knownOcsps,ocspStorage,true);
            trustedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
            sbx200h3.a(trustedCertificates,trustedCertStorage,true);
            validator = new SBCertValidator.TElX509CertificateValidator();
            sbx200h2.a(validator,revocationCheck,ignoreChainErrors,offlineMode,gracePeriod,trustedCertStorage,knownCertStorage,crlStorage,ocspStorage,certStorage);
            validatorHandler = new sbx200h8(proxySettings,socketSettings,tlsSettings);
            validatorHandler.a(validator);
        }
        catch (System.Exception ) {
            reader.FreeValidator();
            throw;
        }
    }

    /// <summary>
    /// Detaches the handler from the validator before releasing it. The release calls null each
    /// field, so calling this twice, or after a partial create, is harmless.
    /// </summary>
    protected void FreeValidator() {
        if (validatorHandler!= null) validatorHandler.b(validator);
        object obj = validatorHandler;
        sbx200hu.a(ref obj);
        validatorHandler = (sbx200h8) obj;
        obj = validator;
        sbx200hu.a(ref obj);
        validator = (SBCertValidator.TElX509CertificateValidator) obj;
        obj = certStorage;
        sbx200hu.a(ref obj);
        certStorage = (SBCustomCertStorage.TElMemoryCertStorage) obj;
        obj = knownCertStorage;
        sbx200hu.a(ref obj);
        knownCertStorage = (SBCustomCertStorage.TElMemoryCertStorage) obj;
        obj = crlStorage;
        sbx200hu.a(ref obj);
        crlStorage = (SBCRLStorage.TElMemoryCRLStorage) obj;
        obj = ocspStorage;
        sbx200hu.a(ref obj);
        ocspStorage = (SBOCSPStorage.TElOCSPResponseStorage) obj;
        obj = trustedCertStorage;
        sbx200hu.a(ref obj);
        trustedCertStorage = (SBCustomCertStorage.TElMemoryCertStorage) obj;
    }

    /// <summary>
    /// The validator is built for a single run and always freed in the finally block, so each
    /// validation sees the collections as they are at that moment.
    /// </summary>
    protected void ValidateChain(SBSMIMECore.TElMessagePartHandlerSMime handler) {
        sbx200cd reader = this;
        if (signingCertificate == null) return;
        reader.CreateValidator();
        try {
            reader.a(0,"MailReader.BeforeChainValidate.Validator" , validator);
            System.DateTime moment;
            // Uses the configured moment unless it is unset, in which case the current UTC time is
            // used.
            if (!(sbx200hu.c(validationMoment))) moment = validationMoment;
            else moment = SBUtils.__Global.UTCNow();
            SBX509.TSBCertificateValidity validity = SBX509.TSBCertificateValidity.cvChainUnvalidated;
            int reason = 0;
            validator.Validate(signingCertificate.bj(), handler.DecoderSignCertStorage, false, moment, ref validity, ref reason);
            securityInfo.aps = sbx200h2.a(validity);
            securityInfo.a = sbx200h2.q(reason);
            securityInfo.apy = validator.InternalLogger.Log.Text;
            // Certificates the validator actually used are added to usedCertificates. That
            // collection is cleared only on reset.
            sbx200h3.a(validator.UsedCertificates, usedCertificates, false);
            if (owner!= null) owner.FireChainValidated(signingCertificate.bg(), securityInfo.r(), securityInfo.q());
        }
        finally {
            reader.FreeValidator();
        }
    }

    /// <summary>
    /// Named settings that this class handles itself; any other name is passed on to the base
    /// class.
    /// </summary>
    protected override string a7(string name) {
        sbx200cd reader = this;
        string result;
        if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "HeaderCharset")) result = reader.bl(headerCharset);
        else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "TempPath")) result = reader.bl(tempPath);
        else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "TextCharset")) result = reader.bl(textCharset);
        else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "GracePeriod")) result = reader.f(gracePeriod);
        else result = base.a7(name);
        return result;
    }

    protected override void a8(string name, string value) {
        sbx200cd reader = this;
        if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "HeaderCharset")) headerCharset = reader.bm(value);
        else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "TextCharset")) textCharset = reader.bm(value);
        else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "TempPath")) tempPath = reader.bm(value);
        else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name , "GracePeriod")) gracePeriod = (int) reader.a(value, 0L);
        else base.a8(name, value);
    }

    /// <summary>
    /// Only owners of type sbx200cc receive events. With any other parent, owner stays null and
    /// every Fire call is skipped.
    /// </summary>
    public sbx200cd(object parent, object context)
            : base(parent, context) {
        if (parent as sbx200cc!= null) owner = (sbx200cc) parent;
        sbx200ip.a();
        certificates = new sbx200t();
        decryptionCertificate = null;
        externalCrypto = new sbx200aa();
        gracePeriod = 0;
        headerCharset = sbx200hu.h();
        offlineMode = false;
        knownCertificates = new sbx200t();
        knownCrls = new sbx200ab();
        knownOcsps = new sbx200ac();
        message = null;
        ignoreChainErrors = false;
        socketSettings = new sbx200ad();
        // Revocation check mode defaults to 1 and the grace period defaults to 0.
        revocationCheck = 1;
        securityInfo = new sbx200cg();
        signingCertificate = null;
        proxySettings = new sbx200ae();
        tempPath = sbx200hu.h();
        textCharset = sbx200hu.h();
        tlsSettings = new sbx200af();
        trustedCertificates = new sbx200t();
        usedCertificates = new sbx200t();
        validationMoment = sbx200hu.f();
        sbx200id.a().h();
    }

    /// <summary>
    /// The validator is freed first, while the stores it references still exist. The owned
    /// collections are released after that, and the base class last.
    /// </summary>
    public override void a9() {
        sbx200cd reader = this;
        reader.FreeValidator();
        object obj = certificates;
        sbx200hu.a(ref obj);
        certificates = (sbx200t) obj;
        obj = decryptionCertificate;
        sbx200hu.a(ref obj);
        decryptionCertificate = (sbx200v) obj;
        obj = externalCrypto;
        sbx200hu.a(ref obj);
        externalCrypto = (sbx200aa) obj;
        obj = knownCertificates;
        sbx200hu.a(ref obj);
        knownCertificates = (sbx200t) obj;
        obj = knownCrls;
        sbx200hu.a(ref obj);
        knownCrls = (sbx200ab) obj;
        obj = knownOcsps;
        sbx200hu.a(ref obj);
        knownOcsps = (sbx200ac) obj;
        obj = message;
        sbx200hu.a(ref obj);
        message = (sbx200b4) obj;
        obj = socketSettings;
        sbx200hu.a(ref obj);
        socketSettings = (sbx200ad) obj;
        obj = securityInfo;
        sbx200hu.a(ref obj);
        securityInfo = (sbx200cg) obj;
        obj = signingCertificate;
        sbx200hu.a(ref obj);
        signingCertificate = (sbx200v) obj;
        obj = proxySettings;
        sbx200hu.a(ref obj);
        proxySettings = (sbx200ae) obj;
        obj = tlsSettings;
        sbx200hu.a(ref obj);
        tlsSettings = (sbx200af) obj;
        obj = trustedCertificates;
        sbx200hu.a(ref obj);
        trustedCertificates = (sbx200t) obj;
        obj = usedCertificates;
        sbx200hu.a(ref obj);
        usedCertificates = (sbx200t) obj;
        base.a9();
    }

    /// <summary>
    ///   <para>Gets the index of the part in the parts tree.</para>
    /// </summary>
    /// <remarks>This method returns the index of the part associated with a specified unique Part/@HashString value in the parts tree or -1 if such part is not found.</remarks>
#pragma warning disable 1587
    /// <param name="hashString">Specifies the part hash string.</param>
#pragma warning restore 1587
    /// <returns> This method returns the index of the part associated with a specified unique Part/@HashString value in the parts tree or -1 if such part is not found.</returns>
#pragma warning disable 1587
    /// <remarks><code> '[VB.NET]<br />' Get the index of a part of the message:<br />Dim i As Integer = MailReader1.GetPartIndex(MailReader1.Part(1).HashString)<br />' And then print the first symbols of the found part:<br />MailReader1.SelectPart(i)<br />MessageBox.Show(MailReader1.GetText(1024))</code></remarks>
#pragma warning restore 1587
    public int a(string hashString) {
        // Linear search with an ordinal string match; returns the first match, or -1 when nothing
        // matches or no message has been parsed.
        int index;
        int result = -1;
        if (message == null) return result;
        for (index = 0; index <= message.alt.Count - 1;  ++index) {
            if (message.alt.a(index).aa()== hashString) {
                result = index;
                return result;
            }
        }

        return result;
    }

    /// <summary>
    ///   <para>Parses a MIME message.</para>
    /// </summary>
    /// <remarks>This method begins the parsing of the MIME message located in the specified file.</remarks>
#pragma warning disable 1587
    /// <param name="fileName">Specifies the path to the file where the email message structure to be parsed is stored.</param>
#pragma warning restore 1587
#pragma warning disable 1587
    /// <remarks><code> '[VB.NET]<br />' in this example we will iterate through the file and print information<br />For i As Integer = 0 To MailReader1.PartCount - 1<br />MailReader1.SelectPart(i) <br />TextBox1.Text &amp; "File name: " &amp; Convert.ToString(MailReader1.Filename)<br />TextBox1.Text &amp; "Content type: " &amp; Convert.ToString(MailReader1.Filename)<br />TextBox1.Text &amp; "Content subtype: " &amp; Convert.ToString(MailReader1.Filename)<br />Next</code></remarks>
#pragma warning restore 1587
    public void b(string fileName) {
        sbx200cd reader = this;
        System.IO.Stream stream = sbx200h1.d(fileName);
        try {
            reader.ParseStream(stream);
        }
        finally {
            object obj = stream;
            sbx200hu.a(ref obj);
            stream = (System.IO.Stream) obj;
        }
    }

    /// <summary>
    ///   <para>Begins parsing of the MIME structure.</para>
    /// </summary>
    /// <remarks>This method begins the parsing of the MIME structure located in the supplied .NET Stream.</remarks>
#pragma warning disable 1587
    /// <param name="stream">Specifies the input stream containing the email message structure to be parsed.</param>
#pragma warning restore 1587
#pragma warning disable 1587
    /// <remarks><code> '[VB.NET]<br />' in this example we will iterate through the file and print information<br />For i As Integer = 0 To MailReader1.PartCount - 1<br />MailReader1.SelectPart(i) <br />TextBox1.Text &amp; "File name: " &amp; Convert.ToString(MailReader1.Filename)<br />TextBox1.Text &amp; "Content type: " &amp; Convert.ToString(MailReader1.Filename)<br />TextBox1.Text &amp; "Content subtype: " &amp; Convert.ToString(MailReader1.Filename)<br />Next</code></remarks>
#pragma warning restore 1587
    public void b(System.IO.Stream stream) {
        sbx200cd reader = this;
        reader.ParseStream(stream);
    }

    /// <summary>
    ///   <para>Begins parsing of the MIME structure.</para>
    /// </summary>
    /// <remarks>This method begins the parsing of the MIME structure located in the supplied byte array.</remarks>
#pragma warning disable 1587
    /// <param name="data">An array of bytes containing an email message.</param>
#pragma warning restore 1587
#pragma warning disable 1587
    /// <remarks><code> '[VB.NET]<br />' in this example we will iterate through the file and print information<br />For i As Integer = 0 To MailReader1.PartCount - 1<br />MailReader1.SelectPart(i) <br />TextBox1.Text &amp; "File name: " &amp; Convert.ToString(MailReader1.Filename)<br />TextBox1.Text &amp; "Content type: " &amp; Convert.ToString(MailReader1.Filename)<br />TextBox1.Text &amp; "Content subtype: " &amp; Convert.ToString(MailReader1.Filename)<br />Next</code></remarks>
#pragma warning restore 1587
    public void a(byte[] data) {
        // A null array is treated as empty input, so the empty stream goes through the normal
        // parser error path.
        sbx200cd reader = this;
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        try {
            System.IO.MemoryStream target = stream;
            byte[] buffer = data;
            int offset = 0;
            byte[] source = data;
            int count;
            if (data!= null) count = source.Length;
            else count = 0;
            target.Write(buffer,offset,count);
            // The stream is rewound to the start after writing, otherwise the parser would start
            // reading at the end of the data.
            stream.Position = 0;
            reader.ParseStream(stream);
        }
        finally {
            object obj = stream;
            sbx200hu.a(ref obj);
            stream = (System.IO.MemoryStream) obj;
        }
    }

    /// <summary>
    ///   <para>A collection of the message attachments (if any).</para>
    /// </summary>
    /// <remarks><para><code>Attachments</code> is an array of the Attachment objects, which stores and provides access to the attachments contained in the message parts structure specified in <code>MailReader.Message</code> property.</para>
    /// <para>The <code>Attachments</code> collection represents a file read mode and can only be accessed after specifying a message.</para>
    /// <para>You can check the number of attachments in the structure and browse the collection by iterating through the collection items one-by-one using an iterator or any other preferable form.</para>
    /// <para><b>Reading Support</b><br />The subcomponent introduces collections with a similar behavior. The common collection features include the following:</para>
    /// <para>1. The state of item in the collection is controlled by the collection internally and cannot be changed by a user.<br />2. Access to collection items is made through the indexer and when iterating through the collection.<br />3. In all collections Count property is represented with type int.<br />4. Collections have the Clear method.</para>
    /// </remarks>
    public sbx200ce e() {
        // The collection accessors dereference message, so they throw if no message has been
        // parsed or assigned.
        sbx200ce result = message.ap();
        return result;
    }

    /// <summary>
    ///   <para>A collection containing information about the message BCC recipients.</para>
    /// </summary>
    public sbx200cf g() {
        sbx200cf result = message.aq();
        return result;
    }

    /// <summary>
    ///   <para>Specifies the certificate storage for certificates used in message validation.</para>
    /// </summary>
    /// <remarks>This property allows you to configure the Mail Reader component with a custom certificate storage component. MailReader will use the specified in this property custom certificate storage when building certificate chains for signature validation purposes.</remarks>
    public sbx200t i() {
        sbx200t result = certificates;
        return result;
    }

    /// <summary>
    ///   <para>A collection containing information about the message CC recipients.</para>
    /// </summary>
    /// <remarks><para>You use the <code>Recipient</code> property in order to receive a recipient of the message in the specified order and browse the list of recipients.</para></remarks>
    public sbx200cf m() {
        sbx200cf result = message.@as();
        return result;
    }

    /// <summary>
    ///   <para>The certificate used to decrypt the message.</para>
    /// </summary>
    public sbx200v n() {
        sbx200v result = decryptionCertificate;
        return result;
    }

    /// <summary>
    ///   <para>A collection containing information about the message sender.</para>
    /// </summary>
    /// <remarks><para>The <code>Sender</code> property is a collection of <code>Recipient</code> records containing contact details of the parties involved in message processing.</para>
    /// <para>You use the <code>Recipient</code> property in order to receive a recipient of the message in the specified order and browse the list of recipients.</para></remarks>
    public sbx200cf o() {
        sbx200cf result = message.ay();
        return result;
    }

    public bool p() {
        bool result = offlineMode;
        return result;
    }

    /// <summary>
    ///   <para>Specifies the certificate storage used to lookup missing chain certificates.</para>
    /// </summary>
    /// <remarks>This property lists the certificates in an arbitrary certificate storage, which MailReader uses to build certificate chains. The certificate chain is built from the certificate in signer information record, looking up an issuer certificate from this something storage, then looking up an issuer certificate for that certificate, and so on. If any certificates are included with the body certificates or other storages (like the local system storage), they will be used before those from this storage is considered.</remarks>
    public sbx200t q() {
        sbx200t result = knownCertificates;
        return result;
    }

    /// <summary>
    ///   <para>Specifies the certificate revocation list storage for certificates used in message processing.</para>
    /// </summary>
    /// <remarks>This property allows you to configure the Mail Reader component with a CRL storage component. MailReader will use the specified in this property custom CRL storage when building certificate chains for signature validation purposes.</remarks>
    public sbx200ab r() {
        sbx200ab result = knownCrls;
        return result;
    }

    /// <summary>
    ///   <para>Specifies the OCSP storage for OCSP requests and responses used in message processing.</para>
    /// </summary>
    /// <remarks>This property allows you to configure the Mail Reader component with a custom OCSP response storage component. MailReader will use the specified in this property custom OCSP response storage when building certificate chains for signature validation purposes.</remarks>
    public sbx200ac s() {
        sbx200ac result = knownOcsps;
        return result;
    }

    /// <summary>
    ///   <para>Contains basic information about the message.</para>
    /// </summary>
    /// <remarks><para>The <code>Message</code> property contains basic information about the message, e.g. headers and metadata such as subject, return path, etc.</para>
    /// <para>The property also provides access to all message attachments, and information about the message recipients and senders.</para></remarks>
    public sbx200b4 t() {
        sbx200b4 result = message;
        return result;
    }

    public bool u() {
        bool result = ignoreChainErrors;
        return result;
    }

    /// <summary>
    ///   <para>A collection of custom message headers.</para>
    /// </summary>
    /// <remarks>The <code>CustomHeaders</code> array includes any custom or non-standard headers and combined headers and their values in the message header.</remarks>
    public sbx200bt v() {
        sbx200bt result = message.bc();
        return result;
    }

    public sbx200ad w() {
        sbx200ad result = socketSettings;
        return result;
    }

    public int x() {
        int result = revocationCheck;
        return result;
    }

    /// <remarks><para>The <code>ReplyTo</code> property is a collection of <code>Recipient</code> records containing contact details of the parties to whom the replies should be directed.</para>
    /// <para>You use the <code>Recipient</code> property in order to receive a recipient of the message in the specified order and browse the list of recipients.</para></remarks>
    public sbx200cf aa() {
        sbx200cf result = message.bh();
        return result;
    }

    /// <summary>
    ///   <para>Contains the security information about the processed message.</para>
    /// </summary>
    public sbx200cg ab() {
        sbx200cg result = securityInfo;
        return result;
    }

    /// <summary>
    ///   <para>Contains information about the message sender.</para>
    /// </summary>
    public sbx200ch ad() {
        sbx200ch result = message.bj();
        return result;
    }

    /// <summary>
    ///   <para>A collection containing information about the message recipients (standard \"To\" recipients).</para>
    /// </summary>
    /// <remarks><para>The <code>Recipient</code> property is a collection of <code>Recipient</code> records containing contact details and certificates of the parties to whom the message was sent.</para>
    /// <para>You use the <code>Recipient</code> property in order to receive a recipient of the message in the specified order and browse the list of recipients.</para></remarks>
    public sbx200cf ag() {
        sbx200cf result = message.bk();
        return result;
    }

    /// <summary>
    ///   <para>The certificate of the message signer.</para>
    /// </summary>
    public sbx200v an() {
        sbx200v result = signingCertificate;
        return result;
    }

    public sbx200ae ao() {
        sbx200ae result = proxySettings;
        return result;
    }

    public sbx200af ap() {
        sbx200af result = tlsSettings;
        return result;
    }

    /// <summary>
    ///   <para>Specifies the certificate storage for body certificates.</para>
    /// </summary>
    /// <remarks>This property allows you to configure the Mail Reader component with a custom certificate storage component. MailReader will use the specified in this property custom certificate storage when building certificate chains for signature validation purposes.</remarks>
    public sbx200t aq() {
        sbx200t result = trustedCertificates;
        return result;
    }

    /// <summary>
    ///   <para>Specifies the certificate storage to save the used body and trusted root certificates to.</para>
    /// </summary>
    /// <remarks>This property allows you to specify a special certificate storage where the certificates used for signature validation will be saved. If one or more of the certificates required for validation is missing from the specified storage, MailReader can fail to validate the signature, for example, attempting to build the chain of the supplied certificate may fail if a missing certificate is not found.</remarks>
    public sbx200t @as() {
        sbx200t result = usedCertificates;
        return result;
    }

    /// <summary>
    ///   <para>Specifies the moment in time at which the signing certificate chain is validated.</para>
    /// </summary>
    public string at() {
        string result = sbx200hu.b(validationMoment);
        return result;
    }

    public sbx200aa au() {
        sbx200aa result = externalCrypto;
        return result;
    }

    public string av() {
        string result = auxValue;
        return result;
    }

    public void a(sbx200t value) {
        // Assigning the same instance does nothing. null releases the collection, and later use
        // then depends on the null checks elsewhere. Any other value is copied into the existing
        // collection, so the caller keeps ownership of its own object.
        if ((object) value == (object) certificates) return;
        if (value == null) {
            object obj = certificates;
            sbx200hu.a(ref obj);
            certificates = (sbx200t) obj;
        }
        else {
            if (certificates == null) certificates = new sbx200t();
            certificates.a(value);
        }
    }

    /// <summary>
    ///   <para>Specifies the certificate to use for decrypting protected message parts.</para>
    /// </summary>
    public void a(sbx200v value) {
        // The component keeps its own clone, so the caller's certificate can be released
        // separately. null clears the setting.
        if ((object) value == (object) decryptionCertificate) return;
        object obj = decryptionCertificate;
        sbx200hu.a(ref obj);
        decryptionCertificate = (sbx200v) obj;
        if (value == null) return;
        decryptionCertificate = new sbx200v();
        value.bj().Clone(decryptionCertificate.bj(), true);
    }

    public void a(bool value) {
        offlineMode = value;
    }

    public void b(sbx200t value) {
        if ((object) value == (object) knownCertificates) return;
        if (value == null) {
            object obj = knownCertificates;
            sbx200hu.a(ref obj);
            knownCertificates = (sbx200t) obj;
        }
        else {
            if (knownCertificates == null) knownCertificates = new sbx200t();
            knownCertificates.a(value);
        }
    }

    /// <summary>
    ///   <para>Specifies the certificate revocation list storage used to lookup missing chain certificates.</para>
    /// </summary>
    /// <remarks>This property lists the CRLs in an arbitrary CRL storage that MailReader uses to build certificate chains. All certificates in the chain are checked against a CRL in that list. If any CRLs are included with the message or other message supplied storages (like the local system storage), they will be used before those from this storage is considered.</remarks>
    public void a(sbx200ab value) {
        if ((object) value == (object) knownCrls) return;
        if (value == null) {
            object obj = knownCrls;
            sbx200hu.a(ref obj);
            knownCrls = (sbx200ab) obj;
        }
        else {
            if (knownCrls == null) knownCrls = new sbx200ab();
            knownCrls.a(value);
        }
    }

    /// <summary>
    ///   <para>Specifies the OCSP response storage used to lookup possibly missing chain certificates.</para>
    /// </summary>
    /// <remarks>This property lists the OCSP responses in an arbitrary response storage that MailReader uses to build certificate chains. If any OCSP responses are included with the parts or other supplied storages (like the local system storage), they will be used before those from this storage are considered.</remarks>
    public void a(sbx200ac value) {
        if ((object) value == (object) knownOcsps) return;
        if (value == null) {
            object obj = knownOcsps;
            sbx200hu.a(ref obj);
            knownOcsps = (sbx200ac) obj;
        }
        else {
            if (knownOcsps == null) knownOcsps = new sbx200ac();
            knownOcsps.a(value);
        }
    }

    /// <summary>
    /// Assigning a message resets state first and then copies the value into this component's own
    /// message object.
    /// </summary>
    public void a(sbx200b4 value) {
        sbx200cd reader = this;
        if ((object) value == (object) message) return;
        reader.ResetState();
        if (value == null) {
            object obj = message;
            sbx200hu.a(ref obj);
            message = (sbx200b4) obj;
        }
        else {
            if (message == null) message = new sbx200b4();
            message.g(value);
        }
    }

    public void b(bool value) {
        ignoreChainErrors = value;
    }

    /// <summary>
    ///   <para>Specifies the behavior of certificate validation when one or more certificates required for validation are missing, and a revocation check for the missing certificate is required.</para>
    /// </summary>
    /// <remarks>Use this property to specify a course to carry out in case when MailReader cannot check the revocation of some certificate in the chain due to a missing revocation provider for that certificate. The revocation provider may be missing due to its absence in <code>SignatureInfo.TrustedCerts</code>, or some revocation provider-related data may be missing in the input, for example, the CRL distribution point may be specified in the certificate, however there may be no CRLs, or one or more CRLs are included in the certificate, but they don't cover some other certificates in the chain. This property is a flags enumeration, therefore several options may be set simultaneously.</remarks>
    public void a(int value) {
        revocationCheck = value;
    }

    public void c(sbx200t value) {
        if ((object) value == (object) trustedCertificates) return;
        if (value == null) {
            object obj = trustedCertificates;
            sbx200hu.a(ref obj);
            trustedCertificates = (sbx200t) obj;
        }
        else {
            if (trustedCertificates == null) trustedCertificates = new sbx200t();
            trustedCertificates.a(value);
        }
    }

    /// <summary>
    ///   <para>Specifies the moment in time at which the signing certificate chain is validated.</para>
    /// </summary>
    public void c(string value) {
        // Stored in parsed form; an unset value makes chain validation use the current time.
        validationMoment = sbx200hu.s(value);
    }

    public void d(string value) {
        auxValue = value;
    }

    /// <summary>
    ///   <para>Contains basic information about the message.</para>
    /// </summary>
    /// <remarks><para>The <code>Message</code> property contains basic information about the message, e.g. headers and metadata such as subject, return path, etc.</para>
    /// <para>The property also provides access to all message attachments, and information about the message recipients and senders.</para></remarks>
    [System.Runtime.CompilerServices.SpecialName]
    public sbx200b4 ay() {
        sbx200cd reader = this;
        return reader.t();
    }
}
