/*
 * Converts between plain integer, flag and string values and the enumerations, messages and
 * objects of the SB libraries, and formats mail addresses, IMAP search keys and error text.
 * InternalUtils holds stateless converters plus two lazily run, lock-guarded initialisers for the
 * MIME and PDF libraries. LibraryStatus is a process-wide singleton kept in LibraryStatusHolder.
 * DataCache keeps byte arrays keyed by an id and a string key in reusable CacheItem slots, with
 * every operation done under the write side of a TElSharedResource. TlsInfoHelper and
 * VerificationHelper copy TLS connection details and map public-key and JOSE signature or
 * decryption results to integer codes or text.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using SBSharedResource;

/// <summary>
/// Static helpers. Apart from the two initialisation flags, none of them keeps state between calls.
/// </summary>
public static class InternalUtils {
    
    /// <summary>
    /// Set only inside InitializeMIME while the global lock is held. It is read once without the
    /// lock for a fast exit and again under the lock.
    /// </summary>
    internal static bool mimeInitialized = false;
    /// <summary>
    /// Plays the same role for InitializePDF as mimeInitialized does for InitializeMIME.
    /// </summary>
    internal static  bool pdfInitialized = false;
    
    /// <summary>
    /// 1 gives individual, 2 gives commercial, and any other value, including 0 and negative
    /// numbers, gives unknown.
    /// </summary>
    internal static SBAuthenticode.TSBAuthenticodeStatementType ToStatementType(int value) {
        switch (value) {
            case 1: return SBAuthenticode.TSBAuthenticodeStatementType.acsIndividual;
            case 2: return SBAuthenticode.TSBAuthenticodeStatementType.acsCommercial;
            default: return SBAuthenticode.TSBAuthenticodeStatementType.acsUnknown;
        }
    }
    
    /// <summary>
    /// Only 1 gives the legacy type. Every other value, 0 included, gives the trusted type.
    /// </summary>
    internal static SBAuthenticode.TSBAuthenticodeTimestampType ToTimestampType(int value) {
        if (value == 1) 
            return SBAuthenticode.TSBAuthenticodeTimestampType.actLegacy;
        else 
            return SBAuthenticode.TSBAuthenticodeTimestampType.actTrusted;
    }
    
    /// <summary>
    /// Uses the same scale as PublicKeyResultToInt and GetSignatureValidity: 0 valid, 2 invalid, 3
    /// no signer or key, 4 corrupted. Both acvInvalid and acvFileChanged map to 2, and any unlisted
    /// validity maps to 1.
    /// </summary>
    internal static int ValidityToInt(SBAuthenticode.TSBAuthenticodeValidity validity) {
        switch (validity) {
            case SBAuthenticode.TSBAuthenticodeValidity.acvValid: return 0;
            case SBAuthenticode.TSBAuthenticodeValidity.acvInvalid: return 2;
            case SBAuthenticode.TSBAuthenticodeValidity.acvCorrupted: return 4;
            case SBAuthenticode.TSBAuthenticodeValidity.acvNoSigner: return 3;
            case SBAuthenticode.TSBAuthenticodeValidity.acvFileChanged: return 2;
            default: return 1;
        }
    }
    
    /// <summary>
    /// Remaps six bits from the short layout to the int layout: 1→1, 4→2, 16→4, 2→8, 64→16, 8→32.
    /// Other bits are dropped. For example, 0x14 (4|16) becomes 2|4 = 6.
    /// </summary>
    internal static  int ConvertFlagsToInt(short flags) {
        int result = 0;

        if ((flags & 1) != 0)
            result = result | 1;
        if ((flags & 4) != 0)
            result = result | 2;
        if ((flags & 16) != 0)
            result = result | 4;
        if ((flags & 2) != 0)
            result = result | 8;
        if ((flags & 64) != 0)
            result = result | 16;
        if ((flags & 8) != 0)
            result = result | 32;
      return result;
    }
    
    /// <summary>
    /// Inverse of ConvertFlagsToInt for the same six bits, so 6 (2|4) gives 4|16 = 20. A round trip
    /// keeps only those six bits.
    /// </summary>
    internal static short ConvertFlagsToShort(int flags) {
        short result = 0;

        if ((flags & 1) != 0)
            result |= 1;
        if ((flags & 2) != 0)
            result |= 4;
        if ((flags & 4) != 0)
            result |= 16;
        if ((flags & 8) != 0)
            result |= 2;
        if ((flags & 16) != 0)
            result |= 64;
        if ((flags & 32) != 0)
            result |= 8;
      return result;
    }

    /// <summary>
    /// A null address, or one where sbx200hu.u holds for both Alias and Address, yields
    /// sbx200hu.h(). Without an alias the bare Address is returned. Otherwise the result has the
    /// form "Alias" &lt;Address&gt;.
    /// </summary>
    internal static  string FormatMailAddress(SBMIME.TElMailAddress address)
    {
      string result;
      if (address == null || (sbx200hu.u(address.Alias) && sbx200hu.u(address.Address)))
      {
        result = sbx200hu.h();
        return result;
      }
      if (sbx200hu.u(address.Alias))
      {
        result = address.Address;
        return result;
      }
      result = "\"" + address.Alias + "\" <" + address.Address + ">";
      return result;
    }
    
    /// <summary>
    /// Produces "Name": a1, a2; with the members formatted by FormatMailAddress. The ", " separator
    /// goes in only once the accumulated text no longer satisfies sbx200hu.u. A group with no
    /// members still gives "Name": ;.
    /// </summary>
    internal static string FormatMailAddressGroup(SBMIME.TElMailAddressGroup group) {
        string addresses;
        string address;
        Int32 index;
        Int32 lastIndex;
        string result;

        if (group == null)
            return sbx200hu.h();
        result = "\"" + group.Name + "\": ";
        addresses = sbx200hu.h();
        lastIndex = group.AddressesCount - 1;
        for (index = 0; index <= lastIndex; index++)
        {
            address = InternalUtils.FormatMailAddress(group[index]);
            if (!sbx200hu.u(addresses))
                addresses = addresses + ", ";
            addresses = addresses + address;
        }
        result = result + addresses + ";";
        return result;
    }
    
    /// <summary>
    /// Joins all groups first, then all individual addresses, into one comma-separated string. The
    /// first item goes in without a separator because result still satisfies sbx200hu.u at that
    /// point.
    /// </summary>
    internal static  string FormatMailAddressList(SBMIME.TElMailAddressList list)
    {
      string separator;
      Int32 index;
      Int32 lastIndex;
      string item;
      string result;
      result = sbx200hu.h();
      if (list == null || (list.Count == 0 && list.GroupsCount == 0))
        return result;
      lastIndex = list.GroupsCount - 1;
      for (index = 0; index <= lastIndex; index++)
      {
        item = InternalUtils.FormatMailAddressGroup(list.GetGroup(index));
        separator = sbx200hu.h();
        if (!sbx200hu.u(result))
          separator = ", ";
        result = result + separator + item;
      }
      lastIndex = list.Count - 1;
      for (index = 0; index <= lastIndex; index++)
      {
        item = InternalUtils.FormatMailAddress(list.GetAddress(index));
        separator = sbx200hu.h();
        if (!sbx200hu.u(result))
          separator = ", ";
        result = result + separator + item;
      }
      return result;
    }
    
    /// <summary>
    /// Builds an IMAP SEARCH key string. Bits 1, 2, 4, 8, 16 and 32 of setFlags add ANSWERED,
    /// DELETED, DRAFT, FLAGGED, RECENT and SEEN. Bits 1, 2, 4, 8 and 32 of unsetFlags add the UN
    /// forms, and unsetFlags bit 16 adds nothing. For example, setFlags = 33 with unsetFlags = 2
    /// gives "ANSWERED SEEN UNDELETED".
    /// </summary>
    internal static string FormatSearchFlags(int setFlags, int unsetFlags) {
        string separator;
        string result;

        // ALL is returned only when both masks are zero. If only unchecked bits are set (for
        // example setFlags = 64), the result stays at sbx200hu.h().
        if (setFlags == 0 && unsetFlags == 0)
            result = "ALL";
        else
        {
            result = sbx200hu.h();
            separator = sbx200hu.h();
            // ANSWERED is the first possible key, so it is assigned directly without a separator.
            // Every later key is prefixed with the current separator, which turns into a space
            // once any key has been written.
            if ((setFlags & 1) != 0)
            {
                result = "ANSWERED";
                separator = " ";
            }
            if ((setFlags & 2) != 0)
            {
                result = result + separator + "DELETED";
                separator = " ";
            }
            if ((setFlags & 4) != 0)
            {
                result = result + separator + "DRAFT";
                separator = " ";
            }
            if ((setFlags & 8) != 0)
            {
                result = result + separator + "FLAGGED";
                separator = " ";
            }
            if ((setFlags & 16) != 0)
            {
                result = result + separator + "RECENT";
                separator = " ";
            }
            if ((setFlags & 32) != 0)
            {
                result = result + separator + "SEEN";
                separator = " ";
            }
            if ((unsetFlags & 1) != 0)
            {
                result = result + separator + "UNANSWERED";
                separator = " ";
            }
            if ((unsetFlags & 2) != 0)
            {
                result = result + separator + "UNDELETED";
                separator = " ";
            }
            if ((unsetFlags & 4) != 0)
            {
                result = result + separator + "UNDRAFT";
                separator = " ";
            }
            if ((unsetFlags & 8) != 0)
            {
                result = result + separator + "UNFLAGGED";
                separator = " ";
            }
            if ((unsetFlags & 32) != 0)
            {
                result = result + separator + "UNSEEN";
                separator = " ";
            }
        }
        return result;
    }
    
    /// <summary>
    /// Double-checked initialisation: a quick unlocked check, then a second check under the global
    /// lock, so that concurrent callers run the library setup at most once.
    /// </summary>
    internal static void InitializePDF() {
        if (InternalUtils.pdfInitialized)
            return;
        SBUtils.__Global.AcquireGlobalLock();
        try
        {
            if (InternalUtils.pdfInitialized)
                return;
            SBPDF.__Global.Initialize();
            SBPDFSecurity.__Global.Initialize();
            SBPAdES.__Global.Initialize();
            // Any exception from unregistering is swallowed. This lets the registration below
            // proceed whether or not the handlers were registered before.
            try
            {
                SBPDF.__Global.UnregisterSecurityHandler(SBPDFSecurity.TElPDFPasswordSecurityHandler.MetaClass.Instance);
                SBPDF.__Global.UnregisterSecurityHandler(SBPDFSecurity.TElPDFPublicKeySecurityHandler.MetaClass.Instance);
                SBPDF.__Global.UnregisterSecurityHandler(SBPAdES.TElPDFAdvancedPublicKeySecurityHandler.MetaClass.Instance);
            }
            catch (Exception )
            {
            }
            SBPDF.__Global.RegisterSecurityHandler(SBPAdES.TElPDFAdvancedPublicKeySecurityHandler.MetaClass.Instance);
            SBPDF.__Global.RegisterSecurityHandler(SBPDFSecurity.TElPDFPasswordSecurityHandler.MetaClass.Instance);
            SBPDF.__Global.RegisterSecurityHandler(SBPDFSecurity.TElPDFPublicKeySecurityHandler.MetaClass.Instance);
            // The flag is set only after every registration succeeds. If an exception is thrown
            // earlier, a later call retries the whole setup.
            InternalUtils.pdfInitialized = true;
        }
        finally
        {
            SBUtils.__Global.ReleaseGlobalLock();
        }
    }
    
    /// <summary>
    /// Splits a name such as Items[2] into baseName and index. The text between the first '[' and
    /// the first ']' is passed to sbx200hu.i; for Items[2], openPos = 5 and closePos = 7, so the
    /// substring is the 1 character at position 6. baseName comes from StringRemove at the '['
    /// position.
    /// </summary>
    internal static  void ParseIndexedPropertyName(string name, Int32 count, ref Int32 index, ref string baseName)
    {
      Int32 openPos;
      openPos = SBStrUtils.__Global.StringIndexOf(name, '[');
      Int32 closePos;
      closePos = SBStrUtils.__Global.StringIndexOf(name, ']');
      // The brackets must both exist, with ']' after '['. Otherwise, and whenever the conversion
      // throws, sbx200hu.b is called with code 1048580.
      if (openPos >= 0 && !(closePos < 0) && closePos > openPos)
      {
        baseName = SBStrUtils.__Global.StringRemove(name, openPos);
        try
        {
          index = sbx200hu.i(SBStrUtils.__Global.StringSubstring(name, openPos + 1, closePos - openPos - 1));
        }
        catch (Exception )
        {
          sbx200hu.b(1048580, "Invalid property name");
        }
        // Only the upper bound is tested: an index equal to or above count is reported.
        if (index >= count)
          sbx200hu.b(1048580, "Property index out of bound");
      }
      else
        sbx200hu.b(1048580, "Invalid property name");
    }
    
    /// <summary>
    /// Same double-checked pattern as InitializePDF, covering the MIME and S/MIME core globals.
    /// </summary>
    internal static  void InitializeMIME()
    {
      if (InternalUtils.mimeInitialized)
        return;
      SBUtils.__Global.AcquireGlobalLock();
      try
      {
        if (InternalUtils.mimeInitialized)
          return;
        SBMIME.__Global.Initialize();
        SBSMIMECore.__Global.Initialize();
        InternalUtils.mimeInitialized = true;
      }
      finally
      {
        SBUtils.__Global.ReleaseGlobalLock();
      }
    }
    
    /// <summary>
    /// Path.GetExtension returns the extension with its leading dot (".jpg" for photo.jpg), or an
    /// empty string if there is none. The sbx200hu.a call runs only when that dot is present, and
    /// SetPartContentType then compares the result with the bare "jpg".
    /// </summary>
    internal static string GetFileExtension(string fileName) {
        string extension;

        extension = System.IO.Path.GetExtension(fileName);
        if (SBStrUtils.__Global.StringStartsWith(extension, "."))
            extension = sbx200hu.a(extension, sbx200hu.j() + 1);
        return extension;
    }
    
    /// <summary>
    /// Uses the same numbering as GetEncodingName: 1 for 8bit, 2 for base64, 3 for
    /// quoted-printable. Any other value means auto-detect here and sbx200hu.h() in
    /// GetEncodingName.
    /// </summary>
    internal static  SBMIME.TElHeaderEncoding ToHeaderEncoding(Int32 value)
    {
      SBMIME.TElHeaderEncoding result;
      if (value == 1)
        result = SBMIME.TElHeaderEncoding.he8bit;
      else
      {
        if (value == 2)
          result = SBMIME.TElHeaderEncoding.heBase64;
        else
        {
          if (value == 3)
            result = SBMIME.TElHeaderEncoding.heQuotedPrintable;
          else
            result = SBMIME.TElHeaderEncoding.heAutoDetect;
        }
      }
      return result;
    }
    
    internal static  string GetEncodingName(Int32 value)
    {
      string result;
      if (value == 1)
        result = "8bit";
      else
      {
        if (value == 2)
          result = "base64";
        else
        {
          if (value == 3)
            result = "quoted-printable";
          else
            result = sbx200hu.h();
        }
      }
      return result;
    }
    
    /// <summary>
    /// Uses a 0–4 scale with 2 as normal. Any value outside 0, 1, 3 and 4 becomes normal, so
    /// FromMessagePriority(ToMessagePriority(7)) gives 2.
    /// </summary>
    internal static  SBMIME.TElMIMEMessagePriority ToMessagePriority(Int32 value)
    {
      SBMIME.TElMIMEMessagePriority result;
      if (value == 0)
        result = SBMIME.TElMIMEMessagePriority.mpLowest;
      else
      {
        if (value == 1)
          result = SBMIME.TElMIMEMessagePriority.mpLow;
        else
        {
          if (value == 3)
            result = SBMIME.TElMIMEMessagePriority.mpHigh;
          else
          {
            if (value == 4)
              result = SBMIME.TElMIMEMessagePriority.mpHighest;
            else
              result = SBMIME.TElMIMEMessagePriority.mpNormal;
          }
        }
      }
      return result;
    }
    
    /// <summary>
    /// Inverse of ToMessagePriority. mpNormal and any unlisted priority give 2.
    /// </summary>
    internal static  Int32 FromMessagePriority(SBMIME.TElMIMEMessagePriority priority)
    {
      Int32 result;
      if (priority == SBMIME.TElMIMEMessagePriority.mpLowest)
        result = 0;
      else
      {
        if (priority == SBMIME.TElMIMEMessagePriority.mpLow)
          result = 1;
        else
        {
          if (priority == SBMIME.TElMIMEMessagePriority.mpHigh)
            result = 3;
          else
          {
            if (priority == SBMIME.TElMIMEMessagePriority.mpHighest)
              result = 4;
            else
              result = 2;
          }
        }
      }
      return result;
    }
    
    /// <summary>
    /// Null and strings shorter than 2 characters are returned as given. So is any string whose
    /// checked first and last characters are not both double quotes.
    /// </summary>
    internal static string StripQuotes(string value) {
        Int32 length;
        string result;

        if (value == null)
            length = 0;
        else 
            length = value.Length;
        if (length < 2)
        {
            result = value;
            return result;
        }
        if (value[sbx200hu.j()] != '\"' || value[length - sbx200hu.i()] != '\"')
        {
            result = value;
            return result;
        }
        // The count argument is length − 2, which leaves out both delimiters. For "abc" in quotes,
        // length 5 gives 3.
        result = sbx200hu.a(value, sbx200hu.j() + 1, length - 2);
        return result;
    }
    
    /// <summary>
    /// Same rules as StripQuotes, but with '&lt;' and '&gt;' as the delimiters.
    /// </summary>
    internal static string StripAngleBrackets(string value) {
        Int32 length;
        string result;

        if (value == null)
            length = 0;
        else 
            length = value.Length;
        if (length < 2)
        {
            result = value;
            return result;
        }
        if (value[sbx200hu.j()] != '<' || value[length - sbx200hu.i()] != '>')
        {
            result = value;
            return result;
        }
        result = sbx200hu.a(value, sbx200hu.j() + 1, length - 2);
        return result;
    }
    
    /// <summary>
    /// The first rule to match decides the result. If source.s() does not satisfy sbx200hu.u, the
    /// type is source.t() (or "image" when that is unset) and the subtype is source.s(). Next, an
    /// explicit source.t() is used alone unless it equals "image" and source.x() is set. Last, the
    /// type is derived from the extension of source.x().
    /// </summary>
    internal static  void SetPartContentType(sbx200g5 source, SBMIME.TElMessagePart part)
    {
      if (!sbx200hu.u(source.s()))
      {
        if (sbx200hu.u(source.t()))
          part.SetContentType("image", false);
        else
          part.SetContentType(source.t(), false);
        part.SetContentSubtype(source.s(), false);
        return;
      }
      if (!sbx200hu.u(source.t()) && (!SBStrUtils.__Global.StringEquals(source.t(), "image", true) || sbx200hu.u(source.x())))
      {
        part.SetContentType(source.t(), false);
        return;
      }
      string extension;
      extension = InternalUtils.GetFileExtension(source.x());
      // Without an extension the part falls back to application/octet-stream. Otherwise the type
      // is image with the extension as subtype, so logo.png gives image/png and photo.jpg gives
      // image/jpeg.
      if (sbx200hu.u(extension))
      {
        part.SetContentType("application", false);
        part.SetContentSubtype("octet-stream", false);
      }
      else
      {
        if (SBStrUtils.__Global.StringEquals(extension, "jpg"))
          extension = "jpeg";
        part.SetContentType("image", false);
        part.SetContentSubtype(extension, false);
      }
    }
    
    /// <summary>
    /// A string that fails RFC 822 parsing gives sbx200hu.h() rather than an exception. A string
    /// that parses is passed to sbx200hu.b as a universal time.
    /// </summary>
    internal static  string ConvertRFC822Date(string value)
    {
      string result;
      DateTime time;
      time = SBUtils.__Global.EmptyDateTime();
      if (SBUtils.__Global.RFC822TimeStringToUniversalTime(value, ref time))
        result = sbx200hu.b(time);
      else
        result = sbx200hu.h();
      return result;
    }
    
    /// <summary>
    /// lastIndex must stay equal to the array's last index (12 names, so 11). Adding a header name
    /// without raising it would leave the new name unchecked.
    /// </summary>
    internal static  bool IsStandardHeader(string name)
    {
      string[] headers;
      Int32 index;
      Int32 lastIndex;
      headers = new string[] { "Comments", "Date", "Disposition-Notification-To", "In-Reply-To", "Keywords", "Message-ID", "References", "Return-Path", "Return-Receipt-To", "Subject", "X-Mailer", "X-Priority" };
      lastIndex = 11;
      for (index = 0; index <= lastIndex; index++)
      {
        if (SBStrUtils.__Global.StringEquals(name, headers[index], true))
          return true;
      }
      return false;
    }
    
    /// <summary>
    /// A null error fails both is tests and gives 0, as does any exception type not listed.
    /// </summary>
    internal static  Int32 GetErrorCode(System.Exception error)
    {
      Int32 result;
      if (error is sbx200m)
        result = (error as sbx200m).a();
      else
      {
        if (error is SBBaseClasses.EZalreNoError)
          result = (error as SBBaseClasses.EZalreNoError).ErrorCode;
        else
          result = 0;
      }
      return result;
    }
    
    internal static  string GetExceptionClassName(System.Exception error)
    {
      string result;
      if (error == null)
        result = sbx200hu.h();
      else
        result = error.GetType().FullName;
      return result;
    }
    
    /// <summary>
    /// Produces "[Full.Type.Name] message". Unlike GetExceptionClassName, it reads error.Message
    /// directly, so it needs a non-null error.
    /// </summary>
    internal static  string FormatException(System.Exception error)
    {
      string result;
      result = "[" + InternalUtils.GetExceptionClassName(error) + "] " + error.Message;
      return result;
    }
    
    /// <summary>
    /// Like FormatException, but appends the error's own code twice: once through sbx200hu.a(code)
    /// and once after "/0x" through sbx200hu.a(code, 5).
    /// </summary>
    internal static  string FormatError(SBBaseClasses.EZalreNoError error)
    {
      string result;
      result = "[" + InternalUtils.GetExceptionClassName(error) + "] " + error.Message + " (" + sbx200hu.a(error.ErrorCode) + "/0x" + sbx200hu.a(error.ErrorCode, 5) + ")";
      return result;
    }
    
    /// <summary>
    /// A code of 0 leaves message unchanged. Otherwise the text gets " (code/0x…)" appended using
    /// sbx200hu.a(code, 8).
    /// </summary>
    internal static  string FormatErrorMessage(Int32 code, string message, System.Exception error)
    {
      string result;
      if (code == 0)
        result = message;
      else
        result = message + " (" + sbx200hu.a(code) + "/0x" + sbx200hu.a(code, 8) + ")";
      // With no exception the text is returned here. Otherwise the exception description goes on a
      // new line, separated by CRLF, but only if the text so far does not satisfy sbx200hu.u.
      if (error == null)
        return result;
      if (!sbx200hu.u(result))
        result = result + "\r\n";
      if (error is SBBaseClasses.EZalreNoError)
        result = result + InternalUtils.FormatError(error as SBBaseClasses.EZalreNoError);
      else
        result = result + InternalUtils.FormatException(error);
      return result;
    }
}
/// <summary>
/// Process-wide singleton. Its initialized flag becomes true in the constructor, so IsInitialized
/// returns true for every instance GetInstance hands out.
/// </summary>
public class LibraryStatus {
    
    private bool initialized;
    
    private  void Initialize()
    {
      initialized = true;
    }
    
    public  LibraryStatus()
    {
      Initialize();
    }
    
    /// <summary>
    /// Double-checked creation under the global lock, so concurrent first calls create and register
    /// exactly one instance. Later calls skip the lock.
    /// </summary>
    public  static LibraryStatus GetInstance()
    {
      LibraryStatus result;
      if (LibraryStatusHolder.Instance == null)
      {
        SBUtils.__Global.AcquireGlobalLock();
        try
        {
          if (LibraryStatusHolder.Instance == null)
          {
            LibraryStatusHolder.Instance = new LibraryStatus();
            SBUtils.__Global.RegisterGlobalObject(LibraryStatusHolder.Instance);
          }
        }
        finally
        {
          SBUtils.__Global.ReleaseGlobalLock();
        }
      }
      result = LibraryStatusHolder.Instance;
      return result;
    }
    
    public  bool IsInitialized()
    {
        return initialized;
    }

}
/// <summary>
/// Holds the shared LibraryStatus reference. It is written only by GetInstance while the global
/// lock is held.
/// </summary>
internal class LibraryStatusHolder {
    
    public static LibraryStatus Instance = null;
}
/// <summary>
/// Byte-array cache keyed by the pair (id, key). Slots are reused rather than removed until the
/// list grows past maxCount. Every public operation, reads included, runs between BeginWrite and
/// EndWrite, so callers are fully serialized.
/// </summary>
public class DataCache : sbx200r {
    
    protected SBLists.ArrayList items;
    protected TElSharedResource sharedResource;
    /// <summary>
    /// Soft cap that only Release consults. Store can grow the list beyond it whenever no free slot
    /// exists.
    /// </summary>
    protected Int32 maxCount;
    
    protected  void BeginWrite()
    {
      sharedResource.WaitToWrite();
    }
    
    protected  void EndWrite()
    {
      sharedResource.Done();
    }
    
    public  DataCache()
    {
      items = new SBLists.ArrayList();
      sharedResource = new TElSharedResource();
      maxCount = 100;
    }
    
    /// <summary>
    /// Clears the items under the lock. The list and the shared resource are passed to sbx200hu.a
    /// only after EndWrite, because EndWrite itself calls sharedResource.Done().
    /// </summary>
    public override void a9()
    {
      BeginWrite();
      object obj;
      try
      {
        for (Int32 i = 0; i <= items.Count - 1; i++)
        {
          obj = items[i] as CacheItem;
          sbx200hu.a(ref obj);
        }
        items.Clear();
      }
      finally
      {
        EndWrite();
      }
      obj = items;
      sbx200hu.a(ref obj);
      items = (SBLists.ArrayList)obj;
      obj = sharedResource;
      sbx200hu.a(ref obj);
      sharedResource = (TElSharedResource)obj;
    }
    
    /// <summary>
    /// Reuses the first slot marked free, or appends a new CacheItem if none is free. The data is
    /// stored as sbx200hu.a(data). Nothing checks for an existing entry with the same id and key,
    /// so storing twice creates two entries, and Get returns the earlier one.
    /// </summary>
    public  void Store(long id, string key, byte[] data)
    {
      BeginWrite();
      try
      {
        CacheItem item;
        item = null;
        for (Int32 i = 0; i <= items.Count - 1; i++)
        {
          if ((items[i] as CacheItem).GetIsFree())
          {
            item = items[i] as CacheItem;
            break;
          }
        }
        if (item != null)
        {
          item.SetIsFree(false);
          item.SetId(id);
          item.SetKey(key);
          item.SetData(sbx200hu.a(data));
        }
        else
        {
          item = new CacheItem();
          item.SetOwner(this);
          item.SetIsFree(false);
          item.SetId(id);
          item.SetKey(key);
          item.SetData(sbx200hu.a(data));
          items.Add(item);
        }
      }
      finally
      {
        EndWrite();
      }
    }
    
    /// <summary>
    /// Linear search for the first item whose id and key both match. When nothing matches, the
    /// result is sbx200hu.g().
    /// </summary>
    public  byte[] Get(long id, string key)
    {
      BeginWrite();
      try
      {
        CacheItem item;
        item = null;
        for (Int32 i = 0; i <= items.Count - 1; i++)
        {
          if ((items[i] as CacheItem).GetId() == id && SBStrUtils.__Global.StringEquals((items[i] as CacheItem).GetKey(), key))
          {
            item = items[i] as CacheItem;
            break;
          }
        }
        if (item != null)
          return item.GetData();
        return sbx200hu.g();
      }
      finally
      {
        EndWrite();
      }
    }
    
    /// <summary>
    /// Marks the first matching item free. If the list then holds more than maxCount items, that
    /// item is also passed to sbx200hu.a and removed. With 101 items, one release brings the count
    /// to 100, and the next release only frees a slot.
    /// </summary>
    public  void Release(long id, string key)
    {
      BeginWrite();
      try
      {
        for (Int32 i = 0; i <= items.Count - 1; i++)
        {
          if ((items[i] as CacheItem).GetId() == id && SBStrUtils.__Global.StringEquals((items[i] as CacheItem).GetKey(), key))
          {
            (items[i] as CacheItem).SetIsFree(true);
            if (items.Count > maxCount)
            {
              object obj = items[i] as CacheItem;
              sbx200hu.a(ref obj);
              // Removing during the loop is safe only because the break right after it ends the
              // iteration.
              items.RemoveAt(i);
            }
            break;
          }
        }
      }
      finally
      {
        EndWrite();
      }
    }

}
/// <summary>
/// Slot record for DataCache. isFree marks a slot Store may overwrite, and owner is set once when
/// the slot is first created.
/// </summary>
internal class CacheItem {
    
    protected internal DataCache owner;
    protected internal long id;
    protected internal string key;
    protected internal byte[] data;
    protected internal bool isFree;
    
    public  void SetOwner(DataCache value)
    {
      owner = value;
    }
    
    public  long GetId()
    {
        return id;
    }

    public  void SetId(long value)
    {
      id = value;
    }
    
    public  string GetKey()
    {
        return key;
    }

    public  void SetKey(string value)
    {
      key = value;
    }
    
    public  byte[] GetData()
    {
        return data;
    }

    public  void SetData(byte[] value)
    {
      data = value;
    }
    
    public  bool GetIsFree()
    {
        return isFree;
    }

    public  void SetIsFree(bool value)
    {
      isFree = value;
    }

}
/// <summary>
/// Copies each ConnectionInfo value of a TLS client into target through its overloaded setters.
/// </summary>
public class TlsInfoHelper {
    
    public  static void CopyConnectionInfo(SBSimpleSSL.TElCustomSimpleSSLClient client, sbx200bi target)
    {
      target.c(client.ConnectionInfo.CiphersuiteName);
      target.a(client.ConnectionInfo.EncryptionAlgorithm);
      target.a(client.ConnectionInfo.KeyExchangeAlgorithm);
      target.a(client.ConnectionInfo.SignatureAlgorithm);
      target.a(client.ConnectionInfo.DigestAlgorithm);
      target.a(client.ConnectionInfo.Version);
      target.i(client.ConnectionInfo.Exportable);
      target.h(client.ConnectionInfo.SymmetricKeyBits);
      target.i(client.ConnectionInfo.PublicKeyBits);
      target.j(client.ConnectionInfo.KeyExchangeKeyBits);
      target.k(client.ConnectionInfo.SymmetricBlockSize);
      target.j(client.ConnectionInfo.AEADCipher);
      // Only SessionID passes through CloneArray. All other values are passed straight from
      // ConnectionInfo.
      target.b(SBUtils.__Global.CloneArray(client.ConnectionInfo.SessionID));
      target.k(client.ConnectionInfo.ResumedSession);
      target.l(client.ConnectionInfo.ConnectionEstablished);
      target.m(client.ConnectionInfo.PFSCipher);
      target.n(client.ConnectionInfo.ClientAuthenticated);
      target.o(client.ConnectionInfo.ServerAuthenticated);
      target.p(client.ConnectionInfo.SecureConnection);
      target.d(client.ConnectionInfo.NamedECCurveName);
    }

}
/// <summary>
/// Maps verification and decryption outcomes onto the integer scale also used by ValidityToInt, or
/// onto fixed English text.
/// </summary>
public class VerificationHelper {
    
    /// <summary>
    /// Success gives 0, an invalid signature 2, a missing key 3, and every other result 4.
    /// </summary>
    public  static Int32 PublicKeyResultToInt(SBPublicKeyCrypto.TSBPublicKeyVerificationResult verificationResult)
    {
      Int32 result;
      if (verificationResult == SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrSuccess)
        result = 0;
      else
      {
        if (verificationResult == SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrInvalidSignature)
          result = 2;
        else
        {
          if (verificationResult == SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrKeyNotFound)
            result = 3;
          else
            result = 4;
        }
      }
      return result;
    }
    
    /// <summary>
    /// Only the first validation result sets the code. With no results the code stays 2.
    /// </summary>
    public  static Int32 GetSignatureValidity(SBJWCrypto.TElJWSignature signature, ref SBJSON.TElJsonEntity protectedHeader, ref SBJSON.TElJsonEntity unprotectedHeader)
    {
      SBJWCrypto.TSBJWValidationResult[] results;
      Int32 count;
      Int32 result;
      object obj;
      result = 2;
      if (signature.ValidationResults != null && signature.ValidationResults.Length > 0)
      switch (signature.ValidationResults[0])
      {
        case SBJWCrypto.TSBJWValidationResult.jwvrSuccess:
          result = 0;
          break;
        case SBJWCrypto.TSBJWValidationResult.jwvrInvalidSignature:
        case SBJWCrypto.TSBJWValidationResult.jwvrInvalidInput:
        case SBJWCrypto.TSBJWValidationResult.jwvrNotSigned:
          result = 2;
          break;
        case SBJWCrypto.TSBJWValidationResult.jwvrKeyNotFound:
          result = 3;
          break;
        default:
          result = 4;
          break;
      }
      // Any incoming header objects are passed to sbx200hu.a and then always set to null in the
      // finally block, even if that call throws, before the new clones are assigned.
      if (protectedHeader != null)
        try
        {
          obj = protectedHeader;
          sbx200hu.a(ref obj);
          protectedHeader = (SBJSON.TElJsonEntity)obj;
        }
        finally
        {
          protectedHeader = null;
        }
      if (unprotectedHeader != null)
        try
        {
          obj = unprotectedHeader;
          sbx200hu.a(ref obj);
          unprotectedHeader = (SBJSON.TElJsonEntity)obj;
        }
        finally
        {
          unprotectedHeader = null;
        }
      results = signature.ValidationResults;
      if (results == null)
        count = 0;
      else
        count = results.Length;
      // Exactly one validation result selects the singular ProtectedHeader and UnprotectedHeader.
      // Zero or several results select the plural ProtectedHeaders and UnprotectedHeaders.
      if (count == 1)
      {
        protectedHeader = signature.ProtectedHeader.Clone();
        unprotectedHeader = signature.UnprotectedHeader.Clone();
      }
      else
      {
        protectedHeader = signature.ProtectedHeaders.Clone();
        unprotectedHeader = signature.UnprotectedHeaders.Clone();
      }
      return result;
    }
    
    /// <summary>
    /// Any decryption result not listed here returns null rather than text.
    /// </summary>
    public  static string DecryptionResultToString(SBJWCrypto.TSBJWDecryptionResult decryptionResult)
    {
      string result = null;
      if (decryptionResult == SBJWCrypto.TSBJWDecryptionResult.jwdrSuccess)
        result = "Decryption success";
      else
      {
        if (decryptionResult == SBJWCrypto.TSBJWDecryptionResult.jwdrInvalidInput)
          result = "Invalid input";
        else
        {
          if (decryptionResult == SBJWCrypto.TSBJWDecryptionResult.jwdrKeyNotFound)
            result = "Key not found";
          else
          {
            if (decryptionResult == SBJWCrypto.TSBJWDecryptionResult.jwdrInvalidAuthTag)
              result = "Invalid Additional Authenticated Data";
            else
            {
              if (decryptionResult == SBJWCrypto.TSBJWDecryptionResult.jwdrInvalidCompression)
                result = "Invalid compression";
              else
              {
                if (decryptionResult == SBJWCrypto.TSBJWDecryptionResult.jwdrFailure)
                  result = "Failure";
              }
            }
          }
        }
      }
      return result;
    }

}
