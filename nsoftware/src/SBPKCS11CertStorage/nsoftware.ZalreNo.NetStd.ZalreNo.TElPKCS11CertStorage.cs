/*
 * Presents the certificates held on PKCS#11 tokens as a certificate storage. Open loads the module
 * named by DLLName, and OpenSession adds a session and scans its objects: each certificate object
 * becomes a context in FCtxList, and each key object with usable key material becomes a context in
 * FKeyCtxList. Certificates are built lazily by UpdateCertificate, which loads the stored bytes
 * and links the certificate to private and public key objects found by subject or ID. Add writes a
 * certificate and optionally its keys to a token in an order chosen by AdjustImportOrder, and
 * Remove deletes the certificate and its linked key objects. Open must come before any session
 * work, list changes run under the inherited FSharedResource write lock, and Close stops slot
 * monitoring, closes sessions and unloads the module.
 */
namespace SBPKCS11CertStorage {
   using System;
   using System.Runtime.InteropServices;
   using SBBaseClasses;
   using SBTypes;
   using SBUtils;
   using SBStrUtils;
   using SBCryptoProv;
   using SBCryptoProvUtils;
   using SBCryptoProvPKCS11;
   using SBCustomCrypto;
   using SBCustomCertStorage;
   using SBPublicKeyCrypto;
   using SBSymmetricCrypto;
   using SBPKCS11Base;
   using SBThreading;
   using SBX509;
   using SBDumper;
   using static SBBaseClasses.__Global;
   using static SBUtils.__Global;
   using static SBStrUtils.__Global;
   using static SBCryptoProv.__Global;
   using static SBCryptoProvUtils.__Global;
   using static SBCryptoProvPKCS11.__Global;
   using static SBPKCS11Base.__Global;
   using static SBDumper.__Global;
   
   /// <summary>
   /// Certificate storage backed by one loaded PKCS#11 module and any number of open sessions.
   /// Count and GetCertificates index FCtxList, while get_Objects exposes the raw token objects as
   /// one flat index over all sessions.
   /// </summary>
   [PopulateAsyncMethods(true)]
   public class TElPKCS11CertStorage : TElCustomCertStorage {
    
    /// <summary>
    /// Set by Open from ModuleList and reset to null by Close. Most members read it without a null
    /// check, so they depend on Open having run.
    /// </summary>
    protected internal TElPKCS11Module FModule;
    
    /// <summary>
    /// Incremented in OpenSession and decremented in CloseSession, even when the module fails to
    /// close the session. Close and the short Add overload test this counter instead of
    /// FSessionList.Count.
    /// </summary>
    protected internal int FSessionCount;
    
    /// <summary>
    /// Open sessions in the order they were opened. A session's position here is the SessionIndex
    /// taken by Add, AddObject, CloseSession and RefreshObjectList.
    /// </summary>
    protected internal SBLists.ArrayList FSessionList;
    
    /// <summary>
    /// One TElPKCS11StgCtx per certificate object. The list position is the index used by Count,
    /// GetCertificates and Remove.
    /// </summary>
    protected internal SBLists.ArrayList FCtxList;
    
    /// <summary>
    /// Contexts for key objects whose key material could be built. AddKeyContext appends to it, and
    /// ClearCerts and RefreshCertificateContexts free entries per session.
    /// </summary>
    protected internal SBLists.ArrayList FKeyCtxList;
    
    /// <summary>
    /// Sixteen random bytes drawn in the constructor and released in Destroy.
    /// </summary>
    protected internal byte[] FUniqueID;
    
    /// <summary>
    /// True only between a successful Open and Close. Most public members throw EElCertStorageError
    /// while it is false.
    /// </summary>
    protected internal bool FOpened;
    
    protected internal string FDLLName;
    
    protected internal TElPKCSNotifyEvent FOnNotification;
    
    protected internal TElPKCSSlotEventEvent FOnSlotEvent;
    
    protected internal int FPlatformPointerSize;
    
    protected internal int FPlatformLongIntSize;
    
    protected internal int FPlatformAlignment;
    
    /// <summary>
    /// Registered with the slot of each opened session and removed again in CloseSession. Its
    /// FOwner points back at this storage.
    /// </summary>
    protected internal TElPKCS11ConsumerCertStorage FPKCS11Consumer;
    
    /// <summary>
    /// Provider chosen through the CryptoProvider setter. When it is null,
    /// GetSuitableCryptoProvider falls back to PKCS11CryptoProvider().
    /// </summary>
    protected internal TElCustomCryptoProvider FCryptoProvider;
    
    protected internal bool FTrySingleThreadedMode;
    
    protected internal TSBPKCS11SlotEventMonitoringMode FSlotEventMonitoringMode;
    
    protected internal int FSlotEventMonitoringDelay;
    
    /// <summary>
    /// Thread started by StartMonitoringThread. It frees itself on termination, so
    /// StopMonitoringThread only terminates it, waits and drops the reference.
    /// </summary>
    protected internal TElThread FMonitoringThread;
    
    protected internal bool FSynchronizeGUI;
    
    /// <summary>
    /// Bit flags read where each is used in this class. The constructor sets 42, that is 2 | 8 |
    /// 32, and adds 512 when not on Windows, giving 554.
    /// </summary>
    protected internal int FPKCS11Options;
    
    protected internal TSBPKCS11TokenAccessMode FTokenAccessMode;
    
    /// <summary>
    /// With csioAuto, AdjustImportOrder picks an order per session from token properties; any other
    /// value is used as is.
    /// </summary>
    protected internal TSBPKCS11CertStorageImportOrder FImportOrder;
    
    protected internal TElPKCS11NSSParams FNSSParams;
    
    /// <summary>
    /// Keeps this object reachable for the GC until DeallocateHandle frees it in Destroy.
    /// </summary>
    protected internal GCHandle gchSelf;
    
    protected internal void AllocateHandle(){
      gchSelf = GCHandle.Alloc(this);
    }
    
    protected internal void DeallocateHandle(){
      gchSelf.Free();
    }
    
    /// <summary>
    /// Frees and removes every certificate and key context that belongs to Session, or every
    /// context in both lists when Session is null. The index advances only when an entry is kept,
    /// because RemoveAt shifts the next entry into the current slot. Chains are then marked for
    /// rebuilding because the certificate set changed.
    /// </summary>
    protected internal void ClearCerts(TElPKCS11SessionInfo Session){
      FSharedResource.WaitToWrite();
      try{
        int i = 0;
        while (i < FCtxList.Count) {
          if (((Session != null) && (((TElPKCS11StgCtx)FCtxList[i]).Session == Session)) || (Session == null)) {
            ((TElPKCS11StgCtx)FCtxList[i]).Free();
            FCtxList.RemoveAt(i);
          }
          else {
            i++;
          }
        }
        i = 0;
        while (i < FKeyCtxList.Count) {
          if (((Session != null) && (((TElPKCS11StgCtx)FKeyCtxList[i]).Session == Session)) || (Session == null)) {
            ((TElPKCS11StgCtx)FKeyCtxList[i]).Free();
            FKeyCtxList.RemoveAt(i);
          }
          else {
            i++;
          }
        }
        FRebuildChains = true;
      } finally {
        FSharedResource.Done();
      }
    }
    
    /// <summary>
    /// Records a certificate object without loading it. Cert stays null so that GetCertificates
    /// builds it later through UpdateCertificate, while the label and the ID read from the token
    /// are stored now. Returns the new index in FCtxList.
    /// </summary>
    protected internal int AddCertContext(TElPKCS11SessionInfo SessionInfo, TElPKCS11X509CertificateObject Obj){
      int result = 0;
      TElPKCS11StgCtx Ctx = default(TElPKCS11StgCtx);
      Ctx = new TElPKCS11StgCtx();
      Ctx.SlotInfo = SessionInfo.Slot;
      Ctx.Session = SessionInfo;
      Ctx.Handle = Obj.Handle;
      Ctx.FObjectLabel = Obj.ObjectLabel;
      Ctx.FID = this.GetObjectID(SessionInfo.Handle, Obj.Handle);
      Ctx.Cert = null;
      Ctx.SetCertStorageName();
      result = FCtxList.Add(Ctx);
      return result;
    }
    
    /// <summary>
    /// Wraps a token key object in key material that carries its PKCS#11 handles and stores it as a
    /// key context. Returns the new FKeyCtxList index. Returns -1 when the object is not a secret,
    /// public or private key, when its KeyType is 32767, or when DefaultExceptionHandler absorbs an
    /// exception.
    /// </summary>
    protected internal int AddKeyContext(TElPKCS11SessionInfo SessionInfo, TElPKCS11Object Obj){
      int result = 0;
      TElPKCS11StgCtx Ctx = default(TElPKCS11StgCtx);
      TElKeyMaterial KeyMaterial = null;
      TElCustomCryptoKey CryptoKey = default(TElCustomCryptoKey);
      int alg = 0;
      TElPublicKeyCryptoFactory f = null;
      result = -1;
      try{
        KeyMaterial = null;
        if (Obj is TElPKCS11SecretKeyObject) {
          // For secret keys, the session's provider creates a key that refers to the token object
          // through both the session handle and the object handle. If wrapping fails, the key is
          // released before the exception is rethrown.
          CryptoKey = SessionInfo.CryptoProvider.CreateKey(28706, 0, (TElCPParameters)null);
          try{
            CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_SESSION_HANDLE, GetBufferFromInt64(SessionInfo.Handle));
            CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_KEY_HANDLE, GetBufferFromInt64(Obj.Handle));
            KeyMaterial = new TElSymmetricKeyMaterial(CryptoKey, SessionInfo.CryptoProvider);
          } catch (Exception) {
            SessionInfo.CryptoProvider.ReleaseKey(ref CryptoKey);
            throw;
          }
        }
        else if ((Obj is TElPKCS11PublicKeyObject) || (Obj is TElPKCS11PrivateKeyObject)) {
          // Public and private keys are instantiated by algorithm through a factory, which is
          // freed right after it creates the instance. Only the object handle is set, plus the
          // public key handle for public key objects.
          alg = (Obj as TElPKCS11KeyObject).KeyType;
          if (alg != 32767) {
            f = new TElPublicKeyCryptoFactory(SessionInfo.CryptoProvider);
            object Tmp;
            try{
              KeyMaterial = f.CreateKeyInstance(alg);
            } finally {
              Tmp = f;
              FreeAndNil(ref Tmp);
              f = (TElPublicKeyCryptoFactory)Tmp;
            }
            try{
              KeyMaterial.CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_KEY_HANDLE, GetBufferFromInt64(Obj.Handle));
              if (Obj is TElPKCS11PublicKeyObject)
              {
                KeyMaterial.CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_PUBKEY_HANDLE, GetBufferFromInt64(Obj.Handle));
              }
            } catch (Exception) {
              // If setting the handles fails, the half-built key material is freed before
              // rethrowing to the outer handler.
              Tmp = KeyMaterial;
              FreeAndNil(ref Tmp);
              KeyMaterial = (TElKeyMaterial)Tmp;
              throw;
            }
          }
        }
        if (KeyMaterial != null) {
          Ctx = new TElPKCS11StgCtx();
          Ctx.FCtxType = TSBPKCS11StgCtxType.sctKey;
          Ctx.SlotInfo = SessionInfo.Slot;
          Ctx.Session = SessionInfo;
          Ctx.Handle = Obj.Handle;
          Ctx.FObjectLabel = Obj.ObjectLabel;
          Ctx.FID = GetObjectID(SessionInfo.Handle, Obj.Handle);
          Ctx.Cert = null;
          Ctx.Key = KeyMaterial;
          result = FKeyCtxList.Add(Ctx);
        }
      } catch (Exception E) {
        if (DefaultExceptionHandler(E)) {
          throw;
        }
      }
      return result;
    }
    
    /// <summary>
    /// Module callback. Finds the session by its handle and raises OnNotification with flag 1 for
    /// event 0 and flag 0 for any other event. Returns 1 when a handler set AbortOperation and 0
    /// otherwise. A handle that matches no session in FSessionList returns 0 without raising the
    /// event.
    /// </summary>
    protected internal uint HandleNotification(uint hSession, uint aEvent){
      uint result = 0;
      bool abort = false;
      uint Flag = 0;
      TElPKCS11SessionInfo SessionInfo = null;
      int j;
      SessionInfo = null;
      for (j = 0; j <= FSessionList.Count - 1; j++) {
        if (hSession == ((TElPKCS11SessionInfo)FSessionList[j]).Handle) {
          SessionInfo = (TElPKCS11SessionInfo)(FSessionList[j]);
          break;
        }
      }
      if (SessionInfo != null) {
        switch (aEvent) {
          case 0:
          Flag = 1;
          break;
          default:
          Flag = 0;
          break;
        }
        abort = false;
        DoNotification(SessionInfo, Flag, ref abort);
        if (abort) {
          result = 1;
        }
      }
      return result;
    }
    
    protected internal virtual void DoNotification(TElPKCS11SessionInfo SessionInfo, uint NotificationFlag, ref bool AbortOperation){
      if (FOnNotification != null)
          FOnNotification(this, SessionInfo, NotificationFlag, ref AbortOperation);
    }
    
    /// <summary>
    /// Imports the secret part of KeyMaterial into the session's token as a persistent, private key
    /// object, then adds a key context for each object the import created. Returns the index of the
    /// last context added, or -1 when the import reports no handles. The Params list and the
    /// temporary arrays are released in every case.
    /// </summary>
    protected internal int AddAsymmetricKeyPair(int SessionIndex, TElKeyMaterial KeyMaterial, byte[] KeyLabel, byte[] KeyID, bool Exportable, bool PrivateKeyFirst){
      int result = 0;
      TElCPParameters Params = default(TElCPParameters);
      byte[] DHP = null;
      byte[] DHG = null;
      TElPKCS11SessionInfo SessionInfo = default(TElPKCS11SessionInfo);
      TElCustomCryptoKey Key = default(TElCustomCryptoKey);
      int DataLen = 0;
      byte[] Data = null;
      byte[] hnd = default(byte[]);
      uint Handle;
      result = -1;
      Params = new TElCPParameters();
      try{
        Params.Add(SB_KEYPROP_PKCS11_PERSISTENT, GetBufferFromBool(true), 0);
        if ((KeyLabel != null) && (KeyLabel.Length > 0)) {
          Params.Add(SB_KEYPROP_PKCS11_LABEL, KeyLabel, 0);
        }
        if ((KeyID != null) && (KeyID.Length > 0)) {
          Params.Add(SB_KEYPROP_PKCS11_ID, KeyID, 0);
        }
        // A key that is not exportable is marked sensitive on the token.
        Params.Add(SB_KEYPROP_PKCS11_SENSITIVE, GetBufferFromBool(!Exportable), 0);
        Params.Add(SB_KEYPROP_PKCS11_PRIVATE, GetBufferFromBool(true), 0);
        // Options bit 2 asks the provider to also create the public key object. PrivateKeyFirst is
        // inverted into the public-key-first flag, so true puts the private key first.
        Params.Add(SB_KEYPROP_PKCS11_CREATE_PUBLIC, GetBufferFromBool((this.PKCS11Options & 2) == 2), 0);
        Params.Add(SB_KEYPROP_PKCS11_PUBLIC_KEY_FIRST, GetBufferFromBool(!PrivateKeyFirst), 0);
        // DH keys pass P and G, and EC keys pass their curve OID, as import parameters; other
        // algorithms add none.
        if ((KeyMaterial is TElDHKeyMaterial)) {
          DHP = CloneArray((KeyMaterial as TElDHKeyMaterial).P);
          DHG = CloneArray((KeyMaterial as TElDHKeyMaterial).G);
          Params.Add(SB_KEYPROP_DH_P, DHP, 0);
          Params.Add(SB_KEYPROP_DH_G, DHG, 0);
        }
        else if ((KeyMaterial is TElECKeyMaterial)) {
          DHP = CloneArray((KeyMaterial as TElECKeyMaterial).CurveOID);
          Params.Add(SB_KEYPROP_EC_CURVE, DHP, 0);
        }
        SessionInfo = FSessionList[SessionIndex] as TElPKCS11SessionInfo;
        // Two-pass save: the first call with an empty buffer reports the needed size in DataLen,
        // the buffer is sized to it, and the second call fills it. KeyMaterial is expected to
        // derive from TElPublicKeyMaterial.
        DataLen = 0;
        (KeyMaterial as TElPublicKeyMaterial).SaveSecret(ref Data, 0, ref DataLen);
        SetLength(ref Data, DataLen);
        (KeyMaterial as TElPublicKeyMaterial).SaveSecret(ref Data, 0, ref DataLen);
        SetLength(ref Data, DataLen);
        // A fresh key of the same algorithm is created in this session's provider, so the import
        // lands on this session's token. It is released in the finally block after its handles are
        // read.
        Key = SessionInfo.CryptoProvider.CreateKey(KeyMaterial.CryptoKey.Algorithm, 0, (TElCPParameters)null);
        try{
          Key.ImportSecret(Data, 0, DataLen, Params);
          hnd = Key.GetKeyProp(SB_KEYPROP_PKCS11_KEY_HANDLE, EmptyArray());
          // The handle property is read as a 64-bit value and narrowed to uint; zero means the
          // import created no such object. Each non-zero handle gets its own key context, so when
          // both handles exist the result is the public key context's index.
          Handle = (uint)(GetInt64PropFromBuffer(hnd, 0));
          if (Handle != 0) {
            result = this.AddKeyContext(SessionInfo, SessionInfo.GetObjectByHandle(Handle));
          }
          hnd = Key.GetKeyProp(SB_KEYPROP_PKCS11_PUBKEY_HANDLE, EmptyArray());
          Handle = (uint)(GetInt64PropFromBuffer(hnd, 0));
          if (Handle != 0) {
            result = this.AddKeyContext(SessionInfo, SessionInfo.GetObjectByHandle(Handle));
          }
        } finally {
          SessionInfo.CryptoProvider.ReleaseKey(ref Key);
        }
      } finally {
        object Tmp = Params;
        FreeAndNil(ref Tmp);
        Params = (TElCPParameters)Tmp;
        ReleaseArrays(ref hnd, ref Data, ref DHP, ref DHG);
      }
      return result;
    }
    
    /// <summary>
    /// Follows the same steps as AddAsymmetricKeyPair, but exports and imports only the public
    /// part, through SavePublic and ImportPublic. No sensitive, private or create-public parameters
    /// are sent.
    /// </summary>
    protected internal int AddAsymmetricPublicKey(int SessionIndex, TElKeyMaterial KeyMaterial, byte[] KeyLabel, byte[] KeyID, bool Exportable){
      int result = 0;
      TElCPParameters Params = default(TElCPParameters);
      byte[] DHP = null;
      byte[] DHG = null;
      byte[] buf = default(byte[]);
      TElPKCS11SessionInfo SessionInfo = default(TElPKCS11SessionInfo);
      TElCustomCryptoKey Key = default(TElCustomCryptoKey);
      int DataLen = 0;
      byte[] Data = null;
      byte[] hnd = default(byte[]);
      uint Handle;
      result = -1;
      Params = new TElCPParameters();
      try{
        Params.Add(SB_KEYPROP_PKCS11_PERSISTENT, GetBufferFromBool(true), 0);
        if ((KeyLabel != null) && (KeyLabel.Length > 0)) {
          Params.Add(SB_KEYPROP_PKCS11_LABEL, KeyLabel, 0);
        }
        if ((KeyID != null) && (KeyID.Length > 0)) {
          Params.Add(SB_KEYPROP_PKCS11_ID, KeyID, 0);
        }
        // Domain parameters travel with the import: DH sends P and G, DSA sends P, Q and G, and EC
        // sends the curve OID.
        if ((KeyMaterial is TElDHKeyMaterial)) {
          DHP = CloneArray((KeyMaterial as TElDHKeyMaterial).P);
          DHG = CloneArray((KeyMaterial as TElDHKeyMaterial).G);
          Params.Add(SB_KEYPROP_DH_P, DHP, 0);
          Params.Add(SB_KEYPROP_DH_G, DHG, 0);
        }
        else if ((KeyMaterial is TElDSAKeyMaterial)) {
          DHP = CloneArray((KeyMaterial as TElDSAKeyMaterial).P);
          DHG = CloneArray((KeyMaterial as TElDSAKeyMaterial).Q);
          buf = CloneArray((KeyMaterial as TElDSAKeyMaterial).G);
          Params.Add(SB_KEYPROP_DSA_P, DHP, 0);
          Params.Add(SB_KEYPROP_DSA_Q, DHG, 0);
          Params.Add(SB_KEYPROP_DSA_G, buf, 0);
        }
        else if ((KeyMaterial is TElECKeyMaterial)) {
          DHP = CloneArray((KeyMaterial as TElECKeyMaterial).CurveOID);
          Params.Add(SB_KEYPROP_EC_CURVE, DHP, 0);
        }
        SessionInfo = FSessionList[SessionIndex] as TElPKCS11SessionInfo;
        // Sized with the same two-pass call pattern as the secret export in AddAsymmetricKeyPair.
        DataLen = 0;
        (KeyMaterial as TElPublicKeyMaterial).SavePublic(ref Data, 0, ref DataLen);
        SetLength(ref Data, DataLen);
        (KeyMaterial as TElPublicKeyMaterial).SavePublic(ref Data, 0, ref DataLen);
        SetLength(ref Data, DataLen);
        Key = SessionInfo.CryptoProvider.CreateKey(KeyMaterial.CryptoKey.Algorithm, 0, (TElCPParameters)null);
        try{
          Key.ImportPublic(Data, 0, DataLen, Params);
          // A key handle and a public key handle are read separately; each non-zero handle is
          // looked up in the session and gets its own key context.
          hnd = Key.GetKeyProp(SB_KEYPROP_PKCS11_KEY_HANDLE, EmptyArray());
          Handle = (uint)(GetInt64PropFromBuffer(hnd, 0));
          if (Handle != 0) {
            result = this.AddKeyContext(SessionInfo, SessionInfo.GetObjectByHandle(Handle));
          }
          hnd = Key.GetKeyProp(SB_KEYPROP_PKCS11_PUBKEY_HANDLE, EmptyArray());
          Handle = (uint)(GetInt64PropFromBuffer(hnd, 0));
          if (Handle != 0) {
            result = this.AddKeyContext(SessionInfo, SessionInfo.GetObjectByHandle(Handle));
          }
        } finally {
          SessionInfo.CryptoProvider.ReleaseKey(ref Key);
        }
      } finally {
        object Tmp = Params;
        FreeAndNil(ref Tmp);
        Params = (TElCPParameters)Tmp;
        ReleaseArrays(ref Data, ref hnd, ref DHP, ref DHG);
      }
      return result;
    }
    
    /// <summary>
    /// Builds or refreshes Ctx.Cert from the token. It loads the certificate bytes, tags the
    /// certificate with storage data, then links it to the matching private and public key objects.
    /// Runs under the write lock and returns Ctx.Cert. Throws EElCertStorageError when the handle
    /// no longer refers to a certificate object.
    /// </summary>
    protected internal TElX509Certificate UpdateCertificate(TElPKCS11StgCtx Ctx){
      TElX509Certificate result = default(TElX509Certificate);
      byte[] ObjectID = default(byte[]);
      byte[] ObjectSubject = default(byte[]);
      byte[] Data = default(byte[]);
      byte[] KeyTypeData = default(byte[]);
      TElPKCS11Object PKCS11Object;
      TElPKCS11Object PKCS11KeyObject;
      bool KeyFound;
      if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
        Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Starting UpdateCertificate()");
      }
      FSharedResource.WaitToWrite();
      try{
        // The certificate object is created once per context and uses the session's provider, so
        // later key operations go through that session.
        if (Ctx.Cert == null) {
          Ctx.Cert = new TElX509Certificate((TSBComponentBase)null);
          Ctx.Cert.CryptoProvider = Ctx.Session.CryptoProvider;
        }
        if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
          Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Retrieving certificate PKCS#11 object");
        }
        PKCS11Object = Ctx.Session.GetObjectByHandle(Ctx.Handle);
        if (!(PKCS11Object is TElPKCS11X509CertificateObject)) {
          throw new EElCertStorageError("Unsupported certificate type");
        }
        if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
          Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Loading certificate binary into TElX509Certificate object");
        }
        Data = (PKCS11Object as TElPKCS11X509CertificateObject).Value;
        // Empty or missing certificate bytes leave any previously loaded content in place.
        if ((Data != null) && (Data.Length > 0)) {
          Ctx.Cert.LoadFromBuffer(Data);
        }
        if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
          if (Ctx.Cert.KeyMaterial != null) {
            Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial class is " + Ctx.Cert.KeyMaterial.GetType().Name);
          }
          else {
            Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial is NULL");
          }
          Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Setting auxiliary properties (BelongsTo and StorageName)");
        }
        // BelongsTo is set to 2 here and in Add. The label, handle and object ID are copied onto
        // the certificate so callers can find the token object again.
        Ctx.Cert.BelongsTo = 2;
        Ctx.SetCertStorageName();
        Ctx.Cert.PKCS11Label = Ctx.FObjectLabel;
        Ctx.Cert.PKCS11Handle = Ctx.Handle;
        Ctx.Cert.PKCS11ObjectID = Ctx.FID;
        if (Ctx.Cert.KeyMaterial != null) {
          if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
            if (Ctx.Cert.KeyMaterial != null) {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial class is " + Ctx.Cert.KeyMaterial.GetType().Name);
            }
            else {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial is NULL");
            }
            Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Clearing current private key setting");
          }
          // Loading an empty key buffer drops any private key the certificate held, so the only
          // key link left afterwards is the one found on the token below.
          Ctx.Cert.LoadKeyFromBuffer(EmptyArray());
          if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
            if (Ctx.Cert.KeyMaterial != null) {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial class is " + Ctx.Cert.KeyMaterial.GetType().Name);
            }
            else {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial is NULL");
            }
          }
          KeyFound = false;
          if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
            Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Retrieving object ID");
          }
          ObjectID = this.GetObjectID(Ctx.Session.Handle, Ctx.Handle);
          if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
            Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Retrieving certificate subject");
          }
          ObjectSubject = TElPKCS11Utils.GetObjectAttribute(FModule, Ctx.Session.Handle, Ctx.Handle, 257u);
          if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
            Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Done, ID is " + IntToStr((ObjectID != null) ? ObjectID.Length : 0) + " bytes length, subject is " + IntToStr((ObjectSubject != null) ? ObjectSubject.Length : 0) + " bytes length");
          }
          // The lookup needs a non-empty ID or subject; with neither, the certificate gets no key
          // link.
          if (((ObjectID != null) && (ObjectID.Length > 0)) || ((ObjectSubject != null) && (ObjectSubject.Length > 0))) {
            if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Looking up for the private key matching certificate's subject or ID");
            }
            // Options bit 32 sets both matching flags passed to the lookup. With bit 32 set, as in
            // the default 42, both flags are false; with it clear, both are true.
            PKCS11KeyObject = Ctx.Session.GetObjectBySubjectOrID(TSBPKCS11ObjectType.otPrivateKey, ObjectSubject, ObjectID, (this.PKCS11Options & 32) == 0, (this.PKCS11Options & 32) == 0);
            if (PKCS11KeyObject != null) {
              if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Key object found, setting key handle...");
                if (Ctx.Cert.KeyMaterial != null) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial class is " + Ctx.Cert.KeyMaterial.GetType().Name);
                }
                else {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial is NULL");
                }
                if (Ctx.Cert.KeyMaterial != null) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial.ClassName is " + Ctx.Cert.KeyMaterial.ToString());
                  if (Ctx.Cert.KeyMaterial != null) {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial class is " + Ctx.Cert.KeyMaterial.GetType().Name);
                  }
                  else {
                    Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Cert.KeyMaterial is NULL");
                  }
                }
              }
              // A found private key becomes the key material's key handle, bound to this context's
              // session handle. Its handle is also kept in PrivKeyHandle so that Remove can delete
              // it.
              Ctx.Cert.KeyMaterial.KeyHandle = PKCS11KeyObject.Handle;
              if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "...and session handle");
              }
              Ctx.Cert.KeyMaterial.SessionHandle = Ctx.Session.Handle;
              if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Done");
              }
              KeyFound = true;
              Ctx.PrivKeyHandle = PKCS11KeyObject.Handle;
              try{
                if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Retrieving key type attribute");
                }
                // The key type is stored only when the attribute comes back as exactly 4 bytes.
                // EElCertStorageError codes 106 and 17 are absorbed so the certificate still
                // loads; any other error propagates.
                KeyTypeData = TElPKCS11Utils.GetObjectAttribute(Module, Ctx.Session.Handle, Ctx.PrivKeyHandle, 256u);
                if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Done, type identifier length is " + IntToStr((KeyTypeData != null) ? KeyTypeData.Length : 0));
                }
                if ((KeyTypeData != null) && (KeyTypeData.Length == 4)) {
                  Ctx.KeyType = (uint)(BitConverter.ToInt32(KeyTypeData, 0));
                }
              } catch (EElCertStorageError e) {
                if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Got EElCertStorageError: " + e.Message);
                }
                if ((e.ErrorCode != 106) && (e.ErrorCode != 17)) {
                  throw;
                }
              } catch (Exception E) {
                if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Got general exception: " + E.Message);
                }
                throw;
              }
            }
            else if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Key object not found");
            }
            if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Retrieving public key object");
            }
            // A found public key's handle is always stored in PubKeyHandle. It becomes the main
            // key handle only when no private key was found; otherwise it is set as the separate
            // public key handle.
            PKCS11Object = Ctx.Session.GetObjectBySubjectOrID(TSBPKCS11ObjectType.otPublicKey, ObjectSubject, ObjectID, (this.PKCS11Options & 32) == 0, (this.PKCS11Options & 32) == 0);
            if (PKCS11Object != null) {
              if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Key object found. Setting public key handle.");
              }
              Ctx.PubKeyHandle = PKCS11Object.Handle;
              if (!KeyFound) {
                if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Key object found, setting key handle...");
                }
                Ctx.Cert.KeyMaterial.KeyHandle = PKCS11Object.Handle;
                if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "...and session handle");
                }
                Ctx.Cert.KeyMaterial.SessionHandle = Ctx.Session.Handle;
                if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
                  Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Done");
                }
              }
              else {
                Ctx.Cert.KeyMaterial.PublicKeyHandle = PKCS11Object.Handle;
              }
            }
            else if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
              Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Key object not found");
            }
          }
        }
        if (((Dumper != null) && (Dumper.Level != TSBDumperDetailLevel.ddlNone))) {
          Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "PKI", "SBPKCS11CertStorage", "TElPKCS11CertStorage", "UpdateCertificate", "Exiting UpdateCertificate()");
        }
        result = Ctx.Cert;
      } finally {
        FSharedResource.Done();
      }
      return result;
    }
    
    /// <summary>
    /// Replaces any running monitor; with semNoMonitoring it only stops the old one. The new thread
    /// reports through HandleSlotEvent, is created in blocking mode only for semBlockingKind, and
    /// receives FSlotEventMonitoringDelay, which is 1000 by default.
    /// </summary>
    protected internal void StartMonitoringThread(TSBPKCS11SlotEventMonitoringMode Mode){
      if (FMonitoringThread != null) {
        this.StopMonitoringThread();
      }
      if (Mode == TSBPKCS11SlotEventMonitoringMode.semNoMonitoring) {
        return;
      }
      FMonitoringThread = new TElSlotEventMonitoringThread(FModule, FSynchronizeGUI, Mode == TSBPKCS11SlotEventMonitoringMode.semBlockingKind, FSlotEventMonitoringDelay);
      // The thread frees itself when it ends, so this class never frees it and only drops the
      // reference.
      FMonitoringThread.FreeOnTerminate = true;
      ((TElSlotEventMonitoringThread)FMonitoringThread).OnSlotEvent += this.HandleSlotEvent;
      FMonitoringThread.Resume();
    }
    
    /// <summary>
    /// Blocks until the thread has finished, then clears the field. Does nothing when no thread is
    /// running.
    /// </summary>
    protected internal void StopMonitoringThread(){
      if (FMonitoringThread != null) {
        FMonitoringThread.Terminate();
        FMonitoringThread.WaitFor();
        FMonitoringThread = null;
      }
    }
    
    /// <summary>
    /// Maps the reported slot ID to the module's slot object and raises OnSlotEvent. If no slot has
    /// that ID, the event still fires with a null slot.
    /// </summary>
    protected internal void HandleSlotEvent(object Sender, uint SlotID){
      int i;
      TElPKCS11SlotInfo Slot = null;
      for (i = 0; i <= FModule.SlotCount - 1; i++) {
        if (FModule.get_Slot(i).SlotID == SlotID) {
          Slot = FModule.get_Slot(i);
          break;
        }
      }
      if (FOnSlotEvent != null) FOnSlotEvent(this, Slot);
    }
    
    /// <summary>
    /// Resolves csioAuto per session: token property 1 gives csioKeyFirst, otherwise property 5
    /// gives csioPublicKeyFirst, otherwise csioCertificateFirst. For example, a token reporting
    /// property 5 but not 1 gets public-key-first. Any other FImportOrder value is returned
    /// unchanged.
    /// </summary>
    protected internal TSBPKCS11CertStorageImportOrder AdjustImportOrder(TElPKCS11SessionInfo Sess){
      TSBPKCS11CertStorageImportOrder result = default(TSBPKCS11CertStorageImportOrder);
      if (FImportOrder == TSBPKCS11CertStorageImportOrder.csioAuto) {
        if (Sess.get_TokenProps(1)) {
          result = TSBPKCS11CertStorageImportOrder.csioKeyFirst;
        }
        else if (Sess.get_TokenProps(5)) {
          result = TSBPKCS11CertStorageImportOrder.csioPublicKeyFirst;
        }
        else {
          result = TSBPKCS11CertStorageImportOrder.csioCertificateFirst;
        }
      }
      else {
        result = FImportOrder;
      }
      return result;
    }
    
    protected internal int GetSessionCount(){
      int result = default(int);
      result = FSessionList.Count;
      return result;
    }
    
    /// <summary>
    /// Open sets the library path on this provider, and OpenSession gives each session its own
    /// Clone() of it.
    /// </summary>
    protected internal TElCustomCryptoProvider GetSuitableCryptoProvider(){
      TElCustomCryptoProvider result = default(TElCustomCryptoProvider);
      if (FCryptoProvider != null) {
        result = FCryptoProvider;
      }
      else {
        result = PKCS11CryptoProvider();
      }
      return result;
    }
    
    protected internal void SetCryptoProvider(TElCustomCryptoProvider Value){
      FCryptoProvider = Value;
    }
    
    /// <summary>
    /// Counts certificate contexts only, not key contexts or raw token objects.
    /// </summary>
    protected internal override int GetCount(){
      int result = default(int);
      result = FCtxList.Count;
      return result;
    }
    
    /// <summary>
    /// Sum of object counts over all open sessions. It bounds the flat index used by get_Objects.
    /// </summary>
    protected internal int GetObjectCount(){
      int result = default(int);
      int i;
      result = 0;
      for (i = 0; i <= FSessionList.Count - 1; i++) {
        result += ((TElPKCS11SessionInfo)FSessionList[i]).ObjectCount;
      }
      return result;
    }
    
    /// <summary>
    /// Reads the object's ID attribute from the token. Both context creation and key matching use
    /// it.
    /// </summary>
    protected internal byte[] GetObjectID(uint hSession, uint hObject){
      byte[] result = default(byte[]);
      result = TElPKCS11Utils.GetObjectAttribute(FModule, hSession, hObject, 258u);
      return result;
    }
    
    /// <summary>
    /// Changing the name while open closes the storage first, so the next Open loads the new
    /// module. Setting the same name again does nothing.
    /// </summary>
    protected internal void SetDLLName(string Value){
      if (FDLLName != Value) {
        if (FOpened) {
          this.Close();
        }
        FDLLName = Value;
      }
    }
    
    protected internal TElPKCS11SessionInfo GetSession(int Index){
      TElPKCS11SessionInfo result = default(TElPKCS11SessionInfo);
      result = (TElPKCS11SessionInfo)FSessionList[Index];
      return result;
    }
    
    /// <summary>
    /// Maps a flat index across sessions in FSessionList order. For example, with sessions of 3 and
    /// 5 objects, index 4 skips the first session's 3 objects and returns object 1 of the second. A
    /// negative index passes the bound check, matches nothing and yields null.
    /// </summary>
    protected internal TElPKCS11Object GetPKCS11Object(int Index){
      TElPKCS11Object result = default(TElPKCS11Object);
      int i, j, k;
      TElPKCS11SessionInfo Session;
      if (Index >= this.GetObjectCount()) {
        throw new EElPKCS11Error("Index out of bounds");
      }
      result = null;
      k = 0;
      for (i = 0; i <= FSessionList.Count - 1; i++) {
        Session = (TElPKCS11SessionInfo)FSessionList[i];
        for (j = 0; j <= Session.ObjectCount - 1; j++) {
          if (k == Index) {
            result = Session[j];
            break;
          }
          k++;
        }
        if (result != null) break;
      }
      return result;
    }

    /// <summary>
    /// Loads the certificate on first access through UpdateCertificate; later calls return the
    /// cached object.
    /// </summary>
    public override TElX509Certificate GetCertificates(int Index)
    {
        TElX509Certificate cert;
        if (!FOpened)
            throw new EElCertStorageError(88104, "PKCS#11 storage is not opened");
        if (Index < 0 || Index > (FCtxList.Count - 1))
            throw new EElCertStorageError(88104, "Index out of bounds");
        cert = ((TElPKCS11StgCtx)FCtxList[Index]).Cert;
        if (cert == null)
            cert = UpdateCertificate((TElPKCS11StgCtx)FCtxList[Index]);
        return cert;
    }
    
    /// <summary>
    /// Sets up empty lists, a 16-byte random UniqueID, the GC handle and the consumer linked back
    /// to this storage. Defaults are no slot monitoring, a delay of 1000, GUI synchronization on,
    /// options 42 (plus 512 when not on Windows), compatible token access, automatic import order,
    /// alignment 1, long size 4, and the pointer size of the running process.
    /// </summary>
    public TElPKCS11CertStorage(Component Owner)
    : base(Owner){
      FTrySingleThreadedMode = true;
      FSessionList = new SBLists.ArrayList();
      FCtxList = new SBLists.ArrayList();
      FKeyCtxList = new SBLists.ArrayList();
      SetLength(ref FUniqueID, 16);
      SBRandom.__Global.SBRndGenerate(ref FUniqueID, (FUniqueID != null) ? FUniqueID.Length : 0);
      this.AllocateHandle();
      FPKCS11Consumer = new TElPKCS11ConsumerCertStorage();
      FPKCS11Consumer.FOwner = this;
      FSlotEventMonitoringMode = TSBPKCS11SlotEventMonitoringMode.semNoMonitoring;
      FSlotEventMonitoringDelay = 1000;
      FSynchronizeGUI = true;
      FPKCS11Options = 42;
      if (!IsWindowsOS()) {
        FPKCS11Options |= 512;
      }
      FTokenAccessMode = TSBPKCS11TokenAccessMode.tamCompatible;
      FImportOrder = TSBPKCS11CertStorageImportOrder.csioAuto;
      FNSSParams = new TElPKCS11NSSParams();
      FPlatformAlignment = 1;
      FPlatformPointerSize = IntPtr.Size;
      FPlatformLongIntSize = 4;
    }
    
    /// <summary>
    /// Stops monitoring and closes the storage before freeing the lists, because Close walks the
    /// session list. The GC handle is freed before the base class tears down.
    /// </summary>
    public override void Destroy(){
      this.StopMonitoringThread();
      this.Close();
      object Tmp = FSessionList;
      FreeAndNil(ref Tmp);
      FSessionList = (SBLists.ArrayList)Tmp;
      Tmp = FCtxList;
      FreeAndNil(ref Tmp);
      FCtxList = (SBLists.ArrayList)Tmp;
      Tmp = FKeyCtxList;
      FreeAndNil(ref Tmp);
      FKeyCtxList = (SBLists.ArrayList)Tmp;
      Tmp = FPKCS11Consumer;
      FreeAndNil(ref Tmp);
      FPKCS11Consumer = (TElPKCS11ConsumerCertStorage)Tmp;
      Tmp = FNSSParams;
      FreeAndNil(ref Tmp);
      FNSSParams = (TElPKCS11NSSParams)Tmp;
      this.DeallocateHandle();
      FModule = null;
      ReleaseArray(ref FUniqueID);
      FPKCS11Consumer = null;
      FCryptoProvider = null;
      base.Destroy();
    }
    
    /// <summary>
    /// Adds to the first session, at index 0, with the private key not marked exportable. Needs at
    /// least one open session.
    /// </summary>
    public override void Add(TElX509Certificate X509Certificate, bool CopyPrivateKey = true){
      if ((!FOpened) || (FSessionCount == 0)) {
        throw new EElCertStorageError(88104, "PKCS#11 storage is not opened");
      }
      this.Add(0, X509Certificate, CopyPrivateKey, false);
    }
    
    /// <summary>
    /// Passes an empty ID and label, so the full overload derives both from the certificate.
    /// </summary>
    public void Add(int SessionIndex, TElX509Certificate X509Certificate, bool CopyPrivateKey = true, bool Exportable = false){
      this.Add(SessionIndex, X509Certificate, CopyPrivateKey, Exportable, EmptyArray(), EmptyArray());
    }
    
    /// <summary>
    /// Writes the certificate to the given session's token, along with its private key, or only its
    /// public key when options allow. It then records a context holding a clone of the certificate
    /// and links it to its keys through UpdateCertificate. Throws when the storage is not opened,
    /// when the index is out of range, or when CopyPrivateKey is set but the private key is absent
    /// or not extractable.
    /// </summary>
    public void Add(int SessionIndex, TElX509Certificate X509Certificate, bool CopyPrivateKey, bool Exportable, byte[] ID, byte[] KeyLabel){
      TElX509Certificate Crt = default(TElX509Certificate);
      byte[] KeyLabelData = null;
      byte[] ID1 = null;
      byte[] APKI = null;
      byte[] ASerNum = default(byte[]);
      byte[] AIssuer = default(byte[]);
      byte[] ASubject = default(byte[]);
      byte[] Data = null;
      int j, AuxVal;
      uint cert_handle;
      TElPKCS11StgCtx Ctx = default(TElPKCS11StgCtx);
      TElPKCS11SessionInfo SessionInfo = default(TElPKCS11SessionInfo);
      const string LicenseErrorMessage = "Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.";
      TMessageDigest160 PKIDigest = default(TMessageDigest160);
      byte[] PKIHash = default(byte[]);
      // The license check runs before any other validation.
      CheckLicenseKey();
      if ((SwSLicenseKeySet()) && (!SwSPackageIncluded(1))) {
        throw new EElLicenseError(LicenseErrorMessage);
      }
      try{
        if (!FOpened) {
          throw new EElCertStorageError(88104, "PKCS#11 storage is not opened");
        }
        if ((SessionIndex < 0) || (SessionIndex > (FSessionList.Count - 1))) {
          throw new EElCertStorageError(88104, "Index out of bounds");
        }
        if (CopyPrivateKey && (!X509Certificate.PrivateKeyExists)) {
          throw new EElX509Error(20483, "Private key not found");
        }
        if (CopyPrivateKey && X509Certificate.PrivateKeyExists && !X509Certificate.PrivateKeyExtractable) {
          throw new EElX509Error(20500, "Private key not extractable");
        }
        // All changes to the token and the context list happen under the write lock. Chains are
        // marked for rebuilding up front.
        FSharedResource.WaitToWrite();
        try{
          FRebuildChains = true;
          SessionInfo = FSessionList[SessionIndex] as TElPKCS11SessionInfo;
          Crt = X509Certificate;
          TSBPKCS11CertStorageImportOrder ImportOrder = this.AdjustImportOrder(SessionInfo);
          var Attributes = new TElPKCS11AttributeList(FModule.PlatformAlignment, FModule.PlatformPointerSize, FModule.PlatformLongIntSize);
          try{
            // The default label joins the issuer and subject common names with " | ", for example
            // "Root CA | Alice".
            if ((KeyLabel == null) || (KeyLabel.Length == 0)) {
              KeyLabelData = BytesOfString(Crt.IssuerName.CommonName + " | " + Crt.SubjectName.CommonName);
            }
            else {
              KeyLabelData = CloneArray(KeyLabel);
            }
            Attributes.Add(3u, KeyLabelData);
            // The subject, issuer, serial number, ID and encoded certificate bytes are added as
            // attributes of the new certificate object, next to the label.
            ASubject = Crt.WriteSubject();
            Attributes.Add(257u, ASubject);
            AIssuer = Crt.WriteIssuer();
            Attributes.Add(129u, AIssuer);
            ASerNum = Crt.WriteSerialNumber();
            Attributes.Add(130u, ASerNum);
            // Without a caller ID, the subject key identifier is used, or the certificate's SHA-1
            // hash when there is none. Either value is passed through BinaryToString and stored as
            // that string's bytes, not as the raw bytes.
            if ((ID == null) || (ID.Length == 0)) {
              APKI = Crt.WriteExtensionSubjectKeyIdentifier();
              if ((APKI == null) || (APKI.Length == 0)) {
                PKIDigest = Crt.GetHashSHA1();
                PKIHash = DigestToByteArray160(PKIDigest);
                APKI = BytesOfString(BinaryToString(PKIHash));
              }
              else {
                APKI = BytesOfString(BinaryToString(APKI));
              }
              // Options bit 8, on by default, guards against duplicate IDs. While any certificate
              // or key object in any session already has this KeyID, the ID is replaced with 20
              // fresh random bytes in the same string form and checked again.
              if ((FPKCS11Options & 8) == 8) {
                for (; ; ) {
                  bool Dup = false;
                  for (j = 0; j <= this.ObjectCount - 1; j++) {
                    if (this.get_Objects(j) is TElPKCS11X509CertificateObject) {
                      ID1 = CloneArray((this.get_Objects(j) as TElPKCS11X509CertificateObject).KeyID);
                    }
                    else if (this.get_Objects(j) is TElPKCS11KeyObject) {
                      ID1 = CloneArray((this.get_Objects(j) as TElPKCS11KeyObject).KeyID);
                    }
                    else {
                      ID1 = EmptyArray();
                    }
                    if (CompareContent(ID1, APKI)) {
                      Dup = true;
                      break;
                    }
                  }
                  if (Dup) {
                    SetLength(ref APKI, 20);
                    SBRandom.__Global.SBRndGenerate(APKI, 0, (APKI != null) ? APKI.Length : 0);
                    APKI = BytesOfString(BinaryToString(APKI));
                  }
                  else {
                    break;
                  }
                }
              }
            }
            else {
              APKI = CloneArray(ID);
            }
            Attributes.Add(258u, APKI);
            // Two-pass save: the first call on an empty buffer returns the needed size in j, then
            // the sized buffer is filled.
            SetLength(ref Data, 0);
            j = 0;
            Crt.SaveToBuffer(ref Data, ref j);
            SetLength(ref Data, j);
            Crt.SaveToBuffer(ref Data, ref j);
            Attributes.Add(17u, Data);
            // Public-key-first and priv-key-first-pub-second both put the keys before the
            // certificate. The last argument chooses whether the private key goes in before the
            // public key.
            if (((ImportOrder == TSBPKCS11CertStorageImportOrder.csioPublicKeyFirst) || (ImportOrder == TSBPKCS11CertStorageImportOrder.csioPrivKeyFirstPubSecond))) {
              if (CopyPrivateKey && X509Certificate.PrivateKeyExists && X509Certificate.PrivateKeyExtractable) {
                this.AddAsymmetricKeyPair(SessionIndex, X509Certificate.KeyMaterial, KeyLabelData, APKI, Exportable, ImportOrder == TSBPKCS11CertStorageImportOrder.csioPrivKeyFirstPubSecond);
              }
              else if ((this.PKCS11Options & 2) == 2) {
                this.AddAsymmetricPublicKey(SessionIndex, X509Certificate.KeyMaterial, KeyLabelData, APKI, Exportable);
              }
            }
            // Creates the certificate as a token, non-private, modifiable object. AddObject
            // returns a flat index, so get_Objects resolves it to the object's handle.
            AuxVal = this.AddObject(SessionIndex, TSBPKCS11ObjectType.otX509Certificate, true, false, true, Attributes);
            cert_handle = this.get_Objects(AuxVal).Handle;
          } finally {
            object Tmp = Attributes;
            FreeAndNil(ref Tmp);
            Attributes = (TElPKCS11AttributeList)Tmp;
          }
          // In certificate-first and key-first order the keys are imported only after the
          // certificate object exists.
          // This still uses the same label and ID, so they can be linked later.
          if ((ImportOrder == TSBPKCS11CertStorageImportOrder.csioCertificateFirst) || (ImportOrder == TSBPKCS11CertStorageImportOrder.csioKeyFirst)) {
            if (CopyPrivateKey && X509Certificate.PrivateKeyExists && X509Certificate.PrivateKeyExtractable) {
              this.AddAsymmetricKeyPair(SessionIndex, X509Certificate.KeyMaterial, KeyLabelData, APKI, Exportable, true);
            }
            else if ((this.PKCS11Options & 2) == 2) {
              this.AddAsymmetricPublicKey(SessionIndex, X509Certificate.KeyMaterial, KeyLabelData, APKI, Exportable);
            }
          }
          // The context holds a clone of the caller's certificate, not the caller's object. If
          // filling the context fails, it is freed and the error rethrown.
          Ctx = new TElPKCS11StgCtx();
          try{
            Ctx.SlotInfo = SessionInfo.Slot;
            Ctx.Session = SessionInfo;
            Ctx.Handle = cert_handle;
            Ctx.Cert = new TElX509Certificate((TSBComponentBase)null);
            X509Certificate.Clone(Ctx.Cert, true);
            Ctx.Cert.CryptoProvider = SessionInfo.CryptoProvider;
            Ctx.Cert.BelongsTo = 2;
            Ctx.SetCertStorageName();
            FCtxList.Add(Ctx);
          } catch (Exception) {
            object Tmp = Ctx;
            FreeAndNil(ref Tmp);
            Ctx = (TElPKCS11StgCtx)Tmp;
            throw;
          }
          // Reloads the certificate from the token and links its keys. The write lock is already
          // held here, and UpdateCertificate takes it again.
          this.UpdateCertificate(Ctx);
        } finally {
          FSharedResource.Done();
        }
      } finally {
        KeyLabelData = null;
        APKI = null;
        ASerNum = null;
        AIssuer = null;
        ASubject = null;
        Data = null;
        ID1 = null;
        PKIHash = null;
      }
    }
    
    /// <summary>
    /// Does nothing when the storage is not open. Session-closing errors go through
    /// DefaultExceptionHandler; the module is unloaded and FOpened cleared only when that handler
    /// does not rethrow.
    /// </summary>
    public void Close(){
      if (FOpened) {
        this.StopMonitoringThread();
        try{
          if (FSessionCount > 0) {
            this.CloseAllSessions(null);
          }
        } catch (Exception E) {
          if (DefaultExceptionHandler(E)) {
            throw;
          }
        }
        ModuleList.UnloadModule(FModule);
        FModule = null;
        FOpened = false;
      }
    }
    
    /// <summary>
    /// Logs out and closes every session on SlotInfo, or every session when SlotInfo is null. The
    /// index does not advance after a close because CloseSession removes the entry at i. Logout and
    /// close failures each go to DefaultExceptionHandler.
    /// </summary>
    public void CloseAllSessions(TElPKCS11SlotInfo SlotInfo){
      int i;
      i = 0;
      FSharedResource.WaitToWrite();
      try{
        while (i < FSessionList.Count) {
          if (((SlotInfo != null) && (((TElPKCS11SessionInfo)FSessionList[i]).Slot == SlotInfo)) || (SlotInfo == null)) {
            try{
              TElPKCS11SessionInfo SessionInfo = (FSessionList[i] as TElPKCS11SessionInfo);
              try{
                SessionInfo.Logout();
              } catch (Exception E) {
                if (DefaultExceptionHandler(E)) {
                  throw;
                }
              }
              this.CloseSession(i);
            } catch (Exception E) {
              if (DefaultExceptionHandler(E)) {
                throw;
              }
            }
          }
          else {
            i++;
          }
        }
      } finally {
        FSharedResource.Done();
      }
    }
    
    /// <summary>
    /// Does nothing when already open, and requires DLLName to be set. Options bit 256 forces
    /// GetProcAddress-based function access, and bits 1, 4, 64 and 512 become loader flags. The
    /// platform sizes and NSS parameters also go to the loader. FOpened is set only after loading,
    /// provider setup and the monitor start have all succeeded.
    /// </summary>
    public void Open(){
      const string LicenseErrorMessage = "Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.";
      CheckLicenseKey();
      if ((SwSLicenseKeySet()) && (!SwSPackageIncluded(1))) {
        throw new EElLicenseError(LicenseErrorMessage);
      }
      if (FOpened) {
        return;
      }
      if ((FDLLName == null) || (FDLLName.Length == 0)) {
        throw new EElCertStorageError("No PKCS#11 provider DLL has been specified");
      }
      SBRandom.__Global.SBRndSeed(EmptyArray());
      var ModAccess = TSBPKCS11ProcAccess.ppaAuto;
      if ((this.PKCS11Options & 256) == 256) {
        ModAccess = TSBPKCS11ProcAccess.ppaGetProcAddress;
      }
      FModule = ModuleList.LoadModule(FDLLName, ModAccess, FTrySingleThreadedMode, (this.PKCS11Options & 1) == 1, false, (this.PKCS11Options & 4) == 4, FNSSParams, (this.PKCS11Options & 64) == 64, FPlatformPointerSize, FPlatformLongIntSize, FPlatformAlignment, (this.PKCS11Options & 512) == 512);
      // The provider receives the library path encoded as UTF-8.
      this.GetSuitableCryptoProvider().SetProviderProp(SB_PROVPROP_DLL_PATH, StrToUTF8(FDLLName));
      this.StartMonitoringThread(FSlotEventMonitoringMode);
      FOpened = true;
    }
    
    /// <summary>
    /// Detaches the consumer from the session's slot and frees that session's contexts, then
    /// removes the session and asks the module to close it. FSessionCount drops even if the module
    /// call throws.
    /// </summary>
    public void CloseSession(int SessionIndex){
      if (!FOpened) {
        throw new EElCertStorageError(88104, "PKCS#11 storage is not opened");
      }
      if ((SessionIndex < 0) || (SessionIndex > (FSessionList.Count - 1))) {
        throw new EElCertStorageError(88104, "Index out of bounds");
      }
      FSharedResource.WaitToWrite();
      try{
        TElPKCS11SessionInfo Session = (FSessionList[SessionIndex] as TElPKCS11SessionInfo);
        Session.Slot.RemoveConsumer(FPKCS11Consumer);
        this.ClearCerts(Session);
        FSessionList.Remove(Session);
        try{
          FModule.CloseSession(Session);
        } finally {
          FSessionCount--;
        }
      } finally {
        FSharedResource.Done();
      }
    }
    
    /// <summary>
    /// Options bit 4 limits the module to one session. A new session gets the configured token
    /// access mode, is appended to FSessionList, registers the consumer with its slot, and gets its
    /// own provider clone bound to its handle. Its objects are then scanned into contexts.
    /// </summary>
    public TElPKCS11SessionInfo OpenSession(int SlotIndex, bool ReadOnly){
      TElPKCS11SessionInfo result = default(TElPKCS11SessionInfo);
      if (!FOpened) {
        throw new EElCertStorageError(88104, "PKCS#11 storage is not opened");
      }
      if ((((FPKCS11Options & 4) == 4) && (FModule.SessionCount > 0))) {
        throw new EElCertStorageError("Only one session allowed");
      }
      // With options bit 16 clear, as by default, true is passed as the last argument.
      result = FModule.OpenSessionEx(SlotIndex, ReadOnly, FPKCS11Consumer, (FPKCS11Options & 16) == 0);
      if (result != null) {
        result.TokenAccessMode = FTokenAccessMode;
        FSessionList.Add(result);
        FSessionCount++;
        result.Slot.AddConsumer(FPKCS11Consumer);
        result.CryptoProvider = this.GetSuitableCryptoProvider().Clone();
        result.CryptoProvider.SetProviderProp(SB_PROVPROP_SESSION_HANDLE, GetBufferFromInt64(result.Handle));
      }
      // When no session was returned, IndexOf gives -1 and RefreshObjectList throws an index
      // error, which DefaultExceptionHandler may absorb.
      try{
        this.RefreshObjectList(FSessionList.IndexOf(result));
      } catch (Exception E) {
        if (DefaultExceptionHandler(E)) {
          throw;
        }
      }
      return result;
    }
    
    /// <summary>
    /// Drops cached object instances, rescans the token objects while holding the session, and
    /// rebuilds this session's contexts. With options bit 4, every certificate in the storage is
    /// loaded at once instead of on first access.
    /// </summary>
    public void RefreshObjectList(int SessionIndex){
      int i;
      if (!FOpened) {
        throw new EElCertStorageError(88104, "PKCS#11 storage is not opened");
      }
      if ((SessionIndex < 0) || (SessionIndex > (FSessionList.Count - 1))) {
        throw new EElCertStorageError(88104, "Index out of bounds");
      }
      TElPKCS11SessionInfo Session = (FSessionList[SessionIndex] as TElPKCS11SessionInfo);
      Session.ClearObjectInstances();
      Session.AcquireSession();
      try{
        Session.RefreshObjectList();
        this.RefreshCertificateContexts(Session);
        if ((this.PKCS11Options & 4) == 4) {
          for (i = 0; i <= this.Count - 1; i++) {
            GetCertificates(i);
          }
        }
      } finally {
        Session.ReleaseSession();
      }
    }
    
    /// <summary>
    /// Rebuilds this session's contexts from its current objects. It frees the session's
    /// certificate contexts and adds one per certificate object, then does the same for key
    /// contexts. Contexts of other sessions stay in place, and new contexts are appended at the
    /// end.
    /// </summary>
    public void RefreshCertificateContexts(TElPKCS11SessionInfo SessionInfo){
      int i;
      TElPKCS11StgCtx Ctx;
      object Tmp;
      i = 0;
      // Each entry is taken out of the list before it is freed, so the list never holds a freed
      // context.
      while (i < FCtxList.Count) {
        if (((TElPKCS11StgCtx)FCtxList[i]).Session == SessionInfo) {
          Ctx = FCtxList[i] as TElPKCS11StgCtx;
          FCtxList.RemoveAt(i);
          Tmp = Ctx;
          FreeAndNil(ref Tmp);
          Ctx = (TElPKCS11StgCtx)Tmp;
        }
        else {
          i++;
        }
      }
      for (i = 0; i <= SessionInfo.ObjectCount - 1; i++) {
        if (SessionInfo[i] is TElPKCS11X509CertificateObject) {
          this.AddCertContext(SessionInfo, SessionInfo[i] as TElPKCS11X509CertificateObject);
        }
      }
      i = 0;
      while (i < FKeyCtxList.Count) {
        if (((TElPKCS11StgCtx)FKeyCtxList[i]).Session == SessionInfo) {
          Ctx = FKeyCtxList[i] as TElPKCS11StgCtx;
          FKeyCtxList.RemoveAt(i);
          Tmp = Ctx;
          FreeAndNil(ref Tmp);
          Ctx = (TElPKCS11StgCtx)Tmp;
        }
        else {
          i++;
        }
      }
      // A key that cannot be wrapped goes to DefaultExceptionHandler; when the handler returns
      // false, the remaining keys are still added.
      for (i = 0; i <= SessionInfo.ObjectCount - 1; i++) {
        if (SessionInfo[i] is TElPKCS11KeyObject) {
          try{
            this.AddKeyContext(SessionInfo, SessionInfo[i]);
          } catch (Exception E) {
            if (DefaultExceptionHandler(E)) {
              throw;
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Rebinds existing contexts to fresh handles without recreating them. Walking the session's
    /// objects in order, the n-th certificate object updates FCtxList[n] and the n-th key object
    /// updates FKeyCtxList[n], matched by position in the whole lists. Once a counter passes the
    /// end of its list, further objects of that kind are skipped.
    /// </summary>
    public void UpdateCertificateContexts(TElPKCS11SessionInfo SessionInfo){
      int ICert, IKey, i;
      TElPKCS11StgCtx Ctx;
      bool b1;
      byte[] ObjID, ObjSubject, data1;
      TElPKCS11Object po, po1;
      ICert = 0;
      IKey = 0;
      for (i = 0; i <= SessionInfo.ObjectCount - 1; i++) {
        if ((ICert < FCtxList.Count) && (SessionInfo[i] is TElPKCS11X509CertificateObject)) {
          b1 = false;
          Ctx = FCtxList[ICert] as TElPKCS11StgCtx;
          Ctx.Handle = SessionInfo[i].Handle;
          ObjID = GetObjectID(Ctx.Session.Handle, Ctx.Handle);
          ObjSubject = TElPKCS11Utils.GetObjectAttribute(FModule, Ctx.Session.Handle, Ctx.Handle, 257u);
          // Key linking follows the same steps as UpdateCertificate, but touches Ctx.Cert only
          // when it is already loaded.
          if (((ObjID != null) && (ObjID.Length > 0)) || ((ObjSubject != null) && (ObjSubject.Length > 0))) {
            po = Ctx.Session.GetObjectBySubjectOrID(TSBPKCS11ObjectType.otPrivateKey, ObjSubject, ObjID, (this.PKCS11Options & 32) == 0, (this.PKCS11Options & 32) == 0);
            if (po != null) {
              if (Ctx.Cert != null) {
                Ctx.Cert.KeyMaterial.KeyHandle = po.Handle;
                Ctx.Cert.KeyMaterial.SessionHandle = Ctx.Session.Handle;
              }
              b1 = true;
              Ctx.PrivKeyHandle = po.Handle;
              try{
                data1 = TElPKCS11Utils.GetObjectAttribute(this.Module, Ctx.Session.Handle, Ctx.PrivKeyHandle, 256u);
                if ((data1 != null) && (data1.Length == 4)) {
                  Ctx.KeyType = (uint)(BitConverter.ToInt32(data1, 0));
                }
              } catch (EElCertStorageError e) {
                if ((e.ErrorCode != 106) && (e.ErrorCode != 17)) {
                  throw;
                }
              }
            }
            po = Ctx.Session.GetObjectBySubjectOrID(TSBPKCS11ObjectType.otPublicKey, ObjSubject, ObjID, (this.PKCS11Options & 32) == 0, (this.PKCS11Options & 32) == 0);
            if (po != null) {
              Ctx.PubKeyHandle = po.Handle;
              if ((!b1) && (Ctx.Cert != null)) {
                Ctx.Cert.KeyMaterial.KeyHandle = po.Handle;
                Ctx.Cert.KeyMaterial.SessionHandle = Ctx.Session.Handle;
              }
            }
          }
          ICert++;
        }
        // The new handles are written into the key context's crypto key properties; secret keys
        // also get the session handle.
        if ((IKey < FKeyCtxList.Count) && (SessionInfo[i] is TElPKCS11KeyObject)) {
          Ctx = FKeyCtxList[IKey] as TElPKCS11StgCtx;
          po1 = SessionInfo[i];
          if (po1 is TElPKCS11SecretKeyObject) {
            Ctx.Key.CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_SESSION_HANDLE, GetBufferFromInt64(SessionInfo.Handle));
            Ctx.Key.CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_KEY_HANDLE, GetBufferFromInt64(po1.Handle));
          }
          else if ((po1 is TElPKCS11PublicKeyObject) || (po1 is TElPKCS11PrivateKeyObject)) {
            Ctx.Key.CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_KEY_HANDLE, GetBufferFromInt64(po1.Handle));
            if (po1 is TElPKCS11PublicKeyObject)
            {
              Ctx.Key.CryptoKey.SetKeyProp(SB_KEYPROP_PKCS11_PUBKEY_HANDLE, GetBufferFromInt64(po1.Handle));
            }
          }
          IKey++;
        }
      }
    }
    
    /// <summary>
    /// Deletes the certificate object from the token, along with any private and public key objects
    /// linked in its context, then frees the context. All remaining certificates are then reloaded
    /// and relinked; failures in that step go to DefaultExceptionHandler.
    /// </summary>
    public override void Remove(int Index){
      int i;
      if (!FOpened) {
        throw new EElCertStorageError(88104, "PKCS#11 storage is not opened");
      }
      if ((Index < 0) || (Index > (FCtxList.Count - 1))) {
        throw new EElCertStorageError(88104, "Index out of bounds");
      }
      FSharedResource.WaitToWrite();
      try{
        TElPKCS11StgCtx Ctx = FCtxList[Index] as TElPKCS11StgCtx;
        TElPKCS11SessionInfo Session = Ctx.Session;
        if (Ctx.PrivKeyHandle != 0) {
          Session.RemoveObjectByHandle(Ctx.PrivKeyHandle);
        }
        if (Ctx.PubKeyHandle != 0) {
          Session.RemoveObjectByHandle(Ctx.PubKeyHandle);
        }
        Session.RemoveObjectByHandle(Ctx.Handle);
        FCtxList.Remove(Ctx);
        object Tmp = Ctx;
        FreeAndNil(ref Tmp);
        Ctx = (TElPKCS11StgCtx)Tmp;
        FRebuildChains = true;
        try{
          for (i = 0; i <= FCtxList.Count - 1; i++) {
            this.UpdateCertificate(FCtxList[i] as TElPKCS11StgCtx);
          }
        } catch (Exception E) {
          if (DefaultExceptionHandler(E)) {
            throw;
          }
        }
      } finally {
        FSharedResource.Done();
      }
    }
    
    /// <summary>
    /// Creates an object in one session and returns its flat index for get_Objects. For example,
    /// with sessions of 3 and 5 objects, a new object at index 2 of session 1 gives 3 + 2 = 5.
    /// SessionIndex is not range-checked here.
    /// </summary>
    public int AddObject(int SessionIndex, TSBPKCS11ObjectType ObjectType, bool Token, bool Private, bool Modifiable, TElPKCS11AttributeList Attributes){
      TElPKCS11SessionInfo SessionInfo;
      int Offset = 0;
      int Index, i;
      for (i = 0; i <= SessionIndex - 1; i++) {
        Offset += ((TElPKCS11SessionInfo)FSessionList[i]).ObjectCount;
      }
      SessionInfo = FSessionList[SessionIndex] as TElPKCS11SessionInfo;
      Index = SessionInfo.AddObject(ObjectType, Token, Private, Modifiable, Attributes);
      return Offset + Index;
    }
    
    /// <summary>
    /// Returns the session at this position in FSessionList; exposed under the indexer name
    /// Session.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Session")]
    public TElPKCS11SessionInfo this[int Index]  {
      get {
        return GetSession(Index);
      }
    }
    
    /// <summary>
    /// Uses the flat cross-session index described at GetPKCS11Object.
    /// </summary>
    public TElPKCS11Object get_Objects(int Index){
      return GetPKCS11Object(Index);
    }
    
    public int Count {
      get {
        return GetCount();
      }
    }
    
    public int ObjectCount {
      get {
        return GetObjectCount();
      }
    }
    
    public int SessionCount {
      get {
        return GetSessionCount();
      }
    }
    
    public byte[] UniqueID {
      get {
        return FUniqueID;
      }
    }
    
    public TElPKCS11Module Module {
      get {
        return FModule;
      }
    }
    
    /// <summary>
    /// Read only by Open, so a change takes effect at the next Open.
    /// </summary>
    public bool TrySingleThreadedMode {
      set {
        FTrySingleThreadedMode = value;
      }
    }
    
    public string DLLName {
      set {
        this.SetDLLName(value);
      }
    }
    
    public TElCustomCryptoProvider CryptoProvider {
      set {
        this.SetCryptoProvider(value);
      }
    }
    
    /// <summary>
    /// Read each time a bit is checked, so most changes apply to the next call that tests them;
    /// bits passed to the loader apply only at the next Open.
    /// </summary>
    public int PKCS11Options {
      get {
        return FPKCS11Options;
      }
      set {
        FPKCS11Options = value;
      }
    }
    
    /// <summary>
    /// Applied to sessions opened after the change.
    /// </summary>
    public TSBPKCS11TokenAccessMode TokenAccessMode {
      set {
        FTokenAccessMode = value;
      }
    }
    
    /// <summary>
    /// Read by AdjustImportOrder on each Add.
    /// </summary>
    public TSBPKCS11CertStorageImportOrder ImportOrder {
      set {
        FImportOrder = value;
      }
    }
    
    public TElPKCS11NSSParams NSSParams {
      get {
        return FNSSParams;
      }
    }
    
    /// <summary>
    /// The platform sizes and alignment go to the module loader at Open. Add builds its attribute
    /// list from the loaded module's own values instead.
    /// </summary>
    public int PlatformPointerSize {
      set {
        FPlatformPointerSize = value;
      }
    }
    
    public int PlatformLongIntSize {
      set {
        FPlatformLongIntSize = value;
      }
    }
    
    public int PlatformAlignment {
      set {
        FPlatformAlignment = value;
      }
    }
  }
}
