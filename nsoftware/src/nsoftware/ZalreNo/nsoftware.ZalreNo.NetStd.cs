/*
 * Exposes a PDF signature verifier by passing every property, method and event to one inner
 * sbx200d0 instance in obj, which the constructor builds from this component and a private lock
 * object. Callers set the input (InputFile, InputStream or InputBytes) and the trust, revocation
 * and network settings, call Verify, and then read the read-only properties and lists, whose
 * getters wrap each value obj returns in a new public wrapper object. When obj throws sbx200m,
 * list properties rethrow it as ZalreNoException and all other members as
 * ZalreNoPdfverifierException. The public Fire methods raise the events, pass flags back to the
 * caller through one-element bool arrays, and send handler failures to OnError and then to obj.
 * The rtk_pass flag gates one call to sbx200b.a with this type and rtk, made either in the
 * constructor or before the first Config, GetSignedVersion or Verify.
 */
using System;
using System.ComponentModel;
using System.IO;
using nsoftware.ZalreNo;
namespace nsoftware.ZalreNo {
    /// <summary>
    /// Besides IDisposable it implements sbx200dz and sbx200o with no explicit interface members,
    /// so every member those interfaces require is one of the public members declared below.
    /// </summary>
    public class Pdfverifier : IDisposable, sbx200dz, sbx200o
    {
        #pragma warning disable 1591
        /// <summary>
        /// Each delegate takes the sender and its own event-args type. The Fire methods below fill
        /// those args and raise the events declared with these delegates. Warning 1591 (missing XML
        /// comment) is turned off only around this block of delegates.
        /// </summary>
        public delegate void OnChainValidatedHandler(object sender, PdfverifierChainValidatedEventArgs e);
        public delegate void OnDecryptionInfoNeededHandler(object sender, PdfverifierDecryptionInfoNeededEventArgs e);
        public delegate void OnErrorHandler(object sender, PdfverifierErrorEventArgs e);
        public delegate void OnNotificationHandler(object sender, PdfverifierNotificationEventArgs e);
        public delegate void OnRecipientFoundHandler(object sender, PdfverifierRecipientFoundEventArgs e);
        public delegate void OnSignatureFoundHandler(object sender, PdfverifierSignatureFoundEventArgs e);
        public delegate void OnSignatureValidatedHandler(object sender, PdfverifierSignatureValidatedEventArgs e);
        public delegate void OnSupercoreInterceptHandler(object sender, PdfverifierSupercoreInterceptEventArgs e);
        public delegate void OnTLSCertValidateHandler(object sender, PdfverifierTLSCertValidateEventArgs e);
        public delegate void OnTimestampFoundHandler(object sender, PdfverifierTimestampFoundEventArgs e);
        public delegate void OnTimestampValidatedHandler(object sender, PdfverifierTimestampValidatedEventArgs e);
        
        #pragma warning restore 1591

        
        
        /// <summary>
        /// Every public member forwards to this instance, which is created once in the constructor.
        /// MyDispose disposes it but leaves the field set.
        /// </summary>
        private sbx200d0 obj;
        /// <summary>
        /// A per-instance lock object, created before obj because the sbx200d0 constructor takes it
        /// together with this.
        /// </summary>
        private object syncObj;
        /// <summary>
        /// Holds the runtime key text. It stays null until a key reaches the constructor, the
        /// RuntimeLicense getter obtains one, or the setter stores one. Setting "-" makes it null
        /// again.
        /// </summary>
        private string rtk;
        /// <summary>
        /// Becomes true once the sbx200b.a call has been made for this instance, or at once when
        /// sbx200q.a() is true. While it is false, Config, GetSignedVersion and Verify make that
        /// call before doing their own work.
        /// </summary>
        private bool rtk_pass;
        /// <summary>
        /// MyDispose disposes this and then clears it when it is non-null.
        /// </summary>
        private System.ComponentModel.License lob;
		/// <summary>
		/// Because the field is static and readonly, every instance of the type shares this one
		/// object.
		/// </summary>
		private static readonly object licenseManagerLock = new object();

		/// <summary>
		/// GetHttpContext reads this static field first and uses GetHttpContextBase only while the
		/// field is null.
		/// </summary>
		private static object httpCtx = null;

		/// <summary>
		/// Returns null unconditionally, so GetHttpContext yields null whenever httpCtx is null.
		/// </summary>
		private static object GetHttpContextBase()
		{
			return null;
		}

        private static object GetHttpContext()
        {
			// The null-coalescing fallback and the catch-all together mean the caller gets
			// httpCtx, the base value or null, and never an exception from this lookup.
			try
			{
				return httpCtx ?? GetHttpContextBase();
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Passes no container and no key. Unless sbx200q.a() is true, rtk_pass therefore starts
		/// false and the sbx200b.a call waits until the first Config, GetSignedVersion or Verify.
		/// </summary>
		public Pdfverifier() : this((IContainer)null, (string)null) { }

		/// <summary>
		/// Passes the key with no container, so the key is stored and checked during construction
		/// unless sbx200q.a() is true.
		/// </summary>
		public Pdfverifier(string rtk) : this((IContainer)null, rtk) { }

        /// <summary>
        /// Registers with the container but passes no key, so key handling follows the
        /// parameterless case.
        /// </summary>
        public Pdfverifier(IContainer container) : this (container, (string)null) { }

        public Pdfverifier(IContainer container, string rtk)
        {
            // A non-null container is given this component through the IComponent cast before any
            // inner state exists.
            if (container != null)
            {
                container.Add(this as IComponent);
            }

			// The no-argument sbx200e.a() runs before obj is built. The overload that takes a key
			// is only reached further down, when a key was supplied.
			sbx200e.a();

			// An sbx200m thrown while obj is built or its defaults are applied is caught and
			// ignored, and construction continues to the key handling below.
			try
            {
				// syncObj must be assigned before sbx200d0 is constructed, since that constructor
				// receives both this and syncObj.
				syncObj = new object();
				obj = new sbx200d0(this, syncObj);

		        // set default attribute values
		        obj.b(false);
		        // This is the setter call InputFile uses, so InputFile starts as an empty string.
		        // The bool call just above it is the one IgnoreChainValidationErrors uses, so that
		        // starts false.
		        obj.j("");
		        // This is the bool overload that the OfflineMode setter calls, so OfflineMode
		        // starts false. The overload is picked by argument type, not by the name a.
		        obj.a(false);
		        // This is the call the Password setter uses, so the password starts empty.
		        obj.i("");
		        // This is the string overload of b that the Profile setter uses, so the profile
		        // starts empty.
		        obj.b("");
		        // This is the int overload that the RevocationCheck setter calls, so the stored
		        // value starts at 1. The RevocationCheck getter later casts that int to
		        // PdfverifierRevocationChecks.
		        obj.a(1);
		        // This is the string overload of a that the ValidationMoment setter uses, so the
		        // validation moment starts as an empty string.
		        obj.a("");
            }
            catch (sbx200m)
            {
            }

            // When sbx200q.a() is true, the key is neither stored nor given to sbx200b or sbx200e.
            // rtk_pass is still set, so no later method makes the deferred call.
            if(sbx200q.a())
            {
                rtk_pass = true;
            }
            else
            {
                // With a key, the sbx200b.a call happens here and rtk_pass is set only after it
                // returns. That call sits outside the try above, so an exception from it leaves
                // the constructor and the key never reaches sbx200e.
                if (rtk != null)
                {
                    this.rtk = rtk;
                    sbx200b.a(792, typeof(Pdfverifier), rtk);
                    rtk_pass = true;
                    sbx200e.a(rtk);
                }
            }
        }
		
		/// <summary>
		/// Releases lob first and clears it, so a repeated call skips it. Then obj is disposed when
		/// it exists. The field obj itself is not reset.
		/// </summary>
		private void MyDispose()
		{
			if (lob != null)
			{
			    lob.Dispose();
			    lob = null;
			}
			if (obj != null)
            {
				obj.Dispose();
			}
		}

		[Category("PDFVerifier")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [DefaultValue("")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[Browsable(false)]
        public string RuntimeLicense {
            // A key that is already stored and non-empty is returned at once, with no call to
            // sbx200b.
            get {
                if (rtk != null && rtk.Length > 0)
                {
                    return rtk;
                }

                // The checksum overload fills rtk. Its checksum value is discarded. Any exception
                // is swallowed, and rtk then keeps the value it had before.
                try
                {
                    int rtkChecksum = 0;
                    rtk = sbx200b.a(792, typeof(Pdfverifier), ref rtkChecksum);
                }
                catch (Exception)
                {
                }

                // Only a non-empty key reaches sbx200e.a, the same rule the constructor and the
                // setter follow.
                if (!string.IsNullOrEmpty(rtk))
                    sbx200e.a(rtk);

                // A null key is returned as "" so callers never see null. An empty result is not
                // cached, so the next get calls sbx200b again. Example: the first get receives key
                // K, stores it and passes it to sbx200e; the second get returns K at the first
                // check.
                if (rtk != null)
                {
                    return rtk;
                }

                return "";
            }
            set {
                // "-" is the reset value: rtk becomes null and sbx200e receives an empty string,
                // after which the getter asks sbx200b again.
                if (value == "-")
                {
                    rtk = null;
                    sbx200e.a("");
                    return;
                }

				// Null or empty input is ignored and the stored key is kept. Any other value is
				// stored and passed on. The setter never changes rtk_pass, so a key set after the
				// deferred call has run does not repeat that call.
				if (value != null && value.Length > 0)
                {
                  rtk = value;
                  sbx200e.a(rtk);
                }
            }
        }

		protected virtual void Dispose(bool disposing)
        {
            // Resources are released only on the disposing path. With false, this override does
            // nothing.
            if (disposing)
            {
				MyDispose();
            }
        }

        /// <summary>
        /// A simple (no-frills) implementation of IDisposable.Dispose.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases lob and obj. SuppressFinalize then tells the runtime this
            // object needs no finalization.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Allows to work with underlying SBB component.
        /// </summary>
        [Description("Allows to work with underlying SBB component.")]
        public event OnSupercoreInterceptHandler OnSupercoreIntercept;

        /// <summary>
        /// Reports the completion of a certificate chain validation.
        /// </summary>
        [Description("Reports the completion of a certificate chain validation.")]
        public event OnChainValidatedHandler OnChainValidated;

        /// <summary>
        /// Requests decryption information during decryption, signing, or validation.
        /// </summary>
        [Description("Requests decryption information during decryption, signing, or validation.")]
        public event OnDecryptionInfoNeededHandler OnDecryptionInfoNeeded;

        /// <summary>
        /// Information about errors during signing/validation.
        /// </summary>
        [Description("Information about errors during signing/validation.")]
        public event OnErrorHandler OnError;

        /// <summary>
        /// This event notifies the application about an underlying control flow event.
        /// </summary>
        [Description("This event notifies the application about an underlying control flow event.")]
        public event OnNotificationHandler OnNotification;

        /// <summary>
        /// Provides recipient certificate details to the application.
        /// </summary>
        [Description("Provides recipient certificate details to the application.")]
        public event OnRecipientFoundHandler OnRecipientFound;

        /// <summary>
        /// Signifies the start of signature validation.
        /// </summary>
        [Description("Signifies the start of signature validation.")]
        public event OnSignatureFoundHandler OnSignatureFound;

        /// <summary>
        /// Marks the completion of the signature validation routine.
        /// </summary>
        [Description("Marks the completion of the signature validation routine.")]
        public event OnSignatureValidatedHandler OnSignatureValidated;

        /// <summary>
        /// Signifies the start of a timestamp validation routine.
        /// </summary>
        [Description("Signifies the start of a timestamp validation routine.")]
        public event OnTimestampFoundHandler OnTimestampFound;

        /// <summary>
        /// Reports the completion of the timestamp validation routine.
        /// </summary>
        [Description("Reports the completion of the timestamp validation routine.")]
        public event OnTimestampValidatedHandler OnTimestampValidated;

        /// <summary>
        /// This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.
        /// </summary>
        [Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
        public event OnTLSCertValidateHandler OnTLSCertValidate;

        /// <summary>
        /// Gets or sets an object that can be used to synchronize access to this component.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets an object that can be used to synchronize access to this component.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SyncRoot {
            // Both accessors pass straight to obj rather than reading or writing the syncObj
            // field, so the value returned depends on obj.
            get { return obj.du(); }
            set { obj.h(value); }
        }

        /// <summary>
        /// Hidden from editor completion by EditorBrowsableState.Never, but still public.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireSupercoreIntercept(int opId, string id, object sbbObj)
        {
            // The args object is built only when a handler is attached, so an event with no
            // subscribers costs nothing beyond this check.
            if (OnSupercoreIntercept != null)
            {
                PdfverifierSupercoreInterceptEventArgs e = new PdfverifierSupercoreInterceptEventArgs();
                // Every Fire method copies the charset from obj.l() into its args object before
                // setting the event's own fields.
                e.Charset = obj.l();
                // The operation id, the id string and the inner object are placed in the args
                // unchanged, for the handler to inspect.
                e._opId = opId;
                e._id = id;
                e._obj = sbbObj;
                try {
                    OnSupercoreIntercept(this, e);
                } catch( Exception ex) {
                    // An exception from a handler is wrapped in sbx200m with code -1 and a message
                    // naming the event, followed by the original message.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
                    // OnError receives the code and description that ee.a() and ee.b() return. If
                    // OnError itself throws here, that exception leaves this method and obj.a(ee)
                    // is not reached.
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					// The wrapped failure goes to obj.a(ee) whether or not OnError has
					// subscribers.
					obj.a(ee);
				}
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireChainValidated(string subjectRDN, int validationResult, int validationDetails)
        {
            // Only raised when subscribed. The subject RDN and both integer outcomes are handed
            // over as they were received.
            if (OnChainValidated != null)
            {
                PdfverifierChainValidatedEventArgs e = new PdfverifierChainValidatedEventArgs();
                e.Charset = obj.l();
                e._SubjectRDN = subjectRDN;
                e._ValidationResult = validationResult;
                // The details value is passed on as a raw int, while the result value is the same
                // kind of number that ChainValidationResult casts to an enum.
                e._ValidationDetails = validationDetails;
                try {
                    OnChainValidated(this, e);
                } catch( Exception ex) {
                    // The same wrapping as the other events: code -1, and a prefix naming
                    // ChainValidated.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the ChainValidated event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				}
            }
        }

        /// <summary>
        /// cancelDecryption is a one-element in/out flag. Element 0 sets the args value, and after
        /// the handler the final value is written back to element 0.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireDecryptionInfoNeeded(bool[] cancelDecryption)
        {
            if (OnDecryptionInfoNeeded != null)
            {
                PdfverifierDecryptionInfoNeededEventArgs e = new PdfverifierDecryptionInfoNeededEventArgs();
                e.Charset = obj.l();
                // Element 0 is read only when a handler is attached, so an empty array fails with
                // IndexOutOfRangeException only in that case. With no handler the array is left
                // untouched.
                e._CancelDecryption = cancelDecryption[0];
                // The write-back follows the catch block, so it runs even when the handler threw,
                // provided OnError returned. Example: seeded with false, a handler that sets the
                // flag true and then throws still leaves cancelDecryption[0] true.
                try {
                    OnDecryptionInfoNeeded(this, e);
                } catch( Exception ex) {
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the DecryptionInfoNeeded event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				} cancelDecryption[0] = e._CancelDecryption;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireError(int errorCode, string description)
        {
            // Raises OnError with the given code and description.
            if (OnError != null)
            {
                PdfverifierErrorEventArgs e = new PdfverifierErrorEventArgs();
                e.Charset = obj.l();
                e._ErrorCode = errorCode;
                e._Description = description;
                try {
                    OnError(this, e);
                } catch( Exception ex) {
                  // A failure inside the OnError handler is wrapped and sent only to obj.a. It is
                  // not sent back to OnError, which would re-enter the handler that just failed.
                  sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					obj.a(ee);
				}
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireNotification(string eventID, string eventParam)
        {
            // The event id and its parameter are passed through as plain strings. Nothing here
            // reads or checks either one.
            if (OnNotification != null)
            {
                PdfverifierNotificationEventArgs e = new PdfverifierNotificationEventArgs();
                e.Charset = obj.l();
                e._EventID = eventID;
                e._EventParam = eventParam;
                try {
                    OnNotification(this, e);
                } catch( Exception ex) {
                    // Same wrapping as the other events, with the message naming Notification.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				}
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireRecipientFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound)
        {
            // Passes the issuer RDN, the serial number and subject key id arrays, and whether the
            // certificate was found. No value comes back from the handler.
            if (OnRecipientFound != null)
            {
                PdfverifierRecipientFoundEventArgs e = new PdfverifierRecipientFoundEventArgs();
                e.Charset = obj.l();
                e._IssuerRDN = issuerRDN;
                e._SerialNumber = serialNumber;
                e._SubjectKeyID = subjectKeyID;
                e._CertFound = certFound;
                try {
                    OnRecipientFound(this, e);
                } catch( Exception ex) {
                    // Same wrapping as the other events, with the message naming RecipientFound.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the RecipientFound event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				}
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireSignatureFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain)
        {
            // Uses two one-element in/out flags. Both are read into the args before the handler
            // and both are written back afterwards. Example: both start true and the handler
            // clears only the chain flag, so validateSignature[0] stays true and validateChain[0]
            // becomes false.
            if (OnSignatureFound != null)
            {
                PdfverifierSignatureFoundEventArgs e = new PdfverifierSignatureFoundEventArgs();
                e.Charset = obj.l();
                e._IssuerRDN = issuerRDN;
                e._SerialNumber = serialNumber;
                e._SubjectKeyID = subjectKeyID;
                e._CertFound = certFound;
                // Both arrays are indexed only inside this branch, so callers with no subscriber
                // may pass arrays of any length.
                e._ValidateSignature = validateSignature[0];
                e._ValidateChain = validateChain[0];
                try {
                    OnSignatureFound(this, e);
                } catch( Exception ex) {
                    // Same wrapping as the other events. The two write-backs after the catch still
                    // run when the handler threw, provided OnError returned.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				} validateSignature[0] = e._ValidateSignature;
                validateChain[0] = e._ValidateChain;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireSignatureValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, int validationResult)
        {
            // Passes the identity of the signer with the integer outcome. No value is returned to
            // the caller.
            if (OnSignatureValidated != null)
            {
                PdfverifierSignatureValidatedEventArgs e = new PdfverifierSignatureValidatedEventArgs();
                e.Charset = obj.l();
                e._IssuerRDN = issuerRDN;
                e._SerialNumber = serialNumber;
                e._SubjectKeyID = subjectKeyID;
                e._ValidationResult = validationResult;
                try {
                    OnSignatureValidated(this, e);
                } catch( Exception ex) {
                    // Same wrapping as the other events, with the message naming
                    // SignatureValidated.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureValidated event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				}
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireTimestampFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateTimestamp, bool[] validateChain)
        {
            // Works like FireSignatureFound, with a timestamp flag in place of the signature flag.
            // Each array's element 0 sets the args value and then receives the handler's final
            // value.
            if (OnTimestampFound != null)
            {
                PdfverifierTimestampFoundEventArgs e = new PdfverifierTimestampFoundEventArgs();
                e.Charset = obj.l();
                e._IssuerRDN = issuerRDN;
                e._SerialNumber = serialNumber;
                e._SubjectKeyID = subjectKeyID;
                e._CertFound = certFound;
                e._ValidateTimestamp = validateTimestamp[0];
                e._ValidateChain = validateChain[0];
                try {
                    OnTimestampFound(this, e);
                } catch( Exception ex) {
                    // Same wrapping as the other events. validateTimestamp[0] and validateChain[0]
                    // are still written back after a handler failure, provided OnError returned.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampFound event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				} validateTimestamp[0] = e._ValidateTimestamp;
                validateChain[0] = e._ValidateChain;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireTimestampValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, string time, int validationResult, int chainValidationResult, int chainValidationDetails)
        {
            // Passes the time as a string, together with three raw integers: the timestamp outcome
            // and the chain result and details.
            if (OnTimestampValidated != null)
            {
                PdfverifierTimestampValidatedEventArgs e = new PdfverifierTimestampValidatedEventArgs();
                e.Charset = obj.l();
                e._IssuerRDN = issuerRDN;
                e._SerialNumber = serialNumber;
                e._SubjectKeyID = subjectKeyID;
                e._Time = time;
                e._ValidationResult = validationResult;
                e._ChainValidationResult = chainValidationResult;
                e._ChainValidationDetails = chainValidationDetails;
                try {
                    OnTimestampValidated(this, e);
                } catch( Exception ex) {
                    // Same wrapping as the other events, with the message naming
                    // TimestampValidated.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampValidated event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				}
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept)
        {
            // accept[0] sets the args value and receives the handler's decision afterwards. With
            // no subscriber it keeps the caller's initial value, so that value is then the
            // outcome.
            if (OnTLSCertValidate != null)
            {
                PdfverifierTLSCertValidateEventArgs e = new PdfverifierTLSCertValidateEventArgs();
                e.Charset = obj.l();
                e._ServerHostname = serverHostname;
                e._ServerIP = serverIP;
                e._Accept = accept[0];
                try {
                    OnTLSCertValidate(this, e);
                } catch( Exception ex) {
                    // Same wrapping as the other events. accept[0] is written back even after a
                    // handler failure, provided OnError returned.
                    sbx200m ee = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
                    if (OnError != null)
                    {
                      PdfverifierErrorEventArgs err = new PdfverifierErrorEventArgs();
                      err._ErrorCode = ee.a();
                      err._Description = ee.b();
                      OnError(this, err);
                    }
					obj.a(ee);
				} accept[0] = e._Accept;
            }
        }

        /// <summary>
        /// The certificates that must be rejected as trust anchors.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The certificates that must be rejected as trust anchors.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CertificateList BlockedCertificates {
            // A null from obj gives null. Otherwise each read creates a new CertificateList
            // wrapper with false and 0, the pair every settable list here passes.
            get {
                try {
                    sbx200t objValue = obj.q();
                    return objValue == null ? null : new CertificateList(objValue, false, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
            // Null is passed through as null. Otherwise the list's underlying object is cast to
            // sbx200t, and a mismatch raises InvalidCastException, which is not wrapped because
            // only sbx200m is caught.
            set {
                try {
                    obj.c(value == null ? null : (sbx200t)value.GetUnderlyingObject());
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }

        /// <summary>
        /// A collection of certificates included in the electronic signature.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("A collection of certificates included in the electronic signature.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public CertificateList Certificates
        {
            // This list has no setter and passes true where the settable lists pass false. CRLs,
            // OCSPs, Signatures and TLSServerChain follow the same pattern.
            get {
                try {
                    sbx200t objValue = obj.@as();
                    return objValue == null ? null : new CertificateList(objValue, true, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// A collection of certificate revocation lists embedded into the signature by the signer.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("A collection of certificate revocation lists embedded into the signature by the signer.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public CRLList CRLs
        {
            // A read-only CRL list built the same way, with true as its second argument. A null
            // from obj gives null.
            get {
                try {
                    sbx200ab objValue = obj.at();
                    return objValue == null ? null : new CRLList(objValue, true, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// A decryption certificate.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("A decryption certificate.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Certificate DecryptionCertificate {
            // Failures here come out as ZalreNoPdfverifierException, as for the scalar and
            // single-object properties. List properties throw ZalreNoException instead.
            get {
                try {
                    sbx200v objValue = obj.cb();
                    return objValue == null ? null : new Certificate(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            // Uses Certificate.Unwrap rather than GetUnderlyingObject, so no cast is needed. Null
            // clears the value.
            set {
                try {
                    obj.b(value == null ? null : value.Unwrap());
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// The designer serializer finds ShouldSerialize methods by property name. This one reports
        /// true only when a certificate is set, and an exception from the getter surfaces from this
        /// check.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeDecryptionCertificate() {
            return DecryptionCertificate != null;
        }

        /// <summary>
        /// A collection of decryption certificates.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("A collection of decryption certificates.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CertificateList DecryptionCertificates {
            // A new wrapper is made on each read, so keeping the returned object does not pin a
            // single instance.
            get {
                try {
                    sbx200t objValue = obj.cc();
                    return objValue == null ? null : new CertificateList(objValue, false, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
            // Goes to obj.f. The ternary has type sbx200t, so the call resolves to the overload
            // for that type even when the value is null.
            set {
                try {
                    obj.f(value == null ? null : (sbx200t)value.GetUnderlyingObject());
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// Additional certificates for chain validation.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Additional certificates for chain validation.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CertificateList KnownCertificates {
            // A settable list with false and 0, wrapping whatever obj.p() holds at the moment of
            // the read.
            get {
                try {
                    sbx200t objValue = obj.p();
                    return objValue == null ? null : new CertificateList(objValue, false, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
            // obj.b has overloads for bool, string, byte[] and Stream as well, so the
            // sbx200t-typed ternary is what selects this one, and a bare null alone would not be
            // enough.
            set {
                try {
                    obj.b(value == null ? null : (sbx200t)value.GetUnderlyingObject());
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// Additional CRLs for chain validation.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Additional CRLs for chain validation.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CRLList KnownCRLs {
            // CRLs are wrapped in CRLList with false and 0, like the other settable lists.
            get {
                try {
                    sbx200ab objValue = obj.r();
                    return objValue == null ? null : new CRLList(objValue, false, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
            // The cast to sbx200ab selects the obj.a overload that takes a CRL collection, not the
            // bool, int, string or other list overloads.
            set {
                try {
                    obj.a(value == null ? null : (sbx200ab)value.GetUnderlyingObject());
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// Additional OCSP responses for chain validation.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Additional OCSP responses for chain validation.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OCSPResponseList KnownOCSPs {
            // OCSP responses are wrapped in OCSPResponseList with false and 0.
            get {
                try {
                    sbx200ac objValue = obj.s();
                    return objValue == null ? null : new OCSPResponseList(objValue, false, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
            // The cast to sbx200ac selects the obj.a overload for the OCSP collection. A null
            // value still resolves to that overload because of the ternary's type.
            set {
                try {
                    obj.a(value == null ? null : (sbx200ac)value.GetUnderlyingObject());
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// A collection of OCSP responses embedded into the signature.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("A collection of OCSP responses embedded into the signature.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public OCSPResponseList OCSPs
        {
            // Read-only view built with true, in contrast to KnownOCSPs.
            get {
                try {
                    sbx200ac objValue = obj.au();
                    return objValue == null ? null : new OCSPResponseList(objValue, true, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// Contains the document permissions associated with the encryption.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Contains the document permissions associated with the encryption.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PDFPermissions Permissions {
            // Wraps obj.b9() in a new PDFPermissions on each read. There is no setter.
            get {
                try {
                    sbx200dt objValue = obj.b9();
                    return objValue == null ? null : new PDFPermissions(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false, so the designer never writes this read-only value out.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializePermissions() {
            return false;
        }

        /// <summary>
        /// The proxy server settings.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("The proxy server settings.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ReadOnly(true)]
        public ProxySettings Proxy {
            // The property appears in the property grid, but ShouldSerializeProxy returns false,
            // so the designer persists none of its settings.
            get {
                try {
                    sbx200ad objValue = obj.a6();
                    return objValue == null ? null : new ProxySettings(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false, so proxy settings are never written by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeProxy() {
            return false;
        }

        /// <summary>
        /// Contains the details of the signature that is currently being validated.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Contains the details of the signature that is currently being validated.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PDFSignature Signature {
            // Wraps obj.u() in a new PDFSignature on each read. A null from obj gives null.
            get {
                try {
                    sbx200dy objValue = obj.u();
                    return objValue == null ? null : new PDFSignature(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false. The property is read-only and hidden.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSignature() {
            return false;
        }
        
        /// <summary>
        /// Provides details of all signatures found in the PDF document.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Provides details of all signatures found in the PDF document.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public PDFSignatureList Signatures
        {
            // Read-only list built with true, like the other setter-less lists.
            get {
                try {
                    sbx200d1 objValue = obj.t();
                    return objValue == null ? null : new PDFSignatureList(objValue, true, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }

        /// <summary>
        /// The certificate of the signature creator.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The certificate of the signature creator.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Certificate SigningCertificate {
            // Wraps obj.aq() in a new Certificate on each read. There is no setter.
            get {
                try {
                    sbx200v objValue = obj.aq();
                    return objValue == null ? null : new Certificate(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false. The designer never writes this certificate.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSigningCertificate() {
            return false;
        }

        /// <summary>
        /// Manages network connection settings.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("Manages network connection settings.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ReadOnly(true)]
        public SocketSettings SocketSettings {
            // Read-only wrapper that is still browsable. Changes are made through the returned
            // SocketSettings object, not by replacing it.
            get {
                try {
                    sbx200ae objValue = obj.a7();
                    return objValue == null ? null : new SocketSettings(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false, so socket settings are never persisted by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSocketSettings() {
            return false;
        }
        
        /// <summary>
        /// Contains the timestamp which is being validated.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Contains the timestamp which is being validated.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        public TimestampInfo Timestamp {
            // Wraps obj.w() in a new TimestampInfo on each read. A null from obj gives null.
            get {
                try {
                    sbx200ak objValue = obj.w();
                    return objValue == null ? null : new TimestampInfo(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false for this read-only value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeTimestamp() {
            return false;
        }

        /// <summary>
        /// The TLS client certificate chain.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The TLS client certificate chain.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CertificateList TLSClientChain {
            // A settable list, so it is wrapped with false and 0.
            get {
                try {
                    sbx200t objValue = obj.ba();
                    return objValue == null ? null : new CertificateList(objValue, false, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
            // Goes to obj.d. The cast to sbx200t can throw InvalidCastException, which passes
            // through unwrapped.
            set {
                try {
                    obj.d(value == null ? null : (sbx200t)value.GetUnderlyingObject());
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// The TLS server's certificate chain.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The TLS server's certificate chain.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public CertificateList TLSServerChain
        {
            // Read-only list built with true. There is no setter to replace it.
            get {
                try {
                    sbx200t objValue = obj.bb();
                    return objValue == null ? null : new CertificateList(objValue, true, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// Manages TLS layer settings.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("Manages TLS layer settings.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ReadOnly(true)]
        public TLSSettings TLSSettings {
            // Browsable, with no setter. The designer never persists it because
            // ShouldSerializeTLSSettings returns false.
            get {
                try {
                    sbx200af objValue = obj.a8();
                    return objValue == null ? null : new TLSSettings(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false, for the same reason as the other read-only settings objects.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeTLSSettings() {
            return false;
        }
        
        /// <summary>
        /// A list of trusted certificates for chain validation.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("A list of trusted certificates for chain validation.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CertificateList TrustedCertificates {
            // A settable list, wrapped with false and 0 on every read.
            get {
                try {
                    sbx200t objValue = obj.o();
                    return objValue == null ? null : new CertificateList(objValue, false, 0);
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
            // The sbx200t-typed ternary selects the obj.a overload for certificate lists. Null is
            // passed as null.
            set {
                try {
                    obj.a(value == null ? null : (sbx200t)value.GetUnderlyingObject());
                }
                catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
            }
        }
        
        /// <summary>
        /// The certificate of the Time Stamping Authority.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The certificate of the Time Stamping Authority.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Certificate TSACertificate {
            // Wraps obj.v() in a new Certificate on each read. There is no setter.
            get {
                try {
                    sbx200v objValue = obj.v();
                    return objValue == null ? null : new Certificate(objValue);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }
        /// <summary>
        /// Always false. The value is read-only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeTSACertificate() {
            return false;
        }

        /// <summary>
        /// The cumulative validity of all signatures.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The cumulative validity of all signatures.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool AllSignaturesValid {
            get {
                try {
                    // Returns obj.aa() directly. The getter has no caching, so each read asks obj
                    // again.
                    return obj.aa();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// The details of a certificate chain validation outcome.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The details of a certificate chain validation outcome.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(0)]
        public int ChainValidationDetails {
            get {
                try {
                    // Returned as a raw int. No enum is applied here, unlike
                    // ChainValidationResult.
                    return obj.ap();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(PdfverifierChainValidationResults.cvtValid)]
        public PdfverifierChainValidationResults ChainValidationResult {
            get {
                try {
                    // The plain cast does no range check: an int with no named member becomes an
                    // unnamed PdfverifierChainValidationResults value without error.
                    return (PdfverifierChainValidationResults)(obj.ao());
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Returns a signature's claimed signing time.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Returns a signature's claimed signing time.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public string ClaimedSigningTime {
            get {
                try {
                    // Returned as the string obj gives. It is not parsed into a date here.
                    return obj.ad();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Indicates if the PDF document is encrypted.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Indicates if the PDF document is encrypted.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool Encrypted {
            get {
                try {
                    // Returns obj.b2() as is, without caching.
                    return obj.b2();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// The symmetric algorithm used to encrypt the document.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The symmetric algorithm used to encrypt the document.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public string EncryptionAlgorithm {
            get {
                try {
                    // The algorithm name is returned as the string obj.b4() gives.
                    return obj.b4();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// The document encryption type.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The document encryption type.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(PdfverifierEncryptionTypes.petPassword)]
        public PdfverifierEncryptionTypes EncryptionType {
            get {
                try {
                    // Cast without a range check, like the other enum getters.
                    return (PdfverifierEncryptionTypes)(obj.b3());
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Makes the component tolerant to chain validation errors.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("Makes the component tolerant to chain validation errors.")]
        [DefaultValue(false)]
        public bool IgnoreChainValidationErrors {
            get {
                try {
                    // Read from obj.n() on each access. The constructor's default call sets it
                    // false.
                    return obj.n();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // Uses the bool overload of obj.b.
                    obj.b(value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Use this property to pass the input to component in the byte array form.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Use this property to pass the input to component in the byte array form.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public byte[] InputBytes {
            get {
                try {
                    // The getter returns obj.co() directly.
                    return obj.co();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // The setter stores a clone, so later changes to the caller's array do not
                    // reach obj. Null is passed through.
                    obj.b((value == null ? null : (byte[])(value.Clone())));
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// A path to the signed PDF file.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("A path to the signed PDF file.")]
        [DefaultValue("")]
        public string InputFile {
            get {
                try {
                    // Returns whatever obj.cm() holds. It starts as "" through the constructor
                    // default.
                    return obj.cm();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // The path goes to obj.j unchanged. It is not checked here.
                    obj.j(value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// A stream containing the PDF document to be verified.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("A stream containing the PDF document to be verified.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue((object)null)]
        public Stream InputStream {
            get {
                try {
                    // Returns the stream obj holds. It is null by default.
                    return obj.cn();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // The Stream-typed value selects the Stream overload of obj.b.
                    obj.b(value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Indicates if the document metadata is encrypted.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Indicates if the document metadata is encrypted.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public bool MetadataEncrypted {
            get {
                try {
                    // Returns obj.b5() as is.
                    return obj.b5();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Switches the component to the offline mode.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("Switches the component to the offline mode.")]
        [DefaultValue(false)]
        public bool OfflineMode {
            get {
                try {
                    // Read from obj.g(). It starts false through the constructor default.
                    return obj.g();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // Uses the bool overload of obj.a, the same call the constructor default
                    // makes.
                    obj.a(value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// The decryption password.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("The decryption password.")]
        [DefaultValue("")]
        public string Password {
            get {
                try {
                    // Returns the stored password text from obj.ca().
                    return obj.ca();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // Passed to obj.i as given. The constructor sets it to "" through the same
                    // call.
                    obj.i(value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Specifies a pre-defined profile to apply when creating the signature.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("Specifies a pre-defined profile to apply when creating the signature.")]
        [DefaultValue("")]
        public string Profile {
            get {
                try {
                    // Returns the profile text from obj.bc().
                    return obj.bc();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // Uses the string overload of obj.b. It starts as "" through the constructor
                    // default.
                    obj.b(value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Indicates a qualified electronic signature.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Indicates a qualified electronic signature.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(PdfverifierQualifieds.sqsUnknown)]
        public PdfverifierQualifieds Qualified {
            get {
                try {
                    // Cast without a range check, like the other enum getters.
                    return (PdfverifierQualifieds)(obj.ay());
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Specifies the kind(s) of revocation check to perform.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("Specifies the kind(s) of revocation check to perform.")]
        [DefaultValue(PdfverifierRevocationChecks.crcAuto)]
        public PdfverifierRevocationChecks RevocationCheck {
            get {
                try {
                    // obj stores an int. The constructor's default 1 is returned through this
                    // cast.
                    return (PdfverifierRevocationChecks)(obj.m());
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // The enum is cast to int and passed on with no validation here. Example: any
                    // enum member is sent as its underlying int.
                    obj.a((int)value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// The signature validation result.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("The signature validation result.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(PdfverifierSignatureValidationResults.svtValid)]
        public PdfverifierSignatureValidationResults SignatureValidationResult {
            get {
                try {
                    // The raw int from obj.x() is cast to the enum without validation.
                    return (PdfverifierSignatureValidationResults)(obj.x());
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Indicates whether or not the signature is timestamped.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Indicates whether or not the signature is timestamped.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool Timestamped {
            get {
                try {
                    // Returns obj.an() as is.
                    return obj.an();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Contains the certified signing time.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Contains the certified signing time.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public string ValidatedSigningTime {
            get {
                try {
                    // Returned as the string obj gives. It is not parsed here.
                    return obj.ag();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// Contains the complete log of the certificate validation routine.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(false)]
        [Description("Contains the complete log of the certificate validation routine.")]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public string ValidationLog {
            get {
                try {
                    // The log text is returned as obj.ab() holds it.
                    return obj.ab();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        /// <summary>
        /// The time point at which signature validity is to be established.
        /// </summary>
        [Category("PDFVerifier")]
        [Browsable(true)]
        [Description("The time point at which signature validity is to be established.")]
        [DefaultValue("")]
        public string ValidationMoment {
            get {
                try {
                    // Returns the stored string. It starts as "" through the constructor default.
                    return obj.e();
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
            set {
                try {
                    // Passed to the string overload of obj.a unparsed. Any format check happens in
                    // obj, if at all.
                    obj.a(value);
                }
                catch (sbx200m e) {
                    throw new ZalreNoPdfverifierException(e);
                }
            }
        }

        public string Config(string configurationString) {
            // This is the deferred call, made only when neither the constructor nor an earlier
            // call set rtk_pass. It sits outside the try, so an exception from it is not wrapped,
            // rtk_pass stays false and the next call tries again.
            if (!rtk_pass)
            {
                sbx200b.a(792, typeof(Pdfverifier), rtk);
                rtk_pass = true;
            }
            // Only an exact, case-sensitive match on "NodeID" is answered locally by sbx200c.a()
            // without asking obj. Every other string, null included, goes to obj.bn.
            if (configurationString == "NodeID")
            {
				return sbx200c.a();
			}
			try {
                // Errors from obj come back as ZalreNoPdfverifierException with the inner
                // error attached.
                return obj.bn(configurationString);
            }
            catch (sbx200m e) {
                throw new ZalreNoPdfverifierException(e);
            }
        }

        public void GetSignedVersion(int sigIndex, string filename) {
            // Makes the same deferred sbx200b.a call as Config, so calling GetSignedVersion first
            // also satisfies Config and Verify afterwards.
            if (!rtk_pass)
            {
                sbx200b.a(792, typeof(Pdfverifier), rtk);
                rtk_pass = true;
            }
            try {
                // sigIndex and filename are passed to obj unchecked; range and path errors come
                // back as ZalreNoPdfverifierException.
                obj.a(sigIndex, filename);
            }
            catch (sbx200m e) {
                throw new ZalreNoPdfverifierException(e);
            }
        }

        public void Verify() {
            // The same deferred call again. Whichever of the three methods runs first makes it,
            // and rtk_pass keeps the others from repeating it.
            if (!rtk_pass)
            {
                sbx200b.a(792, typeof(Pdfverifier), rtk);
                rtk_pass = true;
            }
            // Runs the verification through obj.be(). The read-only properties and lists then
            // report what obj holds. An sbx200m is rethrown as ZalreNoPdfverifierException.
            try {
                obj.be();
            }
            catch (sbx200m e) {
                throw new ZalreNoPdfverifierException(e);
            }
        }
    }
}
