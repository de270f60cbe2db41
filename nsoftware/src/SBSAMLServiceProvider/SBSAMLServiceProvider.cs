/*
 * Supports a SAML service provider with three parts. A session object tracks one sign-in
 * conversation: its stage, the IDs of pending authentication and logout requests, the returned
 * name ID and its session indexes. A memory cache keeps the ID and issue instant of each assertion
 * added to it, so a caller can later ask whether an assertion with the same pair was already seen.
 * Add and Find guard the cache list with one write lock through Lock and Unlock, which record the
 * owning thread. A helper reduces a URL to its path.
 */
using System;
using System.Threading;
using nsoftware.ZalreNo;
using SBCustomCertStorage = nsoftware.ZalreNo.SBCustomCertStorage;
using SBX509 = nsoftware.ZalreNo.SBX509;
using SBCRLCommon = nsoftware.ZalreNo.SBCRLCommon;
using SBUtils = nsoftware.ZalreNo.SBUtils;
using SBWinCertStorage = nsoftware.ZalreNo.SBWinCertStorage;
using SBMIMEStream = nsoftware.ZalreNo.SBMIMEStream;
using SBCAPICommon = nsoftware.ZalreNo.SBCAPICommon;
using SBRDNHelpers = nsoftware.ZalreNo.SBRDNHelpers;
using SBSharedResource = nsoftware.ZalreNo.SBSharedResource;
using SBPDFSignatureHandler = nsoftware.ZalreNo.SBPDFSignatureHandler;
using SBXMLSec = nsoftware.ZalreNo.SBXMLSec;
using SBMessages = nsoftware.ZalreNo.SBMessages;
using SBXMLSAMLMessages = nsoftware.ZalreNo.SBXMLSAMLMessages;
using SBSharedResourceSynchro = nsoftware.ZalreNo.SBSharedResourceSynchro;
using SBBaseClasses = nsoftware.ZalreNo.SBBaseClasses;
using SBStrUtils = nsoftware.ZalreNo.SBStrUtils;
using SBTypes = nsoftware.ZalreNo.SBTypes;
using SBTypedefs = nsoftware.ZalreNo.SBTypedefs;
using SBHTTPCommonConstants = nsoftware.ZalreNo.SBHTTPCommonConstants;
using SBLists = nsoftware.ZalreNo.SBLists;
using SBStringList = nsoftware.ZalreNo.SBStringList;
using SBXMLAttributes = nsoftware.ZalreNo.SBXMLAttributes;
using SBXMLConsts = nsoftware.ZalreNo.SBXMLConsts;
using SBXMLDefs = nsoftware.ZalreNo.SBXMLDefs;
using SBXMLDSigCommon = nsoftware.ZalreNo.SBXMLDSigCommon;
using SBXMLException = nsoftware.ZalreNo.SBXMLException;
using SBSharedResourceSender = nsoftware.ZalreNo.SBSharedResourceSender;
using SBPKCS11Exception = nsoftware.ZalreNo.SBPKCS11Exception;
using SBHTTPCommon = nsoftware.ZalreNo.SBHTTPCommon;
using SBDB = nsoftware.ZalreNo.SBDB;
using SBDbStore = nsoftware.ZalreNo.SBDbStore;
using SBGraphics = nsoftware.ZalreNo.SBGraphics;
using SBTSPClient = nsoftware.ZalreNo.SBTSPClient;
using SBPDF = nsoftware.ZalreNo.SBPDF;
using SBPDFCoreTypes = nsoftware.ZalreNo.SBPDFCoreTypes;
using SBXMPPass = nsoftware.ZalreNo.SBXMPPass;
using SBTLSITLSAsyncDispatch = nsoftware.ZalreNo.SBTLSITLSAsyncDispatch;
using SBSMTPClient = nsoftware.ZalreNo.SBSMTPClient;
using SBCrypto = nsoftware.ZalreNo.SBCrypto;
using SBXMLSAMLCommon = nsoftware.ZalreNo.SBXMLSAMLCommon;
using SBXMLSAMLCore = nsoftware.ZalreNo.SBXMLSAMLCore;

namespace SBSAMLServiceProvider
{
  //SAML SP Session class
  public class TElSAMLSPSession : SBXMLSAMLCommon.TElSAMLSession
  {
    /// <summary>
    /// Starts at spsStart in the constructor; the setter stores any stage with no check on order.
    /// </summary>
    private TSBSAMLSPStage FStage;
    /// <summary>
    /// Empty until Generate stores a random string here; callers can read it but not set it.
    /// </summary>
    private string FSAMLSession;
    private string FAuthnRequestID;
    private string FLogoutRequestID;
    private bool FSAMLCookieSet;
    /// <summary>
    /// Not created by the constructor, so it is null until assigned; Destroy frees whatever object
    /// it holds at that moment.
    /// </summary>
    private SBXMLSAMLCore.TElSAMLID FNameID;
    /// <summary>
    /// Created in the constructor and freed in Destroy; the property exposes it read-only, so
    /// callers fill this list rather than replace it.
    /// </summary>
    private SBStringList.TElStringList FSessionIndexes;
    private bool FRedirected;
    public TElSAMLSPSession() : base()
    {
      FSAMLSession = SBStrUtils.__Global.EmptyString;
      FSessionIndexes = new SBStringList.TElStringList();
      FAuthnRequestID = SBStrUtils.__Global.EmptyString;
      FLogoutRequestID = SBStrUtils.__Global.EmptyString;
      FStage = TSBSAMLSPStage.spsStart;
      FSAMLCookieSet = false;
      FRedirected = false;
    }

    /// <summary>
    /// Releases the strings and frees the owned list and name ID before base.Destroy runs; FNameID
    /// is freed only when it is not null.
    /// </summary>
    public override void Destroy()
    {
      SBUtils.__Global.ReleaseString(ref FSAMLSession);
      SBUtils.__Global.ReleaseString(ref FAuthnRequestID);
      SBUtils.__Global.ReleaseString(ref FLogoutRequestID);
      object tempRef_FSessionIndexes = FSessionIndexes;
      SBUtils.__Global.FreeAndNil(ref tempRef_FSessionIndexes);
      FSessionIndexes = (SBStringList.TElStringList)tempRef_FSessionIndexes;
      if (FNameID != null)
      {
        object tempRef_FNameID = FNameID;
        SBUtils.__Global.FreeAndNil(ref tempRef_FNameID);
        FNameID = (SBXMLSAMLCore.TElSAMLID)tempRef_FNameID;
      }
      base.Destroy();
    }

    /// <summary>
    /// The base session is generated first with the given TTL, then a fresh random SAMLSession
    /// value replaces any earlier one, so each call yields a new value.
    /// </summary>
    public override void Generate(int TTL)
    {
      base.Generate(TTL);
      FSAMLSession = SBXMLSAMLCore.__Global.RandomString();
    }

    public TSBSAMLSPStage Stage
    {
      get { return FStage; }
      set { FStage = value; }
    }

    public string SAMLSession
    {
      get { return FSAMLSession; }
    }

    public string AuthnRequestID
    {
      get { return FAuthnRequestID; }
      set { FAuthnRequestID = value; }
    }

    public string LogoutRequestID
    {
      get { return FLogoutRequestID; }
      set { FLogoutRequestID = value; }
    }

    public bool SAMLCookieSet
    {
      get { return FSAMLCookieSet; }
      set { FSAMLCookieSet = value; }
    }

    public SBXMLSAMLCore.TElSAMLID NameID
    {
      get { return FNameID; }
      set { FNameID = value; }
    }

    public SBStringList.TElStringList SessionIndexes
    {
      get { return FSessionIndexes; }
    }

    public bool Redirected
    {
      get { return FRedirected; }
      set { FRedirected = value; }
    }
  }

  //TElSAMLMemoryOneTimeUseCache class
  [SBTypes.PopulateAsyncMethods(true)]
  public class TElSAMLMemoryOneTimeUseCache : TElSAMLCustomOneTimeUseCache
  {
    /// <summary>
    /// One write lock serialises every list operation; FLockOwner holds the managed thread ID of
    /// the thread holding it, and 0 when no thread does.
    /// </summary>
    protected SBSharedResource.TElSharedResource FMtx;
    private int FLockOwner;

    /// <summary>
    /// Holds TElSAMLOneTimeUseRecord items in the order Add was called; duplicates are not
    /// rejected.
    /// </summary>
    protected SBLists.ArrayList FList;
    public TElSAMLMemoryOneTimeUseCache() : base()
    {
      FMtx = new SBSharedResource.TElSharedResource();
      FList = new SBLists.ArrayList();
    }

    /// <summary>
    /// Takes the write lock, frees each record and then the list; the mutex itself is freed in
    /// finally, so it goes even if freeing a record throws.
    /// </summary>
    public override void Destroy()
    {
      FMtx.WaitToWrite();
      try
      {
        TElSAMLOneTimeUseRecord Rec;
        int i;
        int stop;
        object tempRef_FList;
        // With Count 0, stop is -1 and the loop is skipped; with Count 3, stop becomes 2 and then
        // 3, so i runs 0, 1, 2.
        stop = FList.Count - 1;
        i = 0;
        if (i <= stop)
        {
          stop += 1;
          do
          {
            Rec = FList[i] as TElSAMLOneTimeUseRecord;
            // FreeAndNil takes a ref object, so the typed reference goes through a temporary and
            // is cast back.
            tempRef_FList = Rec;
            SBUtils.__Global.FreeAndNil(ref tempRef_FList);
            Rec = (TElSAMLOneTimeUseRecord)tempRef_FList;
            ++i;
          } while (i != stop);
        }
        tempRef_FList = FList;
        SBUtils.__Global.FreeAndNil(ref tempRef_FList);
        FList = (SBLists.ArrayList)tempRef_FList;
      }
      finally
      {
        object tempRef_FMtx = FMtx;
        SBUtils.__Global.FreeAndNil(ref tempRef_FMtx);
        FMtx = (SBSharedResource.TElSharedResource)tempRef_FMtx;
      }
      base.Destroy();
    }

    /// <summary>
    /// FLocked makes Lock idempotent: a second call from the thread holding the lock does not wait on the mutex again.
    /// Unlock must be paired with it, or the write lock on FMtx is held for good.
    /// </summary>
    public override void Lock()
    {
      // A different thread that finds FLocked set blocks in WaitToWrite until the owner calls
      // Unlock.
      if (!FLocked || FLockOwner != Thread.CurrentThread.ManagedThreadId)
      {
        FMtx.WaitToWrite();
        FLockOwner = Thread.CurrentThread.ManagedThreadId;
        FLocked = true;
      }
    }

    public override void Unlock()
    {
      // A call from a thread that does not own the lock does nothing; the owner and flag are
      // cleared before Done, so a thread waiting in Lock sets its own values afterwards.
      if (FLocked && FLockOwner == Thread.CurrentThread.ManagedThreadId)
      {
        FLockOwner = 0;
        FLocked = false;
        FMtx.Done();
      }
    }

    public override int Add(SBXMLSAMLCore.TElSAMLAssertionElement Assertion)
    {
      // The record is built outside the lock; StringSubstring from index 0 takes the whole
      // assertion ID.
      TElSAMLOneTimeUseRecord rec = new TElSAMLOneTimeUseRecord();
      rec.ID = SBStrUtils.__Global.StringSubstring(Assertion.ID, 0);
      rec.IssueInstant = Assertion.IssueInstant;
      Lock();
      try
      {
        // Returns the index the record received in the list.
        return FList.Add(rec);
      }
      finally
      {
        Unlock();
      }
    }

    /// <summary>
    /// Linear scan under the lock; an empty list returns false.
    /// </summary>
    public override bool Find(SBXMLSAMLCore.TElSAMLAssertionElement Assertion)
    {
      int i;
      bool result = false;
      Lock();
      try
      {
        int stop;
        stop = FList.Count - 1;
        i = 0;
        if (i <= stop)
        {
          stop += 1;
          do
          {
            // A match needs both the ID string and the issue instant to agree; the same ID with
            // another IssueInstant is not found.
            if ((SBStrUtils.__Global.StringEquals(Assertion.ID, (FList[i] as TElSAMLOneTimeUseRecord).ID) && SBUtils.__Global.DateTimeCompare(Assertion.IssueInstant, (FList[i] as TElSAMLOneTimeUseRecord).IssueInstant)==0))
            {
              result = true;
              // Returning inside try still runs the finally block, so the lock is released on a
              // match too.
              return result;
            }
            ++i;
          } while (i != stop);
        }
      }
      finally
      {
        Unlock();
      }
      return result;
    }
  }

  /// <summary>
  /// Holds routines shared by the classes in this namespace.
  /// </summary>
  public class __Global //class to replicate module-level routines and variables
  {
    //Extracts path from URL
    internal static string URLExtractPath(string URL)
    {
      string result;
      string schm = null;
      string hst = null;
      string p = null;
      string s = null;
      string ext1 = null;
      string pth = null;
      string qry = null;
      ushort prt = (ushort)0;
      
      // A URL beginning with '/' is taken as already a path, so "/sso/acs" comes back unchanged; a
      // null or empty URL goes to ParseURL.
      if ((URL!= null ? URL.Length : 0) > 0 && URL[0] == '/')
        result = URL;
      else
      {
        SBStrUtils.__Global.ParseURL(URL, true, ref schm, ref hst, ref p, ref s, ref prt, ref pth, ref ext1, ref qry);
        result = pth;
      }
      // The parse outputs are released on both branches; on the '/' branch they are still null.
      SBUtils.__Global.ReleaseString(ref schm);
      SBUtils.__Global.ReleaseString(ref hst);
      SBUtils.__Global.ReleaseString(ref p);
      SBUtils.__Global.ReleaseString(ref s);
      SBUtils.__Global.ReleaseString(ref ext1);
      SBUtils.__Global.ReleaseString(ref pth);
      SBUtils.__Global.ReleaseString(ref qry);
      return result;
    }
  }

  //Exceptions
  public class EElSAMLSPError : SBXMLSAMLCore.EElSAMLError
  {
    /// <summary>
    /// Only passes the message on to the base SAML error.
    /// </summary>
    public EElSAMLSPError(string AMessage) : base(AMessage)
    {
    }
  }

  /// <summary>
  /// An entry in the one-time-use cache; its IssueInstant keeps the DateTime default until set.
  /// </summary>
  public class TElSAMLOneTimeUseRecord : SBBaseClasses.TSBDisposableBase
  {
    protected string FID;
    protected System.DateTime FIssueInstant;
    public TElSAMLOneTimeUseRecord() : base()
    {
      FID = SBStrUtils.__Global.EmptyString;
    }

    /// <summary>
    /// Releases the ID string before the base cleanup.
    /// </summary>
    public override void Destroy()
    {
      SBUtils.__Global.ReleaseString(ref FID);
      base.Destroy();
    }

    public string ID
    {
      get { return FID; }
      set { FID = value;  }
    }

    public System.DateTime IssueInstant
    {
      get { return FIssueInstant; }
      set { FIssueInstant = value;  }
    }
  }
}
