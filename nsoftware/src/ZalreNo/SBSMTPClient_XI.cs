/*
 * Wraps a SecureBlackbox `TElSMTPClient` so that one object can connect, log in, send mail and
 * report each SMTP exchange to an owning `sbx200e1`. `sbx200e2` builds a new client on every
 * connect: `b(string, int)` calls `a(address, port)` to configure it and wire its events, then
 * opens it, records server capabilities into an `sbx200e3`, and logs in if a user name is set. The
 * send methods need a live client. `d()` closes the client and releases the client and its
 * per-connection certificate, CRL and OCSP storages, so the object can connect again. `sbx200ez`
 * holds an expiry, address and port and forwards its other getters to a nested `sbx200et`.
 * `sbx200e0` is a typed list of `sbx200ev` items.
 */
using System;
using System.IO;
using System.Collections;

using SBUtils;
using SBConstants;

namespace ZalreNo
{
	#region sbx200ez

	public partial class sbx200ez : sbx200ge
	{
		protected internal string a;
		protected internal int boc;
		protected internal long bod;
		/// <summary>
		/// Created in both constructors and released in a9. Every getter from e() to ap() reads
		/// from this object, so those getters report whatever it currently holds.
		/// </summary>
		protected internal sbx200et boe;

		/// <summary>
		/// The type check comes before any field is read. Only bod, a and boc are copied; boe is
		/// not, so the target keeps its own sbx200et.
		/// </summary>
		public override void g(sbx200ge source)
		{
			if (!(source is sbx200ez))
				sbx200hu.c();
			bod = (source as sbx200ez).bod;
			a = (source as sbx200ez).a;
			boc = (source as sbx200ez).boc;
		}

		/// <summary>
		/// Returns a new default instance, not a copy; no fields come from this one.
		/// </summary>
		public override sbx200ge f()
		{
			sbx200ge result = new sbx200ez();
			return result;
		}

		public string b()
		{
			string result = a;
			return result;
		}

		public long c()
		{
			long result = bod;
			return result;
		}

		public int d()
		{
			int result = boc;
			return result;
		}

		/// <summary>
		/// Each getter from here to ap() forwards one call to boe and returns that result
		/// unchanged.
		/// </summary>
		public string e()
		{
			string result = boe.an();
			return result;
		}

		public string g()
		{
			string result = boe.ao();
			return result;
		}

		public int i()
		{
			int result = boe.ap();
			return result;
		}

		public int m()
		{
			int result = boe.aq();
			return result;
		}

		public string n()
		{
			string result = boe.@as();
			return result;
		}

		public string o()
		{
			string result = boe.at();
			return result;
		}

		public string p()
		{
			string result = boe.au();
			return result;
		}

		public string q()
		{
			string result = boe.ay();
			return result;
		}

		public string r()
		{
			string result = boe.a6();
			return result;
		}

		public int s()
		{
			int result = boe.a7();
			return result;
		}

		public string t()
		{
			string result = boe.a8();
			return result;
		}

		public int u()
		{
			int result = boe.ba();
			return result;
		}

		public string v()
		{
			string result = boe.bb();
			return result;
		}

		public int w()
		{
			int result = boe.av();
			return result;
		}

		public string x()
		{
			string result = boe.bc();
			return result;
		}

		public string aa()
		{
			string result = boe.bd();
			return result;
		}

		public int ab()
		{
			int result = boe.be();
			return result;
		}

		public string ad()
		{
			string result = boe.bf();
			return result;
		}

		public long ag()
		{
			long result = boe.bg();
			return result;
		}

		public long an()
		{
			long result = boe.bh();
			return result;
		}

		public string ao()
		{
			string result = boe.bi();
			return result;
		}

		public string ap()
		{
			string result = boe.bj();
			return result;
		}

		public sbx200ez()
		{
			boe = new sbx200et();
		}

		/// <summary>
		/// expires, address and port go to bod, a and boc, which c(), b() and d() return.
		/// </summary>
		public sbx200ez(long expires, string address, int port)
		{
			boe = new sbx200et();
			bod = expires;
			a = address;
			boc = port;
		}

		/// <summary>
		/// Passes boe by reference through sbx200hu.a and stores back what comes out, before the
		/// base teardown runs.
		/// </summary>
		public override void a9()
		{
			object obj = boe;
			sbx200hu.a(ref obj);
			boe = (sbx200et)obj;
			base.a9();
		}
	}

	#endregion

	#region sbx200e0

	[sbx200hq("SSHKeyList", "SSHKey")]
	public class sbx200e0 : sbx200hv, System.Collections.IList
	{
		public sbx200e0()
		{
		}

		/// <summary>
		/// Casts the element returned by g(index). An element of any other type fails with
		/// InvalidCastException.
		/// </summary>
		public sbx200ev a(int index)
		{
			sbx200ev result = (sbx200ev)g(index);
			return result;
		}

		public override void a9()
		{
			base.a9();
		}

		/// <summary>
		/// Copies the contents of source through the base class's c.
		/// </summary>
		public void a(sbx200e0 source)
		{
			base.c((sbx200hv)source);
		}

		public sbx200ev this[int Index]
		{
			get
			{
				return a(Index);
			}
		}
	}

	#endregion

	#region sbx200e2

	public class sbx200e2 : sbx200hz
	{
		/// <summary>
		/// Set only when the constructor's owner is an sbx200e1. Each event handler checks it
		/// before firing, so without an owner, events go nowhere.
		/// </summary>
		protected sbx200e1 bof;
		protected string bog;
		/// <summary>
		/// boh is the last command line sent. boi is true while a DATA or BDAT body is being sent.
		/// boj is true once a reply has arrived since that command; a() and b() use these to label
		/// traffic.
		/// </summary>
		protected string boh;
		protected bool boi;
		protected bool boj;
		protected sbx200b4 f;
		protected string bok;
		protected sbx200e3 h;
		protected string bol;
		/// <summary>
		/// Chunk size for binary mode; the constructor sets it to 65536, and a(address, port)
		/// copies it into each new client.
		/// </summary>
		protected int j;
		protected bool k;
		protected bool l;
		protected bool bom;
		protected int bon;
		protected string boo;
		protected sbx200bi bop;
		protected sbx200ad boq;
		protected sbx200t bor;
		protected sbx200ae bos;
		protected sbx200af bot;
		protected sbx200h8 bou;
		protected sbx200t bov;
		protected sbx200t bow;
		protected sbx200t box;
		protected sbx200ab y;
		protected sbx200ac z;
		protected sbx200t boy;
		/// <summary>
		/// Null whenever there is no connection; c() and b(string, int) test it to decide whether
		/// the object is connected.
		/// </summary>
		protected SBSMTPClient.TElSMTPClient boz;
		/// <summary>
		/// Index of the next certificate in ae that the certificate-needed handler hands out.
		/// </summary>
		protected int ac;
		/// <summary>
		/// These storages are rebuilt from bov, bow, box, y, z and boy on each connect and released
		/// in d().
		/// </summary>
		protected SBCustomCertStorage.TElMemoryCertStorage bpa;
		protected SBCustomCertStorage.TElMemoryCertStorage ae;
		protected SBCustomCertStorage.TElMemoryCertStorage af;
		protected SBCRLStorage.TElMemoryCRLStorage ag;
		protected SBOCSPStorage.TElOCSPResponseStorage ah;
		protected SBCustomCertStorage.TElMemoryCertStorage ai;
		protected sbx200aa aj;

		/// <summary>
		/// When boq.ad() returns 3, copies the web tunnel response headers and body into boq, then
		/// passes the client and bop to sbx200iv.a.
		/// </summary>
		protected void b()
		{
			if (boq.ad() == 3)
			{
				boq.g(boz.WebTunnelResponseHeaders.Text);
				boq.h(boz.WebTunnelResponseBody);
			}
			sbx200iv.a(boz, bop);
		}

		/// <summary>
		/// Builds a new client for one connection: it resets the certificate index and command
		/// tracking, hooks every event to a handler in this class, and copies in the settings.
		/// Values set through a8 therefore take effect only here, on the next connect.
		/// </summary>
		protected void a(string address, int port)
		{
			ac = 0;
			boh = sbx200hu.h();
			boi = false;
			boj = false;
			boz = new SBSMTPClient.TElSMTPClient();
			boz.OnCertificateNeededEx += new SBSSLClient.TSBCertificateNeededExEvent(a);
			boz.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(a);
			boz.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(a);
			boz.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(a);
			boz.OnKeyNeeded += new SBSSLClient.TSBClientKeyNeededEvent(a);
			boz.OnError += new SBUtils.TSBErrorEvent(a);
			boz.OnProgress += new SBTypes.TSBProgressEvent(a);
			boz.OnReceived += new SBUtils.TSBReceivedTextDataEvent(a);
			boz.OnSent += new SBUtils.TSBSentTextDataEvent(b);
			boz.Address = address;
			boz.AllowBinaryMode = k;
			boz.BinaryChunkSize = j;
			boz.Domain = bog;
			boz.Port = port;
			boz.RemoveBCC = bom;
			boz.SendBufferSize = bon;
			sbx200ix.a(boz, bos, boq, bot);
			// Values 0 and 1 both turn TLS off, 2 selects explicit TLS and 3 implicit TLS. Any
			// other value leaves UseSSL and SSLMode as the client set them.
			switch (bot.au())
			{
				case 0:
					boz.UseSSL = false;
					break;
				case 1:
					boz.UseSSL = false;
					break;
				case 2:
					boz.UseSSL = true;
					boz.SSLMode = SBSSLCommon.TSBSSLMode.smExplicit;
					break;
				case 3:
					boz.UseSSL = true;
					boz.SSLMode = SBSSLCommon.TSBSSLMode.smImplicit;
					break;
			}
			bpa = new SBCustomCertStorage.TElMemoryCertStorage();
			sbx200h3.a(bov, bpa, false);
			ae = new SBCustomCertStorage.TElMemoryCertStorage();
			sbx200h3.a(bow, ae, false);
			af = new SBCustomCertStorage.TElMemoryCertStorage();
			sbx200h3.a(box, af, false);
			ag = new SBCRLStorage.TElMemoryCRLStorage();
			sbx200h3.a(y, ag, false);
			ah = new SBOCSPStorage.TElOCSPResponseStorage();
			sbx200h3.a(z, ah, false);
			ai = new SBCustomCertStorage.TElMemoryCertStorage();
			// Only this last storage, filled from boy, is loaded with true as the third argument.
			sbx200h3.a(boy, ai, true);
		}

		protected void c()
		{
			// Reports error 1048579 through sbx200hu.b; every send method calls this before
			// touching boz.
			if (boz == null)
				sbx200hu.b(1048579, "The client is not connected");
		}

		/// <summary>
		/// Byte counters that the constructor hands to bop as sbx200iu delegates. Both return 0
		/// when no client exists.
		/// </summary>
		protected long a(object sender)
		{
			long result;
			if (boz == null)
			{
				result = 0L;
			}
			else
			{
				result = boz.TotalBytesSent;
			}
			return result;
		}

		protected long c(object sender)
		{
			long result;
			if (boz == null)
			{
				result = 0L;
			}
			else
			{
				result = boz.TotalBytesReceived;
			}
			return result;
		}

		/// <summary>
		/// Hands out ae's certificates one per call. With two certificates, successive calls give
		/// ae[0], ae[1], then null; the null resets ac to 0, so the next request starts over.
		/// </summary>
		protected void a(object sender, ref SBX509.TElX509Certificate certificate)
		{
			if (ae != null && ac < ae.Count)
			{
				certificate = ae[ac];
				ac = ac + 1;
			} else
			{
				certificate = null;
				ac = 0;
			}
		}

		/// <summary>
		/// Asks the owner only about a certificate with no chain or the first one in its chain; any
		/// other certificate is set to cvOk without asking. The host falls back to RemoteIP when
		/// RemoteHost is empty.
		/// </summary>
		protected void a(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
		{
			bop.afp = boz.ConnectionInfo.ClientAuthRequested;
			if (certificate.Chain == null || certificate.Chain[0].Equals(certificate))
			{
				sbx200h3.a(certificate, bor, true);
				bool[] accept = sbx200hu.a(false);
				string host = boz.RemoteHost;
				if (host == null || host.Length == 0)
				{
					host = boz.RemoteIP;
				} if (bof != null)
				{
					bof.FireCertificateValidate(host, accept);
				} if (sbx200hu.a(accept))
				{
					validity = SBX509.TSBCertificateValidity.cvOk;
					if (bow != null)
					{
						sbx200h3.a(bow, ae, true);
					} else
					{
						ae.Clear();
					}
				} else
				{
					validity = SBX509.TSBCertificateValidity.cvInvalid;
				}
			} else
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
			}
		}

		/// <summary>
		/// Pre-shared key callback: records the server's identity hint in bop and returns the
		/// identity as UTF-8 bytes of bot.an(). The key is cloned from bot.ao(), so the client gets
		/// its own array.
		/// </summary>
		protected void a(object sender, string identityHint, ref byte[] identity, ref byte[] key, ref int cipher)
		{
			bop.f(identityHint);
			identity = SBStrUtils.__Global.StrToUTF8(bot.an());
			key = SBUtils.__Global.CloneArray(bot.ao());
			cipher = sbx200ix.a(bot.ap());
		}

		/// <summary>
		/// Wraps cancel in a bool array so that the owner's handler can change it, then reads the
		/// result back into cancel.
		/// </summary>
		protected void a(object sender, long total, long current, ref bool cancel)
		{
			if (bof == null)
				return;bool[] flags = sbx200hu.a(cancel);
			bof.FireProgress(total, current, flags);
			cancel = sbx200hu.a(flags);
		}

		/// <summary>
		/// Configures the validator with bot.at() and the connection's storages, then registers it
		/// with bou.a; the finished handler later calls bou.b on it.
		/// </summary>
		protected void a(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
		{
			sbx200h2.a(validator, bot.at(), false, false, 0, ai, af, ag, ah, bpa);
			bou.a(validator);
		}

		/// <summary>
		/// Forwards only errorCode, with an empty message; the fatal and remote flags are not
		/// passed on.
		/// </summary>
		protected void a(object sender, int errorCode, bool fatal, bool remote)
		{
			if (bof != null)
			{
				bof.FireError(errorCode, "");
			}
		}

		/// <summary>
		/// Appends the validator's log to bop and records the validity and reason. When automatic
		/// validation is on and an owner exists, the validator's verdict becomes the owner's
		/// default answer, and the owner's answer wins. bou.b runs in every case.
		/// </summary>
		protected void a(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
		{
			bop.e(bop.bk() + validator.InternalLogger.Log.Text);
			bop.l(sbx200h2.a(validity));
			bop.m(sbx200h2.q(reason));
			bop.afp = boz.ConnectionInfo.ClientAuthRequested;
			sbx200h3.a(certificate, bor, true);
			if (boz.AutoValidateCertificates && !ReferenceEquals(bof, null))
			{
				bool[] accept;
				if (validity == SBX509.TSBCertificateValidity.cvOk)
				{
					accept = sbx200hu.a(true);
				}
				else
				{
					accept = sbx200hu.a(false);
				} string host = boz.RemoteHost;
				if (host == null || host.Length == 0)
				{
					host = boz.RemoteIP;
				} bof.FireCertificateValidate(host, accept);
				if (sbx200hu.a(accept))
				{
					validity = SBX509.TSBCertificateValidity.cvOk;
					if (bow != null)
					{
						sbx200h3.a(bow, ae, true);
					} else
					{
						ae.Clear();
					}
				} else
				{
					validity = SBX509.TSBCertificateValidity.cvInvalid;
				}
			} bou.b(validator);
		}

		/// <summary>
		/// Handles a server reply. Example: after "DATA" is sent, boi is true and boj false, so the
		/// 354 reply only sets boj. The body goes out as data, and the final reply, with boi and
		/// boj both true, ends the body mode.
		/// </summary>
		protected void a(object sender, byte[] data)
		{
			if (bof == null)
				return;
			if (boi && boj)
			{
				boi = false;
			} boj = true;
			string reply = SBUtils.__Global.StringOfBytes(data);
			// Only a trailing "\r\n" is dropped: the length passed is two less than the reply's
			// length.
			if (SBStrUtils.__Global.StringEndsWith(reply, "\r\n"))
			{
				reply = SBStrUtils.__Global.StringSubstring(reply, sbx200hu.j(), (reply != null ? reply.Length : 0) - 2);
			}
			// Pairs the reply with the last command in boh.
			bof.FireCommandReply(boh, reply);
		}

		/// <summary>
		/// Handles sent text. In body mode the bytes are reported as message data; otherwise they
		/// are a command line, which is trimmed, reported, and clears boj.
		/// </summary>
		protected void b(object sender, byte[] data)
		{
			if (bof == null)
			{
				return;
			} if (boi)
			{
				bof.FireCommandData(boh, SBUtils.__Global.StringOfBytes(data));
			} else
			{
				boh = SBUtils.__Global.StringOfBytes(data);
				if (SBStrUtils.__Global.StringEndsWith(boh, "\r\n"))
				{
					boh = SBStrUtils.__Global.StringSubstring(boh, sbx200hu.j(), (boh != null ? boh.Length : 0) - 2);
				} bof.FireCommand(boh); boj = false;
				// Only a command exactly "DATA" or one starting with "BDAT " switches later sent
				// data into body mode.
				if (SBStrUtils.__Global.StringEquals(boh, "DATA") || SBStrUtils.__Global.StringStartsWith(boh, "BDAT "))
				{
					boi = true;
				}
			}
		}

		/// <summary>
		/// Names are matched ignoring case; any name not listed here goes to the base class.
		/// </summary>
		protected override string a7(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "BinaryChunkSize"))
				result = f(j);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "BinaryMode"))
				result = ai(k);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "ForceLogin"))
				result = ai(l);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "RemoveBCC"))
				result = ai(bom);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "SendBufferSize"))
				result = f(bon);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "TempPath"))
				result = bl(boo);
			else result = base.a7(name);
			return result;
		}

		/// <summary>
		/// Setter counterpart of a7. Each parse helper receives the current value, and the int
		/// casts narrow what the helper returns.
		/// </summary>
		protected override void a8(string name, string value)
		{
			if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "BinaryChunkSize"))
				j = (int)((sbx200s)this).a(value, j);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "BinaryMode"))
				k = ((sbx200s)this).b(value, k);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "ForceLogin"))
				l = ((sbx200s)this).b(value, l);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "RemoveBCC"))
				bom = ((sbx200s)this).b(value, bom);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "SendBufferSize"))
				bon = (int)((sbx200s)this).a(value, bon);
			else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "TempPath"))
				boo = bm(value);
			else base.a8(name, value);
		}

		/// <summary>
		/// Defaults: binary chunks of 65536, binary mode off, forced login on, BCC removal on and a
		/// send buffer of 1048576 (1024 × 1024) bytes. bou is built over the same bos, boq and bot
		/// instances that w(), t() and x() return.
		/// </summary>
		public sbx200e2(object owner, object context)
			: base(owner, context)
		{
			if (owner is sbx200e1)
				bof = (sbx200e1)owner;
			boz = null;
			ac = 0;
			bpa = null;
			ae = null;
			af = null;
			ag = null;
			ah = null;
			ai = null;
			bog = sbx200hu.h();
			boh = sbx200hu.h();
			boi = false;
			boj = false;
			f = null;
			bok = sbx200hu.h();
			h = new sbx200e3();
			bol = sbx200hu.h();
			j = 65536;
			k = false;
			l = true;
			bom = true;
			bon = 1048576;
			boo = sbx200hu.h();
			bop = new sbx200bi();
			bop.a(new sbx200iu(a));
			bop.c(new sbx200iu(c));
			boq = new sbx200ad();
			bos = new sbx200ae();
			bot = new sbx200af();
			bot.h(0);
			bou = new sbx200h8(bos, boq, bot);
			bov = new sbx200t();
			bow = new sbx200t();
			box = new sbx200t();
			y = new sbx200ab();
			z = new sbx200ac();
			boy = new sbx200t();
			bor = new sbx200t();
			aj = new sbx200aa();
			sbx200id.a().h();
		}

		/// <summary>
		/// Disconnects first; the finally block still releases the configuration objects and runs
		/// the base teardown if d() throws.
		/// </summary>
		public override void a9()
		{
			try
			{
				d();
			} finally {
				object obj = bor;
				sbx200hu.a(ref obj);
				bor = (sbx200t)obj;
				obj = boy;
				sbx200hu.a(ref obj);
				boy = (sbx200t)obj;
				obj = z;
				sbx200hu.a(ref obj);
				z = (sbx200ac)obj;
				obj = y;
				sbx200hu.a(ref obj);
				y = (sbx200ab)obj;
				obj = box;
				sbx200hu.a(ref obj);
				box = (sbx200t)obj;
				obj = bow;
				sbx200hu.a(ref obj);
				bow = (sbx200t)obj;
				obj = bov;
				sbx200hu.a(ref obj);
				bov = (sbx200t)obj;
				obj = bot;
				sbx200hu.a(ref obj);
				bot = (sbx200af)obj;
				obj = bos;
				sbx200hu.a(ref obj);
				bos = (sbx200ae)obj;
				obj = boq;
				sbx200hu.a(ref obj);
				boq = (sbx200ad)obj;
				obj = bou;
				sbx200hu.a(ref obj);
				bou = (sbx200h8)obj;
				obj = bop;
				sbx200hu.a(ref obj);
				bop = (sbx200bi)obj;
				obj = f;
				sbx200hu.a(ref obj);
				f = (sbx200b4)obj;
				obj = h;
				sbx200hu.a(ref obj);
				h = (sbx200e3)obj;
				obj = aj;
				sbx200hu.a(ref obj);
				aj = (sbx200aa)obj;
				base.a9();
			}
		}

		/// <summary>
		/// Refuses to run while a client exists. Failures from Open go to sbx200h1.a, and a
		/// successful open records tunnel data and capabilities before AfterConnect.
		/// </summary>
		public void b(string address, int port)
		{
			if (boz != null)
				sbx200hu.b(1048579, "The component is already connected");
			a(address, port);
			a(0, "SMTPClient.BeforeConnect.Client", boz);
			try
			{
				boz.Open();
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex);
			} b();
			h.a(boz);
			a(0, "SMTPClient.AfterConnect.Client", boz);
			if (bof != null)
			{
				// Fires before the login below, so the owner can still change the user name or
				// password; d(string) and c(string) also push values into the live client.
				bof.FireBeforeAuth();
			}
			if (!sbx200hu.u(bol)) {
				try
				{
					boz.AllowAuthentication = true;
					boz.ForceAuthentication = l;
					boz.Username = bol;
					// Example: a password of "oauth:abc" enables XOAUTH2 at priority 100 and sends
					// "abc", skipping the six characters of the prefix.
					if (!SBStrUtils.__Global.StringStartsWith(bok, "oauth:", true))
					{
						boz.Password = bok;
					}
					else
					{
						boz["XOAUTH2"] = true;
						boz.set_SASLMechanismPriorities("XOAUTH2", 100);
						boz.Password = SBStrUtils.__Global.StringSubstring(bok, sbx200hu.j() + 6);
					}
					boz.Login();
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex);
				}
			}
		}

		/// <summary>
		/// Does nothing without a client. Capabilities and the server certificate list are cleared
		/// first.
		/// </summary>
		public void d()
		{
			if (boz == null)
				return;h.b();
			try
			{
				try
				{
					bor.Clear();
					boz.Close(false);
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex);
				}
			}
			finally
			{
				boh = sbx200hu.h();
				boi = false;
				boj = false;
				object obj = boz;
				sbx200hu.a(ref obj);
				boz = (SBSMTPClient.TElSMTPClient)obj;
				obj = ai;
				sbx200hu.a(ref obj);
				ai = (SBCustomCertStorage.TElMemoryCertStorage)obj;
				obj = af;
				sbx200hu.a(ref obj);
				af = (SBCustomCertStorage.TElMemoryCertStorage)obj;
				obj = ag;
				sbx200hu.a(ref obj);
				ag = (SBCRLStorage.TElMemoryCRLStorage)obj;
				obj = ah;
				sbx200hu.a(ref obj);
				ah = (SBOCSPStorage.TElOCSPResponseStorage)obj;
				obj = ae;
				sbx200hu.a(ref obj);
				ae = (SBCustomCertStorage.TElMemoryCertStorage)obj;
				obj = bpa;
				sbx200hu.a(ref obj);
				bpa = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			}
		}

		/// <summary>
		/// The file stream opened by sbx200h1.d is passed through sbx200hu.a in all cases. sbx200m
		/// exceptions pass through unchanged; all others go to sbx200h1.a.
		/// </summary>
		public void a(string fileName)
		{
			if (fileName == null || fileName.Length == 0)
				sbx200hu.b(1048577, "The filename is not set");
			c();
			try
			{
				Stream input = sbx200h1.d(fileName);
				try
				{
					boz.Send(input);
				} finally {
					object obj = input;
					sbx200hu.a(ref obj);
					input = (System.IO.Stream)obj;
				}
			}
			catch (sbx200m)
			{
				throw;
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex);
			}
		}

		/// <summary>
		/// Requires a message in f and a connection. When boo is set, the message is written to a
		/// GUID-named file under that path, sent, and passed to sbx200hu.k afterwards; otherwise it
		/// is written to memory.
		/// </summary>
		public void e()
		{
			if (f == null)
				sbx200hu.b(1048578, "No mail message has been provided");
			c();
			try
			{
				sbx200cj writer;
				object obj;
				if (!sbx200hu.u(boo))
				{
					string filename = SBStrUtils.__Global.PathConcatenate(boo, SBUtils.__Global.GenerateGUID());
					try
					{
						writer = new sbx200cj(null, null);
						try
						{
							writer.b(f);
							writer.b(filename);
						} finally {
							obj = writer;
							sbx200hu.a(ref obj);
							writer = (sbx200cj)obj;
						} a(filename);
					} finally {
						sbx200hu.k(filename);
					}
				}
				else
				{
					Stream temp = new MemoryStream();
					try
					{
						writer = new sbx200cj(null, null);
						try
						{
							writer.b(f);
							writer.b(temp);
						} finally {
							obj = writer;
							sbx200hu.a(ref obj);
							writer = (sbx200cj)obj;
						} SBStreams.__Global.StreamRewind(temp);
						a(temp);
					} finally {
						obj = temp;
						sbx200hu.a(ref obj);
						temp = (System.IO.Stream)obj;
					}
				}
			}
			catch (sbx200m)
			{
				throw;
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex);
			}
		}

		/// <summary>
		/// Sends from the caller's stream at its current position and does not release it. Unlike
		/// the other send methods, sbx200m exceptions here also go to sbx200h1.a.
		/// </summary>
		public void a(System.IO.Stream stream)
		{
			if (stream == null)
				sbx200hu.b(1048577, "No input stream provided");
			c();
			try
			{
				boz.Send(stream);
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex);
			}
		}

		/// <summary>
		/// There is no null check on data before sbx200h1.b wraps it in a stream, which is released
		/// after sending.
		/// </summary>
		public void a(byte[] data)
		{
			c();
			try
			{
				Stream input = sbx200h1.b(data);
				try
				{
					boz.Send(input);
				} finally {
					object obj = input;
					sbx200hu.a(ref obj);
					input = (System.IO.Stream)obj;
				}
			}
			catch (sbx200m)
			{
				throw;
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex);
			}
		}

		/// <summary>
		/// These getters return the stored objects themselves, so changes made through them affect
		/// the next connect.
		/// </summary>
		public sbx200t g()
		{
			sbx200t result = bov;
			return result;
		}

		public sbx200t i()
		{
			sbx200t result = bow;
			return result;
		}

		public sbx200bi m()
		{
			sbx200bi result = bop;
			return result;
		}

		public string n()
		{
			string result = bog;
			return result;
		}

		public sbx200t o()
		{
			sbx200t result = box;
			return result;
		}

		public sbx200ab p()
		{
			sbx200ab result = y;
			return result;
		}

		public sbx200ac q()
		{
			sbx200ac result = z;
			return result;
		}

		public sbx200b4 r()
		{
			sbx200b4 result = f;
			return result;
		}

		public string s()
		{
			string result = bok;
			return result;
		}

		public sbx200ad t()
		{
			sbx200ad result = boq;
			return result;
		}

		public sbx200t u()
		{
			sbx200t result = bor;
			return result;
		}

		public sbx200e3 v()
		{
			sbx200e3 result = h;
			return result;
		}

		public sbx200ae w()
		{
			sbx200ae result = bos;
			return result;
		}

		public sbx200af x()
		{
			sbx200af result = bot;
			return result;
		}

		public sbx200t aa()
		{
			sbx200t result = boy;
			return result;
		}

		public string ab()
		{
			string result = bol;
			return result;
		}

		public sbx200aa ad()
		{
			sbx200aa result = aj;
			return result;
		}

		/// <summary>
		/// The same reference is ignored. Null releases the field, and a later non-null value
		/// recreates it. Otherwise the contents are copied through a(value), so the caller keeps
		/// its own object.
		/// </summary>
		public void a(sbx200t value)
		{
			if ((value == bov))
				return;
			if (value == null)
			{
				object obj = bov;
				sbx200hu.a(ref obj);
				bov = (sbx200t)obj;
			}
			else
			{
				if (bov == null)
					bov = new sbx200t();
				bov.a(value);
			}
		}

		public void b(sbx200t value)
		{
			if ((value == bow))
				return;
			if (value == null)
			{
				object obj = bow;
				sbx200hu.a(ref obj);
				bow = (sbx200t)obj;
			}
			else
			{
				if (bow == null)
					bow = new sbx200t();
				bow.a(value);
			}
		}

		/// <summary>
		/// The domain is copied into the client only by the next connect.
		/// </summary>
		public void b(string value)
		{
			bog = value;
		}

		public void c(sbx200t value)
		{
			if ((value == box))
				return;
			if (value == null)
			{
				object obj = box;
				sbx200hu.a(ref obj);
				box = (sbx200t)obj;
			}
			else
			{
				if (box == null)
					box = new sbx200t();
				box.a(value);
			}
		}

		public void a(sbx200ab value)
		{
			if ((value == y))
				return;
			if (value == null)
			{
				object obj = y;
				sbx200hu.a(ref obj);
				y = (sbx200ab)obj;
			}
			else
			{
				if (y == null)
					y = new sbx200ab();
				y.a(value);
			}
		}

		public void a(sbx200ac value)
		{
			if ((value == z))
				return;
			if (value == null)
			{
				object obj = z;
				sbx200hu.a(ref obj);
				z = (sbx200ac)obj;
			}
			else
			{
				if (z == null)
					z = new sbx200ac();
				z.a(value);
			}
		}

		/// <summary>
		/// Same pattern as a(sbx200t), but the message contents are copied with g(value).
		/// </summary>
		public void a(sbx200b4 value)
		{
			if ((value == f))
				return;
			if (value == null)
			{
				object obj = f;
				sbx200hu.a(ref obj);
				f = (sbx200b4)obj;
			}
			else
			{
				if (f == null)
					f = new sbx200b4();
				f.g(value);
			}
		}

		/// <summary>
		/// Stored for the next connect and also pushed into a live client at once.
		/// </summary>
		public void c(string value)
		{
			bok = value;
			if (boz != null)
			{
				boz.Password = value;
			}
		}

		public void d(sbx200t value)
		{
			if ((value == boy))
				return;
			if (value == null)
			{
				object obj = boy;
				sbx200hu.a(ref obj);
				boy = (sbx200t)obj;
			}
			else
			{
				if (boy == null)
					boy = new sbx200t();
				boy.a(value);
			}
		}

		/// <summary>
		/// Stored for the next connect and pushed into a live client. A value that sbx200hu.u
		/// accepts makes b(string, int) skip login.
		/// </summary>
		public void d(string value)
		{
			bol = value;
			if (boz != null)
			{
				boz.Username = value;
			}
		}
	}

	#endregion

	#region sbx200e3

	/// <summary>
	/// Snapshot of the server's extension support, taken after connect and cleared on disconnect.
	/// </summary>
	public class sbx200e3 : sbx200ge
	{
		protected internal bool bpb;
		protected internal bool bpc;
		protected internal bool bpd;
		protected internal bool bpe;
		protected internal bool bpf;
		protected internal bool bpg;
		protected internal int bph;
		protected internal bool h;
		protected internal bool bpi;
		protected internal bool j;
		
		protected internal void b()
		{
			bpb = false;
			bpc = false;
			bpd = false;
			bpe = false;
			bpf = false;
			bpg = false;
			bph = 0;
			h = false;
			bpi = false;
			j = false;
		}

		/// <summary>
		/// Clears all values first, so nothing from an earlier server lingers; a null client leaves
		/// everything false and 0. The other flags are read only when EHLO is supported; otherwise
		/// they stay false and the size stays 0.
		/// </summary>
		protected internal void a(SBSMTPClient.TElSMTPClient client)
		{
			b();
			if (client == null)
				return;
			bpd = client.ExtensionEHLOSupported;
			if (bpd)
			{
				bpb = client.ExtensionAuthLoginSupported;
				bpc = client.ExtensionAuthPlainSupported;
				bpe = client.ExtensionBinarySupported;
				bpf = client.ExtensionChunkingSupported;
				bpg = client.ExtensionDSNSupported;
				bph = client.MaxMessageSize;
				h = client.ExtensionSASLLoginSupported;
				bpi = client.ExtensionSizeSupported;
				j = client.ExtensionStatusCodesSupported;
			}
		}

		/// <summary>
		/// A null source resets every value instead of failing. bpi is read through r(), which
		/// returns the same field.
		/// </summary>
		public override void g(sbx200ge source)
		{
			if (source == null)
			{
				b();
				return;
			} if (!(source is sbx200e3))
				sbx200hu.c();
			base.g(source);
			bpb = (source as sbx200e3).bpb;
			bpc = (source as sbx200e3).bpc;
			bpd = (source as sbx200e3).bpd;
			bpe = (source as sbx200e3).bpe;
			bpf = (source as sbx200e3).bpf;
			bpg = (source as sbx200e3).bpg;
			bph = (source as sbx200e3).bph;
			h = (source as sbx200e3).h;
			bpi = (source as sbx200e3).r();
			j = (source as sbx200e3).j;
		}

		public override sbx200ge f()
		{
			sbx200ge result = new sbx200e3();
			return result;
		}

		public sbx200e3()
		{
			b();
		}

		public override void a9()
		{
			base.a9();
		}

		public bool c()
		{
			bool result = bpb;
			return result;
		}

		public bool d()
		{
			bool result = bpc;
			return result;
		}

		public bool e()
		{
			bool result = bpd;
			return result;
		}

		public bool g()
		{
			bool result = bpe;
			return result;
		}

		public bool i()
		{
			bool result = bpf;
			return result;
		}

		public bool m()
		{
			bool result = bpg;
			return result;
		}

		public int n()
		{
			int result = bph;
			return result;
		}

		public bool o()
		{
			bool result = h;
			return result;
		}

		public bool p()
		{
			bool result = bpi;
			return result;
		}

		public bool q()
		{
			bool result = j;
			return result;
		}

		/// <summary>
		/// Returns the same value as p().
		/// </summary>
		public bool r()
		{
			return p();
		}
	}

	#endregion
}
