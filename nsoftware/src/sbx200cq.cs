/*
 * Decrypts a message with TElMessageDecryptor, using either an explicit key or certificates loaded
 * into an in-memory storage. Input and output may each be a file, a stream or a buffer. The
 * decryptor's CertStorage is the certStorage field. LoadCertificates rebuilds it from
 * activeCertificates at the start of aa and again after each RecipientFound event raised by
 * HandleCertIDs, the handler attached to OnCertIDs. After a run, usedCertificate is either
 * certificateBuffer holding a clone of the entry the decryptor reports as used, or null.
 * NoOuterContentInfo, OAEPHashAlgorithm and TempPath are reachable by name through a7 and a8.
 */
using SBMessages;

using SBX509;

#pragma warning disable 1591,1718

[sbx200hn("MessageDecryptor", 280, "")]
public class sbx200cq : sbx200hz {
	/// <summary>
	/// Lookup criteria chosen in HandleCertIDs: the first when a recipient is identified by issuer
	/// and serial number, the second otherwise.
	/// </summary>
	private const int IssuerAndSerialNumberCriteria = 1025;
	private const int SubjectKeyIdentifierCriteria = 128;

	/// <summary>
	/// Handler for the decryptor's OnCertIDs event; A_1 holds TElPKCS7Issuer entries. With no
	/// sbx200cp owner it returns at once, so nothing is looked up, no event is raised and
	/// certStorage is not reloaded.
	/// </summary>
	protected void HandleCertIDs(object A_0, SBLists.ArrayList A_1) {
		sbx200cq Me = this;
		if (owner == null) {
			return;
		}

		// One lookup object is reused for every entry. Criteria is rewritten each time, while
		// SerialNumber, IssuerRDN or SubjectKeyIdentifier keep values from earlier entries
		// whenever the current entry sets only the other kind.
		SBCustomCertStorage.TElCertificateLookup lookup = new SBCustomCertStorage.TElCertificateLookup((SBBaseClasses.Component) null);
		try {
			int found;
			int last = A_1.Count - 1;
			int index = 0;
			// index runs from 0 to Count-1; an empty list skips the body entirely.
			if (index <= last) {
				do {
					if ((int) ((SBPKCS7Utils.TElPKCS7Issuer) A_1[index]).IssuerType == (int) SBPKCS7Utils.TSBPKCS7IssuerType.itIssuerAndSerialNumber) {
						lookup.SerialNumber = ((SBPKCS7Utils.TElPKCS7Issuer) A_1[index]).SerialNumber;
						lookup.IssuerRDN.Assign(((SBPKCS7Utils.TElPKCS7Issuer) A_1[index]).Issuer);
						lookup.Criteria = IssuerAndSerialNumberCriteria;
					} else {
						lookup.SubjectKeyIdentifier = ((SBPKCS7Utils.TElPKCS7Issuer) A_1[index]).SubjectKeyIdentifier;
						lookup.Criteria = SubjectKeyIdentifierCriteria;
					}

					// A non-negative index from FindFirst counts as found; for example, -1 gives
					// isFound false.
					found = certStorage.FindFirst(lookup);
					bool isFound = found >= 0;
					owner.FireRecipientFound(((SBPKCS7Utils.TElPKCS7Issuer) A_1[index]).Issuer.SaveToDNString(), ((SBPKCS7Utils.TElPKCS7Issuer) A_1[index]).SerialNumber, ((SBPKCS7Utils.TElPKCS7Issuer) A_1[index]).SubjectKeyIdentifier, isFound);
					// Reloading after each event means the storage searched for the next entry
					// reflects activeCertificates as it stands once the event has been handled.
					Me.LoadCertificates();
					index++;
				} while (index <= last);
			}
		} finally {
			// Because this is in a finally block, the lookup object reaches sbx200hu.a even when
			// an iteration fails.
			object lookupObject;
			lookupObject = lookup;
			sbx200hu.a(ref lookupObject);
			lookup = (SBCustomCertStorage.TElCertificateLookup) lookupObject;
		}
	}

	/// <summary>
	/// Clears certStorage and refills it in index order from activeCertificates. When
	/// activeCertificates is null, the storage is left empty.
	/// </summary>
	protected void LoadCertificates() {
		certStorage.Clear();
		if ((activeCertificates != null)) {
			int last = activeCertificates.get_Count() - 1;
			int index = 0;
			if (index <= last) {
				do {
					certStorage.Add(((TElX509Certificate) activeCertificates.a(index).bj()), true);
					index++;
				} while (index <= last);
			}
		}
	}

	/// <summary>
	/// NoOuterContentInfo is bit 0 of DecryptionOptions. Setting it ORs in 1 and clearing it ANDs
	/// with ~1, leaving the other bits unchanged: 6 becomes 7 when set, and 7 becomes 6 when
	/// cleared.
	/// </summary>
	public bool c() {
		bool Result = (1 & (int) decryptor.DecryptionOptions) == 1;
		return Result;
	}

	public void a(bool A_0) {
		if (A_0) {
			decryptor.DecryptionOptions = (short) (decryptor.DecryptionOptions | 1);
		} else {
			decryptor.DecryptionOptions = (short) (decryptor.DecryptionOptions & ~1);
		}
	}

	/// <summary>
	/// OAEPHashAlgorithm is converted through sbx200h2.d in both directions.
	/// </summary>
	public string d() {
		string Result = sbx200h2.d(decryptor.OAEPHashAlgorithm);
		return Result;
	}

	public void a(string A_0) {
		decryptor.OAEPHashAlgorithm = sbx200h2.d(A_0);
	}

	protected override string a7(string A_0) {
		sbx200cq Me = this;
		string Result;
		if (SBStrUtils.__Global.StringEquals(A_0, "NoOuterContentInfo", true)) {
			Result = Me.ai(Me.GetNoOuterContentInfoProperty());
		} else if (SBStrUtils.__Global.StringEquals(A_0, "OAEPHashAlgorithm", true)) {
			Result = Me.bl(Me.GetOAEPHashAlgorithmProperty());
		} else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
			Result = Me.bl(Me.GetTempPathProperty());
		} else {
			Result = base.a7(A_0);
		}

		return Result;
	}

	protected override void a8(string A_0, string A_1) {
		sbx200cq Me = this;
		if (SBStrUtils.__Global.StringEquals(A_0, "NoOuterContentInfo", true)) {
			Me.SetNoOuterContentInfoProperty(Me.b(A_1, Me.GetNoOuterContentInfoProperty()));
		} else if (SBStrUtils.__Global.StringEquals(A_0, "OAEPHashAlgorithm", true)) {
			Me.SetOAEPHashAlgorithmProperty(Me.bm(A_1));
		} else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
			Me.SetTempPathProperty(Me.bm(A_1));
		} else {
			base.a8(A_0, A_1);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected bool GetNoOuterContentInfoProperty() {
		sbx200cq Me = this;
		return Me.c();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetNoOuterContentInfoProperty(bool A_0) {
		sbx200cq Me = this;
		Me.a(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string GetOAEPHashAlgorithmProperty() {
		sbx200cq Me = this;
		return Me.d();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetOAEPHashAlgorithmProperty(string A_0) {
		sbx200cq Me = this;
		Me.a(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string GetTempPathProperty() {
		sbx200cq Me = this;
		return Me.e();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetTempPathProperty(string A_0) {
		sbx200cq Me = this;
		Me.b(A_0);
	}

	public string o() {
		string Result = sbx200h2.e(decryptor.Algorithm);
		return Result;
	}

	public string e() {
		string Result = tempPath;
		return Result;
	}

	public void b(string A_0) {
		tempPath = A_0;
	}

	public sbx200v p() {
		sbx200v Result = usedCertificate;
		return Result;
	}

	public sbx200aa g() {
		sbx200aa Result = options;
		return Result;
	}

	public sbx200t q() {
		sbx200t Result = certificates;
		return Result;
	}

	/// <summary>
	/// A reference that is already active is ignored. Any other non-null collection is passed to
	/// certificates.a, and the internal certificates then becomes active, so activeCertificates
	/// never points at A_0 itself. Null makes LoadCertificates leave the storage empty without
	/// touching certificates.
	/// </summary>
	public void a(sbx200t A_0) {
		if (!ReferenceEquals(A_0, activeCertificates)) {
			if (A_0 != null) {
				certificates.a(A_0);
				activeCertificates = certificates;
			} else {
				activeCertificates = null;
			}
		}
	}

	public byte[] r() {
		byte[] Result = decryptionKey;
		return Result;
	}

	/// <summary>
	/// decryptionKey holds what sbx200hw.a returns for A_0, and ab returns it to aa.
	/// </summary>
	public void a(byte[] A_0) {
		decryptionKey = sbx200hw.a(A_0);
	}

	public string s() {
		string Result = inputFile;
		return Result;
	}

	public void e(string A_0) {
		inputFile = A_0;
	}

	public string t() {
		string Result = outputFile;
		return Result;
	}

	public void f(string A_0) {
		outputFile = A_0;
	}

	public System.IO.Stream u() {
		System.IO.Stream Result = inputStream;
		return Result;
	}

	public void a(System.IO.Stream A_0) {
		inputStream = A_0;
	}

	public System.IO.Stream v() {
		System.IO.Stream Result = outputStream;
		return Result;
	}

	public void b(System.IO.Stream A_0) {
		outputStream = A_0;
	}

	public byte[] w() {
		byte[] Result = inputData;
		return Result;
	}

	public void b(byte[] A_0) {
		inputData = sbx200hu.a(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] ab() {
		sbx200cq Me = this;
		return Me.r();
	}

	public byte[] x() {
		byte[] Result = outputData;
		return Result;
	}

	/// <summary>
	/// OnCertIDs is routed to HandleCertIDs, certStorage becomes decryptor.CertStorage, and
	/// activeCertificates starts as the internal certificates collection. owner is set only when
	/// A_0 is an sbx200cp.
	/// </summary>
	public sbx200cq(object A_0, object A_1) : base(A_0, A_1) {
		if (A_0 is sbx200cp) {
			owner = (sbx200cp) A_0;
		}

		inputFile = "";
		outputFile = "";
		tempPath = "";
		inputStream = null;
		outputStream = null;
		decryptor = new SBMessages.TElMessageDecryptor(null);
		decryptor.OnCertIDs += new SBMessages.TSBCertIDsEvent(HandleCertIDs);
		certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
		decryptor.CertStorage = certStorage;
		certificateBuffer = new sbx200v();
		certificates = new sbx200t();
		usedCertificate = null;
		activeCertificates = certificates;
		options = new sbx200aa();
		sbx200id.a().h();
	}

	public override void a9() {
		object obj;
		obj = decryptor;
		sbx200hu.a(ref obj);
		decryptor = (SBMessages.TElMessageDecryptor) obj;
		obj = certStorage;
		sbx200hu.a(ref obj);
		certStorage = (SBCustomCertStorage.TElMemoryCertStorage) obj;
		obj = certificateBuffer;
		sbx200hu.a(ref obj);
		certificateBuffer = (sbx200v) obj;
		obj = certificates;
		sbx200hu.a(ref obj);
		certificates = (sbx200t) obj;
		obj = options;
		sbx200hu.a(ref obj);
		options = (sbx200aa) obj;
		base.a9();
	}

	[sbx200hr("Decrypt")]
	public void aa() {
		sbx200cq Me = this;
		// These are the same source and target checks as in the other message wrappers: no input
		// at all, or a file together with a stream on either side, is passed to sbx200hu.b.
		if (sbx200hu.u(inputFile) && (inputStream == null) && (inputData == null || inputData.Length == 0)) {
			sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
		}

		if (!sbx200hu.u(inputFile) && !(inputStream == null)) {
			sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
		}

		if (!sbx200hu.u(inputFile) && !(System.IO.File.Exists(inputFile))) {
			sbx200hu.b(28311553, "The input file does not exist");
		}

		if (!sbx200hu.u(outputFile) && !(outputStream == null)) {
			sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
		}

		outputData = sbx200hu.g();
		// The storage is rebuilt here, before any stream is opened, so it matches
		// activeCertificates at the time of the call.
		Me.LoadCertificates();
		System.IO.Stream input;
		if (!sbx200hu.u(inputFile)) {
			input = sbx200h1.d(inputFile);
		} else if ((inputStream == null)) {
			input = sbx200h1.b(inputData);
		} else {
			input = inputStream;
		}

		try {
			System.IO.Stream output;
			if (!sbx200hu.u(outputFile)) {
				output = sbx200h1.c(outputFile);
			} else if (outputStream == null) {
				output = new System.IO.MemoryStream();
			} else {
				output = outputStream;
			}

			try {
				int result;
				Me.a(0, "MessageDecryptor.BeforeDecrypt.MessageDecryptor", decryptor);
				// A key of at least one byte selects the Decrypt overload that takes it; a null or
				// zero-length key selects the overload without one.
				if (((decryptionKey == null) ? (0) : (decryptionKey.Length)) > 0) {
					result = decryptor.Decrypt(input, output, Me.ab(), (long) 0);
				} else {
					result = decryptor.Decrypt(input, output, (long) 0);
				}

				// Me.a is called with AfterDecrypt before the result is checked, so that call
				// happens for failing results too.
				Me.a(0, "MessageDecryptor.AfterDecrypt.MessageDecryptor", decryptor);
				if (result != 0) {
					sbx200hu.b(result, "Failed to decrypt the file");
				}

				if (sbx200hu.u(outputFile) && outputStream == null) {
					outputData = sbx200h1.b(output);
				}

				// UsedCertificate is an index into decryptor.CertStorage; a negative value or a
				// null storage leaves usedCertificate null. The same certificateBuffer object
				// receives the clone on every run, so p hands back one shared object.
				if (decryptor.UsedCertificate >= 0 && !(decryptor.CertStorage == null)) {
					decryptor.CertStorage[decryptor.UsedCertificate].Clone(((TElX509Certificate) certificateBuffer.bj()), true);
					usedCertificate = certificateBuffer;
				} else {
					usedCertificate = null;
				}
			} finally {
				// Only streams created in aa are passed to sbx200hu.a; a caller-supplied
				// outputStream or inputStream is left to the caller.
				if ((output != outputStream)) {
					object outputObject;
					outputObject = output;
					sbx200hu.a(ref outputObject);
					output = (System.IO.Stream) outputObject;
				}
			}
		} finally {
			if ((input != inputStream)) {
				object inputObject;
				inputObject = input;
				sbx200hu.a(ref inputObject);
				input = (System.IO.Stream) inputObject;
			}
		}
	}

	protected sbx200cp owner;
	//  TElMessageDecryptor object
	protected SBMessages.TElMessageDecryptor decryptor;
	//  TElMemoryCertStorage object
	protected SBCustomCertStorage.TElMemoryCertStorage certStorage;
	/// <summary>
	/// Internal certificate collection; a(sbx200t) fills it through certificates.a, and q returns
	/// it.
	/// </summary>
	protected sbx200t certificates;
	/// <summary>
	/// Either certificates or null; LoadCertificates reads from it.
	/// </summary>
	protected sbx200t activeCertificates;
	/// <summary>
	/// Used by aa only when it holds at least one byte.
	/// </summary>
	protected byte[] decryptionKey;
	//  Path to the file which should be decrypted
	protected string inputFile;
	//  Path the decrypted file should be written to
	protected string outputFile;
	//  Input stream
	protected System.IO.Stream inputStream;
	//  Output stream
	protected System.IO.Stream outputStream;
	//  InputData
	protected byte[] inputData;
	//  OutputData - receives output if OutputFile and OutputStream are not specified
	protected byte[] outputData;
	//  TElX509Certificate object
	protected sbx200v certificateBuffer;
	//  TElX509Certificate object
	protected sbx200v usedCertificate;
	/// <summary>
	/// Created in the constructor, passed to sbx200hu.a in a9, and returned by g.
	/// </summary>
	protected sbx200aa options;
	//  TempPath setting
	protected string tempPath;
}
