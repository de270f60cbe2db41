/*
 * Wraps one TElHTTPSClient (ahl) as an HTTP client component with Get, Put, Post, Head, Trace,
 * Delete, Options and PostWebForm calls, plus byte, file and stream variants of several. Each
 * request calls g() first, which builds fresh certificate, CRL and OCSP storages from the user
 * lists and copies proxy, connection and TLS settings onto ahl. The request then runs into an
 * output stream, and the response body is read into ahm. A finally block always frees the storages
 * through i(), closes ahl and detaches the stream. The constructor wires ahl's events through ar()
 * to handlers that convert header lists, record connection details and forward to eventSink when
 * one was supplied. Settings are also readable and writable by name through a7 and a8.
 */
using System;
using System.Runtime.CompilerServices;
using SBSocket;
using SBUtils;
using SBSession;
using SBTypes;
using SBHTTPT;
using SBX509;
using SBConstants;
using SBCertificateChainSortedList;
using SBCustomCertStorage;
using SBStringList;
using SBIP;
using SBDynArrays;
using SBStrUtils;
using SBCrypto;
using SBStreams;
using SBSocketCommon;
using SBX509Common;
using SBPEM;
using SBSocketThread;
using SBOIDUtils;
using SBProvider;
using SBCryptoProv;
using SBPassword;
using SBRDN;
using SBBaseClasses;
using SBASN1Tree;
using SBCustomCertStorageCryptoProvider;
using SBKTDef;
using SBRSA;
using SBRSAProvider;
using SBPrivateKey;
using SBPublicKey;
using SBASN1Tbl;
using SBCertValidation;
using SBDSA;
using SBASN1;
using SBTrustedCACertificates;
using SBGSSContext;
using SBSChannelProviderCommon;
using SBRDNC;
using SBSymmetricCrypto;
using SBCRL;
using SBCMSAlgID;
using SBHashFunction;
using SBHTTPSCommon;
using SBKeyStorage;
using SBLDAPUtils;
using SBCharset;
using SBHTTPSClient;
using SBCertValidator;
using SBCRLStorage;
using SBExtension;
using SBOCSPStorage;
using SBOCSPCommon;
using SBUILTypes;
using SBUIL;
using SBMessages;
using SBSimpleSSL;
using SBHTTPSClientConfigurator;
using SBHTTPSClientCustomAuthenticator;

/// <summary>
///  
///            HTTP client. </summary>
[sbx200hn("HTTPClient", 769, "")]
public class sbx200bs : sbx200hz {
	/// <summary>
	/// Set only in aq, and only when the first constructor argument is a sbx200br. Every Fire call
	/// is guarded by a null check, so without it events are dropped and the handlers fall back to
	/// their defaults.
	/// </summary>
	private sbx200br eventSink;
	/// <summary>
	/// The single client every request runs on. It is created in the constructor before ar()
	/// subscribes to it and before aht and ahu are given it, and it is freed in a9.
	/// </summary>
	protected SBHTTPSClient.TElHTTPSClient ahl;
	/// <summary>
	/// Response body of the last request, filled by StreamReadAll after the request completes. m, n
	/// and i(string) read it.
	/// </summary>
	protected byte[] ahm;
	/// <summary>
	/// ahn holds the outgoing request headers exchanged in handler b. aho collects received headers
	/// through handler a. g() clears both at the start of each request.
	/// </summary>
	protected sbx200bt ahn;
	protected sbx200bt aho;
	/// <summary>
	/// ahp, ahq and ahw are read in g() to configure the proxy, the socket and TLS respectively.
	/// ahr is built from all three and is called when the certificate validator is prepared and
	/// when it finishes.
	/// </summary>
	protected sbx200ad ahp;
	protected sbx200ae ahq;
	protected sbx200h8 ahr;
	protected sbx200bu aht;
	protected sbx200bv ahu;
	/// <summary>
	/// Decides whether GetFile and GetStream read the written stream back into ahm. The constructor
	/// sets it to true, and it is exposed by name as CacheStreamOutput.
	/// </summary>
	protected bool ahv;
	protected sbx200af ahw;
	/// <summary>
	/// Receives ConnectionInfo and certificate validation results. The constructor hands it the
	/// byte-counter callbacks c and e.
	/// </summary>
	protected sbx200bi ahx;
	/// <summary>
	/// Each owned list (ahy, aia, aic, aie, aig, aii) is paired with a public reference (ahz, aib,
	/// aid, aif, aih, y). The reference points either to its owned list or to null. g() always
	/// copies the owned list, never the reference.
	/// </summary>
	protected sbx200t ahy;
	protected sbx200t ahz;
	protected sbx200t aia;
	protected sbx200t aib;
	protected sbx200t aic;
	protected sbx200t aid;
	protected sbx200ab aie;
	protected sbx200ab aif;
	protected sbx200ac aig;
	protected sbx200ac aih;
	protected sbx200t aii;
	protected sbx200t y;
	/// <summary>
	/// Collects certificates seen during connection and validation. It is cleared by g() and is
	/// exposed read-only through at().
	/// </summary>
	protected sbx200t z;
	/// <summary>
	/// Per-request storages. g() creates them and i() frees them, so nothing in them outlives one
	/// request.
	/// </summary>
	protected SBCustomCertStorage.TElMemoryCertStorage aij;
	protected SBCustomCertStorage.TElMemoryCertStorage aik;
	protected SBCustomCertStorage.TElMemoryCertStorage ac;
	protected SBCRLStorage.TElMemoryCRLStorage ail;
	protected SBOCSPStorage.TElOCSPResponseStorage ae;
	protected SBCustomCertStorage.TElMemoryCertStorage af;
	/// <summary>
	/// Cursor into af for handing out client certificates one per OnCertificateNeededEx call.
	/// </summary>
	protected int aim;
	protected string ah;
	/// <summary>
	/// Data handed out by the dynamic-data handler. Set through b(byte[]).
	/// </summary>
	protected byte[] ai;
	protected sbx200aa aj;
	/// <summary>
	/// Custom method name. When it is non-empty, every request method except PostWebForm calls
	/// CustomRequest with it instead of the named verb.
	/// </summary>
	protected string ak;

	/// <summary>
	/// ref needs an exact type match, so the field is routed through sbx200hu.a as an object.
	/// Whatever comes back is stored in the caller's field of any class type.
	/// </summary>
	private static void FreeObject<T>(ref T obj) where T : class {
		object temp = obj;
		sbx200hu.a(ref temp);
		obj = (T)temp;
	}

	protected void a(sbx200bt A_0, SBStringList.TElStringList A_1, bool A_2) {
        if (A_2)
			A_1.Clear();

		if (A_0 != null) {
			for (int i = 0; i <= A_0.get_Count() - 1; i++) {
				if (!SBStrUtils.__Global.StringIsEmpty(A_0.a(i).e()))  // e is Value
					A_1.Add(A_0.a(i).d() + ": " + A_0.a(i).e()); // d is Key
				else
					A_1.Add(A_0.a(i).d());  // d is Key
            }
        }
    }

	/// <summary>
	/// Inverse of the method above. A line that StringSplitPV does not split at ':' becomes a name
	/// with an empty value. The name is trimmed on both sides but the value only at its start, so
	/// "X-Id:  42 " gives name "X-Id" and value "42 ".
	/// </summary>
	protected void a(SBStringList.TElStringList A_0, sbx200bt A_1, bool A_2) {
		if (A_2)
			A_1.Clear();

        if (A_0 != null) {
            for (int i = 0; i <= A_0.Count - 1; i++) {
				var name = "";
				var value = "";

				if (!SBStrUtils.__Global.StringSplitPV(A_0[i],out name, out value,':')) {
					name = A_0[i];
					value = "";
				}

				name = SBStrUtils.__Global.StringTrim(name);
				value = SBStrUtils.__Global.StringTrimStart(value);

				A_1.a(name,value); // a is Add
            }
        }
    }

	/// <summary>
	/// Per-request setup that every request method runs before it touches the network. It resets
	/// the client-certificate cursor and the header and chain lists, builds new storages from the
	/// owned lists, and then pushes settings onto ahl.
	/// </summary>
	protected void g() {
		aim = 0;
		z.Clear();
		ahn.Clear();
		aho.Clear();

		// New storages each request, so certificates, CRLs and OCSP responses from an earlier
		// request are not reused.
		aij = new SBCustomCertStorage.TElMemoryCertStorage(null);
		aik = new SBCustomCertStorage.TElMemoryCertStorage(null);
		ac = new SBCustomCertStorage.TElMemoryCertStorage(null);
		ail = new SBCRLStorage.TElMemoryCRLStorage();
		ae = new SBOCSPStorage.TElOCSPResponseStorage();
		af = new SBCustomCertStorage.TElMemoryCertStorage(null);

		sbx200h3.a(ahy, aij, true);
		sbx200h3.a(aia, aik, true);
		sbx200h3.a(aic, ac, true);
		sbx200h3.a(aie, ail, true);
		sbx200h3.a(aig, ae, true);
		sbx200h3.a(aii, af, true);

		// ahp.ad() selects the proxy kind. Values 1 and 2 configure SOCKS, 3 configures the web
		// tunnel, 4 configures the HTTP proxy, and any other value blanks every proxy setting.
		switch (ahp.ad()) {
			case 1:
			case 2:
				ahl.UseSocks = ahp.ab();
				ahl.SocksUserCode = ahp.s();
				ahl.SocksPassword = ahp.t();
				ahl.SocksServer = ahp.u();
				ahl.SocksPort = ahp.v();
				// SOCKS authentication is switched on exactly when a user name is set.
				if (!SBStrUtils.__Global.StringIsEmpty(ahp.s()))
					ahl.SocksAuthentication = 1;
				else
					ahl.SocksAuthentication = 0;
				ahl.SocksUseIPv6 = ahp.ag();
				// Only value 2 gives SocksVersion 1. Value 1 gives SocksVersion 0.
				if (ahp.ad() == 2)
					ahl.SocksVersion = 1;
				else
					ahl.SocksVersion = 0;
				break;
			case 3:
				ahl.WebTunnelUserId = ahp.s();
				ahl.WebTunnelPassword = ahp.t();
				ahl.WebTunnelAddress = ahp.u();
				ahl.WebTunnelPort = ahp.v();
				ahl.WebTunnelRequestHeaders.Text = ahp.w();
				ahl.WebTunnelAuthentication = ahp.x();
				break;
			case 4:
				ahl.UseHTTPProxy = ahp.ab();
				ahl.HTTPProxyUsername = ahp.s();
				ahl.HTTPProxyPassword = ahp.t();
				ahl.HTTPProxyHost = ahp.u();
				ahl.HTTPProxyPort = ahp.v();
				ahl.HTTPProxyRequestHeaders.Text = ahp.w();
				ahl.HTTPProxyAuthentication = ahp.x();
				break;

			default:
				ahl.UseHTTPProxy = false;
				ahl.HTTPProxyUsername = "";
				ahl.HTTPProxyPassword = "";
				ahl.HTTPProxyHost = "";
				ahl.HTTPProxyPort = 0;
				ahl.HTTPProxyRequestHeaders.Text = "";
				ahl.HTTPProxyAuthentication = 0;
				ahl.UseSocks = false;
				ahl.SocksUserCode = "";
				ahl.SocksPassword = "";
				ahl.SocksServer = "";
				ahl.SocksPort = 0;
				ahl.SocksAuthentication = 0;
				ahl.SocksUseIPv6 = false;
				ahl.WebTunnelUserId = "";
				ahl.WebTunnelPassword = "";
				ahl.WebTunnelAddress = "";
				ahl.WebTunnelPort = 0;
				ahl.WebTunnelRequestHeaders.Text = "";
				ahl.WebTunnelResponseHeaders.Text = "";
				ahl.WebTunnelAuthentication = 0;
				break;
		}

		ahl.SocketTimeout = ahq.r();
		ahl.LocalAddress = ahq.s();
		ahl.LocalPort = ahq.t();
		ahl.IncomingSpeedLimit = ahq.u();
		ahl.OutgoingSpeedLimit = ahq.v();
		ahl.UseIPv6 = ahq.w();
		// Configure runs first, so the cipher suite and curve lists parsed by c and d, and the
		// later TLS fields, are applied after it.
		ahl.Configure(ahw.v());
		c(ahw.ab());
		d(ahw.@as());
		ahl.Versions = ahw.w();
		ahl.UseSSLSessionResumption = ahw.ad();
		ahl.ForceResumeIfDestinationChanges = ahw.ag();
		ahl.UseExtendedMasterSecret = ahw.aq();
		ahl.SSLOptions = ahw.x();
		ahl.RenegotiationAttackPreventionMode = ahw.aa();
		ahl.AutoValidateCertificates = ahw.av();
		// Hands the fully configured client to the base class's a under this name just before the
		// request starts.
		a(0, "HTTPSClient.BeforeOpenSession.HTTPSClient", (object)ahl);
	}

	/// <summary>
	/// Releases the six storages made by g(). It is called from the finally block of every request
	/// method.
	/// </summary>
	protected void i() {
		FreeObject(ref aij);
		FreeObject(ref aik);
		FreeObject(ref ac);
		FreeObject(ref ail);
		FreeObject(ref ae);
		FreeObject(ref af);
	}

	/// <summary>
	/// Shared GET path for h, e and a(string, Stream). A_2 decides whether the output stream is
	/// read back into ahm. Any exception is passed to sbx200h1.a with a message. Because g() runs
	/// before the try, a failure inside g() skips the cleanup.
	/// </summary>
	protected void a(string A_0, System.IO.Stream A_1, bool A_2) {
		g();
        try
        {
            ahl.OutputStream = A_1;
            try
            {
                if (ak == null || ak.Length == 0) {
                    ahl.Get(A_0);
				} else {
                    ahl.CustomRequest(A_0, ak);
				}

				if (A_2) {
					ahm = SBStreams.__Global.StreamReadAll(A_1);
				}
			}
			catch (Exception E) {
                sbx200h1.a(E, "GET request failed");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
    	}
    }

	/// <summary>
	/// Parses a cipher suite list in which commas and semicolons both separate items. A leading '-'
	/// disables an item and a leading '+' or no sign enables it. "all" applies to suites 0 to 241.
	/// Names match SSLCipherSuiteNames case-insensitively. Enabled suites get priorities counting
	/// down from 10000 in list order. For example, "-all;X;Y" disables everything, then enables X
	/// at 10000 and Y at 9999. Disabled suites and "all" use no priority.
	/// </summary>
	protected void c(string A_0) {
		var i = 0;
		var priority = 10000;
		string[] buf;
		string s = SBStrUtils.__Global.StringReplace(A_0, ",", ";");
		buf = SBStrUtils.__Global.StringSplit(s, ';', true);
		if (buf != null) {
            for (i = 0; i < buf.Length; i++) {
				s = buf[i];
                var b = true;
				if (s[sbx200hu.j()] == '-') b = false;
				if (s[sbx200hu.j()] == '-' || s[sbx200hu.j()] == '+') s = SBStrUtils.__Global.StringRemove(s, 0, 1);
				if (s == "all")
					for (var j = 0; j <= 241; j++)
						ahl[(short)j] = b;

				// The position of a name in SSLCipherSuiteNames is the suite index passed to ahl.
				for (var j = 0; j <= 241; j++)
						if (SBStrUtils.__Global.StringEquals(s, SBSSLConstants.__Global.SSLCipherSuiteNames[j], true))
						{
							ahl[(short)j] = b;
							if (b) {
								ahl.set_CipherSuitePriorities((short)j, priority);
								priority--;
							}
							break;
						}
			}
		}
	}

	/// <summary>
	/// Same syntax as the cipher parser, applied to curve ids 1 to 30. Id j matches
	/// SSLEllipticCurvesNames[j-1], and no priorities are set.
	/// </summary>
	protected void d(string A_0) {
		var i = 0;
		string[] buf;
		string s = SBStrUtils.__Global.StringReplace(A_0, ",", ";");
		buf = SBStrUtils.__Global.StringSplit(s, ';', true);
		if (buf != null) {
            for (i = 0; i < buf.Length; i++) {
				s = buf[i];
                var b = true;
				if (s[sbx200hu.j()] == '-')
					b = false;
				if (s[sbx200hu.j()] == '-' || s[sbx200hu.j()] == '+') s = SBStrUtils.__Global.StringRemove(s, 0, 1);
				if (s == "all")
					for (var j = 1; j <= 30; j++)
						ahl.set_ECCurves((short)j, b);

				for (var j = 1; j <= 30; j++)
					if (SBStrUtils.__Global.StringEquals(s, SBSSLConstants.__Global.SSLEllipticCurvesNames[j-1], true))
					{
						ahl.set_ECCurves((short)j, b);
						break;
					}
			}
		}
	}

	/// <summary>
	/// Counter callback given to ahx in the constructor. The argument is ignored.
	/// </summary>
	protected long c(Object A_0) {
		long result = ahl.TotalBytesSent;
		return result;
	}

	protected long e(Object A_0) {
		long result = ahl.TotalBytesReceived;
		return result;
	}

	/// <summary>
	/// OnReceivingHeaders handler. It appends to aho without clearing, so only g() empties it.
	/// </summary>
	protected void a(Object A_0, SBStringList.TElStringList A_1) {
		a(A_1, aho, false);
		if (eventSink != null) eventSink.FireHeadersReceived();
	}

	/// <summary>
	/// OnPreparedHeaders handler. The outgoing headers are copied into ahn, the sink may edit ahn,
	/// and then ahn replaces A_1. Sink edits therefore reach the wire. bt() returns ahw, so
	/// bt().av() decides whether the server chain is collected into z.
	/// </summary>
	protected void b(Object A_0, SBStringList.TElStringList A_1) {
		a(A_1, ahn, true);

		// In web-tunnel mode (3), the tunnel's response headers and body are copied back into ahp.
		if (ahp.ad() == 3) {
			ahp.g(ahl.WebTunnelResponseHeaders.Text);
			ahp.h(ahl.WebTunnelResponseBody);
		}

		ahx.a(ahl.ConnectionInfo);
		if (bt().av() && ahl.ConnectionInfo.SecureConnection) {
			sbx200h3.a(ahl.ConnectionInfo.ServerChain, z, true);
		}


		if (eventSink != null) eventSink.FireHeadersPrepared();
		a(ahn, A_1, true);
	}

	/// <summary>
	/// Progress handler. When A_2 is 0, it refreshes the connection info and server chain the same
	/// way b does. The flag A_3 is wrapped so the sink can change it and is then copied back.
	/// </summary>
	protected void a(Object A_0, long A_1, long A_2, ref bool A_3) {
		if (A_2 == 0)
        {
            ahx.a(ahl.ConnectionInfo);

			if (bt().av() && ahl.ConnectionInfo.SecureConnection) {
				sbx200h3.a(ahl.ConnectionInfo.ServerChain, z, true);
			}
		}

		if (eventSink != null) {
			var LocalA_3 = sbx200hu.a(A_3);
			eventSink.FireProgress(A_1, A_2, LocalA_3);
			A_3 = sbx200hu.a(LocalA_3);
		}
	}

	/// <summary>
	/// Wraps the redirect target and the flag so the sink can change both, then copies them back.
	/// Without a sink, A_2 and A_3 are left as passed.
	/// </summary>
	protected virtual void ao(Object A_0, string A_1, ref string A_2, ref bool A_3) {
		if (eventSink != null) {
			var tempA_2 = sbx200hu.o(A_2);
			var tempA_3 = sbx200hu.a(A_3);
			eventSink.FireRedirection(A_1, tempA_2, tempA_3);
			A_2 = sbx200hu.a(tempA_2);
			A_3 = sbx200hu.a(tempA_3);
		}
	}

	/// <summary>
	/// Manual certificate check. A certificate with no chain, or the first in its chain, is stored
	/// in z and offered to the sink with a starting verdict of false. Without a sink, or if the
	/// sink leaves it false, the result is cvInvalid. Any other chain member is returned as cvOk
	/// here.
	/// </summary>
	protected virtual void an(Object A_0, SBX509.TElX509Certificate A_1, ref SBX509.TSBCertificateValidity A_2, ref int A_3) {
        ahx.afp = ahl.ConnectionInfo.ClientAuthRequested;

		if (A_1.Chain == null || A_1.Chain[0].Equals(A_1)) {
			sbx200h3.a(A_1, z, true);
			var valid = sbx200hu.a(false);
			string remoteName = "";
			if (A_0 is SBSimpleSSL.TElCustomSimpleSSLClient) {
				remoteName = (A_0 as SBSimpleSSL.TElCustomSimpleSSLClient).RemoteHost;
				// The host name is preferred for the event, and the IP address is used when the
				// name is empty.
				if (remoteName == null || remoteName.Length == 0) {
					remoteName = (A_0 as SBSimpleSSL.TElCustomSimpleSSLClient).RemoteIP;
				}
			}

			if (eventSink != null) {
				eventSink.FireCertificateValidate(remoteName, valid);
			}
            // On acceptance, the client certificates in y are copied into af for the later
            // OnCertificateNeededEx calls. When y is null, af is emptied.
            if (sbx200hu.a(valid)) {
				A_2 = SBX509.TSBCertificateValidity.cvOk;
                if (y != null) {
                    sbx200h3.a(y, af, true);
				} else {
                    af.Clear();
				}
			} else {
                A_2 = SBX509.TSBCertificateValidity.cvInvalid;
			}
		} else {
			A_2 = SBX509.TSBCertificateValidity.cvOk;
		}
	}

	/// <summary>
	/// Loads the validator with ahw.at() and the per-request storages from g(), then lets ahr
	/// adjust it.
	/// </summary>
	protected void a(Object A_0, ref SBCertValidator.TElX509CertificateValidator A_1, SBX509.TElX509Certificate A_2) {
		sbx200h2.a(A_1, ahw.at(), false, false, 0,
            aij, aik, ail, ae, ac);

		ahr.a(A_1);
	}

	/// <summary>
	/// Runs after automatic validation. It appends the validator log to ahx, records the validity
	/// and reason, and stores the certificate in z. With AutoValidateCertificates on and a sink
	/// present, the sink receives the validator's verdict as its starting value and may overturn
	/// it.
	/// </summary>
	protected virtual void ap(Object A_0, SBCertValidator.TElX509CertificateValidator A_1, SBX509.TElX509Certificate A_2, ref SBX509.TSBCertificateValidity A_3, ref int A_4) {
		ahx.e(ahx.bk() + A_1.InternalLogger.Log.Text);
		ahx.l(sbx200h2.a(A_3));
		ahx.m(sbx200h2.q(A_4));
		ahx.afp = ahl.ConnectionInfo.ClientAuthRequested;
		sbx200h3.a(A_2, z, true);

		if (ahl.AutoValidateCertificates && eventSink != null) {
			bool[] status;
			if ((int) A_3 == (int) SBX509.TSBCertificateValidity.cvOk) {
				status = sbx200hu.a(true);
			} else {
				status = sbx200hu.a(false);
			}
			string hostname = ahl.RemoteHost;
			if (hostname == null || hostname.Length == 0) {
				hostname = ahl.RemoteIP;
			}
			eventSink.FireCertificateValidate(hostname, status);
            if (sbx200hu.a(status)) {
				A_3 = SBX509.TSBCertificateValidity.cvOk;
                if (y != null) {
                    sbx200h3.a(aii, af, true);
                } else {
                    af.Clear();
				}
			} else {
                A_3 = SBX509.TSBCertificateValidity.cvInvalid;
			}
		}

		ahr.b(A_1);
	}

	protected void a(Object A_0, string A_1) {
		if (eventSink != null) eventSink.FireCookie(A_1);
	}

	/// <summary>
	/// Dynamic-data handler. After the sink runs, it copies at most A_2 bytes from the start of ai
	/// into A_1 and reports the count in A_3. For example, with 10 bytes in ai and A_2 = 4, it
	/// copies 4 bytes. ai is not trimmed here. Without a sink, A_3 is 0.
	/// </summary>
	protected void a(Object A_0, byte[] A_1, int A_2, ref int A_3) {
		if (eventSink != null) {
			eventSink.FireDynamicDataNeeded(A_2);
			A_3 = (ai == null) ? 0 : ai.Length;
			if (A_3 > 0) {
				A_3 = (int) SBUtils.__Global.Min(A_2, A_3);
				sbx200hu.a(ai, 0, A_1, 0, A_3);
			}
		}
        else A_3 = 0;
	}

	protected void f(Object A_0) {
		if (eventSink != null) eventSink.FireDocumentBegin();
	}

	protected void g(Object A_0) {
		if (eventSink != null) eventSink.FireDocumentEnd();
	}

	/// <summary>
	/// Key-needed handler. It records A_1 on ahx and returns ahw.an() as UTF-8, a clone of
	/// ahw.ao(), and ahw.ap() converted by sbx200ix.a.
	/// </summary>
	protected void a(Object A_0, string A_1, ref byte[] A_2, ref byte[] A_3, ref int A_4) {
		ahx.f(A_1);
		A_2 = SBStrUtils.__Global.StrToUTF8(ahw.an());
		A_3 = SBUtils.__Global.CloneArray(ahw.ao());
		A_4 = sbx200ix.a(ahw.ap());
	}

	/// <summary>
	/// Returns the certificates in af one per call. After the last one it returns null and resets
	/// aim to 0. With two certificates the calls yield af[0], af[1], null, and the next handshake
	/// starts again at af[0].
	/// </summary>
	protected void a(Object A_0, ref SBX509.TElX509Certificate A_1) {
		if (af != null && aim < af.Count) {
			A_1 = af[aim];
			aim++;
		} else {
			A_1 = null;
			aim = 0;
		}
	}

	/// <summary>
	/// Only the first constructor argument is examined. A_1 is ignored.
	/// </summary>
	protected virtual void aq(Object A_0, Object A_1) {
		if (A_0 is sbx200br)
			eventSink = (sbx200br) A_0;
	}

	/// <summary>
	/// The handlers named a are told apart by their parameter lists. This must run after ahl
	/// exists.
	/// </summary>
	protected virtual void ar() {
		ahl.OnReceivingHeaders += a;
		ahl.OnPreparedHeaders += b;
		ahl.OnProgress += a;
		ahl.OnRedirection += ao;
		ahl.OnCertificateValidate += an;
		ahl.OnCertValidatorPrepared += a;
		ahl.OnCertValidatorFinished += ap;
		ahl.OnCookie += a;
		ahl.OnDynamicDataNeeded += a;
		ahl.OnDocumentBegin += f;
		ahl.OnDocumentEnd += g;
		ahl.OnKeyNeeded += a;
        ahl.OnCertificateNeededEx += a;
    }

	/// <summary>
	/// StringOfBytes on ahm, while n returns a clone so callers cannot change ahm.
	/// </summary>
	public string m() {
        string result = SBUtils.__Global.StringOfBytes(ahm);
		return result;
    }

	public byte[] n() {
        byte[] result = SBUtils.__Global.CloneArray(ahm);
		return result;
    }

	public int o() {
        int result = ahl.ServerStatusCode;
		return result;
    }

	public string p() {
        string result = ahl.ServerReasonPhrase;
		return result;
    }

	public bool q() {
        bool result = ahl.UseNTLMAuth;
		return result;
    }

	public void a(bool A_0) {
        ahl.UseNTLMAuth = A_0;
    }

	public bool r() {
        bool result = ahl.UseDigestAuth;
		return result;
    }

	public void b(bool A_0) {
        ahl.UseDigestAuth = A_0;
    }

	/// <summary>
	/// Returns the live request header list ahn, not a copy, so edits to it are used in handler b.
	/// </summary>
	public sbx200bt s() {
        sbx200bt result = ahn;
		return result;
    }

	public sbx200bt t() {
        sbx200bt result = aho;
		return result;
    }

    public sbx200ad u() {
        sbx200ad result = ahp;
		return result;
    }

    public sbx200ae v() {
        sbx200ae result = ahq;
		return result;
    }

    public sbx200af w() {
        sbx200af result = ahw;
		return result;
    }

    public sbx200bi x() {
        sbx200bi result = ahx;
		return result;
    }

    public sbx200bu aa() {
        sbx200bu result = aht;
		return result;
    }

	/// <summary>
	/// Copies the argument's contents into the existing aht through g. The aht object itself is
	/// kept.
	/// </summary>
	public void a(sbx200bu A_0) {
        aht.g((sbx200ge)(A_0));
    }

	public sbx200bv ab() {
        sbx200bv result = ahu;
		return result;
    }

	/// <summary>
	/// Maps the keep-alive enum to 0 to 3. Any other value is passed to sbx200hu.b with an error
	/// code.
	/// </summary>
	public int ad() {
        int result = default;
		switch (ahl.KeepAlivePolicy) {
			case SBHTTPSClient.TSBHTTPKeepAlivePolicy.kapStandardDefined:
				result = 0;
				break;
			case SBHTTPSClient.TSBHTTPKeepAlivePolicy.kapPreferKeepAlive:
				result = 1;
				break;
			case SBHTTPSClient.TSBHTTPKeepAlivePolicy.kapRelyOnServer:
				result = 2;
				break;
			case SBHTTPSClient.TSBHTTPKeepAlivePolicy.kapKeepAlivesDisabled:
				result = 3;
				break;
			default:
				sbx200hu.b(19922945, "Unsupported keep-alive policy");
				break;
			}
		return result;
    }

	/// <summary>
	/// Inverse of ad(). Numbers outside 0 to 3 go to sbx200hu.b and leave the policy unchanged.
	/// </summary>
	public void a([sbx200ht("KeepAlivePolicyEnum")]int A_0) {
		switch (A_0) {
		case 0:
			ahl.KeepAlivePolicy = TSBHTTPKeepAlivePolicy.kapStandardDefined;
			break;
		case 1:
			ahl.KeepAlivePolicy = TSBHTTPKeepAlivePolicy.kapPreferKeepAlive;
			break;
		case 2:
			ahl.KeepAlivePolicy = TSBHTTPKeepAlivePolicy.kapRelyOnServer;
			break;
		case 3:
			ahl.KeepAlivePolicy = TSBHTTPKeepAlivePolicy.kapKeepAlivesDisabled;
			break;
		default:
			sbx200hu.b(1048580, "Unsupported keep-alive policy");
			break;
		}
	}

    public sbx200t ag() {
        sbx200t result = ahz;
		return result;
    }

    /// <summary>
    /// Passing the current reference is a no-op, which avoids copying ahy into itself. A non-null
    /// value is copied into the owned list, and the getter then returns that list. Null empties the
    /// owned list and makes the getter return null, and g() then copies an empty list. The setters
    /// below follow the same pattern.
    /// </summary>
    public void a(sbx200t A_0) {
        if (A_0 != ahz) {
            if (A_0 != null) {
                ahy.a(A_0);
                ahz = ahy;
			} else {
                ahy.Clear();
                ahz = null;
			}
		}
    }

    public sbx200t an() {
        sbx200t result = aib;
		return result;
    }

    public void b(sbx200t A_0) {
        if (A_0 != aib) {
            if (A_0 != null) {
                aia.a(A_0);
                aib = aia;
			} else {
                aia.Clear();
                aib = null;
			}
		}
    }

    public sbx200t ao() {
        sbx200t result = aid;
		return result;
    }

    public void c(sbx200t A_0) {
        if (A_0 != aid) {
            if (A_0 != null) {
                aic.a(A_0);
                aid = aic;
			} else {
                aic.Clear();
                aid = null;
			}
		}
    }

    public sbx200ab ap() {
        sbx200ab result = aif;
		return result;
    }

    public void a(sbx200ab A_0) {
        if (A_0 != aif) {
            if (A_0 != null) {
                aie.a(A_0);
                aif = aie;
			} else {
                aie.Clear();
                aif = null;
			}
		}
    }

    public sbx200ac aq() {
        sbx200ac result = aih;
		return result;
    }

    public void a(sbx200ac A_0) {
        if (A_0 != aih) {
            if (A_0 != null) {
                aig.a(A_0);
                aih = aig;
			} else {
                aig.Clear();
                aih = null;
			}
		}
    }

    public sbx200t @as() {
        sbx200t result = y;
		return result;
    }

    public void d(sbx200t A_0) {
        if (A_0 != y) {
            if (A_0 != null) {
                aii.a(A_0);
                y = aii;
			} else {
                aii.Clear();
                y = null;
			}
		}
    }

    /// <summary>
    /// Read-only view of z. It is refilled during each request and cleared by g().
    /// </summary>
    public sbx200t at() {
        sbx200t result = z;
		return result;
    }

    public int au() {
        int result = ahl.RequestCompressionLevel;
		return result;
    }

	public void b(int A_0) {
        ahl.RequestCompressionLevel = A_0;
    }

	public bool av() {
        bool result = ahl.RequestCompressionGZip;
		return result;
    }

	public void c(bool A_0) {
        ahl.RequestCompressionGZip = A_0;
    }

	public int ay() {
        int result = ahl.MaxRedirections;
		return result;
    }

	public void c(int A_0) {
        ahl.MaxRedirections = A_0;
    }

	public bool a6() {
        bool result = ahl.SuppressRedirectionContent;
		return result;
    }

	public void d(bool A_0) {
        ahl.SuppressRedirectionContent = A_0;
    }

	public int a7() {
        int result = ahl.SendBufferSize;
		return result;
    }

	public void d(int A_0) {
        ahl.SendBufferSize = A_0;
    }

	public bool a8() {
        bool result = ahl.UseCompression;
		return result;
    }

	public void e(bool A_0) {
        ahl.UseCompression = A_0;
    }

	public bool ba() {
        bool result = ahl.Use100Continue;
		return result;
    }

	public void f(bool A_0) {
        ahl.Use100Continue = A_0;
    }

	public bool bb() {
        bool result = ahl.IgnoreUnknownTransferEncodings;
		return result;
    }

	public void g(bool A_0) {
        ahl.IgnoreUnknownTransferEncodings = A_0;
    }

	public bool bc() {
        bool result = ahl.ForceNTLMAuth;
		return result;
    }

	public void h(bool A_0) {
        ahl.ForceNTLMAuth = A_0;
    }

	public bool bd() {
        bool result = ahv;
		return result;
    }

	public void i(bool A_0) {
        ahv = A_0;
    }

	public string be() {
        string result = ah;
		return result;
    }

	public void e(string A_0) {
        ah = A_0;
    }

	public byte[] bf() {
        byte[] result = ai;
		return result;
    }

	/// <summary>
	/// Stores the value through sbx200hu.a. The dynamic-data handler copies from it.
	/// </summary>
	public void b(byte[] A_0) {
        ai = sbx200hu.a(A_0);
    }

    public sbx200aa bg() {
        sbx200aa result = aj;
		return result;
    }

	public string bh() {
        string result = ak;
		return result;
    }

	public void f(string A_0) {
        ak = A_0;
    }

	/// <summary>
	/// Case-insensitive name lookup that returns a setting as a string through the sbx200s
	/// formatters. Unknown names go to the base class.
	/// </summary>
	protected override string a7(string A_0) {
        string result;
		if (SBStrUtils.__Global.StringEquals(A_0, "RequestCompressionLevel", true)) result = ((sbx200s)this).f(bi());
		else if (SBStrUtils.__Global.StringEquals(A_0, "RequestCompressionGZip", true)) result = ((sbx200s)this).ai(bj());
		else if (SBStrUtils.__Global.StringEquals(A_0, "MaxRedirections", true)) result = ((sbx200s)this).f(bk());
		else if (SBStrUtils.__Global.StringEquals(A_0, "SuppressRedirectionContent", true)) result = ((sbx200s)this).ai(bl());
		else if (SBStrUtils.__Global.StringEquals(A_0, "SendBufferSize", true)) result = ((sbx200s)this).f(bm());
		else if (SBStrUtils.__Global.StringEquals(A_0, "UseCompression", true)) result = ((sbx200s)this).ai(bn());
		else if (SBStrUtils.__Global.StringEquals(A_0, "Use100Continue", true)) result = ((sbx200s)this).ai(bo());
		else if (SBStrUtils.__Global.StringEquals(A_0, "IgnoreUnknownTransferEncodings", true)) result = ((sbx200s)this).ai(bp());
		else if (SBStrUtils.__Global.StringEquals(A_0, "ForceNTLMAuth", true)) result = ((sbx200s)this).ai(bq());
		else if (SBStrUtils.__Global.StringEquals(A_0, "CacheStreamOutput", true)) result = ((sbx200s)this).ai(br());
		else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) result = bl(bs());
		else result = base.a7(A_0);
		return result;
    }

	/// <summary>
	/// Case-insensitive name lookup that parses A_1 through sbx200s together with the setting's
	/// current value before storing it. Unknown names go to the base class.
	/// </summary>
	protected override void a8(string A_0, string A_1) {
		if (SBStrUtils.__Global.StringEquals(A_0, "RequestCompressionLevel", true)) 
			f((int)((sbx200s)this).a(A_1, (long)bi()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "RequestCompressionGZip", true)) 
			j(((sbx200s)this).b(A_1, bj()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "MaxRedirections", true)) 
			g((int)((sbx200s)this).a(A_1, (long)bk()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "SuppressRedirectionContent", true)) 
			k(((sbx200s)this).b(A_1, bl()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "SendBufferSize", true)) 
			h((int)((sbx200s)this).a(A_1, (long)bm()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "UseCompression", true)) 
			l(((sbx200s)this).b(A_1, bn()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "Use100Continue", true)) 
			m(((sbx200s)this).b(A_1, bo()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "IgnoreUnknownTransferEncodings", true)) 
			n(((sbx200s)this).b(A_1, bp()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "CacheStreamOutput", true)) 
			p(((sbx200s)this).b(A_1, br()));
		else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) 
			g(bm(A_1));
		else if (SBStrUtils.__Global.StringEquals(A_0, "ForceNTLMAuth", true)) 
			o(((sbx200s)this).b(A_1, bq()));
		else 
			base.a8(A_0, A_1);
	}

	/// <summary>
	/// These [SpecialName] members only forward to the public accessors above, such as bi to au and
	/// f to b(int), for use by a7 and a8.
	/// </summary>
	[SpecialName]
	protected int bi() {
		int result = au();
		return result;
	}

	[SpecialName]
	protected void f(int A_0) {
		b(A_0);
	}

	[SpecialName]
	protected bool bj() {
		bool result = av();
		return result;
	}

	[SpecialName]
	protected void j(bool A_0) {
		c(A_0);
	}

	[SpecialName]
	protected int bk() {
		int result = ay();
		return result;
	}

	[SpecialName]
	protected void g(int A_0) {
		c(A_0);
	}

	[SpecialName]
	protected bool bl() {
		bool result = a6();
		return result;
	}

	[SpecialName]
	protected void k(bool A_0) {
		d(A_0);
	}

	[SpecialName]
	protected int bm() {
		int result = a7();
		return result;
	}

	[SpecialName]
	protected void h(int A_0) {
		d(A_0);
	}

	[SpecialName]
	protected bool bn() {
		bool result = a8();
		return result;
	}

	[SpecialName]
	protected void l(bool A_0) {
		e(A_0);
	}

	[SpecialName]
	protected bool bo() {
		bool result = ba();
		return result;
	}

	[SpecialName]
	protected void m(bool A_0) {
		f(A_0);
	}

	[SpecialName]
	protected bool bp() {
		bool result = bb();
		return result;
	}

	[SpecialName]
	protected void n(bool A_0) {
		g(A_0);
	}

	[SpecialName]
	protected bool bq() {
		bool result = bc();
		return result;
	}

	[SpecialName]
	protected void o(bool A_0) {
		h(A_0);
	}

	[SpecialName]
	protected bool br() {
		bool result = bd();
		return result;
	}

	[SpecialName]
	protected void p(bool A_0) {
		i(A_0);
	}

	[SpecialName]
	protected string bs() {
		string result = be();
		return result;
	}

	[SpecialName]
	protected void g(string A_0) {
		e(A_0);
	}

/// <summary>
///  
///            Creates a new instance of the HTTP client. </summary>  
///  
/// <param name="A_0">
/// A reference to an external component manager.  </param> 
/// <param name="A_1">
///  The component's owner.  </param> 
	public sbx200bs(object A_0, object A_1) : base(A_0, A_1) {
		// aq runs first so eventSink is known before any event can fire.
		aq(A_0, A_1);
		ahl = new SBHTTPSClient.TElHTTPSClient(null);
		ar();
		ahp = new sbx200ad();
		ahq = new sbx200ae();
		aht = new sbx200bu(ahl);
		ahu = new sbx200bv(ahl);
		ahw = new sbx200af();
		// ahr is given ahq, ahp and ahw, so those three must already exist.
		ahr = new sbx200h8(ahq, ahp, ahw);
		ahx = new sbx200bi();
		ahx.a(c);
		ahx.c(e);
		ahy = new sbx200t();
		aia = new sbx200t();
		aic = new sbx200t();
		aie = new sbx200ab();
		aig = new sbx200ac();
		aii = new sbx200t();
		// Each public list reference starts out pointing at its owned list rather than at null.
		ahz = ahy;
		aib = aia;
		aid = aic;
		aif = aie;
		aih = aig;
		y = aii;
		z = new sbx200t();
		ahn = new sbx200bt();
		aho = new sbx200bt();
		aj = new sbx200aa();
		aim = 0;
		ah = "";
		ai = sbx200hu.g();
		ak = "";
		// By default, file and stream downloads are also cached in ahm.
		ahv = true;
		sbx200id.a().h();
	}

	/// <summary>
	/// Frees everything the constructor created before handing off to the base class. The
	/// per-request storages are released by i() instead.
	/// </summary>
	public override void a9() {
		FreeObject(ref ahl);
		FreeObject(ref ahp);
		FreeObject(ref ahq);
		FreeObject(ref aht);
		FreeObject(ref ahu);
		FreeObject(ref ahw);
		FreeObject(ref ahr);
		FreeObject(ref ahx);
		FreeObject(ref ahy);
		FreeObject(ref aia);
		FreeObject(ref aic);
		FreeObject(ref aie);
		FreeObject(ref aig);
		FreeObject(ref aii);
		FreeObject(ref z);
		FreeObject(ref ahn);
		FreeObject(ref aho);
		FreeObject(ref aj);
		base.a9();
	}

	/// <summary>
	/// Downloads into a temporary memory stream, and always caches the body in ahm.
	/// </summary>
	[sbx200hr("Get")]
	public void h(string A_0) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		System.IO.Stream buf = new System.IO.MemoryStream();
		try {
			a(A_0, buf, true);
		} finally {			
			FreeObject(ref buf);
		}
	}

	/// <summary>
	/// Runs h and returns a clone of the cached body.
	/// </summary>
	[sbx200hr("GetBytes")]
	public byte[] i(string A_0) {
		h(A_0);

        var result = SBUtils.__Global.CloneArray(ahm);
		return result;
	}

	/// <summary>
	/// The file stream opened by sbx200h1.b is freed after the request. ahv decides whether its
	/// content is also kept in ahm.
	/// </summary>
	[sbx200hr("GetFile")]
	public void e(string A_0, string A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");
		if (sbx200hu.u(A_1)) sbx200hu.b(1048577, "The filename is not set");

		var buf = sbx200h1.b(A_1);
        try {
			a(A_0, buf, ahv);
		} finally {			
			FreeObject(ref buf);
		}
	}

	/// <summary>
	/// A null stream is replaced by a temporary memory stream, which is freed afterwards. A
	/// caller's stream is never freed here.
	/// </summary>
	[sbx200hr("GetStream")]
	public void a(string A_0, System.IO.Stream A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		var buf = A_1 ?? new System.IO.MemoryStream();
        try {
            a(A_0, buf, ahv);
		} finally {			
			if (A_1 == null) FreeObject(ref buf);
		}
	}

	/// <summary>
	/// Follows the setup, try and cleanup order of the GET path. Unlike GET, the response is always
	/// read into ahm regardless of ahv.
	/// </summary>
	[sbx200hr("Put")]
	public void f(string A_0, string A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Put(A_0, A_1);
				} else {
                    ahl.CustomRequest(A_0, ak, A_1);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to put data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
            FreeObject(ref buf);
		}
	}

	[sbx200hr("PutBytes")]
	public void a(string A_0, byte[] A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Put(A_0, A_1);
				} else {
                    ahl.CustomRequest(A_0, ak, A_1);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to put data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
            FreeObject(ref buf);
		}
	}

	/// <summary>
	/// The input file opened by sbx200h1.d is freed in the finally block, after ahl is closed.
	/// </summary>
	[sbx200hr("PutFile")]
	public void g(string A_0, string A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");
		if (sbx200hu.u(A_1)) sbx200hu.b(1048577, "The filename is not set");

		g();
		System.IO.Stream lf = sbx200h1.d(A_1);
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Put(A_0, lf, false);
				} else {
                    ahl.CustomRequest(A_0, ak, lf, false);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to put data");
            }
		} finally {
			i();
			ahl.Close(true);
			FreeObject(ref lf);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	/// <summary>
	/// The caller's input stream is required and is left open. Only the response buffer is freed.
	/// </summary>
	[sbx200hr("PutStream")]
	public void b(string A_0, System.IO.Stream A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");
		if (A_1 == null) sbx200hu.b(1048577, "No input stream provided");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Put(A_0, A_1, false);
				} else {
                    ahl.CustomRequest(A_0, ak, A_1, false);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to put data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	/// <summary>
	/// Same pattern as Put, but sends with Post unless ak names a custom method.
	/// </summary>
	[sbx200hr("Post")]
	public void h(string A_0, string A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Post(A_0, A_1);
				} else {
                    ahl.CustomRequest(A_0, ak, A_1);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to post data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	[sbx200hr("PostBytes")]
	public void b(string A_0, byte[] A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Post(A_0, A_1);
				} else {
                    ahl.CustomRequest(A_0, ak, A_1);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to post data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	[sbx200hr("PostFile")]
	public void i(string A_0, string A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");
		if (sbx200hu.u(A_1)) sbx200hu.b(1048577, "The filename is not set");

		g();
		System.IO.Stream lf = sbx200h1.d(A_1);
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
					ahl.Post(A_0, lf, false);
				} else {
					ahl.CustomRequest(A_0, ak, lf, false);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to post data");
            }
		} finally {
			i();
			ahl.Close(true);
			FreeObject(ref lf);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	[sbx200hr("PostStream")]
	public void c(string A_0, System.IO.Stream A_1) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");
		if (A_1 == null) sbx200hu.b(1048577, "No input stream provided");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Post(A_0, A_1, false);
				} else {
                    ahl.CustomRequest(A_0, ak, A_1, false);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to post data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	/// <summary>
	/// Head, Trace, Delete and Options share one shape. When ak is set, CustomRequest replaces the
	/// verb.
	/// </summary>
	[sbx200hr("Head")]
	public void j(string A_0) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Head(A_0);
				} else {
                    ahl.CustomRequest(A_0, ak);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to request data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	[sbx200hr("Trace")]
	public void k(string A_0) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Trace(A_0);
				} else {
                    ahl.CustomRequest(A_0, ak);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to request data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}
	
	[sbx200hr("Delete")]
	public void l(string A_0) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Delete(A_0);
				} else {
                    ahl.CustomRequest(A_0, ak);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to request data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	[sbx200hr("Options")]
	public void m(string A_0) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");

		g();
		System.IO.Stream buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
            try {
                if (ak == null || ak.Length == 0) {
                    ahl.Options(A_0);
				} else {
                    ahl.CustomRequest(A_0, ak);
				}
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to request data");
            }
		} finally {
			i();
			ahl.Close(true);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	/// <summary>
	/// A_1 becomes the form fields, one per line, through Text. Only the file name part of A_3 is
	/// sent as the name, while the file content is streamed. A_2 and A_4 pass straight to
	/// PostWebForm, and ak is not used.
	/// </summary>
	[sbx200hr("PostWebForm")]
	public void a(string A_0, string A_1, string A_2, string A_3, string A_4) {
		if (sbx200hu.u(A_0)) sbx200hu.b(1048577, "The URL is empty");
		if (sbx200hu.u(A_3)) sbx200hu.b(1048577, "The filename is not set");

		g();
		System.IO.Stream lf, buf;
		SBStringList.TElStringList fields = new SBStringList.TElStringList();
		lf = sbx200h1.d(A_3);
		buf = new System.IO.MemoryStream();
        try {
			ahl.OutputStream = buf;
			fields.Text = A_1;
            try {
				ahl.PostWebForm(A_0, fields, A_2, SBStrUtils.__Global.SBExtractFileName(A_3), lf, A_4, false);
				ahm = SBStreams.__Global.StreamReadAll(buf);
			}
			catch (Exception E) {
                sbx200h1.a(E, "Failed to post data");
            }
		} finally {
			i();
			ahl.Close(true);
			FreeObject(ref lf);
			FreeObject(ref fields);
			ahl.OutputStream = null;
			FreeObject(ref buf);
		}
	}

	/// <summary>
	/// Aliases for w() and aa(). Handlers b and a read ahw through bt().
	/// </summary>
	[SpecialName]
    public sbx200af bt() {
        sbx200af result = w();
		return result;
    }

	[SpecialName]
	public sbx200bu bu() {
        sbx200bu result = aa();
		return result;
    }
}
