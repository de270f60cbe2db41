/*
 * Performs a port-knocking sequence: for each entry in one of two lists, it opens a connection to
 * the entry's port with the entry's protocol on the target host, then shuts that connection down
 * and closes it. Each Knock call first copies this object's SOCKS, HTTP tunnel and local binding
 * settings onto the one shared socket, and all entries in the sequence use them. After each
 * attempt, the proxy result and the tunnel response headers and body are copied back from the
 * socket. Socket errors are rethrown as a port-knock error with the same code. The UseSocks and
 * UseWebTunneling setters keep SOCKS and tunneling from both being on.
 */
using SBTypes;
using SBBaseClasses;
using SBUtils;
using SBSocket;
using SBStringList;
using SBLists;
using static SBUtils.__Global;
using static SBStrUtils.__Global;

namespace SBPortKnock {
	#region Class SshPortKnock

	#region Class EElPortKnockError

	/// <summary>
	/// Carries the socket error code through to the caller.
	/// </summary>
	public class EElPortKnockError : EZalreNoError
	{
		/// <summary>
		/// Passes the socket's error code and message unchanged to the base error.
		/// </summary>
		public EElPortKnockError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
	}
	#endregion

	/// <summary>
	/// Represents a port knocking object.
	/// </summary>
	/// 
	[PopulateAsyncMethods(true)]
	public class TElPortKnock : TSBControlBase
	{
		protected TElSocket FSocket;
		/// <summary>
		/// When set, this host receives every knock, and the address passed to Knock is ignored.
		/// </summary>
		protected string FAddress;
		/// <summary>
		/// Passed to AsyncConnect as the limit for each entry's connection attempt.
		/// </summary>
		protected int FTimeout;
		/// <summary>
		/// Entries knocked when Knock is called with KnockToClose false. The list owns them, and
		/// ClearPorts frees them.
		/// </summary>
		protected ArrayList FBeforeList;
		/// <summary>
		/// Entries knocked when Knock is called with KnockToClose true.
		/// </summary>
		protected ArrayList FAfterList;
		protected TElClientSocketBinding FSocketBinding;
		
		protected int FSocksAuthentication;
		protected string FSocksPassword;
		protected int FSocksPort;
		protected string FSocksServer;
		protected string FSocksUserCode;
		protected int FSocksVersion;
		protected bool FUseSocks;
		protected bool FSocksUseIPv6;

		protected bool FUseWebTunneling;
		protected string FWebTunnelAddress;
		protected int FWebTunnelAuthentication;
		protected string FWebTunnelPassword;
		protected int FWebTunnelPort;
		protected string FWebTunnelUserId;
		protected TElStringList FWebTunnelRequestHeaders;
		protected TElStringList FWebTunnelResponseHeaders;
		protected string FWebTunnelResponseBody;
		/// <summary>
		/// Reset to 0 before each entry and then read back from the socket, so after Knock it holds
		/// the result for the last entry attempted.
		/// </summary>
		protected int FProxyResult;

		/// <summary>
		/// SOCKS and HTTP tunneling exclude each other; turning one on turns the other off. Turning
		/// one off leaves the other as it was.
		/// </summary>
		protected void SetUseSocks(bool Value) {
			FUseSocks = Value;

			if (Value)
				UseWebTunneling = false;
		}

		protected void SetUseWebTunneling(bool Value) {
			FUseWebTunneling = Value;

			if (Value)
				UseSocks = false;
		}

		/// <summary>
		/// Frees every entry in the chosen list, then empties it. KnockToClose picks the
		/// after-connect list.
		/// </summary>
		protected void ClearPorts(bool KnockToClose) {
			ArrayList L;
			int I;
			TElPortKnockEntry Item;			

			if (KnockToClose)
				L = FAfterList;
			else
				L = FBeforeList;

			// Each slot is set to null before its entry is freed, so the list holds no reference
			// to a freed object before Clear runs.
			for (I = 0; I <= L.Count - 1; I++) {
				Item = L[I] as TElPortKnockEntry;
				L[I] = null;
				object TpResultItem = Item;
			    FreeAndNil(ref TpResultItem);
			    Item = (TElPortKnockEntry)TpResultItem;
			}

			L.Clear();
		}

		/// <summary>
		/// The lists are emptied before they are freed, so the entries they own are released.
		/// </summary>
		public override void Destroy() {
			
			ClearPorts(true);
			ClearPorts(false);

			object TpResult = FBeforeList;
		    FreeAndNil(ref TpResult);
		    FBeforeList = (ArrayList)TpResult;
			
			TpResult = FAfterList;
		    FreeAndNil(ref TpResult);
		    FAfterList = (ArrayList)TpResult;
						
			TpResult = FSocket;
		    FreeAndNil(ref TpResult);
		    FSocket = (TElSocket)TpResult;

			TpResult = FWebTunnelRequestHeaders;
		    FreeAndNil(ref TpResult);
		    FWebTunnelRequestHeaders = (TElStringList)TpResult;

			TpResult = FWebTunnelResponseHeaders;
		    FreeAndNil(ref TpResult);
		    FWebTunnelResponseHeaders = (TElStringList)TpResult;

			TpResult = FSocketBinding;
		    FreeAndNil(ref TpResult);
		    FSocketBinding = (TElClientSocketBinding)TpResult;

			base.Destroy();
		}

		/// <summary>
		/// Executes knocking sequence.
		/// </summary>
		
		public void Knock(string ConnectionAddress, bool KnockToClose) {
			ArrayList L;			
			TElPortKnockEntry Item;
			int I;
			string AHost;			
			
			if (KnockToClose)
				L = FAfterList;
			else
				L = FBeforeList;

			// A configured address takes precedence. The caller's ConnectionAddress is used only
			// when FAddress is empty.
			if (!StringIsEmpty(FAddress))
				AHost = FAddress;
			else
				AHost = ConnectionAddress;

			// Settings are copied on every call, so changes made between two Knock calls take
			// effect on the next one. They are applied once and shared by all entries.
			FSocket.UseSocks = UseSocks;
			FSocket.SocksAuthentication = SocksAuthentication;
			FSocket.SocksPassword = SocksPassword;
			FSocket.SocksUserCode = SocksUserCode;
			FSocket.SocksPort = SocksPort;
			FSocket.SocksServer = SocksServer;
			FSocket.SocksPort = SocksPort;
			FSocket.SocksVersion = SocksVersion;
			FSocket.SocksUseIPv6 = FSocksUseIPv6;
			FSocket.UseWebTunneling = UseWebTunneling;
			FSocket.WebTunnelAddress = WebTunnelAddress;
			FSocket.WebTunnelPort = WebTunnelPort;
			FSocket.WebTunnelAuthentication = WebTunnelAuthentication;
			FSocket.WebTunnelUserId = WebTunnelUserId;
			FSocket.WebTunnelPassword = WebTunnelPassword;
			FSocket.WebTunnelRequestHeaders.Assign(WebTunnelRequestHeaders);
			FSocket.OutgoingLocalBinding = SocketBinding;
			FSocket.Address = AHost;

			// Entries are knocked in list order. An exception on one entry stops the loop, and the
			// remaining entries are not knocked.
			for (I = 0; I <= L.Count - 1; I++) {
				Item = L[I] as TElPortKnockEntry;
				FProxyResult = 0;
				FSocket.Port = Item.Port;
				FSocket.SocketType = Item.Protocol;
				try {
					try {
						// No data is written. The connection attempt itself is the knock, and the
						// socket is torn down right after it so the next entry can reuse it.
						FSocket.AsyncConnect(FTimeout);
						FSocket.ShutdownSocket(TElShutdownDirection.sdSendAndReceive);
						FSocket.Close(true);
					}
					finally {
						// The finally block also runs when the connect fails, so the proxy result
						// and tunnel response from a failed attempt are still captured before the
						// error leaves Knock.
						FProxyResult = FSocket.ProxyResult;
						FWebTunnelResponseHeaders.Assign(FSocket.WebTunnelResponseHeaders);
						FWebTunnelResponseBody = FSocket.WebTunnelResponseBody;						
					}
				}
				catch (EElSocketError E) {
					// Only EElSocketError is wrapped. Any other exception propagates unchanged.
					throw new EElPortKnockError(E.ErrorCode, E.Message);
				}
			}	
		}

		#region Properties

		#region Socks

		public int SocksAuthentication
		{
			get { return FSocksAuthentication; }	
			set { FSocksAuthentication = value; }
		}

		public string SocksPassword
		{
			get { return FSocksPassword; }	
			set { FSocksPassword = value; }
		}
		
		public int SocksPort
		{
			get { return FSocksPort; }	
			set { FSocksPort = value; }
		}

		public string SocksServer
		{
			get { return FSocksServer; }	
			set { FSocksServer = value; }
		}

		public string SocksUserCode
		{
			get { return FSocksUserCode; }	
			set { FSocksUserCode = value; }
		}

		public int SocksVersion
		{
			get { return FSocksVersion; }	
			set { FSocksVersion = value; }
		}

		/// <summary>
		/// Write-only; the value is applied only when Knock runs.
		/// </summary>
		public bool SocksUseIPv6
		{
			set { FSocksUseIPv6 = value; }
		}

		public bool UseSocks
		{
			get { return FUseSocks; }	
			set { SetUseSocks(value); }
		}

		#endregion

		#region WebTunneling

		public bool UseWebTunneling
		{
			get { return FUseWebTunneling; }	
			set { SetUseWebTunneling(value); }
		}

		public string WebTunnelAddress
		{
			get { return FWebTunnelAddress; }	
			set { FWebTunnelAddress = value; }
		}

		public int WebTunnelAuthentication
		{
			get { return FWebTunnelAuthentication; }	
			set { FWebTunnelAuthentication = value; }
		}

		public string WebTunnelPassword
		{
			get { return FWebTunnelPassword; }	
			set { FWebTunnelPassword = value; }
		}

		public int WebTunnelPort
		{
			get { return FWebTunnelPort; }	
			set { FWebTunnelPort = value; }
		}

		public string WebTunnelUserId
		{
			get { return FWebTunnelUserId; }	
			set { FWebTunnelUserId = value; }
		}

		/// <summary>
		/// Read-only. Callers edit the list's contents, which Knock assigns into the socket's
		/// request headers.
		/// </summary>
		public TElStringList WebTunnelRequestHeaders
		{
			get { return FWebTunnelRequestHeaders; }	
		}
		#endregion

		/// <summary>
		/// Read-only. Knock sets it as the socket's outgoing local binding for every entry.
		/// </summary>
		public TElClientSocketBinding SocketBinding
		{
			get { return FSocketBinding; }	
		}
		#endregion

	}
	#endregion

}
