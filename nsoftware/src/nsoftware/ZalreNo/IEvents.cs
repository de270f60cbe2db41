/*
 * Declares callback contracts. Every member of every interface here is a void method whose name
 * starts with Fire, so a handler can never answer through a return value. Plain string, int, long
 * and bool parameters only carry values to the handler. string[], bool[] and int[] parameters such
 * as Password, Cancel, Accept, Action or OperationStatus are array references shared with the
 * caller, so anything a handler writes into an element is visible to the caller once the call
 * returns. Four interfaces inherit from another, and several groups declare identical member sets
 * while staying distinct types. The types impose no order on the calls.
 */
using System;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// sbx200a0, sbx200a8 and sbx200bb declare the same three members with the same signatures, but
	/// they are distinct types: a class can be used as one of them only if it names that interface
	/// in its base list.
	/// </summary>
	public interface sbx200a0 {
		/// <summary>
		/// NeededFor is a plain string the handler can only read. Password and Cancel are arrays,
		/// so the handler answers by writing into their elements, since the method itself returns
		/// void.
		/// </summary>
		void FirePasswordNeeded(string NeededFor, string[] Password, bool[] Cancel);
		/// <summary>
		/// The error report carries only an int code and a text description and has no writable
		/// parameter, so the handler cannot change the caller's next step through this call.
		/// </summary>
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// Every interface in this namespace declares or inherits FireNotification with these two
		/// string parameters, which makes it the one member whose signature is the same everywhere.
		/// </summary>
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200a2 pairs Before and completed members for CRL, CA certificate and OCSP downloads and
	/// for certificate processing and validation. Apart from FireTLSCertValidate, none of its
	/// members takes an array, so for these steps the handler observes and returns nothing.
	/// </summary>
	public interface sbx200a2 {
		/// <summary>
		/// Certificates are passed here as strings, not as the byte arrays that
		/// FireStoreCertificate takes elsewhere, so the handler receives whatever string form the
		/// caller produced.
		/// </summary>
		void FireCRLNeeded(string Cert, string CACert);
		void FireCACertificateNeeded(string Cert);
		void FireBeforeCRLDownload(string Cert, string CACert, string Location);
		void FireCRLDownloaded(string Cert, string CACert, string Location);
		void FireBeforeCACertificateDownload(string Cert, string Location);
		void FireCACertificateDownloaded(string Cert, string Location);
		void FireBeforeOCSPDownload(string Cert, string CACert, string Location);
		void FireOCSPDownloaded(string Cert, string CACert, string Location);
		/// <summary>
		/// Validity and ValidationDetails are plain ints without an attribute, so nothing in the
		/// signature states their meaning. The Before and After processing members share one
		/// parameter list.
		/// </summary>
		void FireBeforeCertificateProcessing(string Cert, int Validity, int ValidationDetails);
		void FireAfterCertificateProcessing(string Cert, int Validity, int ValidationDetails);
		void FireBeforeCertificateValidation(string Cert, string CACert);
		void FireAfterCertificateValidation(string Cert, string CACert, int Validity, int ValidationDetails);
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
		/// <summary>
		/// ServerHostname and ServerIP are read-only inputs. Accept is an array, so the handler's
		/// decision is whatever it writes into Accept before returning; if it writes nothing, the
		/// caller's own value stays.
		/// </summary>
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	/// <summary>
	/// sbx200a4, sbx200ci and sbx200dc declare the same three members. sbx200dc is also the base of
	/// sbx200de, which adds storage and TLS members.
	/// </summary>
	public interface sbx200a4 {
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// OperationId, HashAlgorithm, Pars and Data all go to the handler as strings, and
		/// SignedData is the string array it writes its result into. Both the input to sign and the
		/// result therefore cross this call as strings, and the signature fixes no encoding for
		/// them.
		/// </summary>
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200a8 {
		void FirePasswordNeeded(string NeededFor, string[] Password, bool[] Cancel);
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200ag combines signature, timestamp and chain validation members with certificate, CRL
	/// and OCSP storage and retrieval members and a file extraction member.
	/// </summary>
	public interface sbx200ag {
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// The signer is identified by IssuerRDN, SerialNumber and SubjectKeyID, with CertFound as
		/// a read-only bool. ValidateSig and ValidateChain are arrays, so values the handler writes
		/// into them reach the caller after the call.
		/// </summary>
		void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSig, bool[] ValidateChain);
		/// <summary>
		/// The sbx200ht attribute only attaches metadata with the string argument to
		/// ValidationResult. The parameter is still a plain int, and the attribute does not change
		/// how the method is called or implemented.
		/// </summary>
		void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, [sbx200ht("SignatureValidity")] int ValidationResult);
		void FireChainValidated(string SubjectRDN, int ValidationResult, int ValidationDetails);
		void FireTimestampFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
		/// <summary>
		/// Time arrives as a string, not a DateTime. The method carries two separate results:
		/// ValidationResult, tagged SignatureValidity, and ChainValidationResult with
		/// ChainValidationDetails, tagged ChainValidity.
		/// </summary>
		void FireTimestampValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, [sbx200ht("SignatureValidity")] int ValidationResult, [sbx200ht("ChainValidity")] int ChainValidationResult, int ChainValidationDetails);
		/// <summary>
		/// Cert goes to the handler as bytes, and URI is a string array, so the handler can pass a
		/// location back by writing into URI.
		/// </summary>
		void FireStoreCertificate(byte[] Cert, string[] URI);
		void FireStoreCRL(byte[] CRL, string[] URI);
		void FireStoreOCSPResponse(byte[] CRL, string[] URI);
		/// <summary>
		/// The Retrieve members take only a URI string and return void, so the call offers the
		/// handler no parameter through which to pass retrieved data back.
		/// </summary>
		void FireRetrieveCertificate(string URI);
		void FireRetrieveCRL(string URI);
		void FireRetrieveOCSPResponse(string URI);
		/// <summary>
		/// FileSize is a long and ModDate a string. DestFile is an array, so the handler can supply
		/// a destination by writing into it. sbx200d8 declares a member with the same name that
		/// takes only Filename and Timestamp and has no writable parameter.
		/// </summary>
		void FireFileExtractionStart(string Filename, long FileSize, string ModDate, string[] DestFile);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	/// <summary>
	/// sbx200al holds start, external signing and TLS members alongside the usual error and
	/// notification members.
	/// </summary>
	public interface sbx200al {
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// SpecifiedChecksum and ActualChecksum are passed side by side as ints and Signed as a
		/// bool, all read-only. Cancel is the one value the handler can write back.
		/// </summary>
		void FireStart(int SpecifiedChecksum, int ActualChecksum, bool Signed, bool[] Cancel);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	public interface sbx200an {
		void FireChainValidated(string SubjectRDN, int ValidationResult, int ValidationDetails);
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// Unlike the same member in sbx200ag, ValidationResult carries no sbx200ht attribute here,
		/// so code that reads parameter attributes by reflection finds none on it.
		/// </summary>
		void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, int ValidationResult);
		void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSig, bool[] ValidateChain);
		void FireTimestampFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSig, bool[] ValidateChain);
		void FireTimestampValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, [sbx200ht("SignatureValidity")] int ValidationResult, [sbx200ht("ChainValidity")] int ChainValidationResult, int ChainValidationDetails);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	/// <summary>
	/// sbx200ar and sbx200b7 declare identical members: the three of sbx200a4 plus
	/// FireTLSCertValidate.
	/// </summary>
	public interface sbx200ar {
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	public interface sbx200av {
		void FireError(int ErrorCode, string Description);
		void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSig, bool[] ValidateChain);
		void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, int ValidationResult);
		void FireChainValidated(string SubjectRDN, int ValidationResult, int ValidationDetails);
		/// <summary>
		/// Countersignatures get their own found and validated pair with the same parameter shapes
		/// as the signature pair above, so a handler can tell the two apart only by which method
		/// was called.
		/// </summary>
		void FireCountersignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
		void FireCountersignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, int ValidationResult);
		/// <summary>
		/// The first writable flag is named ValidateTimestamp here. Its position and type, bool[],
		/// match the other TimestampFound declarations, and parameter names play no part when a
		/// class implements the interface.
		/// </summary>
		void FireTimestampFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateTimestamp, bool[] ValidateChain);
		void FireTimestampValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, [sbx200ht("SignatureValidity")] int ValidationResult, [sbx200ht("ChainValidity")] int ChainValidationResult, int ChainValidationDetails);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	public interface sbx200ax {
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		/// <summary>
		/// This FirePasswordNeeded has no NeededFor argument, so unlike sbx200a0's version the call
		/// does not tell the handler which item the password is for.
		/// </summary>
		void FirePasswordNeeded(string[] Password, bool[] Cancel);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200b0 reports commands, replies, progress and mailbox status and asks for certificate
	/// validation.
	/// </summary>
	public interface sbx200b0 {
		/// <summary>
		/// FireBeforeAuth takes no arguments and returns nothing, so the handler can only observe
		/// that this point was reached.
		/// </summary>
		void FireBeforeAuth();
		void FireCertificateValidate(string Address, bool[] Accept);
		void FireCommand(string Cmd);
		/// <summary>
		/// Cmd is passed again with Data, here and in FireCommandReplyData, so the handler can
		/// match data to its command without keeping its own state.
		/// </summary>
		void FireCommandData(string Cmd, string Data);
		void FireCommandReply(string Cmd, string Reply);
		void FireCommandReplyData(string Cmd, string Data);
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// All five counters and identifiers arrive as int values and none is writable, so this
		/// member only reports.
		/// </summary>
		void FireMailboxStatus(string Name, int TotalMessages, int RecentMessages, int UnseenMessages, int NextUID, int UIDValidity);
		/// <summary>
		/// Total comes before Current, both long, and Cancel is writable. sbx200d8 and sbx200eb
		/// reverse that order.
		/// </summary>
		void FireProgress(long Total, long Current, bool[] Cancel);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200b7 {
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	public interface sbx200bb {
		void FirePasswordNeeded(string NeededFor, string[] Password, bool[] Cancel);
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200be serves certificate selection, password and key secret requests, received parameters
	/// and sign requests.
	/// </summary>
	public interface sbx200be {
		/// <summary>
		/// Every parameter is a string array, so each one can carry values both to and from the
		/// handler. The signature does not say which elements the caller reads afterwards.
		/// </summary>
		void FireSelectCert(string[] CN, string[] KeyID, string[] KeyUsage, string[] Fingerprint, string[] StoreType);
		/// <summary>
		/// This variant adds an ID string after NeededFor, so its parameter list differs from
		/// sbx200a0's and one method cannot implement both.
		/// </summary>
		void FirePasswordNeeded(string NeededFor, string ID, string[] Password, bool[] Cancel);
		void FireKeySecretNeeded(string KeyID, string[] KeySecret);
		void FireParameterReceived(string Name, string Value);
		void FireCustomParametersReceived(string Value);
		/// <summary>
		/// Hash and Username are inputs and Allow is writable. FireSignRequestCompleted repeats
		/// Hash and Username and adds Signature as bytes, so a handler can correlate the two calls
		/// by those values.
		/// </summary>
		void FireSignRequest(byte[] Hash, string Username, bool[] Allow);
		void FireSignRequestCompleted(byte[] Hash, string Username, byte[] Signature);
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200bg {
		void FireError(int ErrorCode, string Description);
		void FireProgress(long Total, long Current, bool[] Cancel);
		void FireControlSend(string TextLine);
		void FireControlReceive(string TextLine);
		void FireCertificateValidate(string Address, bool[] Accept);
		void FireListEntry(string Filename);
		void FireTextDataLine(string TextLine);
		/// <summary>
		/// Operation is an int code and both paths are read-only. Skip and Cancel are separate
		/// writable arrays, which gives the handler two distinct answers per call.
		/// FireFileOperationResult then passes ErrorCode and Comment for the same Operation and
		/// paths.
		/// </summary>
		void FireFileOperation(int Operation, string RemotePath, string LocalPath, bool[] Skip, bool[] Cancel);
		void FireFileOperationResult(int Operation, string RemotePath, string LocalPath, int ErrorCode, string Comment, bool[] Cancel);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200bk has the largest member set here. For file system actions it has Before, plain and
	/// After members keyed by a long connection id. The Before and After forms pass paths as plain
	/// strings, with int[] Action or int[] OperationStatus for the handler's answer.
	/// </summary>
	public interface sbx200bk {
		void FireError(int ErrorCode, string Description);
		void FireAccept(string RemoteAddress, int RemotePort, bool[] Accept);
		void FireConnect(long ConnectionID, string RemoteAddress, int RemotePort);
		void FireAuthAttempt(long ConnectionID, string Username, string Password, bool[] Allow);
		void FireCommandReceived(long ConnectionID, string Command, string Parameters, bool[] Ignore);
		void FireCommandProcessed(long ConnectionID, string CurrentDirectory, string Command, int ReplyCode);
		/// <summary>
		/// Code and Reply are writable arrays while Command is a plain string, so a handler can
		/// replace the reply code and text but cannot change the command through this call.
		/// </summary>
		void FireBeforeSendReply(long ConnectionID, int[] Code, string[] Reply, string Command);
		void FireDisconnect(long ConnectionID);
		void FireBeforeCreateDirectory(long ConnectionID, string Directory, int[] Action);
		void FireBeforeChangeDirectory(long ConnectionID, string Directory, int[] Action);
		void FireBeforeUploadFile(long ConnectionID, string Path, long RestartAt, bool Append, int[] Action);
		void FireBeforeDownloadFile(long ConnectionID, string Path, long RestartAt, int[] Action);
		void FireBeforeRemoveDirectory(long ConnectionID, string Directory, int[] Action);
		void FireBeforeRemoveFile(long ConnectionID, string Path, int[] Action);
		void FireBeforeRenameFile(long ConnectionID, string OldPath, string NewPath, int[] Action);
		void FireBeforeFind(long ConnectionID, string Directory, int[] Action);
		void FireBeforeRequestAttributes(long ConnectionID, string Path, int[] Action);
		/// <summary>
		/// Directory is a string array here, unlike the plain string in FireBeforeCreateDirectory
		/// and FireAfterCreateDirectory, so in this member the handler can write back a directory
		/// value along with OperationStatus.
		/// </summary>
		void FireCreateDirectory(long ConnectionID, string[] Directory, int[] OperationStatus);
		void FireChangeDirectory(long ConnectionID, string[] Directory, int[] OperationStatus);
		/// <summary>
		/// RestartAt, a long, and Append, a bool, are read-only and repeat what
		/// FireBeforeUploadFile received, so the handler has them without saving them between the
		/// calls.
		/// </summary>
		void FireUploadFile(long ConnectionId, string Path, long RestartAt, bool Append, int[] OperationStatus);
		void FireDownloadFile(long ConnectionId, string Path, long RestartAt, int[] OperationStatus);
		void FireWriteFile(long ConnectionId, int[] OperationStatus);
		/// <summary>
		/// Size is an int while RestartAt is a long, so a value passed here never exceeds
		/// int.MaxValue, 2,147,483,647. FireWriteFile takes no size at all.
		/// </summary>
		void FireReadFile(long ConnectionId, int Size, int[] OperationStatus);
		void FireTransferCompleted(long ConnectionId, int[] OperationStatus);
		void FireRemoveDirectory(long ConnectionID, string[] Directory, int[] OperationStatus);
		/// <summary>
		/// Path is a plain string here, while FireRemoveDirectory above takes string[] Directory.
		/// OperationStatus is the only writable parameter.
		/// </summary>
		void FireRemoveFile(long ConnectionID, string Path, int[] OperationStatus);
		void FireRenameFile(long ConnectionID, string OldPath, string NewPath, int[] OperationStatus);
		/// <summary>
		/// Only FireFindInit takes a directory. FireFindNext and FireFindClose pass just the
		/// connection id, so a handler that tracks a listing across these calls has to keep that
		/// state per connection itself.
		/// </summary>
		void FireFindInit(long ConnectionId, string[] Directory, int[] OperationStatus);
		void FireFindNext(long ConnectionId, int[] OperationStatus);
		void FireFindClose(long ConnectionId, int[] OperationStatus);
		void FireRequestAttributes(long ConnectionId, string Path, int[] OperationStatus);
		void FireAfterCreateDirectory(long ConnectionID, string Directory, int[] OperationStatus);
		void FireAfterChangeDirectory(long ConnectionID, string Directory, int[] OperationStatus);
		void FireAfterRemoveDirectory(long ConnectionID, string Directory, int[] OperationStatus);
		void FireAfterRemoveFile(long ConnectionID, string Path, int[] OperationStatus);
		void FireAfterRenameFile(long ConnectionID, string OldPath, string NewPath, int[] OperationStatus);
		void FireAfterRequestAttributes(long ConnectionID, string Path, int[] OperationStatus);
		/// <summary>
		/// ConnectionID is a string here, while every other connection id in sbx200bk is a long, so
		/// matching this call to a connection needs a conversion between the two forms.
		/// </summary>
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200bo is one of thirteen interfaces that declare only FireError and FireNotification. The
	/// others are sbx200cl, sbx200cn, sbx200cr, sbx200cv, sbx200cx, sbx200d2, sbx200d5, sbx200da,
	/// sbx200dl, sbx200dn, sbx200du and sbx200eh. None has a parameter a handler could answer
	/// through.
	/// </summary>
	public interface sbx200bo {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200br {
		void FireError(int ErrorCode, string Description);
		void FireHeadersReceived();
		void FireHeadersPrepared();
		void FireProgress(long Total, long Current, bool[] Cancel);
		/// <summary>
		/// OldURL is read-only. NewURL and AllowRedirection are both writable, so a handler can
		/// write a different URL and a flag value in one call.
		/// </summary>
		void FireRedirection(string OldURL, string[] NewURL, bool[] AllowRedirection);
		void FireCertificateValidate(string Address, bool[] Accept);
		void FireCookie(string CookieText);
		/// <summary>
		/// BytesNeeded is a plain int and the method has no array parameter, so the handler gets a
		/// count but nothing in this call lets it hand data over.
		/// </summary>
		void FireDynamicDataNeeded(int BytesNeeded);
		/// <summary>
		/// FireDocumentBegin and FireDocumentEnd take no arguments and carry no data.
		/// </summary>
		void FireDocumentBegin();
		void FireDocumentEnd();
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200bw extends sbx200bx, which C# allows to be declared after it, so an implementer also
	/// supplies the connection-level members of sbx200bx. That includes FireError with a leading
	/// long ConnectionId in place of the int-only form used elsewhere.
	/// </summary>
	public interface sbx200bw : sbx200bx {
		void FireFileError(long ConnectionId, string FileName, int ErrorCode);
		void FireAuthAttempt(long ConnectionId, string Username, string Password, bool[] Allow);
		/// <summary>
		/// The request members pass the connection id and URI with a writable Handled array.
		/// FireCustomRequest also passes HTTPMethod as a string.
		/// </summary>
		void FireGetRequest(long ConnectionId, string URI, bool[] Handled);
		void FirePostRequest(long ConnectionId, string URI, bool[] Handled);
		void FireHeadRequest(long ConnectionId, string URI, bool[] Handled);
		void FirePutRequest(long ConnectionId, string URI, bool[] Handled);
		void FireDeleteRequest(long ConnectionId, string URI, bool[] Handled);
		void FireOptionsRequest(long ConnectionId, string URI, bool[] Handled);
		void FireTraceRequest(long ConnectionId, string URI, bool[] Handled);
		void FirePatchRequest(long ConnectionId, string URI, bool[] Handled);
		/// <summary>
		/// This repeats sbx200bx's FireExternalSign with the same signature. In C# it hides the
		/// inherited member, and a single public method with this signature in an implementing
		/// class serves both.
		/// </summary>
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireCustomRequest(long ConnectionId, string URI, string HTTPMethod, bool[] Handled);
	}
	public interface sbx200bx {
		void FireAccept(string RemoteAddress, int RemotePort, bool[] Accept);
		void FireError(long ConnectionId, int ErrorCode, string Description);
		void FireConnect(long ConnectionId, string RemoteAddress, int Port);
		void FireDisconnect(long ConnectionId);
		void FireTLSEstablished(long ConnectionId);
		/// <summary>
		/// Identity is read-only, while PSK and CipherSuite are writable string arrays, so the
		/// handler answers with both values in one call.
		/// </summary>
		void FireTLSPSK(long ConnectionId, string Identity, string[] PSK, string[] CipherSuite);
		void FireTLSShutdown(long ConnectionId);
		/// <summary>
		/// This form identifies the peer only by ConnectionId, not by the Address string used in
		/// sbx200b0 and others.
		/// </summary>
		void FireCertificateValidate(long ConnectionId, bool[] Accept);
		/// <summary>
		/// Buffer arrives as a byte array, and there is no separate length or offset parameter, so
		/// Buffer.Length is the only size the handler gets.
		/// </summary>
		void FireData(long ConnectionId, byte[] Buffer);
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200c1 {
		void FireError(int ErrorCode, string Description);
		void FireCertificateValidate(string Address, bool[] Accept);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200c5 declares all of sbx200bx's members except FireData, with the same signatures, but
	/// it does not inherit sbx200bx. An sbx200c5 implementation is therefore usable as an sbx200bx
	/// only if its class also names that interface.
	/// </summary>
	public interface sbx200c5 {
		void FireAuthAttempt(long ConnectionId, string Username, string Password, bool[] Allow);
		void FireAccept(string RemoteAddress, int RemotePort, bool[] Accept);
		void FireError(long ConnectionId, int ErrorCode, string Description);
		void FireConnect(long ConnectionId, string RemoteAddress, int Port);
		void FireDisconnect(long ConnectionId);
		void FireTLSEstablished(long ConnectionId);
		void FireTLSPSK(long ConnectionId, string Identity, string[] PSK, string[] CipherSuite);
		void FireTLSShutdown(long ConnectionId);
		void FireCertificateValidate(long ConnectionId, bool[] Accept);
		/// <summary>
		/// HashAlgorithm, IssuerNameHash, IssuerKeyHash and CertificateSerial are read-only inputs.
		/// CertStatus and Reason are int arrays and RevocationTime, ThisUpdate and NextUpdate are
		/// string arrays, all five writable for the handler's answer, with the time values passed
		/// as strings.
		/// </summary>
		void FireStatusRequest(long ConnectionId, string HashAlgorithm, byte[] IssuerNameHash, byte[] IssuerKeyHash, byte[] CertificateSerial, int[] CertStatus, int[] Reason, string[] RevocationTime, string[] ThisUpdate, string[] NextUpdate);
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200c7 {
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// The only parameter is CancelDecryption, so the call gives the handler no way to pass a
		/// password back.
		/// </summary>
		void FireDecryptionPasswordNeeded(bool[] CancelDecryption);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200ca {
		void FireError(int ErrorCode, string Description);
		void FireAuthAttempt(long ConnectionId, string Username, string Password, bool[] Allow);
		void FireRequest(long ConnectionId, string Operation, string Username, bool[] Reject);
		/// <summary>
		/// ObjectType and ObjectState are plain ints passed with UniqueIdentifier, and Remove is
		/// writable.
		/// </summary>
		void FireDestroyAction(long ConnectionId, string UniqueIdentifier, int ObjectType, int ObjectState, bool[] Remove);
		/// <summary>
		/// KeyAlgorithm, KeyLength and DefaultECCurve are all arrays, so a handler can replace each
		/// of these values. FireAfterGenerateKey later passes only the UniqueIdentifier string.
		/// </summary>
		void FireBeforeGenerateKey(long ConnectionId, string[] KeyAlgorithm, int[] KeyLength, string[] DefaultECCurve);
		/// <summary>
		/// FireBeforeGenerateCert takes only the connection id and has no writable parameter, so
		/// unlike the key version it gives the handler nothing to change.
		/// </summary>
		void FireBeforeGenerateCert(long ConnectionId);
		void FireAfterGenerateKey(long ConnectionId, string UniqueIdentifier);
		void FireAfterGenerateCert(long ConnectionId, string UniqueIdentifier);
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cc {
		void FireChainValidated(string SubjectRDN, int ValidationResult, int ValidationDetails);
		/// <summary>
		/// This form identifies the recipient by IssuerRDN, SerialNumber and SubjectKeyID, while
		/// sbx200dp's version takes only bool[] CancelDecryption. The two share a name but not a
		/// signature.
		/// </summary>
		void FireDecryptionInfoNeeded(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID);
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// EncryptedData goes in as a string and Data is the writable string array for the result,
		/// the same shape FireExternalSign uses with SignedData.
		/// </summary>
		void FireExternalDecrypt(string OperationId, string Algorithm, string Pars, string EncryptedData, string[] Data);
		void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
		void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, int ValidationResult);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200ci {
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cl {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cn {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cp {
		/// <summary>
		/// FireRecipientFound has no writable parameter, so it reports a recipient and the
		/// CertFound flag without taking an answer.
		/// </summary>
		void FireRecipientFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound);
		void FireError(int ErrorCode, string Description);
		void FireExternalDecrypt(string OperationId, string Algorithm, string Pars, string EncryptedData, string[] Data);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cr {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200ct {
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cv {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cx {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200cz {
		void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
		void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, int ValidationResult);
		void FireError(int ErrorCode, string Description);
		void FireTimestampFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateTimestamp, bool[] ValidateChain);
		/// <summary>
		/// This is the only FireTimestampValidated here without sbx200ht attributes on its int
		/// results. Its argument order matches the attributed forms.
		/// </summary>
		void FireTimestampValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, int ValidationResult, int ChainValidationResult, int ChainValidationDetails);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200d2 {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200d5 {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200d8 {
		void FireError(int ErrorCode, string Description);
		/// <summary>
		/// KeyIDs arrives as one string, not an array, and IntegrityProtected and PassphraseUsed
		/// are read-only, so this member only reports.
		/// </summary>
		void FireEncryptionInfo(string KeyIDs, bool IntegrityProtected, bool PassphraseUsed);
		void FireFileExtractionStart(string Filename, string Timestamp);
		/// <summary>
		/// Passphrase and Skip are both writable arrays. FireKeyPassphraseNeeded below adds KeyID,
		/// UserID and MainKey as read-only context.
		/// </summary>
		void FirePassphraseNeeded(string[] Passphrase, bool[] Skip);
		void FireSigned(string KeyIDs, int SignatureType);
		/// <summary>
		/// TarFilename is read-only and Proceed is writable.
		/// </summary>
		void FireMultipleFilesFound(string TarFilename, bool[] Proceed);
		void FireKeyPassphraseNeeded(string KeyID, string UserID, bool MainKey, string[] Passphrase, bool[] Skip);
		/// <summary>
		/// Current comes first and Total second here, the reverse of sbx200b0, sbx200bg, sbx200br,
		/// sbx200e1, sbx200ed and sbx200er, so a handler shared between them has to swap the two.
		/// </summary>
		void FireProgress(long Current, long Total, bool[] Cancel);
		void FireExternalDecrypt(string OperationId, string Algorithm, string Pars, string EncryptedData, string[] Data);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200da {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200dc {
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200de extends sbx200dc, so an implementation supplies sbx200dc's error, external signing
	/// and notification members along with the members below. Naming the OCSP parameter
	/// OCSPResponse does not affect which method implements it.
	/// </summary>
	public interface sbx200de : sbx200dc {
		void FireStoreCertificate(byte[] Cert, string[] URI);
		void FireStoreCRL(byte[] CRL, string[] URI);
		void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	public interface sbx200dg {
		void FireError(int ErrorCode, string Description);
		void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
		void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, [sbx200ht("SignatureValidity")] int ValidationResult);
		void FireTimestampFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
		void FireTimestampValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, [sbx200ht("SignatureValidity")] int ValidationResult, [sbx200ht("ChainValidity")] int ChainValidationResult, int ChainValidationDetails);
		/// <summary>
		/// ValidationResult is tagged ChainValidity here and in sbx200dz, while the same member in
		/// sbx200ag, sbx200an, sbx200av and sbx200cc carries no attribute.
		/// </summary>
		void FireChainValidated(string SubjectRDN, [sbx200ht("ChainValidity")] int ValidationResult, int ValidationDetails);
		void FireStoreCertificate(byte[] Cert, string[] URI);
		void FireStoreCRL(byte[] CRL, string[] URI);
		void FireStoreOCSPResponse(byte[] CRL, string[] URI);
		void FireRetrieveCertificate(string URI);
		void FireRetrieveCRL(string URI);
		void FireRetrieveOCSPResponse(string URI);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	public interface sbx200dl {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200dn {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200dp {
		void FireError(int ErrorCode, string Description);
		void FireDecryptionInfoNeeded(bool[] CancelDecryption);
		void FireRecipientFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound);
		void FireExternalDecrypt(string OperationId, string Algorithm, string Pars, string EncryptedData, string[] Data);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200du {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200dw has sbx200dp's members plus FireExternalSign and FireTLSCertValidate.
	/// </summary>
	public interface sbx200dw {
		void FireError(int ErrorCode, string Description);
		void FireDecryptionInfoNeeded(bool[] CancelDecryption);
		void FireRecipientFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireExternalDecrypt(string OperationId, string Algorithm, string Pars, string EncryptedData, string[] Data);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	/// <summary>
	/// sbx200dz combines sbx200dp's decryption members, except FireExternalDecrypt, with the
	/// signature, chain and timestamp validation members.
	/// </summary>
	public interface sbx200dz {
		void FireError(int ErrorCode, string Description);
		void FireDecryptionInfoNeeded(bool[] CancelDecryption);
		void FireRecipientFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound);
		void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
		void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, [sbx200ht("SignatureValidity")] int ValidationResult);
		void FireChainValidated(string SubjectRDN, [sbx200ht("ChainValidity")] int ValidationResult, int ValidationDetails);
		void FireTimestampFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateTimestamp, bool[] ValidateChain);
		void FireTimestampValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, [sbx200ht("SignatureValidity")] int ValidationResult, [sbx200ht("ChainValidity")] int ChainValidationResult, int ChainValidationDetails);
		void FireNotification(string EventID, string EventParam);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	/// <summary>
	/// sbx200e1 resembles sbx200b0 but adds FireExternalSign and lacks FireCommandReplyData and
	/// FireMailboxStatus.
	/// </summary>
	public interface sbx200e1 {
		void FireCertificateValidate(string Address, bool[] Accept);
		void FireCommand(string Cmd);
		void FireCommandData(string Cmd, string Data);
		void FireCommandReply(string Cmd, string Reply);
		void FireBeforeAuth();
		void FireError(int ErrorCode, string Description);
		void FireProgress(long Total, long Current, bool[] Cancel);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200e4 {
		void FireError(int ErrorCode, string Description);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		/// <summary>
		/// URI and ReferenceIndex are read-only, and the method has no writable parameter for
		/// resolved content.
		/// </summary>
		void FireResolveReference(string URI, int ReferenceIndex);
		/// <summary>
		/// Text is writable, so the handler can replace it. TextType, Level and Path are read-only
		/// context.
		/// </summary>
		void FireFormatText(string[] Text, int TextType, int Level, string Path);
		/// <summary>
		/// StartTagWhitespace and EndTagWhitespace are writable strings, so the handler supplies
		/// them. Level, Path and HasChilds are read-only.
		/// </summary>
		void FireFormatElement(string[] StartTagWhitespace, string[] EndTagWhitespace, int Level, string Path, bool HasChilds);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200e8 adds to sbx200e4 the same four storage and TLS members that sbx200de adds to
	/// sbx200dc.
	/// </summary>
	public interface sbx200e8 : sbx200e4 {
		void FireStoreCertificate(byte[] Cert, string[] URI);
		void FireStoreCRL(byte[] CRL, string[] URI);
		void FireStoreOCSPResponse(byte[] CRL, string[] URI);
		void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
	}
	public interface sbx200eb {
		void FireError(int ErrorCode, string Description);
		void FireKeyPassphraseNeeded(string KeyID, string UserID, bool MainKey, string[] Passphrase, bool[] Skip);
		void FireProgress(long Current, long Total, bool[] Cancel);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200ed is sbx200b0 without FireCommandData and FireMailboxStatus, plus FireExternalSign.
	/// </summary>
	public interface sbx200ed {
		void FireBeforeAuth();
		void FireCertificateValidate(string Address, bool[] Accept);
		void FireCommand(string Cmd);
		void FireCommandReply(string Cmd, string Reply);
		void FireCommandReplyData(string Cmd, string Data);
		void FireError(int ErrorCode, string Description);
		void FireProgress(long Total, long Current, bool[] Cancel);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200eh {
		void FireError(int ErrorCode, string Description);
		void FireNotification(string EventID, string EventParam);
	}
	/// <summary>
	/// sbx200el adds only a third declaration of the connection-level FireExternalSign. Through
	/// sbx200bw it inherits the members of sbx200bw and sbx200bx, and one public method with this
	/// signature satisfies all three declarations.
	/// </summary>
	public interface sbx200el : sbx200bw {
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
	}
	/// <summary>
	/// sbx200en and sbx200ep declare identical members, yet a class implementing one is usable as
	/// the other only if it names both.
	/// </summary>
	public interface sbx200en {
		void FireError(int ErrorCode, string Description);
		void FireAccept(string RemoteAddress, int RemotePort, bool[] Accept);
		void FireConnect(long ConnectionID, string RemoteAddress, int RemotePort);
		void FireDisconnect(long ConnectionID);
		void FireSessionClosed(long ConnectionID);
		/// <summary>
		/// Username arrives only here. FireSessionClosed and FireDisconnect pass just the
		/// connection id, so a handler that needs the user at close has to record it per connection
		/// itself.
		/// </summary>
		void FireSessionEstablished(long ConnectionID, string Username);
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200ep {
		void FireError(int ErrorCode, string Description);
		void FireAccept(string RemoteAddress, int RemotePort, bool[] Accept);
		void FireConnect(long ConnectionID, string RemoteAddress, int RemotePort);
		void FireDisconnect(long ConnectionID);
		void FireSessionClosed(long ConnectionID);
		void FireSessionEstablished(long ConnectionID, string Username);
		void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
	public interface sbx200er {
		void FireError(int ErrorCode, string Description);
		void FireProgress(long Total, long Current, bool[] Cancel);
		void FireFileOperation(int Operation, string RemotePath, string LocalPath, bool[] Skip, bool[] Cancel);
		void FireFileOperationResult(int Operation, string RemotePath, string LocalPath, int ErrorCode, string Comment, bool[] Cancel);
		void FireListEntry(string Filename);
		/// <summary>
		/// Both key members pass Algorithm, Bits and the FingerprintSHA256 string, but only
		/// FireUnknownKeyReceived has a writable Action, so the handler answers only for that one.
		/// </summary>
		void FireKnownKeyReceived(string Algorithm, int Bits, string FingerprintSHA256);
		void FireUnknownKeyReceived(string Algorithm, int Bits, string FingerprintSHA256, int[] Action);
		/// <summary>
		/// FireAuthFailed and FireAuthAttempt each take an int type, while FireAuthSucceeded takes
		/// none, so the success call does not say which type was used.
		/// </summary>
		void FireAuthFailed(int AuthenticationType);
		void FireAuthSucceeded();
		void FireAuthAttempt(int AuthType);
		/// <summary>
		/// Text and Language arrive as raw byte arrays, so turning them into strings, and choosing
		/// the encoding, is left to the handler.
		/// </summary>
		void FireBanner(byte[] Text, byte[] Language);
		/// <summary>
		/// Prompt is read-only. NewPassword and Cancel are writable.
		/// </summary>
		void FirePasswordChangeRequest(string Prompt, string[] NewPassword, bool[] Cancel);
		/// <summary>
		/// Skip is the only parameter, so no key can be passed back through this call.
		/// </summary>
		void FirePrivateKeyNeeded(bool[] Skip);
		/// <summary>
		/// CloseReason is an int, and unlike sbx200bk's FireDisconnect there is no connection id.
		/// </summary>
		void FireDisconnect(int CloseReason);
		void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
		void FireNotification(string EventID, string EventParam);
	}
}
