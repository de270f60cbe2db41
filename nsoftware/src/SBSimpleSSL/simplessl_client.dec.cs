/*
 * Declares the simple SSL client and the exceptions it raises. The client overrides Open,
 * CanReceive, StartTLS and its connection properties but forwards each to the base class or its
 * setter helpers. Getters for Address, Port and InternalSocket read the base fields directly. The
 * exceptions form a chain: connection-lost derives from the simple SSL client error, which derives
 * from the socket client error, which derives from SBBaseClasses.EZalreNoError. Each constructor
 * only passes its codes, message or format arguments up that chain.
 */
namespace SBSimpleSSL {
	[SBTypes.PopulateAsyncMethods(true)]
	public class TElSimpleSSLClient : TElCustomSimpleSSLClient
	{
		public override void  Open()
		{
			base.Open();
		}
		public override bool CanReceive(int Timeout)
		{
			bool result = base.CanReceive(Timeout);
			return result;
		}
		public override void  StartTLS()
		{
			base.StartTLS();
		}
		public override bool Enabled
		{
			get
			{
				// Enabled goes through GetEnabled and SetEnabled rather than a field, so any logic
				// in those base methods applies here too.
				return GetEnabled();
			}
			set
			{
				SetEnabled(value);
			}
		}
		public override string Address
		{
			get
			{
				return FAddress;
			}
			set
			{
				// The getter returns FAddress as stored, while writes go through SetAddress; Port
				// below follows the same pattern with SetPortValue.
				SetAddress(value);
			}
		}
		public override int Port
		{
			get
			{
				return FPort;
			}
			set
			{
				SetPortValue(value);
			}
		}
		/// <summary>
		/// Read-only access to the FSocket field from the base class.
		/// </summary>
		public override SBSocket.TElSocket InternalSocket
		{
			get
			{
				return FSocket;
			}
		}
		public TElSimpleSSLClient(SBBaseClasses.TSBComponentBase AOwner) : base(AOwner)
		{
		}
		public TElSimpleSSLClient() : base()
		{
		}
	}
	
	/// <summary>
	/// Carries an error code, an optional supplementary code and a message or format string with
	/// its arguments, all handed unchanged to EElSocketClientError.
	/// </summary>
	public class EElSimpleSSLClientError : SBSocketClient.EElSocketClientError
	{
		public EElSimpleSSLClientError(string AMessage) : base(AMessage)
		{
		}
		public EElSimpleSSLClientError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
		public EElSimpleSSLClientError(int AErrorCode, int ASupplErrorCode, string AMessage) : base(AErrorCode, ASupplErrorCode, AMessage)
		{
		}
		public EElSimpleSSLClientError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1)
		{
		}
		public EElSimpleSSLClientError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1)
		{
		}
		public EElSimpleSSLClientError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, string Param1, string Param2) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1, Param2)
		{
		}
	}
	
}
namespace SBSocketClient {
	/// <summary>
	/// Base for socket client errors; its overloads add a format with one string or int argument,
	/// or with two strings, and all pass straight to EZalreNoError.
	/// </summary>
	public class EElSocketClientError : SBBaseClasses.EZalreNoError
	{
		public EElSocketClientError(string AMessage) : base(AMessage)
		{
		}
		public EElSocketClientError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
		public EElSocketClientError(int AErrorCode, int ASupplErrorCode, string AMessage) : base(AErrorCode, ASupplErrorCode, AMessage)
		{
		}
		public EElSocketClientError(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1)
		{
		}
		public EElSocketClientError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1)
		{
		}
		public EElSocketClientError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1)
		{
		}
		public EElSocketClientError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, string Param1, string Param2) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1, Param2)
		{
		}
	}
	
}
namespace SBSimpleSSL {
	/// <summary>
	/// Offers only the code-plus-message and code-plus-format-with-int forms of its parent's
	/// constructors.
	/// </summary>
	public class EElSSLClientConnectionLostError : EElSimpleSSLClientError
	{
		public EElSSLClientConnectionLostError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
		public EElSSLClientConnectionLostError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1)
		{
		}
	}
	
}
