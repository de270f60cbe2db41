/*
 * Adds WebSocket handling to the HTTPS server held in ajr. h() turns on WebSockets once the base
 * has built the server. ac() hooks pong, text, binary, authentication and request events, and each
 * handler forwards the event with its connection id to the sbx200fy target in ajw. The send and
 * ping methods call ad() first and pass any library failure to sbx200h1.a.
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
using SBHTTPSServer;
using SBWebSocketClient;
using SBWebSocketCommon;
using SBWebSocketServer;
using System;

public class sbx200fz : sbx200by
{
	protected void a(object A_0, long A_1)
	{
		if (this.ajw != null)
		{
			((sbx200fy)this.ajw).FireKeepAliveResponse(A_1);
		}
	}

	protected void a(object A_0, long A_1, string A_2, bool A_3)
	{
		if (this.ajw != null)
		{
			((sbx200fy)this.ajw).FireTextData(A_1, A_2, A_3);
		}
	}

	protected void a(object A_0, long A_1, byte[] A_2, bool A_3)
	{
		if (this.ajw != null)
		{
			((sbx200fy)this.ajw).FireBinaryData(A_1, A_2, A_3);
		}
	}

	protected override TElSimpleSSLServer h()
	{
		TElSimpleSSLServer y = base.h();
		// ajr must already be assigned by base.h(), because it is dereferenced right after that
		// call.
		this.ajr.AllowWebSockets = true;
		return y;
	}

	protected override void i(object A_0, object A_1)
	{
		if (A_0 is sbx200fy)
		{
			this.ajw = (sbx200fy)A_0;
		}
	}

	protected override void ac()
	{
		SBHTTPSServer.TElSimpleHTTPSServer hTTPSServer = this.ajr;
		SBHTTPSServer.TSBSimpleHTTPSWSPongEvent obj = new SBHTTPSServer.TSBSimpleHTTPSWSPongEvent(this.a);
		hTTPSServer.OnWebSocketPong += obj;
		SBHTTPSServer.TElSimpleHTTPSServer hTTPSServer2 = this.ajr;
		SBHTTPSServer.TSBSimpleHTTPSWSTextDataEvent obj2 = new SBHTTPSServer.TSBSimpleHTTPSWSTextDataEvent(this.a);
		hTTPSServer2.OnWebSocketTextData += obj2;
		SBHTTPSServer.TElSimpleHTTPSServer hTTPSServer3 = this.ajr;
		SBHTTPSServer.TSBSimpleHTTPSWSBinaryDataEvent obj3 = new SBHTTPSServer.TSBSimpleHTTPSWSBinaryDataEvent(this.a);
		hTTPSServer3.OnWebSocketBinaryData += obj3;
		SBHTTPSServer.TElSimpleHTTPSServer hTTPSServer4 = this.ajr;
		SBHTTPSServer.TSBSimpleHTTPSServerAuthAttemptEvent obj4 = new SBHTTPSServer.TSBSimpleHTTPSServerAuthAttemptEvent(this.v);
		hTTPSServer4.OnAuthAttempt += obj4;
		SBHTTPSServer.TElSimpleHTTPSServer hTTPSServer5 = this.ajr;
		SBHTTPSServer.TSBSimpleHTTPSServerRequestEvent obj5 = new SBHTTPSServer.TSBSimpleHTTPSServerRequestEvent(this.w);
		hTTPSServer5.OnRequest += obj5;
	}

	/// <summary>
	/// The flag travels in an array so the target's choice reaches the server; without a target it
	/// keeps its incoming value.
	/// </summary>
	protected override void v(object A_0, long A_1, string A_2, string A_3, ref bool A_4)
	{
		bool[] al = sbx200hu.a(A_4);
		if (this.ajw != null)
		{
			((sbx200fy)this.ajw).FireAuthAttempt(A_1, A_2, A_3, al);
		}
		A_4 = sbx200hu.a(al);
	}

	protected override void w(object A_0, long A_1, TElHTTPServerRequestParams A_2, TElHTTPServerResponseParams A_3, ref bool A_4)
	{
		bool[] al = sbx200hu.a(A_4);
		if (this.ajw != null)
		{
			// Only GET requests reach the target. Any other method gets status 405 and the ref
			// flag forced true, and the target never sees it. With no target, neither step runs
			// and the flag comes back unchanged.
			if (A_2.Method == TSBHTTPMethod.hmGet)
			{
				((sbx200fy)this.ajw).FireGetRequest(A_1, A_2.URL, al);
			}
			else
			{
				A_3.StatusCode = 405;
				al = sbx200hu.a(true);
			}
		}
		A_4 = sbx200hu.a(al);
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

	public sbx200fz(object A_0, object A_1) : base(A_0, A_1)
	{
	}

	public override void a9()
	{
		base.a9();
	}

	public override void j()
	{
		sbx200fz value = this;
		// The named hook is called with ajr before base.j() runs.
		value.a(0, "CWebSocketServer.BeforeStartServer.HTTPSServer", (object)this.aju);
		base.j();
	}

	public override void k()
	{
		sbx200fz value = this;
		value.a(0, "CWebSocketServer.BeforeStopServer.HTTPSServer", (object)this.aju);
		base.k();
	}

	public override void @as(long A_0, string A_1)
	{
		sbx200fz value = this;
		value.ad();
		try
		{
			this.ajr.SendWSText(A_0, A_1);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to send data");
		}
	}

	public override void at(long A_0, byte[] A_1)
	{
		sbx200fz value = this;
		value.ad();
		try
		{
			this.ajr.SendWSData(A_0, A_1);
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to send data");
		}
	}

	/// <summary>
	/// Returns true once SendWSPing returns; false is reachable only if sbx200h1.a returns instead
	/// of throwing.
	/// </summary>
	public override bool au(long A_0)
	{
		sbx200fz value = this;
		value.ad();
		bool result;
		try
		{
			this.ajr.SendWSPing(A_0);
			result = true;
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Failed to send data");
			result = false;
		}
		return result;
	}
}
