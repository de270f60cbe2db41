/*
 * Exposes a WebDAV client built from a TElWebDAVClient that drives a TElHTTPSWebDAVClient. TLS,
 * proxy and socket options sit in separate settings objects until Connect copies them onto the
 * HTTPS client and opens the connection by setting the base URL. Most remote operations follow one
 * path: argument checks, a connection check, PrepareOperation to reset per-operation certificate
 * state, the library call, and, where the call fills an error list, a report of per-URL errors
 * through the events owner. During the TLS handshake the HTTPS client calls the Handle methods.
 * These fill serverCertificates and tlsConnectionInfo, let the events owner accept or reject
 * certificates, and hand out the client chain. Properties and locks cross the public surface as
 * CRLF-separated lines of XML text.
 */
using System;
using System.IO;
#region Used namespaces

using SBStr = SBStrUtils;
using SBUt = SBUtils;
using TElWebDAVClient = SBWebDAVClient.TElWebDAVClient;
using TElWebDAVLockList = SBWebDAVClient.TElWebDAVLockList;
using TElWebDAVLock = SBWebDAVCommon.TElWebDAVLock;
using TElWebDAVErrorList = SBWebDAVClient.TElWebDAVErrorList;
using TSBWebDAVDepth = SBWebDAVCommon.TSBWebDAVDepth;
using TElWebDAVObjectList = SBWebDAVClient.TElWebDAVObjectList;
using TElWebDAVStorageObject = SBWebDAVClient.TElWebDAVStorageObject;
using TSBWebDAVLockScope = SBWebDAVCommon.TSBWebDAVLockScope;
using TElWebDAVPropertyInfoList = SBWebDAVCommon.TElWebDAVPropertyInfoList;
using TElWebDAVPropertyInfo = SBWebDAVCommon.TElWebDAVPropertyInfo;
using TElHTTPSWebDAVClient = SBHTTPSWebDAVClient.TElHTTPSWebDAVClient;
#endregion

[sbx200hn("WebDAVClient", 2049, "")]
public class WebDAVClientImpl : sbx200hz
{
	/// <summary>
	/// Target of every Fire call. It is null when the constructor's owner is not an sbx200fr, so
	/// each event use is guarded by a null check.
	/// </summary>
	protected sbx200fr events;
	/// <summary>
	/// WebDAV-level client. Its HTTPSWebDAVClient is set to httpsClient in the constructor, so both
	/// fields reach the same transport.
	/// </summary>
	protected TElWebDAVClient client;
	/// <summary>
	/// Transport that carries the TLS, proxy and socket configuration and raises the handshake
	/// events handled below.
	/// </summary>
	protected TElHTTPSWebDAVClient httpsClient;
	protected sbx200ad proxySettings;
	protected sbx200ae socketSettings;
	protected sbx200h8 validationHelper;
	/// <summary>
	/// Holds a value only while a ListEntry event is being fired from ListDirectory, so
	/// GetCurrentListEntry is meaningful inside that handler.
	/// </summary>
	protected sbx200ft currentEntry;
	/// <summary>
	/// Set by HandleError: 2 when the error came from the remote side, 1 otherwise.
	/// </summary>
	protected int errorOrigin;
	/// <summary>
	/// Set by HandleError: 2 for a fatal error, 1 for a non-fatal one.
	/// </summary>
	protected int errorSeverity;
	protected bool reservedFlag;
	/// <summary>
	/// Each buffer is created once in the constructor and kept for the object's life. The matching
	/// public field refers either to the buffer or to null, and the setters maintain that rule.
	/// </summary>
	protected sbx200t knownCertificatesBuffer;
	protected sbx200t knownCertificates;
	protected sbx200t trustedCertificatesBuffer;
	protected sbx200t trustedCertificates;
	protected sbx200t blockedCertificatesBuffer;
	protected sbx200t blockedCertificates;
	protected sbx200ab knownCRLsBuffer;
	protected sbx200ab knownCRLs;
	protected sbx200ac knownOCSPsBuffer;
	protected sbx200ac knownOCSPs;
	protected sbx200t clientChainBuffer;
	protected sbx200t clientChain;
	/// <summary>
	/// Collects the certificates seen during a handshake. It is emptied by PrepareOperation and by
	/// Connect before the connection opens.
	/// </summary>
	protected sbx200t serverCertificates;

	/// <summary>
	/// In-memory storages read by the certificate validator and by client authentication.
	/// PrepareOperation pairs each one with its buffer before an operation, and Disconnect empties
	/// them all.
	/// </summary>
	protected SBCustomCertStorage.TElMemoryCertStorage knownCertStorage;
	protected SBCustomCertStorage.TElMemoryCertStorage trustedCertStorage;
	protected SBCustomCertStorage.TElMemoryCertStorage blockedCertStorage;
	protected SBCRLStorage.TElMemoryCRLStorage crlStorage;
	protected SBOCSPStorage.TElOCSPResponseStorage ocspStorage;
	protected SBCustomCertStorage.TElMemoryCertStorage clientChainStorage;
	protected sbx200aa externalCrypto;
	/// <summary>
	/// Position of the next client-chain certificate that HandleCertificateNeededEx will hand out.
	/// </summary>
	protected int clientCertIndex;
	protected sbx200af tlsSettings;
	protected sbx200bi tlsConnectionInfo;
	protected string reservedText1;
	protected string reservedText2;
	protected string tempPath;
	/// <summary>
	/// Lock parameters used by Lock. Scope and depth are small integers that ToLockScope and
	/// ToDepth map to library enums.
	/// </summary>
	protected int lockScope;
	protected int lockDepth;
	protected int lockTimeout;
	/// <summary>
	/// Stays null until SetLocks parses a list. It is passed to every call that modifies a
	/// resource.
	/// </summary>
	protected TElWebDAVLockList locks;
	protected bool overwriteOnMove;
	protected bool overwriteOnCopy;
	protected bool moveToRename;

	/// <summary>
	/// Parses a list of cipher suite names separated by ',' or ';'. Each name may carry '+'
	/// (enable, the default) or '-' (disable), and "all" switches all 242 suite indices. Enabled
	/// names get descending priorities in the order listed. For example, "+A;-B;C" gives A priority
	/// 10000 and C priority 9999, while B is disabled and gets no priority.
	/// </summary>
	protected void ApplyCipherSuites(string value)
	{
		int priority = 10000;
		// Commas are turned into semicolons, so both separators split in one pass.
		string token = SBStr.__Global.StringReplace(value, ",", ";");
		string[] tokens = SBStr.__Global.StringSplit(token, ';', true);
		if (tokens != null)
			for (int i = 0; i < tokens.Length; i++)
			{
				token = tokens[i];
				bool enable = true;
				// The sign is checked at the same index for both the '-' and the '+' test, and it
				// is stripped before the name is compared.
				if (token[sbx200hu.j()] == '-')
					enable = false;
				if ((token[sbx200hu.j()] == '-') || (token[sbx200hu.j()] == '+'))
					token = SBStr.__Global.StringRemove(token, 0, 1);
				if (token == "all")
				{
					for (int suite = 0; suite <= 241; suite++)
						httpsClient[(short)suite] = enable;
				}
				// Runs for "all" too. A named suite is matched case-insensitively against the
				// library's name table, and only the first match is used.
				for (int suite = 0; suite <= 241; suite++)
				{
					if (SBStr.__Global.StringEquals(token, SBSSLConstants.__Global.SSLCipherSuiteNames[suite], true))
					{
						httpsClient[(short)suite] = enable;
						if (enable)
						{
							// Priority is assigned only to enabled suites, and only to those named
							// individually. An "all" token leaves priorities untouched.
							httpsClient.set_CipherSuitePriorities((short)suite, priority);
							priority--;
						}
						break;
					}
				}
			}
	}

	/// <summary>
	/// Uses the same token grammar as ApplyCipherSuites, applied to elliptic curves numbered 1 to
	/// 30. It sets no priorities.
	/// </summary>
	protected void ApplyECCurves(string value)
	{
		string token = SBStr.__Global.StringReplace(value, ",", ";");
		string[] tokens = SBStr.__Global.StringSplit(token, ';', true);
		if (tokens != null)
			for (int i = 0; i < tokens.Length; i++)
			{
				token = tokens[i];
				bool enable = true;
				if (token[sbx200hu.j()] == '-')
					enable = false;
				if ((token[sbx200hu.j()] == '-') || (token[sbx200hu.j()] == '+'))
					token = SBStr.__Global.StringRemove(token, 0, 1);
				if (token == "all")
				{
					for (int curve = 1; curve <= 30; curve++)
						httpsClient.set_ECCurves(curve, enable);
				}
				for (int curve = 1; curve <= 30; curve++)
				{
					// Curve numbers start at 1 but the name table starts at 0, so curve n is
					// looked up at index n - 1.
					if (SBStr.__Global.StringEquals(token, SBSSLConstants.__Global.SSLEllipticCurvesNames[curve - 1], true))
					{
						httpsClient.set_ECCurves(curve, enable);
						break;
					}
				}
			}
	}

	/// <summary>
	/// Guards operations on the HTTPS client's Active flag, and reports code 1048579 when the
	/// client is not active.
	/// </summary>
	protected void CheckConnected()
	{
		if (!httpsClient.Active)
			sbx200hu.b(1048579, "The client is not connected");
	}

	/// <summary>
	/// Resets per-operation certificate state. The client chain is handed out again from its first
	/// certificate, serverCertificates starts empty, and each certificate, CRL, OCSP and chain
	/// buffer is paired with its in-memory storage.
	/// </summary>
	protected void PrepareOperation()
	{
		clientCertIndex = 0;
		serverCertificates.Clear();
		sbx200h3.a(knownCertificatesBuffer, knownCertStorage, true);
		sbx200h3.a(trustedCertificatesBuffer, trustedCertStorage, true);
		sbx200h3.a(blockedCertificatesBuffer, blockedCertStorage, true);
		sbx200h3.a(knownCRLsBuffer, crlStorage, true);
		sbx200h3.a(knownOCSPsBuffer, ocspStorage, true);
		sbx200h3.a(clientChainBuffer, clientChainStorage, true);
	}

	/// <summary>
	/// Turns the library's error callback into errorSeverity and errorOrigin, then fires Error with
	/// an empty description. For example, fatal=true and remote=false give severity 2 and origin 1.
	/// </summary>
	protected void HandleError(object sender, int errorCode, bool fatal, bool remote)
	{
		if (fatal)
			errorSeverity = 2;
		else
			errorSeverity = 1;
		if (remote)
			errorOrigin = 2;
		else
			errorOrigin = 1;
		if (events != null)
			events.FireError(errorCode, "");
	}

	/// <summary>
	/// The cancel flag travels to the handler as an array so the handler can change it. The
	/// possibly changed value is then written back to the library's ref parameter.
	/// </summary>
	protected void HandleProgress(object sender, long total, long current, ref bool cancel)
	{
		if (events != null)
		{
			bool[] cancelRef = sbx200hu.a(cancel);
			events.FireProgress(total, current, cancelRef);
			cancel = sbx200hu.a(cancelRef);
		}
	}

	/// <summary>
	/// Decides validity itself only for the certificate that heads its chain, or that has no chain.
	/// Every other certificate in the chain is passed as cvOk here. For the deciding certificate,
	/// the outcome is whatever the CertificateValidate handler leaves in accept, which starts as
	/// false.
	/// </summary>
	protected void HandleCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
	{
		// Records whether the server asked for a client certificate, so the value is known before
		// any client certificate is requested.
		tlsConnectionInfo.afp = httpsClient.ConnectionInfo.ClientAuthRequested;
		if ((certificate.Chain == null) || certificate.Chain[0].Equals(certificate))
		{
			sbx200h3.a(certificate, serverCertificates, true);
			bool[] accept = sbx200hu.a(false);
			// The event reports the host name, or the remote IP address when no host name is set.
			string address = httpsClient.RemoteHost;
			if ((address == null) || (address.Length == 0))
				address = httpsClient.RemoteIP;
			if (events != null)
				events.FireCertificateValidate(address, accept);
			if (sbx200hu.a(accept))
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
				// On acceptance the client chain storage is refreshed from clientChain, or emptied
				// when no chain is set. This lets HandleCertificateNeededEx offer the current
				// chain.
				if (clientChain != null)
					sbx200h3.a(clientChain, clientChainStorage, true);
				else
					clientChainStorage.Clear();
			}
			else
				validity = SBX509.TSBCertificateValidity.cvInvalid;
		}
		else
			validity = SBX509.TSBCertificateValidity.cvOk;
	}

	/// <summary>
	/// Configures the library's validator with the TLS settings and the five storages, then
	/// registers it with validationHelper. HandleCertValidatorFinished registers the same validator
	/// with the helper again once validation ends.
	/// </summary>
	protected void HandleCertValidatorPrepared(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
	{
		sbx200h2.a(validator, tlsSettings.at(), false, false, 0, knownCertStorage, trustedCertStorage, crlStorage, ocspStorage, blockedCertStorage);
		validationHelper.a(validator);
	}

	/// <summary>
	/// Runs after built-in validation. It appends the validator's log to the connection info,
	/// records validity and reason, and keeps the certificate in serverCertificates. When automatic
	/// validation is on and an events owner exists, the handler sees accept already set to the
	/// validator's verdict and may override it in either direction.
	/// </summary>
	protected void HandleCertValidatorFinished(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
	{
		tlsConnectionInfo.e(tlsConnectionInfo.bk() + validator.InternalLogger.Log.Text);
		tlsConnectionInfo.l(sbx200h2.a(validity));
		tlsConnectionInfo.m(sbx200h2.q(reason));
		tlsConnectionInfo.afp = httpsClient.ConnectionInfo.ClientAuthRequested;
		sbx200h3.a(certificate, serverCertificates, true);
		if (httpsClient.AutoValidateCertificates && (events != null))
		{
			bool[] accept;
			string address = httpsClient.RemoteHost;
			if ((address == null) || (address.Length == 0))
				address = httpsClient.RemoteIP;
			if (validity == SBX509.TSBCertificateValidity.cvOk)
				accept = sbx200hu.a(true);
			else
				accept = sbx200hu.a(false);
			events.FireCertificateValidate(address, accept);
			if (sbx200hu.a(accept))
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
				if (clientChain != null)
					sbx200h3.a(clientChainBuffer, clientChainStorage, true);
				else
					clientChainStorage.Clear();
			}
			else
				validity = SBX509.TSBCertificateValidity.cvInvalid;
		}
		validationHelper.b(validator);
	}

	/// <summary>
	/// Supplies the identity and key from the TLS settings when the server sends an identity hint.
	/// The identity is encoded as UTF-8, and the key is handed over as a cloned array.
	/// </summary>
	protected void HandleKeyNeeded(object sender, string identityHint, ref byte[] identity, ref byte[] key, ref int ciphers)
	{
		tlsConnectionInfo.f(identityHint);
		identity = SBStr.__Global.StrToUTF8(tlsSettings.an());
		key = SBUt.__Global.CloneArray(tlsSettings.ao());
		ciphers = sbx200ix.a(tlsSettings.ap());
	}

	/// <summary>
	/// Hands out the client chain one certificate per call, in storage order. After the last one it
	/// returns null and resets the index, so a later request starts again from the first. With two
	/// certificates the calls yield cert 0, cert 1, then null.
	/// </summary>
	protected void HandleCertificateNeededEx(object sender, ref SBX509.TElX509Certificate certificate)
	{
		if ((clientChainStorage != null) && (clientCertIndex < clientChainStorage.Count))
		{
			certificate = clientChainStorage[clientCertIndex];
			clientCertIndex++;
		}
		else
		{
			certificate = null;
			clientCertIndex = 0;
		}
	}

	/// <summary>
	/// Fires one OperationError per entry the library collected, with URL, status, error and
	/// description. A null list or a missing events owner fires nothing.
	/// </summary>
	protected void ReportOperationErrors(TElWebDAVErrorList errors)
	{
		if (errors != null)
		{
			for (int i = 0; i < errors.Count; i++)
			{
				if (events != null)
				{
					events.FireOperationError(errors[i].URL, errors[i].Status, errors[i].Error, errors[i].Description);
				}
			}
		}
	}

	/// <summary>
	/// Parses one lock given as an XML string into a DOM element, then builds the lock from it. The
	/// temporary document is passed through sbx200hu.a whether or not parsing succeeds.
	/// </summary>
	protected TElWebDAVLock ParseLock(string lockXml)
	{
		SBXMLCore.TElXMLDOMDocument document = new SBXMLCore.TElXMLDOMDocument();
		try
		{
			SBXMLCore.TElXMLDOMElement element = SBXMLUtils.__Global.ParseElementFromXMLString(lockXml, document);
			return TElWebDAVLock.LoadFromXML(element);
		}
		finally
		{
			object obj = document;
			sbx200hu.a(ref obj);
			document = (SBXMLCore.TElXMLDOMDocument)obj;
		}
	}

	/// <summary>
	/// Lists a collection with depth one, or with infinite depth when recursive is true, and
	/// returns the kept entries' full URLs joined by CRLF with no trailing separator. For entries
	/// [dir, a.txt, b.txt] with includeFiles true and includeDirs false, the result is
	/// "…a.txt\r\n…b.txt". Each kept entry also fires ListEntry when an events owner exists.
	/// </summary>
	protected string ListDirectory(string url, bool recursive, bool includeFiles, bool includeDirs)
	{
		TElWebDAVObjectList objects;
		TSBWebDAVDepth depth;
		string modified;
		string result = "";
		CheckConnected();
		PrepareOperation();
		objects = new TElWebDAVObjectList();
		try
		{
			a(0, "WebDAVClient.BeforeListDirectory.WebDAVClient", client);
			if (recursive)
				depth = TSBWebDAVDepth.wddInfinity;
			else
				depth = TSBWebDAVDepth.wddOne;
			client.List(url, objects, depth);
			int count = objects.Count;
			for (int i = 0; i < count; i++)
			{
				TElWebDAVStorageObject entry = objects[i];
				// Collections are filtered by includeDirs and other entries by includeFiles. With
				// both flags false the result is empty.
				if ((entry.Collection) && (!includeDirs))
					continue;
				if ((!entry.Collection) && (!includeFiles))
					continue;
				if (result.Length > 0)
					result += "\r\n";
				result += entry.FullURL;
				if (events != null)
				{
					// LastModified is formatted once as a UTC string, and that same string is
					// passed in three date positions of the entry.
					modified = SBUtils.__Global.DateTimeToUTCTime(entry.LastModified, false);
					currentEntry = new sbx200ft(entry.DisplayName, modified, modified, modified, entry.ContentType, entry.Collection, entry.ETag, entry.FullURL, entry.ParentURL, entry.ContentLength, entry.SupportsExclusiveLock, entry.SupportsSharedLock, entry.URL);
					try
					{
						// currentEntry is set before firing and passed through sbx200hu.a
						// afterwards. The finally block runs it even when the handler fails.
						events.FireListEntry(currentEntry.b());
					}
					finally
					{
						object obj = currentEntry;
						sbx200hu.a(ref obj);
						currentEntry = (sbx200ft)obj;
					}
				}
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to enumerate directory");
		}
		finally
		{
			object obj = objects;
			sbx200hu.a(ref obj);
			objects = (TElWebDAVObjectList)obj;
		}
		return result;
	}

	/// <summary>
	/// Maps 0 to depth zero, 1 to depth one and 2 to infinity. Any other value gives the enum's
	/// default.
	/// </summary>
	protected TSBWebDAVDepth ToDepth(int value)
	{
		TSBWebDAVDepth result = default(TSBWebDAVDepth);
		if (value == 0)
			result = TSBWebDAVDepth.wddZero;
		else if (value == 1)
			result = TSBWebDAVDepth.wddOne;
		else if (value == 2)
			result = TSBWebDAVDepth.wddInfinity;
		return result;
	}

	/// <summary>
	/// Maps 0 to an exclusive lock and 1 to a shared lock. Any other value gives the enum's
	/// default.
	/// </summary>
	protected TSBWebDAVLockScope ToLockScope(int value)
	{
		TSBWebDAVLockScope result = default(TSBWebDAVLockScope);
		if (value == 0)
			result = TSBWebDAVLockScope.wlsExclusive;
		else if (value == 1)
			result = TSBWebDAVLockScope.wlsShared;
		return result;
	}

	/// <summary>
	/// Writes one line per property, and each line ends with CRLF. The template fills ns, name,
	/// value and status tags from the property's NS, Name, Value and Status. ParseProperties reads
	/// this same tag layout back, ignoring status.
	/// </summary>
	protected string FormatProperties(TElWebDAVPropertyInfoList properties)
	{
		string result = sbx200hu.h();
		for (int i = 0; i < properties.Count; i++)
		{
			result += sbx200hu.a("<ns>{0}</ns><name>{1}</name><value>{2}</value><status>{3}</status>", new object[] { properties[i].NS, properties[i].Name, properties[i].Value, properties[i].Status }) + "\r\n";
		}
		return result;
	}

	protected TElWebDAVPropertyInfoList ParsePropertyList(string text)
	{
		TElWebDAVPropertyInfoList result = new TElWebDAVPropertyInfoList();
		ParseProperties(text, result, null);
		return result;
	}

	/// <summary>
	/// Reads one property per line of text. Each line is wrapped in &lt;prop&gt;…&lt;/prop&gt; and
	/// parsed as XML, then the ns, name and value children are looked up by local name. Missing ns
	/// or name is reported with code 1048577, while a missing value falls back to sbx200hu.h().
	/// </summary>
	protected void ParseProperties(string text, TElWebDAVPropertyInfoList toSet, TElWebDAVPropertyInfoList toRemove)
	{
		TElWebDAVPropertyInfo property;
		SBXMLCore.TElXMLDOMDocument document;
		SBXMLCore.TElXMLDOMElement propElement, child;
		SBStringList.TElStringList lines = new SBStringList.TElStringList();
		document = new SBXMLCore.TElXMLDOMDocument();
		try
		{
			lines.Text = text;
			string line, ns, name, value;
			bool remove;
			int count = lines.Count;
			for (int i = 0; i < count; i++)
			{
				line = lines[i];
				// Lines with the '-' marker, checked at the same index the cipher and curve tokens
				// use for their sign, have the marker stripped. They go to toRemove when a
				// toRemove list is given; without one they still go to toSet.
				remove = sbx200hu.a(line, "-") == sbx200hu.j();
				if (remove)
					line = sbx200hu.a(line, sbx200hu.j() + 1);
				// Wrapping each line in <prop> lets a bare sequence like <ns>…</ns><name>…</name>
				// parse as a single element.
				propElement = SBXMLUtils.__Global.ParseElementFromXMLString("<prop>" + line + "</prop>", document);
				child = SBXMLUtils.__Global.FindChildElementByLocalName(propElement, "ns");
				if (child != null)
					ns = child.TextContent;
				else
					ns = sbx200hu.h();
				child = SBXMLUtils.__Global.FindChildElementByLocalName(propElement, "name");
				if (child != null)
					name = child.TextContent;
				else
					name = sbx200hu.h();
				child = SBXMLUtils.__Global.FindChildElementByLocalName(propElement, "value");
				if (child != null)
					value = child.TextContent;
				else
					value = sbx200hu.h();
				if (SBStr.__Global.StringIsEmpty(name) || SBStr.__Global.StringIsEmpty(ns))
					sbx200hu.b(1048577, "Wrong input data format");
				property = new TElWebDAVPropertyInfo(ns, name, value);
				if (remove && (toRemove != null))
					toRemove.Add(property);
				else
					toSet.Add(property);
			}
		}
		finally
		{
			object obj = document;
			sbx200hu.a(ref obj);
			document = (SBXMLCore.TElXMLDOMDocument)obj;
			obj = lines;
			sbx200hu.a(ref obj);
			lines = (SBStringList.TElStringList)obj;
		}
	}

	/// <summary>
	/// Handles PROPFIND. An empty property text reads every property of the URL. Otherwise the
	/// listed properties are parsed and only those are read. The result uses FormatProperties' line
	/// layout.
	/// </summary>
	protected string ReadProperties(string url, string properties)
	{
		TElWebDAVPropertyInfoList list = default(TElWebDAVPropertyInfoList);
		try
		{
			if (SBStr.__Global.StringIsEmpty(properties))
			{
				list = new TElWebDAVPropertyInfoList();
				client.ReadAllProperties(url, list);
			}
			else
			{
				list = ParsePropertyList(properties);
				client.ReadProperties(url, list);
			}
			return FormatProperties(list);
		}
		finally
		{
			object obj = list;
			sbx200hu.a(ref obj);
			list = (TElWebDAVPropertyInfoList)obj;
		}
	}

	/// <summary>
	/// Handles PROPPATCH. Marked lines become removals and the rest become values to set, and both
	/// lists are sent in one call along with the current locks. The returned text is sbx200hu.h()
	/// and is not changed by the call.
	/// </summary>
	protected string ChangeProperties(string url, string properties)
	{
		TElWebDAVPropertyInfoList toSet, toRemove;
		string result = sbx200hu.h();
		toSet = new TElWebDAVPropertyInfoList();
		toRemove = new TElWebDAVPropertyInfoList();
		try
		{
			ParseProperties(properties, toSet, toRemove);
			client.ChangeProperties(url, toSet, toRemove, locks);
		}
		finally
		{
			object obj = toSet;
			sbx200hu.a(ref obj);
			toSet = (TElWebDAVPropertyInfoList)obj;
			obj = toRemove;
			sbx200hu.a(ref obj);
			toRemove = (TElWebDAVPropertyInfoList)obj;
		}
		return result;
	}

	/// <summary>
	/// Copies the negotiated TLS parameters from the HTTPS client into tlsConnectionInfo. When the
	/// proxy type is 3, the web tunnel path, it first stores the tunnel's response headers and body
	/// in the proxy settings.
	/// </summary>
	protected void UpdateConnectionInfo()
	{
		if (proxySettings.ad() == 3)
		{
			proxySettings.g(httpsClient.WebTunnelResponseHeaders.Text);
			proxySettings.h(httpsClient.WebTunnelResponseBody);
		}
		tlsConnectionInfo.c(httpsClient.ConnectionInfo.CiphersuiteName);
		tlsConnectionInfo.a(httpsClient.ConnectionInfo.EncryptionAlgorithm);
		tlsConnectionInfo.a(httpsClient.ConnectionInfo.KeyExchangeAlgorithm);
		tlsConnectionInfo.a(httpsClient.ConnectionInfo.SignatureAlgorithm);
		tlsConnectionInfo.a(httpsClient.ConnectionInfo.DigestAlgorithm);
		tlsConnectionInfo.a(httpsClient.ConnectionInfo.Version);
		tlsConnectionInfo.i(httpsClient.ConnectionInfo.Exportable);
		tlsConnectionInfo.h(httpsClient.ConnectionInfo.SymmetricKeyBits);
		tlsConnectionInfo.i(httpsClient.ConnectionInfo.PublicKeyBits);
		tlsConnectionInfo.j(httpsClient.ConnectionInfo.KeyExchangeKeyBits);
		tlsConnectionInfo.k(httpsClient.ConnectionInfo.SymmetricBlockSize);
		tlsConnectionInfo.j(httpsClient.ConnectionInfo.AEADCipher);
		// The session ID is stored as a cloned array.
		tlsConnectionInfo.b(SBUtils.__Global.CloneArray(httpsClient.ConnectionInfo.SessionID));
		tlsConnectionInfo.k(httpsClient.ConnectionInfo.ResumedSession);
		tlsConnectionInfo.l(httpsClient.ConnectionInfo.ConnectionEstablished);
		tlsConnectionInfo.m(httpsClient.ConnectionInfo.PFSCipher);
		tlsConnectionInfo.n(httpsClient.ConnectionInfo.ClientAuthenticated);
		tlsConnectionInfo.o(httpsClient.ConnectionInfo.ServerAuthenticated);
		tlsConnectionInfo.p(httpsClient.ConnectionInfo.SecureConnection);
		tlsConnectionInfo.d(httpsClient.ConnectionInfo.NamedECCurveName);
	}

	/// <summary>
	/// The credential accessors use the HTTPS client's request parameters, so they apply to every
	/// request made on the connection.
	/// </summary>
	public string GetUsername()
	{
		string result = client.HTTPSWebDAVClient.RequestParameters.Username;
		return result;
	}

	public void SetUsername(string value)
	{
		client.HTTPSWebDAVClient.RequestParameters.Username = value;
	}

	public string GetPassword()
	{
		string result = client.HTTPSWebDAVClient.RequestParameters.Password;
		return result;
	}

	public void SetPassword(string value)
	{
		client.HTTPSWebDAVClient.RequestParameters.Password = value;
	}

	public sbx200ad GetProxySettings()
	{
		sbx200ad result = proxySettings;
		return result;
	}

	public sbx200ae GetSocketSettings()
	{
		sbx200ae result = socketSettings;
		return result;
	}

	public sbx200af GetTLSSettings()
	{
		sbx200af result = tlsSettings;
		return result;
	}

	public sbx200bi GetTLSConnectionInfo()
	{
		sbx200bi result = tlsConnectionInfo;
		return result;
	}

	public string GetOwner()
	{
		string result = client.Owner;
		return result;
	}

	public void SetOwner(string value)
	{
		client.Owner = value;
	}

	public string GetBaseURL()
	{
		string result = client.BaseURL;
		return result;
	}

	public int GetLockScope()
	{
		int result = lockScope;
		return result;
	}

	public int GetLockDepth()
	{
		int result = lockDepth;
		return result;
	}

	public int GetLockTimeout()
	{
		int result = lockTimeout;
		return result;
	}

	public void SetLockTimeout(int value)
	{
		lockTimeout = value;
	}

	/// <summary>
	/// Serialises each lock to XML and joins the results with CRLF, with no trailing separator.
	/// With no lock list the result is empty.
	/// </summary>
	public string GetLocks()
	{
		string lockXml;
		string result = "";
		if (locks == null)
		{
			return result;
		}
		int count = locks.Count;
		for (int i = 0; i < count; i++)
		{
			lockXml = locks[i].ToXML(true, "", true, client.AllowHashSignInURL);
			result += lockXml;
			if (i < locks.Count - 1)
				result += "\r\n";
		}
		return result;
	}

	/// <summary>
	/// Replaces the lock list. The old list is passed through sbx200hu.a first, so an empty value
	/// or a value with no lines leaves no parsed locks. Every line is parsed as one whole lock by
	/// ParseLock, so a lock's XML must not span lines.
	/// </summary>
	public void SetLocks(string value)
	{
		SBStringList.TElStringList lines;
		TElWebDAVLock parsedLock;
		object obj = locks;
		sbx200hu.a(ref obj);
		locks = (TElWebDAVLockList)obj;
		if (sbx200hu.u(value))
			return;
		lines = new SBStringList.TElStringList(value);
		try
		{
			if (lines.Count == 0)
				return;
			// A new list is created only once the value has at least one line.
			locks = new TElWebDAVLockList();
			int count = lines.Count;
			for (int i = 0; i < count; i++)
			{
				parsedLock = ParseLock(lines[i]);
				locks.Add(parsedLock);
			}
		}
		finally
		{
			obj = lines;
			sbx200hu.a(ref obj);
			lines = (SBStringList.TElStringList)obj;
		}
	}

	public sbx200ft GetCurrentListEntry()
	{
		sbx200ft result = currentEntry;
		return result;
	}

	public bool GetConnected()
	{
		bool result = client.HTTPSWebDAVClient.Active;
		return result;
	}

	public sbx200t GetKnownCertificates()
	{
		sbx200t result = knownCertificates;
		return result;
	}

	/// <summary>
	/// A distinct non-null value is passed to the long-lived buffer, and the field then refers to
	/// that buffer, not to the value. Null empties the buffer and nulls the field. Passing back the
	/// object the getter returned is a no-op because of the reference check. The CRL, OCSP and
	/// client chain setters below follow the same pattern.
	/// </summary>
	public void SetKnownCertificates(sbx200t value)
	{
		if (!ReferenceEquals(value, knownCertificates))
		{
			if (value != null)
			{
				knownCertificatesBuffer.a(value);
				knownCertificates = knownCertificatesBuffer;
			}
			else
			{
				knownCertificatesBuffer.Clear();
				knownCertificates = null;
			}
		}
	}

	public sbx200t GetTrustedCertificates()
	{
		sbx200t result = trustedCertificates;
		return result;
	}

	public void SetTrustedCertificates(sbx200t value)
	{
		if (!ReferenceEquals(value, trustedCertificates))
		{
			if (value != null)
			{
				trustedCertificatesBuffer.a(value);
				trustedCertificates = trustedCertificatesBuffer;
			}
			else
			{
				trustedCertificatesBuffer.Clear();
				trustedCertificates = null;
			}
		}
	}

	public sbx200ab GetKnownCRLs()
	{
		sbx200ab result = knownCRLs;
		return result;
	}

	public void SetKnownCRLs(sbx200ab value)
	{
		if (!ReferenceEquals(value, knownCRLs))
		{
			if (value != null)
			{
				knownCRLsBuffer.a(value);
				knownCRLs = knownCRLsBuffer;
			}
			else
			{
				knownCRLsBuffer.Clear();
				knownCRLs = null;
			}
		}
	}

	public sbx200ac GetKnownOCSPs()
	{
		sbx200ac result = knownOCSPs;
		return result;
	}

	public void SetKnownOCSPs(sbx200ac value)
	{
		if (!ReferenceEquals(value, knownOCSPs))
		{
			if (value != null)
			{
				knownOCSPsBuffer.a(value);
				knownOCSPs = knownOCSPsBuffer;
			}
			else
			{
				knownOCSPsBuffer.Clear();
				knownOCSPs = null;
			}
		}
	}

	public sbx200t GetClientChain()
	{
		sbx200t result = clientChain;
		return result;
	}

	/// <summary>
	/// PrepareOperation and the certificate handlers read clientChainBuffer and clientChain, so a
	/// chain set here is offered to the server on the next handshake.
	/// </summary>
	public void SetClientChain(sbx200t value)
	{
		if (!ReferenceEquals(value, clientChain))
		{
			if (value != null)
			{
				clientChainBuffer.a(value);
				clientChain = clientChainBuffer;
			}
			else
			{
				clientChainBuffer.Clear();
				clientChain = null;
			}
		}
	}

	/// <summary>
	/// Refilled per operation and per handshake, so it reflects only the latest one.
	/// </summary>
	public sbx200t GetServerCertificates()
	{
		sbx200t result = serverCertificates;
		return result;
	}

	public int GetErrorOrigin()
	{
		int result = errorOrigin;
		return result;
	}

	public void SetErrorOrigin([sbx200ht("ErrorOriginType")] int value)
	{
		errorOrigin = value;
	}

	public int GetErrorSeverity()
	{
		int result = errorSeverity;
		return result;
	}

	public void SetErrorSeverity([sbx200ht("ErrorSeverityType")] int value)
	{
		errorSeverity = value;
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

	public bool GetEncodeURL()
	{
		bool result = client.EncodeURL;
		return result;
	}

	public void SetEncodeURL(bool value)
	{
		client.EncodeURL = value;
	}

	public bool GetMoveToRename()
	{
		bool result = moveToRename;
		return result;
	}

	public void SetMoveToRename(bool value)
	{
		moveToRename = value;
	}

	public bool GetOverwriteOnCopy()
	{
		bool result = overwriteOnCopy;
		return result;
	}

	public void SetOverwriteOnCopy(bool value)
	{
		overwriteOnCopy = value;
	}

	public bool GetOverwriteOnMove()
	{
		bool result = overwriteOnMove;
		return result;
	}

	public void SetOverwriteOnMove(bool value)
	{
		overwriteOnMove = value;
	}

	public sbx200aa GetExternalCrypto()
	{
		sbx200aa result = externalCrypto;
		return result;
	}

	/// <summary>
	/// Reads a configuration setting by name, matched case-insensitively. Names not listed here are
	/// passed on to the base class.
	/// </summary>
	protected override string a7(string A_0)
	{
		string result;
		if (SBStr.__Global.StringEquals(A_0, "ErrorOrigin", true))
			result = f(ErrorOriginConfig);
		else if (SBStr.__Global.StringEquals(A_0, "ErrorSeverity", true))
			result = f(ErrorSeverityConfig);
		else if (SBStr.__Global.StringEquals(A_0, "TempPath", true))
			result = bl(TempPathConfig);
		else if (SBStr.__Global.StringEquals(A_0, "MoveToRename", true))
			result = ai(moveToRename);
		else if (SBStr.__Global.StringEquals(A_0, "OverwriteOnCopy", true))
			result = ai(overwriteOnCopy);
		else if (SBStr.__Global.StringEquals(A_0, "OverwriteOnMove", true))
			result = ai(overwriteOnMove);
		else if (SBStr.__Global.StringEquals(A_0, "UseOptionsForExistenceCheck", true))
			result = ai(client.UseOptionsForExistenceCheck);
		else
			result = base.a7(A_0);
		return result;
	}

	/// <summary>
	/// Writes a configuration setting by name, matched case-insensitively, parsing the text into
	/// the setting's type. Names not listed here are passed on to the base class.
	/// </summary>
	protected override void a8(string A_0, string A_1)
	{
		if (SBStr.__Global.StringEquals(A_0, "ErrorOrigin", true))
			ErrorOriginConfig = (int)a(A_1, ErrorOriginConfig);
		else if (SBStr.__Global.StringEquals(A_0, "ErrorSeverity", true))
			ErrorSeverityConfig = (int)a(A_1, ErrorSeverityConfig);
		else if (SBStr.__Global.StringEquals(A_0, "TempPath", true))
			TempPathConfig = bm(A_1);
		else if (SBStr.__Global.StringEquals(A_0, "MoveToRename", true))
			moveToRename = b(A_1, true);
		else if (SBStr.__Global.StringEquals(A_0, "OverwriteOnCopy", true))
			overwriteOnCopy = b(A_1, false);
		else if (SBStr.__Global.StringEquals(A_0, "OverwriteOnMove", true))
			overwriteOnMove = b(A_1, false);
		else if (SBStr.__Global.StringEquals(A_0, "UseOptionsForExistenceCheck", true))
			client.UseOptionsForExistenceCheck = b(A_1, false);
		else
			base.a8(A_0, A_1);
	}

	/// <summary>
	/// These properties route the configuration handlers through the public getters and setters, so
	/// both paths update the same fields.
	/// </summary>
	protected int ErrorOriginConfig
	{
		get { return GetErrorOrigin(); }
		set { SetErrorOrigin(value); }
	}

	protected int ErrorSeverityConfig
	{
		get { return GetErrorSeverity(); }
		set { SetErrorSeverity(value); }
	}

	protected string TempPathConfig
	{
		get { return GetTempPath(); }
		set { SetTempPath(value); }
	}

	/// <summary>
	/// Builds the HTTPS transport and attaches it to the WebDAV client, then subscribes each
	/// handshake and progress handler before any connection exists. Every public certificate
	/// collection starts out referring to its buffer. Lock scope and depth start at 0, which
	/// ToLockScope and ToDepth map to exclusive scope and zero depth. The timeout starts at
	/// 1000000.
	/// </summary>
	public WebDAVClientImpl(object owner, object tag) : base(owner, tag)
	{
		if (owner is sbx200fr)
			events = (sbx200fr)owner;
		httpsClient = new TElHTTPSWebDAVClient();
		client = new TElWebDAVClient();
		client.HTTPSWebDAVClient = httpsClient;
		httpsClient.OnError += new SBUtils.TSBErrorEvent(HandleError);
		httpsClient.OnProgress += new SBTypes.TSBProgressEvent(HandleProgress);
		httpsClient.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(HandleCertificateValidate);
		httpsClient.OnCertificateNeededEx += new SBSSLClient.TSBCertificateNeededExEvent(HandleCertificateNeededEx);
		httpsClient.OnKeyNeeded += new SBSSLClient.TSBClientKeyNeededEvent(HandleKeyNeeded);
		httpsClient.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(HandleCertValidatorPrepared);
		httpsClient.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(HandleCertValidatorFinished);
		proxySettings = new sbx200ad();
		socketSettings = new sbx200ae();
		tlsSettings = new sbx200af();
		validationHelper = new sbx200h8(socketSettings, proxySettings, tlsSettings);
		tlsConnectionInfo = new sbx200bi();
		knownCertificatesBuffer = new sbx200t();
		trustedCertificatesBuffer = new sbx200t();
		blockedCertificatesBuffer = new sbx200t();
		knownCRLsBuffer = new sbx200ab();
		knownOCSPsBuffer = new sbx200ac();
		clientChainBuffer = new sbx200t();
		knownCertificates = knownCertificatesBuffer;
		trustedCertificates = trustedCertificatesBuffer;
		blockedCertificates = blockedCertificatesBuffer;
		knownCRLs = knownCRLsBuffer;
		knownOCSPs = knownOCSPsBuffer;
		clientChain = clientChainBuffer;
		knownCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
		trustedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
		blockedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
		crlStorage = new SBCRLStorage.TElMemoryCRLStorage();
		ocspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
		clientChainStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
		externalCrypto = new sbx200aa();
		serverCertificates = new sbx200t();
		reservedFlag = false;
		locks = null;
		lockScope = 0;
		lockDepth = 0;
		lockTimeout = 1000000;
		moveToRename = true;
		overwriteOnCopy = false;
		overwriteOnMove = false;
		reservedText1 = "";
		reservedText2 = "";
		tempPath = "";
		sbx200id.a().h();
	}

	/// <summary>
	/// Passes each owned client, settings object, buffer, storage, lock list and crypto object
	/// through sbx200hu.a and writes the result back into its field, then calls the base a9.
	/// </summary>
	public override void a9()
	{
		object obj = client;
		sbx200hu.a(ref obj);
		client = (TElWebDAVClient)obj;
		obj = httpsClient;
		sbx200hu.a(ref obj);
		httpsClient = (TElHTTPSWebDAVClient)obj;
		obj = socketSettings;
		sbx200hu.a(ref obj);
		socketSettings = (sbx200ae)obj;
		obj = proxySettings;
		sbx200hu.a(ref obj);
		proxySettings = (sbx200ad)obj;
		obj = tlsSettings;
		sbx200hu.a(ref obj);
		tlsSettings = (sbx200af)obj;
		obj = validationHelper;
		sbx200hu.a(ref obj);
		validationHelper = (sbx200h8)obj;
		obj = tlsConnectionInfo;
		sbx200hu.a(ref obj);
		tlsConnectionInfo = (sbx200bi)obj;
		obj = knownCertificatesBuffer;
		sbx200hu.a(ref obj);
		knownCertificatesBuffer = (sbx200t)obj;
		obj = trustedCertificatesBuffer;
		sbx200hu.a(ref obj);
		trustedCertificatesBuffer = (sbx200t)obj;
		obj = blockedCertificatesBuffer;
		sbx200hu.a(ref obj);
		blockedCertificatesBuffer = (sbx200t)obj;
		obj = knownCRLsBuffer;
		sbx200hu.a(ref obj);
		knownCRLsBuffer = (sbx200ab)obj;
		obj = knownOCSPsBuffer;
		sbx200hu.a(ref obj);
		knownOCSPsBuffer = (sbx200ac)obj;
		obj = clientChainBuffer;
		sbx200hu.a(ref obj);
		clientChainBuffer = (sbx200t)obj;
		obj = serverCertificates;
		sbx200hu.a(ref obj);
		serverCertificates = (sbx200t)obj;
		obj = locks;
		sbx200hu.a(ref obj);
		locks = (TElWebDAVLockList)obj;
		obj = externalCrypto;
		sbx200hu.a(ref obj);
		externalCrypto = (sbx200aa)obj;
		obj = knownCertStorage;
		sbx200hu.a(ref obj);
		knownCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
		obj = trustedCertStorage;
		sbx200hu.a(ref obj);
		trustedCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
		obj = blockedCertStorage;
		sbx200hu.a(ref obj);
		blockedCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
		obj = crlStorage;
		sbx200hu.a(ref obj);
		crlStorage = (SBCRLStorage.TElMemoryCRLStorage)obj;
		obj = ocspStorage;
		sbx200hu.a(ref obj);
		ocspStorage = (SBOCSPStorage.TElOCSPResponseStorage)obj;
		obj = clientChainStorage;
		sbx200hu.a(ref obj);
		clientChainStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
		base.a9();
	}

	/// <summary>
	/// Requires a non-empty URL and an inactive client. It then copies the TLS, proxy and socket
	/// settings onto the HTTPS client before opening the connection. Proxy type 4 is rejected with
	/// code 1048578.
	/// </summary>
	[sbx200hr("Connect")]
	public void Connect(string url)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		if (httpsClient.Active)
			sbx200hu.b(1048579, "The component is already connected");
		// Configuration is applied first, and the cipher suite, curve and version settings are
		// applied on top of it.
		httpsClient.Configure(tlsSettings.v());
		ApplyCipherSuites(tlsSettings.ab());
		ApplyECCurves(tlsSettings.@as());
		httpsClient.Versions = tlsSettings.w();
		httpsClient.UseSSLSessionResumption = tlsSettings.ad();
		httpsClient.UseExtendedMasterSecret = tlsSettings.aq();
		httpsClient.SSLOptions = tlsSettings.x();
		httpsClient.RenegotiationAttackPreventionMode = tlsSettings.aa();
		client.HTTPSWebDAVClient.AutoValidateCertificates = tlsSettings.av();
		int proxyType = proxySettings.ad();
		// Types 1 and 2 are SOCKS. Type 2 selects SocksVersion 1 and type 1 selects 0.
		// Authentication is switched on only when a user code is set.
		if ((proxyType == 1) || (proxyType == 2))
		{
			httpsClient.UseSocks = proxySettings.ab();
			httpsClient.SocksUserCode = proxySettings.s();
			httpsClient.SocksPassword = proxySettings.t();
			httpsClient.SocksServer = proxySettings.u();
			httpsClient.SocksPort = proxySettings.v();
			if (!sbx200hu.u(proxySettings.s()))
				httpsClient.SocksAuthentication = 1;
			else
				httpsClient.SocksAuthentication = 0;
			httpsClient.SocksUseIPv6 = proxySettings.ag();
			if (proxySettings.ad() == 2)
				httpsClient.SocksVersion = 1;
			else
				httpsClient.SocksVersion = 0;
		}
		else if (proxyType == 3)
		{
			httpsClient.WebTunnelUserId = proxySettings.s();
			httpsClient.WebTunnelPassword = proxySettings.t();
			httpsClient.WebTunnelAddress = proxySettings.u();
			httpsClient.WebTunnelPort = proxySettings.v();
			httpsClient.WebTunnelRequestHeaders.Text = proxySettings.w();
			httpsClient.WebTunnelAuthentication = proxySettings.x();
		}
		else if (proxyType == 4)
			sbx200hu.b(1048578, "Cannot use the HTTP proxy server");
		else
		{
			httpsClient.UseSocks = false;
			httpsClient.SocksUserCode = "";
			httpsClient.SocksPassword = "";
			httpsClient.SocksServer = "";
			httpsClient.SocksPort = 0;
			httpsClient.SocksAuthentication = 0;
			httpsClient.SocksUseIPv6 = false;
			httpsClient.WebTunnelUserId = "";
			httpsClient.WebTunnelPassword = "";
			httpsClient.WebTunnelAddress = "";
			httpsClient.WebTunnelPort = 0;
			httpsClient.WebTunnelRequestHeaders.Text = "";
			httpsClient.WebTunnelResponseHeaders.Text = "";
			httpsClient.WebTunnelAuthentication = 0;
		}
		httpsClient.SocketTimeout = socketSettings.r();
		httpsClient.LocalAddress = socketSettings.s();
		httpsClient.LocalPort = socketSettings.t();
		httpsClient.IncomingSpeedLimit = socketSettings.u();
		httpsClient.OutgoingSpeedLimit = socketSettings.v();
		httpsClient.UseIPv6 = socketSettings.w();
		try
		{
			try
			{
				a(0, "WebDAVClient.BeforeOpenConnection.WebDAVClient", client);
				// Certificates of an earlier connection are cleared before the handshake records
				// the new ones. Setting the base URL opens the connection; connection info is read
				// only after it.
				serverCertificates.Clear();
				client.BaseURL = url;
				UpdateConnectionInfo();
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex, "Connection failed");
			}
		}
		finally
		{
			// The tunnel's response is saved even when connecting failed, so the proxy settings
			// hold the tunnel's reply for diagnosis.
			if (proxySettings.ad() == 3)
			{
				proxySettings.g(httpsClient.WebTunnelResponseHeaders.Text);
				proxySettings.h(httpsClient.WebTunnelResponseBody);
			}
		}
	}

	/// <summary>
	/// When the client is not active the method returns early, but the finally block still empties
	/// all six storages. The pending request is cancelled before the connection is closed.
	/// </summary>
	[sbx200hr("Disconnect")]
	public void Disconnect()
	{
		try
		{
			if (!httpsClient.Active)
				return;
			try
			{
				client.CancelRequest();
				httpsClient.Close(true);
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex, "Disconnect failed");
			}
		}
		finally
		{
			knownCertStorage.Clear();
			trustedCertStorage.Clear();
			blockedCertStorage.Clear();
			crlStorage.Clear();
			ocspStorage.Clear();
			clientChainStorage.Clear();
		}
	}

	/// <summary>
	/// Uploads a local file to the URL with the current locks. Per-URL failures the library
	/// collects are reported as OperationError events after the call returns.
	/// </summary>
	[sbx200hr("UploadFile")]
	public void UploadFile(string localFile, string url)
	{
		if (sbx200hu.u(localFile))
			sbx200hu.b(1048577, "Local filename is empty");
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeUploadFile.WebDAVClient", client);
			TElWebDAVErrorList errors = new TElWebDAVErrorList();
			try
			{
				client.UploadFile(localFile, url, locks, errors);
				ReportOperationErrors(errors);
			}
			finally
			{
				object obj = errors;
				sbx200hu.a(ref obj);
				errors = (TElWebDAVErrorList)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to upload the file");
		}
	}

	[sbx200hr("UploadStream")]
	public void UploadStream(Stream stream, string url)
	{
		if (stream == null)
			sbx200hu.b(1048577, "No local stream has been provided");
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeUploadStream.WebDAVClient", client);
			TElWebDAVErrorList errors = new TElWebDAVErrorList();
			try
			{
				// The stream is written in overwrite mode with the current locks. Collected errors
				// are reported in the same way as for UploadFile.
				client.UploadStream(stream, url, SBTypes.TSBFileTransferMode.ftmOverwrite, -1, locks, errors);
				ReportOperationErrors(errors);
			}
			finally
			{
				object obj = errors;
				sbx200hu.a(ref obj);
				errors = (TElWebDAVErrorList)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to upload the file");
		}
	}

	[sbx200hr("DownloadFile")]
	public void DownloadFile(string url, string localFile)
	{
		if (sbx200hu.u(localFile))
			sbx200hu.b(1048577, "Local filename is empty");
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeDownloadFile.WebDAVClient", client);
			// Unlike uploads, downloads pass no locks and collect no error list.
			client.DownloadFile(url, localFile);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to download the file");
		}
	}

	[sbx200hr("DownloadStream")]
	public void DownloadStream(string url, Stream stream)
	{
		if (stream == null)
			sbx200hu.b(1048577, "No local stream has been provided");
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeDownloadFile.WebDAVClient", client);
			client.DownloadStream(url, stream, SBTypes.TSBFileTransferMode.ftmOverwrite, -1);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to download the file");
		}
	}

	[sbx200hr("DeleteFile")]
	public void DeleteFile(string url)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeDeleteFile.WebDAVClient", client);
			TElWebDAVErrorList errors = new TElWebDAVErrorList();
			try
			{
				// DeleteFile and DeleteDir make the same DeleteObject call. They differ only in
				// the hook name and message.
				client.DeleteObject(url, locks, errors);
				ReportOperationErrors(errors);
			}
			finally
			{
				object obj = errors;
				sbx200hu.a(ref obj);
				errors = (TElWebDAVErrorList)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	[sbx200hr("DeleteDir")]
	public void DeleteDir(string url)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeDeleteDir.WebDAVClient", client);
			TElWebDAVErrorList errors = new TElWebDAVErrorList();
			try
			{
				client.DeleteObject(url, locks, errors);
				ReportOperationErrors(errors);
			}
			finally
			{
				object obj = errors;
				sbx200hu.a(ref obj);
				errors = (TElWebDAVErrorList)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	[sbx200hr("DirExists")]
	public bool DirExists(string url)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		bool result = false;
		try
		{
			a(0, "WebDAVClient.BeforeDirExists.WebDAVClient", client);
			// Failures inside the call are routed through sbx200h1.a. If control still returns
			// here, the result stays false.
			result = client.DirectoryExists(url);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
		return result;
	}

	[sbx200hr("FileExists")]
	public bool FileExists(string url)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		bool result = false;
		try
		{
			a(0, "WebDAVClient.BeforeFileExists.WebDAVClient", client);
			result = client.FileExists(url);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
		return result;
	}

	[sbx200hr("GetFileSize")]
	public long GetFileSize(string url)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		long result = 0;
		try
		{
			a(0, "WebDAVClient.BeforeGetFileSize.WebDAVClient", client);
			// The result stays 0 when the size request fails and control returns here.
			result = client.GetFileSize(url);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
		return result;
	}

	[sbx200hr("ListDir")]
	public string ListDir(string url, bool includeFiles, bool includeDirs)
	{
		// Non-recursive listing uses depth one, which covers the collection and its direct
		// children.
		string result = ListDirectory(url, false, includeFiles, includeDirs);
		return result;
	}

	[sbx200hr("ListDirRecursive")]
	public string ListDirRecursive(string url, bool includeFiles, bool includeDirs)
	{
		// Recursive listing uses infinite depth, so the server returns the whole subtree in one
		// request.
		string result = ListDirectory(url, true, includeFiles, includeDirs);
		return result;
	}

	[sbx200hr("MakeDir")]
	public void MakeDir(string url)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeMakeDir.WebDAVClient", client);
			client.CreateCollection(url, locks);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	/// <summary>
	/// Renames with the moveToRename flag and the current locks. This call skips CheckConnected.
	/// </summary>
	[sbx200hr("Rename")]
	public void Rename(string sourceUrl, string destinationUrl)
	{
		if (sbx200hu.u(sourceUrl))
			sbx200hu.b(1048577, "The source URL is empty");
		if (sbx200hu.u(destinationUrl))
			sbx200hu.b(1048577, "The destination URL is not set");
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeRenameFile.WebDAVClient", client);
			client.Rename(sourceUrl, destinationUrl, moveToRename, locks);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	[sbx200hr("Copy")]
	public void Copy(string sourceUrl, string destinationUrl)
	{
		if (sbx200hu.u(sourceUrl))
			sbx200hu.b(1048577, "The source URL is empty");
		if (sbx200hu.u(destinationUrl))
			sbx200hu.b(1048577, "The destination URL is not set");
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeRenameFile.WebDAVClient", client);
			TElWebDAVErrorList errors = new TElWebDAVErrorList();
			try
			{
				// Copies with overwriteOnCopy, which defaults to false, and reports collected
				// errors. This call skips CheckConnected.
				client.CopyObject(sourceUrl, destinationUrl, overwriteOnCopy, locks, errors);
				ReportOperationErrors(errors);
			}
			finally
			{
				object obj = errors;
				sbx200hu.a(ref obj);
				errors = (TElWebDAVErrorList)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	[sbx200hr("Move")]
	public void Move(string sourceUrl, string destinationUrl)
	{
		if (sbx200hu.u(sourceUrl))
			sbx200hu.b(1048577, "The source URL is empty");
		if (sbx200hu.u(destinationUrl))
			sbx200hu.b(1048577, "The destination URL is not set");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeRenameFile.WebDAVClient", client);
			TElWebDAVErrorList errors = new TElWebDAVErrorList();
			try
			{
				// Moves with overwriteOnMove, which defaults to false, and reports collected
				// errors.
				client.MoveObject(sourceUrl, destinationUrl, overwriteOnMove, locks, errors);
				ReportOperationErrors(errors);
			}
			finally
			{
				object obj = errors;
				sbx200hu.a(ref obj);
				errors = (TElWebDAVErrorList)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	/// <summary>
	/// Takes a lock using the owner, scope, depth and timeout fields, and returns the lock as XML.
	/// The lock is not added to the locks list. Callers pass the returned string to Unlock or
	/// RefreshLock, or to SetLocks so that later operations carry it.
	/// </summary>
	[sbx200hr("Lock")]
	public string Lock(string url)
	{
		TElWebDAVLock newLock;
		string result = "";
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeDownloadFile.Lock", client);
			newLock = client.Lock(url, client.Owner, ToLockScope(lockScope), ToDepth(lockDepth), lockTimeout);
			try
			{
				result = newLock.ToXML(true, "", true, client.AllowHashSignInURL);
			}
			finally
			{
				object obj = newLock;
				sbx200hu.a(ref obj);
				newLock = (TElWebDAVLock)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
		return result;
	}

	[sbx200hr("Unlock")]
	public void Unlock(string url, string lockXml)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		if (sbx200hu.u(lockXml))
			sbx200hu.b(1048577, "No lock string specified");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeDownloadFile.Unlock", client);
			TElWebDAVLock parsedLock = ParseLock(lockXml);
			try
			{
				TElWebDAVErrorList errors = new TElWebDAVErrorList();
				try
				{
					client.Unlock(url, parsedLock, errors);
					ReportOperationErrors(errors);
				}
				finally
				{
					object obj = errors;
					sbx200hu.a(ref obj);
					errors = (TElWebDAVErrorList)obj;
				}
			}
			finally
			{
				object obj = parsedLock;
				sbx200hu.a(ref obj);
				parsedLock = (TElWebDAVLock)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	[sbx200hr("RefreshLock")]
	public void RefreshLock(string url, string lockXml)
	{
		if (sbx200hu.u(url))
			sbx200hu.b(1048577, "The URL is empty");
		if (sbx200hu.u(lockXml))
			sbx200hu.b(1048577, "No lock string specified");
		CheckConnected();
		PrepareOperation();
		try
		{
			a(0, "WebDAVClient.BeforeDownloadFile.RefreshLock", client);
			TElWebDAVLock parsedLock = ParseLock(lockXml);
			try
			{
				client.RefreshLock(url, parsedLock);
			}
			finally
			{
				object obj = parsedLock;
				sbx200hu.a(ref obj);
				parsedLock = (TElWebDAVLock)obj;
			}
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
	}

	/// <summary>
	/// Supports only PROPFIND and PROPPATCH, matched case-insensitively, with requestBody in the
	/// property line format. Any other method is reported with code 1048577, leaving the result
	/// null.
	/// </summary>
	[sbx200hr("CustomRequest")]
	public string CustomRequest(string url, string method, string requestBody)
	{
		string result = null;
		if (SBStr.__Global.StringEquals("PROPFIND", method, true))
			result = ReadProperties(url, requestBody);
		else if (SBStr.__Global.StringEquals("PROPPATCH", method, true))
			result = ChangeProperties(url, requestBody);
		else
			sbx200hu.b(1048577, "No input data");
		return result;
	}
}
