using System;
using SBConstants;
using SBTypes;
using SBUtils;
using SBCustomCertStorage;




using System.IO;

using ZalreNo;

namespace ZalreNo
{
/// <summary>
/// SSH terminal wrapper.
/// </summary>
/// <remarks>SSH terminal wrapper. Forwards its settings to the attached transport object.</remarks>
[sbx200ho("SSHTerm", 2384, "")]
public class SSHTermWrapper: sbx200ge
	{
	/// <summary>
	/// Describes a transport layer connection.
	/// </summary>
	/// <remarks>
	/// This field holds the attached transport object. All settings of this class are read from 
	/// and written to it; when no transport is attached, default values are returned.
	/// </remarks>
	public sbx200js Transport;

	/// <summary>
	/// Every getter returns a fixed default when no transport is attached: 0, an empty string,
	/// false, or the value from sbx200hu.g for bytes. Every setter does nothing in that case.
	/// </summary>
	public int GetIntSetting1() 
		{
		int result;
		if (Transport != null)
			result = Transport.ba();
		else
			result = 0;
		return result;
		}


	public void SetIntSetting1(int value) 
		{
		if (Transport != null)
			Transport.bb(value);
		}

	public int GetIntSetting2() 
		{
		int result;
		if (Transport != null)
			result = Transport.bc();
		else
			result = 0;
		return result;
		}


	public void SetIntSetting2(int value) 
		{
		if (Transport != null)
			Transport.bd(value);
		}

	public int GetIntSetting3() 
		{
		int result;
		if (Transport != null)
			result = Transport.be();
		else
			result = 0;
		return result;
		}


	public void SetIntSetting3(int value) 
		{
		if (Transport != null)
			Transport.bf(value);
		}

	public int GetIntSetting4() 
		{
		int result;
		if (Transport != null)
			result = Transport.bg();
		else
			result = 0;
		return result;
		}


	public void SetIntSetting4(int value) 
		{
		if (Transport != null)
			Transport.bh(value);
		}

	public string GetStringSetting1() 
		{
		string result;
		if (Transport != null)
			result = Transport.bi();
		else
			result = "";
		return result;
		}


	public void SetStringSetting1(string value) 
		{
		if (Transport != null)
			Transport.bj(value);
		}

	public string GetStringSetting2() 
		{
		string result;
		if (Transport != null)
			result = Transport.bk();
		else
			result = "";
		return result;
		}


	public void SetStringSetting2(string value) 
		{
		if (Transport != null)
			Transport.bl(value);
		}

	public string GetStringSetting3() 
		{
		string result;
		if (Transport != null)
			result = Transport.bm();
		else
			result = "";
		return result;
		}


	public void SetStringSetting3(string value) 
		{
		if (Transport != null)
			Transport.bn(value);
		}

	public bool GetBoolSetting() 
		{
		bool result;
		if (Transport != null)
			result = Transport.bo();
		else
			result = false;
		return result;
		}


	public void SetBoolSetting(bool value) 
		{
		if (Transport != null)
			Transport.bp(value);
		}

	public byte[] GetBytesSetting() 
		{
		byte[] result;
		if (Transport != null)
			result = Transport.bq();
		else
			result = sbx200hu.g();
		return result;
		}


	public void SetBytesSetting(byte[] value) 
		{
		if (Transport != null)
			Transport.br(value);
		}

	/// <summary>
	/// Creates an instance of the class.
	/// </summary>
	/// <remarks>
	/// Creates an instance of the class with no transport attached.
	/// </remarks>
	public SSHTermWrapper() : base()
		{
		Transport = null;
		}


	/// <summary>
	/// Destroys an instance of the class.
	/// </summary>
	/// <remarks>
	/// Releases the reference to the attached transport.
	/// </remarks>
    public override void a9()
		{
		Transport = null;
		base.a9();
		}


	public void Attach(object transport) 
		{
		// Any earlier transport is dropped first. If the new object is not an sbx200js, the
		// wrapper is left with no transport rather than keeping the old one.
		SSHTermWrapper self = this;
		self.Detach();
		if (transport is sbx200js)
			Transport = (sbx200js)transport;
		}

	public void Detach() 
		{
		if (Transport != null)
			Transport = null;
		}
	}

/// <summary>
/// SSH key manager.
/// </summary>
/// <remarks>SSH key manager. Use this class to generate SSH keys and manipulate them.</remarks>
[sbx200hn("SSHKeyManager", 1538, "")]
public class SSHKeyManagerImpl: sbx200hz
	{
	protected sbx200ev key;
	protected sbx200v certificateHolder;
	protected sbx200v certificate;
	protected sbx200ba cryptoKeyHolder;
	protected sbx200ba cryptoKey;
	protected string tempPath;

	/// <summary>
	/// Provides a key container to process with.
	/// </summary>
	/// <remarks>
	/// Provides a key container to process with.
	/// </remarks>
	public sbx200ev GetKey() 
		{
		sbx200ev result = key;
		return result;
		}


	/// <summary>
	/// Provides a key container to process with.
	/// </summary>
	/// <remarks>
	/// Provides a key container to process with. Assigning null releases the current key; 
	/// otherwise the assigned key is copied.
	/// </remarks>
	public void SetKey(sbx200ev value) 
		{
		// Null releases the container through sbx200hu.a. A non-null value is copied into an
		// existing or new container rather than stored by reference.
		if (value == null)
			{
			if (key != null)
				{
				object temp = key;
				sbx200hu.a(ref temp);
				key = (sbx200ev)temp;
				}
			}
		else
			{
			if (key == null)
				key = new sbx200ev();
			key.g(value);
			}
		}

	/// <summary>
	/// Provides the temporary path setting.
	/// </summary>
	/// <remarks>
	/// Returns the value of the TempPath configuration setting.
	/// </remarks>
	public string GetTempPath() 
		{
		string result = tempPath;
		return result;
		}


	/// <summary>
	/// Provides the temporary path setting.
	/// </summary>
	/// <remarks>
	/// Assigns the value of the TempPath configuration setting.
	/// </remarks>
	public void SetTempPath(string value) 
		{
		tempPath = value;
		}


	/// <summary>
	/// Provides an X.509 certificate container that holds a public key to process with.
	/// </summary>
	/// <remarks>
	/// Provides an X.509 certificate container that holds a public key to process with. Use this property 
	/// to assign an X.509 certificate container that holds the public key for which the procedure should 
	/// be performed.
	/// </remarks>
	public sbx200v GetCertificate() 
		{
		sbx200v result = certificate;
		return result;
		}


	/// <summary>
	/// Provides an X.509 certificate container that holds a public key to process with.
	/// </summary>
	/// <remarks>
	/// Provides an X.509 certificate container that holds a public key to process with. Use this property 
	/// to assign an X.509 certificate container that holds the public key for which the procedure should 
	/// be performed.
	/// </remarks>
	public void SetCertificate(sbx200v value) 
		{
		// Assigning the holder itself is skipped, which avoids copying the holder onto itself. Any
		// other value is copied into the holder, so later changes to the caller's object do not
		// reach this manager.
		if (value != certificate)
			{
			if (value != null)
				{
				certificateHolder.g(value);
				certificate = certificateHolder;
				}
			else
				certificate = null;
			}
		}

	/// <summary>
	/// Provides a crypto key container to process with.
	/// </summary>
	/// <remarks>
	/// Provides a crypto key container to process with. Use this property 
	/// to assign a crypto key container that holds the key for which the procedure should 
	/// be performed.
	/// </remarks>
	public sbx200ba GetCryptoKey() 
		{
		sbx200ba result = cryptoKey;
		return result;
		}


	/// <summary>
	/// Provides a crypto key container to process with.
	/// </summary>
	/// <remarks>
	/// Provides a crypto key container to process with. Use this property 
	/// to assign a crypto key container that holds the key for which the procedure should 
	/// be performed.
	/// </remarks>
	public void SetCryptoKey(sbx200ba value) 
		{
		// Same copy-into-holder rule as SetCertificate. The crypto key exposed by GetCryptoKey is
		// always the holder or null.
		if (value != cryptoKey)
			{
			if (value != null)
				{
				cryptoKeyHolder.g(value);
				cryptoKey = cryptoKeyHolder;
				}
			else
				cryptoKey = null;
			}
		}

	/// <summary>
	/// Gets a configuration setting.
	/// </summary>
	/// <remarks>
	/// Handles the TempPath setting and passes all others to the base class.
	/// </remarks>
	protected override string a7(string A_0) 
		{
		SSHKeyManagerImpl self = this;
		string result;
		// Setting names are matched case-insensitively. The stored path passes through bl on read,
		// and incoming text through bm on write.
		if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true))
			result = self.bl(self.GetTempPathAccessor());
		else
			result = base.a7(A_0);
		return result;
		}


	/// <summary>
	/// Sets a configuration setting.
	/// </summary>
	/// <remarks>
	/// Handles the TempPath setting and passes all others to the base class.
	/// </remarks>
	protected override void a8(string A_0, string A_1) 
		{
		SSHKeyManagerImpl self = this;
		if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true))
			self.SetTempPathAccessor(self.bm(A_1));
		else
			base.a8(A_0, A_1);
		}


	[System.Runtime.CompilerServices.SpecialName]
	protected string GetTempPathAccessor() 
		{
		SSHKeyManagerImpl self = this;
		return self.GetTempPath();
		}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetTempPathAccessor(string value) 
		{
		SSHKeyManagerImpl self = this;
		self.SetTempPath(value);
		}

	/// <summary>
	/// Initializes an instance of the <see cref="SSHKeyManagerImpl">SSHKeyManager</see> class.
	/// </summary>
	/// <remarks>
	/// Creates an instance of the class and its certificate and crypto key holders.
	/// </remarks>
	public SSHKeyManagerImpl(object owner, object context) : base(owner, context)
		{
		// The holders exist for the whole life of the object. The public certificate and crypto
		// key stay null until a value is assigned or exported.
		certificateHolder = new sbx200v();
		certificate = null;
		cryptoKeyHolder = new sbx200ba();
		cryptoKey = null;
		key = null;
		}

	/// <summary>
	/// Deinitializes an instance of the <see cref="SSHKeyManagerImpl">SSHKeyManager</see> class.
	/// </summary>
	/// <remarks>
	/// Deinitializes an instance of the class and all associated storage objects.
	/// </remarks>
	public override void a9()
		{
		// The key may be null here. The two holders are created in the constructor and released
		// here together with the key, before the base class cleans up.
		object temp = key;
		sbx200hu.a(ref temp);
		key = (sbx200ev)temp;
		temp = cryptoKeyHolder;
		sbx200hu.a(ref temp);
		cryptoKeyHolder = (sbx200ba)temp;
		temp = certificateHolder;
		sbx200hu.a(ref temp);
		certificateHolder = (sbx200v)temp;
		base.a9();
		}


	/// <summary>
	/// Exports a key to a byte array.
	/// </summary>
	/// <remarks>
	/// This method exports a key of the defined type to a byte array.
	/// </remarks>
	/// <param name="keyType">Defines export key type.</param>
	/// <param name="passphrase">Key passphrase for private key protection. Pass an empty string if there should be no passphrase.</param>
	/// <returns>An exported key.</returns>
	[sbx200hr("ExportBytes")]
	public byte[] ExportBytes([sbx200ht("SSHKeyType")] int keyType, string passphrase)
		{
		if (key == null)
			sbx200hu.b(1048578, "No key provided");
		int len;
		byte[] __key = default(byte[]);
		int kind = keyType;
		switch (kind)
			{
			case 0:
				if (!key.ba())
					sbx200hu.b(34603009, "No SSH private key");
				len = 0;
				// The save runs twice. The first call starts with len at zero and no buffer, and
				// the len it leaves sizes the buffer for the second call. The result is then cut
				// to the final len, so the returned array holds only the written bytes.
				key.bmr.SavePrivateKey(ref __key, ref len, passphrase);
				__key = sbx200hu.a(__key, len);
				key.bmr.SavePrivateKey(ref __key, ref len, passphrase);
				__key = sbx200hu.a(__key, len);
				break;
			case 1:
				if (!key.bb())
					sbx200hu.b(34603009, "No SSH public key");
				len = 0;
				// Same two-pass sizing as the private branch. Public keys are always written with
				// CRLF line endings, whatever the platform.
				key.bmr.SavePublicKey(ref __key, ref len, SBTypes.TSBEOLMarker.emCRLF);
				__key = sbx200hu.a(__key, len);
				key.bmr.SavePublicKey(ref __key, ref len, SBTypes.TSBEOLMarker.emCRLF);
				__key = sbx200hu.a(__key, len);
				break;
			default:
				sbx200hu.b(1048577, "Unsupported key type");
				break;
			}
		return __key;
		}


	/// <summary>
	/// Exports a key to a file.
	/// </summary>
	/// <remarks>
	/// This method exports a key of the defined type to a file.
	/// </remarks>
	/// <param name="keyType">Defines export key type.</param>
	/// <param name="path">Path to a file to export a key to.</param>
	/// <param name="passphrase">Key passphrase for private key protection. Pass an empty string if there should be no passphrase.</param>
	[sbx200hr("ExportToFile")]
	public void ExportToFile([sbx200ht("SSHKeyType")] int keyType, string path, string passphrase)
		{
		if (key == null)
			sbx200hu.b(1048578, "No key provided");
		int kind = keyType;
		switch (kind)
			{
			case 0:
				if (key.ba())
					key.bmr.SavePrivateKey(path, passphrase);
				else
					sbx200hu.b(34603009, "No SSH private key");
				break;
			case 1:
				if (key.bb())
					key.bmr.SavePublicKey(path, SBTypes.TSBEOLMarker.emCRLF);
				else
					sbx200hu.b(34603009, "No SSH public key");
				break;
			default:
				sbx200hu.b(1048577, "Unsupported key type");
				break;
			}
		}


	/// <summary>
	/// Exports a key to a stream.
	/// </summary>
	/// <remarks>
	/// This method exports a key of the defined type to a stream.
	/// </remarks>
	/// <param name="keyType">Defines export key type.</param>
	/// <param name="stream">Stream to export a key to.</param>
	/// <param name="passphrase">Key passphrase for private key protection. Pass an empty string if there should be no passphrase.</param>
	[sbx200hr("ExportToStream")]
	public void ExportToStream([sbx200ht("SSHKeyType")] int keyType, System.IO.Stream stream, string passphrase)
		{
		if (key == null)
			sbx200hu.b(1048578, "No key provided");
		System.IO.Stream __stream;
		int kind = keyType;
		switch (kind)
			{
			case 0:
				if (!key.ba())
					sbx200hu.b(34603009, "No SSH private key");
				__stream = stream;
				key.bmr.SavePrivateKey(__stream, passphrase);
				break;
			case 1:
				if (!key.bb())
					sbx200hu.b(34603009, "No SSH public key");
				__stream = stream;
				key.bmr.SavePublicKey(__stream, SBTypes.TSBEOLMarker.emCRLF);
				break;
			default:
				sbx200hu.b(1048577, "Unsupported key type");
				break;
			}
		}


	/// <summary>
	/// Imports a key from a byte array.
	/// </summary>
	/// <remarks>
	/// This method imports a key from a byte array. Exception will be raised if the incoming data cannot be parsed.
	/// </remarks>
	/// <param name="data">Data to import the key from.</param>
	/// <param name="passphrase">Key passphrase for private key protection. Pass an empty string if there should be no passphrase.</param>
	[sbx200hr("ImportBytes")]
	public void ImportBytes(byte[] data, string passphrase)
		{
		int ret;
		bool imported = false;
		if (key == null)
			key = new sbx200ev();
		try
			{
			// The private form is tried first, and any exception here is swallowed on purpose. A
			// failed private parse only sends the data on to the public-key attempt. A null array
			// is passed with length 0, not dereferenced.
			ret = key.bmr.LoadPrivateKey(data, (data != null ? data.Length : 0), passphrase);
			if (ret == 0)
				imported = true;
			}
		catch (System.Exception)
			{
			}

		// Only when both forms fail is an error raised. The key container is released first, so
		// after a failed import GetKey no longer returns the previous or partly loaded key.
		if (!imported)
			{
			try
				{
				// A nonzero status is turned into an exception here. The catch below then handles
				// it the same way as a parser exception, by releasing the key and rethrowing as
				// "Failed to load key".
				ret = key.bmr.LoadPublicKey(data, (data != null ? data.Length : 0));
				if (ret != 0)
					sbx200hu.b(ret, "Failed to load key");
				}
			catch (System.Exception ex)
				{
				object temp = key;
				sbx200hu.a(ref temp);
				key = (sbx200ev)temp;
				sbx200h1.a(ex, "Failed to load key");
				}
			}
		}


	/// <summary>
	/// Imports a key from a file.
	/// </summary>
	/// <remarks>
	/// This method imports a key from a file. Exception will be raised if the incoming data cannot be parsed.
	/// </remarks>
	/// <param name="path">Path to a file to import the key from.</param>
	/// <param name="passphrase">Key passphrase for private key protection. Pass an empty string if there should be no passphrase.</param>
	[sbx200hr("ImportFromFile")]
	public void ImportFromFile(string path, string passphrase)
		{
		int ret;
		bool imported = false;
		if (key == null)
			key = new sbx200ev();
		try
			{
			// Same order as ImportBytes: private first with errors ignored, then public.
			ret = key.bmr.LoadPrivateKey(path, passphrase);
			if (ret == 0)
				imported = true;
			}
		catch (System.Exception)
			{
			}

		if (!imported)
			{
			try
				{
				ret = key.bmr.LoadPublicKey(path);
				if (ret != 0)
					sbx200hu.b(ret, "Failed to load key");
				}
			catch (System.Exception ex)
				{
				object temp = key;
				sbx200hu.a(ref temp);
				key = (sbx200ev)temp;
				sbx200h1.a(ex, "Failed to load key");
				}
			}
		}


	/// <summary>
	/// Imports a key from a stream.
	/// </summary>
	/// <remarks>
	/// This method imports a key from a stream. Exception will be raised if the incoming data cannot be parsed.
	/// </remarks>
	/// <param name="stream">Stream to import the key from.</param>
	/// <param name="passphrase">Key passphrase for private key protection. Pass an empty string if there should be no passphrase.</param>
	[sbx200hr("ImportFromStream")]
	public void ImportFromStream(System.IO.Stream stream, string passphrase)
		{
		int ret;
		bool imported = false;
		if (key == null)
			key = new sbx200ev();
		System.IO.Stream __stream = stream;
		try
			{
			// The stream is rewound before each attempt because the private-key attempt may
			// already have read part of it. The stream must therefore support seeking. Reading
			// always starts at offset 0, not at the caller's current position.
			SBStreams.__Global.SetStreamPosition(__stream, 0L);
			ret = key.bmr.LoadPrivateKey(__stream, passphrase);
			if (ret == 0)
				imported = true;
			}
		catch (System.Exception)
			{
			}

		if (!imported)
			{
			try
				{
				SBStreams.__Global.SetStreamPosition(__stream, 0L);
				ret = key.bmr.LoadPublicKey(__stream);
				if (ret != 0)
					sbx200hu.b(ret, "Failed to load key");
				}
			catch (System.Exception ex)
				{
				object temp = key;
				sbx200hu.a(ref temp);
				key = (sbx200ev)temp;
				sbx200h1.a(ex, "Failed to load key");
				}
			}
		}


	/// <summary>
	/// Exports the key's X.509 certificate.
	/// </summary>
	/// <remarks>
	/// This method copies the certificate attached to the current key into the certificate container. 
	/// Exception will be raised if the key has no certificate.
	/// </remarks>
	public void ExportToCertificate()
		{
		if (key == null)
			sbx200hu.b(1048578, "No key provided");
		if (key.bc().Certificate == null)
			sbx200hu.b(1048578, "No key certificate has been provided");
		// The certificate is copied into the holder owned by this manager, and the public
		// certificate reference then points to that holder.
		certificateHolder.a(key.bc().Certificate);
		certificate = certificateHolder;
		}


	/// <summary>
	/// Exports the key's crypto key material.
	/// </summary>
	/// <remarks>
	/// This method copies the key material of the current key, or of its certificate, into the crypto key container. 
	/// Exception will be raised if no key material is available.
	/// </remarks>
	public void ExportToCryptoKey()
		{
		if (key == null)
			sbx200hu.b(1048578, "No key provided");
		// The key's own material takes priority. The certificate's key material is used only when
		// the key has none.
		if (key.bc().KeyMaterial != null)
			{
			cryptoKeyHolder.a((SBCustomCrypto.TElKeyMaterial)(key.bc().KeyMaterial));
			cryptoKey = cryptoKeyHolder;
			}
		else
			if ((key.bc().Certificate != null) && (!(key.bc().Certificate.KeyMaterial == null)))
			{
			cryptoKeyHolder.a((SBCustomCrypto.TElKeyMaterial)(key.bc().Certificate.KeyMaterial));
			cryptoKey = cryptoKeyHolder;
			}
		else
			sbx200hu.b(1048578, "No key crypto key has been provided");
		}


	/// <summary>
	/// Generates a new key.
	/// </summary>
	/// <remarks>
	/// Generates a new key according to the given key attributes.
	/// </remarks>
	/// <param name="keyAlgorithm">Key generation algorithm.</param>
	/// <param name="scheme">Key generation parameters. Meaning depends on the selected algorithm.</param>
	/// <param name="identity">New key identity.</param>
	/// <param name="bits">Size of a new key.</param>
	public void Generate(string keyAlgorithm, string scheme, string identity, int bits)
		{
		// 65535 is the value this lookup returns for an algorithm name it does not recognise. The
		// check runs before any key container is created, so an unknown name leaves the current
		// key untouched.
		int keyAlg = sbx200jk.b(keyAlgorithm);
		if (keyAlg == 65535)
			sbx200hu.b(1048577, "Unsupported key algorithm");
		if (key == null)
			key = new sbx200ev();
		// The scheme is parsed for every algorithm but only used by the branches that take a
		// curve. A result of 32767 means no recognised curve.
		int curve = sbx200jk.a(scheme);
		switch (keyAlg)
			{
			case 0:
			case 1:
				try
					{
					key.bmr.Generate(keyAlg, bits);
					}
				catch (System.Exception ex)
					{
					// A failed generation releases the whole key container, so the caller never
					// keeps a half-generated key.
					object temp = key;
					sbx200hu.a(ref temp);
					key = (sbx200ev)temp;
					sbx200h1.a(ex, "Failed to generate key");
					}
				break;
			case 2:
				// An empty scheme is allowed here and falls back to size-based generation with
				// bits. A non-empty scheme that names no known curve is rejected before generation
				// starts.
				if (!SBStrUtils.__Global.StringIsEmpty(scheme) && (curve == 32767))
					sbx200hu.b(1048577, "Unsupported curve");
				try
					{
					if (curve == 32767)
						{
						key.bmr.Generate(keyAlg, bits);
						}
					else
						{
						key.bmr.GenerateEC(curve);
						}
					}
				catch (System.Exception ex)
					{
					object temp = key;
					sbx200hu.a(ref temp);
					key = (sbx200ev)temp;
					sbx200h1.a(ex, "Failed to generate key");
					}
				break;
			case 3:
				// This algorithm has no size-based form, so a curve is required, and only the
				// curve values 12 and 13 are accepted.
				if (SBStrUtils.__Global.StringIsEmpty(scheme))
					sbx200hu.b(1048577, "Curve is not set");
				if ((curve != 12) && (curve != 13))
					sbx200hu.b(1048577, "Unsupported curve");
				try
					{
					key.bmr.GenerateEdDSA(curve);
					}
				catch (System.Exception ex)
					{
					object temp = key;
					sbx200hu.a(ref temp);
					key = (sbx200ev)temp;
					sbx200h1.a(ex, "Failed to generate key");
					}
				break;
			}
		}


	/// <summary>
	/// Perform a key-binary parameter inquiry.
	/// </summary>
	/// <remarks>
	/// No binary parameters are supported; this method always raises an exception.
	/// </remarks>
	/// <param name="name">Attribute to query.</param>
	/// <returns>A byte value containing the requested key parameter.</returns>
	public byte[] GetKeyBinaryParam(string name)
		{
		// The exception is raised before any value is produced, so the default return is never
		// reached by a caller.
		sbx200hu.b(1048580, "Unsupported key parameter");
		byte[] __result = default(byte[]);
		return __result;
		}


	/// <summary>
	/// Perform a key-string parameter inquiry.
	/// </summary>
	/// <remarks>
	/// This method is used to get additional information about the key. Supported attributes:
	/// 
	/// <ul>Headers. Get escaped public key headers.</ul>
	/// </remarks>
	/// <param name="name">Attribute to query.</param>
	/// <returns>A value containing the requested key parameter.</returns>
	public string GetKeyStrParam(string name)
		{
		SSHKeyManagerImpl self = this;
		if (key == null)
			sbx200hu.b(1048578, "No key provided");
		string __result = default(string);
		// Only "Headers" is recognised, case-insensitively. The header text passes through bl on
		// read and bm on write.
		if (SBStrUtils.__Global.StringEquals(name, "Headers", true))
			__result = self.bl(key.bmr.Headers.Text);
		else
			sbx200hu.b(1048580, "Unsupported key parameter");
		return __result;
		}


	/// <summary>
	/// Perform a key-binary parameter change.
	/// </summary>
	/// <remarks>
	/// No binary parameters are supported; this method always raises an exception.
	/// </remarks>
	/// <param name="name">Attribute to change.</param>
	/// <param name="value">Value of the attribute.</param>
	public void SetKeyBinaryParam(string name, byte[] value)
		{
		sbx200hu.b(1048580, "Unsupported key parameter");
		}


	/// <summary>
	/// Perform a key-string parameter change.
	/// </summary>
	/// <remarks>
	/// This method is used to set additional information about the key. Supported attributes:
	/// 
	/// <ul>Headers. Set escaped public key headers.</ul>
	/// </remarks>
	/// <param name="name">Attribute to change.</param>
	/// <param name="value">Value of the attribute.</param>
	public void SetKeyStrParam(string name, string value)
		{
		SSHKeyManagerImpl self = this;
		if (key == null)
			sbx200hu.b(1048578, "No key provided");
		if (SBStrUtils.__Global.StringEquals(name, "Headers", true))
			key.bmr.Headers.Text = self.bm(value);
		else
			sbx200hu.b(1048580, "Unsupported key parameter");
		}


	/// <summary>
	/// Imports a public key from a certificate.
	/// </summary>
	/// <remarks>
	/// Call this method to import a public key from an X.509 certificate.
	/// </remarks>
	public void ImportFromCertificate()
		{
		// Both a missing certificate container and a container without content count as "no
		// certificate". The key container is only created after this check passes.
		if ((certificate != null ? certificate.bj() == null : true))
			sbx200hu.b(1048578, "No certificate provided");
		if (key == null)
			key = new sbx200ev();
		key.bmr.Import(certificate.bj());
		}


	/// <summary>
	/// Imports a key from a crypto key material.
	/// </summary>
	/// <remarks>
	/// Call this method to import a key from either a public or private portion of an asymmetric crypto key.
	/// </remarks>
	public void ImportFromCryptoKey()
		{
		int keyType = 0;
		// The private part is checked before the public part. A key that has both is imported as
		// private (type 2), and one with only a public part as type 1.
		if ((cryptoKey != null) && (!(cryptoKey.x() == null)))
			{
			if (cryptoKey.u())
				keyType = 2;
			else
				if (cryptoKey.t())
				keyType = 1;
			else
				sbx200hu.b(1048578, "Invalid key type");
			if (key == null)
				key = new sbx200ev();
			sbx200a9 __privkey = new sbx200a9(null, null);
			try
				{
				__privkey.b(cryptoKey);
				byte[] keyData;
				// The crypto key is re-encoded with format 3 and the chosen type, then parsed back
				// with the SSH loaders. The private form is loaded with an empty passphrase
				// because this intermediate encoding is not protected.
				keyData = __privkey.a(3, keyType);
				int res = 0;
				try
					{
					if (cryptoKey.u())
						res = key.bmr.LoadPrivateKey(keyData, (keyData != null ? keyData.Length : 0), "");
					else
						res = key.bmr.LoadPublicKey(keyData, (keyData != null ? keyData.Length : 0));
					}
				catch (System.Exception ex)
					{
					// An exception from the loader releases the key container and is rethrown as
					// "Failed to import key".
					object temp = key;
					sbx200hu.a(ref temp);
					key = (sbx200ev)temp;
					sbx200h1.a(ex, "Failed to import key");
					}

				if (res != 0)
					sbx200hu.b(1048578, "Invalid key");
				}
			finally
				{
				// The temporary converter is released in every case, including when the loader
				// throws.
				object temp = __privkey;
				sbx200hu.a(ref temp);
				__privkey = (sbx200a9)temp;
				}
			}
		else
			sbx200hu.b(1048578, "No key provided");
		}


	/// <summary>
	/// Returns the current key container.
	/// </summary>
	/// <remarks>
	/// Returns the same key container as <see cref="GetKey">GetKey</see>.
	/// </remarks>
	[System.Runtime.CompilerServices.SpecialName]
	public sbx200ev GetKeyProperty() 
		{
		SSHKeyManagerImpl self = this;
		return self.GetKey();
		}
	}

}
