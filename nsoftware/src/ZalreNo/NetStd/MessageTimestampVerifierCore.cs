/*
 * Checks timestamped messages with an SBMessages TElMessageTimestampVerifier, either with the
 * content inside the message (Verify) or against content supplied separately (VerifyDetached).
 * Callers set the input, data and output sources through the setters, then call one of the two
 * verify methods. Each run first checks which sources were given, then calls Reset to clear the
 * previous run's certificates and output, opens or wraps the streams, and runs the verifier.
 * Afterwards certificates, signingCertificate and validationResult are filled from the first
 * timestamp and the return code. String-named property access goes through a7 and a8, which route
 * MediaType and TempPath to the typed accessors and pass every other name to the base class.
 */
using System.IO;
using SBUtils;
using SBConstants;
using SBError;
using SBTypes;
using SBStrUtils;
using SBCustomCertStorage;
using SBX509;
using SBX509Ext;
using SBPKCS12;
using SBPublicKeyUtils;
using SBAlgorithmIdentifier;
using SBRandom;
using SBLDAPClient;
using SBHTTPClient;
using SBPEM;
using SBTSPClient;
using SBHTTPTSPClient;
using SBHTTPSClient;
using SBSignificantEvents;
using SBMessages;

namespace ZalreNo.NetStd
{
	/// <summary>
	/// One verifier instance is created in the constructor and reused by every run, so results left
	/// on it, such as MediaType, FileName and Time, reflect the most recent run.
	/// </summary>
	[sbx200hn("MessageTimestampVerifier", 288, "")]
	public class MessageTimestampVerifierCore : sbx200hz
	{
		protected sbx200cx owner;
		protected SBMessages.TElMessageTimestampVerifier verifier;
		protected string inputFile;
		protected string dataFile;
		protected string outputFile;
		protected System.IO.Stream inputStream;
		protected System.IO.Stream dataStream;
		protected System.IO.Stream outputStream;
		protected byte[] inputBytes;
		protected byte[] outputBytes;
		protected byte[] dataBytes;
		/// <summary>
		/// Created once in the constructor, emptied by Reset at the start of each run and refilled
		/// by ExtractTimestampInfo.
		/// </summary>
		protected sbx200t certificates;
		protected sbx200v signingCertificate;
		/// <summary>
		/// Only SetValidationResult writes this, and it stores only 0, 2 or 4.
		/// </summary>
		protected int validationResult;
		protected string tempPath;
		/// <summary>
		/// Both verify methods call this after their argument checks, so a call rejected by a check
		/// leaves the previous run's results in place.
		/// </summary>
		protected void Reset()
		{
			ClearCertificates();
			object previous = signingCertificate;
			// The old certificate object is passed to sbx200hu.a by reference, and the field is
			// then set to null whatever that call leaves in the variable.
			sbx200hu.a(ref previous);
			signingCertificate = null;
			outputBytes = sbx200hu.g();
		}
		protected void ClearCertificates()
		{
			certificates.Clear();
		}
		/// <summary>
		/// Reads only the first timestamp, at index 0. When there are none, the certificates and
		/// signing certificate stay as Reset left them.
		/// </summary>
		protected void ExtractTimestampInfo()
		{
			if (verifier.TimestampCount > 0)
			{
				SBX509.TElX509Certificate signer;
				SBTSPClient.TElClientTSPInfo info = verifier[0];
				// Copies the timestamp's certificates into this object's collection.
				sbx200h3.a(info.Certificates, certificates, false, false);
				signer = info.GetSignerCertificate();
				if (signer != null)
				{
					signingCertificate = new sbx200v();
					// The signer is cloned into the wrapper's own certificate object, so
					// signingCertificate does not hold the object that belongs to info.
					signer.Clone((SBX509.TElX509Certificate)signingCertificate.bj(), false);
				}
			}
		}
		/// <summary>
		/// Maps the verifier's return code to a coarse result, for example 0 gives 0, 8218 gives 2,
		/// and any other code, such as 5, gives 4.
		/// </summary>
		protected void SetValidationResult(int code)
		{
			switch (code)
			{
				case 0:
					validationResult = 0;
					break;
				case 8218:
					validationResult = 2;
					break;
				default:
					validationResult = 4;
					break;
			}
		}
		public string GetMediaType()
		{
			string result = verifier.MediaType;
			return result;
		}
		public string GetTempPath()
		{
			string result = tempPath;
			return result;
		}
		public void SetTempPath(string value)
		{
			tempPath = value;
		}
		/// <summary>
		/// MediaType can be read by name here, but a8 accepts only TempPath, so MediaType cannot be
		/// set through the named route.
		/// </summary>
		protected override string a7(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "MediaType", true))
			{
				result = bl(ReadMediaType());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				result = bl(ReadTempPath());
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}
		protected override void a8(string name, string value)
		{
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				WriteTempPath(bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}
		protected string ReadMediaType()
		{
			return GetMediaType();
		}
		protected string ReadTempPath()
		{
			return GetTempPath();
		}
		protected void WriteTempPath(string value)
		{
			SetTempPath(value);
		}
		public string GetInputFile()
		{
			string result = inputFile;
			return result;
		}
		public void SetInputFile(string value)
		{
			inputFile = value;
		}
		public string GetDataFile()
		{
			string result = dataFile;
			return result;
		}
		public void SetDataFile(string value)
		{
			dataFile = value;
		}
		public string GetOutputFile()
		{
			string result = outputFile;
			return result;
		}
		public void SetOutputFile(string value)
		{
			outputFile = value;
		}
		public System.IO.Stream GetInputStream()
		{
			System.IO.Stream result = inputStream;
			return result;
		}
		public void SetInputStream(System.IO.Stream value)
		{
			inputStream = value;
		}
		public System.IO.Stream GetDataStream()
		{
			System.IO.Stream result = dataStream;
			return result;
		}
		public void SetDataStream(System.IO.Stream value)
		{
			dataStream = value;
		}
		public System.IO.Stream GetOutputStream()
		{
			System.IO.Stream result = outputStream;
			return result;
		}
		public void SetOutputStream(System.IO.Stream value)
		{
			outputStream = value;
		}
		public byte[] GetInputBytes()
		{
			byte[] result = inputBytes;
			return result;
		}
		public void SetInputBytes(byte[] value)
		{
			inputBytes = sbx200hu.a(value);
		}
		public byte[] GetDataBytes()
		{
			byte[] result = dataBytes;
			return result;
		}
		public void SetDataBytes(byte[] value)
		{
			dataBytes = sbx200hu.a(value);
		}
		public byte[] GetOutputBytes()
		{
			byte[] result = outputBytes;
			return result;
		}
		public string GetDataURI()
		{
			string result = verifier.DataURI;
			return result;
		}
		public string GetFileName()
		{
			string result = verifier.FileName;
			return result;
		}
		public int GetValidationResult()
		{
			int result = validationResult;
			return result;
		}
		public sbx200v GetSigningCertificate()
		{
			sbx200v result = signingCertificate;
			return result;
		}
		public sbx200t GetCertificates()
		{
			sbx200t result = certificates;
			return result;
		}
		/// <summary>
		/// Reads the verifier directly rather than a cached field and returns an empty string when
		/// no timestamp is present.
		/// </summary>
		public string GetTime()
		{
			string result;
			if (verifier.TimestampCount > 0)
			{
				result = sbx200hu.b(verifier[0].Time);
			}
			else
			{
				result = "";
			}
			return result;
		}
		/// <summary>
		/// owner is set only when ownerObject is an sbx200cx and otherwise stays null. The byte
		/// arrays and dataStream keep their default null.
		/// </summary>
		public MessageTimestampVerifierCore(object ownerObject, object state) : base(ownerObject, state)
		{
			if (ownerObject is sbx200cx)
			{
				owner = (sbx200cx)ownerObject;
			}
			inputFile = "";
			dataFile = "";
			outputFile = "";
			tempPath = "";
			inputStream = null;
			outputStream = null;
			verifier = new SBMessages.TElMessageTimestampVerifier(null);
			certificates = new sbx200t();
			signingCertificate = null;
			sbx200id.a().h();
		}
		public override void a9()
		{
			object disposable = certificates;
			sbx200hu.a(ref disposable);
			certificates = (sbx200t)disposable;
			disposable = signingCertificate;
			sbx200hu.a(ref disposable);
			signingCertificate = (sbx200v)disposable;
			disposable = verifier;
			sbx200hu.a(ref disposable);
			verifier = (SBMessages.TElMessageTimestampVerifier)disposable;
			base.a9();
		}
		[sbx200hr("Verify")]
		public void Verify()
		{
			// Input counts as missing only when there is no file name, no stream, and the byte
			// array is null or empty.
			bool noInput = sbx200hu.u(inputFile) && inputStream == null && (inputBytes == null || inputBytes.Length == 0);
			if (noInput)
			{
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			}
			// A file and a stream together are rejected, but bytes given alongside either one are
			// not. The selection below then ignores them.
			if (!sbx200hu.u(inputFile) && inputStream != null)
			{
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !System.IO.File.Exists(inputFile))
			{
				sbx200hu.b(28311553, "The input file does not exist");
			}
			// Leaving out both output file and stream is allowed, because a MemoryStream is used
			// and its contents end up in outputBytes.
			if (!sbx200hu.u(outputFile) && outputStream != null)
			{
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
			}
			Reset();
			System.IO.Stream input;
			// Sources are chosen in the order file, then bytes if there is no stream, then the
			// caller's stream. With both a stream and bytes set, the stream wins.
			if (!sbx200hu.u(inputFile))
			{
				input = sbx200h1.d(inputFile);
			}
			else if (inputStream == null)
			{
				input = sbx200h1.b(inputBytes);
			}
			else
			{
				input = inputStream;
			}
			try
			{
				System.IO.Stream output;
				if (!sbx200hu.u(outputFile))
				{
					output = sbx200h1.c(outputFile);
				}
				else if (outputStream == null)
				{
					output = new System.IO.MemoryStream();
				}
				else
				{
					output = outputStream;
				}
				try
				{
					a(0, "MessageTimestampVerifier.BeforeVerify.MessageTimestampVerifier", verifier);
					// The return code is not tested here. It only reaches validationResult, so a
					// non-zero verification outcome is reported through that field and not as an
					// error from this method.
					int result = verifier.Verify(input, output, 0L);
					// Output bytes are captured only when the MemoryStream was used. With a file
					// or a caller stream, outputBytes stays as Reset set it.
					if (sbx200hu.u(outputFile) && outputStream == null)
					{
						outputBytes = sbx200h1.b(output);
					}
					ExtractTimestampInfo();
					SetValidationResult(result);
				}
				finally
				{
					// A stream supplied by the caller is left open for the caller. Only streams
					// opened by this method are passed to sbx200hu.a.
					if (output != outputStream)
					{
						object disposable = output;
						sbx200hu.a(ref disposable);
					}
				}
			}
			finally
			{
				if (input != inputStream)
				{
					object disposable = input;
					sbx200hu.a(ref disposable);
				}
			}
		}
		[sbx200hr("VerifyDetached")]
		public void VerifyDetached()
		{
			// The input checks match Verify. There is no output check because the detached form
			// writes no output.
			bool noInput = sbx200hu.u(inputFile) && inputStream == null && (inputBytes == null || inputBytes.Length == 0);
			if (noInput)
			{
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			}
			if (!sbx200hu.u(inputFile) && inputStream != null)
			{
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			}
			if (!sbx200hu.u(inputFile) && !System.IO.File.Exists(inputFile))
			{
				sbx200hu.b(28311553, "The input file does not exist");
			}
			// Data sources follow the same rules as input, except that no file-existence check is
			// made for dataFile before it is opened.
			bool noData = sbx200hu.u(dataFile) && dataStream == null && (dataBytes == null || dataBytes.Length == 0);
			if (noData)
			{
				sbx200hu.b(1048578, "Neither data filename nor a data stream have been provided");
			}
			if (!sbx200hu.u(dataFile) && dataStream != null)
			{
				sbx200hu.b(1048578, "Either data filename or data stream should be specified, but not both");
			}
			Reset();
			System.IO.Stream input;
			if (!sbx200hu.u(inputFile))
			{
				input = sbx200h1.d(inputFile);
			}
			else if (inputStream == null)
			{
				input = sbx200h1.b(inputBytes);
			}
			else
			{
				input = inputStream;
			}
			try
			{
				System.IO.Stream data;
				// Same precedence as input: data file, then dataBytes if there is no stream, then
				// the caller's dataStream.
				if (!sbx200hu.u(dataFile))
				{
					data = sbx200h1.d(dataFile);
				}
				else if (dataStream == null)
				{
					data = sbx200h1.b(dataBytes);
				}
				else
				{
					data = dataStream;
				}
				try
				{
					a(0, "MessageTimestampVerifier.BeforeVerify.MessageTimestampVerifier", verifier);
					// As in Verify, the return code is only mapped into validationResult, after
					// the timestamp details are extracted.
					int result = verifier.VerifyDetached(input, data, 0L, 0L);
					ExtractTimestampInfo();
					SetValidationResult(result);
				}
				finally
				{
					// A caller's dataStream is left open. Only data streams opened here are
					// released.
					if (data != dataStream)
					{
						object disposable = data;
						sbx200hu.a(ref disposable);
					}
				}
			}
			finally
			{
				if (input != inputStream)
				{
					object disposable = input;
					sbx200hu.a(ref disposable);
				}
			}
		}
	}
}
