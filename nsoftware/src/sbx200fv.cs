/*
 * Wraps a WebDAV server object created in h(). b() hooks its quota, authentication and
 * before-request events, and each handler forwards to the event target in ajw when one is set. The
 * property methods read or write the server's settings directly. j() copies the user list held in
 * bww into the server's user store before the base start, and k() flushes metadata before the base
 * stop.
 */
using SBUtils;
using SBX509;
using SBSocket;
using SBSSLCommon;
using SBSSLClient;
using SBSSLServer;
using SBHTTPSCommon;
using SBHTTPSClient;
using SBHTTPSServer;
using SBWebSocketCommon;
using SBWebSocketClient;
using SBWebSocketServer;
using SBWebDAVServer;

#pragma warning disable 1573, 1591

public class sbx200fv : sbx200bz
{
	
	protected TElSimpleWebDAVServer bwv;
	
	protected sbx200bn bww;
	
	protected sbx200bn bwx;

	protected override TElSimpleSSLServer h()
	{
		SBSSLServer.TElSimpleSSLServer u = new SBWebDAVServer.TElSimpleWebDAVServer();
		this.bwv = u as SBWebDAVServer.TElSimpleWebDAVServer;
		this.bwv.DeleteWithProperties = true;
		return u;
	}

	/// <summary>
	/// Only an sbx200fu is accepted as the event target; any other object leaves ajw as it was.
	/// </summary>
	protected override void i(object A_0, object A_1)
	{
		if (A_0 is sbx200fu)
		{
			this.ajw = (sbx200fu)A_0;
		}
	}

	protected virtual void b()
	{
		SBWebDAVServer.TElSimpleWebDAVServer u = this.bwv;
		SBWebDAVServer.TSBSimpleWebDAVQueryQuotaEvent obj = new SBWebDAVServer.TSBSimpleWebDAVQueryQuotaEvent(this.a);
		u.OnQueryQuota += obj;
		SBWebDAVServer.TElSimpleWebDAVServer u2 = this.bwv;
		SBHTTPSServer.TSBSimpleHTTPSServerAuthAttemptEvent obj2 = new SBHTTPSServer.TSBSimpleHTTPSServerAuthAttemptEvent(this.a);
		u2.OnAuthAttempt += obj2;
		SBWebDAVServer.TElSimpleWebDAVServer u3 = this.bwv;
		SBWebDAVServer.TSBSimpleWebDAVBeforeRequestEvent obj3 = new SBWebDAVServer.TSBSimpleWebDAVBeforeRequestEvent(this.a);
		u3.OnBeforeRequest += obj3;
	}

	/// <summary>
	/// The ref flag goes to the handler inside an array from sbx200hu.a and is read back after the
	/// call, so the handler's choice reaches the server. With no target, the flag keeps its
	/// incoming value.
	/// </summary>
	protected virtual void a(object A_0, long A_1, string A_2, string A_3, ref bool A_4)
	{
		bool[] u = sbx200hu.a(A_4);
		if (this.ajw != null)
		{
			((sbx200fu)this.ajw).FireAuthAttempt(A_1, A_2, A_3, u);
		}
		A_4 = sbx200hu.a(u);
	}

	/// <summary>
	/// The quota values are round-tripped only when a target exists; otherwise both ref values stay
	/// as the server passed them.
	/// </summary>
	protected virtual void a(object A_0, long A_1, string A_2, ref long A_3, ref long A_4)
	{
		if (this.ajw != null)
		{
			long[] u = sbx200hu.b(A_3);
			long[] u2 = sbx200hu.b(A_4);
			((sbx200fu)this.ajw).FireQueryQuota(A_1, A_2, u, u2);
			A_3 = sbx200hu.a(u);
			A_4 = sbx200hu.a(u2);
		}
	}

	protected void a(object A_0, long A_1, TElHTTPServerRequestParams A_2, ref bool A_3, ref int A_4, ref string A_5)
	{
		if (this.ajw != null)
		{
			bool[] u = sbx200hu.a(A_3);
			TSBHTTPMethod tSBHTTPMethod = A_2.Method;
			string tSBHTTPMethod2 = null;
			// Any method value not listed here leaves the name null when the event fires.
			switch (tSBHTTPMethod)
			{
			case TSBHTTPMethod.hmGet:
				tSBHTTPMethod2 = "GET";
				break;
			case TSBHTTPMethod.hmPost:
				tSBHTTPMethod2 = "POST";
				break;
			case TSBHTTPMethod.hmHead:
				tSBHTTPMethod2 = "HEAD";
				break;
			case TSBHTTPMethod.hmOptions:
				tSBHTTPMethod2 = "OPTIONS";
				break;
			case TSBHTTPMethod.hmDelete:
				tSBHTTPMethod2 = "DELETE";
				break;
			case TSBHTTPMethod.hmTrace:
				tSBHTTPMethod2 = "TRACE";
				break;
			case TSBHTTPMethod.hmPut:
				tSBHTTPMethod2 = "PUT";
				break;
			case TSBHTTPMethod.hmConnect:
				tSBHTTPMethod2 = "CONNECT";
				break;
			case TSBHTTPMethod.hmCustom:
				tSBHTTPMethod2 = A_2.CustomMethod;
				break;
			}
			((sbx200fu)this.ajw).FireBeforeRequest(A_1, tSBHTTPMethod2, A_2.URL, u);
			A_3 = sbx200hu.a(u);
			// A rejected request gets an error reply. For example, a handler that clears the flag
			// for a PUT makes the server answer 405 Method Not Allowed.
			if (!A_3)
			{
				A_4 = 405;
				A_5 = "Method Not Allowed";
			}
		}
	}

	public sbx200bn c()
	{
		sbx200bn u = this.bwx;
		return u;
	}

	/// <summary>
	/// bww stays the single owned list. A non-null argument is copied into it through bww.a, and
	/// bwx then points at bww. A null argument empties bww and sets bwx to null. As a result, c()
	/// returns bww or null, never the caller's object, and passing the object c() already returns
	/// does nothing.
	/// </summary>
	public void a(sbx200bn A_0)
	{
		if ((object)A_0 != (object)this.bwx)
		{
			if (A_0 != null)
			{
				this.bww.a(A_0);
				this.bwx = this.bww;
				return;
			}
			this.bww.Clear();
			this.bwx = null;
		}
	}

	public string d()
	{
		string u = this.bwv.DocumentRoot;
		return u;
	}

	public void a(string A_0)
	{
		this.bwv.DocumentRoot = A_0;
	}

	public string e()
	{
		string u = this.bwv.MetadataRoot;
		return u;
	}

	public void b(string A_0)
	{
		this.bwv.MetadataRoot = A_0;
	}

	public string g()
	{
		string u = this.bwv.AuthRealm;
		return u;
	}

	public void c(string A_0)
	{
		this.bwv.AuthRealm = A_0;
	}

	public bool i()
	{
		bool u = this.bwv.AuthBasic;
		return u;
	}

	public void a(bool A_0)
	{
		this.bwv.AuthBasic = A_0;
	}

	public bool m()
	{
		bool u = this.bwv.AuthDigest;
		return u;
	}

	public void b(bool A_0)
	{
		this.bwv.AuthDigest = A_0;
	}

	public int n()
	{
		int u = this.bwv.AuthDigestExpire;
		return u;
	}

	public void a(int A_0)
	{
		this.bwv.AuthDigestExpire = A_0;
	}

	public int o()
	{
		// The stored value is divided by 1000 with truncation, so a stored 1500 reads back as 1.
		int u = this.bwv.MetadataFlushTimeout / 1000;
		return u;
	}

	public void b(int A_0)
	{
		// The argument is scaled by 1000, so 5 stores 5000; arguments up to 2147483 keep their
		// value in int.
		this.bwv.MetadataFlushTimeout = A_0 * 1000;
	}

	protected override string a7(string A_0)
	{
		string text = base.a7(A_0);
		return text;
	}

	protected override void a8(string A_0, string A_1)
	{
		base.a8(A_0, A_1);
	}

	public sbx200fv(object A_0, object A_1) : base(A_0, A_1)
	{
		this.bww = new sbx200bn();
		this.bwx = this.bww;
		// b() dereferences bwv, so h() must have assigned it before this body runs.
		this.b();
	}

	public override void a9()
	{
		object obj = this.bww;
		sbx200hu.a(ref obj);
		this.bww = (sbx200bn)obj;
		base.a9();
	}

	public override void j()
	{
		sbx200fv value = this;
		// Users are rebuilt from bww on each start, so changes to the list take effect at the next
		// start.
		this.bwv.Users.Clear();
		int num = this.bww.get_Count() - 1;
		for (int num2 = 0; num2 <= num; num2++)
		{
			this.bwv.Users.AddUniversalUser(this.bww.a(num2).x());
		}
		value.a(0, "CWebDAVServer.BeforeStartServer.WebDAVServer", (object)this.aju);
		base.j();
	}

	public override void k()
	{
		sbx200fv value = this;
		value.a(0, "CWebDAVServer.BeforeStopServer.WebDAVServer", (object)this.aju);
		// Metadata is flushed before base.k() runs.
		this.bwv.FlushMetadata();
		base.k();
	}
}
