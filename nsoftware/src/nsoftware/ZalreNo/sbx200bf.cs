using SBCustomCertStorage;
using SBDC;
using SBDCCMS;
using SBDCPKI;
using SBDCServer;
using SBDCXMLEnc;
using SBEncoding;
using SBPKCS11Base;
using SBPKCS11CertStorage;
using SBRDN;
using SBStringList;
using SBStrUtils;
using SBUtils;
using SBWinCertStorage;
using SBX509;
using System;
using System.IO;
using System.Security.Cryptography;
using SBBaseClasses;
using SBCryptoProv;
using SBCryptoProvPKCS11;




#pragma warning disable 4014
namespace nsoftware.ZalreNo
{
#if !NETSTANDARD2_1 && !NETFRAMEWORK
using nsoftware.Async;
#endif

public class sbx200bf : sbx200hz
{
   protected TElDCStandardServer acq;
   protected TElDCServerPKCS1RequestSignatureHandler acr;
   protected TElDCServerPSKRequestSignatureHandler acs;
   protected TElDCX509SignOperationHandler act;
   protected TElDCCMSSignOperationHandler acu;
   protected sbx200aa acv;
   protected TElDCServerRequest acw;
   protected TElCustomCertStorage acx;
   protected TElCustomCertStorage acy;
   protected bool acz;
   protected int k;
   protected TElPKCS11CryptoProvider l;
   protected string ada;
   protected string adb;
   protected sbx200be adc;
   protected string ade;
   protected string adf;
   protected string adg;
   protected string adh;
   protected string adi;
   protected string adj;
   protected string adk;
   protected bool adl;
   protected bool adm;
   protected bool y;
   protected bool z;
   protected string adn;
   protected string ado;
   protected int ac;
   protected int ad;
   protected string ae;
   protected string af;
   protected string ag;
   protected string ah;
   protected string ai;
   protected string aj;
   protected string ak;
   protected string al;
   protected string am;
   protected string an;
   protected string ao;
   protected void a(string fileName)
   {
      this.acx = new TElMemoryCertStorage((SBBaseClasses.Component)null);
      int format;
      TElX509Certificate cert;
      int result;
      Stream stream;
      string password;
      object disposable;
      try
      {
         format = TElX509Certificate.MetaClass.Instance.DetectCertFileFormat(fileName);
         result = 0;
         switch (format)
         {
            case 1:
               cert = new TElX509Certificate((SBBaseClasses.TSBComponentBase)null);
               try
               {
                  result = cert.LoadFromFileAuto(fileName, "");
                  if (result == 0)
                     this.acx.Add(cert, false);
                  else
                     sbx200hu.b(17825796, "Unsupported certificate storage format");
               }
               
               finally {
                  disposable = cert;
                  sbx200hu.a(ref disposable);
                  cert = (TElX509Certificate)disposable;
               }
               break;
            case 2:
               password = this.a("Read password for PEM file", fileName);
               stream = sbx200hu.n(fileName);
               try
               {
                  result = this.acx.LoadFromStreamPEM(stream, password, 0);
               }
               
               finally {
                  disposable = stream;
                  sbx200hu.a(ref disposable);
                  stream = (Stream)disposable;
               }
               break;
            case 3:
               password = this.a("Read password for PFX file", fileName);
               stream = sbx200hu.n(fileName);
               try
               {
                  result = this.acx.LoadFromStreamPFX(stream, password, 0);
               }
               
               finally {
                  disposable = stream;
                  sbx200hu.a(ref disposable);
                  stream = (Stream)disposable;
               }
               break;
            case 4:
               stream = sbx200hu.n(fileName);
               try
               {
                  result = this.acx.LoadFromStreamPKCS7(stream, 0);
               }
               
               finally {
                  disposable = stream;
                  sbx200hu.a(ref disposable);
                  stream = (Stream)disposable;
               }
               break;
            default:
               sbx200hu.b(17825796, "Unsupported certificate storage format");
               break;
         }
         if (result != 0)
            sbx200hu.b(result, "Failed to load the certificate storage");
         
         this.k = format;
         this.am = "file";
      }
      
      catch (sbx200m)
      {
         disposable = this.acx;
         sbx200hu.a(ref disposable);
         this.acx = (TElCustomCertStorage)disposable;
         throw;
      }
      
      catch (Exception ex)
      {
         disposable = this.acx;
         sbx200hu.a(ref disposable);
         this.acx = (TElCustomCertStorage)disposable;
         sbx200h1.a(ex, "Failed to load the certificate storage");
      }
      
   }
   
   protected void b(string location)
   {
      TSBStorageAccessType defaultAccessType;
      defaultAccessType = default(TSBStorageAccessType);
      TSBStorageAccessType accessType = defaultAccessType;
      string protocol = null;
      string username = null;
      string password = null;
      string host = null;
      string path = null;
      string anchor = null;
      string query = null;
      ushort port = 0;
      string url = "system://" + location;
      SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref username, ref password, ref host, ref port, ref path, ref anchor, ref query);
      if ((username == "") || (username == "currentuser"))
         accessType = TSBStorageAccessType.atCurrentUser;
      else if (username == "localmachine")
         accessType = TSBStorageAccessType.atLocalMachine;
      else if (username == "currentservice")
         accessType = TSBStorageAccessType.atCurrentService;
      else
         sbx200hu.b(17825798, "Unsupported user: " + username);
      
      string storeName = "";
      string[] pairs = SBStrUtils.__Global.StringSplit(query, '&', true);
      if (pairs != null)
      {
         for (int index = 0; index < pairs.Length; index++)
         {
            string name;
            string value;
            if (!SBStrUtils.__Global.StringSplitPV(pairs[index], out name, out value, '='))
            {
               name = pairs[index];
               value = "";
            }
            
            if (name == "store")
               storeName = value;
            else if (name == "cn")
               this.ae = value;
            else if (name == "keyid")
               this.af = value;
            else if (name == "keyusage")
               this.ag = value;
            else if (name == "fingerprint")
               this.ah = value;
            
         }
      }
      
      if ((storeName == null ? 0 : storeName.Length) == 0)
         storeName = "MY";
      
      this.acx = new TElWinCertStorage((SBBaseClasses.Component)null);
      object disposable;
      try
      {
         (this.acx as TElWinCertStorage).AccessType = accessType;
         (this.acx as TElWinCertStorage).SystemStores.Add(storeName);
         this.am = "system";
      }
      
      catch (sbx200m)
      {
         disposable = this.acx;
         sbx200hu.a(ref disposable);
         this.acx = (TElCustomCertStorage)disposable;
         throw;
      }
      
      catch (Exception ex)
      {
         disposable = this.acx;
         sbx200hu.a(ref disposable);
         this.acx = (TElCustomCertStorage)disposable;
         sbx200h1.a(ex, "Failed to load the certificate storage");
      }
      
   }
   
   protected void c(string location)
   {
      string url = "pkcs11://" + location;
      string protocol = null;
      string username = null;
      string password = null;
      string host = null;
      ushort port = 0;
      string path = null;
      string anchor = null;
      string query = null;
      SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref username, ref password, ref host, ref port, ref path, ref anchor, ref query);
      int userType = 0;
      if ((username == "") || (username == "user"))
         userType = 1;
      else if ((username == "so") || (username == "admin"))
         userType = 0;
      else
         sbx200hu.b(17825798, "Unsupported user: " + username);
      
      int requestedSlot = -1;
      bool readOnly = true;
      string[] pairs = SBStrUtils.__Global.StringSplit(query, '&', true);
      if (pairs != null)
      {
         for (int index = 0; index < pairs.Length; index++)
         {
            string name;
            string value;
            if (!SBStrUtils.__Global.StringSplitPV(pairs[index], out name, out value, '='))
            {
               name = pairs[index];
               value = "";
            }
            
            if (name == "slot")
               requestedSlot = SBStrUtils.__Global.StrToIntDef(value, -1);
            else if (name == "readonly")
               readOnly = SBStrUtils.__Global.StrToIntDef(value, 1) != 0;
            else if (name == "cn")
               this.ae = value;
            else if (name == "keyid")
               this.af = value;
            else if (name == "keyusage")
               this.ag = value;
            else if (name == "fingerprint")
               this.ah = value;
            
         }
      }
      
      this.l = new TElPKCS11CryptoProvider((TElCustomCryptoProviderOptions)null);
      this.acx = new TElPKCS11CertStorage(null);
      object disposable;
      try
      {
         (this.acx as TElPKCS11CertStorage).CryptoProvider = this.l;
         (this.acx as TElPKCS11CertStorage).DLLName = path;
         (this.acx as TElPKCS11CertStorage).Open();
         int slotIndex = -1;
         for (int index = 0, lastSlot = (this.acx as TElPKCS11CertStorage).Module.SlotCount - 1; index <= lastSlot; index++)
         {
            if (((requestedSlot == -1) && (this.acx as TElPKCS11CertStorage).Module.get_Slot(index).TokenPresent) || (requestedSlot == index))
            {
               slotIndex = index;
               break;
            }
            
         }
         
         if ((slotIndex == -1) || !(this.acx as TElPKCS11CertStorage).Module.get_Slot(slotIndex).TokenPresent)
            sbx200hu.b(17825797, "The slot has not been found or is empty");
         
         TElPKCS11SessionInfo session = (this.acx as TElPKCS11CertStorage).OpenSession(slotIndex, readOnly);
         if ((password == null ? 0 : password.Length) == 0)
            password = this.a("PKCS#11 session", url);
         
         session.Login(userType, password);
         this.am = "pkcs11";
      }
      
      catch (sbx200m)
      {
         disposable = this.acx;
         sbx200hu.a(ref disposable);
         this.acx = (TElCustomCertStorage)disposable;
         disposable = this.l;
         sbx200hu.a(ref disposable);
         this.l = (TElPKCS11CryptoProvider)disposable;
         throw;
      }
      
      catch (Exception ex)
      {
         disposable = this.acx;
         sbx200hu.a(ref disposable);
         this.acx = (TElCustomCertStorage)disposable;
         disposable = this.l;
         sbx200hu.a(ref disposable);
         this.l = (TElPKCS11CryptoProvider)disposable;
         sbx200h1.a(ex, "Failed to load the certificate storage");
      }
      
   }
   
   protected void b()
   {
      string storage = this.adb;
      int storageLength;
      if (storage != null)
         storageLength = storage.Length;
      else
         storageLength = 0;
      
      bool noLocation;
      if (storageLength == 0)
      {
         string file = this.adj;
         int fileLength;
         if (file != null)
            fileLength = file.Length;
         else
            fileLength = 0;
         
         noLocation = fileLength == 0;
      }
      
      else
         noLocation = false;
      
      if (noLocation && (this.acy == null))
         sbx200hu.b(17825795, "Unsupported storage location");
      
      if (this.acy != null)
         return ;
      
      string certFile = this.adj;
      int certFileLength;
      if (certFile != null)
         certFileLength = certFile.Length;
      else
         certFileLength = 0;
      
      if (certFileLength > 0)
      {
         this.ada = "file";
         this.a(this.adj);
         return ;
      }
      
      string scheme;
      string location;
      int separator = SBStrUtils.__Global.StringIndexOf(this.adb, "://");
      if (separator >= 0)
      {
         scheme = SBStrUtils.__Global.StringSubstring(this.adb, 0, separator - 0);
         location = SBStrUtils.__Global.StringSubstring(this.adb, separator + 3);
      }
      else
      {
         scheme = "file";
         location = this.adb;
      }
      
      if (SBStrUtils.__Global.StringCompareIgnoreCase(scheme, "system") == 0 && this.adl)
         this.b(location);
      else if (SBStrUtils.__Global.StringCompareIgnoreCase(scheme, "file") == 0 && this.z)
         this.a(location);
      else if (SBStrUtils.__Global.StringCompareIgnoreCase(scheme, "pkcs11") == 0 && this.y)
         this.c(location);
      else
         sbx200hu.b(17825795, "Unsupported storage location");
      
      this.ada = scheme;
   }
   
   protected void c()
   {
      try
      {
         object disposable;
         if (this.acx != null)
         {
            disposable = this.acx;
            sbx200hu.a(ref disposable);
            this.acx = (TElCustomCertStorage)disposable;
         }
         
         
         if (this.l != null)
         {
            disposable = this.l;
            sbx200hu.a(ref disposable);
            this.l = (TElPKCS11CryptoProvider)disposable;
         }
      }
      
      finally {
         this.acx = null;
         this.l = null;
      }
      
   }
   
   protected void d()
   {
      try
      {
         if (this.acy != null)
         {
            object disposable = this.acy;
            sbx200hu.a(ref disposable);
            this.acy = (TElCustomCertStorage)disposable;
         }
         
      }
      
      finally {
         this.acy = null;
      }
      
   }
   
   protected virtual void e()
   {
      if (this.acy != null)
      {
         this.act.CertStorage = this.acy;
         this.acu.CertStorage = this.acy;
      }
      else
      {
         this.act.CertStorage = this.acx;
         this.acu.CertStorage = this.acx;
      }
      
   }
   
   protected virtual void g()
   {
      this.act.CertSearchCriteria.CommonName = this.ae;
      this.act.CertSearchCriteria.KeyID = this.af;
      this.act.CertSearchCriteria.KeyUsage = this.ag;
      this.act.CertSearchCriteria.Fingerprint = this.ah;
      this.act.RequireDefinedSignCert = this.acz;
      this.acu.CertSearchCriteria.CommonName = this.ae;
      this.acu.CertSearchCriteria.KeyID = this.af;
      this.acu.CertSearchCriteria.KeyUsage = this.ag;
      this.acu.CertSearchCriteria.Fingerprint = this.ah;
      this.acu.RequireDefinedSignCert = this.acz;
   }
   
   protected bool i()
   {
      TElCustomCertStorage storage;
      TElX509Certificate cert;
      string md5Hash;
      string sha1Hash;
      string sha256Hash;
      int index;
      bool found = false;
      if (this.acy != null)
         storage = this.acy;
      else
         storage = this.acx;
      
      int lastIndex = storage.Count - 1;
      for (index = 0; index <= lastIndex; index++)
      {
         cert = storage[index];
         if (!cert.PrivateKeyExists)
            continue;
         
         bool hasCommonName;
         if (!found)
         {
            TName subject = cert.SubjectName;
            hasCommonName = !SBStrUtils.__Global.StringIsEmpty(subject.CommonName);
         }
         else
            hasCommonName = false;
         
         if (hasCommonName)
            found = SBStrUtils.__Global.StringEquals(cert.SubjectName.CommonName, this.ae);
         
         if (!found && !SBStrUtils.__Global.StringIsEmpty(this.ah))
         {
            md5Hash = SBUtils.__Global.DigestToStr128(cert.GetHashMD5(), true);
            sha1Hash = SBUtils.__Global.DigestToStr160(cert.GetHashSHA1(), true);
            sha256Hash = SBUtils.__Global.DigestToStr256(cert.GetHashSHA256(), true);
            found = SBStrUtils.__Global.StringEquals(md5Hash, this.ah, true) || SBStrUtils.__Global.StringEquals(sha1Hash, this.ah, true) || SBStrUtils.__Global.StringEquals(sha256Hash, this.ah, true);
         }
         
         if (!found && !SBStrUtils.__Global.StringIsEmpty(this.af))
            found = SBStrUtils.__Global.StringEquals(SBUtils.__Global.BinaryToString(cert.Extensions.SubjectKeyIdentifier.Value), this.af, true);
         
         if (!found && !SBStrUtils.__Global.StringIsEmpty(this.ag))
            found = SBDCServer.__Global.CheckKeyUsage(cert, this.ag);
         
         if (found)
            break;
         
      }
      
      return found;
   }
   
   protected string m()
   {
      TElStringList list = new TElStringList();
      try
      {
         list.Add("CN=" + this.ae);
         list.Add("KeyUsage=" + this.ag);
         list.Add("KeyID=" + this.af);
         list.Add("Fingerprint=" + this.ah);
         list.Add("StoreType=" + this.am);
         return list.Text;
      }
      
      finally {
         object disposable = list;
         sbx200hu.a(ref disposable);
         list = (TElStringList)disposable;
      }
      
   }
   
   protected string a(string purpose, string location)
   {
      bool cancel;
      string[] passwordRef;
      bool[] cancelRef;
      string password = "";
      cancel = false;
      string configured = this.adk;
      int configuredLength;
      if (configured != null)
         configuredLength = configured.Length;
      else
         configuredLength = 0;
      
      if (configuredLength > 0)
         password = this.adk;
      else if (this.adc != null)
      {
         passwordRef = sbx200hu.o(password);
         cancelRef = sbx200hu.a(cancel);
         this.adc.FirePasswordNeeded(purpose, location, passwordRef, cancelRef);
         password = sbx200hu.a(passwordRef);
         cancel = sbx200hu.a(cancelRef);
      }
      
      if (cancel)
         password = "";
      
      return password;
   }
   
   protected void a(object sender, TElX509Certificate certificate, TElMemoryCertStorage additionalCerts, ref bool valid)
   {
   }
   
   protected void a(object sender, string keyId, ref string keySecret)
   {
      if (this.adc != null)
      {
         string[] secretRef = sbx200hu.o(keySecret);
         this.adc.FireKeySecretNeeded(keyId, secretRef);
         keySecret = sbx200hu.a(secretRef);
      }
      
   }
   
   protected void a(object sender, TElRelativeDistinguishedName parameters)
   {
      int index;
      string value;
      int lastIndex = parameters.Count - 1;
      for (index = 0; index <= lastIndex; index++)
      {
         value = SBStrUtils.__Global.UTF8ToStr(parameters[index]);
         if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("neocps")))
         {
            if (this.adc != null)
               this.adc.FireCustomParametersReceived(value);
            
         }
         else
         {
            if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("SessionID")))
               this.adg = value;
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("DataURL")))
               this.ade = value;
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("GoURL")))
               this.adf = value;
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("Token")))
               this.adh = value;
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("PKCS11Libraries")))
               this.adi = value;
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("AllowFileStorage")))
               this.z = SBStrUtils.__Global.StringEquals(value, "true") || SBStrUtils.__Global.StringEquals(value, "yes");
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("AllowTokenStorage")))
               this.y = SBStrUtils.__Global.StringEquals(value, "true") || SBStrUtils.__Global.StringEquals(value, "yes");
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("AllowWindowsStorage")))
               this.adm = SBStrUtils.__Global.StringEquals(value, "true") || SBStrUtils.__Global.StringEquals(value, "yes");
            else if (SBUtils.__Global.CompareContent(parameters.get_OIDs(index), SBStrUtils.__Global.StrToUTF8("AllowOSStorage")))
               this.adl = SBStrUtils.__Global.StringEquals(value, "true") || SBStrUtils.__Global.StringEquals(value, "yes");
            
            if (this.adc != null)
               this.adc.FireParameterReceived(SBStrUtils.__Global.UTF8ToStr(parameters.get_OIDs(index)), value);
            
         }
         
      }
      
   }
   
   protected virtual void a(object sender, byte[] hash, byte[] data, TSBDCRequestedCertificatesOption certificatesOption, TElRelativeDistinguishedName signedAttributes, TElRelativeDistinguishedName unsignedAttributes, TElRelativeDistinguishedName requestParameters, TElRelativeDistinguishedName responseParameters, ref bool cancel)
   {
      if (this.adc != null)
      {
         bool[] cancelRef = sbx200hu.a(cancel);
         this.adc.FireSignRequest(hash, "", cancelRef);
         cancel = sbx200hu.a(cancelRef);
      }
      
   }
   
   protected virtual void a(object sender, byte[] hash, byte[] data, TSBDCRequestedCertificatesOption certificatesOption, TElRelativeDistinguishedName signedAttributes, TElRelativeDistinguishedName unsignedAttributes, TElRelativeDistinguishedName requestParameters, TElRelativeDistinguishedName responseParameters, byte[] signature)
   {
      if (this.adc != null)
         this.adc.FireSignRequestCompleted(hash, "", signature);
      
   }
   
   protected bool n()
   {
      bool hasCriteria = !(SBStrUtils.__Global.StringIsEmpty(this.ai) && SBStrUtils.__Global.StringIsEmpty(this.ak) && SBStrUtils.__Global.StringIsEmpty(this.aj) && SBStrUtils.__Global.StringIsEmpty(this.al) && SBStrUtils.__Global.StringIsEmpty(this.an));
      return hasCriteria;
   }
   
   protected void a(Stream output)
   {
      byte[] buffer = null;
      output.Position = 0;
      buffer = sbx200hu.a(buffer, (int) output.Length);
      int length;
      if (buffer != null)
         length = buffer.Length;
      else
         length = 0;
      
      output.Read(buffer, 0, length);
      if (this.ad == 2)
         this.ado = SBEncoding.__Global.Base64EncodeArray(buffer, false);
      else
         this.ado = SBStrUtils.__Global.UTF8ToStr(buffer);
      
   }
   
   protected virtual void a(string operation, string hashAlgorithm, string parameters, string data, string[] signedData)
   {
   }
   
   protected override string a7(string name)
   {
      string value;
      if (SBStrUtils.__Global.StringEquals(name, "DataURL", true))
         value = this.bl(this.ade);
      else if (SBStrUtils.__Global.StringEquals(name, "GoURL", true))
         value = this.bl(this.adf);
      else if (SBStrUtils.__Global.StringEquals(name, "SessionID", true))
         value = this.bl(this.adg);
      else if (SBStrUtils.__Global.StringEquals(name, "TokenName", true))
         value = this.bl(this.adh);
      else if (SBStrUtils.__Global.StringEquals(name, "TokensLibraries", true))
         value = this.bl(this.adi);
      else if (SBStrUtils.__Global.StringEquals(name, "RequireDefinedSignCert", true))
         value = base.ai(this.acz);
      else
         value = base.a7(name);
      
      return value;
   }
   
   protected override void a8(string name, string value)
   {
      if (SBStrUtils.__Global.StringEquals(name, "RequireDefinedSignCert", true))
         this.acz = this.b(value, false);
      else
         base.a8(name, value);
      
   }
   public string o()
   {
      string value = this.acs.KeyID;
      return value;
   }
   
   public void d(string value)
   {
      this.acs.KeyID = value;
   }
   
   public string p()
   {
      string value = this.acs.KeySecret;
      return value;
   }
   
   public void e(string value)
   {
      this.acs.KeySecret = value;
   }
   
   public string q()
   {
      string value = this.adb;
      return value;
   }
   
   public void f(string value)
   {
      this.adb = value;
   }
   
   public string r()
   {
      string value = this.adn;
      return value;
   }
   
   public void g(string value)
   {
      this.adn = value;
   }
   
   public string s()
   {
      string value = this.ado;
      return value;
   }
   
   
   public int t()
   {
      int value = this.ac;
      return value;
   }
   
   public void a(int value)
   {
      this.ac = value;
   }
   
   public int u()
   {
      int value = this.ad;
      return value;
   }
   
   public void b(int value)
   {
      this.ad = value;
   }
   
   public string v()
   {
      string value = this.adj;
      return value;
   }
   
   public void h(string value)
   {
      this.adj = value;
   }
   
   public string w()
   {
      string value = this.adk;
      return value;
   }
   
   public void i(string value)
   {
      this.adk = value;
   }
   
   public sbx200aa x()
   {
      sbx200aa value = this.acv;
      return value;
   }
   
   public string aa()
   {
      string value = this.ao;
      return value;
   }
   
   public void j(string value)
   {
      this.ao = value;
   }
   
   public sbx200bf(object owner, object context) : base(owner, context)
   {
      if (owner is sbx200be)
         this.adc = (sbx200be) owner;
      
      this.acq = new TElDCStandardServer();
      this.acq.SecurityParameters.RequireSignature = true;
      this.acq.OnParametersReceived += new TSBDCServerParametersReceivedEvent(this.a);
      this.acr = new TElDCServerPKCS1RequestSignatureHandler();
      this.acr.OnCertificateValidate += new TSBDCServerCertificateValidateEvent(this.a);
      this.acq.AddRequestSignatureHandler(this.acr);
      this.acs = new TElDCServerPSKRequestSignatureHandler();
      this.acs.OnKeySecretNeeded += new TSBDCServerPSKRequestSignatureHandlerKeySecretNeededEvent(this.a);
      this.acq.AddRequestSignatureHandler(this.acs);
      this.act = new TElDCX509SignOperationHandler();
      this.acq.AddOperationHandler(this.act);
      this.acu = new TElDCCMSSignOperationHandler();
      this.acq.AddOperationHandler(this.acu);
      this.acv = new sbx200aa();
      this.acu.OnBeforeSignRequest += new TSBDCBeforeSignRequestEvent(this.a);
      this.acu.OnSignRequestComplete += new TSBDCSignRequestCompleteEvent(this.a);
      this.act.OnBeforeSignRequest += new TSBDCBeforeSignRequestEvent(this.a);
      this.act.OnSignRequestComplete += new TSBDCSignRequestCompleteEvent(this.a);
      this.adn = SBStrUtils.__Global.EmptyString;
      this.ado = SBStrUtils.__Global.EmptyString;
      this.ac = 0;
      this.ad = 0;
      this.adl = true;
      this.adm = true;
      this.y = true;
      this.z = true;
      this.ada = SBStrUtils.__Global.EmptyString;
      this.adb = SBStrUtils.__Global.EmptyString;
      this.ade = SBStrUtils.__Global.EmptyString;
      this.adf = SBStrUtils.__Global.EmptyString;
      this.adg = SBStrUtils.__Global.EmptyString;
      this.adh = SBStrUtils.__Global.EmptyString;
      this.adi = SBStrUtils.__Global.EmptyString;
      this.adj = SBStrUtils.__Global.EmptyString;
      this.adk = SBStrUtils.__Global.EmptyString;
      this.ae = SBStrUtils.__Global.EmptyString;
      this.af = SBStrUtils.__Global.EmptyString;
      this.ag = SBStrUtils.__Global.EmptyString;
      this.ah = SBStrUtils.__Global.EmptyString;
      this.am = SBStrUtils.__Global.EmptyString;
      this.ai = SBStrUtils.__Global.EmptyString;
      this.aj = SBStrUtils.__Global.EmptyString;
      this.ak = SBStrUtils.__Global.EmptyString;
      this.al = SBStrUtils.__Global.EmptyString;
      this.an = SBStrUtils.__Global.EmptyString;
      this.acx = null;
      this.acy = null;
      this.acz = false;
      this.ao = "";
   }
   
   
   public override void a9()
   {
      object disposable = this.acr;
      sbx200hu.a(ref disposable);
      this.acr = (TElDCServerPKCS1RequestSignatureHandler) disposable;
      disposable = this.acs;
      sbx200hu.a(ref disposable);
      this.acs = (TElDCServerPSKRequestSignatureHandler) disposable;
      disposable = this.act;
      sbx200hu.a(ref disposable);
      this.act = (TElDCX509SignOperationHandler) disposable;
      disposable = this.acu;
      sbx200hu.a(ref disposable);
      this.acu = (TElDCCMSSignOperationHandler) disposable;
      disposable = this.acq;
      sbx200hu.a(ref disposable);
      this.acq = (TElDCStandardServer) disposable;
      disposable = this.acv;
      sbx200hu.a(ref disposable);
      this.acv = (sbx200aa) disposable;
      this.c();
      this.d();
      base.a9();
   }
   
   
   public void ab()
   {
      if (SBStrUtils.__Global.StringIsEmpty(this.adn))
         sbx200hu.b(17825793, "No input data");
      
      
      try
      {
         byte[] requestData;
         if (this.ac == 2)
            requestData = SBEncoding.__Global.Base64DecodeArray(this.adn);
         else
            requestData = SBStrUtils.__Global.StrToUTF8(this.adn);
         
         Stream input = new MemoryStream();
         Stream output = new MemoryStream();
         object disposable;
         try
         {
            input.Write(requestData, 0, (requestData == null ? 0 : requestData.Length));
            input.Position = 0;
            this.acw = this.acq.BeginProcess(input, SBDCXMLEnc.__Global.DCXMLEncoding());
            this.ae = SBStrUtils.__Global.EmptyString;
            this.ag = SBStrUtils.__Global.EmptyString;
            this.af = SBStrUtils.__Global.EmptyString;
            this.ah = SBStrUtils.__Global.EmptyString;
            this.am = SBStrUtils.__Global.EmptyString;
            if (!SBStrUtils.__Global.StringIsEmpty(this.ai))
               this.ae = this.ai;
            
            if (!SBStrUtils.__Global.StringIsEmpty(this.ak))
               this.ag = this.ak;
            
            if (!SBStrUtils.__Global.StringIsEmpty(this.aj))
               this.af = this.aj;
            
            if (!SBStrUtils.__Global.StringIsEmpty(this.al))
               this.ah = this.al;
            
            if (!SBStrUtils.__Global.StringIsEmpty(this.an))
               this.am = this.an;
            
            this.b();
            try
            {
               this.e();
               this.g();
               this.acq.EndProcess(this.acw, output, SBDCXMLEnc.__Global.DCXMLEncoding());
               if (this.n() && (this.act.NoSigningCertificate || this.acu.NoSigningCertificate))
                  sbx200hu.b(17825802, "Signing certificate not found");
               
               if ((this.act.NoSigningCertificate || this.acu.NoSigningCertificate) && (this.adc != null))
               {
                  disposable = output;
                  sbx200hu.a(ref disposable);
                  output = (Stream)disposable;
                  output = new MemoryStream();
                  string[] commonNameRef = sbx200hu.o("");
                  string[] keyIdRef = sbx200hu.o("");
                  string[] keyUsageRef = sbx200hu.o("");
                  string[] fingerprintRef = sbx200hu.o("");
                  string[] storeTypeRef = sbx200hu.o("");
                  this.adc.FireSelectCert(commonNameRef, keyIdRef, keyUsageRef, fingerprintRef, storeTypeRef);
                  this.ae = sbx200hu.a(commonNameRef);
                  this.ag = sbx200hu.a(keyUsageRef);
                  this.af = sbx200hu.a(keyIdRef);
                  this.ah = sbx200hu.a(fingerprintRef);
                  this.am = sbx200hu.a(storeTypeRef);
                  this.e();
                  this.g();
                  if (this.i())
                  {
                     this.acq.EndProcess(this.acw, output, SBDCXMLEnc.__Global.DCXMLEncoding());
                     this.a(output);
                  }
                  else
                  {
                     string signParameters = this.m();
                     string[] signedDataRef = sbx200hu.o("");
                     this.a("DC sign", "", signParameters, this.adn, signedDataRef);
                     string signedData = sbx200hu.a(signedDataRef);
                     int signedDataLength;
                     if (signedData != null)
                        signedDataLength = signedData.Length;
                     else
                        signedDataLength = 0;
                     
                     if (signedDataLength == 0)
                     {
                        signedDataRef = sbx200hu.o("");
                        this.adc.FireExternalSign("DC sign", "", signParameters, this.adn, signedDataRef);
                     }
                     
                     this.ado = sbx200hu.a(signedDataRef);
                     string result = this.ado;
                     int resultLength;
                     if (result != null)
                        resultLength = result.Length;
                     else
                        resultLength = 0;
                     
                     if (resultLength == 0)
                        sbx200hu.b(17825802, "External signing failed");
                     
                  }
                  
               }
               else
                  this.a(output);
               
            }
            
            finally {
               this.c();
            }
         }
         
         finally {
            disposable = input;
            sbx200hu.a(ref disposable);
            input = (Stream)disposable;
            disposable = output;
            sbx200hu.a(ref disposable);
            output = (Stream)disposable;
         }
         
      }
      
      catch (Exception ex)
      {
         sbx200h1.a(ex, "Failed to process the request");
      }
      
   }
   
}

}
#pragma warning restore 4014
