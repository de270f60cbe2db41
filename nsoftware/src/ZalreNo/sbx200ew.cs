using System;
using SBSSHCommon;
using SBSSHConstants;
using SBStrUtils;
namespace ZalreNo
{

	[sbx200ho("SSHSettings", 2368, "")]
	public class sbx200ew : sbx200ge
	{
		/// <summary>
		/// Base configuration index. a(int) stores 0 to 3 here and rejects anything else, and b()
		/// reads it back with any other value reported as 0.
		/// </summary>
		public System.Int32 bms;
		/// <summary>
		/// Version bit mask. b(int) keeps only bits 1 and 2 of its input, so this holds 0 to 3 when
		/// set through that method.
		/// </summary>
		public System.Int16 bmt;
		/// <summary>
		/// bmu through bmy are the raw algorithm list strings that a(TElSSHClass) hands to the
		/// public key, key exchange, cipher, MAC and compression parsers, in that order.
		/// </summary>
		public System.String bmu;
		public System.String bmv;
		public System.String bmw;
		public System.String bmx;
		public System.String bmy;
		public System.Boolean bmz;
		/// <summary>
		/// Compression level copied to sshClass.CompressionLevel, while bnb is copied to
		/// ForceCompression.
		/// </summary>
		public System.Int32 bna;
		public System.Boolean bnb;
		public System.Int32 bnc;
		public System.Int32 bnd;
		public System.Int32 bne;
		public System.Boolean bnf;
		public System.String bng;
		/// <summary>
		/// Software name. Only a non-null, non-empty value overrides sshClass.SoftwareName.
		/// </summary>
		public System.String bnh;
		public System.Boolean bni;
		public System.Int32 bnj;
		public System.Boolean bnk;

		public System.Int32 b()
		{
			System.Int32 result;
			// Values 0 to 3 pass through unchanged, while a value written directly into the public
			// field outside that range reads back as 0.
			switch (bms)
			{
				case 0:
					result = 0;
					break;
				case 1:
					result = 1;
					break;
				case 2:
					result = 2;
					break;
				case 3:
					result = 3;
					break;
				default:
					result = 0;
					break;
			}
			return result;
		}

		public void a([sbx200ht("SecureTransportPredefinedConfiguration")] System.Int32 configuration)
		{
			switch (configuration)
			{
				case 0:
					bms = 0;
					break;
				case 1:
					bms = 1;
					break;
				case 2:
					bms = 2;
					break;
				case 3:
					bms = 3;
					break;
				default:
					// The unsupported value is reported through sbx200hu.b, and bms keeps its
					// previous value because no assignment happens on this path.
					sbx200hu.b(1048580, "Unsupported SSH base configuration");
					break;
			}
		}

		public System.Int32 c()
		{
			System.Int32 result = bmt;
			return result;
		}

		public void b(System.Int32 versions)
		{
			// The mask is rebuilt from zero, so bits missing from the input are cleared. For
			// example, versions 7 gives 3 and versions 4 gives 0.
			bmt = 0;
			if ((versions & 1) != 0) bmt |= 1;
			if ((versions & 2) != 0) bmt |= 2;
		}

		public System.String d()
		{
			System.String result = bmu;
			return result;
		}

		public void a(System.String value)
		{
			bmu = value;
		}

		public System.String e()
		{
			System.String result = bmv;
			return result;
		}

		public void b(System.String value)
		{
			bmv = value;
		}

		public System.String g()
		{
			System.String result = bmw;
			return result;
		}

		public void c(System.String value)
		{
			bmw = value;
		}

		public System.String i()
		{
			System.String result = bmx;
			return result;
		}

		public void d(System.String value)
		{
			bmx = value;
		}

		public System.String m()
		{
			System.String result = bmy;
			return result;
		}

		public void e(System.String value)
		{
			bmy = value;
		}

		public System.Boolean n()
		{
			System.Boolean result = bmz;
			return result;
		}

		public void a(System.Boolean value)
		{
			bmz = value;
		}

		public System.Int32 o()
		{
			System.Int32 result = bna;
			return result;
		}

		public void c(System.Int32 value)
		{
			bna = value;
		}

		public System.Boolean p()
		{
			System.Boolean result = bnb;
			return result;
		}

		public void b(System.Boolean value)
		{
			bnb = value;
		}

		public System.Int32 q()
		{
			System.Int32 result = bnc;
			return result;
		}

		public void d(System.Int32 value)
		{
			bnc = value;
		}

		public System.Int32 r()
		{
			System.Int32 result = bnd;
			return result;
		}

		public void f(System.Int32 value)
		{
			bnd = value;
		}

		public System.Int32 s()
		{
			System.Int32 result = bne;
			return result;
		}

		public void g(System.Int32 value)
		{
			bne = value;
		}

		public System.Boolean t()
		{
			System.Boolean result = bnf;
			return result;
		}

		public void c(System.Boolean value)
		{
			bnf = value;
		}

		public System.String u()
		{
			System.String result = bng;
			return result;
		}

		public void f(System.String value)
		{
			bng = value;
		}

		public System.String v()
		{
			System.String result = bnh;
			return result;
		}

		public void g(System.String value)
		{
			bnh = value;
		}

		public System.Boolean w()
		{
			System.Boolean result = bni;
			return result;
		}

		public void d(System.Boolean value)
		{
			bni = value;
		}

		public System.Int32 x()
		{
			System.Int32 result = bnj;
			return result;
		}

		public void h(System.Int32 value)
		{
			bnj = value;
		}

		public System.String aa()
		{
			System.String result = "";
			return result;
		}

		public void h(System.String value)
		{
		}

		public System.Boolean ab()
		{
			System.Boolean result = false;
			return result;
		}

		public void e(System.Boolean value)
		{
		}

		public System.String ad()
		{
			System.String result = "";
			return result;
		}

		public void i(System.String value)
		{
		}

		public System.String ag()
		{
			System.String result = "";
			return result;
		}

		public void j(System.String value)
		{
		}

		public System.String an()
		{
			System.String result = "";
			return result;
		}

		public void k(System.String value)
		{
		}

		public System.String ao()
		{
			System.String result = "";
			return result;
		}

		public void l(System.String value)
		{
		}

		public System.Boolean ap()
		{
			System.Boolean result = false;
			return result;
		}

		public void f(System.Boolean value)
		{
		}

		public System.Boolean aq()
		{
			System.Boolean result = bnk;
			return result;
		}

		public void g(System.Boolean value)
		{
			bnk = value;
		}

		/// <summary>
		/// Applies a public key algorithm list to sshClass. Tokens are matched case-insensitively
		/// against SSH2PublicStrings indexes 0 to 38. A match enables or disables that index, and
		/// an enabled match also receives the current priority, which then drops by one. For
		/// "x,-y,z", x gets 10000, y is disabled without a priority, and z gets 9999. Tokens that
		/// match no name change nothing.
		/// </summary>
		public void a(TElSSHClass sshClass, System.String list)
		{
			System.Int32 index, algorithm;
			System.Int32 priority = 10000;
			System.String[] tokens;
			// Commas are turned into semicolons so that either separator works with the
			// single-character split that follows.
			System.String token = SBStrUtils.__Global.StringReplace(list, ",", ";");
			tokens = SBStrUtils.__Global.StringSplit(token, ';', true);
			if (tokens != null)
			{
				for (index = 0; index < tokens.Length; index++)
				{
					token = tokens[index];
					System.Boolean enable = true;
					// A leading '-' disables the named algorithm, while a leading '+' or no sign
					// enables it. The sign is stripped before the name is matched.
					if (token[sbx200hu.j()] == '-') enable = false;
					if ((token[sbx200hu.j()] == '-') || (token[sbx200hu.j()] == '+')) token = SBStrUtils.__Global.StringRemove(token, 0, 1);
					System.Int32 lastIndex;
					// "all" sets every index from 0 to 38 to the same enable state. Named tokens
					// later in the list can then override single entries, so order matters, as in
					// "-all,x".
					if (token == "all")
					{
						lastIndex = 38;
						algorithm = 0;
						if (algorithm <= lastIndex)
							do
							{
								sshClass.set_PublicKeyAlgorithms((System.Int16)algorithm, enable);
								algorithm++;
							}
							while (algorithm != lastIndex + 1);
					}
					// The lookup stops at the first index whose name matches, so only that one
					// index changes per token.
					lastIndex = 38;
					algorithm = 0;
					if (algorithm <= lastIndex)
					{
						do
						{
							if (SBStrUtils.__Global.StringEquals(token, SBSSHConstants.__Global.SSH2PublicStrings[algorithm], true))
							{
								sshClass.set_PublicKeyAlgorithms((System.Int16)algorithm, enable);
								if (enable)
								{
									// Disabled tokens do not use up a priority value, so the
									// enabled entries keep consecutive priorities.
									sshClass.set_PublicKeyAlgorithmPriorities((System.Int16)algorithm, priority);
									priority -= 1;
								}
								break;
							}
							algorithm++;
						}
						while (algorithm != lastIndex + 1);
					}
				}
			}
		}

		/// <summary>
		/// Same parsing as the public key list, applied to key exchange. It uses names from
		/// SSH2KexStrings at indexes 0 to 20, and its own priority count starts again at 10000.
		/// </summary>
		public void b(TElSSHClass sshClass, System.String list)
		{
			System.Int32 index, algorithm;
			System.Int32 priority = 10000;
			System.String[] tokens;
			System.String token = SBStrUtils.__Global.StringReplace(list, ",", ";");
			tokens = SBStrUtils.__Global.StringSplit(token, ';', true);
			if (tokens != null)
			{
				for (index = 0; index < tokens.Length; index++)
				{
					token = tokens[index];
					System.Boolean enable = true;
					if (token[sbx200hu.j()] == '-') enable = false;
					if ((token[sbx200hu.j()] == '-') || (token[sbx200hu.j()] == '+')) token = SBStrUtils.__Global.StringRemove(token, 0, 1);
					System.Int32 lastIndex;
					if (token == "all")
					{
						lastIndex = 20;
						algorithm = 0;
						if (algorithm <= lastIndex)
							do
							{
								sshClass.set_KexAlgorithms((System.Int16)algorithm, enable);
								algorithm++;
							}
							while (algorithm != lastIndex + 1);
					}
					lastIndex = 20;
					algorithm = 0;
					if (algorithm <= lastIndex)
					{
						do
						{
							if (SBStrUtils.__Global.StringEquals(token, SBSSHConstants.__Global.SSH2KexStrings[algorithm], true))
							{
								sshClass.set_KexAlgorithms((System.Int16)algorithm, enable);
								if (enable)
								{
									sshClass.set_KexAlgorithmPriorities((System.Int16)algorithm, priority);
									priority -= 1;
								}
								break;
							}
							algorithm++;
						}
						while (algorithm != lastIndex + 1);
					}
				}
			}
		}

		/// <summary>
		/// Cipher variant over SSH2CipherStrings indexes 0 to 36. The enable state goes through the
		/// sshClass indexer rather than a named setter, and priorities go through
		/// set_EncryptionAlgorithmPriorities.
		/// </summary>
		public void c(TElSSHClass sshClass, System.String list)
		{
			System.Int32 index, algorithm;
			System.Int32 priority = 10000;
			System.String[] tokens;
			System.String token = SBStrUtils.__Global.StringReplace(list, ",", ";");
			tokens = SBStrUtils.__Global.StringSplit(token, ';', true);
			if (tokens != null)
			{
				for (index = 0; index < tokens.Length; index++)
				{
					token = tokens[index];
					System.Boolean enable = true;
					if (token[sbx200hu.j()] == '-') enable = false;
					if ((token[sbx200hu.j()] == '-') || (token[sbx200hu.j()] == '+')) token = SBStrUtils.__Global.StringRemove(token, 0, 1);
					System.Int32 lastIndex;
					if (token == "all")
					{
						lastIndex = 36;
						algorithm = 0;
						if (algorithm <= lastIndex)
							do
							{
								sshClass[(System.Int16)algorithm] = enable;
								algorithm++;
							}
							while (algorithm != lastIndex + 1);
					}
					lastIndex = 36;
					algorithm = 0;
					if (algorithm <= lastIndex)
					{
						do
						{
							if (SBStrUtils.__Global.StringEquals(token, SBSSHConstants.__Global.SSH2CipherStrings[algorithm], true))
							{
								sshClass[(System.Int16)algorithm] = enable;
								if (enable)
								{
									sshClass.set_EncryptionAlgorithmPriorities((System.Int16)algorithm, priority);
									priority -= 1;
								}
								break;
							}
							algorithm++;
						}
						while (algorithm != lastIndex + 1);
					}
				}
			}
		}

		/// <summary>
		/// MAC variant over SSH2MacStrings indexes 0 to 20, with the same sign, "all" and priority
		/// rules.
		/// </summary>
		public void d(TElSSHClass sshClass, System.String list)
		{
			System.Int32 index, algorithm;
			System.Int32 priority = 10000;
			System.String[] tokens;
			System.String token = SBStrUtils.__Global.StringReplace(list, ",", ";");
			tokens = SBStrUtils.__Global.StringSplit(token, ';', true);
			if (tokens != null)
			{
				for (index = 0; index < tokens.Length; index++)
				{
					token = tokens[index];
					System.Boolean enable = true;
					if (token[sbx200hu.j()] == '-') enable = false;
					if ((token[sbx200hu.j()] == '-') || (token[sbx200hu.j()] == '+')) token = SBStrUtils.__Global.StringRemove(token, 0, 1);
					System.Int32 lastIndex;
					if (token == "all")
					{
						lastIndex = 20;
						algorithm = 0;
						if (algorithm <= lastIndex)
							do
							{
								sshClass.set_MacAlgorithms((System.Int16)algorithm, enable);
								algorithm++;
							}
							while (algorithm != lastIndex + 1);
					}
					lastIndex = 20;
					algorithm = 0;
					if (algorithm <= lastIndex)
					{
						do
						{
							if (SBStrUtils.__Global.StringEquals(token, SBSSHConstants.__Global.SSH2MacStrings[algorithm], true))
							{
								sshClass.set_MacAlgorithms((System.Int16)algorithm, enable);
								if (enable)
								{
									sshClass.set_MacAlgorithmPriorities((System.Int16)algorithm, priority);
									priority -= 1;
								}
								break;
							}
							algorithm++;
						}
						while (algorithm != lastIndex + 1);
					}
				}
			}
		}

		/// <summary>
		/// Compression variant over SSH2CompStrings indexes 0 to 2, so "all" touches only three
		/// entries.
		/// </summary>
		public void e(TElSSHClass sshClass, System.String list)
		{
			System.Int32 index, algorithm;
			System.Int32 priority = 10000;
			System.String[] tokens;
			System.String token = SBStrUtils.__Global.StringReplace(list, ",", ";");
			tokens = SBStrUtils.__Global.StringSplit(token, ';', true);
			if (tokens != null)
			{
				for (index = 0; index < tokens.Length; index++)
				{
					token = tokens[index];
					System.Boolean enable = true;
					if (token[sbx200hu.j()] == '-') enable = false;
					if ((token[sbx200hu.j()] == '-') || (token[sbx200hu.j()] == '+')) token = SBStrUtils.__Global.StringRemove(token, 0, 1);
					System.Int32 lastIndex;
					if (token == "all")
					{
						lastIndex = 2;
						algorithm = 0;
						if (algorithm <= lastIndex)
							do
							{
								sshClass.set_CompressionAlgorithms((System.Int16)algorithm, enable);
								algorithm++;
							}
							while (algorithm != lastIndex + 1);
					}
					lastIndex = 2;
					algorithm = 0;
					if (algorithm <= lastIndex)
					{
						do
						{
							if (SBStrUtils.__Global.StringEquals(token, SBSSHConstants.__Global.SSH2CompStrings[algorithm], true))
							{
								sshClass.set_CompressionAlgorithms((System.Int16)algorithm, enable);
								if (enable)
								{
									sshClass.set_CompressionAlgorithmPriorities((System.Int16)algorithm, priority);
									priority -= 1;
								}
								break;
							}
							algorithm++;
						}
						while (algorithm != lastIndex + 1);
					}
				}
			}
		}

		/// <summary>
		/// By default bmt is 2 (only bit 2 set), the base configuration is 0 and the compression
		/// level is 6. The three size limits are 2048000, 2048 and 262144, bnj is 45, and the
		/// software name is "ZalreNo".
		/// </summary>
		public sbx200ew()
		{
			bmt = 2;
			bms = 0;
			bnc = 2048000;
			bnd = 2048;
			bne = 262144;
			bna = 6;
			// bmz also starts as true, alongside the defaults listed in the summary.
			bmz = true;
			bnj = 45;
			bnk = false;
			bnh = "ZalreNo";
		}

		public override void a9()
		{
			base.a9();
		}

		/// <summary>
		/// Pushes these settings onto sshClass. Each list parser restarts at priority 10000, so
		/// priorities only order algorithms within one category. The size limits, bms, bmt, bmz,
		/// bni, bnj and bnk are not applied by this method.
		/// </summary>
		public void a(TElSSHClass sshClass)
		{
			sbx200ew settings = this;
			settings.a(sshClass, bmu);
			settings.b(sshClass, bmv);
			settings.c(sshClass, bmw);
			settings.d(sshClass, bmx);
			settings.e(sshClass, bmy);
			System.String softwareName = bnh;
			System.Int32 length;
			// A null or empty name leaves whatever name sshClass already has untouched.
			if (softwareName != null) length = softwareName.Length; else length = 0;
			if (length > 0) sshClass.SoftwareName = bnh;
			sshClass.ForceCompression = bnb;
			sshClass.CompressionLevel = bna;
			sshClass.ObfuscateHandshake = bnf;
			sshClass.ObfuscationPassword = bng;
		}

		/// <summary>
		/// as() through bh() each return the same value as a matching plain getter. For example,
		/// at() returns d(), which is bmu, and bh() returns w(), which is bni.
		/// </summary>
		public System.Int32 @as()
		{
			sbx200ew settings = this;
			return settings.b();
		}

		public System.String at()
		{
			sbx200ew settings = this;
			return settings.d();
		}

		public System.String au()
		{
			sbx200ew settings = this;
			return settings.e();
		}

		public System.String av()
		{
			sbx200ew settings = this;
			return settings.g();
		}

		public System.String ay()
		{
			sbx200ew settings = this;
			return settings.i();
		}

		public System.String a6()
		{
			sbx200ew settings = this;
			return settings.m();
		}

		public System.Boolean a7()
		{
			sbx200ew settings = this;
			return settings.n();
		}

		public System.Int32 a8()
		{
			sbx200ew settings = this;
			return settings.o();
		}

		public System.Boolean ba()
		{
			sbx200ew settings = this;
			return settings.p();
		}

		public System.Int32 bb()
		{
			sbx200ew settings = this;
			return settings.q();
		}

		public System.Int32 bc()
		{
			sbx200ew settings = this;
			return settings.r();
		}

		public System.Int32 bd()
		{
			sbx200ew settings = this;
			return settings.s();
		}

		public System.Boolean be()
		{
			sbx200ew settings = this;
			return settings.t();
		}

		public System.String bf()
		{
			sbx200ew settings = this;
			return settings.u();
		}

		public System.String bg()
		{
			sbx200ew settings = this;
			return settings.v();
		}

		public System.Boolean bh()
		{
			sbx200ew settings = this;
			return settings.w();
		}
	}
}
