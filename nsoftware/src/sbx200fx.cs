/*
 * Drives a WebSocket client built on the HTTPS client in ahl. ar() hooks the HTTPS client's
 * redirection, certificate, key and before-WebSocket events. The before-WebSocket handler in turn
 * hooks pong, text and binary events on the WebSocket client, and each of these is forwarded to
 * eventTarget when one is set. a(string) connects, leaving bwz as the WebSocket client, bxa as its
 * socket and bxb as the sbx200jt built from both. The send and ping methods require bxb, and b()
 * terminates and clears it.
 */
using SBUtils;
using SBX509;
using SBSocket;
using SBSSLCommon;
using SBSSLClient;
using SBSSLServer;
using SBCustomCertStorage;
using SBCertValidator;
using SBHTTPSClient;
using SBHTTPSCommon;
using SBWebSocketClient;
using SBWebSocketCommon;
using System;

#pragma warning disable 1573, 1591

public class sbx200fx : sbx200bs
{
	
	private sbx200fw eventTarget;
	
	protected TElWebSocketClient bwz;
	
	protected TElSocket bxa;
	
	protected sbx200jt bxb;

	protected void a(object A_0)
	{
		if (this.eventTarget != null)
		{
			this.eventTarget.FireKeepAliveResponse();
		}
	}

	protected void a(object A_0, string A_1, bool A_2)
	{
		if (this.eventTarget != null)
		{
			this.eventTarget.FireTextData(A_1, A_2);
		}
	}

	protected void a(object A_0, byte[] A_1, bool A_2)
	{
		if (this.eventTarget != null)
		{
			this.eventTarget.FireBinaryData(A_1, A_2);
		}
	}

	/// <summary>
	/// Each WebSocket client passed in gets the pong, text and binary handlers above; these
	/// subscriptions are added here and never removed.
	/// </summary>
	protected void a(object A_0, TElWebSocketClient A_1, TElHTTPSClient A_2)
	{
		SBWebSocketClient.TElWebSocketClient wsClient = A_1;
		SBWebSocketCommon.TSBWSPongEvent obj = new SBWebSocketCommon.TSBWSPongEvent(this.a);
		wsClient.OnPong += obj;
		SBWebSocketClient.TElWebSocketClient wsClient2 = A_1;
		SBWebSocketCommon.TSBWSTextDataEvent obj2 = new SBWebSocketCommon.TSBWSTextDataEvent(this.a);
		wsClient2.OnTextData += obj2;
		SBWebSocketClient.TElWebSocketClient wsClient3 = A_1;
		SBWebSocketCommon.TSBWSBinaryDataEvent obj3 = new SBWebSocketCommon.TSBWSBinaryDataEvent(this.a);
		wsClient3.OnBinaryData += obj3;
	}

	/// <summary>
	/// A certificate with no chain, or one that heads its own chain, is copied into z and put to
	/// the event target with reject as the default. Accepting yields cvOk and copies y into af, or
	/// empties af when y is null; rejecting yields cvInvalid. A certificate that is not at the head
	/// of its chain is marked cvOk without asking.
	/// </summary>
	protected override void an(object A_0, SBX509.TElX509Certificate A_1, ref SBX509.TSBCertificateValidity A_2, ref int A_3)
	{
		this.ahx.afp = this.ahl.ConnectionInfo.ClientAuthRequested;
		if ((A_1.Chain == null) ? true : A_1.Chain[0].Equals(A_1))
		{
			sbx200h3.a(A_1, this.z, true);
			bool[] al = sbx200hu.a(false);
			// A null or empty RemoteHost falls back to RemoteIP, so the handler gets the IP when
			// no host name is known.
			string text = this.ahl.RemoteHost;
			if (((text != null) ? text.Length : 0) == 0)
			{
				text = this.ahl.RemoteIP;
			}
			if (this.eventTarget != null)
			{
				this.eventTarget.FireCertificateValidate(text, al);
			}
			if (sbx200hu.a(al))
			{
				SBX509.TSBCertificateValidity cvOk = SBX509.TSBCertificateValidity.cvOk;
				A_2 = cvOk;
				if (this.y != null)
				{
					sbx200h3.a(this.y, this.af, true);
				}
				else
				{
					this.af.Clear();
				}
			}
			else
			{
				SBX509.TSBCertificateValidity cvOk = SBX509.TSBCertificateValidity.cvInvalid;
				A_2 = cvOk;
			}
		}
		else
		{
			SBX509.TSBCertificateValidity cvOk = SBX509.TSBCertificateValidity.cvOk;
			A_2 = cvOk;
		}
	}

	/// <summary>
	/// Every redirection is accepted by setting the ref flag to true, and the address in A_2 is
	/// left as given.
	/// </summary>
	protected override void ao(object A_0, string A_1, ref string A_2, ref bool A_3)
	{
		A_3 = true;
	}

	/// <summary>
	/// Appends the validator's log text to ahx and records the validity and reason there before any
	/// decision is made. The event target is asked only when AutoValidateCertificates is on, and
	/// the library's verdict becomes the default answer: cvOk starts the flag true, and anything
	/// else starts it false. ahr.b receives the validator in every case.
	/// </summary>
	protected override void ap(object A_0, TElX509CertificateValidator A_1, SBX509.TElX509Certificate A_2, ref SBX509.TSBCertificateValidity A_3, ref int A_4)
	{
		this.ahx.e(this.ahx.bk() + A_1.InternalLogger.Log.Text);
		this.ahx.l(sbx200h2.a(A_3));
		this.ahx.m(sbx200h2.q(A_4));
		this.ahx.afp = this.ahl.ConnectionInfo.ClientAuthRequested;
		sbx200h3.a(A_2, this.z, true);
		if (this.ahl.AutoValidateCertificates && this.eventTarget != null)
		{
			string text = this.ahl.RemoteHost;
			if (((text != null) ? text.Length : 0) == 0)
			{
				text = this.ahl.RemoteIP;
			}
			bool[] al;
			if (A_3 == SBX509.TSBCertificateValidity.cvOk)
			{
				al = sbx200hu.a(true);
			}
			else
			{
				al = sbx200hu.a(false);
			}
			this.eventTarget.FireCertificateValidate(text, al);
			if (sbx200hu.a(al))
			{
				SBX509.TSBCertificateValidity cvOk = SBX509.TSBCertificateValidity.cvOk;
				A_3 = cvOk;
				if (this.y != null)
				{
					sbx200h3.a(this.aii, this.af, true);
				}
				else
				{
					this.af.Clear();
				}
			}
			else
			{
				SBX509.TSBCertificateValidity cvOk = SBX509.TSBCertificateValidity.cvInvalid;
				A_3 = cvOk;
			}
		}
		this.ahr.b(A_1);
	}

	/// <summary>
	/// Clearing bxb after Terminate makes a second call do nothing and makes c() and the send
	/// methods treat the client as disconnected.
	/// </summary>
	protected void b()
	{
		if (this.bxb != null)
		{
			this.bxb.Terminate();
			this.bxb = null;
		}
	}

	protected override void aq(object A_0, object A_1)
	{
		if (A_0 is sbx200fw)
		{
			this.eventTarget = (sbx200fw)A_0;
		}
	}

	protected override void ar()
	{
		SBHTTPSClient.TElHTTPSClient hTTPSClient = this.ahl;
		SBHTTPSClient.TSBHTTPRedirectionEvent obj = new SBHTTPSClient.TSBHTTPRedirectionEvent(this.ao);
		hTTPSClient.OnRedirection += obj;
		SBHTTPSClient.TElHTTPSClient hTTPSClient2 = this.ahl;
		SBX509.TSBCertificateValidateEvent obj2 = new SBX509.TSBCertificateValidateEvent(this.an);
		hTTPSClient2.OnCertificateValidate += obj2;
		SBHTTPSClient.TElHTTPSClient hTTPSClient3 = this.ahl;
		SBSSLClient.TSBSSLCertValidatorPreparedEvent obj3 = new SBSSLClient.TSBSSLCertValidatorPreparedEvent(this.a);
		hTTPSClient3.OnCertValidatorPrepared += obj3;
		SBHTTPSClient.TElHTTPSClient hTTPSClient4 = this.ahl;
		SBSSLClient.TSBSSLCertValidatorFinishedEvent obj4 = new SBSSLClient.TSBSSLCertValidatorFinishedEvent(this.ap);
		hTTPSClient4.OnCertValidatorFinished += obj4;
		SBHTTPSClient.TElHTTPSClient hTTPSClient5 = this.ahl;
		SBSSLClient.TSBClientKeyNeededEvent obj5 = new SBSSLClient.TSBClientKeyNeededEvent(this.a);
		hTTPSClient5.OnKeyNeeded += obj5;
		SBHTTPSClient.TElHTTPSClient hTTPSClient6 = this.ahl;
		SBSSLClient.TSBCertificateNeededExEvent obj6 = new SBSSLClient.TSBCertificateNeededExEvent(this.a);
		hTTPSClient6.OnCertificateNeededEx += obj6;
		SBHTTPSClient.TElHTTPSClient hTTPSClient7 = this.ahl;
		SBHTTPSClient.TSBHTTPBeforeWebSocketClientUsedEvent obj7 = new SBHTTPSClient.TSBHTTPBeforeWebSocketClientUsedEvent(this.a);
		hTTPSClient7.OnBeforeWebSocketClientUsed += obj7;
	}

	public bool c()
	{
		// Returns true only when the reader exists and the WebSocket client reports itself active.
		bool al = this.bxb != null && this.bwz != null && this.bwz.Active;
		return al;
	}

	protected override string a7(string A_0)
	{
		string result = base.a7(A_0);
		return result;
	}

	protected override void a8(string A_0, string A_1)
	{
		base.a8(A_0, A_1);
	}

	public sbx200fx(object A_0, object A_1) : base(A_0, A_1)
	{
	}

	public override void a9()
	{
		sbx200fx value = this;
		value.b();
		base.a9();
	}

	public void a(string A_0)
	{
		sbx200fx value = this;
		// When sbx200hu.u flags the address, the error is raised through sbx200hu.b with code
		// 1048577 before g() or any connect step runs.
		if (sbx200hu.u(A_0))
		{
			sbx200hu.b(1048577, "No address specified");
		}
		value.g();
		// If connecting fails, b() runs before the exception leaves this method, so no reader is
		// left behind. An sbx200m is rethrown unchanged, and any other exception goes to
		// sbx200h1.a.
		try
		{
			value.a(0, "CWebSocketClient.BeforeConnect.HTTPSClient", (object)this.ahl);
			int num = this.ahl.StartWS(A_0, out this.bwz, out this.bxa);
			// 101 is the HTTP Switching Protocols status that completes a WebSocket handshake; any
			// other status is passed on as the error code.
			if (num != 101)
			{
				sbx200hu.b(num, "Connection failed");
			}
			this.bxb = new sbx200jt(this.bwz, this.bxa);
			this.bxb.Resume();
		}
		catch (sbx200m)
		{
			value.b();
			throw;
		}
		catch (Exception ex)
		{
			value.b();
			sbx200h1.a(ex, "Connection failed");
		}
	}

	public void d()
	{
		sbx200fx value = this;
		value.a(0, "CWebSocketClient.BeforeDisconnect.HTTPSClient", (object)this.ahl);
		value.b();
	}

	public void b(string A_0)
	{
		// The connection test here is bxb, not bwz; a null bxb raises error 1048579.
		if (this.bxb == null)
		{
			sbx200hu.b(1048579, "The client is not connected");
		}
		try
		{
			this.bwz.SendText(A_0);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to send data");
		}
	}

	public void a(byte[] A_0)
	{
		if (this.bxb == null)
		{
			sbx200hu.b(1048579, "The client is not connected");
		}
		try
		{
			this.bwz.SendData(A_0);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to send data");
		}
	}

	public bool e()
	{
		if (this.bxb == null)
		{
			sbx200hu.b(1048579, "The client is not connected");
		}
		bool result;
		try
		{
			this.bwz.Ping();
			result = true;
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to send data");
			// false is returned only if sbx200h1.a returns instead of throwing.
			result = false;
		}
		return result;
	}
}
