/*
 * Runs a TElMessageCompressor over data taken from a file, a stream or a byte array, and writes
 * the result to a file, a stream or an in-memory buffer. Named reads and writes in a7 and a8 go
 * through the SpecialName Get/Set wrappers. Those wrappers forward to short public accessors,
 * which touch either the compressor object or the tempPath field. The input and output fields are
 * set beforehand and read only when v runs. outputData is replaced at the start of every run. a9
 * hands the compressor to sbx200hu.a before the base a9 runs.
 */
using SBMessages;

#pragma warning disable 1591,1718

[sbx200hn("MessageCompressor", 288, "")]
public class sbx200cm : sbx200hz {
	/// <summary>
	/// Each recognised name maps to its Get wrapper, and the value passes through the helper for
	/// its type: ai for the bool, bl for the strings, f for the int. Unrecognised names fall
	/// through to base.a7, so a setting added here must also be listed in this chain to become
	/// readable by name.
	/// </summary>
	protected override string a7(string A_0) {
		sbx200cm Me = this;
		string Result;
		if (SBStrUtils.__Global.StringEquals(A_0, "UseUndefSize", true)) {
			Result = Me.ai(Me.GetUseUndefSizeProperty());
		} else if (SBStrUtils.__Global.StringEquals(A_0, "ContentType", true)) {
			Result = Me.bl(Me.GetContentTypeProperty());
		} else if (SBStrUtils.__Global.StringEquals(A_0, "FragmentSize", true)) {
			Result = Me.f(Me.GetFragmentSizeProperty());
		} else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
			Result = Me.bl(Me.GetTempPathProperty());
		} else {
			Result = base.a7(A_0);
		}

		return Result;
	}

	/// <summary>
	/// Mirror of a7 for writes: the text in A_1 is converted for each setting and stored through
	/// its Set wrapper. For UseUndefSize the current value is passed to b along with the text.
	/// Unknown names go to base.a8.
	/// </summary>
	protected override void a8(string A_0, string A_1) {
		sbx200cm Me = this;
		if (SBStrUtils.__Global.StringEquals(A_0, "UseUndefSize", true)) {
			Me.SetUseUndefSizeProperty(Me.b(A_1, Me.GetUseUndefSizeProperty()));
		} else if (SBStrUtils.__Global.StringEquals(A_0, "ContentType", true)) {
			Me.SetContentTypeProperty(Me.bm(A_1));
		} else if (SBStrUtils.__Global.StringEquals(A_0, "FragmentSize", true)) {
			// The current FragmentSize is widened to long for the conversion call, and the result
			// is narrowed back to int by the cast before it reaches compressor.FragmentSize.
			Me.SetFragmentSizeProperty((int) (Me.a(A_1,(long) Me.GetFragmentSizeProperty())));
		} else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
			Me.SetTempPathProperty(Me.bm(A_1));
		} else {
			base.a8(A_0, A_1);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected bool GetUseUndefSizeProperty() {
		sbx200cm Me = this;
		return Me.b();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetUseUndefSizeProperty(bool A_0) {
		sbx200cm Me = this;
		Me.a(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string GetContentTypeProperty() {
		sbx200cm Me = this;
		return Me.c();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetContentTypeProperty(string A_0) {
		sbx200cm Me = this;
		Me.a(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected int GetFragmentSizeProperty() {
		sbx200cm Me = this;
		return Me.d();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetFragmentSizeProperty(int A_0) {
		sbx200cm Me = this;
		Me.a(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string GetTempPathProperty() {
		sbx200cm Me = this;
		return Me.e();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetTempPathProperty(string A_0) {
		sbx200cm Me = this;
		Me.b(A_0);
	}

	public string o() {
		string Result = inputFile;
		return Result;
	}

	public void e(string A_0) {
		inputFile = A_0;
	}

	public string p() {
		string Result = outputFile;
		return Result;
	}

	public void f(string A_0) {
		outputFile = A_0;
	}

	public System.IO.Stream q() {
		System.IO.Stream Result = inputStream;
		return Result;
	}

	public void a(System.IO.Stream A_0) {
		inputStream = A_0;
	}

	public System.IO.Stream r() {
		System.IO.Stream Result = outputStream;
		return Result;
	}

	public void b(System.IO.Stream A_0) {
		outputStream = A_0;
	}

	public byte[] s() {
		byte[] Result = inputData;
		return Result;
	}

	/// <summary>
	/// Stores what sbx200hu.a returns for A_0, not A_0 itself.
	/// </summary>
	public void a(byte[] A_0) {
		inputData = sbx200hu.a(A_0);
	}

	public byte[] t() {
		byte[] Result = outputData;
		return Result;
	}

	public int u() {
		int Result = compressor.CompressionLevel;
		return Result;
	}

	public void c(int A_0) {
		compressor.CompressionLevel = A_0;
	}

	public bool b() {
		bool Result = compressor.UseUndefSize;
		return Result;
	}

	public void a(bool A_0) {
		compressor.UseUndefSize = A_0;
	}

	/// <summary>
	/// ContentType is held as bytes on the compressor, so reads and writes convert through
	/// StringOfBytes and BytesOfString.
	/// </summary>
	public string c() {
		string Result = SBUtils.__Global.StringOfBytes(compressor.ContentType);
		return Result;
	}

	public void a(string A_0) {
		compressor.ContentType = SBUtils.__Global.BytesOfString(A_0);
	}

	public int d() {
		int Result = compressor.FragmentSize;
		return Result;
	}

	public void a(int A_0) {
		compressor.FragmentSize = A_0;
	}

	public string e() {
		string Result = tempPath;
		return Result;
	}

	public void b(string A_0) {
		tempPath = A_0;
	}

	/// <summary>
	/// owner is set only when A_0 is an sbx200cl and otherwise stays null. The path fields start as
	/// empty strings, and both byte arrays stay null until assigned.
	/// </summary>
	public sbx200cm(object A_0, object A_1) : base(A_0, A_1) {
		if (A_0 is sbx200cl) {
			owner = (sbx200cl) A_0;
		}

		inputFile = "";
		outputFile = "";
		tempPath = "";
		inputStream = null;
		outputStream = null;
		compressor = new SBMessages.TElMessageCompressor(null);
		sbx200id.a().h();
	}

	public override void a9() {
		object obj;
		obj = compressor;
		sbx200hu.a(ref obj);
		compressor = (SBMessages.TElMessageCompressor) obj;
		base.a9();
	}

	[sbx200hr("Compress")]
	public void v() {
		sbx200cm Me = this;
		// Input may come from any one of three sources. This rejects the case where none is given.
		// The next check rejects a file together with a stream, but inputData is not part of it,
		// so a file or stream given alongside inputData simply takes priority.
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
		// Source priority is inputFile first, then inputData when no stream was set, and otherwise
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
			// With neither an output file nor an output stream, a fresh MemoryStream collects the
			// result so that it can be copied into outputData below.
			if (!sbx200hu.u(outputFile)) {
				output = sbx200h1.c(outputFile);
			} else if (outputStream == null) {
				output = new System.IO.MemoryStream();
			} else {
				output = outputStream;
			}

			try {

				Me.a(0, "MessageCompressor.BeforeTimestamp.MessageCompressor", compressor);
				int result = compressor.Compress(input, output, (long) 0);
				if (result != 0) {
					sbx200hu.b(result, "Failed to compress the file");
				}

				// This condition is the complement of the file branch combined with a null
				// outputStream, which is exactly the MemoryStream case above. outputData is
				// therefore filled only when the caller supplied no output target.
				if (sbx200hu.u(outputFile) && outputStream == null) {
					outputData = sbx200h1.b(output);
				}
			} finally {
				// Only streams created in this method are passed to sbx200hu.a; a caller-supplied
				// outputStream is left to the caller. The output block finishes before the outer
				// input block.
				if ((output != outputStream)) {
					object outputObject;
					outputObject = output;
					sbx200hu.a(ref outputObject);
					output = (System.IO.Stream) outputObject;
				}
			}
		} finally {
			// Same rule for input: inputStream is not touched, while a stream built here from
			// inputFile or inputData is passed to sbx200hu.a.
			if ((input != inputStream)) {
				object inputObject;
				inputObject = input;
				sbx200hu.a(ref inputObject);
				input = (System.IO.Stream) inputObject;
			}
		}
	}

	protected sbx200cl owner;
	//  TElMessageCompressor object
	protected SBMessages.TElMessageCompressor compressor;
	//  Path to the file which should be compressed
	protected string inputFile;
	//  Path the compressed file should be written to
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
