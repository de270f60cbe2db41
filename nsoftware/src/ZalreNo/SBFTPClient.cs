/*
 * Adapts a TElSimpleFTPSClient into an FTP/FTPS component whose public members use plain integer
 * codes, translating them to and from the client's enums and forwarding the client's events to an
 * owning FTPClient. Most public operations check their input and the connection, invoke a named
 * hook, call the client and route any exception through HandleException. PrepareStorages copies
 * the user-facing certificate, CRL and OCSP lists into memory storages before operations that can
 * run TLS validation. The validator handlers read those storages, and ClearStorages empties them
 * in a finally block. Connect must succeed first, and it pushes the TLS, proxy and socket settings
 * into the client.
 */
using System;
using System.IO;

namespace ZalreNo
{
/// <summary>
/// The component keeps one client for its whole life. When the owner is not an FTPClient, component
/// stays null, and each forwarding handler below skips the owner call instead of firing it.
/// </summary>
[SBComponent("FTPClient", 1025, "")]
public class SBFTPClient : SBComponentBase
{
	/// <summary>
	/// Error codes passed to RaiseError. The first is for empty or missing arguments, the second
	/// for the refused HTTP proxy, the third for connection-state violations, the fourth for
	/// integer codes a setter does not accept, and the last for file operations MapFileOperation
	/// cannot translate.
	/// </summary>
	private const int ErrorInvalidInput = 1048577;
	private const int ErrorInvalidState = 1048578;
	private const int ErrorConnectionState = 1048579;
	private const int ErrorUnsupportedValue = 1048580;
	private const int ErrorUnsupportedFileOperation = 18874369;

	/// <summary>
	/// Null unless the owner given to the constructor is an FTPClient; the handlers test it before
	/// each Fire call.
	/// </summary>
	protected FTPClient component;
	/// <summary>
	/// Created and wired to the handlers in the constructor and freed first in Destroy. Properties
	/// not stored locally read or write this object directly.
	/// </summary>
	protected SBSimpleFTPS.TElSimpleFTPSClient client;
	protected SBProxySettings proxySettings;
	protected SBSocketSettings socketSettings;
	protected SBValidationHooks validationHooks;
	protected SBFTPListEntry currentListEntry;
	/// <summary>
	/// Set by HandleSSLError just before FireError, and also writable through the setters and the
	/// configuration names. No method here resets them between errors.
	/// </summary>
	protected int errorOrigin;
	protected int errorSeverity;
	/// <summary>
	/// Among the transfers, only UploadFiles and DownloadFiles use these five fields; the
	/// single-file and stream transfers pass fixed modes instead.
	/// </summary>
	protected SBTypes.TSBFileTransferMode transferMode;
	protected SBTypes.TSBFileCopyMode copyMode;
	protected bool caseSensitive;
	protected SBTypes.TSBCaseConversion caseConversion;
	protected bool recursive;
	/// <summary>
	/// Offset for the next single-file, stream or byte transfer. -1 means none, and each successful
	/// such transfer sets it back to -1. UploadFiles and DownloadFiles neither read nor reset it.
	/// </summary>
	protected long restartAt;
	/// <summary>
	/// Each own* list is created in the constructor and lives until Destroy. Its public counterpart
	/// either refers to that same list or is null; the setters allow no other state.
	/// </summary>
	protected SBCertificateList ownKnownCertificates;
	protected SBCertificateList knownCertificates;
	protected SBCertificateList ownTrustedCertificates;
	protected SBCertificateList trustedCertificates;
	protected SBCertificateList ownBlockedCertificates;
	protected SBCertificateList blockedCertificates;
	protected SBCRLList ownKnownCRLs;
	protected SBCRLList knownCRLs;
	protected SBOCSPResponseList ownKnownOCSPs;
	protected SBOCSPResponseList knownOCSPs;
	protected SBCertificateList ownClientCertificates;
	protected SBCertificateList clientCertificates;
	/// <summary>
	/// Server certificates gathered by the validation handlers. PrepareStorages empties it, so it
	/// holds only what was gathered since the last operation that prepared storages.
	/// </summary>
	protected SBCertificateList serverCertificates;
	/// <summary>
	/// Memory storages that PrepareStorages fills from the own* lists and ClearStorages empties.
	/// HandleCertValidatorPrepared hands them to the validator while they are filled.
	/// </summary>
	protected SBCustomCertStorage.TElMemoryCertStorage knownCertStorage;
	protected SBCustomCertStorage.TElMemoryCertStorage trustedCertStorage;
	protected SBCustomCertStorage.TElMemoryCertStorage blockedCertStorage;
	protected SBCRLStorage.TElMemoryCRLStorage crlStorage;
	protected SBOCSPStorage.TElOCSPResponseStorage ocspStorage;
	protected SBCustomCertStorage.TElMemoryCertStorage clientCertStorage;
	/// <summary>
	/// Position of the next certificate HandleCertificateNeeded hands out from clientCertStorage.
	/// </summary>
	protected int clientCertIndex;
	protected SBTLSSettings tlsSettings;
	protected SBConnectionInfo connectionInfo;
	protected SBConnectionInfo dataConnectionInfo;
	protected SBExtendedSettings extendedSettings;
	/// <summary>
	/// Outputs of SplitLocalMask and SplitRemoteMask, read by UploadFiles and DownloadFiles right
	/// after the split.
	/// </summary>
	protected string maskDirectory;
	protected string maskFileName;
	protected string tempPath;
	/// <summary>
	/// Passed to client.Close by Disconnect. A failed Connect closes with true whatever this is set
	/// to.
	/// </summary>
	protected bool closeQuietly;

	/// <summary>
	/// Returns true only when MLST succeeds and reports file type 2; any exception, such as a
	/// server without MLST, yields false instead of propagating.
	/// </summary>
	protected bool IsRemoteFile(string path)
	{
		SBSimpleFTPS.TElFTPFileInfo info;
		bool result;
		try
		{
			// The constructor call sits inside the outer try, so any exception from here on,
			// including one raised while building the info object, ends as false.
			info = new SBSimpleFTPS.TElFTPFileInfo();
			try
			{
				// MLST fills info only when it succeeds. On false the type is never checked, and a
				// thrown exception reaches the outer catch after the finally has run.
				result = client.MLST(path, info);
				if (result)
				{
					result = info.FileType == 2;
				}
			}
			finally
			{
				// The info object is released even when MLST throws, so a failed probe leaves
				// nothing allocated.
				object temp = info;
				// FreeAndNil takes an object by reference, so the typed variable goes through an
				// object temp and is cast back, keeping it in step with whatever FreeAndNil leaves
				// there. The same three steps recur wherever objects are released below.
				SBHelpers.FreeAndNil(ref temp);
				info = (SBSimpleFTPS.TElFTPFileInfo)temp;
			}
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}
	
	protected void SplitRemoteMask(string path)
	{
		// A path containing '*' or '?', or naming an existing remote file, is split at the last
		// '/' into directory and file mask; anything else is treated as a whole directory with
		// mask "*". Example: "pub/a*.txt" gives "pub/" and "a*.txt"; "pub" when it is a directory
		// gives "pub" and "*".
		if (!(SBStrUtils.__Global.StringIndexOf(path, '*') < 0 ? SBStrUtils.__Global.StringIndexOf(path, '?') >= 0 : true) ? IsRemoteFile(path) : true)
		{
			// The last '/' is used so every directory level stays in the directory part, which
			// keeps its trailing slash. Example: "a/b/c.txt" naming a remote file gives "a/b/" and
			// "c.txt".
			int index = SBStrUtils.__Global.StringLastIndexOf(path, '/');
			if (index >= 0)
			{
				maskDirectory = SBStrUtils.__Global.StringSubstring(path, 0, index + 1);
				maskFileName = SBStrUtils.__Global.StringSubstring(path, index + 1);
			}
			else
			{
				// Without a slash the whole path becomes the mask and the directory is empty.
				// Example: "*.txt" gives "" and "*.txt".
				maskDirectory = "";
				maskFileName = path;
			}
		}
		else
		{
			// IsRemoteFile also returns false for a path that does not exist and whenever MLST
			// fails, so those paths are treated as whole directories too.
			maskDirectory = path;
			maskFileName = "*";
		}
	}
	
	protected void SplitLocalMask(string path)
	{
		// Same rule as SplitRemoteMask but splits at the last '\\' and checks the local file
		// system. Example: "C:\\data\\*.log" gives "C:\\data\\" and "*.log"; a path with no
		// backslash gives an empty directory and the whole path as the mask.
		if (!(SBStrUtils.__Global.StringIndexOf(path, '*') < 0 ? SBStrUtils.__Global.StringIndexOf(path, '?') >= 0 : true) ? System.IO.File.Exists(path) : true)
		{
			// Only the backslash counts as a separator here, so a path using '/' is not split at
			// those slashes.
			int index = SBStrUtils.__Global.StringLastIndexOf(path, '\\');
			if (index >= 0)
			{
				maskDirectory = SBStrUtils.__Global.StringSubstring(path, 0, index + 1);
				maskFileName = SBStrUtils.__Global.StringSubstring(path, index + 1);
			}
			else
			{
				maskDirectory = "";
				maskFileName = path;
			}
		}
		else
		{
			maskDirectory = path;
			maskFileName = "*";
		}
	}
	
	/// <summary>
	/// Any operation outside the four mapped kinds raises ErrorUnsupportedFileOperation instead of
	/// returning a code.
	/// </summary>
	protected int MapFileOperation(SBSimpleFTPS.TSBFtpFileOperation operation)
	{
		int result = 0;
		switch (operation)
		{
			case SBSimpleFTPS.TSBFtpFileOperation.ffoDownloadFile:
				result = 0;
				break;
			case SBSimpleFTPS.TSBFtpFileOperation.ffoUploadFile:
				result = 1;
				break;
			case SBSimpleFTPS.TSBFtpFileOperation.ffoDeleteFile:
				result = 2;
				break;
			case SBSimpleFTPS.TSBFtpFileOperation.ffoMakeDir:
				result = 3;
				break;
			default:
				SBHelpers.RaiseError(ErrorUnsupportedFileOperation, "Unsupported file operation");
				break;
		}
		return result;
	}
	
	/// <summary>
	/// Applies a list of cipher suite names separated by ',' or ';'. A leading '-' disables an
	/// entry, and a leading '+' or '-' is stripped before matching. Names are compared
	/// case-insensitively against indices 0 to 241.
	/// </summary>
	protected void ApplyCipherSuites(string cipherSuites)
	{
		int i, index;
		// Each enabled suite gets a priority one lower than the previous one, so list order
		// becomes preference order. Example: "A;B" gives A 10000 and B 9999.
		int priority = 10000;
		string[] items;
		// Commas are turned into semicolons first so a single split handles both separators.
		// Example: "A,B;C" yields three items.
		string item = SBStrUtils.__Global.StringReplace(cipherSuites, ",", ";");
		items = SBStrUtils.__Global.StringSplit(item, ';', true);
		if (items != null)
		{
			for (i = 0; i < items.Length; i++)
			{
				item = items[i];
				bool enable = true;
				// Indexes the first character without a length check, so each split item is
				// expected to be non-empty; the split call is given true, which is taken here to
				// drop empty items.
				if (item[SBHelpers.StringStartIndex()] == '-')
				{
					enable = false;
				}
				// Strips the sign whichever it is: "+X" and "-X" both become "X", and enable was
				// already set from the sign just tested.
				if (item[SBHelpers.StringStartIndex()] != '-' ? item[SBHelpers.StringStartIndex()] == '+' : true)
				{
					item = SBStrUtils.__Global.StringRemove(item, 0, 1);
				}
				// "all" switches every suite, then the loop below runs as well; no suite name
				// equals "all", so it only toggles the whole table. Order matters: "-all;X"
				// disables everything and then enables just X.
				if (item == "all")
				{
					// Indices 0 to 241 cover 242 entries, and the name table is read with the same
					// bound in the search below.
					for (index = 0; index <= 241; index++)
					{
						client[(short)index] = enable;
					}
				}
				for (index = 0; index <= 241; index++)
				{
					// The first case-insensitive match ends the search. A name that matches
					// nothing is ignored without error.
					if (SBStrUtils.__Global.StringEquals(item, SBSSLConstants.__Global.SSLCipherSuiteNames[index], true))
					{
						client[(short)index] = enable;
						if (enable)
						{
							// Only suites named one by one get a priority; suites switched on by
							// "all" keep whatever priority the client already holds. A repeated
							// name is set again at the lower value, so "A;A" leaves A at 9999.
							client.set_CipherSuitePriorities((short)index, priority);
							priority--;
						}
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same list format as ApplyCipherSuites, but for curves numbered 1 to 30, with names stored at
	/// index-1. No priority is assigned to curves.
	/// </summary>
	protected void ApplyEllipticCurves(string curves)
	{
		int i, index;
		string[] items;
		// Same separator handling as ApplyCipherSuites: "a,b;c" splits into three curve names.
		string item = SBStrUtils.__Global.StringReplace(curves, ",", ";");
		items = SBStrUtils.__Global.StringSplit(item, ';', true);
		if (items != null)
		{
			for (i = 0; i < items.Length; i++)
			{
				item = items[i];
				bool enable = true;
				if (item[SBHelpers.StringStartIndex()] == '-')
				{
					enable = false;
				}
				if (item[SBHelpers.StringStartIndex()] != '-' ? item[SBHelpers.StringStartIndex()] == '+' : true)
				{
					item = SBStrUtils.__Global.StringRemove(item, 0, 1);
				}
				if (item == "all")
				{
					// "all" sets every curve from 1 to 30 and then also runs the name search
					// below, as in the cipher suite method.
					for (index = 1; index <= 30; index++)
					{
						client.set_ECCurves(index, enable);
					}
				}
				for (index = 1; index <= 30; index++)
				{
					// Curve number index is matched against the name at index-1, so curve 1 uses
					// the first name and curve 30 the thirtieth. The first match ends the search,
					// and unknown names are ignored.
					if (SBStrUtils.__Global.StringEquals(item, SBSSLConstants.__Global.SSLEllipticCurvesNames[index - 1], true))
					{
						client.set_ECCurves(index, enable);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Copies the user-facing lists into the internal storages before each operation that may
	/// trigger TLS validation, and resets the client certificate cursor and the collected server
	/// certificates. ClearStorages undoes this in a finally block.
	/// </summary>
	protected void PrepareStorages()
	{
		// The cursor restarts at 0 so each prepared operation offers client certificates starting
		// from the first one.
		clientCertIndex = 0;
		// Clearing here means GetServerCertificates reports only what the current operation's
		// validation adds.
		serverCertificates.Clear();
		// The own* lists are copied, not the public fields; when a public field is null, the
		// setter emptied its own list, so nothing is copied. Operations that never call this
		// method, such as ChangeDir, DeleteFile, DeleteDir, MakeDir, Rename and SendCommand, run
		// with the storages as ClearStorages left them.
		SBStorageUtils.CopyToStorage(ownKnownCertificates, (SBCustomCertStorage.TElCustomCertStorage)knownCertStorage, true);
		SBStorageUtils.CopyToStorage(ownTrustedCertificates, (SBCustomCertStorage.TElCustomCertStorage)trustedCertStorage, true);
		SBStorageUtils.CopyToStorage(ownBlockedCertificates, (SBCustomCertStorage.TElCustomCertStorage)blockedCertStorage, true);
		SBStorageUtils.CopyToStorage(ownKnownCRLs, (SBCRLStorage.TElCustomCRLStorage)crlStorage, true);
		SBStorageUtils.CopyToStorage(ownKnownOCSPs, ocspStorage, true);
		SBStorageUtils.CopyToStorage(ownClientCertificates, (SBCustomCertStorage.TElCustomCertStorage)clientCertStorage, true);
	}
	
	protected void ClearStorages()
	{
		// serverCertificates and clientCertIndex are left alone, so the certificates collected
		// during the operation can still be read after it returns.
		knownCertStorage.Clear();
		trustedCertStorage.Clear();
		blockedCertStorage.Clear();
		crlStorage.Clear();
		ocspStorage.Clear();
		clientCertStorage.Clear();
	}
	
	/// <summary>
	/// Shared body for UploadFile and AppendFile. Inputs and the connection are checked before the
	/// storages are filled, so an early error never leaves them populated.
	/// </summary>
	protected void DoUploadFile(string localFile, string remoteFile, bool append)
	{
		// Checks run in order: local name, remote name, then connection, so the first one that
		// fails decides the error reported.
		if (SBStrUtils.__Global.StringIsEmpty(localFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "Local filename is empty");
		}
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		// PrepareStorages runs before the try, so the finally that clears the storages is entered
		// only once they have been filled.
		PrepareStorages();
		try
		{
			try
			{
				// The hook runs inside the inner try. An exception from a hook is therefore
				// reported with the same message as a failed transfer, and the storages are still
				// cleared.
				InvokeHook(0, "FTPClient.BeforeUploadFile.FTPClient", (object)client);
				if (append)
				{
					// The append flag picks the mode directly; the transferMode property is not
					// consulted for single uploads.
					client.UploadFile(localFile, remoteFile, SBTypes.TSBFileTransferMode.ftmAppendToEnd, restartAt);
				}
				else
				{
					client.UploadFile(localFile, remoteFile, SBTypes.TSBFileTransferMode.ftmOverwrite, restartAt);
				}
				// restartAt is a one-shot offset: it is reset to -1 only after a successful
				// transfer, so a failed upload keeps the offset for a retry.
				restartAt = -1L;
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Failed to upload the file");
			}
		}
		finally
		{
			ClearStorages();
		}
	}
	
	/// <summary>
	/// Stream counterpart of DoUploadFile with the same checks, one-shot restartAt and cleanup
	/// order.
	/// </summary>
	protected void DoUploadStream(Stream localStream, string remoteFile, bool append)
	{
		// A null stream is rejected up front where the file variant rejects an empty local name.
		if (localStream == null)
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "No local stream has been provided");
		}
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		try
		{
			try
			{
				// Append calls fire the same hook name as uploads, both here and in DoUploadFile.
				// UploadBytes and AppendBytes also pass through here, so they trigger
				// BeforeUploadStream as well.
				InvokeHook(0, "FTPClient.BeforeUploadStream.FTPClient", (object)client);
				if (append)
				{
					client.UploadStream(localStream, remoteFile, SBTypes.TSBFileTransferMode.ftmAppendToEnd, restartAt);
				}
				else
				{
					client.UploadStream(localStream, remoteFile, SBTypes.TSBFileTransferMode.ftmOverwrite, restartAt);
				}
				restartAt = -1L;
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Failed to upload the file");
			}
		}
		finally
		{
			ClearStorages();
		}
	}
	
	/// <summary>
	/// Counter callbacks given to connectionInfo in the constructor. The sender argument is unused,
	/// and each call reads the client's total at that moment.
	/// </summary>
	protected long GetTotalBytesSent(object sender)
	{
		long result = client.TotalBytesSent;
		return result;
	}
	
	protected long GetTotalBytesReceived(object sender)
	{
		long result = client.TotalBytesReceived;
		return result;
	}
	
	/// <summary>
	/// Data-channel counterparts, wired to dataConnectionInfo instead.
	/// </summary>
	protected long GetTotalDataBytesSent(object sender)
	{
		long result = client.TotalDataBytesSent;
		return result;
	}
	
	protected long GetTotalDataBytesReceived(object sender)
	{
		long result = client.TotalDataBytesReceived;
		return result;
	}
	
	/// <summary>
	/// Control-channel text goes straight to the owner; with no owner it is dropped.
	/// </summary>
	protected void HandleControlSend(object sender, string text)
	{
		if (component != null)
		{
			component.FireControlSend(text);
		}
	}
	
	protected void HandleControlReceive(object sender, string text)
	{
		if (component != null)
		{
			component.FireControlReceive(text);
		}
	}
	
	/// <summary>
	/// Severity 2 means fatal and 1 non-fatal; origin 2 means the remote side and 1 the local side.
	/// These are stored before FireError so the handler can read them through ErrorSeverity and
	/// ErrorOrigin.
	/// </summary>
	protected void HandleSSLError(object sender, int errorCode, bool fatal, bool remote)
	{
		// The flags are translated even with no owner, so ErrorSeverity and ErrorOrigin reflect
		// the last TLS error either way. Example: a fatal, remote error gives severity 2 and
		// origin 2.
		if (fatal)
		{
			errorSeverity = 2;
		}
		else
		{
			errorSeverity = 1;
		}
		if (remote)
		{
			errorOrigin = 2;
		}
		else
		{
			errorOrigin = 1;
		}
		if (component != null)
		{
			// The error is fired with an empty message, so only the code identifies it.
			component.FireError(errorCode, "");
		}
	}
	
	/// <summary>
	/// The cancel flag is passed by reference through a one-element array so the owner's handler
	/// can set it and the value flows back to the client.
	/// </summary>
	protected void HandleProgress(object sender, long total, long current, ref bool cancel)
	{
		if (component != null)
		{
			// The array starts with the client's current cancel value, so a handler that leaves it
			// untouched keeps that value. With no owner, cancel is not changed at all.
			bool[] cancelRef = SBHelpers.BoolToRef(cancel);
			component.FireProgress(total, current, cancelRef);
			cancel = SBHelpers.RefToBool(cancelRef);
		}
	}
	
	/// <summary>
	/// Only the leaf certificate is put to the owner: the certificate itself when there is no
	/// chain, or the chain's first element. Other chain members are accepted here without asking.
	/// </summary>
	protected void HandleCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
	{
		// Copied on every call, before the leaf test, so connection info tracks the client's flag
		// even for certificates accepted without asking.
		connectionInfo.ClientAuthRequested = client.ControlConnectionInfo.ClientAuthRequested;
		// No chain counts as a leaf. With a chain, only the certificate equal to element 0 is
		// treated as the leaf.
		if (certificate.Chain != null ? certificate.Chain[0].Equals(certificate) : true)
		{
			// Added before FireCertificateValidate runs, so the certificate is in
			// serverCertificates whatever the owner decides.
			SBStorageUtils.AddCertificate(certificate, serverCertificates, true);
			bool[] accept = SBHelpers.BoolToRef(false);
			// Falls back to the remote IP when no host name is known, so the handler always gets
			// some identifier.
			string host = client.RemoteHost;
			string hostCopy = host;
			int length;
			// A null host counts as length 0, so both null and empty host names fall back to
			// RemoteIP.
			if (host != null)
			{
				length = hostCopy.Length;
			}
			else
			{
				length = 0;
			}
			if (length == 0)
			{
				host = client.RemoteIP;
			}
			if (component != null)
			{
				component.FireCertificateValidate(host, accept);
			}
			// When the owner accepts, the client certificates are loaded into the storage for a
			// possible client-auth request; otherwise the storage is emptied. Without an owner,
			// accept stays false and the certificate is rejected.
			if (SBHelpers.RefToBool(accept))
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
				if (clientCertificates != null)
				{
					// clientCertIndex is not reset here, so HandleCertificateNeeded carries on
					// from its current position in the refreshed storage.
					SBStorageUtils.CopyToStorage(clientCertificates, (SBCustomCertStorage.TElCustomCertStorage)clientCertStorage, true);
				}
				else
				{
					clientCertStorage.Clear();
				}
			}
			else
			{
				validity = SBX509.TSBCertificateValidity.cvInvalid;
			}
		}
		else
		{
			// Chain members other than the leaf get cvOk without being added to
			// serverCertificates.
			validity = SBX509.TSBCertificateValidity.cvOk;
		}
	}
	
	/// <summary>
	/// Fills the validator from the internal storages that PrepareStorages loaded, so certificates
	/// added by the user take effect only for operations that call PrepareStorages first.
	/// </summary>
	protected void HandleCertValidatorPrepared(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
	{
		// Revocation checking follows tlsSettings as it stands at each handshake. The storages
		// passed are those PrepareStorages filled for the current operation, or emptied ones when
		// it was not called.
		SBValidationUtils.PrepareValidator(validator, tlsSettings.GetRevocationCheck(), false, false, 0, (SBCustomCertStorage.TElCustomCertStorage)knownCertStorage, (SBCustomCertStorage.TElCustomCertStorage)trustedCertStorage, (SBCRLStorage.TElCustomCRLStorage)crlStorage, ocspStorage, (SBCustomCertStorage.TElCustomCertStorage)blockedCertStorage);
		// The hooks get the validator only after the storages have been attached to it.
		validationHooks.AfterValidatorPrepared(validator);
	}
	
	protected void HandleCertValidatorFinished(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
	{
		// The validation log is appended, not replaced, because this runs once for each validated
		// certificate in a session.
		connectionInfo.SetValidationLog(connectionInfo.GetValidationLog() + validator.InternalLogger.Log.Text);
		// Result and details are replaced rather than appended, so after a chain they describe the
		// last certificate validated, while the log covers all of them.
		connectionInfo.SetValidationResult(SBValidationUtils.ValidityToString(validity));
		connectionInfo.SetValidationDetails(SBValidationUtils.ReasonsToString(reason));
		connectionInfo.ClientAuthRequested = client.ControlConnectionInfo.ClientAuthRequested;
		// Every validated certificate is recorded here, leaf or not, whereas
		// HandleCertificateValidate records only the leaf.
		SBStorageUtils.AddCertificate(certificate, serverCertificates, true);
		// The owner is consulted only when automatic validation is on and an owner exists. The
		// owner's verdict starts as the validator's result and can override it either way.
		if (!client.AutoValidateCertificates ? false : !(component == null))
		{
			bool[] accept;
			// The owner's flag is seeded from the validator: cvOk gives true, anything else false.
			// A handler that does nothing keeps that verdict, except that any non-OK result is
			// rewritten to cvInvalid below.
			if (validity == SBX509.TSBCertificateValidity.cvOk)
			{
				accept = SBHelpers.BoolToRef(true);
			}
			else
			{
				accept = SBHelpers.BoolToRef(false);
			}
			string host = client.RemoteHost;
			string hostCopy = host;
			int length;
			if (host != null)
			{
				length = hostCopy.Length;
			}
			else
			{
				length = 0;
			}
			if (length == 0)
			{
				host = client.RemoteIP;
			}
			component.FireCertificateValidate(host, accept);
			if (SBHelpers.RefToBool(accept))
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
				// Here ownClientCertificates, not clientCertificates, is copied; while
				// clientCertificates is not null they refer to the same list, because the setter
				// always points it at ownClientCertificates.
				if (clientCertificates != null)
				{
					SBStorageUtils.CopyToStorage(ownClientCertificates, (SBCustomCertStorage.TElCustomCertStorage)clientCertStorage, true);
				}
				else
				{
					clientCertStorage.Clear();
				}
			}
			else
			{
				validity = SBX509.TSBCertificateValidity.cvInvalid;
			}
		}
		// Runs on every path, whether or not the owner was asked.
		validationHooks.AfterValidatorFinished(validator);
	}
	
	/// <summary>
	/// Supplies the PSK identity as UTF-8 bytes, a copy of the key so the client cannot alter the
	/// settings' array, and the cipher suite resolved from its name. The identity hint offered by
	/// the server is recorded in connectionInfo.
	/// </summary>
	protected void HandleKeyNeeded(object sender, string identity, ref byte[] pskIdentity, ref byte[] pskKey, ref int pskCipher)
	{
		connectionInfo.SetPSKIdentity(identity);
		pskIdentity = SBStrUtils.__Global.StrToUTF8(tlsSettings.GetPSKIdentity());
		pskKey = SBUtils.__Global.CloneArray(tlsSettings.GetPSKKey());
		pskCipher = SBCipherSuiteUtils.CipherSuiteFromName(tlsSettings.GetPSKCipherSuite());
	}
	
	/// <summary>
	/// Returns the stored client certificates one per call in order, then null once they run out.
	/// The cursor is reset to 0 at that point so a later request starts from the first certificate
	/// again.
	/// </summary>
	protected void HandleCertificateNeeded(object sender, ref SBX509.TElX509Certificate certificate)
	{
		// A null storage, or a cursor at the end, yields null. Example: with two certificates,
		// successive calls return the first, the second, then null, and the next call returns the
		// first again.
		if (clientCertStorage == null ? false : clientCertIndex < clientCertStorage.Count)
		{
			certificate = clientCertStorage[clientCertIndex];
			clientCertIndex++;
		}
		else
		{
			certificate = null;
			clientCertIndex = 0;
		}
	}
	
	protected void HandleTextDataLine(object sender, string text)
	{
		if (component != null)
		{
			component.FireTextDataLine(text);
		}
	}
	
	/// <summary>
	/// File operation codes are mapped to the component's numbering before firing: download 0,
	/// upload 1, delete 2, make directory 3. Skip and cancel are passed back by reference.
	/// </summary>
	protected void HandleFileOperation(object sender, SBSimpleFTPS.TSBFtpFileOperation operation, string remotePath, string localPath, ref bool skip, ref bool cancel)
	{
		if (component != null)
		{
			bool[] skipRef = SBHelpers.BoolToRef(skip);
			bool[] cancelRef = SBHelpers.BoolToRef(cancel);
			// MapFileOperation raises for an operation outside the four mapped kinds, so such an
			// operation raises from this handler and the owner's event does not fire.
			component.FireFileOperation(MapFileOperation(operation), remotePath, localPath, skipRef, cancelRef);
			skip = SBHelpers.RefToBool(skipRef);
			cancel = SBHelpers.RefToBool(cancelRef);
		}
	}
	
	protected void HandleFileOperationResult(object sender, SBSimpleFTPS.TSBFtpFileOperation operation, string remotePath, string localPath, int errorCode, string comment, ref bool cancel)
	{
		if (component != null)
		{
			bool[] cancelRef = SBHelpers.BoolToRef(cancel);
			// The result event translates the operation the same way, so an unmapped one raises
			// here too. Only cancel comes back from the owner.
			component.FireFileOperationResult(MapFileOperation(operation), remotePath, localPath, errorCode, comment, cancelRef);
			cancel = SBHelpers.RefToBool(cancelRef);
		}
	}
	
	public string GetUsername()
	{
		string result = client.Username;
		return result;
	}
	
	public void SetUsername(string value)
	{
		client.Username = value;
	}
	
	public string GetPassword()
	{
		string result = client.Password;
		return result;
	}
	
	public void SetPassword(string value)
	{
		client.Password = value;
	}
	
	public bool GetPassiveMode()
	{
		bool result = client.PassiveMode;
		return result;
	}
	
	public void SetPassiveMode(bool value)
	{
		client.PassiveMode = value;
	}
	
	/// <summary>
	/// Returns the live settings object. Connect reads it afresh each time, so changes apply at the
	/// next connection.
	/// </summary>
	public SBProxySettings GetProxy()
	{
		SBProxySettings result = proxySettings;
		return result;
	}
	
	/// <summary>
	/// Likewise read by Connect on each connection.
	/// </summary>
	public SBSocketSettings GetSocketSettings()
	{
		SBSocketSettings result = socketSettings;
		return result;
	}
	
	/// <summary>
	/// The same object is given to validationHooks and read by Connect and the TLS handlers, so an
	/// edit reaches all of them.
	/// </summary>
	public SBTLSSettings GetTLSSettings()
	{
		SBTLSSettings result = tlsSettings;
		return result;
	}
	
	/// <summary>
	/// The object stays the same for the component's life. Connect overwrites its contents with
	/// Assign, and the validation handlers update its fields in place.
	/// </summary>
	public SBConnectionInfo GetConnectionInfo()
	{
		SBConnectionInfo result = connectionInfo;
		return result;
	}
	
	/// <summary>
	/// Its byte counts come live from the client's data counters through the getters set in the
	/// constructor.
	/// </summary>
	public SBConnectionInfo GetDataConnectionInfo()
	{
		SBConnectionInfo result = dataConnectionInfo;
		return result;
	}
	
	/// <summary>
	/// Any client transfer type other than 0 is reported as 1.
	/// </summary>
	public int GetTransferType()
	{
		int result;
		switch (client.TransferType)
		{
			case 0:
				result = 0;
				break;
			case 1:
				result = 1;
				break;
			default:
				result = 1;
				break;
		}
		return result;
	}
	
	/// <summary>
	/// Only 0 and 1 are accepted, and they are written through to the client at once.
	/// </summary>
	public void SetTransferType([SBEnumType("FtpTransferType")] int value)
	{
		switch (value)
		{
			case 0:
				client.TransferType = 0;
				break;
			case 1:
				client.TransferType = 1;
				break;
			default:
				SBHelpers.RaiseError(ErrorUnsupportedValue, "Unsupported transfer type");
				break;
		}
	}
	
	public bool GetEncryptDataChannel()
	{
		bool result = client.EncryptDataChannel;
		return result;
	}
	
	public void SetEncryptDataChannel(bool value)
	{
		client.EncryptDataChannel = value;
	}
	
	public bool GetAdjustPasvAddress()
	{
		bool result = client.AdjustPasvAddress;
		return result;
	}
	
	public void SetAdjustPasvAddress(bool value)
	{
		client.AdjustPasvAddress = value;
	}
	
	/// <summary>
	/// Reads -1 after any successful single-file, stream or byte transfer.
	/// </summary>
	public long GetRestartAt()
	{
		long result = restartAt;
		return result;
	}
	
	/// <summary>
	/// There is no range check: any value, including other negatives, is handed as given to the
	/// next single transfer.
	/// </summary>
	public void SetRestartAt(long value)
	{
		restartAt = value;
	}
	
	public SBFTPListEntry GetCurrentListEntry()
	{
		SBFTPListEntry result = currentListEntry;
		return result;
	}
	
	/// <summary>
	/// Follows client.Active, which a failed Connect leaves false because it closes the client.
	/// </summary>
	public bool GetConnected()
	{
		bool result = client.Active;
		return result;
	}
	
	public SBCertificateList GetKnownCertificates()
	{
		SBCertificateList result = knownCertificates;
		return result;
	}
	
	/// <summary>
	/// A non-null value is copied into the owned list rather than kept as a reference, so later
	/// changes to the caller's list have no effect. Null clears the owned list and makes the getter
	/// return null. Passing the currently held list does nothing.
	/// </summary>
	public void SetKnownCertificates(SBCertificateList value)
	{
		if ((object)value != (object)knownCertificates)
		{
			if (value != null)
			{
				ownKnownCertificates.Assign(value);
				knownCertificates = ownKnownCertificates;
			}
			else
			{
				ownKnownCertificates.Clear();
				// Null empties the own list, so PrepareStorages has nothing to copy into the known
				// storage. The other list setters below behave the same way.
				knownCertificates = null;
			}
		}
	}
	
	public SBCertificateList GetTrustedCertificates()
	{
		SBCertificateList result = trustedCertificates;
		return result;
	}
	
	/// <summary>
	/// Same ownership rule as SetKnownCertificates.
	/// </summary>
	public void SetTrustedCertificates(SBCertificateList value)
	{
		if ((object)value != (object)trustedCertificates)
		{
			if (value != null)
			{
				ownTrustedCertificates.Assign(value);
				trustedCertificates = ownTrustedCertificates;
			}
			else
			{
				ownTrustedCertificates.Clear();
				trustedCertificates = null;
			}
		}
	}
	
	public SBCertificateList GetBlockedCertificates()
	{
		SBCertificateList result = blockedCertificates;
		return result;
	}
	
	/// <summary>
	/// Same ownership rule as SetKnownCertificates.
	/// </summary>
	public void SetBlockedCertificates(SBCertificateList value)
	{
		if ((object)value != (object)blockedCertificates)
		{
			if (value != null)
			{
				ownBlockedCertificates.Assign(value);
				blockedCertificates = ownBlockedCertificates;
			}
			else
			{
				ownBlockedCertificates.Clear();
				blockedCertificates = null;
			}
		}
	}
	
	public SBCRLList GetKnownCRLs()
	{
		SBCRLList result = knownCRLs;
		return result;
	}
	
	/// <summary>
	/// Same ownership rule as SetKnownCertificates, for CRLs.
	/// </summary>
	public void SetKnownCRLs(SBCRLList value)
	{
		if ((object)value != (object)knownCRLs)
		{
			if (value != null)
			{
				ownKnownCRLs.Assign(value);
				knownCRLs = ownKnownCRLs;
			}
			else
			{
				ownKnownCRLs.Clear();
				knownCRLs = null;
			}
		}
	}
	
	public SBOCSPResponseList GetKnownOCSPs()
	{
		SBOCSPResponseList result = knownOCSPs;
		return result;
	}
	
	/// <summary>
	/// Same ownership rule as SetKnownCertificates, for OCSP responses.
	/// </summary>
	public void SetKnownOCSPs(SBOCSPResponseList value)
	{
		if ((object)value != (object)knownOCSPs)
		{
			if (value != null)
			{
				ownKnownOCSPs.Assign(value);
				knownOCSPs = ownKnownOCSPs;
			}
			else
			{
				ownKnownOCSPs.Clear();
				knownOCSPs = null;
			}
		}
	}
	
	public SBCertificateList GetClientCertificates()
	{
		SBCertificateList result = clientCertificates;
		return result;
	}
	
	/// <summary>
	/// Same ownership rule as SetKnownCertificates. HandleCertificateValidate relies on the null
	/// check to decide whether client certificates are offered.
	/// </summary>
	public void SetClientCertificates(SBCertificateList value)
	{
		if ((object)value != (object)clientCertificates)
		{
			if (value != null)
			{
				ownClientCertificates.Assign(value);
				clientCertificates = ownClientCertificates;
			}
			else
			{
				ownClientCertificates.Clear();
				clientCertificates = null;
			}
		}
	}
	
	public SBCertificateList GetServerCertificates()
	{
		// The live list is returned, and the next operation that prepares storages empties it.
		SBCertificateList result = serverCertificates;
		return result;
	}
	
	public int GetErrorOrigin()
	{
		int result = errorOrigin;
		return result;
	}
	
	/// <summary>
	/// Stored without checking the value; the same holds for SetErrorSeverity.
	/// </summary>
	public void SetErrorOrigin([SBEnumType("ErrorOriginType")] int value)
	{
		errorOrigin = value;
	}
	
	public int GetErrorSeverity()
	{
		int result = errorSeverity;
		return result;
	}
	
	public void SetErrorSeverity([SBEnumType("ErrorSeverityType")] int value)
	{
		errorSeverity = value;
	}
	
	/// <summary>
	/// Public codes 0 to 6 map to the transfer modes in declaration order; an unknown internal
	/// value reads as 0, overwrite.
	/// </summary>
	public int GetTransferMode()
	{
		int result;
		switch (transferMode)
		{
			case SBTypes.TSBFileTransferMode.ftmOverwrite:
				result = 0;
				break;
			case SBTypes.TSBFileTransferMode.ftmSkip:
				result = 1;
				break;
			case SBTypes.TSBFileTransferMode.ftmAppendToEnd:
				result = 2;
				break;
			case SBTypes.TSBFileTransferMode.ftmResume:
				result = 3;
				break;
			case SBTypes.TSBFileTransferMode.ftmOverwriteIfDiffSize:
				result = 4;
				break;
			case SBTypes.TSBFileTransferMode.ftmSaveWithNewName:
				result = 5;
				break;
			case SBTypes.TSBFileTransferMode.ftmRenameExistingTarget:
				result = 6;
				break;
			default:
				result = 0;
				break;
		}
		return result;
	}
	
	public void SetTransferMode([SBEnumType("FileTransferMode")] int value)
	{
		// Example: 3 stores ftmResume and GetTransferMode then returns 3, while 7 or a negative
		// number raises.
		switch (value)
		{
			case 0:
				transferMode = SBTypes.TSBFileTransferMode.ftmOverwrite;
				break;
			case 1:
				transferMode = SBTypes.TSBFileTransferMode.ftmSkip;
				break;
			case 2:
				transferMode = SBTypes.TSBFileTransferMode.ftmAppendToEnd;
				break;
			case 3:
				transferMode = SBTypes.TSBFileTransferMode.ftmResume;
				break;
			case 4:
				transferMode = SBTypes.TSBFileTransferMode.ftmOverwriteIfDiffSize;
				break;
			case 5:
				transferMode = SBTypes.TSBFileTransferMode.ftmSaveWithNewName;
				break;
			case 6:
				transferMode = SBTypes.TSBFileTransferMode.ftmRenameExistingTarget;
				break;
			default:
				SBHelpers.RaiseError(ErrorUnsupportedValue, "Unsupported transfer mode");
				break;
		}
	}
	
	public int GetCopyMode()
	{
		int result;
		// An unknown internal value reads as 0, the fcmCopy code.
		switch (copyMode)
		{
			case SBTypes.TSBFileCopyMode.fcmCopy:
				result = 0;
				break;
			case SBTypes.TSBFileCopyMode.fcmCopyAndDeleteImmediate:
				result = 1;
				break;
			case SBTypes.TSBFileCopyMode.fcmCopyAndDeleteOnCompletion:
				result = 2;
				break;
			default:
				result = 0;
				break;
		}
		return result;
	}
	
	public void SetCopyMode([SBEnumType("FileCopyMode")] int value)
	{
		// Accepts 0 to 2 in the same order GetCopyMode returns them and raises for anything else.
		switch (value)
		{
			case 0:
				copyMode = SBTypes.TSBFileCopyMode.fcmCopy;
				break;
			case 1:
				copyMode = SBTypes.TSBFileCopyMode.fcmCopyAndDeleteImmediate;
				break;
			case 2:
				copyMode = SBTypes.TSBFileCopyMode.fcmCopyAndDeleteOnCompletion;
				break;
			default:
				SBHelpers.RaiseError(ErrorUnsupportedValue, "Unsupported copy mode");
				break;
		}
	}
	
	public bool GetCaseSensitive()
	{
		bool result = caseSensitive;
		return result;
	}
	
	public void SetCaseSensitive(bool value)
	{
		caseSensitive = value;
	}
	
	/// <summary>
	/// Case conversion codes start at 1, not 0: 1 none, 2 lower, 3 upper. SetCaseConversion rejects
	/// 0.
	/// </summary>
	public int GetCaseConversion()
	{
		int result;
		switch (caseConversion)
		{
			case SBTypes.TSBCaseConversion.sccNone:
				result = 1;
				break;
			case SBTypes.TSBCaseConversion.sccLower:
				result = 2;
				break;
			case SBTypes.TSBCaseConversion.sccUpper:
				result = 3;
				break;
			default:
				result = 1;
				break;
		}
		return result;
	}
	
	public void SetCaseConversion([SBEnumType("CaseConversionType")] int value)
	{
		// Example: 2 stores sccLower, while 0 and 4 raise.
		switch (value)
		{
			case 1:
				caseConversion = SBTypes.TSBCaseConversion.sccNone;
				break;
			case 2:
				caseConversion = SBTypes.TSBCaseConversion.sccLower;
				break;
			case 3:
				caseConversion = SBTypes.TSBCaseConversion.sccUpper;
				break;
			default:
				SBHelpers.RaiseError(ErrorUnsupportedValue, "Unsupported case conversion");
				break;
		}
	}
	
	public bool GetRecursive()
	{
		bool result = recursive;
		return result;
	}
	
	public void SetRecursive(bool value)
	{
		recursive = value;
	}
	
	public bool GetExtMLSTSupported()
	{
		bool result = client.ExtMLSTSupported;
		return result;
	}
	
	public bool GetExtMDTMSupported()
	{
		bool result = client.ExtMDTMSupported;
		return result;
	}
	
	public bool GetExtMFMTSupported()
	{
		bool result = client.ExtMFMTSupported;
		return result;
	}
	
	public bool GetExtSIZESupported()
	{
		bool result = client.ExtSIZESupported;
		return result;
	}
	
	public bool GetExtRESTSupported()
	{
		bool result = client.ExtRESTSupported;
		return result;
	}
	
	public bool GetExtXCRCSupported()
	{
		bool result = client.ExtXCRCSupported;
		return result;
	}
	
	public bool GetExtXMD5Supported()
	{
		bool result = client.ExtXMD5Supported;
		return result;
	}
	
	public bool GetExtXSHA1Supported()
	{
		bool result = client.ExtXSHA1Supported;
		return result;
	}
	
	public bool GetExtOPTSUTF8Supported()
	{
		bool result = client.ExtOPTSUTF8Supported;
		return result;
	}
	
	public bool GetExtHOSTSupported()
	{
		bool result = client.ExtHOSTSupported;
		return result;
	}
	
	public byte[] GetLocalNewLineConvention()
	{
		// The client's array is returned as is; unlike the setter, this method makes no copy.
		byte[] result = client.LocalNewLineConvention;
		return result;
	}
	
	/// <summary>
	/// The array is copied so the caller cannot change the convention afterwards through its own
	/// reference.
	/// </summary>
	public void SetLocalNewLineConvention(byte[] value)
	{
		client.LocalNewLineConvention = SBUtils.__Global.CloneArray(value);
	}
	
	public int GetAuthCmd()
	{
		int result;
		// The client's short value passes through unchanged for 0 to 4, and anything else reads as
		// 0.
		short authCmd = client.AuthCmd;
		switch (authCmd)
		{
			case 0:
				result = 0;
				break;
			case 1:
				result = 1;
				break;
			case 2:
				result = 2;
				break;
			case 3:
				result = 3;
				break;
			case 4:
				result = 4;
				break;
			default:
				result = 0;
				break;
		}
		return result;
	}
	
	public void SetAuthCmd([SBEnumType("FtpAuthCmd")] int value)
	{
		// Accepts the same 0 to 4 range and writes it through to the client at once.
		switch (value)
		{
			case 0:
				client.AuthCmd = 0;
				break;
			case 1:
				client.AuthCmd = 1;
				break;
			case 2:
				client.AuthCmd = 2;
				break;
			case 3:
				client.AuthCmd = 3;
				break;
			case 4:
				client.AuthCmd = 4;
				break;
			default:
				SBHelpers.RaiseError(ErrorUnsupportedValue, "Unsupported auth command");
				break;
		}
	}
	
	public string GetAccountInfo()
	{
		string result = client.AccountInfo;
		return result;
	}
	
	public void SetAccountInfo(string value)
	{
		client.AccountInfo = value;
	}
	
	public bool GetModeZ()
	{
		bool result = client.ModeZ;
		return result;
	}
	
	public void SetModeZ(bool value)
	{
		client.ModeZ = value;
	}
	
	public int GetFTPBufferSize()
	{
		int result = client.FTPBufferSize;
		return result;
	}
	
	public void SetFTPBufferSize(int value)
	{
		client.FTPBufferSize = value;
	}
	
	public int GetFTPTextBufferSize()
	{
		int result = client.FTPTextBufferSize;
		return result;
	}
	
	public void SetFTPTextBufferSize(int value)
	{
		client.FTPTextBufferSize = value;
	}
	
	public int GetListenTimeout()
	{
		int result = client.ListenTimeout;
		return result;
	}
	
	public void SetListenTimeout(int value)
	{
		client.ListenTimeout = value;
	}
	
	public int GetTransferTimeout()
	{
		int result = client.TransferTimeout;
		return result;
	}
	
	public void SetTransferTimeout(int value)
	{
		client.TransferTimeout = value;
	}
	
	public int GetConcurrentConnections()
	{
		int result = client.ConcurrentConnections;
		return result;
	}
	
	public void SetConcurrentConnections(int value)
	{
		client.ConcurrentConnections = value;
	}
	
	public long GetMinSizeForConcurrentDownload()
	{
		long result = client.MinSizeForConcurrentDownload;
		return result;
	}
	
	public void SetMinSizeForConcurrentDownload(long value)
	{
		client.MinSizeForConcurrentDownload = value;
	}
	
	public int GetOptions()
	{
		// Widened from the client's short; after SetOptions it holds at most the five low bits.
		int result = client.Options;
		return result;
	}
	
	/// <summary>
	/// Only bits 1, 2, 4, 8 and 16 are kept; any higher bits in value are dropped. Example: 0x23
	/// stores 3.
	/// </summary>
	public void SetOptions(int value)
	{
		short options = (short)0;
		// Each bit is tested and copied separately, so an all-ones value such as -1 stores 31.
		if ((value & 1) != 0)
		{
			options |= 1;
		}
		if ((value & 2) != 0)
		{
			options |= 2;
		}
		if ((value & 4) != 0)
		{
			options |= 4;
		}
		if ((value & 8) != 0)
		{
			options |= 8;
		}
		if ((value & 16) != 0)
		{
			options |= 16;
		}
		client.Options = options;
	}
	
	public bool GetUseProxySettingsForDataChannel()
	{
		bool result = client.UseProxySettingsForDataChannel;
		return result;
	}
	
	public void SetUseProxySettingsForDataChannel(bool value)
	{
		client.UseProxySettingsForDataChannel = value;
	}
	
	public string GetTempPath()
	{
		string result = tempPath;
		return result;
	}
	
	public void SetTempPath(string value)
	{
		// Stored only; here nothing else reads it besides the getter and the configuration code.
		tempPath = value;
	}
	
	public bool GetCloseQuietly()
	{
		bool result = closeQuietly;
		return result;
	}
	
	public void SetCloseQuietly(bool value)
	{
		closeQuietly = value;
	}
	
	public SBExtendedSettings GetExtendedSettings()
	{
		SBExtendedSettings result = extendedSettings;
		return result;
	}
	
	/// <summary>
	/// Config names are matched case-insensitively except CloseQuietly, which here uses the plain
	/// StringEquals overload. Names not listed fall through to the base class.
	/// </summary>
	protected override string GetConfigValue(string name)
	{
		string result;
		// Branches are tried in order and the first match wins. Each branch reads a protected
		// property that calls the public getter, so configuration text shows the same integer
		// codes the getters return.
		if (SBStrUtils.__Global.StringEquals(name, "ErrorOrigin", true))
		{
			result = FormatInteger(ErrorOrigin);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ErrorSeverity", true))
		{
			result = FormatInteger(ErrorSeverity);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "Mode", true))
		{
			// The configuration name "Mode" stands for the transfer mode.
			result = FormatInteger(TransferMode);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CopyMode", true))
		{
			result = FormatInteger(CopyMode);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CaseSensitive", true))
		{
			result = FormatBoolean(CaseSensitive);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CaseConversion", true))
		{
			result = FormatInteger(CaseConversion);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "Recursive", true))
		{
			result = FormatBoolean(Recursive);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtMLSTSupported", true))
		{
			result = FormatBoolean(ExtMLSTSupported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtMDTMSupported", true))
		{
			result = FormatBoolean(ExtMDTMSupported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtMFMTSupported", true))
		{
			result = FormatBoolean(ExtMFMTSupported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtSIZESupported", true))
		{
			result = FormatBoolean(ExtSIZESupported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtRESTSupported", true))
		{
			result = FormatBoolean(ExtRESTSupported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtXCRCSupported", true))
		{
			result = FormatBoolean(ExtXCRCSupported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtXMD5Supported", true))
		{
			result = FormatBoolean(ExtXMD5Supported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtXSHA1Supported", true))
		{
			result = FormatBoolean(ExtXSHA1Supported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtOPTSUTF8Supported", true))
		{
			result = FormatBoolean(ExtOPTSUTF8Supported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ExtHOSTSupported", true))
		{
			result = FormatBoolean(ExtHOSTSupported);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "LocalNewLineConvention", true))
		{
			result = FormatBytes(LocalNewLineConvention);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "AuthCmd", true))
		{
			result = FormatInteger(AuthCmd);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "AccountInfo", true))
		{
			result = FormatString(AccountInfo);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ModeZ", true))
		{
			result = FormatBoolean(ModeZ);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "FTPBufferSize", true))
		{
			result = FormatInteger(FTPBufferSize);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "FTPTextBufferSize", true))
		{
			result = FormatInteger(FTPTextBufferSize);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ListenTimeout", true))
		{
			result = FormatInteger(ListenTimeout);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "TransferTimeout", true))
		{
			result = FormatInteger(TransferTimeout);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ConcurrentConnections", true))
		{
			result = FormatInteger(ConcurrentConnections);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "MinSizeForConcurrentDownload", true))
		{
			result = FormatInteger(MinSizeForConcurrentDownload);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "Options", true))
		{
			result = FormatInteger(Options);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "UseProxySettingsForDataChannel", true))
		{
			result = FormatBoolean(UseProxySettingsForDataChannel);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
		{
			result = FormatString(TempPath);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CloseQuietly"))
		{
			result = FormatBoolean(CloseQuietly);
		}
		else
		{
			// Unknown names are passed on to the base class.
			result = base.GetConfigValue(name);
		}
		return result;
	}
	
	/// <summary>
	/// The Ext*Supported values are read-only and have no setter branch, so setting them falls
	/// through to the base class. A value that does not parse keeps the current value as the
	/// default.
	/// </summary>
	protected override void SetConfigValue(string name, string value)
	{
		if (SBStrUtils.__Global.StringEquals(name, "ErrorOrigin", true))
		{
			// Parsed values pass through the setters' own checks. Example: "Mode" set to "9"
			// parses to 9, and SetTransferMode then raises.
			ErrorOrigin = (int)ParseInteger(value, (long)ErrorOrigin);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ErrorSeverity", true))
		{
			ErrorSeverity = (int)ParseInteger(value, (long)ErrorSeverity);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "Mode", true))
		{
			TransferMode = (int)ParseInteger(value, (long)TransferMode);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CopyMode", true))
		{
			CopyMode = (int)ParseInteger(value, (long)CopyMode);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CaseSensitive", true))
		{
			CaseSensitive = ParseBoolean(value, CaseSensitive);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CaseConversion", true))
		{
			CaseConversion = (int)ParseInteger(value, (long)CaseConversion);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "Recursive", true))
		{
			Recursive = ParseBoolean(value, Recursive);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "LocalNewLineConvention", true))
		{
			// Goes through SetLocalNewLineConvention, so the parsed bytes are cloned once more
			// before reaching the client.
			LocalNewLineConvention = ParseBytes(value, LocalNewLineConvention);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "AuthCmd", true))
		{
			AuthCmd = (int)ParseInteger(value, (long)AuthCmd);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "AccountInfo", true))
		{
			// String values have no fallback; ParseString's result is stored as is.
			AccountInfo = ParseString(value);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ModeZ", true))
		{
			ModeZ = ParseBoolean(value, ModeZ);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "FTPBufferSize", true))
		{
			FTPBufferSize = (int)ParseInteger(value, (long)FTPBufferSize);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "FTPTextBufferSize", true))
		{
			FTPTextBufferSize = (int)ParseInteger(value, (long)FTPTextBufferSize);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ListenTimeout", true))
		{
			ListenTimeout = (int)ParseInteger(value, (long)ListenTimeout);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "TransferTimeout", true))
		{
			TransferTimeout = (int)ParseInteger(value, (long)TransferTimeout);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ConcurrentConnections", true))
		{
			ConcurrentConnections = (int)ParseInteger(value, (long)ConcurrentConnections);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "MinSizeForConcurrentDownload", true))
		{
			// There is no cast here because this value is already a long.
			MinSizeForConcurrentDownload = ParseInteger(value, MinSizeForConcurrentDownload);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "Options", true))
		{
			// Goes through SetOptions, so "35" stores 3.
			Options = (int)ParseInteger(value, (long)Options);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
		{
			TempPath = ParseString(value);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "UseProxySettingsForDataChannel", true))
		{
			UseProxySettingsForDataChannel = ParseBoolean(value, UseProxySettingsForDataChannel);
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CloseQuietly"))
		{
			CloseQuietly = ParseBoolean(value, CloseQuietly);
		}
		else
		{
			base.SetConfigValue(name, value);
		}
	}
	
	/// <summary>
	/// These protected properties route through the public getters and setters, so configuration
	/// access gets the same validation and code mapping.
	/// </summary>
	protected int ErrorOrigin
	{
		get { return GetErrorOrigin(); }
		set { SetErrorOrigin(value); }
	}
	
	protected int ErrorSeverity
	{
		get { return GetErrorSeverity(); }
		set { SetErrorSeverity(value); }
	}
	
	protected int TransferMode
	{
		get { return GetTransferMode(); }
		set { SetTransferMode(value); }
	}
	
	protected int CopyMode
	{
		get { return GetCopyMode(); }
		set { SetCopyMode(value); }
	}
	
	protected bool CaseSensitive
	{
		get { return GetCaseSensitive(); }
		set { SetCaseSensitive(value); }
	}
	
	protected int CaseConversion
	{
		get { return GetCaseConversion(); }
		set { SetCaseConversion(value); }
	}
	
	protected bool Recursive
	{
		get { return GetRecursive(); }
		set { SetRecursive(value); }
	}
	
	/// <summary>
	/// The Ext* properties have only getters, which is why SetConfigValue has no branch for them.
	/// </summary>
	protected bool ExtMLSTSupported
	{
		get { return GetExtMLSTSupported(); }
	}
	
	protected bool ExtMDTMSupported
	{
		get { return GetExtMDTMSupported(); }
	}
	
	protected bool ExtMFMTSupported
	{
		get { return GetExtMFMTSupported(); }
	}
	
	protected bool ExtSIZESupported
	{
		get { return GetExtSIZESupported(); }
	}
	
	protected bool ExtRESTSupported
	{
		get { return GetExtRESTSupported(); }
	}
	
	protected bool ExtXCRCSupported
	{
		get { return GetExtXCRCSupported(); }
	}
	
	protected bool ExtXMD5Supported
	{
		get { return GetExtXMD5Supported(); }
	}
	
	protected bool ExtXSHA1Supported
	{
		get { return GetExtXSHA1Supported(); }
	}
	
	protected bool ExtOPTSUTF8Supported
	{
		get { return GetExtOPTSUTF8Supported(); }
	}
	
	protected bool ExtHOSTSupported
	{
		get { return GetExtHOSTSupported(); }
	}
	
	protected byte[] LocalNewLineConvention
	{
		get { return GetLocalNewLineConvention(); }
		set { SetLocalNewLineConvention(value); }
	}
	
	protected int AuthCmd
	{
		get { return GetAuthCmd(); }
		set { SetAuthCmd(value); }
	}
	
	protected string AccountInfo
	{
		get { return GetAccountInfo(); }
		set { SetAccountInfo(value); }
	}
	
	protected bool ModeZ
	{
		get { return GetModeZ(); }
		set { SetModeZ(value); }
	}
	
	protected int FTPBufferSize
	{
		get { return GetFTPBufferSize(); }
		set { SetFTPBufferSize(value); }
	}
	
	protected int FTPTextBufferSize
	{
		get { return GetFTPTextBufferSize(); }
		set { SetFTPTextBufferSize(value); }
	}
	
	protected int ListenTimeout
	{
		get { return GetListenTimeout(); }
		set { SetListenTimeout(value); }
	}
	
	protected int TransferTimeout
	{
		get { return GetTransferTimeout(); }
		set { SetTransferTimeout(value); }
	}
	
	protected int ConcurrentConnections
	{
		get { return GetConcurrentConnections(); }
		set { SetConcurrentConnections(value); }
	}
	
	protected long MinSizeForConcurrentDownload
	{
		get { return GetMinSizeForConcurrentDownload(); }
		set { SetMinSizeForConcurrentDownload(value); }
	}
	
	protected int Options
	{
		get { return GetOptions(); }
		set { SetOptions(value); }
	}
	
	protected bool UseProxySettingsForDataChannel
	{
		get { return GetUseProxySettingsForDataChannel(); }
		set { SetUseProxySettingsForDataChannel(value); }
	}
	
	protected string TempPath
	{
		get { return GetTempPath(); }
		set { SetTempPath(value); }
	}
	
	protected bool CloseQuietly
	{
		get { return GetCloseQuietly(); }
		set { SetCloseQuietly(value); }
	}
	
	/// <summary>
	/// Event handlers are wired before any settings exist, and passive mode is on by default.
	/// restartAt starts at -1, meaning no restart offset.
	/// </summary>
	public SBFTPClient(object owner, object context) : base(owner, context)
	{
		// Any other owner type leaves component null, which silences the owner events.
		if (owner is FTPClient)
		{
			component = (FTPClient)owner;
		}
		client = new SBSimpleFTPS.TElSimpleFTPSClient();
		// Handlers are attached before PassiveMode and the settings are set, so the client can
		// raise events into them from this point on.
		client.OnSSLError += new SBUtils.TSBErrorEvent(HandleSSLError);
		client.OnProgress += new SBTypes.TSBProgressEvent(HandleProgress);
		client.OnControlSendAsString += new SBSimpleFTPS.TSBFTPSTextDataAsStringEvent(HandleControlSend);
		client.OnControlReceiveAsString += new SBSimpleFTPS.TSBFTPSTextDataAsStringEvent(HandleControlReceive);
		client.OnTextDataLineAsString += new SBSimpleFTPS.TSBFTPSTextDataAsStringEvent(HandleTextDataLine);
		client.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(HandleCertificateValidate);
		client.OnCertificateNeededEx += new SBSSLClient.TSBCertificateNeededExEvent(HandleCertificateNeeded);
		client.OnKeyNeeded += new SBSSLClient.TSBClientKeyNeededEvent(HandleKeyNeeded);
		client.OnFileOperation += new SBSimpleFTPS.TSBFTPFileOperationEvent(HandleFileOperation);
		client.OnFileOperationResult += new SBSimpleFTPS.TSBFTPFileOperationResultEvent(HandleFileOperationResult);
		client.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(HandleCertValidatorPrepared);
		client.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(HandleCertValidatorFinished);
		client.PassiveMode = true;
		proxySettings = new SBProxySettings();
		socketSettings = new SBSocketSettings();
		tlsSettings = new SBTLSSettings();
		// The hooks object receives the same settings instances the component exposes through its
		// getters.
		validationHooks = new SBValidationHooks(socketSettings, proxySettings, tlsSettings);
		extendedSettings = new SBExtendedSettings();
		connectionInfo = new SBConnectionInfo();
		// Byte counters are read live from the client through getters instead of being copied, so
		// they stay current during a session.
		connectionInfo.SetBytesSentGetter(new SBCounterGetter(GetTotalBytesSent));
		connectionInfo.SetBytesReceivedGetter(new SBCounterGetter(GetTotalBytesReceived));
		dataConnectionInfo = new SBConnectionInfo();
		dataConnectionInfo.SetBytesSentGetter(new SBCounterGetter(GetTotalDataBytesSent));
		dataConnectionInfo.SetBytesReceivedGetter(new SBCounterGetter(GetTotalDataBytesReceived));
		ownKnownCertificates = new SBCertificateList();
		ownTrustedCertificates = new SBCertificateList();
		ownBlockedCertificates = new SBCertificateList();
		ownKnownCRLs = new SBCRLList();
		ownKnownOCSPs = new SBOCSPResponseList();
		ownClientCertificates = new SBCertificateList();
		// Each public list starts as an alias of its own list, so the getters return empty,
		// non-null lists until a setter is given null.
		knownCertificates = ownKnownCertificates;
		trustedCertificates = ownTrustedCertificates;
		blockedCertificates = ownBlockedCertificates;
		knownCRLs = ownKnownCRLs;
		knownOCSPs = ownKnownOCSPs;
		clientCertificates = ownClientCertificates;
		serverCertificates = new SBCertificateList();
		// The storages are created with no owning component.
		knownCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		trustedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		blockedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		crlStorage = new SBCRLStorage.TElMemoryCRLStorage();
		ocspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
		clientCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		transferMode = SBTypes.TSBFileTransferMode.ftmOverwrite;
		copyMode = SBTypes.TSBFileCopyMode.fcmCopy;
		caseSensitive = false;
		caseConversion = SBTypes.TSBCaseConversion.sccNone;
		recursive = false;
		restartAt = -1L;
		maskDirectory = "";
		maskFileName = "";
		tempPath = "";
		closeQuietly = false;
		SBLibraryInfo.GetInstance().Register();
	}
	
	/// <summary>
	/// The client is released first so it cannot raise events into handlers whose storages are
	/// already gone.
	/// </summary>
	public override void Destroy()
	{
		object temp = client;
		SBHelpers.FreeAndNil(ref temp);
		client = (SBSimpleFTPS.TElSimpleFTPSClient)temp;
		// Settings and connection info are released next, then the user lists, and the storages
		// last.
		temp = proxySettings;
		SBHelpers.FreeAndNil(ref temp);
		proxySettings = (SBProxySettings)temp;
		temp = socketSettings;
		SBHelpers.FreeAndNil(ref temp);
		socketSettings = (SBSocketSettings)temp;
		temp = tlsSettings;
		SBHelpers.FreeAndNil(ref temp);
		tlsSettings = (SBTLSSettings)temp;
		temp = validationHooks;
		SBHelpers.FreeAndNil(ref temp);
		validationHooks = (SBValidationHooks)temp;
		temp = connectionInfo;
		SBHelpers.FreeAndNil(ref temp);
		connectionInfo = (SBConnectionInfo)temp;
		temp = dataConnectionInfo;
		SBHelpers.FreeAndNil(ref temp);
		dataConnectionInfo = (SBConnectionInfo)temp;
		temp = ownKnownCertificates;
		SBHelpers.FreeAndNil(ref temp);
		ownKnownCertificates = (SBCertificateList)temp;
		temp = ownTrustedCertificates;
		SBHelpers.FreeAndNil(ref temp);
		ownTrustedCertificates = (SBCertificateList)temp;
		temp = ownBlockedCertificates;
		SBHelpers.FreeAndNil(ref temp);
		ownBlockedCertificates = (SBCertificateList)temp;
		temp = ownKnownCRLs;
		SBHelpers.FreeAndNil(ref temp);
		ownKnownCRLs = (SBCRLList)temp;
		temp = ownKnownOCSPs;
		SBHelpers.FreeAndNil(ref temp);
		ownKnownOCSPs = (SBOCSPResponseList)temp;
		temp = ownClientCertificates;
		SBHelpers.FreeAndNil(ref temp);
		ownClientCertificates = (SBCertificateList)temp;
		temp = serverCertificates;
		SBHelpers.FreeAndNil(ref temp);
		serverCertificates = (SBCertificateList)temp;
		temp = extendedSettings;
		SBHelpers.FreeAndNil(ref temp);
		extendedSettings = (SBExtendedSettings)temp;
		temp = knownCertStorage;
		SBHelpers.FreeAndNil(ref temp);
		knownCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)temp;
		temp = trustedCertStorage;
		SBHelpers.FreeAndNil(ref temp);
		trustedCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)temp;
		temp = blockedCertStorage;
		SBHelpers.FreeAndNil(ref temp);
		blockedCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)temp;
		temp = crlStorage;
		SBHelpers.FreeAndNil(ref temp);
		crlStorage = (SBCRLStorage.TElMemoryCRLStorage)temp;
		temp = ocspStorage;
		SBHelpers.FreeAndNil(ref temp);
		ocspStorage = (SBOCSPStorage.TElOCSPResponseStorage)temp;
		temp = clientCertStorage;
		SBHelpers.FreeAndNil(ref temp);
		clientCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)temp;
		// The base class is torn down only after every field here has been released.
		base.Destroy();
	}
	
	[SBMethod("Connect")]
	public void Connect(string address, int port)
	{
		// Both the address and the connection state are checked before any setting is pushed to
		// the client.
		if (SBStrUtils.__Global.StringIsEmpty(address))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "No address specified");
		}
		// Connecting again while active raises, so Disconnect must come first.
		if (client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The component is already connected");
		}
		// TLS settings are applied on every Connect, so changes made between sessions take effect
		// at the next connection.
		client.Configure(tlsSettings.GetConfiguration());
		// The suite and curve lists are written after Configure, so their values are the last ones
		// set. Priorities restart at 10000 on each call.
		ApplyCipherSuites(tlsSettings.GetCipherSuites());
		ApplyEllipticCurves(tlsSettings.GetECCurves());
		client.Versions = tlsSettings.GetVersions();
		client.UseSSLSessionResumption = tlsSettings.GetSessionResumption();
		client.UseExtendedMasterSecret = tlsSettings.GetExtendedMasterSecret();
		client.SSLOptions = tlsSettings.GetSSLOptions();
		client.RenegotiationAttackPreventionMode = tlsSettings.GetRenegotiationAttackPreventionMode();
		// The value set here is read later by HandleCertValidatorFinished to decide whether to ask
		// the owner.
		client.AutoValidateCertificates = tlsSettings.GetAutoValidateCertificates();
		// TLS modes 0 and 1 and unknown values all mean plain FTP; 2 is explicit TLS and 3 is
		// implicit TLS.
		int tlsMode = tlsSettings.GetTLSMode();
		switch (tlsMode)
		{
			case 0:
				client.UseSSL = false;
				break;
			case 1:
				client.UseSSL = false;
				break;
			case 3:
				client.UseSSL = true;
				client.SSLMode = SBSSLCommon.TSBSSLMode.smImplicit;
				break;
			case 2:
				client.UseSSL = true;
				client.SSLMode = SBSSLCommon.TSBSSLMode.smExplicit;
				break;
			default:
				client.UseSSL = false;
				break;
		}
		client.Address = address;
		// Port 0 selects the default: 990 for implicit TLS, otherwise 21.
		if (port == 0)
		{
			// Example: port 0 with TLS mode 3 gives 990, while mode 2 or plain FTP gives 21.
			if (client.UseSSL)
			{
				if (client.SSLMode == SBSSLCommon.TSBSSLMode.smImplicit)
				{
					client.Port = 990;
				}
				else
				{
					client.Port = 21;
				}
			}
			else
			{
				client.Port = 21;
			}
		}
		else
		{
			client.Port = port;
		}
		int proxyType = proxySettings.GetProxyType();
		switch (proxyType)
		{
			// Proxy types 1 and 2 both use SOCKS; type 2 selects SocksVersion 1 and type 1 selects
			// 0. Authentication is turned on only when a username is given.
			case 1:
			case 2:
				// UseSocks follows GetUseProxy, so type 1 or 2 with that flag off writes the SOCKS
				// fields but leaves SOCKS unused.
				client.UseSocks = proxySettings.GetUseProxy();
				client.SocksUserCode = proxySettings.GetUsername();
				client.SocksPassword = proxySettings.GetPassword();
				client.SocksServer = proxySettings.GetAddress();
				client.SocksPort = proxySettings.GetPort();
				if (!SBStrUtils.__Global.StringIsEmpty(proxySettings.GetUsername()))
				{
					client.SocksAuthentication = 1;
				}
				else
				{
					client.SocksAuthentication = 0;
				}
				client.SocksUseIPv6 = proxySettings.GetUseIPv6();
				if (proxySettings.GetProxyType() == 2)
				{
					client.SocksVersion = 1;
				}
				else
				{
					client.SocksVersion = 0;
				}
				break;
			case 3:
				// Only the web-tunnel fields are written in this branch, and only the SOCKS fields
				// in the previous one. The other group keeps whatever the client already holds.
				client.WebTunnelUserId = proxySettings.GetUsername();
				client.WebTunnelPassword = proxySettings.GetPassword();
				client.WebTunnelAddress = proxySettings.GetAddress();
				client.WebTunnelPort = proxySettings.GetPort();
				client.WebTunnelRequestHeaders.Text = proxySettings.GetRequestHeaders();
				client.WebTunnelAuthentication = proxySettings.GetAuthentication();
				break;
			case 4:
				// An HTTP proxy (type 4) is refused.
				SBHelpers.RaiseError(ErrorInvalidState, "Cannot use the HTTP proxy server");
				break;
			// With no proxy, every SOCKS and web-tunnel field is reset so values from an earlier
			// connection are not reused.
			default:
				client.UseSocks = false;
				client.SocksUserCode = "";
				client.SocksPassword = "";
				client.SocksServer = "";
				client.SocksPort = 0;
				client.SocksAuthentication = 0;
				client.SocksUseIPv6 = false;
				client.WebTunnelUserId = "";
				client.WebTunnelPassword = "";
				client.WebTunnelAddress = "";
				client.WebTunnelPort = 0;
				client.WebTunnelRequestHeaders.Text = "";
				client.WebTunnelResponseHeaders.Text = "";
				client.WebTunnelAuthentication = 0;
				break;
		}
		// Socket settings are written on every Connect, whatever the proxy type.
		client.SocketTimeout = socketSettings.GetTimeout();
		client.LocalAddress = socketSettings.GetLocalAddress();
		client.LocalPort = socketSettings.GetLocalPort();
		client.IncomingSpeedLimit = socketSettings.GetIncomingSpeedLimit();
		client.OutgoingSpeedLimit = socketSettings.GetOutgoingSpeedLimit();
		client.UseIPv6 = socketSettings.GetUseIPv6();
		// The storages are filled right before Open so that handshake validation sees the current
		// user lists.
		PrepareStorages();
		try
		{
			try
			{
				// A hook exception is caught below, so it also closes the client and is reported
				// as a connection failure.
				InvokeHook(0, "FTPClient.BeforeOpenConnection.FTPClient", (object)client);
				client.Open();
				// Connection info is captured between Open and Login so the TLS details are
				// available even if Login fails.
				connectionInfo.Assign(client.ControlConnectionInfo);
				// Login runs only after the control connection is open and its info has been
				// copied.
				client.Login();
			}
			catch (Exception ex)
			{
				// A failed connect forces the client closed before the error is reported, so
				// Active is false and Connect can be called again.
				client.Close(true);
				SBComponentUtils.HandleException(ex, "Connection failed");
			}
		}
		finally
		{
			// The tunnel response is copied back whether or not the connection succeeded, so a
			// proxy refusal can be inspected.
			if (proxySettings.GetProxyType() == 3)
			{
				proxySettings.SetResponseHeaders(client.WebTunnelResponseHeaders.Text);
				proxySettings.SetResponseBody(client.WebTunnelResponseBody);
			}
			// Copied again after Login, or after a failure, so the info reflects the final state
			// of the control connection.
			connectionInfo.Assign(client.ControlConnectionInfo);
			ClearStorages();
		}
	}
	
	[SBMethod("Disconnect")]
	public void Disconnect()
	{
		// Unlike the other operations, calling this while not connected is silently ignored.
		if (client.Active)
		{
			try
			{
				// closeQuietly decides how the client closes, and a failure here is reported with
				// its own message.
				client.Close(closeQuietly);
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Disconnect failed");
			}
		}
	}
	
	[SBMethod("UploadFile")]
	public void UploadFile(string localFile, string remoteFile)
	{
		// Overwrites on the server, starting at restartAt, and resets it on success.
		DoUploadFile(localFile, remoteFile, false);
	}
	
	[SBMethod("UploadStream")]
	public void UploadStream(Stream localStream, string remoteFile)
	{
		DoUploadStream(localStream, remoteFile, false);
	}
	
	[SBMethod("UploadBytes")]
	public void UploadBytes(byte[] bytes, string remoteFile)
	{
		// The temporary stream is released even when the upload throws.
		Stream stream = SBComponentUtils.BytesToStream(bytes);
		try
		{
			// Bytes take the stream path, so they share its checks, its hook name and its
			// restartAt handling.
			DoUploadStream(stream, remoteFile, false);
		}
		finally
		{
			object temp = stream;
			SBHelpers.FreeAndNil(ref temp);
			stream = (Stream)temp;
		}
	}
	
	[SBMethod("UploadFiles")]
	public void UploadFiles(string localPath, string remoteDir)
	{
		if (SBStrUtils.__Global.StringIsEmpty(localPath))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "Local path is empty");
		}
		if (SBStrUtils.__Global.StringIsEmpty(remoteDir))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote directory is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		// The storages are filled before the local path is split; the split itself looks only at
		// the local file system.
		PrepareStorages();
		try
		{
			// Whether the path is a mask, a single file or a directory is decided before the
			// transfer; a plain path that is neither an existing file nor a mask is uploaded as a
			// whole directory.
			SplitLocalMask(localPath);
			try
			{
				InvokeHook(0, "FTPClient.BeforeUploadFiles.FTPClient", (object)client);
				// The five stored mode fields govern the batch. restartAt plays no part and stays
				// unchanged.
				client.UploadFiles(maskDirectory, maskFileName, remoteDir, transferMode, copyMode, caseSensitive, caseConversion, recursive);
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Failed to upload the files");
			}
		}
		finally
		{
			ClearStorages();
		}
	}
	
	[SBMethod("AppendFile")]
	public void AppendFile(string localFile, string remoteFile)
	{
		// Appends to the end of the remote file; otherwise identical to UploadFile.
		DoUploadFile(localFile, remoteFile, true);
	}
	
	[SBMethod("AppendStream")]
	public void AppendStream(Stream localStream, string remoteFile)
	{
		DoUploadStream(localStream, remoteFile, true);
	}
	
	[SBMethod("AppendBytes")]
	public void AppendBytes(byte[] bytes, string remoteFile)
	{
		// Same stream lifetime as UploadBytes; the append flag is the only difference.
		Stream stream = SBComponentUtils.BytesToStream(bytes);
		try
		{
			DoUploadStream(stream, remoteFile, true);
		}
		finally
		{
			object temp = stream;
			SBHelpers.FreeAndNil(ref temp);
			stream = (Stream)temp;
		}
	}
	
	[SBMethod("DownloadFile")]
	public void DownloadFile(string remoteFile, string localFile)
	{
		if (SBStrUtils.__Global.StringIsEmpty(localFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "Local filename is empty");
		}
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		try
		{
			try
			{
				InvokeHook(0, "FTPClient.BeforeDownloadFile.FTPClient", (object)client);
				// Single-file downloads always overwrite; the TransferMode property applies only
				// to the multi-file calls.
				client.DownloadFile(remoteFile, localFile, SBTypes.TSBFileTransferMode.ftmOverwrite, restartAt);
				restartAt = -1L;
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Failed to download the file");
			}
		}
		finally
		{
			ClearStorages();
		}
	}
	
	[SBMethod("DownloadStream")]
	public void DownloadStream(string remoteFile, Stream localStream)
	{
		if (localStream == null)
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "No local stream has been provided");
		}
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		try
		{
			try
			{
				// Stream downloads reuse the BeforeDownloadFile hook name, as DownloadBytes does.
				InvokeHook(0, "FTPClient.BeforeDownloadFile.FTPClient", (object)client);
				client.DownloadStream(remoteFile, localStream, SBTypes.TSBFileTransferMode.ftmOverwrite, restartAt);
				restartAt = -1L;
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Failed to download the file");
			}
		}
		finally
		{
			ClearStorages();
		}
	}
	
	[SBMethod("DownloadBytes")]
	public byte[] DownloadBytes(string remoteFile)
	{
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		Stream stream;
		byte[] result = default;
		try
		{
			// The memory stream is released in an inner finally, before the storages are cleared.
			stream = new MemoryStream();
			try
			{
				try
				{
					InvokeHook(0, "FTPClient.BeforeDownloadFile.FTPClient", (object)client);
					client.DownloadStream(remoteFile, stream, SBTypes.TSBFileTransferMode.ftmOverwrite, restartAt);
					// The bytes are taken before restartAt is reset; if the download throws, the
					// result stays null.
					result = SBComponentUtils.StreamToBytes(stream);
					restartAt = -1L;
				}
				catch (Exception ex)
				{
					SBComponentUtils.HandleException(ex, "Failed to download the file");
				}
			}
			finally
			{
				object temp = stream;
				SBHelpers.FreeAndNil(ref temp);
				stream = (Stream)temp;
			}
		}
		finally
		{
			ClearStorages();
		}
		return result;
	}
	
	[SBMethod("DownloadFiles")]
	public void DownloadFiles(string remotePath, string localDir)
	{
		if (SBStrUtils.__Global.StringIsEmpty(localDir))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "Local directory name is empty");
		}
		if (SBStrUtils.__Global.StringIsEmpty(remotePath))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote path is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		try
		{
			// The remote mask check issues an MLST request, so it runs only after the connection
			// check.
			SplitRemoteMask(remotePath);
			try
			{
				InvokeHook(0, "FTPClient.BeforeDownloadFiles.FTPClient", (object)client);
				// Uses the same five mode fields as UploadFiles, with the remote directory and
				// mask from the split.
				client.DownloadFiles(maskDirectory, maskFileName, localDir, transferMode, copyMode, caseSensitive, caseConversion, recursive);
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Failed to download the files");
			}
		}
		finally
		{
			ClearStorages();
		}
	}
	
	[SBMethod("ChangeDir")]
	public void ChangeDir(string remoteDir)
	{
		// There is no empty-name check and no storage preparation here; the directory goes to Cwd
		// as given.
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeChangeDir.FTPClient", (object)client);
			client.Cwd(remoteDir);
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("DeleteFile")]
	public void DeleteFile(string remoteFile)
	{
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeDeleteFile.FTPClient", (object)client);
			// Runs without PrepareStorages, like the other simple commands that follow.
			client.Delete(remoteFile);
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("DeleteDir")]
	public void DeleteDir(string remoteDir)
	{
		if (SBStrUtils.__Global.StringIsEmpty(remoteDir))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote directory is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeDeleteDir.FTPClient", (object)client);
			client.RemoveDir(remoteDir);
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("GetCurrentDir")]
	public string GetCurrentDir()
	{
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		// Stays null when the request throws and HandleException returns.
		string result = default;
		try
		{
			InvokeHook(0, "FTPClient.BeforeGetCurrentDir.FTPClient", (object)client);
			result = client.GetCurrentDir();
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
		return result;
	}
	
	[SBMethod("DirExists")]
	public bool DirExists(string remoteDir)
	{
		if (SBStrUtils.__Global.StringIsEmpty(remoteDir))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote directory is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		// Reads false when the request throws and HandleException returns.
		bool result = default;
		try
		{
			try
			{
				InvokeHook(0, "FTPClient.BeforeDirExists.FTPClient", (object)client);
				result = client.DirectoryExists(remoteDir);
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Operation failed");
			}
		}
		finally
		{
			ClearStorages();
		}
		return result;
	}
	
	[SBMethod("FileExists")]
	public bool FileExists(string remoteFile)
	{
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		bool result = default;
		try
		{
			try
			{
				InvokeHook(0, "FTPClient.BeforeFileExists.FTPClient", (object)client);
				result = client.FileExists(remoteFile);
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Operation failed");
			}
		}
		finally
		{
			ClearStorages();
		}
		return result;
	}
	
	[SBMethod("GetFileSize")]
	public long GetFileSize(string remoteFile)
	{
		if (SBStrUtils.__Global.StringIsEmpty(remoteFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote filename is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		// Reads 0 when the request throws and HandleException returns.
		long result = default;
		try
		{
			try
			{
				InvokeHook(0, "FTPClient.BeforeGetFileSize.FTPClient", (object)client);
				result = client.GetFileSize(remoteFile);
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Operation failed");
			}
		}
		finally
		{
			ClearStorages();
		}
		return result;
	}
	
	[SBMethod("ListDir")]
	public string ListDir(bool includeFiles, bool includeDirectories)
	{
		int i;
		SBLists.ArrayList entries;
		SBSimpleFTPS.TElFTPFileInfo info;
		// Starts empty, so a directory with no matching entries yields an empty string. Example:
		// entries a and b give a, then CRLF, then b.
		string result = "";
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		PrepareStorages();
		entries = new SBLists.ArrayList();
		object temp;
		try
		{
			try
			{
				InvokeHook(0, "FTPClient.BeforeListDirectory.FTPClient", (object)client);
				// Lists the current remote directory with mask "*", not recursively. The result
				// joins names with CRLF and has no trailing separator.
				client.ListDirectory("", entries, "*", false, includeFiles, includeDirectories);
				// Names are appended and ListEntry fires in the same pass, so the owner sees
				// entries in listing order while the text result is still being built.
				for (i = 0; i < entries.Count; i++)
				{
					info = entries[i] as SBSimpleFTPS.TElFTPFileInfo;
					result += info.Name;
					if (i < entries.Count - 1)
					{
						result += "\r\n";
					}
					if (component != null)
					{
						// currentListEntry exists only while the ListEntry event runs and is freed
						// right after, so GetCurrentListEntry is meaningful only inside that
						// handler.
						currentListEntry = new SBFTPListEntry(info.Name, info.Path, info.Size, info.FileType, info.FileDate, info.EntryFormat, info.RawData);
						try
						{
							component.FireListEntry(currentListEntry.GetEntryInfo());
						}
						finally
						{
							temp = currentListEntry;
							SBHelpers.FreeAndNil(ref temp);
							currentListEntry = (SBFTPListEntry)temp;
						}
					}
				}
			}
			catch (Exception ex)
			{
				SBComponentUtils.HandleException(ex, "Operation failed");
			}
		}
		finally
		{
			// The entry list is released together with the storages, on success or failure.
			temp = entries;
			SBHelpers.FreeAndNil(ref temp);
			entries = (SBLists.ArrayList)temp;
			ClearStorages();
		}
		return result;
	}
	
	[SBMethod("MakeDir")]
	public void MakeDir(string remoteDir)
	{
		if (SBStrUtils.__Global.StringIsEmpty(remoteDir))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The remote directory is empty");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeMakeDir.FTPClient", (object)client);
			// The directory name is passed to the client as given.
			client.MakeDir(remoteDir);
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("Abort")]
	public void Abort()
	{
		// Abort requires an active connection, as the other commands do.
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeAbort.FTPClient", (object)client);
			client.Abort();
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("Acct")]
	public void Acct(string accountInfo)
	{
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeAcct.FTPClient", (object)client);
			// Sends the given account text; the AccountInfo property is not used here.
			client.Acct(accountInfo);
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("ClearCommandChannel")]
	public void ClearCommandChannel(bool gracefulSSLClosure)
	{
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeClearCommandChannel.FTPClient", (object)client);
			client.ClearCommandChannel(gracefulSSLClosure);
		}
		catch (Exception ex)
		{
			// Unlike the other operations, the exception is handled without a message text.
			SBComponentUtils.HandleException(ex);
		}
	}
	
	[SBMethod("Noop")]
	public void Noop()
	{
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeNoop.FTPClient", (object)client);
			client.NOOP();
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("Rename")]
	public void Rename(string sourceFile, string destFile)
	{
		// Both names are checked before the connection.
		if (SBStrUtils.__Global.StringIsEmpty(sourceFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The source filename is empty");
		}
		if (SBStrUtils.__Global.StringIsEmpty(destFile))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "The destination filename is not set");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		try
		{
			InvokeHook(0, "FTPClient.BeforeRenameFile.FTPClient", (object)client);
			client.Rename(sourceFile, destFile);
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
	}
	
	[SBMethod("SendCommand")]
	public int SendCommand(string command)
	{
		if (SBStrUtils.__Global.StringIsEmpty(command))
		{
			SBHelpers.RaiseError(ErrorInvalidInput, "No command was supplied");
		}
		if (!client.Active)
		{
			SBHelpers.RaiseError(ErrorConnectionState, "The client is not connected");
		}
		int result = default;
		try
		{
			InvokeHook(0, "FTPClient.BeforeSendCommand.FTPClient", (object)client);
			// Returns the server reply code for the command; it is 0 when the command failed and
			// the exception was handled.
			result = client.SendCmd(command, new short[0]);
		}
		catch (Exception ex)
		{
			SBComponentUtils.HandleException(ex, "Operation failed");
		}
		return result;
	}
}
}
