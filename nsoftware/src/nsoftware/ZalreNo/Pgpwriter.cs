/*
 * Wraps an internal sbx200ec object as a public PGP writer component and declares the
 * event-argument classes its events use. The constructor builds that object around a shared sync
 * object and pushes one default per setting. Each property forwards its get and set to it, and
 * each operation method forwards to it after a guard that calls sbx200b.a once, while rtk_pass is
 * still false. The public Fire* methods pack their arguments into event args, call any subscribed
 * handler and copy writable fields back into one-element arrays, so the caller reads the handler's
 * answer. A handler exception becomes an sbx200m with code -1 and is handed to obj.a.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo
{
	/// <summary>
	/// Read-only error data for OnError handlers, filled through the internal fields by FireError
	/// and by the handler-failure paths of the other Fire methods.
	/// </summary>
	public class PgpwriterErrorEventArgs : EventArgs
	{
		/// <summary>
		/// FireError sets this from obj.l(). The args built after another event's handler fails
		/// leave it null.
		/// </summary>
		internal string Charset;

		internal int _ErrorCode;
		public int ErrorCode
		{
			get
			{
return _ErrorCode;

			}
		}

		internal string _Description;
		public string Description
		{
			get
			{
return _Description;

			}
		}

	}

	/// <summary>
	/// Only SignedData is writable. FireExternalSign seeds it from signedData[0] and copies it back
	/// after the handler, so a handler returns its result by assigning this property.
	/// </summary>
	public class PgpwriterExternalSignEventArgs : EventArgs
	{
		internal string Charset;

		internal string _OperationId;
		public string OperationId
		{
			get
			{
return _OperationId;

			}
		}

		internal string _HashAlgorithm;
		public string HashAlgorithm
		{
			get
			{
return _HashAlgorithm;

			}
		}

		internal string _Pars;
		public string Pars
		{
			get
			{
return _Pars;

			}
		}

		internal string _Data;
		public string Data
		{
			get
			{
return _Data;

			}
		}

		internal string _SignedData;
		public string SignedData
		{
			get
			{
return _SignedData;

			}
			set
			{
_SignedData = value;

			}
		}

	}

	/// <summary>
	/// Passphrase and Skip are the two writable members. FireKeyPassphraseNeeded seeds both from
	/// its one-element arrays and writes them back after the handler runs.
	/// </summary>
	public class PgpwriterKeyPassphraseNeededEventArgs : EventArgs
	{
		internal string Charset;

		internal string _KeyID;
		public string KeyID
		{
			get
			{
return _KeyID;

			}
		}

		internal string _UserID;
		public string UserID
		{
			get
			{
return _UserID;

			}
		}

		internal bool _MainKey;
		public bool MainKey
		{
			get
			{
return _MainKey;

			}
		}

		internal string _Passphrase;
		public string Passphrase
		{
			get
			{
return _Passphrase;

			}
			set
			{
_Passphrase = value;

			}
		}

		internal bool _Skip;
		public bool Skip
		{
			get
			{
return _Skip;

			}
			set
			{
_Skip = value;

			}
		}

	}

	/// <summary>
	/// Carries an event id and its parameter string, both read-only. FireNotification reads nothing
	/// back from these args.
	/// </summary>
	public class PgpwriterNotificationEventArgs : EventArgs
	{
		internal string Charset;

		internal string _EventID;
		public string EventID
		{
			get
			{
return _EventID;

			}
		}

		internal string _EventParam;
		public string EventParam
		{
			get
			{
return _EventParam;

			}
		}

	}

	/// <summary>
	/// Current and Total are read-only inputs. Cancel is seeded from cancel[0] and copied back by
	/// FireProgress, so setting it to true in a handler leaves cancel[0] true for the caller.
	/// </summary>
	public class PgpwriterProgressEventArgs : EventArgs
	{
		internal string Charset;

		internal long _Current;
		public long Current
		{
			get
			{
return _Current;

			}
		}

		internal long _Total;
		public long Total
		{
			get
			{
return _Total;

			}
		}

		internal bool _Cancel;
		public bool Cancel
		{
			get
			{
return _Cancel;

			}
			set
			{
_Cancel = value;

			}
		}

	}

	/// <summary>
	/// Every setting and operation goes through obj. The class itself keeps only the runtime key,
	/// the one-time guard flag and the event delegates.
	/// </summary>
	public class Pgpwriter : IDisposable, sbx200eb, sbx200o
	{
		/// <summary>
		/// Created in the constructor with this instance and syncObj, and disposed in MyDispose.
		/// Every property and operation below dereferences it.
		/// </summary>
		private sbx200ec obj;
		/// <summary>
		/// Created once per instance and passed to the sbx200ec constructor. SyncRoot does not read
		/// or write this field.
		/// </summary>
		private object syncObj;
		/// <summary>
		/// Null until a key is passed to the constructor or to the RuntimeLicense setter, or until
		/// the RuntimeLicense getter obtains one from sbx200b.a.
		/// </summary>
		private string rtk;
		/// <summary>
		/// When false, the next operation method or Config call first calls sbx200b.a with 516, the
		/// type and rtk, then sets this to true. The constructor can set it earlier.
		/// </summary>
		private bool rtk_pass = false;
		/// <summary>
		/// Disposed and set back to null in MyDispose whenever it is non-null.
		/// </summary>
		private System.ComponentModel.License lob;

		private static readonly object licenseManagerLock = new object();
		private static object httpCtx = null;

		/// <summary>
		/// Always returns null.
		/// </summary>
		private static object GetHttpContextBase()
		{
			object context = null;
			return context;
		}

		/// <summary>
		/// Returns httpCtx when it is non-null, otherwise GetHttpContextBase(). Any exception
		/// yields null.
		/// </summary>
		private static object GetHttpContext()
		{
			try 
			{
				return httpCtx ?? GetHttpContextBase();
			} 
			catch 
			{
				return null;
			}
		}

		public Pgpwriter() : this(null, null)
		{
		}

		public Pgpwriter(string rtk) : this(null, rtk)
		{
		}

		public Pgpwriter(System.ComponentModel.IContainer container) : this(container,null)
		{
		}

		/// <summary>
		/// Order matters: the container registration and sbx200e.a() come first, then obj is built,
		/// then the defaults are applied. The three shorter constructors all end here with null for
		/// the missing arguments.
		/// </summary>
		public Pgpwriter(System.ComponentModel.IContainer container, string rtk)
		{
			if(container != null)
			{
				container.Add(this as System.ComponentModel.IComponent);
			}

			sbx200e.a();

			try
			{
				syncObj = new object();
				this.obj = new sbx200ec(this, syncObj);
				// Each call below is the setter used by a property further down. For example,
				// obj.g("CAST5") is the EncryptionAlgorithm setter, obj.a("Uncompressed") is the
				// CompressionAlgorithm setter and obj.b(0) is the Protection setter, so these
				// values match the DefaultValue attributes.
				this.obj.a(false);
				this.obj.b("");
				this.obj.c("");
				this.obj.b(false);
				this.obj.a("Uncompressed");
				this.obj.a(0);
				this.obj.g("CAST5");
				this.obj.d("");
				this.obj.e("");
				this.obj.c(false);
				this.obj.f("");
				this.obj.i("");
				this.obj.b(0);
				this.obj.h("");
			}
			catch(sbx200m e)
			{
			}

			// When sbx200q.a() returns true, the guard flag is set and any rtk argument is
			// ignored, so rtk stays null until RuntimeLicense fetches one.
			if(sbx200q.a())
			{
				rtk_pass = true;
				return;
			}
                        
			// With a key given, it is stored, handed to sbx200b.a and to sbx200e.a, and the guard
			// flag is set. With neither branch taken, rtk_pass stays false and the first operation
			// runs the guard with a null rtk.
			if(rtk != null)
			{
				this.rtk = rtk;
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;

				sbx200e.a(rtk);

				return;
			}                        
			
		}
		/// <summary>
		/// Only the disposing path does any work. Called with false, this method releases nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				MyDispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Standard dispose pattern: after an explicit Dispose the runtime no longer calls a
			// finalizer for this instance.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// lob is nulled after disposal. obj is disposed but keeps its reference, and every later
		/// member call still goes through it.
		/// </summary>
		private void MyDispose() 
		{
			if (lob != null)
			{
				lob.Dispose();
				lob = null;
			}

			if(obj != null )
				obj.Dispose();
		}

		[Category("PGPWriter"), Browsable(false), Description("Runtime license key (derived automatically from the development license)."), DefaultValue(""),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public string RuntimeLicense
		{
			// A non-empty cached key is returned at once. Otherwise the getter asks sbx200b.a with
			// 516, the type and a ref int whose result is ignored. Any exception from that call is
			// swallowed, so rtk keeps its earlier value.
			get
			{
				if (rtk != null && rtk.Length > 0)
				{
					return rtk;
				}

				try
				{
					int t = 0;
					rtk = sbx200b.a(516,typeof(Pgpwriter),ref t);
				}
				catch (Exception e)
				{
				}

				// Only a non-empty key is passed on to sbx200e.a. A null key is reported to the
				// caller as "" rather than null.
				if (!string.IsNullOrEmpty(rtk))
				{
					sbx200e.a(rtk); 
				}

				if( rtk != null)
					return rtk;
				else
					return "";
			}

			// The value "-" clears the key and passes "" to sbx200e.a. A null or empty value is
			// ignored and the current key kept. Neither branch changes rtk_pass.
			set
			{
				if (value == "-")
				{
					rtk = null;
					sbx200e.a("");
		
				}
				else if(value != null && value.Length > 0 )
				{
					rtk = value;
					sbx200e.a(rtk);
				}
			}
		}

		[Browsable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public object SyncRoot
		{
			// The getter reads from obj.du() and the setter passes the value to obj cast to
			// sbx200s, so both ends live in the inner object and the syncObj field is left alone.
			get
			{
				return this.obj.du();
			}

			set
			{
				((sbx200s)this.obj).h(value);
			}
		}

		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj)
		{
			if(OnSupercoreIntercept != null)
			{
				PgpwriterSupercoreInterceptEventArgs tmp_e = new PgpwriterSupercoreInterceptEventArgs();
				tmp_e.Charset = this.obj.l();
				tmp_e._opId = opId;
				tmp_e._id = id;
				tmp_e._obj = sbbObj;

				try
				{
					this.OnSupercoreIntercept(this, tmp_e);
				}
				catch (Exception ex)
				{
					sbx200m tmp = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);

					// This OnError call is outside any try block, so an exception from the OnError
					// handler leaves the method before obj.a(tmp) runs. The same holds in the
					// other Fire methods below, except FireError.
					if (this.OnError != null)
					{
						PgpwriterErrorEventArgs err_e = new PgpwriterErrorEventArgs();
						err_e._ErrorCode = tmp.a();
						err_e._Description = tmp.b();
						this.OnError(this, err_e);
					}

					this.obj.a(tmp);
				}
			}
		}

		[Description("Information about errors during PGP encryption.")]
		public event OnErrorHandler OnError;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description)
		{
			if(OnError != null)
			{
				PgpwriterErrorEventArgs tmp_e = new PgpwriterErrorEventArgs();
				tmp_e.Charset = this.obj.l();
				tmp_e._ErrorCode = errorCode;
				tmp_e._Description = description;

				try
				{
					this.OnError(this, tmp_e);
				}
				catch (Exception ex)
				{
					sbx200m tmp = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);

					this.obj.a(tmp);
				}
			}
		}

		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData)
		{
			if(OnExternalSign != null)
			{
				PgpwriterExternalSignEventArgs tmp_e = new PgpwriterExternalSignEventArgs();
				tmp_e.Charset = this.obj.l();
				tmp_e._OperationId = operationId;
				tmp_e._HashAlgorithm = hashAlgorithm;
				tmp_e._Pars = pars;
				tmp_e._Data = data;
				tmp_e._SignedData = signedData[0];

				try
				{
					this.OnExternalSign(this, tmp_e);
				}
				catch (Exception ex)
				{
					sbx200m tmp = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);

					if (this.OnError != null)
					{
						PgpwriterErrorEventArgs err_e = new PgpwriterErrorEventArgs();
						err_e._ErrorCode = tmp.a();
						err_e._Description = tmp.b();
						this.OnError(this, err_e);
					}

					this.obj.a(tmp);
				}

				signedData[0] = tmp_e._SignedData;
			}
		}

		[Description("Requests a key protection password from the application.")]
		public event OnKeyPassphraseNeededHandler OnKeyPassphraseNeeded;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireKeyPassphraseNeeded(string keyID, string userID, bool mainKey, string[] passphrase, bool[] skip)
		{
			if(OnKeyPassphraseNeeded != null)
			{
				PgpwriterKeyPassphraseNeededEventArgs tmp_e = new PgpwriterKeyPassphraseNeededEventArgs();
				tmp_e.Charset = this.obj.l();
				tmp_e._KeyID = keyID;
				tmp_e._UserID = userID;
				tmp_e._MainKey = mainKey;
				tmp_e._Passphrase = passphrase[0];
				tmp_e._Skip = skip[0];

				try
				{
					this.OnKeyPassphraseNeeded(this, tmp_e);
				}
				catch (Exception ex)
				{
					sbx200m tmp = new sbx200m(ex, -1, "An unhandled error occurred in the KeyPassphraseNeeded event handler: " + ex.Message);

					if (this.OnError != null)
					{
						PgpwriterErrorEventArgs err_e = new PgpwriterErrorEventArgs();
						err_e._ErrorCode = tmp.a();
						err_e._Description = tmp.b();
						this.OnError(this, err_e);
					}

					this.obj.a(tmp);
				}

				passphrase[0] = tmp_e._Passphrase;
				skip[0] = tmp_e._Skip;
			}
		}

		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam)
		{
			if(OnNotification != null)
			{
				PgpwriterNotificationEventArgs tmp_e = new PgpwriterNotificationEventArgs();
				tmp_e.Charset = this.obj.l();
				tmp_e._EventID = eventID;
				tmp_e._EventParam = eventParam;

				try
				{
					this.OnNotification(this, tmp_e);
				}
				catch (Exception ex)
				{
					sbx200m tmp = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);

					if (this.OnError != null)
					{
						PgpwriterErrorEventArgs err_e = new PgpwriterErrorEventArgs();
						err_e._ErrorCode = tmp.a();
						err_e._Description = tmp.b();
						this.OnError(this, err_e);
					}

					this.obj.a(tmp);
				}
			}
		}

		[Description("Reports the progress of the decryption operation.")]
		public event OnProgressHandler OnProgress;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireProgress(long current, long total, bool[] cancel)
		{
			if(OnProgress != null)
			{
				PgpwriterProgressEventArgs tmp_e = new PgpwriterProgressEventArgs();
				tmp_e.Charset = this.obj.l();
				tmp_e._Current = current;
				tmp_e._Total = total;
				tmp_e._Cancel = cancel[0];

				try
				{
					this.OnProgress(this, tmp_e);
				}
				catch (Exception ex)
				{
					sbx200m tmp = new sbx200m(ex, -1, "An unhandled error occurred in the Progress event handler: " + ex.Message);

					if (this.OnError != null)
					{
						PgpwriterErrorEventArgs err_e = new PgpwriterErrorEventArgs();
						err_e._ErrorCode = tmp.a();
						err_e._Description = tmp.b();
						this.OnError(this, err_e);
					}

					this.obj.a(tmp);
				}

				cancel[0] = tmp_e._Cancel;
			}
		}

		[Category("PGPWriter"), Browsable(false),
			Description("The keys to be used for data encryption."),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PGPKeyList EncryptingKeys
		{
			// Builds a new PGPKeyList around obj.o() on each read. A null from obj.o() gives a
			// null list rather than an empty one.
			get
			{
				try
				{
					sbx200d7  tmp = this.obj.o();
					return (tmp != null) ? new PGPKeyList(tmp, false, 0): null; 
				}
				catch(sbx200m e)
				{
					// The key list properties throw the base ZalreNoException, unlike the
					// other members, which throw ZalreNoPgpwriterException.
					throw new ZalreNoException(e);
				}
			}

			set
			{
				try
				{
					// Null clears the inner list. Otherwise the list's underlying object, cast to
					// sbx200d7, is passed down.
					this.obj.a((sbx200d7 )((value != null) ? ((sbx200d7 )value.GetUnderlyingObject()) : null)); 
				}
				catch(sbx200m e)
				{
					throw new ZalreNoException(e);
				}
			}
		}

		[Category("PGPWriter"), Browsable(true),
			Description("Provides access to external signing and DC parameters."),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			ReadOnly(true)]
		public ExternalCrypto ExternalCrypto
		{
			// A read-only property: each read wraps obj.aq() in a new ExternalCrypto, or returns
			// null when that is null.
			get
			{
				try
				{
					sbx200aa  tmp = this.obj.aq();
					return (tmp != null) ? new ExternalCrypto(tmp): null; 
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

		}

		[EditorBrowsable(EditorBrowsableState.Never)] 
		private bool ShouldSerializeExternalCrypto()
		{
			bool tmp_val = false;
			return tmp_val;
		}

		[Category("PGPWriter"), Browsable(false),
			Description("The keys to be used for signing."),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PGPKeyList SigningKeys
		{
			// Same wrapping and null rules as EncryptingKeys, over obj.p() and obj.b().
			get
			{
				try
				{
					sbx200d7  tmp = this.obj.p();
					return (tmp != null) ? new PGPKeyList(tmp, false, 0): null; 
				}
				catch(sbx200m e)
				{
					throw new ZalreNoException(e);
				}
			}

			set
			{
				try
				{
					this.obj.b((sbx200d7 )((value != null) ? ((sbx200d7 )value.GetUnderlyingObject()) : null)); 
				}
				catch(sbx200m e)
				{
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// From here through Timestamp, each property is a direct pass-through to an obj getter and
		/// setter pair. Every sbx200m is rethrown as ZalreNoPgpwriterException.
		/// </summary>
		[Category("PGPWriter"), DefaultValue(false), Browsable(true),
			Description("Specifies whether the data should be armored.")]
		public bool Armor
		{
			get
			{
				try
				{
					return this.obj.c();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.a(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(""), Browsable(true),
			Description("A boundary to put around the base64 armor.")]
		public string ArmorBoundary
		{
			get
			{
				try
				{
					return this.obj.i();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.b(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(""), Browsable(true),
			Description("Additional headers to include with the armored message.")]
		public string ArmorHeaders
		{
			get
			{
				try
				{
					return this.obj.m();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.c(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(false), Browsable(true),
			Description("Whether to compress the data before encrypting it.")]
		public bool Compress
		{
			get
			{
				try
				{
					return this.obj.d();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.b(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue("Uncompressed"), Browsable(true),
			Description("The compression algorithm to use.")]
		public string CompressionAlgorithm
		{
			get
			{
				try
				{
					return this.obj.e();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.a(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(0), Browsable(true),
			Description("The compression level to use.")]
		public int CompressionLevel
		{
			get
			{
				try
				{
					return this.obj.g();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.a(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue("CAST5"), Browsable(true),
			Description("A symmetric algorithm to use for data encryption.")]
		public string EncryptionAlgorithm
		{
			get
			{
				try
				{
					return this.obj.t();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.g(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(""), Browsable(true),
			Description("Specifies the name of the file being protected.")]
		public string Filename
		{
			get
			{
				try
				{
					return this.obj.n();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.d(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(""), Browsable(true),
			Description("The hash algorithm to use for signing.")]
		public string HashAlgorithm
		{
			get
			{
				try
				{
					return this.obj.q();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.e(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(false), Browsable(true),
			Description("Whether the input data is text.")]
		public bool InputIsText
		{
			get
			{
				try
				{
					return this.obj.u();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.c(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(""), Browsable(true),
			Description("The encryption password.")]
		public string Passphrase
		{
			get
			{
				try
				{
					return this.obj.r();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.f(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(""), Browsable(true),
			Description("Specifies a pre-defined profile to apply when creating the signature.")]
		public string Profile
		{
			get
			{
				try
				{
					return this.obj.w();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.i(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(PgpwriterProtections.pptNone), Browsable(true),
			Description("Specifies a password protection level.")]
		public PgpwriterProtections Protection
		{
			get
			{
				try
				{
					// A cast between int and enum does no range check, so an inner value with no
					// named member is returned as that raw number.
					return (PgpwriterProtections)this.obj.s();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					this.obj.b((int)value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		[Category("PGPWriter"), DefaultValue(""), Browsable(true),
			Description("The date and time of the last modification of the protected data file (in UTC).")]
		public string Timestamp
		{
			get
			{
				try
				{
					return this.obj.v();
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}

			set
			{
				try
				{
					// The string is passed as given. No date parsing or UTC conversion happens at
					// this layer.
					this.obj.h(value);
				}
				catch(sbx200m e)
				{
					throw new ZalreNoPgpwriterException(e);
				}
			}
		}

		public Byte[] ClearTextSign(Byte[] buffer, int startIndex, int count)
		{
			// Every operation method opens with this guard. If sbx200b.a throws, the flag stays
			// false, the exception propagates unwrapped and the next call repeats the check.
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				// buffer, startIndex and count are not range-checked here. The inner call decides
				// what an out-of-range slice does.
				return this.obj.c(buffer, startIndex, count);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void ClearTextSignFile(string sourceFile, string destFile)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.c(sourceFile, destFile);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void ClearTextSignStream(System.IO.Stream sourceStream, System.IO.Stream destStream)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.c(sourceStream, destStream);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public string ClearTextSignString(string S)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				return this.obj.n(S);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public string Config(string configurationString)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			// "NodeID" is matched case-sensitively and answered by sbx200c.a() without going to
			// obj. Any other string, including other casings, goes to obj.bn.
			if(configurationString == "NodeID") {
				return sbx200c.a();
			}

			try
			{
				return this.obj.bn(configurationString);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		/// <summary>
		/// The same guard then forward shape as ClearTextSign, with obj.a taking the buffer slice.
		/// </summary>
		public Byte[] Encrypt(Byte[] buffer, int startIndex, int count)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				return this.obj.a(buffer, startIndex, count);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public Byte[] EncryptAndSign(Byte[] buffer, int startIndex, int count)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				return this.obj.b(buffer, startIndex, count);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void EncryptAndSignFile(string sourceFile, string destFile)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.b(sourceFile, destFile);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void EncryptAndSignFolder(string ASourceFolder, string ADestFile)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.f(ASourceFolder, ADestFile);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void EncryptAndSignStream(System.IO.Stream sourceStream, System.IO.Stream destStream)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.b(sourceStream, destStream);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public string EncryptAndSignString(string S)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				return this.obj.m(S);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void EncryptFile(string sourceFile, string destFile)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.a(sourceFile, destFile);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void EncryptFolder(string sourceFolder, string destFile)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.d(sourceFolder, destFile);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void EncryptStream(System.IO.Stream sourceStream, System.IO.Stream destStream)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.a(sourceStream, destStream);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public string EncryptString(string S)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				return this.obj.l(S);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		/// <summary>
		/// detached is forwarded unchanged. SignFolder below has no such parameter.
		/// </summary>
		public Byte[] Sign(Byte[] buffer, int startIndex, int count, bool detached)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				return this.obj.a(buffer, startIndex, count, detached);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void SignFile(string sourceFile, string destFile, bool detached)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.a(sourceFile, destFile, detached);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void SignFolder(string sourceFolder, string destFile)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.e(sourceFolder, destFile);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public void SignStream(System.IO.Stream sourceStream, System.IO.Stream destStream, bool detached)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				this.obj.a(sourceStream, destStream, detached);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		public string SignString(string S, bool detached)
		{
			if(!rtk_pass)
			{
				sbx200b.a(516,typeof(Pgpwriter), rtk);
				rtk_pass = true;
			}

			try
			{
				return this.obj.a(S, detached);
			}
			catch(sbx200m e)
			{
				throw new ZalreNoPgpwriterException(e);
			}
		}

		/// <summary>
		/// Handler signatures for the six public events above. Each receives this component as
		/// sender.
		/// </summary>
		public delegate void OnErrorHandler(object sender, PgpwriterErrorEventArgs e);
		public delegate void OnExternalSignHandler(object sender, PgpwriterExternalSignEventArgs e);
		public delegate void OnKeyPassphraseNeededHandler(object sender, PgpwriterKeyPassphraseNeededEventArgs e);
		public delegate void OnNotificationHandler(object sender, PgpwriterNotificationEventArgs e);
		public delegate void OnProgressHandler(object sender, PgpwriterProgressEventArgs e);
		public delegate void OnSupercoreInterceptHandler(object sender, PgpwriterSupercoreInterceptEventArgs e);

	}
	/// <summary>
	/// An empty subclass of sbx200a, marked ComVisible(false) so COM cannot see it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutPgpwriterTypeEditor : sbx200a
	{
	}
}
