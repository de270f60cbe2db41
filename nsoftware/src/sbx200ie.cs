/*
 * Wraps an XAdES verifier (SBXMLAdESIntf.TElXAdESVerifier, held in k) so an XML signature's XAdES
 * properties can be read, validated and extended with timestamps and validation data. t() resets
 * every cached result and subscribes this class's handlers to the verifier's events. Certificate,
 * CRL and OCSP storage and retrieval, timestamp checks and TLS certificate checks then flow back
 * into the fields and out through the chy…cih delegates. When no verifier is attached, the read
 * methods fall back to a snapshot kept in civ, ac, ciw, ae, af, cix and ah, which w() fills and
 * r() clears. Each validator set up here goes through chu.a before use and chu.b afterwards, and
 * each owned object is released by passing it to sbx200hu.a by reference and storing the result
 * back.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

#pragma warning disable 219

/// <summary>
/// Members such as chc, chk, chl, chm, chu and the settings passed to sbx200h2.a come from
/// sbx200h5, not from this class.
/// </summary>
public class sbx200ie : sbx200h5
{
	/// <summary>
	/// Multicast event delegates: each is added by an a(...) overload and removed by the matching
	/// b(...) overload at the end of the class, and every raise checks for null first.
	/// </summary>
	protected sbx200ih chy;
	protected sbx200ii chz;
	protected sbx200ij cia;
	protected sbx200h9 cib;
	protected sbx200ia cic;
	protected sbx200ib cid;
	protected sbx200ik cie;
	protected sbx200il cif;
	protected sbx200im cig;
	protected sbx200ic cih;

	/// <summary>
	/// The verifier everything works through; l records whether this object created it and must
	/// release it when it is replaced or dropped.
	/// </summary>
	protected SBXMLAdESIntf.TElXAdESVerifier k;
	protected bool l;

	/// <summary>
	/// Set to true after each successful change operation (timestamping, x, aa, ab); ag() and
	/// b(bool) expose it.
	/// </summary>
	protected bool cii;

	/// <summary>
	/// cij, cik and cil receive the certificates, CRLs and OCSP responses that v() extracts from
	/// the signature; q() empties them.
	/// </summary>
	protected sbx200t cij;
	protected sbx200ab cik;
	protected sbx200ac cil;

	/// <summary>
	/// cim holds a copy of the signer certificate of the timestamp being checked, and cin
	/// accumulates that timestamp's details across the start and result handlers.
	/// </summary>
	protected sbx200v cim;
	protected sbx200ak cin;

	/// <summary>
	/// Stays null until a timestamp-start event points it at cin; s() sets it back to null.
	/// </summary>
	protected sbx200ak cio;

	/// <summary>
	/// True only while a(int, String) is requesting a timestamp, so the TLS certificate handler
	/// acts only during that call.
	/// </summary>
	protected bool cip;

	/// <summary>
	/// ciq is the storage owned by this object; cir is either ciq or null, never a caller's
	/// storage.
	/// </summary>
	protected sbx200t ciq;
	protected sbx200t cir;

	/// <summary>
	/// Receives the server certificates seen during TLS connections.
	/// </summary>
	protected sbx200t cis;
	/// <summary>
	/// Filled from cir and handed to the TLS client as its client certificate storage once the
	/// server certificate is accepted.
	/// </summary>
	protected SBCustomCertStorage.TElMemoryCertStorage cit;


	/// <summary>
	/// Records TLS connection results written by the certificate handlers.
	/// </summary>
	protected sbx200bi y;

	/// <summary>
	/// Validation moment: it is copied into the verifier in t(), passed to standalone validation
	/// and handed to ax.
	/// </summary>
	protected DateTime z;
	/// <summary>
	/// Passed as ForceCompleteChainValidation to the verifier and as the complete-chain flag to
	/// standalone validation.
	/// </summary>
	protected bool ciu;
	/// <summary>
	/// civ..ah form the snapshot returned while k is null; civ gates it, so all reads return 0,
	/// false or "" when civ is false.
	/// </summary>
	protected bool civ;
	protected short ac;
	protected short ciw;
	protected bool ae;
	protected String af;
	protected String cix;
	protected String ah;
	/// <summary>
	/// Policy, production place and signer role values that v() copies out of the signature and q()
	/// resets.
	/// </summary>
	protected String ai;
	protected String aj;
	protected byte[] ak;
	protected String al;
	protected String am;
	protected String ciy;
	protected int[] ciz;
	protected String cja;
	protected String cjb;
	protected String ar;

	/// <summary>
	/// Holds a copy of the first DataObjectFormat of the signature; it is never replaced, only
	/// cleared and assigned.
	/// </summary>
	protected SBXMLAdES.TElXMLDataObjectFormat cjc;

	/// <summary>
	/// cjd, cje and cjf hold the last validation log, validity and reason; cje starts at 3 and cjf
	/// at 0, the same values s() restores.
	/// </summary>
	protected String cjd;
	protected int cje;
	protected int cjf;

	/// <summary>
	/// Non-null only while a(bool, bool) runs; the per-certificate handlers return early while it
	/// is set because it has already been configured.
	/// </summary>
	protected SBCertValidator.TElX509CertificateValidator aw;

	/// <summary>
	/// Helper that a(SBX509.TElX509Certificate) drives; it also decides whether an HTTPS client and
	/// a validator are needed.
	/// </summary>
	protected sbx200if ax;

	/// <summary>
	/// Reports whether XAdES is enabled, using the live verifier when present and the civ snapshot
	/// otherwise.
	/// </summary>
	protected bool b()
	{
		bool result;
		if (k != null)
		{
			result = k.IsEnabled;
		}
		else
		{
			result = civ;
		}
		return result;
	}

	/// <summary>
	/// Returns the XAdES version mapped through sbx200h6.d, or 0 when XAdES is disabled or neither
	/// a verifier nor an enabled snapshot exists.
	/// </summary>
	protected int c()
	{
		int result;
		if (k != null)
		{
			if (k.IsEnabled)
			{
				result = sbx200h6.d(k.XAdESVersion);
			}
			else
			{
				result = 0;
			}
		}
		else if (civ)
		{
			result = sbx200h6.d(ac);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Only an upgrade to version 4 is accepted, and only with a verifier attached; asking for the
	/// current version returns at once with no checks.
	/// </summary>
	protected void a(int version)
	{
		sbx200ie self = this;
		if (version == self.av())
		{
			return;
		}
		if (k == null)
		{
			sbx200hu.b(1048580, "The property is read-only");
		}
		if (version != 4)
		{
			sbx200hu.b(1048580, "Invalid XAdES version");
		}
		// Any exception from the upgrade is passed to sbx200h1.a with the same code and message as
		// the invalid-version case.
		try
		{
			k.UpgradeToXAdESv141();
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, 1048580, "Invalid XAdES version");
		}
	}

	/// <summary>
	/// Same pattern as c(): the XAdES form mapped through sbx200h6.c, or 0 when disabled.
	/// </summary>
	protected int d()
	{
		int result;
		if (k != null)
		{
			if (k.IsEnabled)
			{
				result = sbx200h6.c(k.XAdESForm);
			}
			else
			{
				result = 0;
			}
		}
		else if (civ)
		{
			result = sbx200h6.c(ciw);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Counts a timestamp as present if any of the six timestamp counters is above zero, for
	/// example one archive timestamp and nothing else still gives true.
	/// </summary>
	protected bool e()
	{
		bool result;
		if (k != null)
		{
			if (k.IsEnabled)
			{
				result = k.SignatureTimestampCount > 0
					|| k.SigAndRefsTimestampCount > 0
					|| k.RefsOnlyTimestampCount > 0
					|| k.ArchiveTimestampCount > 0
					|| k.IndividualDataObjectsTimestampCount > 0
					|| k.AllDataObjectsTimestampCount > 0;
			}
			else
			{
				result = false;
			}
		}
		else if (civ)
		{
			result = ae;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// DateTime.MinValue stands for "no signing time", so it becomes "" instead of being formatted
	/// through sbx200hu.b.
	/// </summary>
	protected string g()
	{
		string result;
		if (k != null)
		{
			bool hasTime;
			if (k.IsEnabled)
			{
				DateTime time = k.SigningTime;
				hasTime = !time.Equals(DateTime.MinValue);
			}
			else
			{
				hasTime = false;
			}
			if (hasTime)
			{
				result = sbx200hu.b(k.SigningTime);
			}
			else
			{
				result = "";
			}
		}
		else if (civ)
		{
			result = cix;
		}
		else
		{
			result = "";
		}
		return result;
	}

	/// <summary>
	/// Certified signing time, with the same MinValue-to-empty rule and snapshot fallback to af.
	/// </summary>
	protected string i()
	{
		string result;
		if (k != null)
		{
			bool hasTime;
			if (k.IsEnabled)
			{
				DateTime time = k.CertifiedSigningTime;
				hasTime = !time.Equals(DateTime.MinValue);
			}
			else
			{
				hasTime = false;
			}
			if (hasTime)
			{
				result = sbx200hu.b(k.CertifiedSigningTime);
			}
			else
			{
				result = "";
			}
		}
		else if (civ)
		{
			result = af;
		}
		else
		{
			result = "";
		}
		return result;
	}

	/// <summary>
	/// Last archival time, with the same MinValue-to-empty rule and snapshot fallback to ah.
	/// </summary>
	protected string m()
	{
		string result;
		if (k != null)
		{
			bool hasTime;
			if (k.IsEnabled)
			{
				DateTime time = k.LastArchivalTime;
				hasTime = !time.Equals(DateTime.MinValue);
			}
			else
			{
				hasTime = false;
			}
			if (hasTime)
			{
				result = sbx200hu.b(k.LastArchivalTime);
			}
			else
			{
				result = "";
			}
		}
		else if (civ)
		{
			result = ah;
		}
		else
		{
			result = "";
		}
		return result;
	}

	/// <summary>
	/// Formats the validation moment z; a(String) parses it back through sbx200hu.s.
	/// </summary>
	protected string n()
	{
		string result = sbx200hu.b(z);
		return result;
	}

	protected void a(String value)
	{
		z = sbx200hu.s(value);
	}

	protected void a(byte[] value)
	{
		ak = sbx200hu.a(value);
	}

	protected sbx200t o()
	{
		sbx200t result = cir;
		return result;
	}

	/// <summary>
	/// Passing the storage already in cir does nothing. Otherwise a non-null argument is loaded
	/// into the owned ciq and cir points at ciq, and null clears ciq and sets cir to null.
	/// </summary>
	protected void a(sbx200t storage)
	{
		if (storage != cir)
		{
			if (storage != null)
			{
				ciq.a(storage);
				cir = ciq;
			}
			else
			{
				ciq.Clear();
				cir = null;
			}
		}
	}

	protected sbx200t p()
	{
		sbx200t result = cis;
		return result;
	}

	/// <summary>
	/// Raises chy; the two bool arrays carry the caller's choices, so handlers can change them and
	/// the caller reads them back.
	/// </summary>
	protected void a(String issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool signerFound, bool[] validateSignature, bool[] validateChain)
	{
		if (chy != null)
		{
			chy(issuerRDN, serialNumber, subjectKeyID, signerFound, validateSignature, validateChain);
		}
	}

	/// <summary>
	/// Raises chz with the outcome of a timestamp check.
	/// </summary>
	protected void a(String issuerRDN, byte[] serialNumber, byte[] subjectKeyID, String details, int validationResult, int chainValidity, int chainReason)
	{
		if (chz != null)
		{
			chz(issuerRDN, serialNumber, subjectKeyID, details, validationResult, chainValidity, chainReason);
		}
	}

	/// <summary>
	/// Raises cia with a certificate subject and the mapped validity and reason.
	/// </summary>
	protected void a(String subject, int validity, int reason)
	{
		if (cia != null)
		{
			cia(subject, validity, reason);
		}
	}

	/// <summary>
	/// Verifier hook run before it validates a certificate with its own validator; while aw is set,
	/// that validator was configured by a(bool, bool) already and is left alone.
	/// </summary>
	protected void a(Object sender, SBX509.TElX509Certificate certificate, SBCertValidator.TElX509CertificateValidator validator)
	{
		sbx200ie self = this;
		if (aw != null)
		{
			return;
		}
		sbx200h2.a(validator, cho, self.cd(), chq, self.cb(), chi, chk, chl, chm, chj);
		chu.a(validator);
		validator.LookupCRLByNameIfDPNotPresent = true;
	}

	/// <summary>
	/// Appends, rather than replaces, the log text so several certificate validations during one
	/// verification accumulate in cjd.
	/// </summary>
	protected void a(Object sender, SBX509.TElX509Certificate certificate, SBCertValidator.TElX509CertificateValidator validator, SBX509.TSBCertificateValidity validity, int reason)
	{
		if (aw != null)
		{
			return;
		}
		cjd += validator.InternalLogger.Log.Text;
		cje = sbx200h2.a(validity);
		cjf = sbx200h2.q(reason);
		chu.b(validator);
	}

	/// <summary>
	/// Timestamp-start hook: it drops the previous signer copy, resets cin and publishes it through
	/// cio before filling it with this timestamp's data.
	/// </summary>
	protected void a(Object sender, SBTSPClient.TElClientTSPInfo tspInfo, int timestampType, ref bool validateSignature, ref bool validateChain)
	{
		sbx200ie self = this;
		object obj = cim;
		sbx200hu.a(ref obj);
		cim = (sbx200v)obj;
		cin.r();
		cio = cin;
		if (tspInfo != null)
		{
			// The embedded signer certificate is tried first, then a search of chk.
			SBX509.TElX509Certificate signerCert = tspInfo.GetSignerCertificate();
			if (signerCert == null)
			{
				signerCert = tspInfo.GetSignerCertificate(chk);
			}
			if (signerCert != null)
			{
				cim = new sbx200v();
				signerCert.Clone((SBX509.TElX509Certificate)cim.bj(), false);
			}
			cin.a(tspInfo);
		}
		cin.f(sbx200h6.a(timestampType));
		// The ref flags are wrapped by sbx200hu.a so the chy handlers can change them, then
		// unwrapped back into the ref parameters.
		bool[] signatureFlag = sbx200hu.a(validateSignature);
		bool[] chainFlag = sbx200hu.a(validateChain);
		if (tspInfo != null)
		{
			// Without TSP info the event still fires, with an empty issuer and values from
			// sbx200hu.g for serial and key id.
			self.a(tspInfo.GetSignerIssuerRDN(), tspInfo.GetSignerSerialNumber(), tspInfo.GetSignerSubjectKeyIdentifier(), cim != null, signatureFlag, chainFlag);
		}
		else
		{
			self.a("", sbx200hu.g(), sbx200hu.g(), cim != null, signatureFlag, chainFlag);
		}
		validateSignature = sbx200hu.a(signatureFlag);
		validateChain = sbx200hu.a(chainFlag);
		// The second lookup only runs when the signer is still missing after the event and the
		// counts of chk and chc differ; it calls bx() and searches chk again.
		if (cim == null && tspInfo != null && chk.Count != chc.Count)
		{
			self.bx();
			SBX509.TElX509Certificate signerCert = tspInfo.GetSignerCertificate(chk);
			if (signerCert != null)
			{
				cim = new sbx200v();
				signerCert.Clone((SBX509.TElX509Certificate)cim.bj(), false);
			}
		}
	}

	/// <summary>
	/// Records the timestamp outcome in cin: 0 when valid, 2 when invalid with TSP info, 4 when
	/// invalid without it.
	/// </summary>
	protected void a(Object sender, SBTSPClient.TElClientTSPInfo tspInfo, int timestampType, bool valid, SBX509.TSBCertificateValidity validity, int reason)
	{
		sbx200ie self = this;
		if (valid)
		{
			cin.g(0);
		}
		else if (tspInfo != null)
		{
			cin.g(2);
		}
		else
		{
			cin.g(4);
		}
		cin.h(sbx200h2.a(validity));
		cin.i(sbx200h2.q(reason));
		// When the verifier reuses aw, its log is moved into cin and reset so the next timestamp
		// starts with an empty log.
		if (aw != null)
		{
			cin.d(aw.InternalLogger.Log.Text);
			aw.InternalLogger.Reset();
		}
		if (tspInfo != null)
		{
			self.a(tspInfo.GetSignerIssuerRDN(), tspInfo.GetSignerSerialNumber(), tspInfo.GetSignerSubjectKeyIdentifier(), cin.s(), cin.t(), cin.u(), cin.v());
		}
		else
		{
			self.a("", sbx200hu.g(), sbx200hu.g(), cin.s(), cin.t(), cin.u(), cin.v());
		}
	}

	/// <summary>
	/// TLS certificate hook that only acts while a timestamp request runs (cip) and only for simple
	/// SSL clients.
	/// </summary>
	protected void a(Object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
	{
		if (!cip)
		{
			return;
		}
		else
		{
			if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient))
			{
				return;
			}
			SBSimpleSSL.TElCustomSimpleSSLClient client = sender as SBSimpleSSL.TElCustomSimpleSSLClient;
			y.afp = client.ConnectionInfo.ClientAuthRequested;
			// A certificate with no chain, or one that is the first entry of its own chain, is
			// handled as the server certificate; any other certificate is marked cvOk here.
			if (certificate.Chain != null ? certificate.Chain[0].Equals(certificate) : true)
			{
				sbx200h3.a(certificate, cis, true);
				// The accept flag starts from the library's verdict, so with no cih handler a cvOk
				// certificate is accepted and anything else is rejected.
				bool accepted = (int)validity == (int)SBX509.TSBCertificateValidity.cvOk;
				bool[] acceptFlag = sbx200hu.a(accepted);
				if (cih != null)
				{
					cih(client.RemoteHost, client.RemoteIP, acceptFlag);
				}
				// Accepting forces cvOk and supplies client certificates: copied from cir into
				// cit, or an empty cit when cir is null.
				if (sbx200hu.a(acceptFlag))
				{
					validity = SBX509.TSBCertificateValidity.cvOk;
					if (cir != null)
					{
						sbx200h3.a(cir, cit, true);
					}
					else
					{
						cit.Clear();
					}
					client.ClientCertStorage = cit;
				}
				else
				{
					validity = SBX509.TSBCertificateValidity.cvInvalid;
				}
			}
			else
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
			}
		}
	}

	/// <summary>
	/// Runs when the SSL client has prepared its validator; chu.a is applied here and chu.b in the
	/// matching finished handler.
	/// </summary>
	protected void a(Object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
	{
		chu.a(validator);
	}

	/// <summary>
	/// Runs when the SSL client's validator finishes: it appends the log to y, stores the mapped
	/// validity and reason, then applies the same accept rule as the handler above, but only when
	/// ch().av() is true.
	/// </summary>
	protected void a(Object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
	{
		sbx200ie self = this;
		if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient))
		{
			return;
		}
		SBSimpleSSL.TElCustomSimpleSSLClient client = sender as SBSimpleSSL.TElCustomSimpleSSLClient;
		y.e(y.bk() + validator.InternalLogger.Log.Text);
		y.l(sbx200h2.a(validity));
		y.m(sbx200h2.q(reason));
		y.afp = client.ConnectionInfo.ClientAuthRequested;
		sbx200h3.a(certificate, cis, true);
		if (self.ch().av())
		{
			bool[] acceptFlag;
			if (validity == SBX509.TSBCertificateValidity.cvOk)
			{
				acceptFlag = sbx200hu.a(true);
			}
			else
			{
				acceptFlag = sbx200hu.a(false);
			}
			if (cih != null)
			{
				cih(client.RemoteHost, client.RemoteIP, acceptFlag);
			}
			if (sbx200hu.a(acceptFlag))
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
				if (cir != null)
				{
					sbx200h3.a(cir, cit, true);
				}
				else
				{
					cit.Clear();
				}
				client.ClientCertStorage = cit;
			}
			else
			{
				validity = SBX509.TSBCertificateValidity.cvInvalid;
			}
		}
		// chu.b runs whichever way the accept branch went, pairing the chu.a call made in the
		// prepared handler.
		chu.b(validator);
	}

	/// <summary>
	/// Store hooks (certificate here, CRL and OCSP below) serialise the object, split the URI
	/// string into an array with sbx200hu.o, let the handler edit it, and join it back into uri; a
	/// null object leaves uri untouched.
	/// </summary>
	protected void a(Object sender, SBX509.TElX509Certificate certificate, ref String uri)
	{
		if (certificate == null)
		{
			return;
		}
		byte[] data = certificate.CertificateBinary;
		string[] uris = sbx200hu.o(uri);
		if (cib != null)
		{
			cib(data, uris);
		}
		uri = sbx200hu.a(uris);
	}

	protected void a(Object sender, SBCRL.TElAbstractCRL crl, ref String uri)
	{
		if (crl == null)
		{
			return;
		}
		byte[] data = crl.SaveToBuffer();
		string[] uris = sbx200hu.o(uri);
		if (cic != null)
		{
			cic(data, uris);
		}
		uri = sbx200hu.a(uris);
	}

	/// <summary>
	/// The OCSP response is saved twice, with the buffer resized to the reported size after each
	/// call, so the second call writes into a buffer of the length the first reported.
	/// </summary>
	protected void a(Object sender, SBOCSPClient.TElOCSPResponse response, ref String uri)
	{
		String[] uris;
		byte[] data = null;
		if (response == null)
		{
			return;
		}
		int size = 0;
		response.Save(ref data, 0, ref size);
		SBUtils.__Global.SetLength(ref data, size);
		response.Save(ref data, 0, ref size);
		SBUtils.__Global.SetLength(ref data, size);
		uris = sbx200hu.o(uri);
		if (cid != null)
		{
			cid(data, uris);
		}
		uri = sbx200hu.a(uris);
	}

	/// <summary>
	/// Retrieve hooks search chk first and return the first match. On a miss they raise cie with
	/// the URI, then, if chc and chk differ in count, call bx() and search chk again.
	/// </summary>
	protected void a(Object sender, String uri, SBXMLAdES.TElXMLCertID certId, ref SBX509.TElX509Certificate certificate, ref bool cancel)
	{
		sbx200ie self = this;
		certificate = null;
		cancel = false;
		int index;
		int last = chk.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (certId.IsMatch(chk[index]))
			{
				certificate = chk[index];
				return;
			}
		}
		if (cie != null)
		{
			cie(uri);
		}
		if (chc.Count == chk.Count)
		{
			return;
		}
		self.bx();
		last = chk.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (certId.IsMatch(chk[index]))
			{
				certificate = chk[index];
				return;
			}
		}
	}

	/// <summary>
	/// Same lookup as the CertID version, for CertIDV2 references.
	/// </summary>
	protected void a(Object sender, String uri, SBXMLAdES.TElXMLCertIDV2 certId, ref SBX509.TElX509Certificate certificate, ref bool cancel)
	{
		sbx200ie self = this;
		certificate = null;
		cancel = false;
		int index;
		int last = chk.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (certId.IsMatch(chk[index]))
			{
				certificate = chk[index];
				return;
			}
		}
		if (cie != null)
		{
			cie(uri);
		}
		if (chc.Count == chk.Count)
		{
			return;
		}
		self.bx();
		last = chk.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (certId.IsMatch(chk[index]))
			{
				certificate = chk[index];
				return;
			}
		}
	}

	/// <summary>
	/// CRL retrieval follows the same pattern with chl, che, cif and by().
	/// </summary>
	protected void a(Object sender, String uri, SBXMLAdES.TElXMLCRLRef crlRef, ref SBCRL.TElAbstractCRL crl, ref bool cancel)
	{
		sbx200ie self = this;
		crl = null;
		cancel = false;
		int index;
		int last = chl.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (crlRef.IsMatch(chl[index]))
			{
				crl = chl[index];
				return;
			}
		}
		if (cif != null)
		{
			cif(uri);
		}
		if (che.Count == chl.Count)
		{
			return;
		}
		self.by();
		last = chl.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (crlRef.IsMatch(chl[index]))
			{
				crl = chl[index];
				return;
			}
		}
	}

	/// <summary>
	/// OCSP retrieval follows the same pattern with chm, chg, cig and bz().
	/// </summary>
	protected void a(Object sender, String uri, SBXMLAdES.TElXMLOCSPRef ocspRef, ref SBOCSPClient.TElOCSPResponse response, ref bool cancel)
	{
		sbx200ie self = this;
		response = null;
		cancel = false;
		int index;
		int last = chm.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (ocspRef.IsMatch(chm[index]))
			{
				response = chm[index];
				return;
			}
		}
		if (cig != null)
		{
			cig(uri);
		}
		if (chg.Count == chm.Count)
		{
			return;
		}
		self.bz();
		last = chm.Count - 1;
		for (index = 0; index <= last; index++)
		{
			if (ocspRef.IsMatch(chm[index]))
			{
				response = chm[index];
				return;
			}
		}
	}

	/// <summary>
	/// Defaults: ciu true, snapshot version 3 and form 2, validity 3 and reason 0, and cir pointing
	/// at ciq. A verifier must still be attached before most operations.
	/// </summary>
	public sbx200ie()
	{
		k = null;
		l = false;
		cii = false;
		cij = new sbx200t();
		cik = new sbx200ab();
		cil = new sbx200ac();
		cim = null;
		cin = new sbx200ak();
		cio = null;
		cje = 3;
		cjf = 0;
		cjd = "";
		z = sbx200hu.f();
		ciu = true;
		aw = null;
		civ = false;
		ac = 3;
		ciw = 2;
		ae = false;
		af = "";
		cix = "";
		ah = "";
		ai = "";
		aj = "";
		ak = sbx200hu.g();
		al = "";
		am = "";
		ciy = "";
		ciz = new int[0];
		cjb = "";
		ar = "";
		cjc = new SBXMLAdES.TElXMLDataObjectFormat((short)3);
		ciq = new sbx200t();
		cir = ciq;
		cis = new sbx200t();
		cit = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		y = new sbx200bi();
		cip = false;
		ax = new sbx200if();
	}

	/// <summary>
	/// Releases the verifier only when owned (l), then every object this class created, before the
	/// base class releases its own.
	/// </summary>
	public override void a9()
	{
		object obj;
		if (l)
		{
			obj = k;
			sbx200hu.a(ref obj);
			k = (SBXMLAdESIntf.TElXAdESVerifier)obj;
		}
		k = null;
		obj = cjc;
		sbx200hu.a(ref obj);
		cjc = (SBXMLAdES.TElXMLDataObjectFormat)obj;
		obj = cij;
		sbx200hu.a(ref obj);
		cij = (sbx200t)obj;
		obj = cik;
		sbx200hu.a(ref obj);
		cik = (sbx200ab)obj;
		obj = cil;
		sbx200hu.a(ref obj);
		cil = (sbx200ac)obj;
		obj = cim;
		sbx200hu.a(ref obj);
		cim = (sbx200v)obj;
		obj = cin;
		sbx200hu.a(ref obj);
		cin = (sbx200ak)obj;
		cio = null;
		aw = null;
		obj = ciq;
		sbx200hu.a(ref obj);
		ciq = (sbx200t)obj;
		obj = cis;
		sbx200hu.a(ref obj);
		cis = (sbx200t)obj;
		obj = cit;
		sbx200hu.a(ref obj);
		cit = (SBCustomCertStorage.TElMemoryCertStorage)obj;
		obj = y;
		sbx200hu.a(ref obj);
		y = (sbx200bi)obj;
		obj = ax;
		sbx200hu.a(ref obj);
		ax = (sbx200if)obj;
		base.a9();
	}

	/// <summary>
	/// Clears everything v() fills, so values from one signature never leak into the next.
	/// </summary>
	public void q()
	{
		cij.Clear();
		cik.Clear();
		cil.Clear();
		ai = "";
		aj = "";
		ak = sbx200hu.g();
		al = "";
		am = "";
		ciy = "";
		ciz = new int[0];
		cjb = "";
		ar = "";
		cja = "";
		cjc.Clear();
	}

	/// <summary>
	/// Resets the snapshot to the constructor's defaults; civ false makes every read return its
	/// empty value when no verifier is attached.
	/// </summary>
	public void r()
	{
		civ = false;
		ac = 3;
		ciw = 2;
		ae = false;
		af = "";
		cix = "";
		ah = "";
	}

	/// <summary>
	/// Resets validation results and timestamp state; cio goes back to null until the next
	/// timestamp-start event.
	/// </summary>
	public void s()
	{
		cjd = "";
		cje = 3;
		cjf = 0;
		object obj = cim;
		sbx200hu.a(ref obj);
		cim = (sbx200v)obj;
		cin.r();
		cio = null;
	}

	/// <summary>
	/// Creates a fresh verifier after releasing an owned one; handlers are not attached here, t()
	/// does that.
	/// </summary>
	public SBXMLAdESIntf.TElXAdESVerifier a(bool ownsVerifier)
	{
		object obj;
		if (l)
		{
			obj = k;
			sbx200hu.a(ref obj);
			k = (SBXMLAdESIntf.TElXAdESVerifier)obj;
		}
		l = ownsVerifier;
		k = new SBXMLAdESIntf.TElXAdESVerifier(null);
		SBXMLAdESIntf.TElXAdESVerifier verifier = k;
		return verifier;
	}

	/// <summary>
	/// Requires k to be non-null. It clears all cached state, pushes the current settings into the
	/// verifier and subscribes every hook; the overloads named a are told apart by delegate type.
	/// </summary>
	public void t()
	{
		sbx200ie self = this;
		self.q();
		self.r();
		self.s();
		ax.c();
		k.ValidationMoment = z;
		k.OfflineMode = chp;
		k.GracePeriod = chn;
		k.ForceCompleteChainValidation = ciu;
		k.IgnoreChainValidationErrors = chq;
		k.OnBeforeCertificateValidate += new SBXMLAdESIntf.TSBXAdESBeforeCertificateValidateEvent(a);
		k.OnAfterCertificateValidate += new SBXMLAdESIntf.TSBXAdESAfterCertificateValidateEvent(a);
		k.OnTimestampValidationStart += new SBXMLAdESIntf.TSBXAdESTimestampValidationStartEvent(a);
		k.OnTimestampValidationResult += new SBXMLAdESIntf.TSBXAdESTimestampValidationResultEvent(a);
		k.OnStoreCertificate += new SBXMLAdESIntf.TSBXAdESStoreCertificateEvent(a);
		k.OnStoreCRL += new SBXMLAdESIntf.TSBXAdESStoreCRLEvent(a);
		k.OnStoreOCSPResponse += new SBXMLAdESIntf.TSBXAdESStoreOCSPResponseEvent(a);
		k.OnRetrieveCertificate += new SBXMLAdESIntf.TSBXAdESRetrieveCertificateEvent(a);
		k.OnRetrieveCertificateV2 += new SBXMLAdESIntf.TSBXAdESRetrieveCertificateV2Event(a);
		k.OnRetrieveCRL += new SBXMLAdESIntf.TSBXAdESRetrieveCRLEvent(a);
		k.OnRetrieveOCSPResponse += new SBXMLAdESIntf.TSBXAdESRetrieveOCSPResponseEvent(a);
	}

	/// <summary>
	/// Attaches a caller's verifier: an owned one is released first, ownership is cleared so this
	/// verifier is never released here, and t() prepares it.
	/// </summary>
	public void a(SBXMLAdESIntf.TElXAdESVerifier verifier)
	{
		sbx200ie self = this;
		if (l)
		{
			object obj = k;
			sbx200hu.a(ref obj);
			k = (SBXMLAdESIntf.TElXAdESVerifier)obj;
		}
		l = false;
		k = verifier;
		self.t();
	}

	/// <summary>
	/// Detaches the verifier, releasing it only when owned.
	/// </summary>
	public void u()
	{
		if (l)
		{
			object obj = k;
			sbx200hu.a(ref obj);
			k = (SBXMLAdESIntf.TElXAdESVerifier)obj;
		}
		k = null;
		l = false;
	}

	/// <summary>
	/// Returns false without validating when there is no verifier or it is disabled; only a
	/// TSBXAdESValidity of 2 counts as valid.
	/// </summary>
	public bool a(bool validateTimestamps, bool validateCertificates)
	{
		sbx200ie self = this;
		int reason = 0;
		bool valid;
		if (k != null ? !k.IsEnabled : true)
		{
			valid = false;
			return valid;
		}
		// True only when neither timestamps nor certificates are to be checked, so no validator is
		// built.
		if (validateTimestamps ? false : !validateCertificates)
		{
			SBXMLAdESIntf.TSBXAdESValidity validity = k.Validate(null, validateTimestamps, validateCertificates, ref reason);
			valid = (int)validity == 2;
			return valid;
		}
		// While aw is set, the before and after certificate hooks return early and the timestamp
		// result hook collects aw's log.
		aw = new SBCertValidator.TElX509CertificateValidator();
		try {
			chu.a(aw);
			sbx200h2.a(aw, cho, self.cd(), chq, self.cb(), chi, chk, chl, chm, chj);
			aw.LookupCRLByNameIfDPNotPresent = true;
			k.CertificateValidator = aw;
			SBXMLAdESIntf.TSBXAdESValidity validity = k.Validate(null, validateTimestamps, validateCertificates, ref reason);
			valid = (int)validity == 2;
			// The last certificate validity and reason are read from the verifier after Validate,
			// and cia is raised with the signer subject, or "" when there is no signer.
			cje = sbx200h2.a(k.LastCertificateValidity);
			cjf = sbx200h2.q(k.LastCertificateValidityReason);
			cjd = aw.InternalLogger.Log.Text;
			SBX509.TElX509Certificate signerCert = k.GetSignerCertificate();
			if (signerCert != null)
			{
				self.a(signerCert.SubjectRDN.SaveToDNString(), cje, cjf);
			}
			else {	
				self.a("", cje, cjf);
			}
		} finally {
			k.CertificateValidator = null;
			chu.b(aw);
			object obj = aw;
			sbx200hu.a(ref obj);
			aw = (SBCertValidator.TElX509CertificateValidator)obj;
		}
		return valid;
	}

	/// <summary>
	/// Standalone certificate check against the given storage at moment z. A null certificate skips
	/// validation and raises cia with "" and the previous cje and cjf.
	/// </summary>
	public void a(SBX509.TElX509Certificate certificate, SBCustomCertStorage.TElCustomCertStorage storage)
	{
		sbx200ie self = this;
		SBX509.TSBCertificateValidity validity = new SBX509.TSBCertificateValidity();
		int reason = 0;
		if (certificate == null)
		{
			self.a("", cje, cjf);
			return;
		}
		SBCertValidator.TElX509CertificateValidator validator = new SBCertValidator.TElX509CertificateValidator();
		try {
			chu.a(validator);
			sbx200h2.a(validator, cho, self.cd(), chq, self.cb(), chi, chk, chl, chm, chj);
			validator.LookupCRLByNameIfDPNotPresent = true;
			validator.Validate(certificate, storage, ciu, z, ref validity, ref reason);
			cje = sbx200h2.a(validity);
			cjf = sbx200h2.q(reason);
			cjd = validator.InternalLogger.Log.Text;
			self.a(certificate.SubjectRDN.SaveToDNString(), cje, cjf);
		} finally {
			chu.b(validator);
			object obj = validator;
			sbx200hu.a(ref obj);
			validator = (SBCertValidator.TElX509CertificateValidator)obj;
		}
	}

	/// <summary>
	/// Does nothing beyond q() when the verifier is missing or disabled.
	/// </summary>
	public void v()
	{
		sbx200ie self = this;
		self.q();
		if (k != null ? !k.IsEnabled : true)
		{
			return;
		}
		// Temporary storages collect the extracted items; sbx200h3.a copies them into cij, cik and
		// cil before the finally block releases them.
		SBCustomCertStorage.TElCustomCertStorage certs = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
		SBCRLStorage.TElMemoryCRLStorage crls = new SBCRLStorage.TElMemoryCRLStorage();
		SBOCSPStorage.TElOCSPResponseStorage ocsps = new SBOCSPStorage.TElOCSPResponseStorage();
		try
		{
			k.ExtractAllCertificates(certs);
			sbx200h3.a(certs, cij, true);
			k.ExtractAllCRLs(crls);
			sbx200h3.a(crls, cik, true);
			k.ExtractAllOCSPResponses(ocsps);
			sbx200h3.a(ocsps, cil, true);
		}
		finally
		{
			object obj = certs;
			sbx200hu.a(ref obj);
			certs = (SBCustomCertStorage.TElCustomCertStorage)obj;
			obj = crls;
			sbx200hu.a(ref obj);
			crls = (SBCRLStorage.TElMemoryCRLStorage)obj;
			obj = ocsps;
			sbx200hu.a(ref obj);
			ocsps = (SBOCSPStorage.TElOCSPResponseStorage)obj;
		}
		// The Included bits pick which property versions to read: 2 before 8 for production place,
		// 1 before 4 for signer role. For Included = 10 (2 and 8 set), only ProductionPlace is
		// read.
		if ((k.Included & 2) != 0)
		{
			ai = k.ProductionPlace.SaveToDNString();
		}
		else if ((k.Included & 8) != 0)
		{
			ai = k.ProductionPlaceV2.SaveToDNString();
		}
		if (k.PolicyId != null)
		{
			aj = k.PolicyId.SigPolicyId.Identifier;
			ak = k.PolicyId.SigPolicyHash.DigestValue;
			// A known digest URI is mapped to a name through sbx200h2.d; if the mapping throws,
			// the raw URI is kept in al.
			if (!SBStrUtils.__Global.StringIsEmpty(k.PolicyId.SigPolicyHash.DigestMethod))
			{
				try
				{
					al = sbx200h2.d(SBXMLSec.__Global.DigestMethodToHashAlgorithm(SBXMLSec.__Global.URIToDigestMethod(k.PolicyId.SigPolicyHash.DigestMethod)));
				}
				catch (Exception)
				{
					al = k.PolicyId.SigPolicyHash.DigestMethod;
				}
			}
			int last = k.PolicyId.SigPolicyQualifiers.Count - 1;
			for (int index = 0; index <= last; index++)
			{
				// Qualifier type 1 gives the policy URI, type 2 the user notice text, organisation
				// and notice numbers; other types are skipped, and later qualifiers overwrite
				// earlier ones.
				if (k.PolicyId.SigPolicyQualifiers[index] is SBXMLAdES.TElXMLSigPolicyQualifier)
				{
					SBXMLAdES.TElXMLSigPolicyQualifier qualifier = k.PolicyId.SigPolicyQualifiers[index] as SBXMLAdES.TElXMLSigPolicyQualifier;
					if (qualifier.QualifierType == 1)
					{
						am = qualifier.SigPolicyURI.URI;
					}
					else if (qualifier.QualifierType == 2)
					{
						ciy = qualifier.SigPolicyUserNotice.ExplicitText;
						cja = qualifier.SigPolicyUserNotice.NoticeRef.Organization;
						ciz = qualifier.SigPolicyUserNotice.NoticeRef.NoticeNumbers;
					}
				}
			}
		}
		if ((k.Included & 1) != 0)
		{
			self.a(k.SignerRole.ClaimedRoles);
		}
		else if ((k.Included & 4) != 0)
		{
			self.a(k.SignerRoleV2.ClaimedRoles);
		}
		// Only the first DataObjectFormat is kept; with none, cjc stays cleared.
		cjc.Clear();
		if (k.QualifyingProperties.SignedProperties.SignedDataObjectProperties.DataObjectFormats.Count > 0)
		{
			cjc.Assign(k.QualifyingProperties.SignedProperties.SignedDataObjectProperties.DataObjectFormats[0]);
		}
	}

	/// <summary>
	/// Fills the snapshot from the verifier so the read methods keep answering after it is
	/// detached; with no enabled verifier the snapshot stays reset.
	/// </summary>
	public void w()
	{
		sbx200ie self = this;
		self.r();
		if (k != null ? !k.IsEnabled : true)
		{
			return;
		}
		civ = k.IsEnabled;
		ac = k.XAdESVersion;
		ciw = k.XAdESForm;
		ae = self.e();
		af = self.i();
		cix = self.g();
		ah = self.m();
	}

	/// <summary>
	/// cjb takes the text of the first role only if its value is an element node (NodeType 1). ar
	/// joins the OuterXML of every role with a value; two roles &lt;a/&gt; and &lt;b/&gt; give
	/// "&lt;a/&gt;&lt;b/&gt;". An empty list leaves both "".
	/// </summary>
	public void a(SBXMLAdES.TElXMLClaimedRolesList roles)
	{
		cjb = "";
		ar = "";
		SBXMLAdES.TElXMLClaimedRole role;
		if (roles.Count > 0)
		{
			role = roles[0] as SBXMLAdES.TElXMLClaimedRole;
			if (role.Value != null && role.Value.NodeType == 1)
			{
				cjb = (role.Value as SBXMLCore.TElXMLDOMElement).TextContent;
			}
		}
		int index;
		var last = roles.Count - 1;
		for (index = 0; index <= last; index++)
		{
			role = roles[index] as SBXMLAdES.TElXMLClaimedRole;
			if (role.Value != null)
			{
				ar = ar + role.Value.OuterXML;
			}
		}
	}

	/// <summary>
	/// Drives ax: 1 is passed for a null certificate, 0 otherwise, and ax.d() and ax.e() decide
	/// whether an HTTPS client and a validator are created.
	/// </summary>
	public void a(SBX509.TElX509Certificate certificate)
	{
		sbx200ie self = this;
		ax.c();
		if (certificate == null)
		{
			ax.a(1);
			return;
		}
		ax.a(0);
		SBHTTPSClient.TElHTTPSClient httpClient;
		if (ax.d())
		{
			httpClient = new SBHTTPSClient.TElHTTPSClient();
		}
		else
		{
			httpClient = null;
		}
		SBCertValidator.TElX509CertificateValidator validator;
		if (ax.e())
		{
			validator = new SBCertValidator.TElX509CertificateValidator();
		}
		else
		{
			validator = null;
		}
		try
		{
			if (httpClient != null)
			{
				httpClient.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(a);
				sbx200i1.a(httpClient, chs, chr, cht);
			}
			if (validator != null)
			{
				chu.a(validator);
				sbx200h2.a(validator, cho, self.cd(), chq, self.cb(), chi, chk, chl, chm, chj);
				validator.LookupCRLByNameIfDPNotPresent = true;
			}
			ax.a(certificate, httpClient, validator, z);
		}
		finally
		{
			object obj;
			if (validator != null)
			{
				chu.b(validator);
				obj = validator;
				sbx200hu.a(ref obj);
				validator = (SBCertValidator.TElX509CertificateValidator)obj;
			}
			obj = httpClient;
			sbx200hu.a(ref obj);
			httpClient = (SBHTTPSClient.TElHTTPSClient)obj;
		}
	}

	/// <summary>
	/// Accepted types: 12 signature, 13 refs-only, 14 sig-and-refs, 7 archive; anything else or an
	/// empty URL is reported through sbx200hu.b.
	/// </summary>
	public void a(int timestampType, String url)
	{
		if (timestampType != 12
			&& timestampType != 13
			&& timestampType != 14
			&& timestampType != 7)
		{
			sbx200hu.b(1048578, "Invalid timestamp type");
		}
		if (sbx200hu.u(url))
		{
			sbx200hu.b(1048578, "No timestamp server specified");
		}
		SBHTTPTSPClient.TElHTTPTSPClient tspClient = new SBHTTPTSPClient.TElHTTPTSPClient();
		SBHTTPSClient.TElHTTPSClient httpClient = new SBHTTPSClient.TElHTTPSClient();
		try
		{
			// cip is raised for the whole request so the TLS certificate hook is active, and the
			// finally block always lowers it.
			cip = true;
			y.at();
			httpClient.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(a);
			httpClient.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(a);
			httpClient.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(a);
			sbx200i1.a(httpClient, chs, chr, cht);
			tspClient.HTTPClient = httpClient;
			tspClient.HashAlgorithm = 28932;
			tspClient.URL = url;
			int error = 0;
			try
			{
				if (timestampType == 12)
				{
					error = k.AddSignatureTimestamp(tspClient);
				}
				else if (timestampType == 13)
				{
					// Extended XAdES forms use the V2 variants for refs-only and sig-and-refs
					// timestamps.
					if (SBXMLAdES.__Global.IsExtendedXAdESForm(k.XAdESForm))
					{
						error = k.AddRefsOnlyTimestampV2(tspClient);
					}
					else
					{
						error = k.AddRefsOnlyTimestamp(tspClient);
					}
				}
				else if (timestampType == 14)
				{
					if (SBXMLAdES.__Global.IsExtendedXAdESForm(k.XAdESForm))
					{
						error = k.AddSigAndRefsTimestampV2(tspClient);
					}
					else
					{
						error = k.AddSigAndRefsTimestamp(tspClient);
					}
				}
				else
				{
					error = k.AddArchiveTimestamp(tspClient);
				}
			}
			catch (Exception ex)
			{
				sbx200h1.a(ex, "Timestamping failed");
			}
			// A non-zero result from the verifier is reported with code 28311555 and the error
			// formatted by sbx200hu.a(error, 5) after "0x"; cii is set only after that check.
			if (error != 0)
			{
				sbx200hu.a(28311555, "Timestamping failed: 0x{0}", new object[] { sbx200hu.a(error, 5) });
			}
			cii = true;
		}
		finally
		{
			cip = false;
			object obj = tspClient;
			sbx200hu.a(ref obj);
			tspClient = (SBHTTPTSPClient.TElHTTPTSPClient)obj;
			obj = httpClient;
			sbx200hu.a(ref obj);
			httpClient = (SBHTTPSClient.TElHTTPSClient)obj;
		}
	}

	/// <summary>
	/// Adds validation data references and marks the signature as changed.
	/// </summary>
	public void x()
	{
		try
		{
			k.AddValidationDataRefs();
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
		cii = true;
	}

	/// <summary>
	/// Adds validation data values and marks the signature as changed.
	/// </summary>
	public void aa()
	{
		try
		{
			k.AddValidationDataValues();
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
		cii = true;
	}

	/// <summary>
	/// Adds timestamp validation data and marks the signature as changed.
	/// </summary>
	public void ab()
	{
		try
		{
			k.AddTimestampValidationData();
		}
		catch (Exception ex)
		{
			sbx200h1.a(ex, "Operation failed");
		}
		cii = true;
	}

	/// <summary>
	/// Raises the signature step by step until the target form is no longer greater than the
	/// current one.
	/// </summary>
	public void b(int form, string url)
	{
		sbx200ie self = this;
		short current, standardForm;
		short target = sbx200h6.b(form);
		current = k.XAdESForm;
		while (SBXMLAdES.__Global.XAdESFormGreaterThan(target, current))
		{
			// Step chosen from the current standard form: 1–3 add a signature timestamp, 4 runs
			// x(), 5 adds a sig-and-refs timestamp, 6 runs aa(), 7 adds an archive timestamp. For
			// example, starting at 4 runs x() and the loop then rechecks the new form.
			standardForm = SBXMLAdES.__Global.XAdESFormToStandardForm(current);
			if (standardForm == 1
				|| standardForm == 2
				|| standardForm == 3)
			{
				self.a(12, url);
			}
			else if (standardForm == 4)
			{
				self.x();
			}
			else if (standardForm == 5)
			{
				self.a(14, url);
			}
			else if (standardForm == 6)
			{
				self.aa();
			}
			else if (standardForm == 7)
			{
				self.a(7, url);
			}
			// Stops when a step leaves the form unchanged, which also covers standard forms with
			// no step, so the loop cannot spin forever.
			if (current == k.XAdESForm)
			{
				break;
			}
			current = k.XAdESForm;
		}
	}

	[SpecialName]
	public SBXMLAdESIntf.TElXAdESVerifier ad()
	{
		return k;
	}

	[SpecialName]
	public bool ag()
	{
		return cii;
	}

	/// <summary>
	/// Lets callers set or clear the modified flag directly.
	/// </summary>
	[SpecialName]
	public void b(bool value)
	{
		cii = value;
	}

	[SpecialName]
	public sbx200t an()
	{
		return cij;
	}

	[SpecialName]
	public sbx200ab ao()
	{
		return cik;
	}

	[SpecialName]
	public sbx200ac ap()
	{
		return cil;
	}

	[SpecialName]
	public sbx200v aq()
	{
		return cim;
	}

	/// <summary>
	/// Returns cio, which is null until a timestamp-start event sets it.
	/// </summary>
	[SpecialName]
	public sbx200ak @as()
	{
		return cio;
	}

	/// <summary>
	/// Property-style wrappers from here on pair a getter with a setter; setters such as c(bool)
	/// and d(bool) write the snapshot fields used only while k is null.
	/// </summary>
	[SpecialName]
	public bool at()
	{
		sbx200ie self = this;
		return self.e();
	}

	[SpecialName]
	public void c(bool value)
	{
		ae = value;
	}

	[SpecialName]
	public bool au()
	{
		sbx200ie self = this;
		return self.b();
	}

	[SpecialName]
	public void d(bool value)
	{
		civ = value;
	}

	[SpecialName]
	public int av()
	{
		sbx200ie self = this;
		return self.c();
	}

	/// <summary>
	/// Routes to a(int), so setting the version attempts the upgrade to version 4.
	/// </summary>
	[SpecialName]
	public void b(int value)
	{
		sbx200ie self = this;
		self.a(value);
	}

	[SpecialName]
	public int ay()
	{
		sbx200ie self = this;
		return self.d();
	}

	[SpecialName]
	public string a6()
	{
		sbx200ie self = this;
		return self.i();
	}

	[SpecialName]
	public void b(String value)
	{
		af = value;
	}

	[SpecialName]
	public string a7()
	{
		sbx200ie self = this;
		return self.g();
	}

	[SpecialName]
	public void c(String value)
	{
		cix = value;
	}

	[SpecialName]
	public string a8()
	{
		sbx200ie self = this;
		return self.m();
	}

	[SpecialName]
	public string ba()
	{
		sbx200ie self = this;
		return self.n();
	}

	/// <summary>
	/// Parses the string into z through a(String).
	/// </summary>
	[SpecialName]
	public void d(String value)
	{
		sbx200ie self = this;
		self.a(value);
	}

	[SpecialName]
	public DateTime bb()
	{
		return z;
	}

	[SpecialName]
	public bool bc()
	{
		return ciu;
	}

	[SpecialName]
	public void e(bool value)
	{
		ciu = value;
	}

	[SpecialName]
	public int bd()
	{
		return cje;
	}

	/// <summary>
	/// Lets callers overwrite the stored validity and reason directly.
	/// </summary>
	[SpecialName]
	public void c(int value)
	{
		cje = value;
	}

	[SpecialName]
	public int be()
	{
		return cjf;
	}

	[SpecialName]
	public void d(int value)
	{
		cjf = value;
	}

	[SpecialName]
	public string bf()
	{
		return cjd;
	}

	[SpecialName]
	public void e(String value)
	{
		cjd = value;
	}

	[SpecialName]
	public sbx200if bg()
	{
		return ax;
	}

	[SpecialName]
	public string bh()
	{
		return ai;
	}

	[SpecialName]
	public string bi()
	{
		return aj;
	}

	[SpecialName]
	public void f(String value)
	{
		aj = value;
	}

	[SpecialName]
	public byte[] bj()
	{
		return ak;
	}

	/// <summary>
	/// Stores the policy hash through a(byte[]), which passes it through sbx200hu.a.
	/// </summary>
	[SpecialName]
	public void b(byte[] value)
	{
		sbx200ie self = this;
		self.a(value);
	}

	[SpecialName]
	public string bk()
	{
		return al;
	}

	[SpecialName]
	public void g(String value)
	{
		al = value;
	}

	[SpecialName]
	public string bl()
	{
		return am;
	}

	[SpecialName]
	public void h(String value)
	{
		am = value;
	}

	[SpecialName]
	public string bm()
	{
		return ciy;
	}

	[SpecialName]
	public void i(String value)
	{
		ciy = value;
	}

	[SpecialName]
	public int[] bn()
	{
		return ciz;
	}

	[SpecialName]
	public void a(int[] value)
	{
		ciz = value;
	}

	[SpecialName]
	public string bo()
	{
		return cja;
	}

	[SpecialName]
	public void j(String value)
	{
		cja = value;
	}

	[SpecialName]
	public string bp()
	{
		return cjb;
	}

	[SpecialName]
	public string bq()
	{
		return ar;
	}

	[SpecialName]
	public SBXMLAdES.TElXMLDataObjectFormat br()
	{
		return cjc;
	}

	[SpecialName]
	public sbx200t bs()
	{
		sbx200ie self = this;
		return self.o();
	}

	/// <summary>
	/// Routes through a(sbx200t): the storage is loaded into ciq rather than kept itself.
	/// </summary>
	[SpecialName]
	public void b(sbx200t value)
	{
		sbx200ie self = this;
		self.a(value);
	}

	[SpecialName]
	public sbx200t bt()
	{
		sbx200ie self = this;
		return self.p();
	}

	[SpecialName]
	public sbx200bi bu()
	{
		return y;
	}

	/// <summary>
	/// Event add and remove pairs use Delegate.Combine and Delegate.Remove; removing a handler that
	/// was never added leaves the delegate unchanged.
	/// </summary>
	[SpecialName]
	public void a(sbx200ih value)
	{
		chy = (sbx200ih)System.Delegate.Combine(chy, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200ih value)
	{
		chy = (sbx200ih)System.Delegate.Remove(chy, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200ii value)
	{
		chz = (sbx200ii)System.Delegate.Combine(chz, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200ii value)
	{
		chz = (sbx200ii)System.Delegate.Remove(chz, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200ij value)
	{
		cia = (sbx200ij)System.Delegate.Combine(cia, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200ij value)
	{
		cia = (sbx200ij)System.Delegate.Remove(cia, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200h9 value)
	{
		cib = (sbx200h9)System.Delegate.Combine(cib, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200h9 value)
	{
		cib = (sbx200h9)System.Delegate.Remove(cib, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200ia value)
	{
		cic = (sbx200ia)System.Delegate.Combine(cic, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200ia value)
	{
		cic = (sbx200ia)System.Delegate.Remove(cic, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200ib value)
	{
		cid = (sbx200ib)System.Delegate.Combine(cid, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200ib value)
	{
		cid = (sbx200ib)System.Delegate.Remove(cid, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200ik value)
	{
		cie = (sbx200ik)System.Delegate.Combine(cie, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200ik value)
	{
		cie = (sbx200ik)System.Delegate.Remove(cie, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200il value)
	{
		cif = (sbx200il)System.Delegate.Combine(cif, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200il value)
	{
		cif = (sbx200il)System.Delegate.Remove(cif, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200im value)
	{
		cig = (sbx200im)System.Delegate.Combine(cig, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200im value)
	{
		cig = (sbx200im)System.Delegate.Remove(cig, (Delegate)value);
	}

	[SpecialName]
	public void a(sbx200ic value)
	{
		cih = (sbx200ic)System.Delegate.Combine(cih, (Delegate)value);
	}

	[SpecialName]
	public void b(sbx200ic value)
	{
		cih = (sbx200ic)System.Delegate.Remove(cih, (Delegate)value);
	}
}
