/*
 * Decrypts the EncryptedData elements of an XML document and writes the changed document out.
 * Input comes from a file name, a stream or a byte buffer. Output goes to a file, a stream or an
 * in-memory buffer that get_DocumentOutMemory reads. For each element, Decrypt records its
 * parameters in the fields the getters expose and fills the key info lists. It then fires the
 * decryption-info event so a handler can supply keys, decrypts, and puts the plaintext in the
 * element's place. Open and Save load and write the working document, which exists only while
 * Decrypt runs.
 */
using System;
using System.IO;
using SBXMLSec;
using SBXMLCore;
using SBX509;

namespace ZalreNo
{

/// <summary>
///  Decrypts data from the EncryptedData element(s)
/// </summary>
[SBComponentInfo("XMLDecryptor", 1801, "")]
public class XMLDecryptor : TSBComponent
{
	/// <summary>
	/// Set by SetEvents only when the owner implements XMLDecryptorEvents; while it is null no
	/// events fire and no retry is possible.
	/// </summary>
	protected XMLDecryptorEvents FEvents;
	/// <summary>
	/// Created at the start of Decrypt and freed in its finally block, so it is null outside that
	/// call.
	/// </summary>
	protected TElXMLDOMDocument FXMLDocument;
	protected string FDocumentName;
	protected string FOutputDocumentName;
	protected Stream FDocumentStream;
	protected Stream FOutputDocumentStream;
	/// <summary>
	/// Used only when neither an input file name nor an input stream is set.
	/// </summary>
	protected byte[] FDocumentInMemory;
	/// <summary>
	/// Filled by Save only when neither an output file name nor an output stream is set, and reset
	/// to an empty buffer by each Decrypt.
	/// </summary>
	protected byte[] FDocumentOutMemory;
	protected string FKeyName;
	protected string FMimeType;
	protected bool FWriteBOM;
	protected string FTempPath;
	protected string FEncoding;
	protected byte[] FExternalData;
	protected string FIDAttribute;
	/// <summary>
	/// Owned list, freed in Dispose; set_Namespaces makes FNamespaces either this same list or
	/// null.
	/// </summary>
	protected TXMLNamespaceList FNamespaceStorage;
	protected TXMLNamespaceList FNamespaces;
	/// <summary>
	/// Holds the value Decrypt assigns from the encryption method URI; the GCM variants share the
	/// value of the matching CBC variant and set FUseGCM instead.
	/// </summary>
	protected int FEncryptionAlgorithm;
	protected short FEncryptedDataType;
	protected bool FUseGCM;
	protected bool FEncryptKey;
	protected short FKeyEncryptionType;
	protected short FKeyTransportMethod;
	protected short FKeyWrapMethod;
	protected byte[] FKeyData;
	protected byte[] FKeyEncryptionKeyData;
	/// <summary>
	/// Owned instance, filled in set_KeyDecryptionCertificate and freed in Dispose.
	/// </summary>
	protected TSBCertificate FKeyDecryptionCertificate;
	protected TXMLKeyInfoList FKeyDecryptionInfo;
	protected TSBCertificateList FKeyInfoCertificates;
	protected TSBExtraOptions FExtraOptions;

	protected void SetEvents(object AOwner)
	{
		if (AOwner is XMLDecryptorEvents)
			FEvents= AOwner as XMLDecryptorEvents;
	}

	/// <summary>
	/// Loads FXMLDocument, which must already exist. It uses the file name when one is set,
	/// otherwise the given stream, otherwise a temporary stream over FDocumentInMemory. Only that
	/// temporary stream is freed; a caller's stream stays open. Any failure, in a hook or in
	/// loading, is raised again wrapped with a load-failure message.
	/// </summary>
	protected void Open()
	{
		try
		{
			InvokeHook(0, "XMLDecryptor.BeforeOpenDocument.XMLDocument", FXMLDocument);
			if (!SysUtils.IsEmpty(FDocumentName))
				FXMLDocument.LoadFromFile(FDocumentName, FEncoding, true);
			else
			{
				Stream inSt;

				if (FDocumentStream == null)
					inSt= SBCommon.StreamFromBytes(FDocumentInMemory);
				else
					inSt= FDocumentStream;
				
				try
				{
					FXMLDocument.LoadFromStream(inSt, FEncoding, true);
				}
				finally
				{
					if (!ReferenceEquals(inSt, FDocumentStream))
					{
						object tempVar = inSt;
						SysUtils.ClearAndFree(ref tempVar);
					}
				}
			}
			InvokeHook(0, "XMLDecryptor.AfterLoadDocument.XMLDocument", FXMLDocument);
		}
		catch (Exception E)
		{
			SBCommon.RaiseWrapped(E, "Failed to load the file");
		}
	}
	
	/// <summary>
	/// Writes FXMLDocument with the chosen BOM setting and encoding. It writes to the output file
	/// name if one is set, else to the output stream, else to a memory stream whose bytes become
	/// FDocumentOutMemory. The memory stream is freed here; a caller's stream is not. Errors are
	/// wrapped as in Open.
	/// </summary>
	protected void Save()
	{
		try
		{
			InvokeHook(0, "XMLDecryptor.BeforeSaveDocument.XMLDocument", FXMLDocument);
			FXMLDocument.WriteBOM = FWriteBOM;
			if (!SysUtils.IsEmpty(FOutputDocumentName))
			{
              	FXMLDocument.SaveToFile(FOutputDocumentName, 0, FEncoding);
			}
			else
			{
				Stream outSt;
				
				if (FOutputDocumentStream == null)
					outSt= new MemoryStream();
				else
					outSt= FOutputDocumentStream;

				try
				{
					FXMLDocument.SaveToStream(outSt, 0, FEncoding);
					if (FOutputDocumentStream == null)
						FDocumentOutMemory= SBCommon.StreamToBytes(outSt);
				}
				finally
				{
					if (!ReferenceEquals(outSt, FOutputDocumentStream))
					{
						object tempVar = outSt;
						SysUtils.ClearAndFree(ref tempVar);
					}
				}
			}
		}
		catch (Exception E)
		{
			SBCommon.RaiseWrapped(E, "Failed to save the file");
		}
	}

    /// <summary>
    /// Refreshes both key info views for the current element. The identifier list comes from
    /// FromKeyInfo. The certificate list comes from each X509 data entry's certificate and
    /// certificate storage. Decrypt calls this before firing the event, so a handler can see what
    /// the element names.
    /// </summary>
    protected void FillKeyInfo(TElXMLKeyInfo KeyInfo)
    {
	    FKeyDecryptionInfo.FromKeyInfo(KeyInfo);
	    FKeyInfoCertificates.Clear();
        		
	    for (int I = 0; I < KeyInfo.Count; I++)
	    {
		    TElXMLKeyInfoItem Item= KeyInfo[I];
		    if (!(Item is TElXMLKeyInfoX509Data))
			    continue ;
		    
		    TElXMLKeyInfoX509Data X509Data = Item as TElXMLKeyInfoX509Data;
		    if (X509Data.Certificate is null == false)
		    {
			    SBCertificateUtils.AddToList(X509Data.Certificate, FKeyInfoCertificates, false, true);
		    }

		    if (X509Data.CertStorage is null == false)
		    {
			    SBCertificateUtils.AddToList(X509Data.CertStorage, FKeyInfoCertificates, false, true);
		    }
	    }
    }

	/// <summary>
	/// Returns the cancel flag for the current attempt. With no event sink the flag is true, so a
	/// failed decryption raises at once. Otherwise the flag starts true, and the handler may clear
	/// it through the array to ask for another attempt.
	/// </summary>
	protected bool InvokeDecryptionInfoNeeded()
	{
      bool[] skip;
      
	  if (FEvents == null)
		  return true;
      
	  skip= SysUtils.ToBool(true);
	  FEvents.FireDecryptionInfoNeeded(skip);
	  return SysUtils.FromBool(skip);
	}
	
	public string get_DocumentName()
	{
		string result= FDocumentName;
		return result;
	}
	
	public void set_DocumentName(string Value)
	{
		FDocumentName = Value;
	}
	
	public string get_OutputDocumentName()
	{
		string result= FOutputDocumentName;
		return result;
	}
	
	public void set_OutputDocumentName(string Value)
	{
		FOutputDocumentName = Value;
	}
	
	public Stream get_DocumentStream()
	{
		Stream result= this.FDocumentStream;
		return result;
	}

    public void set_DocumentStream(Stream Value)
	{
		this.FDocumentStream= Value;
	}

	public Stream get_OutputDocumentStream()
	{
		Stream result= FOutputDocumentStream;
		return result;

	}

	public void set_OutputDocumentStream(Stream Value)
	{
		FOutputDocumentStream = Value;
	}
	
	public byte[] get_DocumentInMemory()
	{
		byte[] result= FDocumentInMemory;
		return result;
	}
	
	/// <summary>
	/// Keeps the buffer returned by CloneBuffer, not the caller's reference.
	/// </summary>
	public void set_DocumentInMemory(byte[] Value)
	{
		FDocumentInMemory = SysUtils.CloneBuffer(Value);
	}
	
	public byte[] get_DocumentOutMemory()
	{
		byte[] result= FDocumentOutMemory;
		return result;
	}
	
	public string get_KeyName()
	{
		string result= FKeyName;
		return result;
	}
	
	public string get_MimeType()
	{
		string result= FMimeType;
		return result;
	}
	
	public bool get_WriteBOM()
	{
		bool result= FWriteBOM;
		return result;
	}
	
	public void set_WriteBOM(bool Value)
	{
		FWriteBOM = Value;
	}

	public string get_TempPath()
	{
		string result= FTempPath;
		return result;
	}
	
	public void set_TempPath(string Value)
	{
		FTempPath = Value;
	}

	public byte[] get_ExternalData()
	{
		byte[] result= FExternalData;
		return result;
	}

	public void set_ExternalData(byte[] Value)
	{
		FExternalData = SBArrayUtils.CloneArray(Value);
	}

	public string get_Encoding()
	{
		string result= FEncoding;
		return result;
	}

	public void set_Encoding(string Value)
	{
		FEncoding = Value;
	}
	
	public string get_IDAttribute()
	{
		string result= FIDAttribute;
		return result;
	}

	public void set_IDAttribute(string Value)
	{
		FIDAttribute = Value;
	}
	
	public TXMLNamespaceList get_Namespaces()
	{
		TXMLNamespaceList result= FNamespaces;
		return result;
	}
	
	/// <summary>
	/// A non-null value is assigned into the owned storage list, after which the getter returns
	/// that storage list and not the passed one. Null clears the storage and makes the getter
	/// return null; FindElementsByID in Decrypt always reads the storage list.
	/// </summary>
	public void set_Namespaces(TXMLNamespaceList Value)
	{
		if (!ReferenceEquals(Value, FNamespaces))
		{
			if (Value != null)
			{
				FNamespaceStorage.Assign(Value);
				FNamespaces= FNamespaceStorage;
			}
			else
			{
				FNamespaceStorage.Clear();
				FNamespaces= null;
			}
		}
	}

	/// <summary>
	/// Passes 0, 1 and 2 through and reads any other stored value as 0; Decrypt sets the field from
	/// each element.
	/// </summary>
	public int get_EncryptedDataType()
	{
		int result;
		switch (FEncryptedDataType)
		{
			case 0 :
				result = 0;
				break;
			case 1 :
				result = 1;
				break;
			case 2 :
				result = 2;
				break;
			default:
				result = 0;
				break;
		}
		return result;
	}

	public string get_EncryptionMethod()
	{
		string result= SBAlgorithmUtils.GetEncryptionMethodName(FEncryptionAlgorithm);
		return result;
	}
	
	public bool get_UseGCM()
	{
		bool result= FUseGCM;
		return result;
	}
	
	public bool get_EncryptKey()
	{
		bool result= FEncryptKey;
		return result;
	}

	/// <summary>
	/// Values other than 0 and 1 read as 0; Decrypt uses 0 to mean that a certificate decrypts the
	/// key.
	/// </summary>
	public int get_KeyEncryptionType()
	{
		int result;
		switch (FKeyEncryptionType)
		{
			case 0 :
				result = 0;
				break;
			case 1 :
				result = 1;
				break;
			default:
				result = 0;
				break;
		}
		return result;
	}
	
	/// <summary>
	/// Values other than 0 and 1 read as 0.
	/// </summary>
	public int get_KeyTransportMethod()
	{
		int result;
		switch (FKeyTransportMethod)
		{
			case 0 :
				result = 0;
				break;
			case 1 :
				result = 1;
				break;
			default:
				result = 0;
				break;
		}
		return result;
	}
	
	public string get_KeyWrapMethod()
	{
		string result= SBXMLTools.GetKeyWrapMethodName(FKeyWrapMethod);
		return result;
	}

	public TXMLKeyInfoList get_KeyDecryptionInfo()
	{
		TXMLKeyInfoList result= FKeyDecryptionInfo;
		return result;
	}

	public TSBCertificateList get_KeyInfoCertificates()
	{
		TSBCertificateList result= FKeyInfoCertificates;
		return result;
	}
	
	public byte[] get_KeyData()
	{
		byte[] result= FKeyData;
		return result;
	}
	
	public void set_KeyData(byte[] Value)
	{
		FKeyData = SBArrayUtils.CloneArray(Value);
	}
	
	public TSBCertificate get_KeyDecryptionCertificate()
	{
		TSBCertificate result= FKeyDecryptionCertificate;
		return result;
	}
	
	/// <summary>
	/// Frees the held certificate first, then, for a non-null value, builds a new instance and
	/// fills it through Clone on the given certificate's handle. The field therefore never holds
	/// the caller's object, and null simply leaves no certificate.
	/// </summary>
	public void set_KeyDecryptionCertificate(TSBCertificate Value)
	{
		if (ReferenceEquals(Value, FKeyDecryptionCertificate))
		return ;
		object A = FKeyDecryptionCertificate;
		SysUtils.ClearAndFree(ref A);
		FKeyDecryptionCertificate = (TSBCertificate)A;
		if (Value != null)
		{
			FKeyDecryptionCertificate= new TSBCertificate();
			Value.GetHandle().Clone(FKeyDecryptionCertificate.GetHandle(), true);
		}
	}
	
	public byte[] get_KeyEncryptionKeyData()
	{
		byte[] result= FKeyEncryptionKeyData;
		return result;
	}
	
	public void set_KeyEncryptionKeyData(byte[] Value)
	{
		FKeyEncryptionKeyData = SBArrayUtils.CloneArray(Value);
	}

	public TSBExtraOptions get_ExtraOptions()
	{
		TSBExtraOptions result= FExtraOptions;
		return result;
	}

	/// <summary>
	/// Serves KeyName, MimeType, WriteBOM and TempPath by name and hands any other name to the base
	/// class.
	/// </summary>
	protected override string get_StringProp(string Prop)
	{
		string result;
		if (SBStrUtils.__Global.StringEquals(Prop, "KeyName", true))
			result = CPStringToString(getKeyName());
		else
		if (SBStrUtils.__Global.StringEquals(Prop, "MimeType", true))
			result = CPStringToString(getMimeType());
		else
		if (SBStrUtils.__Global.StringEquals(Prop, "WriteBOM", true))
			result = BoolToStr(getWriteBOM());
		else
		if (SBStrUtils.__Global.StringEquals(Prop, "TempPath", true))
			result = CPStringToString(getTempPath());
		else
			result = base.get_StringProp(Prop);
		return result;
	}

	/// <summary>
	/// Only WriteBOM and TempPath can be set by name, and KeyName and MimeType stay read-only here.
	/// The current WriteBOM value is passed to StrToBool as its fallback.
	/// </summary>
	protected override void set_StringProp(string Prop, string Value)
	{
		if (SBStrUtils.__Global.StringEquals(Prop, "WriteBOM", true))
		{
			setWriteBOM(StrToBool(Value, getWriteBOM()));
		}
		else
		if (SBStrUtils.__Global.StringEquals(Prop, "TempPath", true))
		{
			setTempPath(StringToCPString(Value));
		}
		else
			base.set_StringProp(Prop, Value);
	}

	protected string getKeyName() { return get_KeyName(); }
	protected string getMimeType() { return get_MimeType(); }
	protected bool getWriteBOM() { return get_WriteBOM(); }
	protected void setWriteBOM(bool value) { set_WriteBOM(value); }
	protected string getTempPath() { return get_TempPath(); }
	protected void setTempPath(string value) { set_TempPath(value); }
	
	/// <summary>
	/// Sets the defaults: empty names and buffers, BOM on, no namespaces, no certificate and no
	/// document. The default algorithm value 28679 is the one Decrypt assigns for the aes256 URIs.
	/// </summary>
	public XMLDecryptor(object AOwner, object AContext) : base (AOwner, AContext)
	{
		SetEvents(AOwner);
		FDocumentName= "";
		FOutputDocumentName= "";
		FDocumentStream= null;
		FOutputDocumentStream= null;
		FExternalData= SysUtils.EmptyBuffer();
		FIDAttribute= "";
		FEncoding= "";
		FKeyName= "";
		FMimeType= "";
		FWriteBOM= true;
		FTempPath= "";
		FEncryptionAlgorithm= 28679;
		FUseGCM= false;
		FEncryptedDataType= 0;
		FEncryptKey= false;
		FKeyEncryptionType= 0;
		FKeyTransportMethod= 0;
		FKeyWrapMethod= 6;
		FKeyData= SysUtils.EmptyBuffer();
		FKeyEncryptionKeyData= SysUtils.EmptyBuffer();
		FKeyDecryptionCertificate= null;
		FNamespaceStorage= new TXMLNamespaceList();
		FNamespaces= null;
		FXMLDocument= null; 
		FKeyDecryptionInfo= new TXMLKeyInfoList();
		FKeyInfoCertificates= new TSBCertificateList();
		FExtraOptions= new TSBExtraOptions();
		SBRuntime.Instance().Initialize();
	}
	
	/// <summary>
	/// Frees each owned object and nulls its field. FNamespaces is not freed on its own because it
	/// is either FNamespaceStorage or null.
	/// </summary>
	public override void Dispose()
	{
		object tempVar = FKeyInfoCertificates;
		SysUtils.ClearAndFree(ref tempVar);
		FKeyInfoCertificates = (TSBCertificateList)tempVar;
		tempVar = FKeyDecryptionInfo;
		SysUtils.ClearAndFree(ref tempVar);
		FKeyDecryptionInfo = (TXMLKeyInfoList)tempVar;
		tempVar = FXMLDocument;
		SysUtils.ClearAndFree(ref tempVar);
		FXMLDocument = (TElXMLDOMDocument)tempVar;
		tempVar = FNamespaceStorage;
		SysUtils.ClearAndFree(ref tempVar);
		FNamespaceStorage = (TXMLNamespaceList)tempVar;
		tempVar = FKeyDecryptionCertificate;
		SysUtils.ClearAndFree(ref tempVar);
		FKeyDecryptionCertificate = (TSBCertificate)tempVar;
		tempVar = FExtraOptions;
		SysUtils.ClearAndFree(ref tempVar);
		FExtraOptions = (TSBExtraOptions)tempVar;
		base.Dispose();
	}
	
	/// <summary>
	/// Decrypts every matching element in turn, then saves the document only if it still has a root
	/// element. Anything that fails inside is raised, and no output is written.
	/// </summary>
	[SBMethodInfo("Decrypt")]
	public void Decrypt()
	  {
		TElXMLNodeSet NodeSet;
		TElXMLDOMNode Node;
		TElXMLDOMElement DecryptedParent;
		TElXMLKeyInfoSymmetricData KeyInfo, KeyEncryptionKeyInfo;
		TElXMLKeyInfoX509Data DataEncryptionKeyInfo;
		SBXMLEnc.TElXMLDecryptor Encryptor;
		string EncMethod;
		int R, I;
		bool Cancel;

		// Frees any document still held before a new one is created below.
		object tempVar = FXMLDocument;
		SysUtils.ClearAndFree(ref tempVar);
		FXMLDocument = (TElXMLDOMDocument)tempVar;

		// The checks run before loading. Decrypt fails when no input is set, when both a file name
		// and a stream are given for input or for output, or when the named input file does not
		// exist. A file name together with an in-memory buffer passes, and Open then reads the
		// file.
		if (SysUtils.IsEmpty(FDocumentName) && (FDocumentStream == null) &&
			((FDocumentInMemory == null) || (FDocumentInMemory.Length == 0)))
			SysUtils.RaiseError(1048578, 
				"Neither input filename nor an input stream have been provided");
			
		if (!SysUtils.IsEmpty(FDocumentName) && (FDocumentStream != null))
			SysUtils.RaiseError(1048578,
				"Either input filename or input stream should be specified, but not both");
			
		if (!SysUtils.IsEmpty(FDocumentName) && !File.Exists(FDocumentName))
			SysUtils.RaiseError(39845889,
				"The input file does not exist");

		if (!SysUtils.IsEmpty(FOutputDocumentName) && (FOutputDocumentStream != null))
			SysUtils.RaiseError(1048578, 
				"Either output filename or output stream should be specified, but not both");
			
		// Cleared so that file or stream output leaves no old bytes from an earlier call.
		FDocumentOutMemory = SysUtils.EmptyBuffer();
		NodeSet = null;
		FXMLDocument= new TElXMLDOMDocument();
		try
		{
		  Open();
		  
		  try
		  {
			// Without an ID attribute, XPath selects every xenc:EncryptedData element anywhere in
			// the document, with the prefix bound to the XML Encryption namespace. With an ID
			// attribute, elements are looked up by that attribute.
			if (SysUtils.IsEmpty(FIDAttribute))
			{
				TElXMLNamespaceMap map;
				map = new TElXMLNamespaceMap();
				try
				{
					map.AddNamespace("xenc", "http://www.w3.org/2001/04/xmlenc#");
					NodeSet = this.FXMLDocument.SelectNodes("//xenc:EncryptedData",
						map);
				}
				finally
				{
					tempVar = map;
					SysUtils.ClearAndFree(ref tempVar);
					map = (TElXMLNamespaceMap)tempVar;
				}
			}
		    else
			    NodeSet= SBXMLTools.FindElementsByID(FXMLDocument, FIDAttribute, FNamespaceStorage);

		    // A missing or empty node set raises, so Save never runs on a document that holds
		    // nothing to decrypt.
		    if (NodeSet is null || NodeSet.Count == 0)
			    SysUtils.RaiseError(39845896, "XML document contains no xenc:EncryptedData element");
			
		    // Elements are handled in node set order, each with its own decryptor. The fields
		    // below are overwritten for each element, so after Decrypt the getters describe the
		    // last element processed.
		    for (I = 0; I <= NodeSet.Count - 1; I++)
		    {
			    Node= NodeSet[I];
			    if (!(Node is TElXMLDOMElement))
			    continue ;

			    DecryptedParent= Node as TElXMLDOMElement;

                KeyInfo= null;
                KeyEncryptionKeyInfo= null;
			    DataEncryptionKeyInfo= null;
			    Encryptor= new SBXMLEnc.TElXMLDecryptor((SBBaseClasses.Component)null);
			    try
			    {

			      Encryptor.Load(DecryptedParent);

				    FExternalData = SysUtils.EmptyBuffer();
				    FEncryptedDataType = Encryptor.EncryptedDataType;
				    FKeyName = Encryptor.KeyName;
				    FMimeType = Encryptor.MimeType;

				    FEncryptKey= Encryptor.EncryptKey;
				    FKeyEncryptionType = Encryptor.KeyEncryptionType;
				    FKeyTransportMethod = Encryptor.KeyTransportMethod;
				    FKeyWrapMethod= Encryptor.KeyWrapMethod;

				    // Maps the EncryptionMethod URI to an algorithm value. For example, the
				    // aes256-gcm URI gives 28679, the same value as aes256-cbc, and also sets
				    // FUseGCM. Any URI not listed raises an unsupported-algorithm error.
				    EncMethod = Encryptor.EncryptedData.EncryptionMethod.Algorithm;
				    FUseGCM = false;
				    
				    if (EncMethod == "http://www.w3.org/2001/04/xmlenc#tripledes-cbc")
					    FEncryptionAlgorithm= 28675;
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmlenc#aes128-cbc")
					    FEncryptionAlgorithm = 28677;
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmlenc#aes192-cbc")
					    FEncryptionAlgorithm = 28678;
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmlenc#aes256-cbc")
					    FEncryptionAlgorithm = 28679;
				    else 
				    if (EncMethod == "http://www.w3.org/2009/xmlenc11#aes128-gcm")
				    {
					    FEncryptionAlgorithm = 28677;
					    FUseGCM = true;
				    }
				    else 
				    if (EncMethod == "http://www.w3.org/2009/xmlenc11#aes192-gcm")
				    {
					    FEncryptionAlgorithm = 28678;
					    FUseGCM = true;
				    }
				    else 
				    if (EncMethod == "http://www.w3.org/2009/xmlenc11#aes256-gcm")
				    {
					    FEncryptionAlgorithm = 28679;
					    FUseGCM = true;
				    }
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmlenc#des-cbc")
					    FEncryptionAlgorithm = 28674;
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmldsig-more#camellia128-cbc")
					    FEncryptionAlgorithm = 28697;
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmldsig-more#camellia192-cbc")
					    FEncryptionAlgorithm = 28698;
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmldsig-more#camellia256-cbc")
					    FEncryptionAlgorithm = 28699;
				    else 
				    if (EncMethod == "http://www.w3.org/2001/04/xmldsig-more#arcfour")
					    FEncryptionAlgorithm = 28673;
				    else 
				    if (EncMethod == "http://www.w3.org/2007/05/xmldsig-more#seed128-cbc")
					    FEncryptionAlgorithm = 28704;
				    else
					    SysUtils.RaiseError(39845895, "Unsupported encryption algorithm");

				    // With an encrypted key, the key info is taken from the EncryptedKey element
				    // rather than from EncryptedData itself.
				    if (FEncryptKey)
				    {
					    FillKeyInfo(Encryptor.EncryptedData.EncryptedKey.KeyInfo);
				    }
				    else
				    {
					    FillKeyInfo(Encryptor.EncryptedData.KeyInfo);
				    }

				    // Each pass fires the event first and only then reads the key fields. Values a
				    // handler sets through set_KeyData, set_KeyEncryptionKeyData or
				    // set_KeyDecryptionCertificate therefore apply to that pass. Key encryption
				    // type 0 uses the certificate, any other type uses the raw key encryption key
				    // bytes, and an unencrypted key uses FKeyData.
				    while (true)
				    {
					    Cancel= InvokeDecryptionInfoNeeded();
					    if (FEncryptKey)
					    {
						    if (FKeyEncryptionType == 0)
						    {
							    DataEncryptionKeyInfo = new TElXMLKeyInfoX509Data(true);
							    DataEncryptionKeyInfo.Certificate= new TElX509Certificate((SBBaseClasses.TSBComponentBase)null);
							    FKeyDecryptionCertificate.GetHandle().Clone(DataEncryptionKeyInfo.Certificate, true);
							    Encryptor.KeyEncryptionKeyData= DataEncryptionKeyInfo;
						    }
						    else
						    {
							    KeyEncryptionKeyInfo = new TElXMLKeyInfoSymmetricData(true);
							    KeyEncryptionKeyInfo.Key.Key = FKeyEncryptionKeyData;
							    Encryptor.KeyEncryptionKeyData= KeyEncryptionKeyInfo;
						    }
					    }
					    else
					    {
						    KeyInfo= new TElXMLKeyInfoSymmetricData(true);
						    KeyInfo.Key.Key= FKeyData;
						    Encryptor.KeyData = KeyInfo;
					    }

					    // A result of zero ends the loop. A nonzero result raises unless the
					    // handler cleared the cancel flag and the result is 34096 for an
					    // unencrypted key or 34128 for an encrypted one. In that case the event
					    // fires again.
					    R= Encryptor.Decrypt(FXMLDocument);
					
					    if (R == 0)
						    break ;

					    if (Cancel || !((!Encryptor.EncryptKey && (R == 34096))
						    || (Encryptor.EncryptKey && (R == 34128))))
						    SysUtils.RaiseError(R, "Failed to decrypt data");
				    }

				    // For type 2 the decrypted bytes go to the save-external-data event when there
				    // is a sink, and the EncryptedData element is removed with nothing in its
				    // place.
				    if (Encryptor.EncryptedDataType == 2)
				    {
					    if (FEvents != null)
						    FEvents.FireSaveExternalData(Encryptor.DecryptedData);
    				    
					    DecryptedParent.ParentNode.RemoveChild(DecryptedParent);
				    }
				    else if (Encryptor.DecryptedNode is null == false)
				    {
					    DecryptedParent.ParentNode.ReplaceChild(Encryptor.DecryptedNode, DecryptedParent);
					    Encryptor.DecryptedNode = null;
				    }
				    else if (Encryptor.EncryptedDataType == 1 && Encryptor.DecryptedNodeList != null)
				    {
					    TElXMLDOMNode ParentNode = DecryptedParent.ParentNode;

					    for (var i = 0; i < Encryptor.DecryptedNodeList.Length; i++)
					    {
						    ParentNode.InsertBefore(Encryptor.DecryptedNodeList[i].CloneNode(true), DecryptedParent);
					    }

					    ParentNode.RemoveChild(DecryptedParent);
				    }
			    }
			    finally
			    {
				    // We no longer need KeyInfo information.
				    tempVar = KeyInfo;
				    // Runs even when decryption raises, so the decryptor and the last key info
				    // objects are freed for each element.
				    SysUtils.ClearAndFree(ref tempVar);
				    KeyInfo = (TElXMLKeyInfoSymmetricData)tempVar;
				    tempVar = KeyEncryptionKeyInfo;
				    SysUtils.ClearAndFree(ref tempVar);
				    KeyEncryptionKeyInfo = (TElXMLKeyInfoSymmetricData)tempVar;
				    tempVar = DataEncryptionKeyInfo;
				    SysUtils.ClearAndFree(ref tempVar);
				    DataEncryptionKeyInfo = (TElXMLKeyInfoX509Data)tempVar;
				    tempVar = Encryptor;
				    SysUtils.ClearAndFree(ref tempVar);
				    Encryptor = (SBXMLEnc.TElXMLDecryptor)tempVar;
			    }
		    }
		  }
		  catch (EZalreNoError)
		  {
			// The library's own errors pass through unchanged; any other exception is raised again
			// wrapped with a decryption-failure message.
			throw;
		  }
		  catch (Exception E)
		  {
			SBCommon.RaiseWrapped(E, "Failed to decrypt data");
		  }
		  
		  // Saving is skipped when no root element is left after the replacements.
		  if (FXMLDocument.DocumentElement != null)
		    this.Save();
		}
		finally
		{
		  // The document is freed even after a successful save, so the output file, the stream or
		  // get_DocumentOutMemory carries the result, not the document.
		  tempVar = NodeSet;
		  SysUtils.ClearAndFree(ref tempVar);
		  NodeSet = (TElXMLNodeSet)tempVar;
		  tempVar = FXMLDocument;
		  SysUtils.ClearAndFree(ref tempVar);
		  FXMLDocument = (TElXMLDOMDocument)tempVar;
		}
	  }

}

}
