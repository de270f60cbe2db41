/// <summary>
/// Copies socket, proxy and TLS settings from three optional settings objects onto a SimpleSSL
/// client. Cipher suite and elliptic curve choices arrive as text lists separated by commas or
/// semicolons. Each item is matched case-insensitively against the library's name tables and
/// switches the matching entry on or off. Two lookup helpers translate between cipher suite names
/// and table indices using the same bound.
/// </summary>
public class SimpleSSLClientConfigurator
{
	/// <summary>
	/// Highest valid index into SSLCipherSuiteNames; loops run inclusively from 0, so they cover
	/// 242 entries.
	/// </summary>
	private const int LastCipherSuiteIndex = 241;

	private const int EllipticCurveCount = 30;

	/// <summary>
	/// A leading '-' disables, and a leading '+' or no sign enables; the sign is stripped before
	/// matching. Each enabled named suite gets a priority one below the previous one. For
	/// "+A,-B,C", A gets 10000, B is disabled with no priority, and C gets 9999, so earlier items
	/// rank higher.
	/// </summary>
	protected static void ApplyCipherSuites(SBSimpleSSL.TElCustomSimpleSSLClient client, string cipherSuites)
	{
		int itemIndex, suiteIndex;
		int priority = 10000;
		System.String[] items;
		// Commas become semicolons so either separator works with a single split.
		System.String item = SBStrUtils.__Global.StringReplace(cipherSuites, ",", ";");
		items = SBStrUtils.__Global.StringSplit(item, ';', true);
		if (items != null)
		{
			for (itemIndex = 0; itemIndex < items.Length; itemIndex++)
			{
				item = items[itemIndex];
				bool enable = true;
				if (item[sbx200hu.j()] == '-')
				{
					enable = false;
				}
				if (item[sbx200hu.j()] == '-' || item[sbx200hu.j()] == '+')
				{
					item = SBStrUtils.__Global.StringRemove(item, 0, 1);
				}
				// 'all' sets every suite from 0 to 241 but assigns no priority, and later items
				// can override single suites: "-all,+X" leaves only X enabled.
				if (item == "all")
				{
					for (suiteIndex = 0; suiteIndex <= LastCipherSuiteIndex; suiteIndex++)
					{
						client[(System.Int16)suiteIndex] = enable;
					}
				}
				// Only the first matching name is applied; an item naming no known suite changes
				// nothing.
				for (suiteIndex = 0; suiteIndex <= LastCipherSuiteIndex; suiteIndex++)
				{
					if (SBStrUtils.__Global.StringEquals(item, SBSSLConstants.__Global.SSLCipherSuiteNames[suiteIndex], true))
					{
						client[(System.Int16)suiteIndex] = enable;
						if (enable)
						{
							client.set_CipherSuitePriorities((System.Int16)suiteIndex, priority);
							priority--;
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the same sign and 'all' handling as ApplyCipherSuites, but curves carry no priority.
	/// </summary>
	protected static void ApplyEllipticCurves(SBSimpleSSL.TElCustomSimpleSSLClient client, string curves)
	{
		int itemIndex, curveIndex;
		System.String[] items;
		System.String item = SBStrUtils.__Global.StringReplace(curves, ",", ";");
		items = SBStrUtils.__Global.StringSplit(item, ';', true);
		if (items != null)
		{
			for (itemIndex = 0; itemIndex < items.Length; itemIndex++)
			{
				item = items[itemIndex];
				bool enable = true;
				if (item[sbx200hu.j()] == '-')
				{
					enable = false;
				}
				if (item[sbx200hu.j()] == '-' || item[sbx200hu.j()] == '+')
				{
					item = SBStrUtils.__Global.StringRemove(item, 0, 1);
				}
				if (item == "all")
				{
					for (curveIndex = 1; curveIndex <= EllipticCurveCount; curveIndex++)
					{
						client.set_ECCurves(curveIndex, enable);
					}
				}
				for (curveIndex = 1; curveIndex <= EllipticCurveCount; curveIndex++)
				{
					// Client curve numbers run from 1 to 30, so curve n is looked up at name index
					// n - 1.
					if (SBStrUtils.__Global.StringEquals(item, SBSSLConstants.__Global.SSLEllipticCurvesNames[curveIndex - 1], true))
					{
						client.set_ECCurves(curveIndex, enable);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each group is applied only when non-null; passing null leaves the client's current values
	/// for that group unchanged.
	/// </summary>
	public static void Configure(SBSimpleSSL.TElCustomSimpleSSLClient client, sbx200ae socketSettings, sbx200ad firewallSettings, sbx200af sslSettings)
	{
		if (socketSettings != null)
		{
			client.SocketTimeout = socketSettings.r();
			client.LocalAddress = socketSettings.s();
			client.LocalPort = socketSettings.t();
			client.IncomingSpeedLimit = socketSettings.u();
			client.OutgoingSpeedLimit = socketSettings.v();
			client.UseIPv6 = socketSettings.w();
		}
		if (firewallSettings != null)
		{
			// Both proxy modes are cleared whenever firewall settings are supplied, so
			// reconfiguring without a proxy type does not keep an earlier SOCKS or tunnel setup.
			client.UseSocks = false;
			client.UseWebTunneling = false;
			if (firewallSettings.ab() && firewallSettings.ad() != (int)sbx200ad.FirewallType.ftNone)
			{
				switch (firewallSettings.ad())
				{
					case (((int)sbx200ad.FirewallType.ftSocks4)):
					case (((int)sbx200ad.FirewallType.ftSocks5)):
						client.UseSocks = true;
						client.SocksUserCode = firewallSettings.s();
						client.SocksPassword = firewallSettings.t();
						client.SocksServer = firewallSettings.u();
						client.SocksPort = firewallSettings.v();
						client.SocksUseIPv6 = firewallSettings.ag();
						if (firewallSettings.aa() == (int)sbx200ad.FirewallAuthentication.atPlainText)
						{
							client.SocksAuthentication = SBSocket.TElSocksAuthentication.saNoAuthentication;
						}
						else if (firewallSettings.aa() == (int)sbx200ad.FirewallAuthentication.atBasic)
						{
							client.SocksAuthentication = SBSocket.TElSocksAuthentication.saUsercode;
						}
						else
						{
							sbx200hu.t("The specified authentication type is not supported by SOCKS");
						}
						// SOCKS4 and SOCKS5 share the address and credential setup; only the
						// version differs.
						if (firewallSettings.ad() == (int)sbx200ad.FirewallType.ftSocks4)
						{
							client.SocksVersion = SBSocket.TElSocksVersion.elSocks4;
						}
						else
						{
							client.SocksVersion = SBSocket.TElSocksVersion.elSocks5;
						}
						break;
					case (((int)sbx200ad.FirewallType.ftTunnelHTTPS)):
						client.UseWebTunneling = true;
						client.WebTunnelAddress = firewallSettings.u();
						client.WebTunnelPassword = firewallSettings.t();
						client.WebTunnelPort = firewallSettings.v();
						client.WebTunnelUserId = firewallSettings.s();
						client.WebTunnelRequestHeaders.Text = firewallSettings.w();
						client.WebTunnelResponseHeaders.Text = System.String.Empty;
						client.WebTunnelAuthentication = firewallSettings.x();
						break;
					default:
						break;
				}
			}
		}
		if (sslSettings != null)
		{
			client.Configure(sslSettings.v());
			client.Versions = sslSettings.w();
			client.UseSSLSessionResumption = sslSettings.ad();
			client.ForceResumeIfDestinationChanges = sslSettings.ag();
			client.UseExtendedMasterSecret = sslSettings.aq();
			client.SSLOptions = sslSettings.x();
			client.RenegotiationAttackPreventionMode = sslSettings.aa();
			client.AutoValidateCertificates = sslSettings.av();
			ApplyCipherSuites(client, sslSettings.ab());
			ApplyEllipticCurves(client, sslSettings.@as());
		}
	}

	/// <summary>
	/// An unknown name yields 0, the same result as a match on the first table entry.
	/// </summary>
	public static int GetCipherSuiteIndex(System.String name)
	{
		int suiteIndex;
		int result = 0;
		for (suiteIndex = 0; suiteIndex <= LastCipherSuiteIndex; suiteIndex++)
		{
			if (SBStrUtils.__Global.StringEquals(name, SBSSLConstants.__Global.SSLCipherSuiteNames[suiteIndex], true))
			{
				result = suiteIndex;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Negative indices and indices above 241 return an empty string instead of indexing the table.
	/// </summary>
	public static System.String GetCipherSuiteName(int suiteIndex)
	{
		System.String result;
		if (suiteIndex >= 0 && suiteIndex <= LastCipherSuiteIndex)
		{
			result = SBSSLConstants.__Global.SSLCipherSuiteNames[suiteIndex];
		}
		else
		{
			result = System.String.Empty;
		}
		return result;
	}
}
