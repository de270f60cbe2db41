/*
 * Fetches an OCSP response for a certificate over HTTP or HTTPS, keeps it as a flat list of
 * entries, and loads, saves and validates that list. Request reads the responder URL from the
 * certificate's authority information access extension and performs the request; TLS callbacks
 * from the HTTPS client are routed back to the owner object. Every change to the stored response
 * rebuilds the entry list through b(). Saving writes entries as XML, while loading accepts either
 * an encoded OCSP response or that XML form. sbx200c4 wraps the underlying OCSP response together
 * with the URL it came from.
 */
using System;
using System.IO;

using SBUtils;

using SBX509;
using SBX509Ext;

using SBOCSPClient;
using SBOCSPStorage;

using SBCustomCertStorage;
using SBCertValidator;
using SBHTTPSClient;

using SBCRLStorage;
using SBHTTPOCSPClient;

using SBBaseClasses;
using SBStreams;
using SBConstants;
using SBSimpleSSL;
using SBSSLClient;
using SBXMLCore;
using SBStrUtils;
using System.Collections;

namespace ZalreNo.NetStd
{
	#region External declarations
	#region Classes
	#region SBOCSPManager


	/// <summary>
	/// Retrieves, validates and stores OCSP responses for a certificate.
	///
	/// </summary>
	[sbx200hn("OCSPManager", 267, "")]
	public class sbx200c2 : sbx200hz
	{
		/// <summary>
		/// Set only when the constructing owner object is an sbx200c1, so it can be null and most
		/// event handlers check it before use.
		/// </summary>
		protected sbx200c1 owner;
		protected sbx200v caCertificate;
		/// <summary>
		/// The certificate setters store a private copy built with g, never the caller's instance.
		/// </summary>
		protected sbx200v certificate;
		/// <summary>
		/// Rebuilt into entries by b() whenever it is replaced through the setter or by Request and
		/// LoadFromStream.
		/// </summary>
		protected sbx200c4 response;
		/// <summary>
		/// The list this object owns and fills; entriesValue is what the getter returns and is
		/// either this same list or null.
		/// </summary>
		protected sbx200c3 entries;
		protected sbx200c3 entriesValue;
		/// <summary>
		/// Each list field pairs an owned list with a Value field that the getter exposes; the
		/// Value fields start null, except for certListSix, which starts pointing at its own list.
		/// </summary>
		protected sbx200t certListOne;
		protected sbx200t certListOneValue;
		protected sbx200t certListTwo;
		protected sbx200t certListTwoValue;
		protected sbx200t certListThree;
		protected sbx200t certListThreeValue;
		protected sbx200ab listFour;
		protected sbx200ab listFourValue;
		protected sbx200ac listFive;
		protected sbx200ac listFiveValue;
		protected sbx200t certListSix;
		protected sbx200t certListSixValue;
		/// <summary>
		/// Handed to sbx200h3.a during TLS certificate validation and exposed by v().
		/// </summary>
		protected sbx200t serverCertificates;
		protected SBCustomCertStorage.TElMemoryCertStorage validatorCertStorage1;
		protected SBCustomCertStorage.TElMemoryCertStorage validatorCertStorage2;
		protected SBCustomCertStorage.TElMemoryCertStorage validatorCertStorage3;
		protected TElMemoryCRLStorage validatorCrlStorage;
		protected TElOCSPResponseStorage validatorOcspStorage;
		protected SBCustomCertStorage.TElMemoryCertStorage spareCertStorage;
		protected sbx200bi connectionInfo;
		protected sbx200ad settingsA;
		protected sbx200ae settingsB;
		protected sbx200af settingsC;
		/// <summary>
		/// Built in the constructor from the three settings objects and given each validator before
		/// and after it runs.
		/// </summary>
		protected sbx200h8 validatorHelper;

		// HANDLE EVENTS FROM AN INTERNALLY USED OBJECT:
		protected void a(object sender, int errorCode, bool fatal, bool remote)
		{
			// The handler is wired to the HTTPS client's OnError; the fatal and remote flags are
			// ignored and only the code is forwarded, with an empty message.
			if (owner != null)
			{
				owner.FireError(errorCode, "");
			}
		}

		protected void a(object sender, TElX509Certificate cert, ref TSBCertificateValidity validity, ref int reason)
		{
			// Handles OnCertificateValidate for the HTTPS client used by Request.
			sbx200h3.a(cert, serverCertificates, false, true);
			// Only a certificate with no chain, or the first certificate of its chain, is put to
			// the owner; any other certificate in the chain is accepted as cvOk here.
			if ((cert.Chain != null) ? cert.Chain[0].Equals(cert) : true)
			{
				// The accept flag starts false, so the owner must set it for the certificate to
				// pass.
				bool[] accept = sbx200hu.a(false);

				string host;
				if (sender is TElCustomSimpleSSLClient)
				{
					host = (sender as TElCustomSimpleSSLClient).RemoteHost;
				}
				else
				{
					host = "";
				}

				owner.FireCertificateValidate(host, accept);

				if (sbx200hu.a(accept))
				{
					validity = TSBCertificateValidity.cvOk;
				}
				else
				{
					validity = TSBCertificateValidity.cvInvalid;
				}
			}
			else
			{
				validity = TSBCertificateValidity.cvOk;
			}
		}

		protected void a(object sender, ref TElX509CertificateValidator validator, TElX509Certificate cert)
		{
			// Runs when the client has prepared its validator: the validator is configured with
			// this object's three certificate storages, CRL storage and OCSP storage before
			// validatorHelper gets it.
			sbx200h2.a(validator, 1, false, false, 0, validatorCertStorage1, validatorCertStorage2, validatorCrlStorage, validatorOcspStorage, validatorCertStorage3);

			validatorHelper.a(validator);
		}

		protected void a(object sender, TElX509CertificateValidator validator, TElX509Certificate cert, ref TSBCertificateValidity validity, ref int reason)
		{
			// Appends the validator's internal log text to what connectionInfo.bk() returns and
			// stores the validity and reason strings on connectionInfo.
			connectionInfo.e(connectionInfo.bk() + validator.InternalLogger.Log.Text);
			connectionInfo.l(sbx200h2.a(validity));
			connectionInfo.m(sbx200h2.q(reason));

			bool[] accept;
			// The owner's accept flag starts from the validator's own result, so an owner that
			// leaves the flag alone keeps that result.
			if (validity == TSBCertificateValidity.cvOk)
			{
				accept = sbx200hu.a(true);
			}
			else
			{
				accept = sbx200hu.a(false);
			}

			// The owner may override the validator only when the client validates certificates
			// automatically and an owner exists; otherwise validity stays as the validator left
			// it.
			if ((sender as TElCustomSimpleSSLClient).AutoValidateCertificates ? (owner != null) : false)
			{
				owner.FireCertificateValidate((sender as TElCustomSimpleSSLClient).RemoteHost, accept);

				if (sbx200hu.a(accept))
				{
					validity = TSBCertificateValidity.cvOk;
				}
				else
				{
					validity = TSBCertificateValidity.cvInvalid;
				}
			}

			validatorHelper.b(validator);
		}

		// THE REST OF CODE:
		protected void a(byte[] data)
		{
			// Copies the bytes into a memory stream, rewinds it to position zero and parses it as
			// the XML entry list.
			Stream stream = new MemoryStream();
			try
			{
				SBStreams.__Global.StreamWrite(stream, data);

				SBStreams.__Global.SetStreamPosition(stream, 0);

				a(stream);
			}
			finally
			{
				object tmp = stream;
				sbx200hu.a(ref tmp);
				stream = (Stream) tmp;
			}
		}

		protected void a(Stream stream)
		{
			// Clears entries first, so a parse that fails partway leaves only the entries read
			// before the failure.
			entries.Clear();

			TElXMLDOMDocument document = new TElXMLDOMDocument();
			try
			{
				document.LoadFromStream(stream);
				TElXMLDOMElement root;
				TElXMLDOMElement node;
				sbx200a7 entry;

				root = document.DocumentElement;
				// The root element must be named OCSPEntries, otherwise sbx200hu.b is called with
				// an error code and message.
				if (!SBStrUtils.__Global.StringEquals(root.NodeName, "OCSPEntries"))
				{
					sbx200hu.b(28311575, "Wrong OCSP list structure");
				}

				int count = root.ChildNodes.Length;
				for (int index = 0; index < count; index++)
				{
					// Only element children (DOM node type 1) named Entry are read; text, comments
					// and elements with other names are skipped.
					if ((root.ChildNodes.get_ItemDefault(index).NodeType == 1) ? SBStrUtils.__Global.StringEquals(root.ChildNodes.get_ItemDefault(index).NodeName, "Entry") : false)
					{
						node = root.ChildNodes.get_ItemDefault(index) as TElXMLDOMElement;
						entry = new sbx200a7();
						try
						{
							entry.a(node);
						}
						catch (Exception)
						{
							// An entry that fails to load is handed to sbx200hu.a and never added,
							// and the exception is rethrown to the caller.
							object tmp = entry;
							sbx200hu.a(ref tmp);
							entry = (sbx200a7) tmp;
							throw;
						}
						entries.e(entry);
					}
				}
			}
			finally
			{
				object tmp = document;
				sbx200hu.a(ref tmp);
				document = (TElXMLDOMDocument) tmp;
			}
		}

		protected void b()
		{
			// Rebuilds entries from the current response; with no response the list is simply left
			// empty.
			entries.Clear();
			if (response == null)
			{
				return;
			}

			TElOCSPSingleResponse single;
			sbx200a7 entry;

			int count = response.m().ResponseCount;
			for (int index = 0; index < count; index++)
			{
				single = response.m()[index];

				entry = new sbx200a7();
				try
				{
					// Each single response becomes one entry holding the serial number, the status
					// and the reasons in string form.
					entry.abt = sbx200hw.a(single.SerialNumber);
					entry.abo = sbx200h2.a(single.CertStatus);

					// Time fields equal to the library's empty date become empty strings instead
					// of formatted times.
					if (single.ThisUpdate != SBUtils.__Global.EmptyDateTime())
					{
						entry.abq = sbx200hu.b(single.ThisUpdate);
					}
					else
					{
						entry.abq = "";
					}

					if (single.NextUpdate != SBUtils.__Global.EmptyDateTime())
					{
						entry.abp = sbx200hu.b(single.NextUpdate);
					}
					else
					{
						entry.abp = "";
					}

					if (single.RevocationTime != SBUtils.__Global.EmptyDateTime())
					{
						entry.abr = sbx200hu.b(single.RevocationTime);
					}
					else
					{
						entry.abr = "";
					}

					entry.abs = sbx200h2.l(single.RevocationReasons);
				}
				catch (Exception)
				{
					object tmp = entry;
					sbx200hu.a(ref tmp);
					entry = (sbx200a7) tmp;
					throw;
				}
				entries.e(entry);
			}
		}

		public sbx200v c()
		{
			sbx200v result = caCertificate;
			return result;
		}
		public void a(sbx200v value)
		{
			// Passing the object that is already held does nothing; otherwise the old copy is
			// handed to sbx200hu.a and the field cleared before a new copy is taken.
			if (value != caCertificate)
			{
				if (caCertificate != null)
				{
					try
					{
						object tmp = caCertificate;
						sbx200hu.a(ref tmp);
						caCertificate = (sbx200v) tmp;
					}
					finally
					{
						caCertificate = null;
					}
				}

				// Passing null leaves the CA certificate unset, which makes Request fail and
				// Validate run with a null issuer.
				if (value != null)
				{
					caCertificate = new sbx200v();
					caCertificate.g(value);
				}
			}
		}

		public sbx200v d()
		{
			sbx200v result = certificate;
			return result;
		}
		public void b(sbx200v value)
		{
			if (value != certificate)
			{
				if (certificate != null)
				{
					try
					{
						object tmp = certificate;
						sbx200hu.a(ref tmp);
						certificate = (sbx200v) tmp;
					}
					finally
					{
						certificate = null;
					}
				}

				if (value != null)
				{
					certificate = new sbx200v();
					certificate.g(value);
				}
			}
		}

		public sbx200c4 e()
		{
			sbx200c4 result = response;
			return result;
		}
		public void a(sbx200c4 value)
		{
			// Same replace-and-copy pattern as the certificate setters, with the difference that a
			// non-null value also rebuilds entries from the new response.
			if (value != response)
			{
				if (response != null)
				{
					try
					{
						object tmp = response;
						sbx200hu.a(ref tmp);
						response = (sbx200c4) tmp;
					}
					finally
					{
						response = null;
					}
				}

				if (value != null)
				{
					response = new sbx200c4();
					response.g(value);
					b();
				}
			}
		}

		public sbx200c3 g()
		{
			sbx200c3 result = entriesValue;
			return result;
		}
		public void a(sbx200c3 value)
		{
			// Assigning entriesValue or the owned list itself does nothing; any other list has its
			// contents copied into the owned list, so later changes to the caller's list are not
			// seen.
			if ((value != entriesValue) ? (value != entries) : false)
			{
				if (value != null)
				{
					entries.a(value);
					entriesValue = entries;
				}
				else
				{
					// Null empties the owned list and makes the getter return null.
					entries.Clear();
					entriesValue = null;
				}
			}
		}

		public sbx200ad i()
		{
			sbx200ad result = settingsA;
			return result;
		}

		public sbx200ae m()
		{
			sbx200ae result = settingsB;
			return result;
		}

		public sbx200af n()
		{
			sbx200af result = settingsC;
			return result;
		}

		public sbx200bi o()
		{
			sbx200bi result = connectionInfo;
			return result;
		}

		public sbx200t p()
		{
			sbx200t result = certListOneValue;
			return result;
		}
		public void a(sbx200t value)
		{
			if (value != certListOneValue)
			{
				// A non-null value is copied into the owned list and the getter then returns that
				// owned list, not the caller's object; the same pattern holds for the other list
				// setters below.
				if (value != null)
				{
					certListOne.a(value);
					certListOneValue = certListOne;
				}
				else
				{
					certListOne.Clear();
					certListOneValue = null;
				}
			}
		}

		public sbx200t q()
		{
			sbx200t result = certListTwoValue;
			return result;
		}
		public void b(sbx200t value)
		{
			if (value != certListTwoValue)
			{
				if (value != null)
				{
					certListTwo.a(value);
					certListTwoValue = certListTwo;
				}
				else
				{
					certListTwo.Clear();
					certListTwoValue = null;
				}
			}
		}

		public sbx200t r()
		{
			sbx200t result = certListThreeValue;
			return result;
		}
		public void c(sbx200t value)
		{
			if (value != certListThreeValue)
			{
				if (value != null)
				{
					certListThree.a(value);
					certListThreeValue = certListThree;
				}
				else
				{
					certListThree.Clear();
					certListThreeValue = null;
				}
			}
		}

		public sbx200ab s()
		{
			sbx200ab result = listFourValue;
			return result;
		}
		public void a(sbx200ab value)
		{
			if (value != listFourValue)
			{
				if (value != null)
				{
					listFour.a(value);
					listFourValue = listFour;
				}
				else
				{
					listFour.Clear();
					listFourValue = null;
				}
			}
		}

		public sbx200ac t()
		{
			sbx200ac result = listFiveValue;
			return result;
		}
		public void a(sbx200ac value)
		{
			if (value != listFiveValue)
			{
				if (value != null)
				{
					listFive.a(value);
					listFiveValue = listFive;
				}
				else
				{
					listFive.Clear();
					listFiveValue = null;
				}
			}
		}

		public sbx200t u()
		{
			sbx200t result = certListSixValue;
			return result;
		}
		public void d(sbx200t value)
		{
			if (value != certListSixValue)
			{
				if (value != null)
				{
					certListSix.a(value);
					certListSixValue = certListSix;
				}
				else
				{
					certListSix.Clear();
					certListSixValue = null;
				}
			}
		}

		public sbx200t v()
		{
			sbx200t result = serverCertificates;
			return result;
		}

		public sbx200c2(object ownerObject, object parameter) : base(ownerObject, parameter)
		{
			if (ownerObject is sbx200c1)
			{
				// Any other owner type leaves owner null, and the validation handlers then skip
				// the owner callbacks.
				owner = (sbx200c1) ownerObject;
			}

			caCertificate = null;
			certificate = null;
			response = null;
			entries = new sbx200c3();
			// entriesValue and certListSixValue start pointing at their owned lists, so their
			// getters return an empty list rather than null before anything is set.
			entriesValue = entries;
			certListOne = new sbx200t();
			certListTwo = new sbx200t();
			certListThree = new sbx200t();
			listFour = new sbx200ab();
			listFive = new sbx200ac();
			serverCertificates = new sbx200t();
			certListSix = new sbx200t();
			certListSixValue = certListSix;
			validatorCertStorage1 = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
			validatorCertStorage2 = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
			validatorCertStorage3 = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
			validatorCrlStorage = new TElMemoryCRLStorage();
			validatorOcspStorage = new TElOCSPResponseStorage();
			spareCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
			settingsA = new sbx200ad();
			settingsB = new sbx200ae();
			settingsC = new sbx200af();
			// Note the argument order: settingsB first, then settingsA, then settingsC.
			validatorHelper = new sbx200h8(settingsB, settingsA, settingsC);
			connectionInfo = new sbx200bi();
			sbx200id.a().h();
		}

		public override void a9()
		{
			// Hands every owned object to sbx200hu.a and stores the result back into its field,
			// and calls base.a9() last of all.
			object tmp = caCertificate;
			sbx200hu.a(ref tmp);
			caCertificate = (sbx200v) tmp;

			tmp = certificate;
			sbx200hu.a(ref tmp);
			certificate = (sbx200v) tmp;

			tmp = response;
			sbx200hu.a(ref tmp);
			response = (sbx200c4) tmp;

			tmp = entries;
			sbx200hu.a(ref tmp);
			entries = (sbx200c3) tmp;

			tmp = serverCertificates;
			sbx200hu.a(ref tmp);
			serverCertificates = (sbx200t) tmp;

			tmp = certListSix;
			sbx200hu.a(ref tmp);
			certListSix = (sbx200t) tmp;

			tmp = certListOne;
			sbx200hu.a(ref tmp);
			certListOne = (sbx200t) tmp;

			tmp = certListTwo;
			sbx200hu.a(ref tmp);
			certListTwo = (sbx200t) tmp;

			tmp = certListThree;
			sbx200hu.a(ref tmp);
			certListThree = (sbx200t) tmp;

			tmp = listFour;
			sbx200hu.a(ref tmp);
			listFour = (sbx200ab) tmp;

			tmp = listFive;
			sbx200hu.a(ref tmp);
			listFive = (sbx200ac) tmp;

			tmp = validatorCertStorage1;
			sbx200hu.a(ref tmp);
			validatorCertStorage1 = (SBCustomCertStorage.TElMemoryCertStorage) tmp;

			tmp = validatorCertStorage2;
			sbx200hu.a(ref tmp);
			validatorCertStorage2 = (SBCustomCertStorage.TElMemoryCertStorage) tmp;

			tmp = validatorCertStorage3;
			sbx200hu.a(ref tmp);
			validatorCertStorage3 = (SBCustomCertStorage.TElMemoryCertStorage) tmp;

			tmp = validatorCrlStorage;
			sbx200hu.a(ref tmp);
			validatorCrlStorage = (TElMemoryCRLStorage) tmp;

			tmp = validatorOcspStorage;
			sbx200hu.a(ref tmp);
			validatorOcspStorage = (TElOCSPResponseStorage) tmp;

			tmp = spareCertStorage;
			sbx200hu.a(ref tmp);
			spareCertStorage = (SBCustomCertStorage.TElMemoryCertStorage) tmp;

			tmp = settingsA;
			sbx200hu.a(ref tmp);
			settingsA = (sbx200ad) tmp;

			tmp = settingsB;
			sbx200hu.a(ref tmp);
			settingsB = (sbx200ae) tmp;

			tmp = settingsC;
			sbx200hu.a(ref tmp);
			settingsC = (sbx200af) tmp;

			tmp = validatorHelper;
			sbx200hu.a(ref tmp);
			validatorHelper = (sbx200h8) tmp;

			tmp = connectionInfo;
			sbx200hu.a(ref tmp);
			connectionInfo = (sbx200bi) tmp;

			base.a9();
		}

		[sbx200hr("Request")]
		/// <summary>
		/// Initiates an OCSP request to retrieve status of an end-user certificate.
		/// </summary>
		///
		/// <returns>True if the certificate names an OCSP responder, False if it
		/// does not provide any information on the use of OCSP.</returns>
		public bool w()
		{
			TElX509Certificate cert;
			TElX509Certificate issuerCert;
			TElAccessDescription access;

			TElHTTPOCSPClient ocspClient;
			TElHTTPSClient httpClient;

			string url;
			SBCustomCertStorage.TElMemoryCertStorage certStorage;
			SBCustomCertStorage.TElMemoryCertStorage issuerStorage;
			int requestResult;

			short serverResult = 0;
			byte[] reply = null;

			bool found = false;

			// Both the certificate and its CA certificate are required; either missing leads to
			// sbx200hu.b with the same error code.
			if (certificate == null)
			{
				sbx200hu.b(1048578, "No certificate provided");
			}

			if (caCertificate == null)
			{
				sbx200hu.b(1048578, "No CA certificate provided");
			}

			// Any earlier entries and response are dropped before the request, so a failure leaves
			// both empty.
			entries.Clear();
			object tmp;
			if (response != null)
			{
				tmp = response;
				sbx200hu.a(ref tmp);
				response = (sbx200c4) tmp;
			}

			cert = certificate.no;
			issuerCert = caCertificate.no;

			try
			{
				// Only a certificate whose extensions include authority information access with
				// bit 8192 set in Included is examined; without that, found stays false and the
				// method returns false with empty entries.
				if ((cert.Extensions != null) ? ((cert.Extensions.AuthorityInformationAccess != null) ? ((cert.Extensions.Included & 8192) != 0) : false) : false)
				{
					if (cert.Extensions.AuthorityInformationAccess.Count > 0)
					{
						int count = cert.Extensions.AuthorityInformationAccess.Count;
						for (int index = 0; index < count; index++)
						{
							access = cert.Extensions.AuthorityInformationAccess[index];
							// found becomes true for every OCSP access method, even one whose URL
							// scheme is not http or https and so is never requested.
							if (SBUtils.__Global.CompareContent(access.AccessMethod, SBConstants.__Global.SB_OID_ACCESS_METHOD_OCSP))
							{
								found = true;
								url = access.AccessLocation.UniformResourceIdentifier;
								if (!SBStrUtils.__Global.StringStartsWith(url, "http://", true) ? SBStrUtils.__Global.StringStartsWith(url, "https://", true) : true)
								{
									ocspClient = new TElHTTPOCSPClient();
									httpClient = new TElHTTPSClient();
									try
									{
										// These handlers route the HTTPS client's certificate
										// checks and errors back to this object and its owner.
										httpClient.OnCertificateValidate += new TSBCertificateValidateEvent(a);
										httpClient.OnCertValidatorPrepared += new TSBSSLCertValidatorPreparedEvent(a);
										httpClient.OnCertValidatorFinished += new TSBSSLCertValidatorFinishedEvent(a);
										httpClient.OnError += new TSBErrorEvent(a);

										ocspClient.HTTPClient = httpClient;
										ocspClient.URL = url;
										certStorage = new SBCustomCertStorage.TElMemoryCertStorage();
										try
										{
											issuerStorage = new SBCustomCertStorage.TElMemoryCertStorage();
											try
											{
												// The client looks the certificate up in one storage
												// and its issuer in another, so each is put into a
												// storage of its own.
												certStorage.Add(cert, false);
												issuerStorage.Add(issuerCert, false);
												ocspClient.CertStorage = certStorage;
												ocspClient.IssuerCertStorage = issuerStorage;
												// The preset non-zero value keeps the success test
												// below false when PerformRequest does not return
												// normally.
												requestResult = 79878;
												a(0, "OCSPManager.BeforeRequest.OCSPClient", ocspClient);
												try
												{
													requestResult = ocspClient.PerformRequest(ref serverResult, ref reply);
												}
												catch (Exception error)
												{
													sbx200h1.a(error, string.Concat("Failed to retrieve an OCSP response (", url, ")"));
												}
												a(0, "OCSPManager.AfterRequest.OCSPClient", ocspClient);
												// The request succeeds only when both the client's
												// result and the server's status are zero; the
												// response is then copied with the URL, and break
												// stops trying further access descriptions.
												if ((requestResult == 0) ? (serverResult == 0) : false)
												{
													response = new sbx200c4();
													response.ocspResponse.Assign(ocspClient.Response);
													response.responderUrl = url;
													break;
												}
												else
												{
													sbx200hu.b(28311572, string.Concat("Failed to retrieve an OCSP response (", url, ")"));
												}
											}
											finally
											{
												tmp = issuerStorage;
												sbx200hu.a(ref tmp);
												issuerStorage = (SBCustomCertStorage.TElMemoryCertStorage) tmp;
											}
										}
										finally
										{
											tmp = certStorage;
											sbx200hu.a(ref tmp);
											certStorage = (SBCustomCertStorage.TElMemoryCertStorage) tmp;
										}
									}
									finally
									{
										tmp = ocspClient;
										sbx200hu.a(ref tmp);
										ocspClient = (TElHTTPOCSPClient) tmp;

										tmp = httpClient;
										sbx200hu.a(ref tmp);
										httpClient = (TElHTTPSClient) tmp;
									}
								}
							}

							// Example: a certificate whose only OCSP location is an ldap URL sets
							// found but makes no request, so response is still null here and
							// sbx200hu.b is called.
							if (found ? (response == null) : false)
							{
								sbx200hu.b(28311572, "No usable OCSP responders identified");
							}
						}
					}
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref reply);
			}
			// Rebuilds entries from the new response, or leaves them empty when none was obtained.
			b();
			return found;
		}

		[sbx200hr("GetCertEntryIndex")]
		/// <summary>
		/// Returns index of a passed certificate.
		/// </summary>
		///
		/// <param name="serialNumber">The serial number of the certificate to look for.</param>
		///
		/// <returns>Index of a given certificate or -1 if no such certificate
		/// exists.</returns>
		public int b(byte[] serialNumber)
		{
			// Linear search comparing serial bytes by content; the first match wins, and an empty
			// list gives -1.
			int result = -1;

			int count = entries.get_Count();
			for (int index = 0; index < count; index++)
			{
				if (SBUtils.__Global.CompareContent((entries.get_Item(index) as sbx200a7).o(), serialNumber))
				{
					result = index;
					break;
				}
			}

			return result;
		}

		[sbx200hr("LoadFromStream")]
		/// <summary>
		/// Loads the list of OCSP records from a given stream.
		/// </summary>
		///
		/// <param name="stream">The stream to load the list from.</param>
		public void b(Stream stream)
		{
			byte[] data = null;

			// Discards the current entries and response before reading.
			entries.Clear();
			object tmp;
			if (response != null)
			{
				tmp = response;
				sbx200hu.a(ref tmp);
				response = (sbx200c4) tmp;
			}

			// Reads stream.Length bytes from the stream's current position into the buffer.
			data = sbx200hu.a(data, (int) stream.Length);

			stream.Read(data, 0, (data != null) ? data.Length : 0);

			try
			{
				// The data is first tried as an encoded OCSP response; on success, entries come
				// from it through b().
				response = new sbx200c4(data, 0, (data != null) ? data.Length : 0);
				b();
				a(0, "OCSPManager.AfterLoad.OCSPResponse", response.m());
			}
			catch (Exception)
			{
				// If that attempt throws, the partly built response is discarded and the same
				// bytes are parsed as the XML entry list, which leaves response null.
				if (response != null)
				{
					tmp = response;
					sbx200hu.a(ref tmp);
					response = (sbx200c4) tmp;
					response = null;
				}

				try
				{
					a(data);
				}
				catch (Exception)
				{
					// If both formats fail, entries are cleared and the second exception reaches
					// the caller.
					entries.Clear();
					throw;
				}
			}
		}

		[sbx200hr("LoadFromBytes")]
		/// <summary>
		/// Loads the list of OCSP records from the byte array given.
		/// </summary>
		///
		/// <param name="value">A byte array with OCSP records serialized</param>
		public void c(byte[] value)
		{
			// The stream over the bytes comes from sbx200h1.a and is handed to sbx200hu.a once
			// loading ends, whether it succeeded or threw.
			Stream stream = sbx200h1.a(value);
			try
			{
				b(stream);
			}
			finally
			{
				object tmp = stream;
				sbx200hu.a(ref tmp);
				stream = (Stream) tmp;
			}
		}

		[sbx200hr("Validate")]
		/// <summary>
		/// Validates the OCSP response.
		/// </summary>
		///
		/// <remarks>Uses the CA certificate, if one is set.</remarks>
		///
		/// <returns>The validity result.</returns>
		public int x()
		{
			TElX509Certificate issuerCert;
			// A response is required; without a CA certificate the response is validated against a
			// null issuer.
			if (response == null)
			{
				sbx200hu.b(1048578, "No OCSP response has been provided");
			}

			if (caCertificate != null)
			{
				issuerCert = caCertificate.bj();
			}
			else
			{
				issuerCert = null;
			}

			a(0, "OCSPManager.BeforeValidate.OCSPResponse", response.m());
			a(0, "OCSPManager.BeforeValidate.CACertificate", issuerCert);

			// The library's validation result is mapped to an int through sbx200h2.a.
			int result = sbx200h2.a(response.m().Validate(issuerCert));
			return result;
		}

		[sbx200hr("SaveToFile")]
		/// <summary>
		/// Saves the OCSP storage to a file.
		/// </summary>
		///
		/// <param name="filePath">File to save the OCSP storage to.</param>
		public void a(string filePath)
		{
			// The stream comes from sbx200hu.m for the path and receives the XML written by
			// c(Stream).
			Stream stream = sbx200hu.m(filePath);
			try
			{
				c(stream);
			}
			finally
			{
				object tmp = stream;
				sbx200hu.a(ref tmp);
				stream = (Stream) tmp;
			}
		}

		[sbx200hr("SaveToStream")]
		/// <summary>
		/// Saves the OCSP storage to a stream.
		/// </summary>
		///
		/// <param name="stream">Stream to save the OCSP storage to.</param>
		public void c(Stream stream)
		{
			// Writes the entry list, not the raw response, as an OCSPEntries root with one Entry
			// element per entry; an empty list gives a bare root. Reading that output back with
			// b(Stream) reaches the XML branch only if building an sbx200c4 from it throws.
			TElXMLDOMDocument document = new TElXMLDOMDocument();
			try
			{
				TElXMLDOMElement root = document.CreateElement("OCSPEntries");
				document.AppendChild(root);
				TElXMLDOMElement node;
				sbx200a7 entry;

				int count = entries.get_Count();
				for (int index = 0; index < count; index++)
				{
					node = document.CreateElement("Entry");
					root.AppendChild(node);
					entry = entries.get_Item(index) as sbx200a7;
					entry.a(document, node);
				}
				document.SaveToStream(stream);
			}
			finally
			{
				object tmp = document;
				sbx200hu.a(ref tmp);
				document = (TElXMLDOMDocument) tmp;
			}
		}

		[sbx200hr("SaveToBytes")]
		/// <summary>
		/// Saves the OCSP storage as a byte array.
		/// </summary>
		///
		/// <returns>Byte array with the OCSP storage.</returns>
		public byte[] aa()
		{
			Stream stream = new MemoryStream();
			try
			{
				c(stream);
				// The returned bytes are what sbx200h1.a produces from the memory stream after the
				// XML has been written to it.
				return sbx200h1.a(stream);
			}
			finally
			{
				object tmp = stream;
				sbx200hu.a(ref tmp);
				stream = (Stream) tmp;
			}
		}
	}


	#endregion

	#region sbx200c3

	/// <summary>
	/// List of OCSP entries
	/// </summary>
	[sbx200hq("CRLEntryInfoList", "CRLEntryInfo")]
	public class sbx200c3: sbx200hv, IList
	{
		public sbx200c3() : base()
		{
		}

		public override void a9()
		{
			base.a9();
		}

		public void a(sbx200c3 source)
		{
			// Delegates the copy to the base list's c method; sbx200c2 uses this to fill its owned
			// entry list.
			base.c(source);
		}
	}

	#endregion

	#region sbx200c4

	/// <summary>
	/// Serializable structure holding an OCSP response.
	/// </summary>
	/// <remarks>This structure encapsulates an OCSP response and
	/// the URI of the OCSP responder it was retrieved from, and can be stored
	/// for further evaluation. Also it contains convenience properties from
	/// underlying OCSP response that provide the most important information.
	/// For additional details on the OCSP response instance can be directly
	/// accessed.
	/// </remarks>
	[sbx200ho("OCSPResponse", 264, "")]
	public class sbx200c4 : sbx200ge
	{
		/// <summary>
		/// Created in every constructor and given up in a9.
		/// </summary>
		protected internal TElOCSPResponse ocspResponse;
		protected internal string responderUrl;

		public override sbx200ge f()
		{
			// Returns a new, empty instance; g copies data into it.
			sbx200ge result = new sbx200c4();

			return result;
		}

		public override void g(sbx200ge source)
		{
			// A source of any other type leads to sbx200hu.c() before the copy is attempted.
			if (!(source is sbx200c4))
			{
				sbx200hu.c();
			}

			ocspResponse.Assign((source as sbx200c4).ocspResponse);
			responderUrl = (source as sbx200c4).responderUrl;
		}

		public byte[] b()
		{
			int size = 0;
			byte[] buffer = null;

			// The first call starts with a null buffer and size set to zero; the buffer is then
			// passed to sbx200hu.a with the size obtained, filled by a second call, and passed
			// through sbx200hu.a once more with the final size.
			ocspResponse.SaveBasic(ref buffer, 0, ref size);

			buffer = sbx200hu.a(buffer, size);
			ocspResponse.SaveBasic(ref buffer, 0, ref size);

			buffer = sbx200hu.a(buffer, size);
			return buffer;
		}

		/// <summary>
		/// Number of individual responses in OCSP response
		/// </summary>

		public int c()
		{
			int result = ocspResponse.ResponseCount;
			return result;
		}

		/// <summary>
		/// A string identifying responder that issued the response
		/// </summary>

		public string d()
		{
			// Converts the responder ID's name through sbx200h2.a, whereas e() gives the same name
			// as a DN string.
			string result = sbx200h2.a(ocspResponse.ResponderID.Name);
			return result;
		}

		/// <summary>
		/// Responder, in DN string form
		/// </summary>

		public string e()
		{
			string result = ocspResponse.ResponderID.Name.SaveToDNString();
			return result;
		}

		/// <summary>
		/// Time when response was produced
		/// </summary>

		public string g()
		{
			string result = sbx200hu.b(ocspResponse.ProducedAt);

			return result;
		}

		/// <summary>
		/// URI of the OCSP responder response was retrieved from
		/// </summary>

		public string i()
		{
			string result = responderUrl;
			return result;
		}

		public sbx200c4() : base()
		{
			ocspResponse = new TElOCSPResponse();
		}

		[sbx200hr("", true)]
		/// <summary>
		/// Creates a new instance of the class by loading the data from the buffer instance
		/// </summary>
		public sbx200c4(byte[] buffer, int offset, int count)
		{
			ocspResponse = new TElOCSPResponse();
			// The bytes from offset for count bytes are loaded through sbx200je.a; responderUrl is
			// not set by this constructor.
			sbx200je.a(ocspResponse, buffer, offset, count);
		}

		/// <summary>
		/// Creates a new instance of the class by loading the data from the string instance
		/// </summary>

		[sbx200hr("", true)]
		public sbx200c4(string value)
		{
			ocspResponse = new TElOCSPResponse();
			sbx200je.a(ocspResponse, value);

			// responderUrl is set to the same string that was loaded.
			responderUrl = value;
		}

		[sbx200hr("", true)]
		/// <summary>
		/// Creates a new instance of the class by loading the data from the stream instance
		/// </summary>
		public sbx200c4(Stream stream)
		{
			ocspResponse = new TElOCSPResponse();
			sbx200je.a(ocspResponse, stream);

			// n() returns responderUrl, which is not set before this line, so the field keeps its
			// own value.
			responderUrl = n();
		}

		public override void a9()
		{
			object tmp = ocspResponse;
			sbx200hu.a(ref tmp);
			ocspResponse = (TElOCSPResponse) tmp;

			base.a9();
		}

		/// <summary>
		/// The underlying OCSP response
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public TElOCSPResponse m()
		{
			return ocspResponse;
		}

		/// <summary>
		/// A string with responder URI
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public string n()
		{
			// Same value as i().
			return i();
		}
	}


	#endregion

	#endregion
	#endregion
}
