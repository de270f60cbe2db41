/*
 * Encrypts a PDF document with either passwords or recipient certificates, using settings held in
 * this class's fields. The getters and setters, and the named config hooks a7 and a8, fill these
 * fields, and Encrypt then reads them. Encrypt checks the certificate input and calls
 * OpenDocument. It then attaches a security handler, lets SetupSecurityHandler apply the algorithm
 * and key sizes, and adds passwords or recipients. It always ends in CloseDocument, which saves
 * only when baf.Encrypt returned. OpenDocument refuses files that are already encrypted or signed.
 */
using System;
using System.IO;
using nsoftware.ZalreNo;

[sbx200hn("PDFEncryptor", 2053, "")]
public class PDFEncryptorCore : sbx200dr
{
	protected sbx200du owner;
	protected int encryptionType;
	protected int encryptionAlgorithm;
	protected bool encryptMetadata;
	protected string encryptionHandlerName;
	protected int rc4KeyBits;
	protected bool hardenedKeyGeneration;
	protected sbx200dt permissions;
	protected string userPassword;
	protected string ownerPassword;
	protected sbx200v encryptionCertificate;
	protected sbx200t encryptionCertificateStorage;
	protected sbx200t encryptionCertificates;

	/// <summary>
	/// Loads bag into a fresh baf document, with the before and after hooks named as strings around
	/// Open. Each failure path below passes baf through sbx200hu.a by reference, writes the result
	/// back into baf and calls o(false) before reporting, in that order.
	/// </summary>
	protected void OpenDocument() {
		PDFEncryptorCore self = this;
		self.cj();
		baf = new SBPDF.TElPDFDocument();
		object document;
		try {
			baf.OwnActivatedSecurityHandlers = true;
			// The same handler a is attached to the document and to its PDFFile, so both raise
			// temporary-stream requests through one method.
			baf.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(a);
			baf.PDFFile.OnCreateTemporaryStream += new SBPDFCore.TSBPDFCreateTemporaryStreamEvent(a);
			self.a(0, "PDFSigner.BeforeOpenDocument.PDFDocument", baf);
			baf.Open(bag);
			self.a(0, "PDFSigner.AfterOpenDocument.PDFDocument", baf);
		}
		catch (Exception ex) {
			document = baf;
			sbx200hu.a(ref document);
			baf = (SBPDF.TElPDFDocument)document;
			self.o(false);
			sbx200h1.a(ex, "Failed to load the file");
		}
		// Both checks run only after Open, because Encrypted and Signed are read from the loaded
		// document.
		if (baf.Encrypted) {
			document = baf;
			sbx200hu.a(ref document);
			baf = (SBPDF.TElPDFDocument)document;
			self.o(false);
			sbx200hu.b(26214402, "Cannot encrypt already encrypted file");
		}
		if (baf.Signed) {
			document = baf;
			sbx200hu.a(ref document);
			baf = (SBPDF.TElPDFDocument)document;
			self.o(false);
			sbx200hu.b(26214407, "Cannot encrypt a signed file");
		}
	}

	/// <summary>
	/// The save flag that reaches o is the caller's value unless Close throws, in which case o gets
	/// false. The finally block runs on every path, so baf and o are handled even when the save
	/// fails.
	/// </summary>
	protected void CloseDocument(bool save) {
		PDFEncryptorCore self = this;
		try {
			try {
				baf.Close(save);
			}
			catch (Exception ex) {
				save = false;
				sbx200h1.a(ex, "Failed to save the file");
			}
		}
		finally {
			object document = baf;
			sbx200hu.a(ref document);
			baf = (SBPDF.TElPDFDocument)document;
			self.o(save);
		}
	}

	/// <summary>file path</summary>
	public string GetInputFile() {
		string result = bai;
		return result;
	}

	/// <summary>file path</summary>
	public void SetInputFile(string value) {
		bai = value;
	}

	/// <summary>input stream</summary>
	public Stream GetInputStream() {
		Stream result = bak;
		return result;
	}

	/// <summary>input stream</summary>
	public void SetInputStream(Stream value) {
		bak = value;
	}

	/// <summary>file contents</summary>
	public byte[] GetOutputBytes() {
		byte[] result = bam;
		return result;
	}

	public int GetEncryptionType() {
		int result = encryptionType;
		return result;
	}

	public void SetEncryptionType([sbx200ht("PDFEncryptionType")]int value) {
		encryptionType = value;
	}

	public string GetEncryptionAlgorithm() {
		string result = sbx200h2.e(encryptionAlgorithm);
		return result;
	}

	public void SetEncryptionAlgorithm(string value) {
		encryptionAlgorithm = sbx200h2.f(value);
	}

	public bool GetEncryptMetadata() {
		bool result = encryptMetadata;
		return result;
	}

	public void SetEncryptMetadata(bool value) {
		encryptMetadata = value;
	}

	public string GetEncryptionHandlerName() {
		string result = encryptionHandlerName;
		return result;
	}

	public void SetEncryptionHandlerName(string value) {
		encryptionHandlerName = value;
	}

	public int GetRC4KeyBits() {
		int result = rc4KeyBits;
		return result;
	}

	public void SetRC4KeyBits(int value) {
		rc4KeyBits = value;
	}

	public bool GetHardenedKeyGeneration() {
		bool result = hardenedKeyGeneration;
		return result;
	}

	public void SetHardenedKeyGeneration(bool value) {
		hardenedKeyGeneration = value;
	}

	public sbx200dt GetPermissions() {
		sbx200dt result = permissions;
		return result;
	}

	public string GetUserPassword() {
		string result = userPassword;
		return result;
	}

	public void SetUserPassword(string value) {
		userPassword = value;
	}

	public string GetOwnerPassword() {
		string result = ownerPassword;
		return result;
	}

	public void SetOwnerPassword(string value) {
		ownerPassword = value;
	}

	public sbx200v GetEncryptionCertificate() {
		sbx200v result = encryptionCertificate;
		return result;
	}

	/// <summary>
	/// Passing the instance already stored returns at once. Otherwise the old certificate goes
	/// through sbx200hu.a, and a non-null value is cloned into a new sbx200v, so the field never
	/// holds the caller's object.
	/// </summary>
	public void SetEncryptionCertificate(sbx200v value) {
		if ((object)value == (object)encryptionCertificate) {
			return;
		}
		object certificate = encryptionCertificate;
		sbx200hu.a(ref certificate);
		encryptionCertificate = (sbx200v)certificate;
		if (value != null) {
			encryptionCertificate = new sbx200v();
			value.bj().Clone(encryptionCertificate.bj(), false);
		}
	}

	public sbx200t GetEncryptionCertificates() {
		sbx200t result = encryptionCertificates;
		return result;
	}

	/// <summary>
	/// The list is always kept in encryptionCertificateStorage, and encryptionCertificates is
	/// either that same object or null. Passing null clears the storage, so Encrypt then sees only
	/// the single encryptionCertificate.
	/// </summary>
	public void SetEncryptionCertificates(sbx200t value) {
		if ((object)value != (object)encryptionCertificates && (object)value != (object)encryptionCertificateStorage) {
			if (value != null) {
				encryptionCertificateStorage.a(value);
				encryptionCertificates = encryptionCertificateStorage;
			}
			else {
				encryptionCertificateStorage.Clear();
				encryptionCertificates = null;
			}
		}
	}

	/// <summary>
	/// Reads the three config names handled here and passes every other name to the base class.
	/// </summary>
	protected override string a7(string name) {
		PDFEncryptorCore self = this;
		string result;
		if (SBStrUtils.__Global.StringEquals(name, "HardenedKeyGeneration", true)) {
			result = self.ai(self.GetConfigHardenedKeyGeneration());
		}
		else {
			if (SBStrUtils.__Global.StringEquals(name, "RC4KeyBits", true)) {
				result = self.f(self.GetConfigRC4KeyBits());
			}
			else {
				if (SBStrUtils.__Global.StringEquals(name, "EncryptionHandlerName", true)) {
					result = self.bl(self.GetConfigEncryptionHandlerName());
				}
				else {
					result = base.a7(name);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Writes go through the same public setters as direct property access. When b or a is called
	/// for a boolean or integer, the current value is handed in along with the text.
	/// </summary>
	protected override void a8(string name, string value) {
		PDFEncryptorCore self = this;
		if (SBStrUtils.__Global.StringEquals(name, "HardenedKeyGeneration", true)) {
			self.SetConfigHardenedKeyGeneration(self.b(value, self.GetConfigHardenedKeyGeneration()));
		}
		else {
			if (SBStrUtils.__Global.StringEquals(name, "RC4KeyBits", true)) {
				self.SetConfigRC4KeyBits((int)self.a(value, self.GetConfigRC4KeyBits()));
			}
			else {
				if (SBStrUtils.__Global.StringEquals(name, "EncryptionHandlerName", true)) {
					self.SetConfigEncryptionHandlerName(value);
				}
				else {
					base.a8(name, value);
				}
			}
		}
	}

	protected string GetConfigEncryptionHandlerName() {
		PDFEncryptorCore self = this;
		return self.GetEncryptionHandlerName();
	}

	protected void SetConfigEncryptionHandlerName(string value) {
		PDFEncryptorCore self = this;
		self.SetEncryptionHandlerName(value);
	}

	protected bool GetConfigHardenedKeyGeneration() {
		PDFEncryptorCore self = this;
		return self.GetHardenedKeyGeneration();
	}

	protected void SetConfigHardenedKeyGeneration(bool value) {
		PDFEncryptorCore self = this;
		self.SetHardenedKeyGeneration(value);
	}

	protected int GetConfigRC4KeyBits() {
		PDFEncryptorCore self = this;
		return self.GetRC4KeyBits();
	}

	protected void SetConfigRC4KeyBits(int value) {
		PDFEncryptorCore self = this;
		self.SetRC4KeyBits(value);
	}

	/// <summary>Initializes an instance of this class.</summary>
	/// <param name="ownerComponent">Owning component.</param>
	public PDFEncryptorCore(object ownerComponent, object context) : base(ownerComponent, context) {
		if (ownerComponent is sbx200du) {
			owner = (sbx200du)ownerComponent;
		}
		sbx200ip.b();
		// Defaults: type 1 selects the password handler in Encrypt, and algorithm 28679 together
		// with hardened key generation leads Encrypt to set revision 6.
		encryptionType = 1;
		encryptionAlgorithm = 28679;
		encryptMetadata = true;
		rc4KeyBits = 128;
		hardenedKeyGeneration = true;
		encryptionHandlerName = "";
		userPassword = "";
		ownerPassword = "";
		encryptionCertificate = null;
		encryptionCertificateStorage = new sbx200t();
		// The certificate list starts out as the same object as its storage.
		encryptionCertificates = encryptionCertificateStorage;
		permissions = new sbx200dt();
		sbx200id.a().h();
	}

	/// <summary>Frees the associated resources.</summary>
	public override void a9() {
		object item = encryptionCertificate;
		sbx200hu.a(ref item);
		encryptionCertificate = (sbx200v)item;
		item = encryptionCertificateStorage;
		sbx200hu.a(ref item);
		encryptionCertificateStorage = (sbx200t)item;
		// encryptionCertificates is only cleared, not passed to sbx200hu.a, because it refers to
		// the storage that was already handled above.
		encryptionCertificates = null;
		item = permissions;
		sbx200hu.a(ref item);
		permissions = (sbx200dt)item;
		base.a9();
	}

	/// <summary>Processes the PDF document according to the component settings.</summary>
	[sbx200hr("Encrypt")]
	public void Encrypt() {
		PDFEncryptorCore self = this;
		// Type 2 needs at least one certificate, either the single one or one in storage; this is
		// checked before the document is opened.
		if (encryptionType == 2) {
			if (encryptionCertificate == null && (encryptionCertificateStorage == null || encryptionCertificateStorage.Count == 0)) {
				sbx200hu.b(1048578, "No encryption certificate(s) provided");
			}
		}
		SBPDFSecurity.TElPDFPasswordSecurityHandler passwordHandler = null;
		SBPDFSecurity.TElPDFPublicKeySecurityHandler publicKeyHandler = null;
		int index, group;
		bool success = false;
		// bam is reset before opening, so a failed run does not leave output from an earlier run.
		bam = sbx200hu.g();
		self.OpenDocument();
		try {
			// Any type other than 1 takes the public-key branch.
			if (encryptionType == 1) {
				passwordHandler = new SBPDFSecurity.TElPDFPasswordSecurityHandler();
				baf.EncryptionHandler = passwordHandler;
			}
			else {
				publicKeyHandler = new SBPDFSecurity.TElPDFPublicKeySecurityHandler();
				baf.EncryptionHandler = publicKeyHandler;
			}
			// SetupSecurityHandler runs before the handler-specific settings, so the revision set
			// below is applied after the common algorithm values.
			SetupSecurityHandler(baf.EncryptionHandler);
			if (passwordHandler != null) {
				if (encryptionAlgorithm == 28679 && hardenedKeyGeneration) {
					passwordHandler.RevisionNumber = 6;
				}
				passwordHandler.UserPassword = userPassword;
				passwordHandler.OwnerPassword = ownerPassword;
				// The permissions object is handed the handler's own Permissions, which ties the
				// public settings to the handler before encrypting.
				permissions.a(passwordHandler.Permissions);
			}
			else {
				if (publicKeyHandler != null) {
					// All recipients share one group: the single certificate first, then each
					// stored certificate by index from 0 to Count-1. With one single certificate
					// and two stored ones, the group gets three recipients.
					group = publicKeyHandler.AddRecipientGroup();
					if (encryptionCertificate != null) {
						publicKeyHandler[group].AddRecipient(encryptionCertificate.bj());
					}
					if (encryptionCertificateStorage != null) {
						int last = encryptionCertificateStorage.Count - 1;
						for (index = 0; index <= last; index++) {
							publicKeyHandler[group].AddRecipient(encryptionCertificateStorage.a(index).bj());
						}
					}
					permissions.a(publicKeyHandler[group].Permissions);
					// When sbx200hu.u returns true for the configured name, "Adobe.PPKLite" is
					// used instead.
					if (!sbx200hu.u(encryptionHandlerName)) {
						publicKeyHandler.CustomName = encryptionHandlerName;
					}
					else {
						publicKeyHandler.CustomName = "Adobe.PPKLite";
					}
				}
			}
			baf.Encrypt();
			// success becomes true only after baf.Encrypt returns, so an exception leads to
			// CloseDocument(false).
			success = true;
		}
		finally {
			self.CloseDocument(success);
			// Whichever handler was not created is still null when it goes through sbx200hu.a.
			object handler = passwordHandler;
			sbx200hu.a(ref handler);
			passwordHandler = (SBPDFSecurity.TElPDFPasswordSecurityHandler)handler;
			handler = publicKeyHandler;
			sbx200hu.a(ref handler);
			publicKeyHandler = (SBPDFSecurity.TElPDFPublicKeySecurityHandler)handler;
		}
	}

	/// <summary>
	/// Stream and string encryption always get the same algorithm and key size. The key size is
	/// rc4KeyBits only for algorithm 28673 and 0 otherwise. For example, algorithm 28673 with the
	/// default 128 gives 128 for both, while the default 28679 gives 0.
	/// </summary>
	public void SetupSecurityHandler(SBPDF.TElPDFSecurityHandler handler) {
		int keyBits;
		if (encryptionAlgorithm == 28673) {
			keyBits = rc4KeyBits;
		}
		else {
			keyBits = 0;
		}
		handler.StreamEncryptionAlgorithm = encryptionAlgorithm;
		handler.StringEncryptionAlgorithm = encryptionAlgorithm;
		handler.StreamEncryptionKeyBits = keyBits;
		handler.StringEncryptionKeyBits = keyBits;
		handler.EncryptMetadata = encryptMetadata;
	}

}
