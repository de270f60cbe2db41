/*
 * Wraps an SSH protocol engine, held in FClient, inside a socket-client component. The constructor
 * creates the engine and a tunnel list, links the two, and subscribes this class's Do* handlers to
 * the engine's events. Most of those handlers re-raise the event to this component's own
 * subscribers with this object as the sender, so users see a single source. Settings and
 * negotiated-algorithm readings pass straight through to FClient, which means they live only in
 * the engine. Engine errors and connection closes reach the socket layer through IntCloseSocket,
 * and Destroy frees the engine and the tunnel list before the base teardown.
 */
namespace SBSSHBaseClient {

using SBSSHCommon;
using SBSSHClient;
using SBSocketClient;
using SBSocket;
using SBSocketClosingThread;
using SBSSHCommon;
using SBUtils;
using SBTypes;
using SBStringList;
using SBSSHKeyStorage;
using System;
using System.Text;
using SBConstants;
using SBBaseClasses;
using SBPGPKeys;
using SBX509;
using SBX509Extensions;
using SBCryptoProv;
using SBHashFunction;
using SBCustomCertStorage;
using SBInetUtils;

[PopulateAsyncMethods(true)]
public class TElSSHBaseClient : TElBaseSocketClient, IElSSHAuthHandlerContainer
{
	
	
	 protected internal int FCommandTimeout;
	
	 /// <summary>
	 /// Copied from the engine each time a keyboard-interactive prompt arrives, so it holds the
	 /// latest request; released in Destroy.
	 /// </summary>
	 protected internal string FKbdIntName;
	
	 protected internal string FKbdIntInstruction;
	
	 /// <summary>
	 /// The SSH engine that does the protocol work. Every forwarding accessor below dereferences
	 /// it, so none of them may be called after Destroy has freed it.
	 /// </summary>
	 protected internal TElSSHClient FClient;
	
	 /// <summary>
	 /// Created in the constructor and given to the engine as its TunnelList, so both objects share
	 /// one list; this class frees it in Destroy.
	 /// </summary>
	 protected internal TElSSHTunnelList FTunnelList;
	
	 protected internal TElCustomSSHTunnel FTunnel;
	
	 /// <summary>
	 /// Set to true in DoCiphersNegotiated; nothing in this class clears it again.
	 /// </summary>
	 protected internal bool FRenegDone;
	
	 /// <summary>
	 /// Passed to IntCloseSocket by both DoError and DoCloseConnection, so it decides how the
	 /// socket closes on either path.
	 /// </summary>
	 protected internal bool FSocketSilentClose;
	
	 /// <summary>
	 /// When true, IntClose asks the engine to close only while it is active. The constructor sets
	 /// it false, so the close is forwarded every time.
	 /// </summary>
	 protected internal bool FCheckActiveOnClose;
	
	 protected internal TSSHAuthenticationFailedEvent FOnAuthenticationFailed;
	
	 protected internal TSSHAuthenticationKeyboardEvent FOnAuthenticationKeyboard;
	
	 protected internal TNotifyEvent FOnAuthenticationSuccess;
	
	 protected internal TSSHAuthenticationStartEvent FOnAuthenticationStart;
	
	 protected internal TSSHAuthenticationAttemptEvent FOnAuthenticationAttempt;
	
	 protected internal TSSHBannerEvent FOnBanner;
	
	 protected internal TSSHKeyValidateEvent FOnKeyValidate;
	
	 protected internal TSSHPrivateKeyNeededEvent FOnPrivateKeyNeeded;
	
	 protected internal TNotifyEvent FOnCiphersNegotiated;
	
	 protected internal TSSHPasswordChangeRequestEvent FOnPasswordChangeRequest;
	
	 protected internal TSSHKexInitReceivedEvent FOnKexInitReceived;
	
	/// <summary>
	/// Closes the engine before the base socket close. An exception from the engine close goes to
	/// the default handler and is rethrown only if that handler returns true; otherwise it is
	/// swallowed and base.IntClose still runs.
	/// </summary>
	protected internal override void IntClose(bool Force)
	{
		
		try
		{
			// With FCheckActiveOnClose false the condition is simply true, and FClient.Close is
			// called even when the engine is not active.
			if (FCheckActiveOnClose ? FClient.Active : true)
				FClient.Close(Force);
		}
		catch (Exception E)
		{
			if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
				throw;
		}
		base.IntClose(Force);
	}
	
	protected internal override void DoDataAvailable()
	{
		// Tells the engine that socket data has arrived; this class does not read the data itself.
		FClient.DataAvailable();
	}
	
	/// <summary>
	/// Records the engine's error code and closes the socket before firing OnError, so handlers run
	/// with the socket already closed. FReportClosing is left false afterwards, unlike
	/// DoCloseConnection, which restores it.
	/// </summary>
	protected internal void DoError(object Sender, int ErrorCode)
	{
		
		FErrorCode = ErrorCode;
		FReportClosing = false;
		IntCloseSocket(FSocketSilentClose);
		if (FOnError != null)
			FOnError(this, ErrorCode, true, true);
	}
	
	protected internal void DoAuthenticationFailed(object Sender, int AuthenticationType)
	{
		if (FOnAuthenticationFailed != null)
			FOnAuthenticationFailed(this, AuthenticationType);
	}
	
	protected internal void DoAuthenticationKeyboard(object Sender, TElStringList Prompts, bool[] Echo, TElStringList Responses)
	{
		// Captures the engine's keyboard-interactive name and instruction before the event fires,
		// so both are stored on this object while the handler fills Responses.
		FKbdIntName = FClient.KbdIntName;
		FKbdIntInstruction = FClient.KbdIntInstruction;
		if (FOnAuthenticationKeyboard != null)
			FOnAuthenticationKeyboard(this, Prompts, Echo, Responses);
	}
	
	protected internal void DoAuthenticationSuccess(object Sender)
	{
		if (FOnAuthenticationSuccess != null)
			FOnAuthenticationSuccess(this);
	}
	
	protected internal void DoAuthenticationStart(object Sender, int SupportedAuths)
	{
		if (FOnAuthenticationStart != null)
			FOnAuthenticationStart(this, SupportedAuths);
	}
	
	protected internal void DoAuthenticationAttempt(object Sender, int AuthType, object AuthParam)
	{
		if (FOnAuthenticationAttempt != null)
			FOnAuthenticationAttempt(this, AuthType, AuthParam);
	}
	
	/// <summary>
	/// Sets FReportClosing to true only while the socket closes. The finally block restores the
	/// previous value even if IntCloseSocket throws.
	/// </summary>
	protected internal void DoCloseConnection(object Sender)
	{
		
		bool OldReportClosing = FReportClosing;
		FReportClosing = true;
		try
		{
			IntCloseSocket(FSocketSilentClose);
		}
		finally { FReportClosing = OldReportClosing; } /* finally */
	}
	
	protected internal void DoKeyValidate(object Sender, TElSSHKey ServerKey, ref bool Validate)
	{
		
		// With a handler, the handler decides Validate. Without one, Validate is left as the
		// engine passed it when TrustedKeys is assigned. With neither a handler nor TrustedKeys,
		// the method throws instead of returning silently.
		if (FOnKeyValidate != null)
			FOnKeyValidate(this, ServerKey, ref Validate);
		else if (TrustedKeys == null)
			throw new EElSSHBaseClientError("Key validation handler is not assigned. Please handle the OnKeyValidate event and implement proper key validation code there.");
	}
	
	protected internal void DoBanner(object Sender, byte[] Text, byte[] Language)
	{
		if (FOnBanner != null)
			FOnBanner(this, Text, Language);
	}
	
	protected internal void DoPrivateKeyNeeded(object Sender, TElSSHKey Key, ref bool Skip)
	{
		// Without a handler, Skip is forced to true, so the engine is told to skip this key. With
		// a handler, Skip is whatever the handler leaves.
		if (FOnPrivateKeyNeeded != null)
			FOnPrivateKeyNeeded(this, Key, ref Skip);
		else
			Skip = true;
	}
	
	protected internal void DoPasswordChangeRequest(object Sender, string Prompt, ref string NewPassword, ref bool Cancel)
	{
		// Without a handler, NewPassword and Cancel keep the values the engine passed in.
		if (FOnPasswordChangeRequest != null)
			FOnPasswordChangeRequest(this, Prompt, ref NewPassword, ref Cancel);
	}
	
	protected internal void DoKexInitReceived(object Sender, TElStringList KexLines)
	{
		if (FOnKexInitReceived != null)
			FOnKexInitReceived(this, KexLines);
	}
	
	protected internal void DoCiphersNegotiated(object Sender)
	{
		// Marks that a cipher negotiation has completed before subscribers are notified, so
		// handlers already see FRenegDone as true.
		FRenegDone = true;
		if (FOnCiphersNegotiated != null)
			FOnCiphersNegotiated(this);
	}
	
	protected internal string GetPassword()
	{
		// Getters like this one read the engine on every call, so the values are live and not
		// cached in this class.
		string result = null;
		result = FClient.Password;
		return result;
	}
	
	protected internal void SetPassword(string Value)
	{
		FClient.Password = Value;
	}
	
	protected internal string GetUsername()
	{
		string result = null;
		result = FClient.UserName;
		return result;
	}
	
	protected internal void SetUsername(string Value)
	{
		FClient.UserName = Value;
	}
	
	protected internal void SetSoftwareName(string Value)
	{
		FClient.SoftwareName = Value;
	}
	
	protected internal bool GetForceCompression()
	{
		bool result = false;
		result = FClient.ForceCompression;
		return result;
	}
	
	protected internal void SetForceCompression(bool Value)
	{
		FClient.ForceCompression = Value;
	}
	
	protected internal void SetCompressionLevel(int Value)
	{
		FClient.CompressionLevel = Value;
	}
	
	protected internal int GetAuthenticationTypes()
	{
		int result = 0;
		result = FClient.AuthenticationTypes;
		return result;
	}
	
	protected internal void SetAuthenticationTypes(int Value)
	{
		FClient.AuthenticationTypes = Value;
	}
	
	protected internal string GetServerSoftwareName()
	{
		string result = null;
		result = FClient.ServerSoftwareName;
		return result;
	}
	
	protected internal string GetServerCloseReason()
	{
		string result = null;
		result = FClient.ServerCloseReason;
		return result;
	}
	
	protected internal short GetEncryptionAlgorithmSC()
	{
		short result = 0;
		result = FClient.EncryptionAlgorithmServerToClient;
		return result;
	}
	
	protected internal short GetEncryptionAlgorithmCS()
	{
		short result = 0;
		result = FClient.EncryptionAlgorithmClientToServer;
		return result;
	}
	
	protected internal short GetCompressionAlgorithmSC()
	{
		short result = 0;
		result = FClient.CompressionAlgorithmServerToClient;
		return result;
	}
	
	protected internal short GetCompressionAlgorithmCS()
	{
		short result = 0;
		result = FClient.CompressionAlgorithmClientToServer;
		return result;
	}
	
	protected internal short GetMacAlgorithmSC()
	{
		short result = 0;
		result = FClient.MacAlgorithmServerToClient;
		return result;
	}
	
	protected internal short GetMacAlgorithmCS()
	{
		short result = 0;
		result = FClient.MacAlgorithmClientToServer;
		return result;
	}
	
	protected internal short GetKexAlgorithm()
	{
		short result = 0;
		result = FClient.KexAlgorithm;
		return result;
	}
	
	protected internal short GetPublicKeyAlgorithm()
	{
		short result = 0;
		result = FClient.PublicKeyAlgorithm;
		return result;
	}
	
	protected internal void SetKeyStorage(TElSSHCustomKeyStorage Value)
	{
		FClient.KeyStorage = Value;
	}
	
	/// <summary>
	/// Enables or disables the algorithm at Index in the engine. This method and the setters below
	/// do no range checking of their own, so whether Index is valid is left to FClient.
	/// </summary>
	public void SetEncryptionAlgorithms(short Index, bool Value)
	{
		FClient[Index] = Value;
	}
	
	public void SetCompressionAlgorithms(short Index, bool Value)
	{
		FClient.set_CompressionAlgorithms(Index, Value);
	}
	
	public void SetMACAlgorithms(short Index, bool Value)
	{
		FClient.set_MacAlgorithms(Index, Value);
	}
	
	public void SetKexAlgorithms(short Index, bool Value)
	{
		FClient.set_KexAlgorithms(Index, Value);
	}
	
	public void SetPublicKeyAlgorithms(short Index, bool Value)
	{
		FClient.set_PublicKeyAlgorithms(Index, Value);
	}
	
	/// <summary>
	/// Priorities pass straight to the engine, and how Value orders the algorithms is decided
	/// there.
	/// </summary>
	public void SetEncryptionAlgorithmPriority(short Index, int Value)
	{
		FClient.set_EncryptionAlgorithmPriorities(Index, Value);
	}
	
	public void SetCompressionAlgorithmPriority(short Index, int Value)
	{
		FClient.set_CompressionAlgorithmPriorities(Index, Value);
	}
	
	public void SetMACAlgorithmPriority(short Index, int Value)
	{
		FClient.set_MacAlgorithmPriorities(Index, Value);
	}
	
	public void SetKexAlgorithmPriority(short Index, int Value)
	{
		FClient.set_KexAlgorithmPriorities(Index, Value);
	}
	
	public void SetPublicKeyAlgorithmPriority(short Index, int Value)
	{
		FClient.set_PublicKeyAlgorithmPriorities(Index, Value);
	}
	
	public void SetAutoAdjustCiphers(bool Value)
	{
		FClient.AutoAdjustCiphers = Value;
	}
	
	public Encoding GetCustomEncoding()
	{
		Encoding result = null;
		result = FClient.CustomEncoding;
		return result;
	}
	
	public void SetRequestPasswordChange(bool Value)
	{
		FClient.RequestPasswordChange = Value;
	}
	
	public int GetAuthAttempts()
	{
		int result = 0;
		result = FClient.AuthAttempts;
		return result;
	}
	
	public void SetAuthAttempts(int Value)
	{
		FClient.AuthAttempts = Value;
	}
	
	public TElSSHCustomKeyStorage GetTrustedKeys()
	{
		TElSSHCustomKeyStorage result = null;
		result = FClient.TrustedKeys;
		return result;
	}
	
	public void SetDefaultWindowSize(int Value)
	{
		FClient.DefaultWindowSize = Value;
	}
	
	public void SetMinWindowSize(int Value)
	{
		FClient.MinWindowSize = Value;
	}
	
	public void SetMaxSSHPacketSize(int Value)
	{
		FClient.MaxSSHPacketSize = Value;
	}
	
	public void SetObfuscateHandshake(bool Value)
	{
		FClient.ObfuscateHandshake = Value;
	}
	
	public void SetObfuscationPassword(string Value)
	{
		FClient.ObfuscationPassword = Value;
	}
	
	/// <summary>
	/// Returns the engine itself, which gives callers access to engine settings that this wrapper
	/// does not forward.
	/// </summary>
	public TElSSHClass GetControl()
	{
		TElSSHClass result = null;
		result = FClient;
		return result;
	}
	
	/// <summary>
	/// Auth handlers are stored in the engine. Each of this class's three
	/// IElSSHAuthHandlerContainer methods delegates to the engine's implementation.
	/// </summary>
	public void AddAuthHandler(TElSSHAuthHandler Handler)
	{
		(FClient as IElSSHAuthHandlerContainer).AddAuthHandler(Handler);
	}
	
	public void RemoveAuthHandler(TElSSHAuthHandler Handler)
	{
		(FClient as IElSSHAuthHandlerContainer).RemoveAuthHandler(Handler);
	}
	
	public TElSSHAuthHandler GetAuthHandler(int index)
	{
		TElSSHAuthHandler result = null;
		result = (FClient as IElSSHAuthHandlerContainer).GetAuthHandler(index);
		return result;
	}
	
	/// <summary>
	/// AOwner is not used here; the base is constructed with no arguments. The engine's events are
	/// wired once, in this constructor, so an engine assigned to FClient later would not call these
	/// handlers.
	/// </summary>
	public TElSSHBaseClient(TSBComponentBase AOwner) : base()
	{
		FClient = new TElSSHClient(null);
		FTunnelList = new TElSSHTunnelList(null);
		FClient.TunnelList = FTunnelList;
		FClient.OnError += DoError;
		FClient.OnAuthenticationFailed += DoAuthenticationFailed;
		FClient.OnAuthenticationSuccess += DoAuthenticationSuccess;
		FClient.OnAuthenticationKeyboard += DoAuthenticationKeyboard;
		FClient.OnAuthenticationStart += DoAuthenticationStart;
		FClient.OnAuthenticationAttempt += DoAuthenticationAttempt;
		FClient.OnCloseConnection += DoCloseConnection;
		// Send and receive are routed to inherited handlers rather than re-raised as events of
		// this class.
		FClient.OnSend += DoSend;
		FClient.OnReceive += DoReceive;
		FClient.OnKeyValidate += DoKeyValidate;
		FClient.OnBanner += DoBanner;
		FClient.OnPrivateKeyNeeded += DoPrivateKeyNeeded;
		FClient.OnCiphersNegotiated += DoCiphersNegotiated;
		FClient.OnPasswordChangeRequest += DoPasswordChangeRequest;
		FClient.OnKexInitReceived += DoKexInitReceived;
		// The well-known SSH port is the default; setting Port replaces it through SetPortValue.
		FPort = 22;
		// Assigned through the property, so the value is stored in the engine's
		// AuthenticationTypes and not in this class.
		AuthenticationTypes = 22;
		FCommandTimeout = 60000;
		FCheckActiveOnClose = false;
	}
	
	public TElSSHBaseClient() : this((TSBComponentBase)null)
	{
	}
	
	/// <summary>
	/// Frees the engine before the tunnel list it references, then releases the
	/// keyboard-interactive strings and runs the base teardown last.
	/// </summary>
	public override void Destroy()
	{
		object tempObj;
		// FreeAndNil takes a ref object, so each field passes through tempObj and is assigned back
		// from it.
		tempObj = FClient;
		SBUtils.__Global.FreeAndNil(ref tempObj);
		FClient = (TElSSHClient)tempObj;
		tempObj = FTunnelList;
		SBUtils.__Global.FreeAndNil(ref tempObj);
		FTunnelList = (TElSSHTunnelList)tempObj;
		SBUtils.__Global.ReleaseString(ref FKbdIntName);
		SBUtils.__Global.ReleaseString(ref FKbdIntInstruction);
		base.Destroy();
	}
	
	/// <summary>
	/// A write-only indexer exposed as EncryptionAlgorithms. It and the set_ methods below give
	/// indexed-property syntax that maps onto the Set* methods above.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("EncryptionAlgorithms")]
	public bool this[short Index]
	{ set { SetEncryptionAlgorithms(Index, value); }}
	[System.Runtime.CompilerServices.SpecialName]
	public void set_CompressionAlgorithms(short Index, bool value) { SetCompressionAlgorithms(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_MacAlgorithms(short Index, bool value) { SetMACAlgorithms(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_KexAlgorithms(short Index, bool value) { SetKexAlgorithms(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_PublicKeyAlgorithms(short Index, bool value) { SetPublicKeyAlgorithms(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_EncryptionAlgorithmPriorities(short Index, int value) { SetEncryptionAlgorithmPriority(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_CompressionAlgorithmPriorities(short Index, int value) { SetCompressionAlgorithmPriority(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_MacAlgorithmPriorities(short Index, int value) { SetMACAlgorithmPriority(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_KexAlgorithmPriorities(short Index, int value) { SetKexAlgorithmPriority(Index, value); }
	[System.Runtime.CompilerServices.SpecialName]
	public void set_PublicKeyAlgorithmPriorities(short Index, int value) { SetPublicKeyAlgorithmPriority(Index, value); }
	/// <summary>
	/// Negotiated values come straight from the engine; a read before negotiation returns whatever
	/// the engine holds at that moment.
	/// </summary>
	public string ServerSoftwareName { get { return this.GetServerSoftwareName(); } }
	public string ServerCloseReason { get { return this.GetServerCloseReason(); } }
	public short EncryptionAlgorithmServerToClient { get { return this.GetEncryptionAlgorithmSC(); } }
	public short EncryptionAlgorithmClientToServer { get { return this.GetEncryptionAlgorithmCS(); } }
	public short CompressionAlgorithmServerToClient { get { return this.GetCompressionAlgorithmSC(); } }
	public short CompressionAlgorithmClientToServer { get { return this.GetCompressionAlgorithmCS(); } }
	public short MacAlgorithmServerToClient { get { return this.GetMacAlgorithmSC(); } }
	public short MacAlgorithmClientToServer { get { return this.GetMacAlgorithmCS(); } }
	public short KexAlgorithm { get { return this.GetKexAlgorithm(); } }
	public short PublicKeyAlgorithm { get { return this.GetPublicKeyAlgorithm(); } }
	/// <summary>
	/// Write-only: with no getter, the storage that was set cannot be read back through this class.
	/// </summary>
	public TElSSHCustomKeyStorage KeyStorage { set { SetKeyStorage(value); } }
	public override TElSocket InternalSocket { get { return FSocket; } }
	public int AuthenticationTypes { get { return this.GetAuthenticationTypes(); } set { SetAuthenticationTypes(value); } }
	public int CompressionLevel { set { SetCompressionLevel(value); } }
	public bool ForceCompression { get { return this.GetForceCompression(); } set { SetForceCompression(value); } }
	public string Password { get { return this.GetPassword(); } set { SetPassword(value); } }
	public string SoftwareName { set { SetSoftwareName(value); } }
	public string Username { get { return this.GetUsername(); } set { SetUsername(value); } }
	public bool RequestPasswordChange { set { SetRequestPasswordChange(value); } }
	/// <summary>
	/// Only a getter exists here. DoKeyValidate needs this to be non-null whenever no OnKeyValidate
	/// handler is attached.
	/// </summary>
	public SBSSHKeyStorage.TElSSHCustomKeyStorage TrustedKeys { get { return this.GetTrustedKeys(); } }
	public int DefaultWindowSize { set { SetDefaultWindowSize(value); } }
	public int MinWindowSize { set { SetMinWindowSize(value); } }
	public int MaxSSHPacketSize { set { SetMaxSSHPacketSize(value); } }
	/// <summary>
	/// Subscribers are combined into the F-fields with Delegate.Combine. Removing the last one
	/// leaves the field null, which is why every Do* handler checks for null before invoking it.
	/// </summary>
	public event TSSHAuthenticationFailedEvent OnAuthenticationFailed
	{
		add { FOnAuthenticationFailed = Delegate.Combine(FOnAuthenticationFailed, value) as TSSHAuthenticationFailedEvent; }
		remove { FOnAuthenticationFailed = Delegate.Remove(FOnAuthenticationFailed, value) as TSSHAuthenticationFailedEvent; }
	}

	public event TNotifyEvent OnAuthenticationSuccess
	{
		add { FOnAuthenticationSuccess = Delegate.Combine(FOnAuthenticationSuccess, value) as TNotifyEvent; }
		remove { FOnAuthenticationSuccess = Delegate.Remove(FOnAuthenticationSuccess, value) as TNotifyEvent; }
	}

	public event TSSHAuthenticationAttemptEvent OnAuthenticationAttempt
	{
		add { FOnAuthenticationAttempt = Delegate.Combine(FOnAuthenticationAttempt, value) as TSSHAuthenticationAttemptEvent; }
		remove { FOnAuthenticationAttempt = Delegate.Remove(FOnAuthenticationAttempt, value) as TSSHAuthenticationAttemptEvent; }
	}

	public event TSSHAuthenticationStartEvent OnAuthenticationStart
	{
		add { FOnAuthenticationStart = Delegate.Combine(FOnAuthenticationStart, value) as TSSHAuthenticationStartEvent; }
		remove { FOnAuthenticationStart = Delegate.Remove(FOnAuthenticationStart, value) as TSSHAuthenticationStartEvent; }
	}

	public event TSSHBannerEvent OnBanner
	{
		add { FOnBanner = Delegate.Combine(FOnBanner, value) as TSSHBannerEvent; }
		remove { FOnBanner = Delegate.Remove(FOnBanner, value) as TSSHBannerEvent; }
	}

	public event TSSHKeyValidateEvent OnKeyValidate
	{
		add { FOnKeyValidate = Delegate.Combine(FOnKeyValidate, value) as TSSHKeyValidateEvent; }
		remove { FOnKeyValidate = Delegate.Remove(FOnKeyValidate, value) as TSSHKeyValidateEvent; }
	}

	public event TSSHPrivateKeyNeededEvent OnPrivateKeyNeeded
	{
		add { FOnPrivateKeyNeeded = Delegate.Combine(FOnPrivateKeyNeeded, value) as TSSHPrivateKeyNeededEvent; }
		remove { FOnPrivateKeyNeeded = Delegate.Remove(FOnPrivateKeyNeeded, value) as TSSHPrivateKeyNeededEvent; }
	}

	public event TSSHPasswordChangeRequestEvent OnPasswordChangeRequest
	{
		add { FOnPasswordChangeRequest = Delegate.Combine(FOnPasswordChangeRequest, value) as TSSHPasswordChangeRequestEvent; }
		remove { FOnPasswordChangeRequest = Delegate.Remove(FOnPasswordChangeRequest, value) as TSSHPasswordChangeRequestEvent; }
	}

	public event TSSHKexInitReceivedEvent OnKexInitReceived
	{
		add { FOnKexInitReceived = Delegate.Combine(FOnKexInitReceived, value) as TSSHKexInitReceivedEvent; }
		remove { FOnKexInitReceived = Delegate.Remove(FOnKexInitReceived, value) as TSSHKexInitReceivedEvent; }
	}

	public bool AutoAdjustCiphers { set { SetAutoAdjustCiphers(value); } }
	public bool ObfuscateHandshake { set { SetObfuscateHandshake(value); } }
	public string ObfuscationPassword { set { SetObfuscationPassword(value); } }
	public System.Text.Encoding CustomEncoding { get { return this.GetCustomEncoding(); } }
	public int AuthAttempts { get { return this.GetAuthAttempts(); } set { SetAuthAttempts(value); } }
	/// <summary>
	/// Address and Port read the inherited fields directly but write through SetAddress and
	/// SetPortValue.
	/// </summary>
	public override string Address { get { return FAddress; } set { SetAddress(value); } }
	public override int Port { get { return FPort; } set { SetPortValue(value); } }
	public override bool UseInternalSocket { get { return FUseInternalSocket; } }
}

}
