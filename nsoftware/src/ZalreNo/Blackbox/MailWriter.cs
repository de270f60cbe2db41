/*
 * Builds a MIME mail message from the content held in fAMessage and writes it to a file, a stream
 * or a byte array, and all three save methods go through AssembleMessage. AssembleMessage checks
 * the addresses and certificates, creates a library message object and fills it in a fixed order:
 * SetupBody, then SetupSecurityOptionsSMIME, then SetupHeaders, raising named events around the
 * stages. It then writes the message and copies the generated Date, Message-ID and X-Mailer values
 * back into fAMessage. The signing and encryption cert storages live in fields for one assembly
 * only. Address, header and attachment properties forward to fAMessage and recreate it on demand
 * through CheckMessage.
 */
using System;
using System.IO;
using System.Linq;
using ZalreNo.Base;
using ZalreNo.Blackbox;

namespace ZalreNo.Blackbox
{
    /// <remarks>
    /// Assembles a MIME mail message from its addresses, headers, plain-text and
    /// HTML bodies and attachments, optionally signing and encrypting it with S/MIME.
    /// The result can be saved to a file, a stream or a byte array.
    /// </remarks>
    public class MailWriter : ComponentBase
    {
        /// <summary>
        /// Holds the owner when it is a TElMailWriterAdvancedConfig; for any other owner it stays
        /// null.
        /// </summary>
        protected TElMailWriterAdvancedConfig fAAdvancedConfiguration;

        /// <summary>
        /// Encoding code for attachment parts. The AttachEncoding setter keeps it in 0..3, and
        /// MailUtils.ConvertEncoding turns it into the assembler's value during assembly.
        /// </summary>
        protected int fAAttachEncoding;

        /// <summary>
        /// Charset passed to the assembler. It starts as utf-8, and SetCharset restores utf-8 for
        /// null or empty input.
        /// </summary>
        protected string fACharset;

        /// <summary>
        /// Recipient certificates that are loaded into a temporary storage for encryption.
        /// AssembleMessage refuses to encrypt when this is null or empty.
        /// </summary>
        protected TElX509CertificateCollection fACertificates;

        /// <summary>
        /// Header encoding code in 0..3, converted by MailUtils.ConvertHeaderEncoding when the
        /// message is assembled.
        /// </summary>
        protected int fAHeaderEncoding;

        /// <summary>
        /// The message content being written. Setting Message to null frees it and leaves this
        /// field null. Getters then return null, and CheckMessage recreates an empty body for
        /// setters and Attach methods.
        /// </summary>
        protected TElMailWriterMessageBody fAMessage;

        /// <summary>
        /// Writer-level X-Mailer value, which SetupHeaders writes as a header only when it is
        /// non-empty. It is separate from the message body's own XMailer, which is passed to the
        /// message constructor.
        /// </summary>
        protected string fAXMailer;

        /// <summary>
        /// Options object that callers share live through SecurityOptions; its values are read at
        /// each assembly.
        /// </summary>
        protected MailWriterSecurityOptions fASecurityOptions;

        /// <summary>
        /// The writer's own clone of the caller's signing certificate. The SigningCertificate
        /// setter and Dispose free it.
        /// </summary>
        protected TElCertificateInfo fASigningCertificate;

        /// <summary>
        /// Extra certificates added to the signing storage. When this is non-empty, the signature
        /// also includes issuer certificates.
        /// </summary>
        protected TElX509CertificateCollection fAChannelCertificates;

        /// <summary>
        /// Only stored and read back through the TempPath configuration key.
        /// </summary>
        protected string fATempPath;

        /// <summary>
        /// Body text encoding code in 0..3, converted by MailUtils.ConvertEncoding during assembly.
        /// </summary>
        protected int fATextEncoding;

        protected string fADefaultMIMEBoundary;

        /// <summary>
        /// Encryption storage for one assembly only. SetupSecurityOptionsSMIME creates it from
        /// fACertificates, and AssembleMessage frees it and nulls the field once the message is
        /// written.
        /// </summary>
        protected SBCustomCertStorage.TElMemoryCertStorage fADestCertStorage;

        /// <summary>
        /// Signing storage with the same per-assembly lifetime. It holds the signing certificate
        /// plus any channel certificates.
        /// </summary>
        protected SBCustomCertStorage.TElMemoryCertStorage fASignCertStorage;

        protected TElMailWriterExtension fAExtension;

        /// <summary>
        /// Counter behind the numbered test boundaries. It is never reset, so a second message from
        /// the same writer continues the numbering.
        /// </summary>
        protected int fALastRandomBoundary;

        /// <summary>
        /// Set through the TestMode configuration key; it switches GenerateMIMEBoundary to numbered
        /// boundaries.
        /// </summary>
        protected bool fUseDeterministicBoundaries;

        protected string GenerateMIMEBoundary()
        {
            string result;

            // Test mode gives reproducible output. The first call on a new writer returns the
            // prefix followed by 1, the next call the prefix followed by 2, and so on across all
            // multiparts and assemblies.
            if (fUseDeterministicBoundaries)
            {
                fALastRandomBoundary++;
                result = @"---=_Test_Boundary_" + BlackboxUtils.IntToStr(fALastRandomBoundary);
            }
            else
            {
                // Outside test mode an empty string is returned, and the caller assigns it as the
                // boundary.
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Used by the Attach methods and by every non-null property setter, so they never write
        /// through a freed body.
        /// </summary>
        protected void CheckMessage()
        {
            if (fAMessage == null)
            {
                fAMessage = new TElMailWriterMessageBody();
            }
        }

        protected int GetProposedBitsInKey()
        {
            int result;
            int KeyLength = 0;
            int BlockLength = 0;
            SBSymmetricCrypto.TElSymmetricCryptoFactory f;

            // A nonzero BitsInKey, set directly or through the BitsInKey configuration key, is
            // used as is. 0 means the size is derived from the chosen algorithm.
            if (fASecurityOptions.BitsInKey != 0)
            {
                result = fASecurityOptions.BitsInKey;
                return result;
            }

            int alg = AlgorithmUtils.GetCryptAlgorithmID(fASecurityOptions.EncryptionAlgorithm);
            f = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
            try
            {
                // The factory reports the default key length in bytes, so a 16-byte default gives
                // 16 * 8 = 128 bits.
                f.GetDefaultKeyAndBlockLengths(alg, ref KeyLength, ref BlockLength);
                result = KeyLength * 8;
            }
            finally
            {
                // The factory is freed in finally, whether or not the lookup throws.
                object tmpObject = f;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                f = (SBSymmetricCrypto.TElSymmetricCryptoFactory)tmpObject;
            }

            return result;
        }

        /// <summary>
        /// Copies header values from fAMessage onto the message's main part. It runs after
        /// SetupBody has installed the final main part, so these fields land on the root that is
        /// written. Optional values are applied only when non-empty or true, which leaves the
        /// assembler's own values in place otherwise. Priority is the one value that is always set.
        /// </summary>
        protected void SetupHeaders(SBMIME.TElMessage message)
        {
            // A sender is added only when one exists and is not empty. A Sender set to null simply
            // adds nothing.
            if (fAMessage.Sender != null && (!fAMessage.Sender.IsEmpty))
            {
                message.Sender.AddAddress(fAMessage.Sender.DisplayName, fAMessage.Sender.Address);
            }

            // SetupAddresses clears each target list and refills it. A null source list leaves the
            // target untouched.
            SetupAddresses(fAMessage.FromList, message.From);
            SetupAddresses(fAMessage.ToList, message.To_);
            SetupAddresses(fAMessage.CCList, message.CC);
            SetupAddresses(fAMessage.BCCList, message.BCC);
            SetupAddresses(fAMessage.ReplyToList, message.ReplyTo);

            if (!string.IsNullOrEmpty(fAMessage.Comments))
            {
                message.SetComments(fAMessage.Comments);
            }

            string sTmp;
            sTmp = fAMessage.Date;
            // The date is stored as a string and parsed here. After a first assembly
            // DoPostAssembleActions fills it in, so later saves from the same writer reuse that
            // date.
            if (!string.IsNullOrEmpty(sTmp))
            {
                message.SetDate(BlackboxUtils.StrToDateTime(sTmp));
            }

            if (fAMessage.RequestDeliveryReceipt)
            {
                message.RequestDeliveryReceipt = true;
            }

            // Like Date, a Message-ID generated by one assembly is written back and then reused by
            // later saves.
            if (!string.IsNullOrEmpty(fAMessage.MessageID))
            {
                message.MessageID = fAMessage.MessageID;
            }

            if (!string.IsNullOrEmpty(fAMessage.InReplyTo))
            {
                message.SetInReplyTo(fAMessage.InReplyTo);
            }

            if (!string.IsNullOrEmpty(fAMessage.Keywords))
            {
                message.SetKeywords(fAMessage.Keywords);
            }

            if (!string.IsNullOrEmpty(fAXMailer))
            {
                // The writer's XMailer is written here, not the message body's XMailer.
                message.MainPart.SetFieldValue("X-Mailer", fAXMailer, true);
            }

            message.Priority = MailUtils.ConvertPriority(fAMessage.Priority);

            if (fAMessage.RequestReadReceipt)
            {
                message.RequestReadReceipt = true;
            }

            if (!string.IsNullOrEmpty(fAMessage.References))
            {
                message.SetReferences(fAMessage.References);
            }

            if (!string.IsNullOrEmpty(fAMessage.ReturnPath))
            {
                message.SetReturnPath(fAMessage.ReturnPath);
            }

            if (!string.IsNullOrEmpty(fAMessage.Subject))
            {
                message.SetSubject(fAMessage.Subject);
            }

            if (fAMessage.Headers != null)
            {
                // Custom headers are appended to the main part header in list order, after the
                // standard fields set above.
                for (int i = 0; i < fAMessage.Headers.Count; i++)
                {
                    TElMailMessageHeader header = fAMessage.Headers[i];
                    message.MainPart.Header.AddField(header.Name, header.Value, false);
                }
            }
        }

        /// <summary>
        /// Copies one address list into a MIME address list. Addresses without a group name are
        /// added directly. Grouped addresses go into TElMailAddressGroup objects, one per group
        /// name, collected in a temporary name-to-group list. Nothing happens when either list is
        /// null.
        /// </summary>
        protected void SetupAddresses(TElMailAddressList addressList, 
            SBMIME.TElMailAddressList message)
        {
            if (addressList == null || message == null)
            {
                return;
            }

            // Clearing first makes the target mirror the source exactly, so an empty source leaves
            // an empty target.
            message.Clear();

            if (addressList.Count == 0)
            {
                return;
            }

            SBStringList.TElStringList groups = new SBStringList.TElStringList();
            try
            {
                // Group names match case-insensitively. Entries A (no group), B ('Team') and C
                // ('team') give A as a plain address and a single group named 'Team' that holds B
                // and C.
                groups.CaseSensitive = false;
                for (int i = 0; i < addressList.Count; i++)
                {
                    TElMailAddress address = addressList[i];
                    if (string.IsNullOrEmpty(address.GroupName))
                    {
                        message.AddAddress(address.DisplayName, address.Address);
                    }
                    else
                    {
                        int j = groups.IndexOf(address.GroupName);
                        SBMIME.TElMailAddressGroup addressGroup;
                        if (j >= 0)
                        {
                            addressGroup = groups.get_Objects(j) as 
                                SBMIME.TElMailAddressGroup;
                        }
                        else
                        {
                            // A group is added to the message the first time its name is seen, so
                            // groups appear in the order of their first member.
                            addressGroup = new SBMIME.TElMailAddressGroup();
                            addressGroup.Name = address.GroupName;
                            message.AddGroup(addressGroup, false);
                            groups.AddObject(addressGroup.Name, addressGroup);
                        }

                        addressGroup.AddAddress(address.DisplayName, address.Address);
                    }
                }
            }
            finally
            {
                // The lookup list is freed even when adding an address throws.
                object tmpObject = groups;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                groups = (SBStringList.TElStringList)tmpObject;
            }
        }

        /// <summary>
        /// Fills a part for a regular attachment: data (zero length when Data is null), optional
        /// Content-ID and description, content type, then an 'attachment' disposition with its
        /// parameters. SetupBody uses it for non-inline attachments and for a sole attachment that
        /// becomes the whole message.
        /// </summary>
        protected void SetupAttachment(TElMailAttachment attachment, 
            SBMIME.TElMessagePart part)
        {
            part.SetData(attachment.Data, 0, attachment.Data != null ? 
                attachment.Data.Length : 0);
            if (!string.IsNullOrEmpty(attachment.ContentID))
            {
                part.SetContentID(attachment.ContentID, false);
            }

            if (!string.IsNullOrEmpty(attachment.Description))
            {
                part.SetContentDescription(attachment.Description, 
                    false);
            }

            // With no content type set, the part's content type is set to "application",
            // and the subtype defaults to "octet-stream" when it is empty too. On this path the
            // attachment object itself is not changed.
            if (string.IsNullOrEmpty(attachment.ContentType))
            {
                part.SetContentType("application", false);
                if (string.IsNullOrEmpty(attachment.ContentSubtype))
                {
                    part.SetContentSubtype("octet-stream", false);
                }
                else
                {
                    part.SetContentSubtype(attachment.ContentSubtype, 
                        false);
                }
            }
            else
            {
                // With an explicit type, the subtype is copied as given, even when it is empty.
                part.SetContentType(attachment.ContentType, false);
                part.SetContentSubtype(attachment.ContentSubtype, false);
            }

            SetupAttachmentAttributes(attachment, false, part);
        }

        /// <summary>
        /// Sets Content-Disposition to inline or attachment, then reads the field back and rebuilds
        /// its parameters from the attachment. If the field cannot be found, no parameters are
        /// written. Existing parameters are cleared first, so the list reflects only this
        /// attachment.
        /// </summary>
        protected void SetupAttachmentAttributes(TElMailAttachment attachment, 
            bool inline_, SBMIME.TElMessagePart part)
        {
            if (inline_)
            {
                part.SetContentDisposition("inline", true);
            }
            else
            {
                part.SetContentDisposition("attachment", true);
            }

            SBMIME.TElMessageHeaderField field;
            field = part.Header.GetField("Content-Disposition", 0);

            if (field == null)
            {
                return;
            }

            field.ClearParams();
            if (!string.IsNullOrEmpty(attachment.FileName))
            {
                field.AddParam("filename", attachment.FileName);
            }

            // Each date is written in RFC 822 form, and only when it differs from the empty date
            // value.
            if (!BlackboxUtils.IsEmptyDateTime(attachment.CreationDate))
            {
                field.AddParam("creation-date", 
                    SBUtils.__Global.UniversalDateTimeToRFC822DateTimeString(
                        attachment.CreationDate));
            }

            if (!BlackboxUtils.IsEmptyDateTime(attachment.ModificationDate))
            {
                field.AddParam("modification-date", 
                    SBUtils.__Global.UniversalDateTimeToRFC822DateTimeString(
                        attachment.ModificationDate));
            }

            if (!BlackboxUtils.IsEmptyDateTime(attachment.ReadDate))
            {
                field.AddParam("read-date", 
                    SBUtils.__Global.UniversalDateTimeToRFC822DateTimeString(
                        attachment.ReadDate));
            }

            // Size 0 is still written as size=0; only a negative size, such as -1, leaves the
            // parameter out.
            if (attachment.Size >= 0)
            {
                field.AddParam("size", BlackboxUtils.IntToStr(attachment.Size));
            }
        }

        /// <summary>
        /// Attaches an S/MIME handler to the main part when signing, encrypting or both are
        /// requested; with neither, the part gets no handler. It must run after SetupBody has set
        /// the final main part. The cert storages go into fields rather than locals so they outlive
        /// this call and are still there when AssembleMessage writes the message, which frees them
        /// afterwards.
        /// </summary>
        protected void SetupSecurityOptionsSMIME(SBMIME.TElMessage message)
        {
            SBSMIMECore.TElMessagePartHandlerSMime handler;

            if (!fASecurityOptions.Sign && (!fASecurityOptions.Encrypt))
            {
                return;
            }

            handler = new SBSMIMECore.TElMessagePartHandlerSMime(null);
            if (fASecurityOptions.Sign)
            {
                handler.EncoderSigned = true;
                // SignatureFormat 0 selects the clear-format signature, and 1 turns it off.
                handler.EncoderSignOnlyClearFormat = fASecurityOptions.SignatureFormat == 0;
                handler.EncoderMicalg = fASecurityOptions.HashAlgorithm;
                handler.EncoderSignBeforeCrypt = 
                    fASecurityOptions.SignBeforeEncrypting;
                handler.EncoderSignTime = SBUtils.__Global.DateTimeClone(
                    fASecurityOptions.SigningDateTime);
                handler.EncoderSignRootHeader = 
                    fASecurityOptions.SignRootHeader;
                handler.EncoderIgnoreCertAddress = true;
                fASignCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(
                    (SBBaseClasses.Component)null);
                // The storage starts with the writer's clone of the signing certificate.
                // AssembleMessage has already checked that the certificate exists and has a
                // private key.
                fASignCertStorage.Add(fASigningCertificate.Certificate, true);
                // Issuer certificates are included only when channel certificates were supplied.
                if (fAChannelCertificates != null && 
                    fAChannelCertificates.Count > 0)
                {
                    CertificateUtils.AddCertificates(fAChannelCertificates
                        , fASignCertStorage, false);
                    handler.EncoderIncludeIssuerCertificates = true;
                }

                handler.EncoderSignCertStorage = fASignCertStorage;
            }

            if (fASecurityOptions.Encrypt)
            {
                handler.EncoderCrypted = true;
                // The key size is the explicit BitsInKey or the algorithm's default, as worked out
                // by GetProposedBitsInKey.
                handler.EncoderCryptBitsInKey = GetProposedBitsInKey();
                handler.EncoderCryptAlgorithm = AlgorithmUtils.GetCryptAlgorithmID(
                    fASecurityOptions.EncryptionAlgorithm);
                handler.EncoderAlignEncryptedKey = true;
                fADestCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(
                    (SBBaseClasses.Component)null);
                // All recipient certificates go into the encryption storage. AssembleMessage has
                // ensured there is at least one.
                CertificateUtils.AddCertificates(fACertificates, 
                    fADestCertStorage, true);
                handler.EncoderCryptCertStorage = fADestCertStorage;
            }

            message.MainPart.MessagePartHandler = handler;
        }

        /// <summary>
        /// Builds the MIME tree and installs it as the main part. The HTML body gives no part when
        /// it is empty, a multipart/related holding the HTML and then each inline attachment when
        /// inline attachments exist, and otherwise a single html text part. A plain body next to
        /// HTML gives multipart/alternative with plain first. For example, plain and HTML with no
        /// attachments give an alternative root with two children.
        /// </summary>
        protected void SetupBody(SBMIME.TElMessage message)
        {
            SBMIME.TElMessagePart body = null;
            SBMIME.TElMessagePart html = null;
            SBMIME.TElMessagePart content = null;
            SBMIME.TElMessagePart bodyholder = null;
            SBMIME.TElMessagePart main = null;
            TElMailAttachment attachment;
            int i;
            // n is read once and used by every loop below.
            int n = fAMessage.Attachments.Count;
            try
            {
                if (string.IsNullOrEmpty(fAMessage.BodyHTML))
                {
                    html = null;
                }
                else if (fAMessage.HasInlineAttachments)
                {
                    html = new SBMIME.TElMultiPartList();
                    ((SBMIME.TElMultiPartList)(html)).Boundary = GenerateMIMEBoundary();
                    html.SetContentSubtype("related", false);
                    bodyholder = new SBMIME.TElPlainTextPart();
                    bodyholder.SetContentSubtype("html", false);
                    bodyholder.SetText(fAMessage.BodyHTML);
                    // Each part is nulled right after it is handed to a parent. The finally block
                    // therefore frees only parts that were never attached, such as one built when
                    // an exception interrupts a loop.
                    html.AddPart(bodyholder);
                    bodyholder = null;
                    for (i = 0; i < n; i++)
                    {
                        attachment = fAMessage.Attachments[i];
                        // Only inline attachments go into the related part. They get an inline
                        // disposition here, and the mixed root built later skips them.
                        if (attachment.IsInline)
                        {
                            bodyholder = new SBMIME.TElMessagePart(message, (SBMIME.TElMessagePart)null);
                            bodyholder.SetContentID(attachment.ContentID, false);
                            byte[] tmpArr = attachment.Data;
                            bodyholder.SetData(tmpArr, 0, tmpArr != null ? tmpArr.Length : 0);
                            if (!string.IsNullOrEmpty(attachment.Description))
                            {
                                bodyholder.SetContentDescription(attachment.Description, 
                                    false);
                            }

                            // MailUtils.SetupContentType sets the inline part's type, instead of
                            // the fallback used by SetupAttachment.
                            MailUtils.SetupContentType(attachment, bodyholder);
                            SetupAttachmentAttributes(attachment, true, 
                                bodyholder);
                            html.AddPart(bodyholder);
                            bodyholder = null;
                        }
                    }
                }
                else
                {
                    html = new SBMIME.TElPlainTextPart(message, (SBMIME.TElMessagePart)null);
                    html.SetContentSubtype("html", false);
                    html.SetText(fAMessage.BodyHTML);
                }

                // With no plain text, the HTML part (or null) moves to content, and html is nulled
                // so finally does not free it.
                if (string.IsNullOrEmpty(fAMessage.BodyPlain))
                {
                    body = null;
                    content = html;
                    html = null;
                }
                else
                {
                    body = new SBMIME.TElPlainTextPart(message, (SBMIME.TElMessagePart)null);
                    body.SetText(fAMessage.BodyPlain);
                    // A plain body with no HTML becomes the content on its own.
                    if (html == null)
                    {
                        content = body;
                        body = null;
                    }
                    else
                    {
                        content = new SBMIME.TElMultiPartList(message, (SBMIME.TElMessagePart)null);
                        ((SBMIME.TElMultiPartList)(content)).Boundary = GenerateMIMEBoundary();
                        content.SetContentSubtype("alternative", false);
                        content.AddPart(body);
                        body = null;
                        content.AddPart(html);
                        html = null;
                    }
                }

                // With no body text at all, zero attachments give an empty text part and one
                // attachment becomes the message root itself. Two or more attachments form a
                // multipart/mixed of every attachment, including inline ones, because this path
                // has no IsInline check.
                if (content == null)
                {
                    if (n == 0)
                    {
                        main = new SBMIME.TElPlainTextPart(message, (SBMIME.TElMessagePart)null);
                    }
                    else if (n == 1)
                    {
                        attachment = fAMessage.Attachments[0];
                        main = new SBMIME.TElMessagePart();
                        SetupAttachment(attachment, main);
                    }
                    else
                    {
                        main = new SBMIME.TElMultiPartList(message, (SBMIME.TElMessagePart)null);
                        ((SBMIME.TElMultiPartList)(main)).Boundary = GenerateMIMEBoundary();
                        main.SetContentSubtype("mixed", false);
                        for (i = 0; i < n; i++)
                        {
                            attachment = fAMessage.Attachments[i];
                            bodyholder = new SBMIME.TElMessagePart(message, (SBMIME.TElMessagePart)null);
                            SetupAttachment(attachment, bodyholder);
                            main.AddPart(bodyholder);
                            bodyholder = null;
                        }
                    }
                }
                else if (!fAMessage.HasAttachments)
                {
                    // Body text with no attachments makes the body part the root.
                    main = content;
                    content = null;
                }
                else
                {
                    // Otherwise the root is multipart/mixed, with the body first and then each
                    // non-inline attachment in list order.
                    main = new SBMIME.TElMultiPartList(message, (SBMIME.TElMessagePart)null);
                    ((SBMIME.TElMultiPartList)(main)).Boundary = GenerateMIMEBoundary();
                    main.SetContentSubtype("mixed", false);
                    main.AddPart(content);
                    content = null;
                    for (i = 0; i < n; i++)
                    {
                        attachment = fAMessage.Attachments[i];
                        if (!attachment.IsInline)
                        {
                            bodyholder = new SBMIME.TElMessagePart(message, (SBMIME.TElMessagePart)null);
                            SetupAttachment(attachment, bodyholder);
                            main.AddPart(bodyholder);
                            bodyholder = null;
                        }
                    }
                }

                // After SetMainPart the message holds the tree, so main is nulled to keep finally
                // from freeing it.
                message.SetMainPart(main, false);
                main = null;
            }
            finally
            {
                // Frees any part that was built but never attached. On the normal path every one
                // of these locals is null by now.
                object tmpObject = bodyholder;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                bodyholder = (SBMIME.TElMessagePart)tmpObject;
                tmpObject = body;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                body = (SBMIME.TElMessagePart)tmpObject;
                tmpObject = html;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                html = (SBMIME.TElMessagePart)tmpObject;
                tmpObject = content;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                content = (SBMIME.TElMessagePart)tmpObject;
                tmpObject = main;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                main = (SBMIME.TElMessagePart)tmpObject;
            }
        }

        /// <summary>
        /// Validates the writer's state, then builds, secures, adds headers to and writes one
        /// message into outputStream. A stream and a message must exist, and From needs at least
        /// one address. Several From addresses need a Sender with an address, signing needs a
        /// certificate with a private key, and encryption needs at least one recipient certificate.
        /// The stages keep a fixed order because SetupSecurityOptionsSMIME and SetupHeaders both
        /// work on the main part that SetupBody installs.
        /// </summary>
        protected void AssembleMessage(Stream outputStream)
        {
            if (outputStream == null)
            {
                BlackboxUtils.RaiseError(1048577, "No output stream provided");
            }

            if (fAMessage == null)
            {
                BlackboxUtils.RaiseError(1048578, "No mail message has been provided");
            }

            TElMailAddressList from = FromList_get();
            if (from == null || from.Count == 0)
            {
                BlackboxUtils.RaiseError(1048578, 
                    "The From address is empty; at least one address is required");
            }

            if (from.Count > 1 && (Sender_get() == null || 
                string.IsNullOrEmpty(Sender_get().Address)))
            {
                BlackboxUtils.RaiseError(1048578, 
                    "A non-empty Sender address is required in case of several From addresses");
            }

            if (fASecurityOptions.Sign)
            {
                if (fASigningCertificate == null || 
                    fASigningCertificate.Certificate == null)
                {
                    BlackboxUtils.RaiseError(1048578, "No signing certificate is provided");
                }

                if (!fASigningCertificate.Certificate.PrivateKeyExists)
                {
                    BlackboxUtils.RaiseError(1048581, 
                        "The certificate does not have an associated private key");
                }
            }

            if (fASecurityOptions.Encrypt && (fACertificates == null || 
                fACertificates.Count == 0))
            {
                BlackboxUtils.RaiseError(1048578, "No encryption certificate(s) provided");
            }

            // The message is constructed with the message body's XMailer; the writer's XMailer
            // property is applied later in SetupHeaders.
            SBMIME.TElMessage message = new SBMIME.TElMessage(false, fAMessage.XMailer);
            try
            {
                // Named events fire around the stages, each carrying the message object, so
                // handlers can adjust it before the next stage.
                RaiseEvent(0, "MailWriter.BeforeSetupStructure.Message", message);
                SetupBody(message);
                RaiseEvent(0, "MailWriter.AfterSetupStructure.Message", message);
                SetupSecurityOptionsSMIME(message);
                RaiseEvent(0, "MailWriter.AfterSetupSecurity.Message", message);
                SetupHeaders(message);
                RaiseEvent(0, "MailWriter.AfterSetupHeader.Message", message);
                int assembleError = 0;
                try
                {
                    // The charset and the three encoding codes are converted into the assembler's
                    // own values here.
                    assembleError = message.AssembleMessage(outputStream, 
                        fACharset, MailUtils.ConvertHeaderEncoding(fAHeaderEncoding), 
                        MailUtils.ConvertEncoding(fATextEncoding), 
                        MailUtils.ConvertEncoding(fAAttachEncoding), false);
                    RaiseEvent(0, "MailWriter.Assembled.Message", message);
                }
                catch (Exception e)
                {
                    CommonUtils.WrapException(e, 22020097, 
                        "Failed to assemble the mail message");
                }

                // Return codes 0 and 1 are accepted. Any other code is reported with its value, so
                // a code of 2 raises the assemble error with 2 in its text.
                if (assembleError != 0 && assembleError != 1)
                {
                    BlackboxUtils.RaiseError(22020097, 
                        "Failed to assemble a message with error code {0}", 
                        new object[] { assembleError });
                }

                DoPostAssembleActions(message);
            }
            finally
            {
                // The message and both storages are freed and the fields nulled, so the next
                // assembly creates fresh storages.
                object tmpObject = message;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                message = (SBMIME.TElMessage)tmpObject;
                tmpObject = fADestCertStorage;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                fADestCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)tmpObject;
                tmpObject = fASignCertStorage;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                fASignCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)tmpObject;
            }
        }

        /// <summary>
        /// Writes generated values back to fAMessage so callers can read them. It copies the Date
        /// header when none was set and the header parses, the Message-ID when none was set, and
        /// the X-Mailer header when the body had none. Since SetupHeaders applies a non-empty Date
        /// and MessageID, a second save from the same writer reuses the first save's values.
        /// </summary>
        protected void DoPostAssembleActions(SBMIME.TElMessage message)
        {
            SBMIME.TElMessageHeaderField field;

            if (string.IsNullOrEmpty(fAMessage.Date))
            {
                field = message.MainPart.Header.GetField("Date", 0);
                if (field != null)
                {
                    DateTime tmp = BlackboxUtils.EmptyDateTime();
                    // The date is stored only when the header parses, so an unparsable Date leaves
                    // the field empty.
                    if (SBUtils.__Global.RFC822TimeStringToUniversalTime(field.Value, 
                        ref tmp))
                    {
                        fAMessage.Date = BlackboxUtils.DateTimeToStr(tmp);
                    }
                }
            }

            if (string.IsNullOrEmpty(fAMessage.MessageID))
            {
                fAMessage.MessageID = message.MessageID;
            }

            if (string.IsNullOrEmpty(fAMessage.XMailer))
            {
                field = message.MainPart.Header.GetField("X-Mailer", 0);
                if (field != null)
                {
                    fAMessage.fXMailer = field.Value;
                }
            }
        }

        /// <summary>
        /// Handles three keys, matched case-insensitively; any other key goes to the base class.
        /// </summary>
        protected override string GetConfiguration(string key)
        {
            string result;
            if (SBStrUtils.__Global.StringEqualsIgnoreCase(key, "BitsInKey"))
            {
                result = IntToConfigValue(fASecurityOptions.BitsInKey);
            }
            else if (SBStrUtils.__Global.StringEqualsIgnoreCase(key, "TempPath"))
            {
                result = StrToConfigValue(fATempPath);
            }
            else if (SBStrUtils.__Global.StringEqualsIgnoreCase(key, "TestMode"))
            {
                result = BoolToConfigValue(fUseDeterministicBoundaries);
            }
            else
            {
                result = base.GetConfiguration(key);
            }

            return result;
        }

        protected override void SetConfiguration(string key, string value)
        {
            if (SBStrUtils.__Global.StringEqualsIgnoreCase(key, "BitsInKey"))
            {
                // The current value is passed as the conversion default, and the 64-bit result is
                // cast to int.
                fASecurityOptions.BitsInKey = (int)ConfigValueToInt64(value, fASecurityOptions.BitsInKey);
            }
            else if (SBStrUtils.__Global.StringEqualsIgnoreCase(key, "TempPath"))
            {
                fATempPath = ConfigValueToStr(value);
            }
            else if (SBStrUtils.__Global.StringEqualsIgnoreCase(key, "TestMode"))
            {
                fUseDeterministicBoundaries = ConfigValueToBool(value, fUseDeterministicBoundaries);
            }
            else
            {
                base.SetConfiguration(key, value);
            }
        }

        /// <summary>
        /// Sets the defaults: utf-8, encoding codes 0, empty X-Mailer and temp path, a fresh
        /// message body, options, extension and certificate collections, no signing certificate and
        /// test mode off. MailUtils.Initialize and GlobalSettings.Instance().Apply() run on every
        /// construction.
        /// </summary>
        public MailWriter(object owner, object attributesPool) :
            base(owner, attributesPool)
        {
            if (owner is TElMailWriterAdvancedConfig)
            {
                fAAdvancedConfiguration = (TElMailWriterAdvancedConfig)owner;
            }

            MailUtils.Initialize();
            fAAttachEncoding = 0;
            fACharset = "utf-8";
            fACertificates = new TElX509CertificateCollection();
            fAHeaderEncoding = 0;
            fAXMailer = "";
            fAMessage = new TElMailWriterMessageBody();
            fASecurityOptions = new MailWriterSecurityOptions();
            fASigningCertificate = null;
            fAChannelCertificates = new TElX509CertificateCollection();
            fAExtension = new TElMailWriterExtension();
            fATempPath = "";
            fATextEncoding = 0;
            fADestCertStorage = null;
            fASignCertStorage = null;
            fALastRandomBoundary = 0;
            fUseDeterministicBoundaries = false;
            GlobalSettings.Instance().Apply();
        }

        /// <summary>
        /// Frees the message body, both certificate collections, the signing certificate clone and
        /// the extension before the base dispose, leaving those fields null.
        /// </summary>
        public override void Dispose()
        {
            object tmpObject = fAMessage;
            BlackboxUtils.FreeAndNil(ref tmpObject);
            fAMessage = (TElMailWriterMessageBody)tmpObject;
            tmpObject = fACertificates;
            BlackboxUtils.FreeAndNil(ref tmpObject);
            fACertificates = (TElX509CertificateCollection)tmpObject;
            tmpObject = fASigningCertificate;
            BlackboxUtils.FreeAndNil(ref tmpObject);
            fASigningCertificate = (TElCertificateInfo)tmpObject;
            tmpObject = fAChannelCertificates;
            BlackboxUtils.FreeAndNil(ref tmpObject);
            fAChannelCertificates = (TElX509CertificateCollection)tmpObject;
            tmpObject = fAExtension;
            BlackboxUtils.FreeAndNil(ref tmpObject);
            fAExtension = (TElMailWriterExtension)tmpObject;

            base.Dispose();
        }

        /// <summary>
        /// Creates an empty body first if Message was set to null, then returns the body's own
        /// result.
        /// </summary>
        public int AttachBytes(Byte[] data)
        {
            int result;
            CheckMessage();
            result = fAMessage.AttachBytes(data);
            return result;
        }

        /// <summary>
        /// Same pattern as AttachBytes; the file name is passed through to the body's AttachFile.
        /// </summary>
        public int AttachFile(string fileName)
        {
            int result;
            CheckMessage();
            result = fAMessage.AttachFile(fileName);
            return result;
        }

        /// <summary>
        /// Same pattern; id and data are passed through to the body's AttachImage.
        /// </summary>
        public int AttachImage(string id, Byte[] data)
        {
            int result;
            CheckMessage();
            result = fAMessage.AttachImage(id, data);
            return result;
        }

        public void SaveToFile(string destination)
        {
            // The using block disposes the file stream even when assembly throws.
            using (Stream outputStream = CommonUtils.FileCreate(destination))
            {
                AssembleMessage(outputStream);
            }
        }

        public void SaveToStream(Stream outputStream)
        {
            AssembleMessage(outputStream);
        }

        /// <summary>
        /// Assembles into a memory stream and returns its contents as an array. The stream is
        /// disposed in finally, including when assembly throws.
        /// </summary>
        public Byte[] AssembledMessageToArray()
        {
            Byte[] result;
            MemoryStream temp;

            temp = new MemoryStream();
            try
            {
                AssembleMessage(temp);
                result = CommonUtils.StreamToArray(temp);
            }
            finally
            {
                temp.Dispose();
            }

            return result;
        }

        public int AttachEncoding
        {
            get
            {
                return fAAttachEncoding;
            }

            set
            {
                // Valid codes are 0 to 3; 4 or -1 raises an invalid encoding error.
                if (value < 0 || value > 3)
                {
                    BlackboxUtils.RaiseError(1048580, "Invalid mail encoding");
                }

                fAAttachEncoding = value;
            }
        }

        /// <summary>
        /// Forwards to the message body. The getter gives null when there is no body. A null value
        /// clears the list only if a body exists, and a non-null value creates a body first if
        /// needed.
        /// </summary>
        public TElMailAttachmentList Attachments
        {
            get
            {
                TElMailAttachmentList result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.Attachments;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.Attachments = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.Attachments = value;
                }
            }
        }

        /// <summary>
        /// Same forwarding pattern as Attachments, for the Bcc list.
        /// </summary>
        public TElMailAddressList BCCList
        {
            get
            {
                TElMailAddressList result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.BCCList;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.BCCList = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.BCCList = value;
                }
            }
        }

        /// <summary>
        /// Same forwarding pattern as Attachments, for the Cc list.
        /// </summary>
        public TElMailAddressList CCList
        {
            get
            {
                TElMailAddressList result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.CCList;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.CCList = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.CCList = value;
                }
            }
        }

        /// <summary>
        /// Read-only here; SetCharset changes it.
        /// </summary>
        public override string Charset
        {
            get
            {
                string result = fACharset;
                return result;
            }
        }

        public void SetCharset(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                fACharset = "utf-8";
                return;
            }

            fACharset = value;
        }

        /// <summary>
        /// Reassigning the same collection does nothing, which also keeps Assign from loading a
        /// collection onto itself. Null frees the collection, and AssembleMessage then treats it as
        /// having no encryption certificates. Any other value is loaded through Assign into the
        /// writer's own collection, which is recreated if it had been freed.
        /// </summary>
        public TElX509CertificateCollection CertificateList
        {
            get
            {
                return fACertificates;
            }

            set
            {
                if (ReferenceEquals(value, fACertificates))
                {
                    return;
                }

                if (value == null)
                {
                    Object tmpObject = fACertificates;
                    BlackboxUtils.FreeAndNil(ref tmpObject);
                    fACertificates = (TElX509CertificateCollection)tmpObject;
                }
                else
                {
                    if (fACertificates == null)
                    {
                        fACertificates = new TElX509CertificateCollection();
                    }

                    fACertificates.Assign(value);
                }
            }
        }

        /// <summary>
        /// Same forwarding pattern as Attachments. AssembleMessage reads it through FromList_get
        /// and needs at least one address.
        /// </summary>
        public TElMailAddressList FromList
        {
            get
            {
                TElMailAddressList result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.FromList;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.FromList = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.FromList = value;
                }
            }
        }

        public int HeaderEncoding
        {
            get
            {
                int result = fAHeaderEncoding;
                return result;
            }

            // Same 0..3 range as AttachEncoding.
            set
            {
                if (value < 0 || value > 3)
                {
                    BlackboxUtils.RaiseError(1048580, "Invalid mail encoding");
                }

                fAHeaderEncoding = value;
            }
        }

        public string XMailer
        {
            get
            {
                string result = fAXMailer;
                return result;
            }

            set
            {
                fAXMailer = value;
            }
        }

        /// <summary>
        /// Assigning the same reference does nothing. Null frees the body, so getters return null
        /// until a setter or Attach method recreates it. Any other value is loaded through Assign
        /// into the existing body or a new one.
        /// </summary>
        public TElMailWriterMessageBody Message
        {
            get
            {
                return fAMessage;
            }

            set
            {
                if (ReferenceEquals(value, fAMessage))
                {
                    return;
                }

                if (value == null)
                {
                    Object tmpObject = fAMessage;
                    BlackboxUtils.FreeAndNil(ref tmpObject);
                    fAMessage = (TElMailWriterMessageBody)tmpObject;
                }
                else
                {
                    CheckMessage();
                    fAMessage.Assign(value);
                }
            }
        }

        /// <summary>
        /// Same forwarding pattern as Attachments. SetupHeaders appends these headers to the main
        /// part.
        /// </summary>
        public TElMailMessageHeaders Headers
        {
            get
            {
                TElMailMessageHeaders result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.Headers;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.Headers = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.Headers = value;
                }
            }
        }

        /// <summary>
        /// Same forwarding pattern as Attachments, for the Reply-To list.
        /// </summary>
        public TElMailAddressList ReplyToList
        {
            get
            {
                TElMailAddressList result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.ReplyToList;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.ReplyToList = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.ReplyToList = value;
                }
            }
        }

        /// <summary>
        /// Returns the live options object, so changes take effect at the next assembly.
        /// </summary>
        public MailWriterSecurityOptions SecurityOptions
        {
            get
            {
                MailWriterSecurityOptions result = fASecurityOptions;
                return result;
            }
        }

        /// <summary>
        /// Same forwarding pattern as Attachments. It is required with an address when From has
        /// more than one entry.
        /// </summary>
        public TElMailAddress Sender
        {
            get
            {
                TElMailAddress result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.Sender;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.Sender = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.Sender = value;
                }
            }
        }

        /// <summary>
        /// Same forwarding pattern as Attachments, for the To list.
        /// </summary>
        public TElMailAddressList ToList
        {
            get
            {
                TElMailAddressList result;
                if (fAMessage == null)
                {
                    result = null;
                }
                else
                {
                    result = fAMessage.ToList;
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    if (fAMessage != null)
                    {
                        fAMessage.ToList = null;
                    }
                }
                else
                {
                    CheckMessage();
                    fAMessage.ToList = value;
                }
            }
        }

        public TElCertificateInfo SigningCertificate
        {
            get
            {
                TElCertificateInfo result = fASigningCertificate;
                return result;
            }

            // The old clone is freed first, so setting null leaves no signing certificate. A
            // non-null value is cloned into a new TElCertificateInfo that the writer owns and
            // frees on Dispose.
            set
            {
                if (ReferenceEquals(value, fASigningCertificate))
                {
                    return;
                }

                Object tmpObject = fASigningCertificate;
                BlackboxUtils.FreeAndNil(ref tmpObject);
                fASigningCertificate = (TElCertificateInfo)tmpObject;
                if (value == null)
                {
                    return;
                }

                fASigningCertificate = new TElCertificateInfo();
                value.Certificate.Clone(fASigningCertificate.Certificate, true);
            }
        }

        public TElX509CertificateCollection ChannelCertificates
        {
            get
            {
                TElX509CertificateCollection result = fAChannelCertificates;
                return result;
            }

            // Same pattern as CertificateList. A null or empty collection means no issuer
            // certificates are included when signing.
            set
            {
                if (ReferenceEquals(value, fAChannelCertificates))
                {
                    return;
                }

                if (value == null)
                {
                    Object tmpObject = fAChannelCertificates;
                    BlackboxUtils.FreeAndNil(ref tmpObject);
                    fAChannelCertificates = (TElX509CertificateCollection)tmpObject;
                }
                else
                {
                    if (fAChannelCertificates == null)
                    {
                        fAChannelCertificates = new TElX509CertificateCollection();
                    }

                    fAChannelCertificates.Assign(value);
                }
            }
        }

        public int TextEncoding
        {
            get
            {
                int result = fATextEncoding;
                return result;
            }

            // Same 0..3 range as AttachEncoding.
            set
            {
                if (value < 0 || value > 3)
                {
                    BlackboxUtils.RaiseError(1048580, "Invalid mail encoding");
                }

                fATextEncoding = value;
            }
        }

        /// <summary>
        /// The constructor creates this object and Dispose frees it.
        /// </summary>
        public TElMailWriterExtension Extension
        {
            get
            {
                TElMailWriterExtension result = fAExtension;
                return result;
            }
        }

        public string DefaultMIMEBoundary
        {
            get
            {
                return fADefaultMIMEBoundary;
            }

            set
            {
                fADefaultMIMEBoundary = value;
            }
        }

        /// <summary>
        /// Method forms of the FromList and Sender getters, which AssembleMessage uses; Message_set
        /// forwards to the Message setter.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public TElMailAddressList FromList_get()
        {
            return FromList;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Message_set(TElMailWriterMessageBody value)
        {
            Message = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public TElMailAddress Sender_get()
        {
            return Sender;
        }
    }
}
