/*
 * Runs a TElMessageDecompressor over data from a file, a stream or a byte array, and writes the
 * result to a file, a stream or an in-memory buffer. It uses the same validation and stream
 * handling as sbx200cm.v. Only two settings are exposed by name: ContentType, which is read from
 * the decompressor and has no write path, and TempPath, which is kept in a field. The input and
 * output fields are set beforehand and read when q runs. a9 hands the decompressor to sbx200hu.a
 * before the base a9.
 */
using SBMessages;

#pragma warning disable 1591,1718

[sbx200hn("MessageDecompressor", 288, "")]
public class sbx200co : sbx200hz {
	/// <summary>
	/// ContentType can be read here, but a8 does not handle it, so a write to that name reaches
	/// base.a8 instead.
	/// </summary>
	protected override string a7(string A_0) {
		sbx200co Me = this;
		string Result;
		if (SBStrUtils.__Global.StringEquals(A_0, "ContentType", true)) {
			Result = Me.bl(Me.GetContentTypeProperty());
		} else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
			Result = Me.bl(Me.GetTempPathProperty());
		} else {
			Result = base.a7(A_0);
		}

		return Result;
	}

	protected override void a8(string A_0, string A_1) {
		sbx200co Me = this;
		if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
			Me.SetTempPathProperty(Me.bm(A_1));
		} else {
			base.a8(A_0, A_1);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string GetContentTypeProperty() {
		sbx200co Me = this;
		return Me.b();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string GetTempPathProperty() {
		sbx200co Me = this;
		return Me.c();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetTempPathProperty(string A_0) {
		sbx200co Me = this;
		Me.a(A_0);
	}

	/// <summary>
	/// The value comes straight from the decompressor's bytes, so it reflects the decompressor's
	/// state at the moment of the call.
	/// </summary>
	public string b() {
		string Result = SBUtils.__Global.StringOfBytes(decompressor.ContentType);
		return Result;
	}

	public string g() {
		string Result = inputFile;
		return Result;
	}

	public void c(string A_0) {
		inputFile = A_0;
	}

	public string i() {
		string Result = outputFile;
		return Result;
	}

	public void d(string A_0) {
		outputFile = A_0;
	}

	public System.IO.Stream m() {
		System.IO.Stream Result = inputStream;
		return Result;
	}

	public void a(System.IO.Stream A_0) {
		inputStream = A_0;
	}

	public System.IO.Stream n() {
		System.IO.Stream Result = outputStream;
		return Result;
	}

	public void b(System.IO.Stream A_0) {
		outputStream = A_0;
	}

	public byte[] o() {
		byte[] Result = inputData;
		return Result;
	}

	/// <summary>
	/// Keeps what sbx200hu.a returns for A_0.
	/// </summary>
	public void a(byte[] A_0) {
		inputData = sbx200hu.a(A_0);
	}

	public byte[] p() {
		byte[] Result = outputData;
		return Result;
	}

	public string c() {
		string Result = tempPath;
		return Result;
	}

	public void a(string A_0) {
		tempPath = A_0;
	}

	/// <summary>
	/// owner is set only when A_0 is an sbx200cn; any other owner leaves it null.
	/// </summary>
	public sbx200co(object A_0, object A_1) : base(A_0, A_1) {
		if (A_0 is sbx200cn) {
			owner = (sbx200cn) A_0;
		}

		inputFile = "";
		outputFile = "";
		tempPath = "";
		inputStream = null;
		outputStream = null;
		decompressor = new SBMessages.TElMessageDecompressor(null);
		sbx200id.a().h();
	}

	public override void a9() {
		object obj;
		obj = decompressor;
		sbx200hu.a(ref obj);
		decompressor = (SBMessages.TElMessageDecompressor) obj;
		base.a9();
	}

	[sbx200hr("Decompress")]
	public void q() {
		sbx200co Me = this;
		// A call is rejected when no file, no stream and no non-empty inputData is set, or when
		// both a file and a stream are set. A non-empty inputData next to a file or stream is
		// allowed but not used.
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
		System.IO.Stream input;
		// Source order is inputFile, then inputData when inputStream is null, and otherwise
		// inputStream.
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

				Me.a(0, "MessageDecompressor.BeforeTimestamp.MessageDecompressor", decompressor);
				// A non-zero return from Decompress is handed to sbx200hu.b with that same value
				// as the code.
				int result = decompressor.Decompress(input, output, (long) 0);
				if (result != 0) {
					sbx200hu.b(result, "Failed to decompress the file");
				}

				if (sbx200hu.u(outputFile) && outputStream == null) {
					outputData = sbx200h1.b(output);
				}
			} finally {
				// Cleanup skips the caller's own streams. Only streams opened or created in q
				// reach sbx200hu.a: output here, then input in the outer finally.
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

	protected sbx200cn owner;
	//  TElMessageDecompressor object
	protected SBMessages.TElMessageDecompressor decompressor;
	//  Path to the file which should be decompressed
	protected string inputFile;
	//  Path the decompressed file should be written to
	protected string outputFile;
	//  Input stream
	protected System.IO.Stream inputStream;
	//  Output stream
	protected System.IO.Stream outputStream;
	//  InputData
	protected byte[] inputData;
	//  OutputData - receives output if OutputFile and OutputStream are not specified
	protected byte[] outputData;
	//  TempPath setting
	protected string tempPath;
}
