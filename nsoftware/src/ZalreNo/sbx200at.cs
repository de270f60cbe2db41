/*
 * Holds validation settings, certificate, CRL and OCSP collections, and in-memory storages, and
 * hands them to a TElX509CertificateValidator. Boolean settings sit in protected fields. Each has
 * a plain getter and setter pair, plus a SpecialName wrapper pair, and a7 and a8 use the wrappers
 * to read and write settings by text name. In the code here, each public collection reference
 * starts at an instance the object creates itself, and the setters keep it at that instance or
 * null. Handler b passes the settings and storages to sbx200h2.a with a validator, and handler a
 * later collects the validator's log and result; validatorHook sees the validator in both.
 */
using SBCustomCertStorage;
using SBCRLStorage;
using SBOCSPStorage;
using SBPKCS7Utils;
using SBCertValidator;
using SBX509;

namespace ZalreNo
{
	public class sbx200at : sbx200hz
	{
		
		/// <summary>
		/// Starts true in the constructor; read by name "ForceCompleteChainValidation" through br,
		/// which calls bh, and written through l, which calls b.
		/// </summary>
		protected bool forceCompleteChainValidation;
		
		protected bool ignoreChainValidationErrors;
		
		protected bool deepTimestampValidation;
		
		protected bool deepCountersignatureValidation;
		
		protected bool allowPartialValidationInfo;
		
		protected bool skipValidationTimestampedSignatures;
		
		protected bool reportInvalidTimestamps;
		
		protected bool addReferenceToSigningCert;
		
		protected bool addReferencesToIrrevocableCerts;
		
		protected bool addReferencesToAllUsedCertsAndRevInfo;
		
		protected bool useArchivalTimestampV3;
		
		/// <summary>
		/// Starts at 1 and is only stored and returned here; b hands it to sbx200h2.a as the first
		/// setting after the validator.
		/// </summary>
		protected int revocationCheck;
		
		protected bool offlineMode;
		
		/// <summary>
		/// Each collection has an Owned instance made in the constructor and a public reference
		/// that starts pointing at it. The setters keep the public reference equal to the Owned
		/// instance or null.
		/// </summary>
		protected sbx200t knownCertsOwned;
		
		protected sbx200t knownCerts;
		
		protected sbx200t trustedCertsOwned;
		
		protected sbx200t trustedCerts;
		
		protected sbx200t otherCertsOwned;
		
		protected sbx200t otherCerts;
		
		protected sbx200ab crlsOwned;
		
		protected sbx200ab crls;
		
		protected sbx200ac ocspsOwned;
		
		protected sbx200ac ocsps;
		
		/// <summary>
		/// knownCertStorage, trustedCertStorage, knownCrlStorage, knownOcspStorage and
		/// otherCertStorage are passed to sbx200h2.a in b; each is created with a null owner in the
		/// constructor.
		/// </summary>
		protected TElMemoryCertStorage knownCertStorage;
		
		protected TElMemoryCertStorage trustedCertStorage;
		
		protected TElMemoryCertStorage otherCertStorage;
		
		protected TElMemoryCertStorage extraCertStorage;
		
		protected TElMemoryCRLStorage knownCrlStorage;
		
		protected TElOCSPResponseStorage knownOcspStorage;
		
		/// <summary>
		/// Starts at 0, is set by name "GracePeriod" in a8, and reaches sbx200h2.a through cl.
		/// </summary>
		protected int gracePeriod;
		
		/// <summary>
		/// Starts as an empty string and grows by the validator's log text on each call to a;
		/// nothing shown here resets it after the constructor.
		/// </summary>
		protected string validationLog;
		
		/// <summary>
		/// Not set in the constructor, so it reads 0 until a first runs. Each call to a overwrites
		/// it and validityDetails, so both reflect only the latest call.
		/// </summary>
		protected int certificateValidity;
		
		protected int validityDetails;
		
		protected sbx200ad dataSetA;
		
		protected sbx200ae dataSetB;
		
		protected sbx200af dataSetC;
		
		/// <summary>
		/// Built over dataSetB, dataSetA and dataSetC in that order; its a method receives the
		/// validator in b, and its b method receives it in a.
		/// </summary>
		protected sbx200h8 validatorHook;
		
		/// <summary>
		/// The pairs bh/b through bq/k read and write the boolean fields directly. The SpecialName
		/// wrappers br to b0 and l to u call them, and a7 and a8 go through those wrappers.
		/// </summary>
		protected bool bh()
		{
			bool result;
			result = forceCompleteChainValidation;
			return result;
		}
		
		protected void b(bool value)
		{
			forceCompleteChainValidation = value;
		}
		
		protected bool bi()
		{
			bool result;
			result = deepTimestampValidation;
			return result;
		}
		
		protected void c(bool value)
		{
			deepTimestampValidation = value;
		}
		
		protected bool bj()
		{
			bool result;
			result = deepCountersignatureValidation;
			return result;
		}
		
		protected void d(bool value)
		{
			deepCountersignatureValidation = value;
		}
		
		protected bool bk()
		{
			bool result;
			result = allowPartialValidationInfo;
			return result;
		}
		
		protected void e(bool value)
		{
			allowPartialValidationInfo = value;
		}
		
		protected bool bl()
		{
			bool result;
			result = skipValidationTimestampedSignatures;
			return result;
		}
		
		protected void f(bool value)
		{
			skipValidationTimestampedSignatures = value;
		}
		
		protected bool bm()
		{
			bool result;
			result = reportInvalidTimestamps;
			return result;
		}
		
		protected void g(bool value)
		{
			reportInvalidTimestamps = value;
		}
		
		protected bool bn()
		{
			bool result;
			result = addReferenceToSigningCert;
			return result;
		}
		
		protected void h(bool value)
		{
			addReferenceToSigningCert = value;
		}
		
		protected bool bo()
		{
			bool result;
			result = addReferencesToIrrevocableCerts;
			return result;
		}
		
		protected void i(bool value)
		{
			addReferencesToIrrevocableCerts = value;
		}
		
		protected bool bp()
		{
			bool result;
			result = addReferencesToAllUsedCertsAndRevInfo;
			return result;
		}
		
		protected void j(bool value)
		{
			addReferencesToAllUsedCertsAndRevInfo = value;
		}
		
		protected bool bq()
		{
			bool result;
			result = useArchivalTimestampV3;
			return result;
		}
		
		protected void k(bool value)
		{
			useArchivalTimestampV3 = value;
		}
		
		/// <summary>
		/// Looks a setting up by name. Each of the eleven boolean keys returns its current value
		/// passed through ai, GracePeriod returns gracePeriod passed through f, and any other name
		/// falls to base.a7, so the base class keys stay reachable.
		/// </summary>
		protected override string a7(string name)
		{
			string result;
			sbx200at self = this;
			// The tests run in a fixed order and the first match wins; a name such as
			// "GracePeriod" fails all eleven boolean tests before reaching its own branch.
			if(SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
			{
				result = self.ai(self.br());
			}
			else
			{
				if(SBStrUtils.__Global.StringEquals(name, "IgnoreChainValidationErrors", true))
				{
					// This key reads through the public wrapper cj, because
					// ignoreChainValidationErrors has public accessors b2 and v rather than a
					// protected pair.
					result = self.ai(self.cj());
				}
				else
				{
					if(SBStrUtils.__Global.StringEquals(name, "DeepTimestampValidation", true))
					{
						result = self.ai(self.bs());
					}
					else
					{
						if(SBStrUtils.__Global.StringEquals(name, "DeepCountersignatureValidation", true))
						{
							result = self.ai(self.bt());
						}
						else
						{
							if(SBStrUtils.__Global.StringEquals(name, "AllowPartialValidationInfo", true))
							{
								result = self.ai(self.bu());
							}
							else
							{
								if(SBStrUtils.__Global.StringEquals(name, "SkipValidationTimestampedSignatures", true))
								{
									result = self.ai(self.bv());
								}
								else
								{
									if(SBStrUtils.__Global.StringEquals(name, "ReportInvalidTimestamps", true))
									{
										result = self.ai(self.bw());
									}
									else
									{
										if(SBStrUtils.__Global.StringEquals(name, "AddReferenceToSigningCert", true))
										{
											result = self.ai(self.bx());
										}
										else
										{
											if(SBStrUtils.__Global.StringEquals(name, "AddReferencesToIrrevocableCerts", true))
											{
												result = self.ai(self.by());
											}
											else
											{
												if(SBStrUtils.__Global.StringEquals(name, "AddReferencesToAllUsedCertsAndRevInfo", true))
												{
													result = self.ai(self.bz());
												}
												else
												{
													if(SBStrUtils.__Global.StringEquals(name, "UseArchivalTimestampV3", true))
													{
														result = self.ai(self.b0());
													}
													else
													{
														if(SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
														{
															result = self.f(gracePeriod);
														}
														else
														{
															result = base.a7(name);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Writes a setting by name, mirroring a7. Each boolean key hands the text and the current
		/// value to b and stores the result through the matching wrapper, GracePeriod goes through
		/// a with 0L, and unknown names go to base.a8.
		/// </summary>
		protected override void a8(string name, string value)
		{
			sbx200at self = this;
			if(SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true))
			{
				// For example "ForceCompleteChainValidation" flows through l, then b(bool), and
				// ends in forceCompleteChainValidation.
				self.l(self.b(value, self.br()));
			}
			else
			{
				if(SBStrUtils.__Global.StringEquals(name, "IgnoreChainValidationErrors", true))
				{
					// Stored through the public wrapper x and its setter v, the same route open to
					// callers outside the class.
					self.x(self.b(value, self.cj()));
				}
				else
				{
					if(SBStrUtils.__Global.StringEquals(name, "DeepTimestampValidation", true))
					{
						self.m(self.b(value, self.bs()));
					}
					else
					{
						if(SBStrUtils.__Global.StringEquals(name, "DeepCountersignatureValidation", true))
						{
							self.n(self.b(value, self.bt()));
						}
						else
						{
							if(SBStrUtils.__Global.StringEquals(name, "AllowPartialValidationInfo", true))
							{
								self.o(self.b(value, self.bu()));
							}
							else
							{
								if(SBStrUtils.__Global.StringEquals(name, "SkipValidationTimestampedSignatures", true))
								{
									self.p(self.b(value, self.bv()));
								}
								else
								{
									if(SBStrUtils.__Global.StringEquals(name, "ReportInvalidTimestamps", true))
									{
										self.q(self.b(value, self.bw()));
									}
									else
									{
										if(SBStrUtils.__Global.StringEquals(name, "AddReferenceToSigningCert", true))
										{
											self.r(self.b(value, self.bx()));
										}
										else
										{
											if(SBStrUtils.__Global.StringEquals(name, "AddReferencesToIrrevocableCerts", true))
											{
												self.s(self.b(value, self.by()));
											}
											else
											{
												if(SBStrUtils.__Global.StringEquals(name, "AddReferencesToAllUsedCertsAndRevInfo", true))
												{
													self.t(self.b(value, self.bz()));
												}
												else
												{
													if(SBStrUtils.__Global.StringEquals(name, "UseArchivalTimestampV3", true))
													{
														self.u(self.b(value, self.b0()));
													}
													else
													{
														if(SBStrUtils.__Global.StringEquals(name, "GracePeriod", true))
														{
															// The long from a is narrowed to int. Outside a
															// checked context a result of 4294967297 would store
															// 1.
															gracePeriod = (int)self.a(value, 0L);
														}
														else
														{
															base.a8(name, value);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// For the boolean keys, a7 and a8 reach the fields only through these wrappers;
		/// gracePeriod is the one setting they touch directly.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected bool br()
		{
			bool result;
			sbx200at self = this;
			result = self.bh();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void l(bool value)
		{
			sbx200at self = this;
			self.b(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool bs()
		{
			bool result;
			sbx200at self = this;
			result = self.bi();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void m(bool value)
		{
			sbx200at self = this;
			self.c(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool bt()
		{
			bool result;
			sbx200at self = this;
			result = self.bj();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void n(bool value)
		{
			sbx200at self = this;
			self.d(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool bu()
		{
			bool result;
			sbx200at self = this;
			result = self.bk();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void o(bool value)
		{
			sbx200at self = this;
			self.e(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool bv()
		{
			bool result;
			sbx200at self = this;
			result = self.bl();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void p(bool value)
		{
			sbx200at self = this;
			self.f(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool bw()
		{
			bool result;
			sbx200at self = this;
			result = self.bm();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void q(bool value)
		{
			sbx200at self = this;
			self.g(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool bx()
		{
			bool result;
			sbx200at self = this;
			result = self.bn();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void r(bool value)
		{
			sbx200at self = this;
			self.h(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool by()
		{
			bool result;
			sbx200at self = this;
			result = self.bo();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void s(bool value)
		{
			sbx200at self = this;
			self.i(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool bz()
		{
			bool result;
			sbx200at self = this;
			result = self.bp();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void t(bool value)
		{
			sbx200at self = this;
			self.j(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool b0()
		{
			bool result;
			sbx200at self = this;
			result = self.bq();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void u(bool value)
		{
			sbx200at self = this;
			self.k(value);
		}
		
		/// <summary>
		/// Copies a sbx200au list into a TElPKCS7Attributes. target.Count is set to the source
		/// count, and each index gets the OID from StrToOID of the item's b() text, with the item's
		/// c() value added to that index's values.
		/// </summary>
		protected void a(sbx200au source, TElPKCS7Attributes target, bool clear)
		{
			// With clear false the target is not emptied first; the Count assignment below sizes
			// it to the source instead.
			if(clear)
			{
				target.Clear();
			}
			
			// A null source leaves the target as the clear step left it. An empty source sets
			// Count to 0 and last to -1, so the loop does not run.
			if(source != null)
			{
				target.Count = source.get_Count();
				
				int last = source.get_Count() - 1;
				for(int index = 0; index <= last; index++)
				{
					target[index] = SBStrUtils.__Global.StrToOID(source.b(index).b());
					target.get_Values(index).Add(source.b(index).c());
				}
			}
		}
		
		/// <summary>
		/// Reverse copy: each attribute becomes a new sbx200gp that carries the OIDToStr text and
		/// only element 0 of its values, and is handed to target.e. Any further values of an
		/// attribute are not carried over.
		/// </summary>
		protected void a(TElPKCS7Attributes source, sbx200au target, bool clear)
		{
			if(clear)
			{
				target.Clear();
			}
			
			if(source != null)
			{
				sbx200gp attribute;
				int last = source.Count - 1;
				for(int index = 0; index <= last; index++)
				{
					attribute = new sbx200gp();
					attribute.b(SBStrUtils.__Global.OIDToStr(source[index]));
					attribute.b(source.get_Values(index)[0]);
					target.e(attribute);
				}
			}
		}
		
		/// <summary>
		/// Passes the validator to sbx200h2.a with revocationCheck, offlineMode,
		/// ignoreChainValidationErrors and gracePeriod, read through ci, ck, cj and cl, plus five
		/// of the storages. validatorHook.a then receives the same validator.
		/// </summary>
		protected void b(object sender, ref TElX509CertificateValidator validator, TElX509Certificate certificate)
		{
			sbx200at self = this;
			sbx200h2.a(validator, self.ci(), self.ck(), self.cj(), self.cl(), knownCertStorage, trustedCertStorage, knownCrlStorage, knownOcspStorage, otherCertStorage);
			// Runs after the sbx200h2.a call returns, so the hook sees the validator after that
			// call's work on it.
			validatorHook.a(validator);
		}
		
		/// <summary>
		/// Records the outcome for one certificate. The log text is appended, and validity and
		/// reason are mapped through sbx200h2.a and sbx200h2.q into the ints that cb and cc return.
		/// validatorHook.b then sees the validator.
		/// </summary>
		protected void a(object sender, TElX509CertificateValidator validator, TElX509Certificate certificate, TSBCertificateValidity validity, int reason)
		{
			// Appended, not assigned: after two calls the log holds both texts in call order.
			validationLog += validator.InternalLogger.Log.Text;
			certificateValidity = sbx200h2.a(validity);
			validityDetails = sbx200h2.q(reason);
			validatorHook.b(validator);
		}
		
		/// <summary>
		/// Sets defaults and creates every owned collection and storage, then points each public
		/// collection reference at its owned instance. So b4 to b8 return non-null until a setter
		/// is given null.
		/// </summary>
		public sbx200at(object owner, object context) : base(owner, context)
		{
			forceCompleteChainValidation = true;
			ignoreChainValidationErrors = false;
			deepTimestampValidation = true;
			deepCountersignatureValidation = true;
			allowPartialValidationInfo = false;
			skipValidationTimestampedSignatures = true;
			reportInvalidTimestamps = true;
			addReferenceToSigningCert = false;
			addReferencesToIrrevocableCerts = false;
			addReferencesToAllUsedCertsAndRevInfo = false;
			useArchivalTimestampV3 = true;
			revocationCheck = 1;
			offlineMode = false;
			gracePeriod = 0;
			validationLog = "";
			knownCertsOwned = new sbx200t();
			trustedCertsOwned = new sbx200t();
			otherCertsOwned = new sbx200t();
			crlsOwned = new sbx200ab();
			ocspsOwned = new sbx200ac();
			// The public references alias the owned instances here; the setters compare an
			// incoming value against these references.
			knownCerts = knownCertsOwned;
			trustedCerts = trustedCertsOwned;
			otherCerts = otherCertsOwned;
			crls = crlsOwned;
			ocsps = ocspsOwned;
			knownCertStorage = new TElMemoryCertStorage((SBBaseClasses.Component)null);
			trustedCertStorage = new TElMemoryCertStorage((SBBaseClasses.Component)null);
			otherCertStorage = new TElMemoryCertStorage((SBBaseClasses.Component)null);
			extraCertStorage = new TElMemoryCertStorage((SBBaseClasses.Component)null);
			knownCrlStorage = new TElMemoryCRLStorage();
			knownOcspStorage = new TElOCSPResponseStorage();
			dataSetA = new sbx200ad();
			dataSetB = new sbx200ae();
			dataSetC = new sbx200af();
			// The hook receives the same data set instances that cd, ce and cf expose, so callers
			// and the hook share them.
			validatorHook = new sbx200h8(dataSetB, dataSetA, dataSetC);
			sbx200id.a().h();
		}
		
		/// <summary>
		/// Passes each owned object through sbx200hu.a by reference and stores whatever comes back
		/// in its field, then calls base.a9 last.
		/// </summary>
		public override void a9()
		{
			// The object-typed item lets one ref parameter serve every field type. Each cast back
			// works for null or an object of the field's type and throws InvalidCastException for
			// anything else.
			object item = knownCertsOwned;
			sbx200hu.a(ref item);
			knownCertsOwned = (sbx200t)item;
			item = trustedCertsOwned;
			sbx200hu.a(ref item);
			trustedCertsOwned = (sbx200t)item;
			item = otherCertsOwned;
			sbx200hu.a(ref item);
			otherCertsOwned = (sbx200t)item;
			item = crlsOwned;
			sbx200hu.a(ref item);
			crlsOwned = (sbx200ab)item;
			item = ocspsOwned;
			sbx200hu.a(ref item);
			ocspsOwned = (sbx200ac)item;
			item = knownCertStorage;
			sbx200hu.a(ref item);
			knownCertStorage = (TElMemoryCertStorage)item;
			item = trustedCertStorage;
			sbx200hu.a(ref item);
			trustedCertStorage = (TElMemoryCertStorage)item;
			item = otherCertStorage;
			sbx200hu.a(ref item);
			otherCertStorage = (TElMemoryCertStorage)item;
			item = extraCertStorage;
			sbx200hu.a(ref item);
			extraCertStorage = (TElMemoryCertStorage)item;
			item = knownCrlStorage;
			sbx200hu.a(ref item);
			knownCrlStorage = (TElMemoryCRLStorage)item;
			item = knownOcspStorage;
			sbx200hu.a(ref item);
			knownOcspStorage = (TElOCSPResponseStorage)item;
			item = dataSetA;
			sbx200hu.a(ref item);
			dataSetA = (sbx200ad)item;
			item = dataSetB;
			sbx200hu.a(ref item);
			dataSetB = (sbx200ae)item;
			item = dataSetC;
			sbx200hu.a(ref item);
			dataSetC = (sbx200af)item;
			item = validatorHook;
			sbx200hu.a(ref item);
			validatorHook = (sbx200h8)item;
			base.a9();
		}
		
		public int b1()
		{
			int result;
			result = revocationCheck;
			return result;
		}
		
		public void d(int value)
		{
			revocationCheck = value;
		}
		
		public bool b2()
		{
			bool result;
			result = ignoreChainValidationErrors;
			return result;
		}
		
		public void v(bool value)
		{
			ignoreChainValidationErrors = value;
		}
		
		public bool b3()
		{
			bool result;
			result = offlineMode;
			return result;
		}
		
		public void w(bool value)
		{
			offlineMode = value;
		}
		
		public sbx200t b4()
		{
			sbx200t result;
			result = knownCerts;
			return result;
		}
		
		/// <summary>
		/// Setting the instance already held does nothing. Any other non-null value is given to
		/// knownCertsOwned.a, and knownCerts points at knownCertsOwned again. Null clears the owned
		/// instance and leaves knownCerts null, so after c(null) b4 returns null until a non-null
		/// value is set.
		/// </summary>
		public void c(sbx200t value)
		{
			if((object)value != (object)knownCerts)
			{
				if(value != null)
				{
					knownCertsOwned.a(value);
					knownCerts = knownCertsOwned;
				}
				else
				{
					knownCertsOwned.Clear();
					knownCerts = null;
				}
			}
		}
		
		public sbx200t b5()
		{
			sbx200t result;
			result = trustedCerts;
			return result;
		}
		
		/// <summary>
		/// Same rule as c, applied to trustedCertsOwned and trustedCerts.
		/// </summary>
		public void d(sbx200t value)
		{
			if((object)value != (object)trustedCerts)
			{
				if(value != null)
				{
					trustedCertsOwned.a(value);
					trustedCerts = trustedCertsOwned;
				}
				else
				{
					trustedCertsOwned.Clear();
					trustedCerts = null;
				}
			}
		}
		
		public sbx200t b6()
		{
			sbx200t result;
			result = otherCerts;
			return result;
		}
		
		/// <summary>
		/// Same rule as c, applied to otherCertsOwned and otherCerts.
		/// </summary>
		public void e(sbx200t value)
		{
			if((object)value != (object)otherCerts)
			{
				if(value != null)
				{
					otherCertsOwned.a(value);
					otherCerts = otherCertsOwned;
				}
				else
				{
					otherCertsOwned.Clear();
					otherCerts = null;
				}
			}
		}
		
		public sbx200ab b7()
		{
			sbx200ab result;
			result = crls;
			return result;
		}
		
		/// <summary>
		/// Same rule as c for the CRL collection: a non-null value goes to crlsOwned.a and null
		/// clears crlsOwned.
		/// </summary>
		public void a(sbx200ab value)
		{
			if((object)value != (object)crls)
			{
				if(value != null)
				{
					crlsOwned.a(value);
					crls = crlsOwned;
				}
				else
				{
					crlsOwned.Clear();
					crls = null;
				}
			}
		}
		
		public sbx200ac b8()
		{
			sbx200ac result;
			result = ocsps;
			return result;
		}
		
		/// <summary>
		/// Same rule as c for the OCSP collection: a non-null value goes to ocspsOwned.a and null
		/// clears ocspsOwned.
		/// </summary>
		public void a(sbx200ac value)
		{
			if((object)value != (object)ocsps)
			{
				if(value != null)
				{
					ocspsOwned.a(value);
					ocsps = ocspsOwned;
				}
				else
				{
					ocspsOwned.Clear();
					ocsps = null;
				}
			}
		}
		
		public int b9()
		{
			int result;
			result = gracePeriod;
			return result;
		}
		
		public string ca()
		{
			string result;
			result = validationLog;
			return result;
		}
		
		/// <summary>
		/// Returns 0 before the first call to a, then the value sbx200h2.a gave for the latest
		/// call.
		/// </summary>
		public int cb()
		{
			int result;
			result = certificateValidity;
			return result;
		}
		
		/// <summary>
		/// Returns 0 before the first call to a, then the value sbx200h2.q gave for the latest
		/// reason.
		/// </summary>
		public int cc()
		{
			int result;
			result = validityDetails;
			return result;
		}
		
		public sbx200ad cd()
		{
			sbx200ad result;
			result = dataSetA;
			return result;
		}
		
		public sbx200ae ce()
		{
			sbx200ae result;
			result = dataSetB;
			return result;
		}
		
		public sbx200af cf()
		{
			sbx200af result;
			result = dataSetC;
			return result;
		}
		
		public sbx200t cg()
		{
			sbx200t result;
			result = null;
			return result;
		}
		
		public void f(sbx200t value)
		{
		}
		
		public sbx200t ch()
		{
			sbx200t result;
			result = null;
			return result;
		}
		
		/// <summary>
		/// ci, cj, ck and cl are the four values b reads to pass to sbx200h2.a; they forward to b1,
		/// b2, b3 and b9.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public int ci()
		{
			int result;
			sbx200at self = this;
			result = self.b1();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public bool cj()
		{
			bool result;
			sbx200at self = this;
			result = self.b2();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public void x(bool value)
		{
			sbx200at self = this;
			self.v(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public bool ck()
		{
			bool result;
			sbx200at self = this;
			result = self.b3();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public int cl()
		{
			int result;
			sbx200at self = this;
			result = self.b9();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200ad cm()
		{
			sbx200ad result;
			sbx200at self = this;
			result = self.cd();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200ae cn()
		{
			sbx200ae result;
			sbx200at self = this;
			result = self.ce();
			return result;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200af co()
		{
			sbx200af result;
			sbx200at self = this;
			result = self.cf();
			return result;
		}
	}
}
