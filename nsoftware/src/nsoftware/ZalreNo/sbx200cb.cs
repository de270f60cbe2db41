/*
 * Wraps a KMIP simple server so that an owner object sees each server callback as an event and can
 * change the values it carries. The constructor creates the server, hooks the eight server events
 * to the Handle methods and sets defaults; Start reads the fields into the server and opens the
 * port, and Stop shuts it down. During certificate generation, fields are moved into sbx200v or
 * sbx200az objects held in pendingCertificates and pendingCertRequests under the connection id.
 * The owner's handler can reach those entries through GetClientCert, SetClientCert and
 * GetClientCertRequest, and the server copies them back when the event returns. a7 and a8 read and
 * write the settings by name as text.
 */
using System;
using SBCertValidation;
using SBCustomCertStorage;
using SBHashTable;
using SBKMIPBase;
using SBKMIPBuiltInServer;
using SBKMIPCommon;
using SBKMIPMessage;
using SBKMIPMessageEncoding;
using SBKMIPMessageJSONEncoding;
using SBKMIPMessageXMLEncoding;
using SBKMIPServerTransports;
using SBKMIPSimpleServer;
using SBPKCS10;
using SBPublicKeyCrypto;
using SBStrUtils;
using SBUtils;
using SBX509;
using SBX509Ex;
using SBX509Ext;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// The KMIP server
	/// </summary>
	[sbx200hn("KMIPServer", 4867, "")]
	public class sbx200cb : sbx200hz {
		/// <summary>
		/// Gets the protocol major version number
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetMajorProtocolVersion() {
			// Like the other protected Get/Set pairs, this forwards to a public accessor; a7 and
			// a8 reach the settings only through these pairs.
			sbx200cb self = this;
			return self.p();
		}
		/// <summary>
		/// Sets the protocol major version number
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetMajorProtocolVersion(int value) {
			sbx200cb self = this;
			self.c(value);
		}
		/// <summary>
		/// Gets the protocol minor version number
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected int GetMinorProtocolVersion() {
			sbx200cb self = this;
			return self.q();
		}
		/// <summary>
		/// Sets the protocol minor version number
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetMinorProtocolVersion(int value) {
			sbx200cb self = this;
			self.d(value);
		}
		/// <summary>
		/// Checks if Basic authentication is enabled
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetAuthBasic() {
			// Authentication, SSL, chunking and compression live on the server object itself, so
			// changes reach a running server at once, unlike the fields that Start reads.
			sbx200cb self = this;
			return self.r();
		}
		/// <summary>
		/// Enables or disables Basic authentication
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetAuthBasic(bool value) {
			sbx200cb self = this;
			self.a(value);
		}
		/// <summary>
		/// Checks if Digest authentication is enabled
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetAuthDigest() {
			sbx200cb self = this;
			return self.s();
		}
		/// <summary>
		/// Enables or disables Digest authentication
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetAuthDigest(bool value) {
			sbx200cb self = this;
			self.b(value);
		}
		/// <summary>
		/// Checks if SSL mode is enabled
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetSSLMode() {
			sbx200cb self = this;
			return self.t();
		}
		/// <summary>
		/// Enables or disables SSL mode
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetSSLMode(bool value) {
			sbx200cb self = this;
			self.c(value);
		}
		/// <summary>
		/// Checks if chunked encoding is used
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetUseChunkedTransfer() {
			sbx200cb self = this;
			return self.u();
		}
		/// <summary>
		/// Enables or disables chunked encoding
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetUseChunkedTransfer(bool value) {
			sbx200cb self = this;
			self.d(value);
		}
		/// <summary>
		/// Checks if compression is used
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetUseCompression() {
			sbx200cb self = this;
			return self.v();
		}
		/// <summary>
		/// Enables or disables compression
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetUseCompression(bool value) {
			sbx200cb self = this;
			self.e(value);
		}
		/// <summary>
		/// Checks if the server listens in dual stack (IPv4 and IPv6) mode
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetDualStack() {
			// Dual stack is kept in a field and handed to the server only in Start, so a change
			// while running waits for the next Start.
			sbx200cb self = this;
			return self.ab();
		}
		/// <summary>
		/// Enables or disables dual stack mode
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetDualStack(bool value) {
			sbx200cb self = this;
			self.f(value);
		}
		/// <summary>
		/// Destroys the object and releases the allocated memory
		/// </summary>
		public override void a9() {
			// The base cleanup runs first, then each owned object is passed by reference to
			// sbx200hu.a and the result is stored back in its field.
			base.a9();
			object obj = pendingCertificates;
			sbx200hu.a(ref obj);
			pendingCertificates = (sbx200i3)obj;
			obj = pendingCertRequests;
			sbx200hu.a(ref obj);
			pendingCertRequests = (sbx200i5)obj;
			obj = usersList;
			sbx200hu.a(ref obj);
			usersList = (sbx200bn)obj;
			obj = certificatesList;
			sbx200hu.a(ref obj);
			certificatesList = (sbx200t)obj;
			obj = certStorage;
			sbx200hu.a(ref obj);
			certStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			obj = server;
			sbx200hu.a(ref obj);
			server = (SBKMIPSimpleServer.TElKMIPSimpleServer)obj;
			obj = connectionSettings;
			sbx200hu.a(ref obj);
			connectionSettings = (sbx200ae)obj;
			obj = securitySettings;
			sbx200hu.a(ref obj);
			securitySettings = (sbx200af)obj;
			obj = cryptoSettings;
			sbx200hu.a(ref obj);
			cryptoSettings = (sbx200aa)obj;
			// The encoder is created only in Start, so it is null if the server was never started.
			if (encoder != null) {
				obj = encoder;
				sbx200hu.a(ref obj);
				encoder = (SBKMIPMessageEncoding.TElKMIPEncoder)obj;
			}
		}
		/// <summary>
		/// Gets the connection settings
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200ae ay() {
			// Gets the same object as w(); Start passes it and a6() to sbx200i2.a to configure the
			// server.
			sbx200cb self = this;
			return self.w();
		}
		/// <summary>
		/// Gets the security settings
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200af a6() {
			sbx200cb self = this;
			return self.x();
		}
		/// <summary>
		/// Set only when the constructor's first argument is an sbx200ca; while null, every Handle
		/// method leaves the server's values unchanged.
		/// </summary>
		protected sbx200ca owner;
		/// <summary>
		/// Created in the constructor and kept for the object's life; Start and Stop act on this
		/// one instance.
		/// </summary>
		protected SBKMIPSimpleServer.TElKMIPSimpleServer server;
		protected SBKMIPMessageEncoding.TElKMIPEncoder encoder;
		protected int port;
		/// <summary>
		/// 0, 1 or 2; Start maps 1 to XML, 2 to JSON and anything else to the TTLV encoder.
		/// </summary>
		protected int encoderType;
		protected string storageFileName;
		protected sbx200v caCertificate;
		protected sbx200v clientCertificate;
		protected sbx200az clientCertRequest;
		/// <summary>
		/// Keyed by connection id; an entry exists only while a before- or after-generation
		/// certificate event is running, since each Handle method removes it in a finally block.
		/// </summary>
		protected sbx200i3 pendingCertificates;
		protected sbx200i5 pendingCertRequests;
		/// <summary>
		/// usersList is the owned list; users is either the same reference or null, as set by
		/// a(sbx200bn).
		/// </summary>
		protected sbx200bn usersList;
		protected sbx200bn users;
		/// <summary>
		/// certificates mirrors certificatesList or is null, the same way users mirrors usersList;
		/// Start loads certificatesList into a fresh memory store.
		/// </summary>
		protected sbx200t certificatesList;
		protected sbx200t certificates;
		protected SBCustomCertStorage.TElMemoryCertStorage certStorage;
		protected int majorProtocolVersion;
		protected int minorProtocolVersion;
		protected sbx200ae connectionSettings;
		protected sbx200af securitySettings;
		protected sbx200aa cryptoSettings;
		protected bool dualStack;
		/// <summary>
		/// Passes a server error to the owner
		/// </summary>
		protected void HandleError(string message) {
			// The error code passed to the owner is always 0; only the message text comes from the
			// server.
			if (owner != null) {
				owner.FireError(0, message);
			}
		}
		/// <summary>
		/// Passes an incoming request to the owner
		/// </summary>
		protected void HandleRequest(object sender, long connectionId, int operation, SBKMIPCommon.TElKMIPCredentialList credentials, ref bool reject) {
			System.Int32 i;
			System.String userName = "";
			bool[] rejectBox;
			// Takes the user name from the first password credential in the list; with no such
			// credential, or a null list, the owner gets an empty name.
			if (credentials != null) {
				System.Int32 last = credentials.Count - 1;
				i = 0;
				if (i <= last) {
					last++;
					do {
						if (credentials[i] is SBKMIPCommon.TElKMIPPasswordCredential) {
							userName = (credentials[i] as SBKMIPCommon.TElKMIPPasswordCredential).Username;
							break;
						}
						i++;
					} while (i != last);
				}
			}
			if (owner != null) {
				// reject goes to the owner as an array from sbx200hu.a and is read back
				// afterwards, so a handler's change reaches the server.
				rejectBox = sbx200hu.a(reject);
				owner.FireRequest(connectionId, sbx200i2.a(operation), userName, rejectBox);
				reject = sbx200hu.a((bool[])rejectBox);
			}
		}
		/// <summary>
		/// Passes a destroy action to the owner
		/// </summary>
		protected void HandleDestroyAction(object sender, long connectionId, string objectId, int objectType, int objectState, ref bool destroy) {
			if (owner != null) {
				bool[] destroyBox = sbx200hu.a(destroy);
				owner.FireDestroyAction(connectionId, objectId, sbx200i2.b(objectType), sbx200i2.b(objectState), destroyBox);
				destroy = sbx200hu.a((bool[])destroyBox);
			}
		}
		/// <summary>
		/// Checks the password of a connecting user and passes the attempt to the owner
		/// </summary>
		protected void HandleAuthenticationValidate(object sender, long connectionId, SBKMIPCommon.TElKMIPCredentialList credentials, ref bool valid) {
			System.Int32 i;
			bool[] validBox;
			System.String userName = "";
			System.String password = "";
			// Same scan as HandleRequest: the first password credential supplies both name and
			// password, and later ones are ignored.
			System.Int32 last = credentials.Count - 1;
			i = 0;
			if (i <= last) {
				last++;
				do {
					if (credentials[i] is SBKMIPCommon.TElKMIPPasswordCredential) {
						userName = (credentials[i] as SBKMIPCommon.TElKMIPPasswordCredential).Username;
						password = (credentials[i] as SBKMIPCommon.TElKMIPPasswordCredential).Password;
						break;
					}
					i++;
				} while (i != last);
			}
			// Only the first user whose name matches is checked; if none matches, valid keeps the
			// value the server passed in.
			last = usersList.get_Count() - 1;
			i = 0;
			if (i <= last) {
				last++;
				do {
					if (SBStrUtils.__Global.StringEquals(usersList.b(i).u(), userName, true)) {
						valid = usersList.b(i).x().IsValidPassword(password);
						break;
					}
					i++;
				} while (i != last);
			}
			// The owner sees the password and the result of the check and may override it, so the
			// owner has the final say on acceptance.
			if (owner != null) {
				validBox = sbx200hu.a(valid);
				owner.FireAuthAttempt(connectionId, userName, password, validBox);
				valid = sbx200hu.a((bool[])validBox);
			}
		}
		/// <summary>
		/// Lets the owner adjust the parameters of a key before it is generated
		/// </summary>
		protected void HandleBeforeGenerateKey(object sender, long connectionId, ref int algorithm, ref int bits, ref int curve) {
			if (owner != null) {
				// Algorithm and curve go to the owner as strings, converted by sbx200h2, and are
				// converted back after the event; bits goes as an integer array.
				string[] algorithmBox = sbx200hu.o(sbx200h2.f(algorithm));
				System.String[] curveBox;
				int[] bitsBox = sbx200hu.b(bits);
				curveBox = sbx200hu.o(sbx200h2.a(curve));
				owner.FireBeforeGenerateKey(connectionId, algorithmBox, bitsBox, curveBox);
				algorithm = sbx200h2.g(sbx200hu.a(algorithmBox));
				bits = sbx200hu.a((int[])bitsBox);
				curve = sbx200h2.a(sbx200hu.a(curveBox));
			}
		}
		/// <summary>
		/// Lets the owner adjust the fields of a certificate before it is generated
		/// </summary>
		protected void HandleBeforeGenerateCertificate(object sender, long connectionId, SBX509Ex.TElX509CertificateEx certificate, SBPKCS10.TElCertificateRequest request) {
			if (owner != null) {
				System.Int32 i;
				System.Int32 j;
				SBX509Ext.TElDistributionPoint point;
				SBX509Ext.TElGeneralName generalName;
				SBX509Ext.TElAccessDescription access;
				System.String location;
				System.String crlLocations;
				System.String ocspLocations;
				System.String policies;
				System.String[] parts;
				sbx200v cert;
				sbx200az certRequest;
				System.Int32 lastIndex;
				System.Int32 lastNameIndex;
				SBX509Ext.TSBGeneralName nameType;
				System.Object obj;
				// Copies the certificate's fields into an sbx200v so the owner can read and edit
				// them through GetClientCert and SetClientCert while the event runs.
				if (certificate != null) {
					cert = new sbx200v();
					try {
						cert.c((byte[])certificate.SerialNumber);
						cert.q(certificate.SubjectRDN.SaveToDNString());
						cert.d((byte[])certificate.Extensions.SubjectKeyIdentifier.KeyIdentifier);
						cert.l(sbx200h2.d(certificate.PreferredHashAlgorithm));
						cert.b(sbx200h2.a(certificate.Extensions));
						// Bit 4096 of Included gates the CRL distribution points; without it the
						// location string stays empty.
						crlLocations = "";
						if ((certificate.Extensions.Included & 4096) == 4096) {
							lastIndex = certificate.Extensions.CRLDistributionPoints.Count - 1;
							i = 0;
							if (i <= lastIndex) {
								lastIndex++;
								do {
									point = certificate.Extensions.CRLDistributionPoints[i];
									lastNameIndex = point.Name.Count - 1;
									j = 0;
									if (j <= lastNameIndex) {
										lastNameIndex++;
										do {
											generalName = point.Name[j];
											nameType = generalName.NameType;
											// Only DNS, URI and IP names count; any other name
											// type yields an empty location and is skipped.
											if (nameType == SBX509Ext.TSBGeneralName.gnDNSName) {
												location = generalName.DNSName;
											}
											else if (nameType == SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier) {
												location = generalName.UniformResourceIdentifier;
											}
											else if (nameType == SBX509Ext.TSBGeneralName.gnIPAddress) {
												location = generalName.IpAddress;
											}
											else {
												location = "";
											}
											if (!string.IsNullOrEmpty(location)) {
												crlLocations = crlLocations + location + "|";
											}
											j++;
										} while (j != lastNameIndex);
									}
									i++;
								} while (i != lastIndex);
							}
							// Locations are joined with '|' and the final separator is cut, so two
							// names A and B give "A|B".
							if (!string.IsNullOrEmpty(crlLocations)) {
								crlLocations = SBStrUtils.__Global.StringSubstring(crlLocations, 0, crlLocations.Length - 1);
							}
						}
						cert.k(crlLocations);
						ocspLocations = "";
						// Bit 8192 gates authority information access; entries whose access method
						// is not OCSP are skipped.
						if ((certificate.Extensions.Included & 8192) == 8192) {
							lastIndex = certificate.Extensions.AuthorityInformationAccess.Count - 1;
							i = 0;
							if (i <= lastIndex) {
								lastIndex++;
								do {
									if (SBUtils.__Global.CompareContent(certificate.Extensions.AuthorityInformationAccess[i].AccessMethod, SBConstants.__Global.SB_OID_ACCESS_METHOD_OCSP)) {
										access = certificate.Extensions.AuthorityInformationAccess[i];
										if (access.AccessLocation.NameType == SBX509Ext.TSBGeneralName.gnDNSName) {
											location = access.AccessLocation.DNSName;
										}
										else if (access.AccessLocation.NameType == SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier) {
											location = access.AccessLocation.UniformResourceIdentifier;
										}
										else if (access.AccessLocation.NameType == SBX509Ext.TSBGeneralName.gnIPAddress) {
											location = access.AccessLocation.IpAddress;
										}
										else {
											location = "";
										}
										if (!string.IsNullOrEmpty(location)) {
											ocspLocations = ocspLocations + location + "|";
										}
									}
									i++;
								} while (i != lastIndex);
							}
							if (!string.IsNullOrEmpty(ocspLocations)) {
								ocspLocations = SBStrUtils.__Global.StringSubstring(ocspLocations, 0, ocspLocations.Length - 1);
							}
						}
						cert.o(ocspLocations);
						policies = "";
						// Bit 16 gates the certificate policies; each policy identifier is written
						// as dotted text and joined with '|' like the locations.
						if ((certificate.Extensions.Included & 16) == 16) {
							lastIndex = certificate.Extensions.CertificatePolicies.Count - 1;
							i = 0;
							if (i <= lastIndex) {
								lastIndex++;
								do {
									policies = policies + SBStrUtils.__Global.OIDToStr((byte[])certificate.Extensions.CertificatePolicies[i].PolicyIdentifier) + "|";
									i++;
								} while (i != lastIndex);
							}
							if (!string.IsNullOrEmpty(policies)) {
								policies = SBStrUtils.__Global.StringSubstring(policies, 0, policies.Length - 1);
							}
						}
						cert.p(policies);
						// The validity dates pass through sbx200hu.b before they are stored; the
						// read-back uses sbx200hu.s.
						cert.m(sbx200hu.b((System.DateTime)certificate.ValidFrom));
						cert.n(sbx200hu.b((System.DateTime)certificate.ValidTo));
						// The entry is stored under the connection id before the owner event
						// fires, which is what lets GetClientCert find it.
						pendingCertificates.a((long)connectionId, cert);
					} finally {
						obj = cert;
						sbx200hu.a(ref obj);
						cert = (sbx200v)obj;
					}
				}
				// The request is assigned into a new sbx200az and stored so GetClientCertRequest
				// can reach it during the event.
				if (request != null) {
					certRequest = new sbx200az();
					try {
						certRequest.u().Assign(request);
						pendingCertRequests.a((long)connectionId, certRequest);
					} finally {
						obj = certRequest;
						sbx200hu.a(ref obj);
						certRequest = (sbx200az)obj;
					}
				}
				// After the owner event, whatever entry is stored for this connection, possibly
				// replaced by SetClientCert, is written back to the certificate.
				try {
					owner.FireBeforeGenerateCert(connectionId);
					if (certificate != null) {
						cert = pendingCertificates.a((long)connectionId);
						// If the owner removed the entry, the certificate keeps its original
						// fields.
						if (cert != null) {
							certificate.SerialNumber = cert.ba();
							certificate.SubjectRDN.LoadFromDNString(cert.bg(), true);
							byte[] keyIdentifier = cert.bh();
							// An empty key identifier clears bit 2 so the subject key identifier
							// extension is left out; otherwise the bit is set and the bytes are
							// written.
							if (keyIdentifier == null || keyIdentifier.Length == 0) {
								certificate.Extensions.Included &= ~2;
							}
							else
							{
								certificate.Extensions.Included |= 2;
								certificate.Extensions.SubjectKeyIdentifier.KeyIdentifier = sbx200hw.a((byte[])cert.bh());
							}
							certificate.PreferredHashAlgorithm = sbx200h2.d(cert.a7());
							sbx200h2.a((byte[])cert.bi(), certificate.Extensions);
							crlLocations = cert.ay();
							// An empty string, or one that splits into no parts, clears the
							// extension bit rather than writing an empty list.
							if (string.IsNullOrEmpty(crlLocations)) {
								certificate.Extensions.Included &= ~4096;
							}
							else
							{
								parts = SBStrUtils.__Global.StringSplit(crlLocations, '|', true);
								if (parts != null && parts.Length > 0) {
									certificate.Extensions.Included |= 4096;
									// Sets the list size to the number of parts, so entries
									// present before that go beyond it are dropped.
									certificate.Extensions.CRLDistributionPoints.Count = parts.Length;
									if (parts != null) {
										for (i = 0; i < parts.Length; i++) {
											point = certificate.Extensions.CRLDistributionPoints[i];
											point.Included = 1;
											point.Name.Clear();
											point.Name.Add();
											// Every part is written back as a single URI name, so
											// a location that was read as a DNS name or IP address
											// returns as a URI.
											point.Name[0].NameType = SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier;
											point.Name[0].UniformResourceIdentifier = parts[i];
										}
									}
								}
								else
								{
									certificate.Extensions.Included &= ~4096;
								}
							}
							ocspLocations = cert.bd();
							if (string.IsNullOrEmpty(ocspLocations)) {
								certificate.Extensions.Included &= ~8192;
							}
							else
							{
								parts = SBStrUtils.__Global.StringSplit(ocspLocations, '|', true);
								if (parts != null && parts.Length > 0) {
									certificate.Extensions.Included |= 8192;
									certificate.Extensions.AuthorityInformationAccess.Count = parts.Length;
									if (parts != null) {
										for (i = 0; i < parts.Length; i++) {
											access = certificate.Extensions.AuthorityInformationAccess[i];
											// Each written entry gets the OCSP access method, so
											// non-OCSP entries dropped on read are not restored.
											access.AccessMethod = (byte[])SBConstants.__Global.SB_OID_ACCESS_METHOD_OCSP;
											access.AccessLocation.NameType = SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier;
											access.AccessLocation.UniformResourceIdentifier = parts[i];
										}
									}
								}
								else
								{
									certificate.Extensions.Included &= ~8192;
								}
							}
							policies = cert.be();
							if (string.IsNullOrEmpty(policies)) {
								certificate.Extensions.Included &= ~16;
							}
							else
							{
								// Each part is parsed back from dotted text into an OID by
								// StrToOID.
								parts = SBStrUtils.__Global.StringSplit(policies, '|', true);
								if (parts != null && parts.Length > 0) {
									certificate.Extensions.Included |= 16;
									certificate.Extensions.CertificatePolicies.Count = parts.Length;
									if (parts != null) {
										for (i = 0; i < parts.Length; i++) {
											certificate.Extensions.CertificatePolicies[i].PolicyIdentifier = SBStrUtils.__Global.StrToOID(parts[i]);
										}
									}
								}
								else
								{
									certificate.Extensions.Included &= ~16;
								}
							}
							// Validity dates are converted back with sbx200hu.s, undoing the
							// conversion made when the fields were copied out.
							certificate.ValidFrom = sbx200hu.s((System.DateTime)cert.bb());
							certificate.ValidTo = sbx200hu.s((System.DateTime)cert.bc());
						}
					}
				} finally {
					// Removal runs even if the owner event throws, so no entry outlives the event;
					// the request entry is removed only when one was added.
					pendingCertificates.b((long)connectionId);
					if (request != null) {
						pendingCertRequests.b((long)connectionId);
					}
				}
			}
		}
		/// <summary>
		/// Notifies the owner that a key has been generated
		/// </summary>
		protected void HandleAfterGenerateKey(object sender, long connectionId, string keyId, SBPublicKeyCrypto.TElPublicKeyMaterial key) {
			// The generated key material is not passed on; the owner gets only the connection id
			// and key id.
			if (owner != null) {
				owner.FireAfterGenerateKey(connectionId, keyId);
			}
		}
		/// <summary>
		/// Notifies the owner that a certificate has been generated
		/// </summary>
		protected void HandleAfterGenerateCertificate(object sender, long connectionId, string certificateId, SBX509.TElX509Certificate certificate) {
			if (owner != null) {
				if (certificate != null) {
					sbx200v cert = new sbx200v();
					try {
						// The new certificate is cloned into the sbx200v so the owner can read it
						// with GetClientCert during the event.
						certificate.Clone((SBX509.TElX509Certificate)cert.bj(), true);
						pendingCertificates.a((long)connectionId, cert);
					} finally {
						object obj = cert;
						sbx200hu.a(ref obj);
						cert = (sbx200v)obj;
					}
				}
				// The entry is removed in a finally block, so edits made through SetClientCert
				// here are not applied to the certificate.
				try {
					owner.FireAfterGenerateCert(connectionId, certificateId);
				} finally {
					pendingCertificates.b((long)connectionId);
				}
			}
		}
		public int b() {
			System.Int32 value = port;
			return value;
		}
		/// <summary>
		/// Read only by Start; a change while running takes effect at the next Start.
		/// </summary>
		public void a(int value) {
			port = value;
		}
		public int c() {
			System.Int32 value = encoderType;
			return value;
		}
		public void b(int value) {
			// Values outside 0 to 2 go to sbx200hu.b with code 1048580 and leave the field
			// unchanged.
			if (value >= 0 && value <= 2) {
				encoderType = value;
			} else {
				sbx200hu.b(1048580, "Unsupported encoder type");
			}
		}
		public string d() {
			System.String value = storageFileName;
			return value;
		}
		public void b(string value) {
			storageFileName = value;
		}
		public sbx200bn e() {
			sbx200bn value = users;
			return value;
		}
		/// <summary>
		/// Assigning the current reference does nothing; a new list is passed to usersList.a and
		/// users then points at usersList, and null clears it.
		/// </summary>
		public void a(sbx200bn value) {
			if ((object)value != (object)users) {
				if (value != null) {
					usersList.a(value);
					users = usersList;
				} else {
					usersList.Clear();
					users = null;
				}
			}
		}
		public sbx200v g() {
			sbx200v value = caCertificate;
			return value;
		}
		public void a(sbx200v value) {
			// Assigning the same reference does nothing, so the held object is not released and
			// rebuilt.
			if ((object)value != (object)caCertificate) {
				if (caCertificate != null) {
					try {
						object obj;
						obj = caCertificate;
						sbx200hu.a(ref obj);
						caCertificate = (sbx200v)obj;
					} finally {
						caCertificate = null;
					}
				}
				if (value != null) {
					// The field always gets a fresh sbx200v filled from value through g, never the
					// caller's reference.
					caCertificate = new sbx200v();
					caCertificate.g((sbx200ge)value);
				}
			}
		}
		public sbx200t i() {
			sbx200t value = certificates;
			return value;
		}
		public void a(sbx200t value) {
			if ((object)value != (object)certificates) {
				if (value != null) {
					certificatesList.a(value);
					certificates = certificatesList;
				} else {
					certificatesList.Clear();
					certificates = null;
				}
			}
		}
		public sbx200v m() {
			sbx200v value = clientCertificate;
			return value;
		}
		/// <summary>
		/// Same handling as the CA certificate setter; GetClientCert also assigns this field
		/// directly from pendingCertificates.
		/// </summary>
		public void b(sbx200v value) {
			if ((object)value != (object)clientCertificate) {
				if (clientCertificate != null) {
					try {
						object obj;
						obj = clientCertificate;
						sbx200hu.a(ref obj);
						clientCertificate = (sbx200v)obj;
					} finally {
						clientCertificate = null;
					}
				}
				if (value != null) {
					clientCertificate = new sbx200v();
					clientCertificate.g((sbx200ge)value);
				}
			}
		}
		/// <summary>
		/// There is no public setter; the field changes only through GetClientCertRequest.
		/// </summary>
		public sbx200az n() {
			sbx200az value = clientCertRequest;
			return value;
		}
		/// <summary>
		/// Reports the server's own state, so it is true only between a successful Start and Stop.
		/// </summary>
		public bool o() {
			System.Boolean value = server.Active;
			return value;
		}
		public int p() {
			System.Int32 value = majorProtocolVersion;
			return value;
		}
		public void c(int value) {
			majorProtocolVersion = value;
		}
		public int q() {
			System.Int32 value = minorProtocolVersion;
			return value;
		}
		public void d(int value) {
			minorProtocolVersion = value;
		}
		public bool r() {
			System.Boolean value = server.AuthBasic;
			return value;
		}
		/// <summary>
		/// The one-letter setters write straight to the server, which is why the protected Set
		/// methods take effect at once.
		/// </summary>
		public void a(bool value) {
			server.AuthBasic = value;
		}
		public bool s() {
			System.Boolean value = server.AuthDigest;
			return value;
		}
		public void b(bool value) {
			server.AuthDigest = value;
		}
		public bool t() {
			System.Boolean value = server.SSLMode;
			return value;
		}
		public void c(bool value) {
			server.SSLMode = value;
		}
		public bool u() {
			System.Boolean value = server.UseChunkedTransfer;
			return value;
		}
		public void d(bool value) {
			server.UseChunkedTransfer = value;
		}
		public bool v() {
			System.Boolean value = server.UseCompression;
			return value;
		}
		public void e(bool value) {
			server.UseCompression = value;
		}
		public sbx200ae w() {
			sbx200ae value = connectionSettings;
			return value;
		}
		public sbx200af x() {
			sbx200af value = securitySettings;
			return value;
		}
		public sbx200aa aa() {
			sbx200aa value = cryptoSettings;
			return value;
		}
		public bool ab() {
			bool value = dualStack;
			return value;
		}
		public void f(bool value) {
			dualStack = value;
		}
		/// <summary>
		/// Matches the name against each setting and formats the value as text through f or ai;
		/// unknown names go to the base class.
		/// </summary>
		protected override string a7(string A_0) {
			sbx200cb z = this;
			string y;
			if (SBStrUtils.__Global.StringEquals(A_0, "MajorProtocolVersion", true)) {
				y = z.f(z.GetMajorProtocolVersion());
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "MinorProtocolVersion", true)) {
				y = z.f(z.GetMinorProtocolVersion());
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "AuthBasic", true)) {
				y = z.ai(z.GetAuthBasic());
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "AuthDigest", true)) {
				y = z.ai(z.GetAuthDigest());
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "SSLMode", true)) {
				y = z.ai(z.GetSSLMode());
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "UseChunkedTransfer", true)) {
				y = z.ai(z.GetUseChunkedTransfer());
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "UseCompression", true)) {
				y = z.ai(z.GetUseCompression());
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "DualStack", true)) {
				y = z.ai(z.GetDualStack());
			}
			else {
				y = base.a7(A_0);
			}
			return y;
		}
		/// <summary>
		/// Each text value is passed to a or b together with the current setting before it is
		/// applied; unknown names go to the base class.
		/// </summary>
		protected override void a8(string A_0, string A_1) {
			sbx200cb y = this;
			if (SBStrUtils.__Global.StringEquals(A_0, "MajorProtocolVersion", true)) {
				y.SetMajorProtocolVersion((int)y.a(A_1, (long)y.GetMajorProtocolVersion()));
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "MinorProtocolVersion", true)) {
				y.SetMinorProtocolVersion((int)y.a(A_1, (long)y.GetMinorProtocolVersion()));
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "AuthBasic", true)) {
				y.SetAuthBasic(y.b(A_1, y.GetAuthBasic()));
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "AuthDigest", true)) {
				y.SetAuthDigest(y.b(A_1, y.GetAuthDigest()));
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "SSLMode", true)) {
				y.SetSSLMode(y.b(A_1, y.GetSSLMode()));
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "UseChunkedTransfer", true)) {
				y.SetUseChunkedTransfer(y.b(A_1, y.GetUseChunkedTransfer()));
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "UseCompression", true)) {
				y.SetUseCompression(y.b(A_1, y.GetUseCompression()));
			}
			else if (SBStrUtils.__Global.StringEquals(A_0, "DualStack", true)) {
				y.SetDualStack(y.b(A_1, y.GetDualStack()));
			}
			else {
				base.a8(A_0, A_1);
			}
		}
		/// <summary>
		/// Creates a new instance of KMIPServer
		/// </summary>
		public sbx200cb(object A_0, object A_1) : base(A_0, A_1) {
			// Any other kind of first argument leaves owner null, and the Handle methods then pass
			// nothing on.
			if (A_0 is sbx200ca) {
				owner = (sbx200ca)A_0;
			}
			// The lists are created before any setter can run, since the setters and a9 use them
			// without null checks.
			certificatesList = new sbx200t();
			certificates = certificatesList;
			clientCertificate = null;
			clientCertRequest = null;
			caCertificate = null;
			pendingCertificates = new sbx200i3();
			pendingCertRequests = new sbx200i5();
			usersList = new sbx200bn();
			users = usersList;
			// The server is wired to the Handle methods here, once; a9 does not detach them.
			server = new TElKMIPSimpleServer(null);
			server.OnError += new TSBKMIPErrorEvent(HandleError);
			server.OnRequest += new TSBKMIPBuiltInRequestEvent(HandleRequest);
			server.OnDestroyAction += new TSBKMIPBuiltInDestroyActionEvent(HandleDestroyAction);
			server.OnAuthenticationValidate += new TSBKMIPBuiltInAuthenticationValidateEvent(HandleAuthenticationValidate);
			server.OnBeforeGenerateKey += new TSBKMIPBuiltInBeforeGenerateKeyEvent(HandleBeforeGenerateKey);
			server.OnBeforeGenerateCertificate += new TSBKMIPBuiltInBeforeGenerateCertificateEvent(HandleBeforeGenerateCertificate);
			server.OnAfterGenerateKey += new TSBKMIPBuiltInAfterGenerateKeyEvent(HandleAfterGenerateKey);
			server.OnAfterGenerateCertificate += new TSBKMIPBuiltInAfterGenerateCertificateEvent(HandleAfterGenerateCertificate);
			// 5696 is the registered KMIP port; the protocol version defaults to 1.3 and the
			// encoder to TTLV.
			port = 5696;
			encoderType = 0;
			storageFileName = "";
			majorProtocolVersion = 1;
			minorProtocolVersion = 3;
			dualStack = false;
			connectionSettings = new sbx200ae();
			securitySettings = new sbx200af();
			cryptoSettings = new sbx200aa();
			sbx200id.a().h();
		}
		/// <summary>
		/// Starts listening for connections
		/// </summary>
		[sbx200hr("Start")]
		public void au() {
			sbx200cb self = this;
			// An empty storage file name or an already active server is reported through
			// sbx200hu.b before any state changes.
			if (sbx200hu.u(storageFileName)) {
				sbx200hu.b(1048578, "The storage filename is empty");
			}
			if (server.Active) {
				sbx200hu.b(1048579, "The server is already in active state");
			}
			// An encoder from an earlier Start is released before a new one is built, so each
			// Start creates exactly one.
			if (encoder != null) {
				object obj;
				obj = encoder;
				sbx200hu.a(ref obj);
				encoder = (SBKMIPMessageEncoding.TElKMIPEncoder)obj;
			}
			// Type 1 gives XML, 2 gives JSON, and 0 or any other value falls to TTLV.
			switch (encoderType) {
				case 1: {
					encoder = new TElKMIPXMLEncoder();
					break;
				}
				case 2: {
					encoder = new TElKMIPJSONEncoder();
					break;
				}
				default: {
					encoder = new TElKMIPTTLVEncoder();
					break;
				}
			}
			server.Encoder = encoder;
			if (caCertificate != null) {
				// Passes the server the certificate held by caCertificate through bj(), or null
				// when no CA is set.
				server.CACertificate = caCertificate.bj();
			} else {
				server.CACertificate = null;
			}
			// A fresh memory store is built on each Start from certificatesList, so certificates
			// added after Start are not seen until the next Start.
			certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
			sbx200h3.a(certificatesList, (SBCustomCertStorage.TElCustomCertStorage)certStorage, true);
			server.CertStorage = certStorage;
			// Connection and security settings are pushed to the server here, so changes to them
			// need a restart to apply.
			sbx200i2.a(server, self.ay(), self.a6());
			server.DualStack = dualStack;
			// InitServer runs before Start, with the storage file and the protocol version from
			// the fields.
			server.InitServer(storageFileName, majorProtocolVersion, minorProtocolVersion, null);
			server.Start(port);
		}
		/// <summary>
		/// Stops the server
		/// </summary>
		[sbx200hr("Stop")]
		public void av() {
			// Does nothing when the server is not active; a failure is passed to sbx200h1.a with a
			// message rather than thrown directly.
			if (server.Active) {
				try {
					server.Stop();
					object obj;
					obj = certStorage;
					sbx200hu.a(ref obj);
					certStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
				} catch (System.Exception ex) {
					sbx200h1.a(ex, "Failed to stop the server");
				}
			}
		}
		/// <summary>
		/// Retrieves the certificate pending for the given connection
		/// </summary>
		[sbx200hr("GetClientCert")]
		public void a(long connectionId) {
			// Meant to run inside an owner event; outside one, no entry exists and
			// clientCertificate is set from whatever pendingCertificates.a returns for a missing
			// id.
			clientCertificate = pendingCertificates.a(connectionId);
		}
		/// <summary>
		/// Stores the client certificate as the one pending for the given connection
		/// </summary>
		[sbx200hr("SetClientCert")]
		public void b(long connectionId) {
			// Stores clientCertificate for the connection, replacing what the before-generation
			// event will write back into the certificate.
			pendingCertificates.a(connectionId, clientCertificate);
		}
		/// <summary>
		/// Retrieves the certificate request pending for the given connection
		/// </summary>
		[sbx200hr("GetClientCertRequest")]
		public void c(long connectionId) {
			// Works like GetClientCert but for requests; it has an effect only during a
			// before-certificate event that carried a request.
			clientCertRequest = pendingCertRequests.a(connectionId);
		}
	}
}
