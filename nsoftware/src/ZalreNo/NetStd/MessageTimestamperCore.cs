/*
 * Produces timestamped messages with an SBMessages TElMessageTimestamper, taking content from a
 * file, stream or byte array and writing to a file, stream or in-memory buffer. The constructor
 * chains an HTTPS client into an HTTP TSP client and registers that client with the timestamper,
 * so the server URL lives on that client. Options such as UseUndefSize, MediaType,
 * ProtectMetadata, Detached and DataURI are stored on the timestamper itself rather than in
 * fields. Callers set sources, server and options, then call Timestamp, which checks the
 * arguments, opens the streams, sets the file name and reports a non-zero result through
 * sbx200hu.b.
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
	/// Each instance owns one timestamper, one TSP client and one HTTPS client, created together in
	/// the constructor and released together in a9.
	/// </summary>
	[sbx200hn("MessageTimestamper", 287, "")]
	public class MessageTimestamperCore : sbx200hz
	{
		protected sbx200cv owner;
		protected SBMessages.TElMessageTimestamper timestamper;
		protected SBHTTPTSPClient.TElHTTPTSPClient tspClient;
		protected SBHTTPSClient.TElHTTPSClient httpClient;
		protected string inputFile;
		protected string outputFile;
		protected System.IO.Stream inputStream;
		protected System.IO.Stream outputStream;
		protected byte[] inputBytes;
		protected byte[] outputBytes;
		/// <summary>
		/// When empty, Timestamp derives the name written to the timestamper from inputFile.
		/// </summary>
		protected string fileName;
		protected string tempPath;
		public bool GetUseUndefSize()
		{
			bool result = timestamper.UseUndefSize;
			return result;
		}
		public void SetUseUndefSize(bool value)
		{
			timestamper.UseUndefSize = value;
		}
		public string GetMediaType()
		{
			string result = timestamper.MediaType;
			return result;
		}
		public void SetMediaType(string value)
		{
			timestamper.MediaType = value;
		}
		public bool GetProtectMetadata()
		{
			bool result = timestamper.ProtectMetadata;
			return result;
		}
		public void SetProtectMetadata(bool value)
		{
			timestamper.ProtectMetadata = value;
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
		/// Boolean options are turned into strings with ai and string options with bl. Names not
		/// listed fall through to the base class.
		/// </summary>
		protected override string a7(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "UseUndefSize", true))
			{
				result = ai(ReadUseUndefSize());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "MediaType", true))
			{
				result = bl(ReadMediaType());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ProtectMetadata", true))
			{
				result = ai(ReadProtectMetadata());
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
			if (SBStrUtils.__Global.StringEquals(name, "UseUndefSize", true))
			{
				WriteUseUndefSize(b(value, ReadUseUndefSize()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "MediaType", true))
			{
				WriteMediaType(bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ProtectMetadata", true))
			{
				WriteProtectMetadata(b(value, ReadProtectMetadata()));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				WriteTempPath(bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}
		protected bool ReadUseUndefSize()
		{
			return GetUseUndefSize();
		}
		protected void WriteUseUndefSize(bool value)
		{
			SetUseUndefSize(value);
		}
		protected string ReadMediaType()
		{
			return GetMediaType();
		}
		protected void WriteMediaType(string value)
		{
			SetMediaType(value);
		}
		protected bool ReadProtectMetadata()
		{
			return GetProtectMetadata();
		}
		protected void WriteProtectMetadata(bool value)
		{
			SetProtectMetadata(value);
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
		public byte[] GetOutputBytes()
		{
			byte[] result = outputBytes;
			return result;
		}
		/// <summary>
		/// Casts the timestamper's client at index 0 to the HTTP TSP type, which matches the single
		/// client the constructor adds.
		/// </summary>
		public string GetTimestampServer()
		{
			string result = ((SBHTTPTSPClient.TElHTTPTSPClient)timestamper[0]).URL;
			return result;
		}
		public void SetTimestampServer(string value)
		{
			((SBHTTPTSPClient.TElHTTPTSPClient)timestamper[0]).URL = value;
		}
		/// <summary>
		/// Detached is the inverse of IncludeContent, so SetDetached(true) stores IncludeContent =
		/// false.
		/// </summary>
		public bool GetDetached()
		{
			bool result = !timestamper.IncludeContent;
			return result;
		}
		public void SetDetached(bool value)
		{
			timestamper.IncludeContent = !value;
		}
		public string GetDataURI()
		{
			string result = timestamper.DataURI;
			return result;
		}
		public void SetDataURI(string value)
		{
			timestamper.DataURI = value;
		}
		public string GetFileName()
		{
			string result = fileName;
			return result;
		}
		public void SetFileName(string value)
		{
			fileName = value;
		}
		/// <summary>
		/// owner is set only when ownerObject is an sbx200cv. inputBytes stays null until set.
		/// </summary>
		public MessageTimestamperCore(object ownerObject, object state) : base(ownerObject, state)
		{
			if (ownerObject is sbx200cv)
			{
				owner = (sbx200cv)ownerObject;
			}
			inputFile = "";
			outputFile = "";
			fileName = "";
			tempPath = "";
			inputStream = null;
			outputStream = null;
			httpClient = new SBHTTPSClient.TElHTTPSClient();
			// The HTTPS client used for server requests has AutoValidateCertificates turned on.
			httpClient.AutoValidateCertificates = true;
			tspClient = new SBHTTPTSPClient.TElHTTPTSPClient();
			tspClient.HTTPClient = httpClient;
			timestamper = new SBMessages.TElMessageTimestamper(null);
			timestamper.AddTSPClient(tspClient);
			sbx200id.a().h();
		}
		/// <summary>
		/// Releases the TSP client, the HTTPS client and then the timestamper, each through
		/// sbx200hu.a by reference, storing back whatever that call leaves, before the base class
		/// runs.
		/// </summary>
		public override void a9()
		{
			object disposable = tspClient;
			sbx200hu.a(ref disposable);
			tspClient = (SBHTTPTSPClient.TElHTTPTSPClient)disposable;
			disposable = httpClient;
			sbx200hu.a(ref disposable);
			httpClient = (SBHTTPSClient.TElHTTPSClient)disposable;
			disposable = timestamper;
			sbx200hu.a(ref disposable);
			timestamper = (SBMessages.TElMessageTimestamper)disposable;
			base.a9();
		}
		[sbx200hr("Timestamp")]
		public void Timestamp()
		{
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
			if (!sbx200hu.u(outputFile) && outputStream != null)
			{
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
			}
			// Checks tspClient.URL, the same object that SetTimestampServer writes through
			// timestamper[0], so the server must be set before calling.
			if (sbx200hu.u(tspClient.URL))
			{
				sbx200hu.b(1048578, "No timestamp server specified");
			}
			// There is no Reset here, so only outputBytes is cleared before a run. Other options
			// persist between runs.
			outputBytes = sbx200hu.g();
			System.IO.Stream input;
			// Input is chosen as file, then bytes if there is no stream, then the caller's stream.
			// As with the checks above, bytes are ignored whenever a file or stream is set.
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
					a(0, "MessageTimestamper.BeforeTimestamp.MessageTimestamper", timestamper);
					// With no explicit fileName, falls back to the file-name part taken from
					// inputFile by SBExtractFileName.
					if (sbx200hu.u(fileName))
					{
						timestamper.FileName = SBStrUtils.__Global.SBExtractFileName(inputFile);
					}
					else
					{
						timestamper.FileName = fileName;
					}
					int result = timestamper.Timestamp(input, output, 0L);
					// A non-zero result is passed to sbx200hu.b as its code. In that case the
					// outputBytes capture below is not reached.
					if (result != 0)
					{
						sbx200hu.b(result, "Timestamping failed");
					}
					if (sbx200hu.u(outputFile) && outputStream == null)
					{
						outputBytes = sbx200h1.b(output);
					}
				}
				finally
				{
					// Caller-supplied output and input streams are left open. Only streams created
					// in this method are released.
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
	}
}
