/*
 * Runs an IMAP session over an SBIMAPClient.TElIMAPClient. Connecting builds a fresh client and
 * per-connection certificate, CRL and OCSP storages from the configured collections, then logs in;
 * disconnecting frees them again. Between those calls it keeps a cached mailbox list (akp), the
 * current mailbox (akm) with its counters, and a cached list of message headers (akr); akl records
 * whether akr holds the whole mailbox. Mailbox and message operations update these caches step by
 * step rather than re-reading them. Client events go to handler overloads that pass commands,
 * replies, progress, errors and certificate decisions to the owning sbx200b0 when there is one.
 * Most operations first call c(), and message work also calls d(), so a connection, and often a
 * current mailbox, must exist first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace nsoftware.ZalreNo {
public class sbx200b1 : sbx200hz {
   /// <summary>
   /// Set only when the constructor's owner is an sbx200b0. Every Fire* call in this class checks
   /// it for null first, so without such an owner the events are dropped.
   /// </summary>
   protected sbx200b0 akk;
   /// <summary>
   /// True only after m() or a(0, 0) has filled akr with an unfiltered listing. Appends add the new
   /// message to akr, and Expunge adjusts the mailbox counters, only while this is set.
   /// </summary>
   protected bool akl;
   /// <summary>
   /// Current mailbox, created by f(name) or h(name) and freed by e(). When it is null, d() passes
   /// an error to sbx200hu.b.
   /// </summary>
   protected sbx200b2 akm;
   /// <summary>
   /// Command text that the log handler attaches to data and reply events. It is reset through
   /// sbx200hu.h() after each tagged reply and on connect or disconnect.
   /// </summary>
   protected string akn;
   /// <summary>
   /// When set, the next sent log line is treated as a new command. Only a received line that
   /// starts with ac.LastTag sets it.
   /// </summary>
   protected bool ako;
   protected sbx200b3 akp;
   protected sbx200b4 akq;
   protected sbx200b5 akr;
   /// <summary>
   /// Password. A value that starts with "oauth:" switches login to XOAUTH2 and sends the text
   /// after the prefix.
   /// </summary>
   protected string aks;
   protected sbx200b6 akt;
   protected string k;
   protected bool l;
   protected int aku;
   protected int akv;
   protected bool akw;
   /// <summary>
   /// TempPath setting. When sbx200hu.u reports it as not set, message transfers for akq use a
   /// MemoryStream instead of a temporary file.
   /// </summary>
   protected string akx;
   protected sbx200bi aky;
   protected sbx200ad akz;
   /// <summary>
   /// Receives each server certificate that the validation handlers see. a(bool) clears it on
   /// disconnect.
   /// </summary>
   protected sbx200t ala;
   protected sbx200ae alb;
   protected sbx200af alc;
   /// <summary>
   /// Source collection that is loaded into ae on each connect; the same pattern pairs alf with af,
   /// y with alj, z with ah, alg with ai and alh with aj.
   /// </summary>
   protected sbx200t ald;
   protected sbx200h8 ale;
   protected sbx200t alf;
   protected sbx200t y;
   protected sbx200ab z;
   protected sbx200ac alg;
   protected sbx200t alh;
   protected SBIMAPClient.TElIMAPClient ac;
   /// <summary>
   /// Cursor into af for the certificate-needed handler. It is reset to 0 on connect and whenever
   /// af runs out.
   /// </summary>
   protected int ali;
   /// <summary>
   /// ae, af, alj, ah, ai and aj are built per connection in a(address, port) and freed in a(bool).
   /// Outside a connection they are null.
   /// </summary>
   protected SBCustomCertStorage.TElMemoryCertStorage ae;
   protected SBCustomCertStorage.TElMemoryCertStorage af;
   protected SBCustomCertStorage.TElMemoryCertStorage alj;
   protected SBCRLStorage.TElMemoryCRLStorage ah;
   protected SBOCSPStorage.TElOCSPResponseStorage ai;
   protected SBCustomCertStorage.TElMemoryCertStorage aj;
   /// <summary>
   /// Boxes the reference as object so that sbx200hu.a can take it by ref, then casts the result
   /// back to T for the caller's field.
   /// </summary>
   private static void FreeAndNil<T> (ref T obj) where T : class {
      object temp = obj;
      sbx200hu.a (ref temp);
      obj = (T) temp;
   }
   /// <summary>
   /// Called right after ac.Open(). When akz.ad() returns 3 it copies the client's web tunnel
   /// response headers and body into akz, and then always passes ac and aky to sbx200iv.a.
   /// </summary>
   protected void b () {
      if (akz.ad () == 3) {
         akz.g (ac.WebTunnelResponseHeaders.Text);
         akz.h (ac.WebTunnelResponseBody);
      }
      sbx200iv.a (ac, aky);
   }
   /// <summary>
   /// Prepares a new connection without opening it. It clears all cached mailbox, message and log
   /// state, creates the client, wires every event to this class's handler overloads, and applies
   /// the stored idle and line-length settings. Only alh is loaded with true as the last argument.
   /// </summary>
   protected void a (String address, int port) {
      FreeAndNil (ref akq);
      e ();
      akt.b ();
      akn = sbx200hu.h ();
      ako = false;
      akp.Clear ();
      akr.Clear ();
      akl = false;
      ali = 0;
      ac = new SBIMAPClient.TElIMAPClient ();
      ac.IdleAuto = l;
      ac.IdleTimeout = aku;
      ac.OnCertificateNeededEx += new SBSSLClient.TSBCertificateNeededExEvent (a);
      ac.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent (a);
      ac.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent (a);
      ac.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent (a);
      ac.OnKeyNeeded += new SBSSLClient.TSBClientKeyNeededEvent (a);
      ac.OnError += new SBUtils.TSBErrorEvent (a);
      ac.OnLog += new SBIMAPClient.TSBIMAPLogEvent (a);
      ac.OnProgress += new SBTypes.TSBProgressEvent (a);
      ac.Address = address;
      ac.AutoCAPA = SBIMAPClient.TSBIMAPAutoCAPAMode.capaBoth;
      ac.MaxLineLength = akv;
      ac.Port = port;
      sbx200ix.a (ac, alb, akz, alc);
      // alc.au() chooses the TLS mode: 0 or 1 gives plain text, 2 gives explicit TLS (upgrade
      // after connecting) and 3 gives implicit TLS (from the start). Any other value leaves UseSSL
      // and SSLMode at the client's own defaults.
      switch (alc.au ()) {
         case 0:
         case 1: {
            ac.UseSSL = false;
            break;
         }
         case 2: {
            ac.UseSSL = true;
            ac.SSLMode = SBSSLCommon.TSBSSLMode.smExplicit;
            break;
         }
         case 3: {
            ac.UseSSL = true;
            ac.SSLMode = SBSSLCommon.TSBSSLMode.smImplicit;
            break;
         }
      }
      // Each storage is rebuilt from its source collection here. A collection changed after this
      // point only takes effect on the next connect.
      ae = new SBCustomCertStorage.TElMemoryCertStorage ();
      sbx200h3.a (ald, ae, false);
      af = new SBCustomCertStorage.TElMemoryCertStorage ();
      sbx200h3.a (alf, af, false);
      alj = new SBCustomCertStorage.TElMemoryCertStorage ();
      sbx200h3.a (y, alj, false);
      ah = new SBCRLStorage.TElMemoryCRLStorage ();
      sbx200h3.a (z, ah, false);
      ai = new SBOCSPStorage.TElOCSPResponseStorage ();
      sbx200h3.a (alg, ai, false);
      aj = new SBCustomCertStorage.TElMemoryCertStorage ();
      sbx200h3.a (alh, aj, true);
   }
   /// <summary>
   /// Precondition used by almost every operation. When no client exists it passes error code
   /// 1048579 to sbx200hu.b.
   /// </summary>
   protected void c () {
      if (ac == null) {
         sbx200hu.b (1048579, "The client is not connected");
      }
   }
   /// <summary>
   /// Precondition for work inside a mailbox. It reports code 1048579 when nothing has been
   /// selected or examined.
   /// </summary>
   protected void d () {
      if (akm == null) {
         sbx200hu.b (1048579, "No current mailbox");
      }
   }
   /// <summary>
   /// Drops the current mailbox and the message cache together. This keeps akr from holding headers
   /// that belong to a mailbox that is no longer current.
   /// </summary>
   protected void e () {
      FreeAndNil (ref akm);
      akr.Clear ();
      akl = false;
   }
   /// <summary>
   /// Linear search of the cached mailbox list, comparing akp.a(index).q() with name through
   /// StringEquals. The first match wins, and the result is -1 when the list is empty or has no
   /// match.
   /// </summary>
   protected int a (String name) {
      int index;
      int last = akp.get_Count () - 1;
      index = 0;
      // The do-while runs index from 0 up to Count - 1, because last is raised by one to serve as
      // the exclusive end. For Count 3, the indices tried are 0, 1 and 2.
      if (index <= last) {
         last++;
         do {
            if (SBStrUtils.__Global.StringEquals (akp.a (index).q (), name)) {
               return index;
            }
            index++;
         } while (index != last);
      }
      index = -1;
      return index;
   }
   /// <summary>
   /// Same first-match search as the overload above, but over a LIST result by its Name property.
   /// It returns -1 when nothing matches.
   /// </summary>
   protected int a (SBIMAPClient.TElIMAPMailBoxesList list, String name) {
      int index;
      int last = list.Count - 1;
      index = 0;
      if (index <= last) {
         last++;
         do {
            if (SBStrUtils.__Global.StringEquals (list.Get (index).Name, name)) {
               return index;
            }
            index++;
         } while (index != last);
      }
      index = -1;
      return index;
   }
   /// <summary>
   /// Finds the cached message whose akr.a(index).q() equals uid, or returns -1. The message-flag
   /// overload uses it to find the entry to update.
   /// </summary>
   protected int a (int uid) {
      int index;
      int last = akr.get_Count () - 1;
      index = 0;
      if (index <= last) {
         last++;
         do {
            if (akr.a (index).q () == uid) {
               return index;
            }
            index++;
         } while (index != last);
      }
      index = -1;
      return index;
   }
   /// <summary>
   /// Fetches the header fields, size, date and flags for one UID and appends them to akr. An empty
   /// response adds nothing. sbx200m exceptions pass through unchanged; others go to sbx200h1.a.
   /// </summary>
   protected void b (int uid) {
      try {
         SBIMAPClient.TElIMAPFetchResponse response = ac.Fetch (uid, uid, true, "UID RFC822.SIZE INTERNALDATE FLAGS BODY[HEADER.FIELDS (FROM TO DATE SUBJECT)]");
         try {
            if (response.Count == 0) {
               return;
            }
            sbx200g2 message = new sbx200g2 ();
            try {
               message.a (response.Get (0));
               akr.Add (message);
            }
            finally {
               FreeAndNil (ref message);
            }
         }
         finally {
            FreeAndNil (ref response);
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Makes one cached mailbox entry match the server. If it is listed and cached, the entry is
   /// updated; if listed but not cached, it is added; if cached but no longer listed, it is
   /// removed; if neither, nothing happens. A failing LIST returns at once and leaves akp as it
   /// was.
   /// </summary>
   protected void b (String name) {
      SBIMAPClient.TElIMAPMailBoxesList list = new SBIMAPClient.TElIMAPMailBoxesList ();
      try {
         try {
            ac.List ("", name, list);
         } catch (Exception ) {
            return;
         }
         int listIndex = a (list, name);
         int cachedIndex = a (name);
         sbx200g0 mailbox;
         if (listIndex >= 0) {
            if (cachedIndex >= 0) {
               mailbox = akp.a (cachedIndex);
               mailbox.a (list.Get (listIndex));
            }
            else {
               mailbox = new sbx200g0 ();
               try {
                  mailbox.a (list.Get (listIndex));
                  akp.Add (mailbox);
               }
               finally {
                  FreeAndNil (ref mailbox);
               }
            }
         }
         else if (cachedIndex >= 0) {
            akp.RemoveAt (cachedIndex);
         }
      }
      finally {
         FreeAndNil (ref list);
      }
   }
   /// <summary>
   /// Refreshes, through b(name), every name that sbx200hu.a builds from the parts of path. The
   /// delimiter character is read from the first cached mailbox's p() string at index sbx200hu.j().
   /// Nothing happens while akp is empty or that string is reported unset by sbx200hu.u.
   /// </summary>
   protected void a (String path, bool reverse) {
      if (akp.get_Count () == 0) {
         return;
      }
      String name = akp.a (0).p ();
      if (sbx200hu.u (name)) {
         return;
      }
      char delimiter = name[sbx200hu.j ()];
      String[] parts = sbx200hu.a (path, delimiter, false);
      int i;
      // Forward order is used after create and for a rename's new name. Reverse order, from the
      // last part down to index 0, is used after delete and for a rename's old name.
      if (!reverse) {
         if (parts != null) {
            i = 0;
            for (;i < parts.Length;i ++) {
               name = sbx200hu.a (parts, delimiter, i);
               b (name);
            }
         }
      }
      else {
         int stop = 0;
         int count;
         if (parts != null) {
            count = parts.Length;
         }
         else {
            count = 0;
         }
         i = count - 1;
         if (i >= stop) {
            stop--;
            do {
               name = sbx200hu.a (parts, delimiter, i);
               b (name);
               i--;
            } while (i != stop);
         }
      }
   }
   /// <summary>
   /// Disconnects. All caches are cleared before Close, so they are empty even if Close fails. The
   /// finally block frees the client and every per-connection storage, making a later b(address,
   /// port) possible. It returns at once when there is no client.
   /// </summary>
   protected void a (bool silent) {
      if (ac == null) {
         return;
      }
      akt.b ();
      akp.Clear ();
      e ();
      try {
         ala.Clear ();
         ac.Close (silent);
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
      finally {
         akn = sbx200hu.h ();
         ako = false;
         FreeAndNil (ref ac);
         FreeAndNil (ref aj);
         FreeAndNil (ref alj);
         FreeAndNil (ref ah);
         FreeAndNil (ref ai);
         FreeAndNil (ref af);
         FreeAndNil (ref ae);
      }
   }
   /// <summary>
   /// Replaces akr with the messages that match a search built by sbx200ip.a from the two flag
   /// masks. akl is set only when both masks are 0. For example, a(16, 0) fills akr but leaves akl
   /// false, so later appends are not added to the cache.
   /// </summary>
   protected void a (int withFlags, int withoutFlags) {
      c ();
      d ();
      akr.Clear ();
      akl = false;
      String criteria = sbx200ip.a (withFlags, withoutFlags);
      try {
         SBIMAPClient.TElIMAPFetchResponse found = ac.Search (true, criteria);
         try {
            // A null or empty search result leaves akr empty and akl false.
            if (found != null ? found.Count == 0 : true) {
               return;
            }
            SBIMAPClient.TElIMAPFetchResponse fetched = ac.Fetch (found, "UID RFC822.SIZE INTERNALDATE FLAGS BODY[HEADER.FIELDS (FROM TO DATE SUBJECT)]");
            try {
               int last = fetched.Count - 1;
               int i = 0;
               if (i <= last) {
                  last++;
                  do {
                     sbx200g2 message = new sbx200g2 ();
                     try {
                        message.a (fetched.Get (i));
                        akr.Add (message);
                     }
                     finally {
                        FreeAndNil (ref message);
                     }
                     i++;
                  } while (i != last);
               }
               akl = withFlags == 0 && withoutFlags == 0;
            }
            finally {
               FreeAndNil (ref fetched);
            }
         }
         finally {
            FreeAndNil (ref found);
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Renames INBOX. In IMAP, renaming INBOX moves its messages to the new mailbox while INBOX
   /// itself remains. So when INBOX is current, its state is re-read, and the message cache is
   /// dropped when akm.s() then returns 0. The new path is refreshed in the mailbox cache
   /// afterwards.
   /// </summary>
   protected void c (String newName) {
      c ();
      try {
         ac.RenameBox ("INBOX", newName);
         if (akm != null ? SBStrUtils.__Global.StringEqualsIgnoreCase (akm.q (), "INBOX") : false) {
            ac.Check ();
            SBIMAPClient.TElIMAPMailBoxState state = ac.StatusBox (akm.q (), 31);
            try {
               akm.b (state);
            }
            finally {
               FreeAndNil (ref state);
            }
            if (akm.s () == 0) {
               akr.Clear ();
               akl = false;
            }
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
      a (newName, false);
   }
   /// <summary>
   /// Renames any mailbox other than INBOX. If the renamed mailbox is current, akm takes the new
   /// name and its state is re-read. The old path is then refreshed in reverse order, so stale
   /// entries disappear, and the new path in forward order.
   /// </summary>
   protected void a (String oldName, String newName) {
      c ();
      try {
         ac.RenameBox (oldName, newName);
         if (akm != null ? SBStrUtils.__Global.StringEquals (akm.q (), oldName) : false) {
            ac.Check ();
            akm.a (newName);
            SBIMAPClient.TElIMAPMailBoxState state = ac.StatusBox (newName, 31);
            try {
               akm.b (state);
            }
            finally {
               FreeAndNil (ref state);
            }
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
      a (oldName, true);
      a (newName, false);
   }
   /// <summary>
   /// Byte counter registered with aky in the constructor. It returns 0 while there is no client,
   /// so it is safe to read between connections.
   /// </summary>
   protected long a (Object sender) {
      long result;
      if (ac == null) {
         result = 0L;
      }
      else {
         result = ac.TotalBytesSent;
      }
      return result;
   }
   protected long c (Object sender) {
      long result;
      if (ac == null) {
         result = 0L;
      }
      else {
         result = ac.TotalBytesReceived;
      }
      return result;
   }
   /// <summary>
   /// Gives the client one certificate from af per call. With two certificates, successive calls
   /// return af[0], then af[1], then null; the null also resets ali to 0 so that a later handshake
   /// starts over.
   /// </summary>
   protected void a (Object sender, ref SBX509.TElX509Certificate certificate) {
      if (af != null ? ali < af.Count : false) {
         certificate = af[ali];
         ali++;
      }
      else {
         certificate = null;
         ali = 0;
      }
   }
   /// <summary>
   /// Validation handler used when the client does not validate by itself. Only the certificate
   /// that is first in its own chain, or that has no chain, is checked here; any other certificate
   /// is accepted as cvOk.
   /// </summary>
   protected void a (Object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason) {
      aky.afp = ac.ConnectionInfo.ClientAuthRequested;
      if (certificate.Chain != null ? certificate.Chain[0].Equals (certificate) : true) {
         sbx200h3.a (certificate, ala, true);
         // The owner's decision is passed in and read back through this accept array. Acceptance
         // replaces af's contents from alf, or clears af when alf is null.
         bool[] accept = sbx200hu.a (false);
         String host = ac.RemoteHost;
         // When sbx200hu.u(host) is true, the remote IP is reported to the owner instead of the
         // host name.
         if (sbx200hu.u (host)) {
            host = ac.RemoteIP;
         }
         if (akk != null) {
            akk.FireCertificateValidate (host, accept);
         }
         if (sbx200hu.a (accept)) {
            validity = SBX509.TSBCertificateValidity.cvOk;
            if (alf != null) {
               sbx200h3.a (alf, af, true);
            }
            else {
               af.Clear ();
            }
         }
         else {
            validity = SBX509.TSBCertificateValidity.cvInvalid;
         }
      }
      else {
         validity = SBX509.TSBCertificateValidity.cvOk;
      }
   }
   /// <summary>
   /// Supplies the identity and key the client asks for. Both come from alc: the identity is
   /// encoded as UTF-8 and the key type is mapped through sbx200ix.a. The server's identityHint is
   /// recorded in aky.
   /// </summary>
   protected void a (Object sender, String identityHint, ref byte[] identity, ref byte[] key, ref int keyType) {
      aky.f (identityHint);
      identity = SBStrUtils.__Global.StrToUTF8 (alc.an ());
      key = SBUtils.__Global.CloneArray (alc.ao ());
      keyType = sbx200ix.a (alc.ap ());
   }
   /// <summary>
   /// Passes the cancel flag to the owner through an array and writes the owner's answer back, so
   /// the owner can stop a transfer.
   /// </summary>
   protected void a (Object sender, long total, long current, ref bool cancel) {
      if (akk == null) {
         return;
      }
      bool[] cancelFlag = sbx200hu.a (cancel);
      akk.FireProgress (total, current, cancelFlag);
      cancel = sbx200hu.a (cancelFlag);
   }
   /// <summary>
   /// Configures the validator with alc.at() and the per-connection storages aj, alj, ah, ai and ae
   /// before it runs. It then hands the validator to ale.
   /// </summary>
   protected void a (Object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate) {
      sbx200h2.a (validator, alc.at (), false, false, 0, aj, alj, ah, ai, ae);
      ale.a (validator);
   }
   /// <summary>
   /// Only errorCode reaches the owner, with an empty message. The fatal and remote flags are not
   /// passed on.
   /// </summary>
   protected void a (Object sender, int errorCode, bool fatal, bool remote) {
      if (akk == null) {
         return;
      }
      akk.FireError (errorCode, "");
   }
   /// <summary>
   /// Sorts the log into events. A sent line is a new command when ako is set, and otherwise data
   /// for the command in akn. A received line that starts with "*" or "+" is a reply. A line that
   /// starts with ac.LastTag is the final reply, and it re-arms ako for the next command. Anything
   /// else is reply data.
   /// </summary>
   protected void a (Object sender, SBIMAPClient.TSBIMAPLogDirection direction, String line) {
      if (akk == null) {
         return;
      }
      if (direction == SBIMAPClient.TSBIMAPLogDirection.ldSend) {
         if (ako) {
            akn = line;
            ako = false;
            akk.FireCommand (line);
         }
         else {
            akk.FireCommandData (akn, line);
         }
      }
      else if (!SBStrUtils.__Global.StringStartsWith (line, "*") ? SBStrUtils.__Global.StringStartsWith (line, "+") : true) {
         akk.FireCommandReply (akn, line);
      }
      else if (SBStrUtils.__Global.StringStartsWith (line, ac.LastTag)) {
         akk.FireCommandReply (akn, line);
         ako = true;
         akn = sbx200hu.h ();
      }
      else {
         akk.FireCommandReplyData(akn, line);
      }
   }
   /// <summary>
   /// Runs after the client's validator. It adds the validator log, validity and reason to aky.
   /// When the client validates on its own and an owner exists, the owner may override the result;
   /// the accept array starts out true only when validity is already cvOk.
   /// </summary>
   protected void a (Object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason) {
      aky.e (aky.bk () + validator.InternalLogger.Log.Text);
      aky.l (sbx200h2.a (validity));
      aky.m (sbx200h2.q (reason));
      aky.afp = ac.ConnectionInfo.ClientAuthRequested;
      sbx200h3.a (certificate, ala, true);
      if (ac.AutoValidateCertificates ? !(akk == null) : false) {
         bool[] accept;
         if (validity == SBX509.TSBCertificateValidity.cvOk) {
            accept = sbx200hu.a (true);
         }
         else {
            accept = sbx200hu.a (false);
         }
         String host = ac.RemoteHost;
         if (sbx200hu.u (host)) {
            host = ac.RemoteIP;
         }
         akk.FireCertificateValidate (host, accept);
         if (sbx200hu.a (accept)) {
            validity = SBX509.TSBCertificateValidity.cvOk;
            if (alf != null) {
               sbx200h3.a (alf, af, true);
            }
            else {
               af.Clear ();
            }
         }
         else {
            validity = SBX509.TSBCertificateValidity.cvInvalid;
         }
      }
      ale.b (validator);
   }
   /// <summary>
   /// Reads a named setting, compared without regard to case. IdleAuto, IdleTimeout, MaxLineLength,
   /// SelectInbox and TempPath are handled here; every other name goes to the base class.
   /// </summary>
   protected override String a7 (String name) {
      String result;
      if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "IdleAuto")) {
         result = base.ai (l);
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "IdleTimeout")) {
         result = base.f (aku);
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "MaxLineLength")) {
         result = base.f (akv);
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "SelectInbox")) {
         result = base.ai (akw);
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "TempPath")) {
         result = bl (akx);
      }
      else {
         result = base.a7 (name);
      }
      return result;
   }
   /// <summary>
   /// Writes a named setting. IdleAuto and IdleTimeout are pushed to a live client at once, but
   /// only when they change. MaxLineLength is stored and takes effect on the next connect.
   /// </summary>
   protected override void a8 (String name, String value) {
      if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "IdleAuto")) {
         bool idleAuto = b (value, l);
         if (l != idleAuto) {
            l = idleAuto;
            if (ac != null) {
               ac.IdleAuto = idleAuto;
            }
         }
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "IdleTimeout")) {
         // The parsed long is cast to int without a check. A value of 4294967297, for example,
         // wraps to 1.
         int timeout = (int) a (value, (long) (aku));
         if (aku != timeout) {
            aku = timeout;
            if (ac != null) {
               ac.IdleTimeout = timeout;
            }
         }
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "MaxLineLength")) {
         akv = (int) a (value, (long) (akv));
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "SelectInbox")) {
         akw = b (value, akw);
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase (name, "TempPath")) {
         akx = bm (value);
      }
      else {
         base.a8 (name, value);
      }
   }
   /// <summary>
   /// Sets the defaults: IdleAuto true, IdleTimeout 1740, MaxLineLength 10000 and SelectInbox true.
   /// It creates empty source collections and registers the two byte-counter methods with aky. No
   /// client exists until b(address, port) is called.
   /// </summary>
   public sbx200b1 (Object owner, Object parent) : base (owner, parent) {
      if (owner is sbx200b0) {
         akk = (sbx200b0) owner;
      }
      ac = null;
      ali = 0;
      ae = null;
      af = null;
      alj = null;
      ah = null;
      ai = null;
      aj = null;
      akl = false;
      akm = null;
      akn = sbx200hu.h ();
      ako = false;
      akp = new sbx200b3 ();
      akq = null;
      akr = new sbx200b5 ();
      aks = sbx200hu.h ();
      akt = new sbx200b6 ();
      k = sbx200hu.h ();
      l = true;
      aku = 1740;
      akv = 10000;
      akw = true;
      akx = sbx200hu.h ();
      aky = new sbx200bi ();
      aky.a (new sbx200iu (a));
      aky.c (new sbx200iu (c));
      akz = new sbx200ad ();
      alb = new sbx200ae ();
      alc = new sbx200af ();
      alc.h (0);
      ale = new sbx200h8 (alb, akz, alc);
      ald = new sbx200t ();
      alf = new sbx200t ();
      y = new sbx200t ();
      z = new sbx200ab ();
      alg = new sbx200ac ();
      ala = new sbx200t ();
      alh = new sbx200t ();
      sbx200id.a ().h ();
   }
   /// <summary>
   /// Disconnects silently first. Then, in finally, it frees every owned object even if
   /// disconnecting failed, and calls base.a9 last.
   /// </summary>
   public override void a9 () {
      try {
         a (true);
      }
      finally {
         e ();
         FreeAndNil (ref akt);
         FreeAndNil (ref akp);
         FreeAndNil (ref akr);
         FreeAndNil (ref akq);
         FreeAndNil (ref alh);
         FreeAndNil (ref ala);
         FreeAndNil (ref alg);
         FreeAndNil (ref z);
         FreeAndNil (ref y);
         FreeAndNil (ref alf);
         FreeAndNil (ref ald);
         FreeAndNil (ref alc);
         FreeAndNil (ref alb);
         FreeAndNil (ref akz);
         FreeAndNil (ref ale);
         FreeAndNil (ref aky);
         base.a9 ();
      }
   }
   /// <summary>
   /// Closes the current mailbox and clears the mailbox and message cache. It does nothing when no
   /// mailbox is current.
   /// </summary>
   public void g () {
      if (akm == null) {
         return ;
      }
      c ();
      try {
         ac.CloseBox ();
         e ();
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Connects and logs in. It requires an address and no existing client, then builds the client,
   /// opens it and records connection details. Named hooks run before connect, after connect and
   /// after login. Login is skipped entirely when the server reports LoginDisabled.
   /// </summary>
   public void b (String address, int port) {
      if (sbx200hu.u (address)) {
         sbx200hu.b (1048577, "No address specified");
      }
      if (ac != null) {
         sbx200hu.b (1048579, "The component is already connected");
      }
      a (address, port);
      a (0, "IMAPClient.BeforeConnect.Client", ac);
      try {
         ac.Open ();
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
      b ();
      akt.a (ac);
      a (0, "IMAPClient.AfterConnect.Client", ac);
      if (!ac.LoginDisabled) {
         if (akk != null) {
            akk.FireBeforeAuth ();
         }
         try {
            ac.Username = k;
            // A password of "oauth:token" enables XOAUTH2 with priority 100. The substring starts
            // 6 characters past sbx200hu.j(), which is the length of "oauth:", so only the token
            // part is sent.
            if (!SBStrUtils.__Global.StringStartsWith (aks, "oauth:", true)) {
               ac["XOAUTH2"] = false;
               ac.Password = aks;
            }
            else {
               ac["XOAUTH2"] = true;
               ac.set_SASLMechanismPriorities ("XOAUTH2", 100);
               ac.Password = SBStrUtils.__Global.StringSubstring (aks, sbx200hu.j () + 6);
            }
            ac.Login ();
         } catch (Exception ex) {
            sbx200h1.a (ex);
         }
         akt.a (ac);
         a (0, "IMAPClient.AfterLogin.Client", ac);
      }
   }
   /// <summary>
   /// Copies one message, addressed by UID, into another mailbox. The caches are not changed.
   /// </summary>
   public void a (int uid, String mailbox) {
      c ();
      d ();
      try {
         ac.Copy (uid, uid, true, mailbox, null);
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Creates the mailbox on the server and then refreshes its path in the mailbox cache in forward
   /// order.
   /// </summary>
   public void d (String name) {
      c ();
      try {
         ac.CreateBox (name);
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
      a (name, false);
   }
   /// <summary>
   /// A current mailbox that is being deleted is closed first, and its cached state is cleared.
   /// This CloseBox call runs outside the try, so its failure is not passed to sbx200h1.a.
   /// </summary>
   public void e (String name) {
      c ();
      if (akm != null ? SBStrUtils.__Global.StringEquals (akm.q (), name) : false) {
         ac.CloseBox ();
         e ();
      }
      try {
         ac.DeleteBox (name);
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
      a (name, true);
   }
   public void i () {
      a (false);
   }
   /// <summary>
   /// Opens a mailbox with EXAMINE. The previous mailbox is discarded only after ExamineBox
   /// succeeds. The unseen count comes from a separate StatusBox call.
   /// </summary>
   public void f (String name) {
      c ();
      try {
         ac.ExamineBox (name);
         e ();
         akm = new sbx200b2 (name);
         akm.a (ac.MailBoxState);
         SBIMAPClient.TElIMAPMailBoxState state = ac.StatusBox (name, 2);
         try {
            akm.k (state.UnseenMessages);
         }
         finally {
            FreeAndNil (ref state);
         }
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Reports a mailbox's counts to the owner without selecting it and without touching akm or the
   /// caches.
   /// </summary>
   public void g (String name) {
      c ();
      try {
         SBIMAPClient.TElIMAPMailBoxState state = ac.StatusBox (name, 31);
         try {
            if (akk != null) {
               akk.FireMailboxStatus (name, state.TotalMessages, state.RecentMessages, state.UnseenMessages, state.NextUID, state.UIDValidity);
            }
         }
         finally {
            FreeAndNil (ref state);
         }
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Fills akr with every message from sequence 0 to Int32.MaxValue and sets akl, because the
   /// cache now holds the whole mailbox.
   /// </summary>
   public void m () {
      c ();
      d ();
      akr.Clear ();
      akl = false;
      try {
         SBIMAPClient.TElIMAPFetchResponse response = ac.Fetch (0, Int32.MaxValue, false, "UID RFC822.SIZE INTERNALDATE FLAGS BODY[HEADER.FIELDS (FROM TO DATE SUBJECT)]");
         try {
            int last = response.Count - 1;
            int i = 0;
            if (i <= last) {
               last++;
               do {
                  sbx200g2 message = new sbx200g2 ();
                  try {
                     message.a (response.Get (i));
                     akr.Add (message);
                  }
                  finally {
                     FreeAndNil (ref message);
                  }
                  i++;
               } while (i != last);
            }
            akl = true;
         }
         finally {
            FreeAndNil (ref response);
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Shortcuts over a(withFlags, withoutFlags): n uses masks (2, 0), p uses (16, 32), q uses (16,
   /// 0) and r uses (0, 32). Only a(0, 0) would set akl.
   /// </summary>
   public void n () {
      a (2, 0);
   }
   public void o () {
      akp.Clear ();
      c ();
      SBIMAPClient.TElIMAPMailBoxesList list = new SBIMAPClient.TElIMAPMailBoxesList ();
      try {
         try {
            ac.List ("", "*", list);
         } catch (Exception ex) {
            sbx200h1.a (ex);
         }
         int last = list.Count - 1;
         int i = 0;
         if (i <= last) {
            last++;
            do {
               sbx200g0 mailbox = new sbx200g0 ();
               try {
                  mailbox.a (list.Get (i));
                  akp.Add (mailbox);
               }
               finally {
                  FreeAndNil (ref mailbox);
               }
               i++;
            } while (i != last);
         }
      }
      finally {
         FreeAndNil (ref list);
      }
   }
   public void p () {
      a (16, 32);
   }
   public void q () {
      a (16, 0);
   }
   public void r () {
      a (0, 32);
   }
   /// <summary>
   /// c adds bit 2 and d adds bit 32 to one message, through the flag-store overload.
   /// </summary>
   public void c (int uid) {
      a (uid, 2, 0);
   }
   public void d (int uid) {
      a (uid, 32, 0);
   }
   public void s () {
      c ();
      try {
         ac.Noop ();
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Appends raw bytes to the current mailbox. The local counters are then raised rather than
   /// re-read: the values from akm.s() and akm.r() each go up by one, and the one from akm.t() goes
   /// up only when flags is nonzero without bit 32. For example, flags 16 raises it and flags 48
   /// does not.
   /// </summary>
   public void a (byte[] data, int flags, String internalDate) {
      c ();
      d ();
      SBIMAPClient.TElIMAPAppendResult result = new SBIMAPClient.TElIMAPAppendResult ();
      try {
         try {
            Stream stream = sbx200h1.b (data);
            try {
               if (sbx200hu.u (internalDate)) {
                  ac.Append (akm.q (), sbx200ip.d (flags), stream, result);
               }
               else {
                  ac.Append (akm.q (), sbx200ip.d (flags), sbx200hu.s (internalDate), stream, result);
               }
            }
            finally {
               FreeAndNil (ref stream);
            }
         } catch (sbx200m) {
            throw;
         } catch (Exception ex) {
            sbx200h1.a (ex);
         }
         akm.i (akm.s () + 1);
         akm.h (akm.r () + 1);
         if (flags == 0 ? false : (flags & 32) == 0) {
            akm.k (akm.t () + 1);
         }
         if (result.UIDValidity != 0) {
            akm.j (result.UIDValidity);
         }
         // When akl is set and the server returned exactly one UID, the new message is fetched
         // into akr so the full cache stays complete.
         if (akl && result.UIDs.UID ? result.UIDs.Count == 1 : false) {
            b (result.UIDs.Get (0).ID);
         }
      }
      finally {
         FreeAndNil (ref result);
      }
   }
   /// <summary>
   /// Same append flow as the byte overload, reading from the file named by fileName. An unset name
   /// is reported with code 1048577.
   /// </summary>
   public void a (String fileName, int flags, String internalDate) {
      if (sbx200hu.u (fileName)) {
         sbx200hu.b (1048577, "The filename is not set");
      }
      c ();
      d ();
      SBIMAPClient.TElIMAPAppendResult result = new SBIMAPClient.TElIMAPAppendResult ();
      try {
         try {
            Stream stream = sbx200h1.d (fileName);
            try {
               if (sbx200hu.u (internalDate)) {
                  ac.Append (akm.q (), sbx200ip.d (flags), stream, result);
               }
               else {
                  ac.Append (akm.q (), sbx200ip.d (flags), sbx200hu.s (internalDate), stream, result);
               }
            }
            finally {
               FreeAndNil (ref stream);
            }
         } catch (sbx200m) {
            throw;
         } catch (Exception ex) {
            sbx200h1.a (ex);
         }
         akm.i (akm.s () + 1);
         akm.h (akm.r () + 1);
         if (flags == 0 ? false : (flags & 32) == 0) {
            akm.k (akm.t () + 1);
         }
         if (result.UIDValidity != 0) {
            akm.j (result.UIDValidity);
         }
         if (akl && result.UIDs.UID ? result.UIDs.Count == 1 : false) {
            b (result.UIDs.Get (0).ID);
         }
      }
      finally {
         FreeAndNil (ref result);
      }
   }
   /// <summary>
   /// Appends akq. With TempPath set, the message is written to a file named by a new GUID under
   /// akx, appended, and the name is then passed to sbx200hu.k in finally, even if the append
   /// fails. Otherwise the message is written to a MemoryStream and appended from there.
   /// </summary>
   public void b (int flags, String internalDate) {
      if (akq == null) {
         sbx200hu.b (1048578, "No mail message has been provided");
      }
      c ();
      d ();
      try {
         if (!sbx200hu.u (akx)) {
            String fileName = SBStrUtils.__Global.PathConcatenate (akx, SBUtils.__Global.GenerateGUID ());
            try {
               sbx200cj writer = new sbx200cj (null, null);
               try {
                  writer.b (akq);
                  writer.b (fileName);
               }
               finally {
                  FreeAndNil (ref writer);
               }
               a (fileName, flags, internalDate);
            }
            finally {
               sbx200hu.k (fileName);
            }
         }
         else {
            Stream stream = new MemoryStream ();
            try {
               sbx200cj writer = new sbx200cj (null, null);
               try {
                  writer.b (akq);
                  writer.b (stream);
               }
               finally {
                  FreeAndNil (ref writer);
               }
               // Writing leaves the stream positioned at its end, so it is rewound before Append
               // reads it.
               SBStreams.__Global.StreamRewind (stream);
               a (stream, flags, internalDate);
            }
            finally {
               FreeAndNil (ref stream);
            }
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Appends from the caller's stream, starting at its current position. The stream is neither
   /// rewound nor freed here. Every failure, sbx200m included, goes to sbx200h1.a.
   /// </summary>
   public void a (Stream stream, int flags, String internalDate) {
      if (stream == null) {
         sbx200hu.b (1048577, "No input stream provided");
      }
      c ();
      d ();
      SBIMAPClient.TElIMAPAppendResult result = new SBIMAPClient.TElIMAPAppendResult ();
      try {
         try {
            if (sbx200hu.u (internalDate)) {
               ac.Append (akm.q (), sbx200ip.d (flags), stream, result);
            }
            else {
               ac.Append (akm.q (), sbx200ip.d (flags), sbx200hu.s (internalDate), stream, result);
            }
         } catch (Exception ex) {
            sbx200h1.a (ex);
         }
         akm.i (akm.s () + 1);
         akm.h (akm.r () + 1);
         if (flags == 0 ? false : (flags & 32) == 0) {
            akm.k (akm.t () + 1);
         }
         if (result.UIDValidity != 0) {
            akm.j (result.UIDValidity);
         }
         if (akl && result.UIDs.UID ? result.UIDs.Count == 1 : false) {
            b (result.UIDs.Get (0).ID);
         }
      }
      finally {
         FreeAndNil (ref result);
      }
   }
   /// <summary>
   /// Expunges and then drops from akr every cached message with bit 2 set. The counters are
   /// lowered only when akl says akr covered the whole mailbox. For cached flags {18, 2, 32}, two
   /// entries are removed, removedRecent is 1 and removedUnseen is 2.
   /// </summary>
   public void t () {
      c ();
      d ();
      try {
         ac.Expunge (null);
         if (akr.get_Count () == 0) {
            return;
         }
         int index = 0;
         int removed = 0;
         int removedRecent = 0;
         int removedUnseen = 0;
         // index advances only when an entry is kept, because RemoveAt shifts the next entry into
         // the current position.
         for (;index < akr.get_Count ();) {
            sbx200g2 message = akr.a (index);
            if ((message.p () & 2) == 0) {
               index++;
            }
            else {
               removed++;
               if ((message.p () & 16) != 0) {
                  removedRecent++;
               }
               if ((message.p () & 32) == 0) {
                  removedUnseen++;
               }
               akr.RemoveAt (index);
            }
         }
         if (akl) {
            akm.i (akm.s () - removed);
            akm.h (akm.r () - removedRecent);
            akm.k (akm.t () - removedUnseen);
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Downloads one whole message by UID into memory and returns its bytes. If the error path
   /// returns instead of throwing, the result stays null.
   /// </summary>
   public byte[] f (int uid) {
      c ();
      d ();
      byte[] result = default(byte[]);
      try {
         Stream stream = new MemoryStream ();
         try {
            ac.FetchMessage (uid, true, stream);
            result = sbx200h1.b (stream);
         }
         finally {
            FreeAndNil (ref stream);
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
      return result;
   }
   /// <summary>
   /// Downloads one message by UID into the stream that sbx200h1.c opens for fileName, and frees
   /// that stream afterwards.
   /// </summary>
   public void c (int uid, String fileName) {
      c ();
      d ();
      try {
         Stream stream = sbx200h1.c (fileName);
         try {
            ac.FetchMessage (uid, true, stream);
         }
         finally {
            FreeAndNil (ref stream);
         }
      } catch (sbx200m) {
         throw;
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Loads a message into akq. akq is freed first, so a failed download leaves it null. With
   /// TempPath set, the message goes through a GUID-named file that is handed to sbx200hu.k
   /// afterwards. Otherwise it is read from a rewound MemoryStream.
   /// </summary>
   public void g (int uid) {
      FreeAndNil (ref akq);
      c ();
      d ();
      if (!sbx200hu.u (akx)) {
         String fileName = SBStrUtils.__Global.PathConcatenate (akx, SBUtils.__Global.GenerateGUID ());
         try {
            c (uid, fileName);
            sbx200cd reader = new sbx200cd (null, null);
            try {
               reader.b (fileName);
               a (reader.ay ());
            }
            finally {
               FreeAndNil (ref reader);
            }
         }
         finally {
            sbx200hu.k (fileName);
         }
      }
      else {
         Stream stream = new MemoryStream ();
         try {
            a (uid, stream);
            SBStreams.__Global.StreamRewind (stream);
            sbx200cd reader = new sbx200cd (null, null);
            try {
               reader.b (stream);
               a (reader.ay ());
            }
            finally {
               FreeAndNil (ref reader);
            }
         }
         finally {
            FreeAndNil (ref stream);
         }
      }
   }
   /// <summary>
   /// Writes the message into the caller's stream, leaving its position at the end of the written
   /// data.
   /// </summary>
   public void a (int uid, Stream stream) {
      c ();
      d ();
      try {
         ac.FetchMessage (uid, true, stream);
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Replaces all five counters of the current mailbox with server values. This corrects any drift
   /// left by the local increments in the append and flag methods.
   /// </summary>
   public void u () {
      c ();
      d ();
      try {
         SBIMAPClient.TElIMAPMailBoxState state = ac.StatusBox (akm.q (), 31);
         try {
            akm.i (state.TotalMessages);
            akm.h (state.RecentMessages);
            akm.k (state.UnseenMessages);
            akm.g (state.NextUID);
            akm.j (state.UIDValidity);
         }
         finally {
            FreeAndNil (ref state);
         }
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Chooses the INBOX rename path when oldName equals "INBOX" without regard to case; any other
   /// name goes to the general rename.
   /// </summary>
   public void b (String oldName, String newName) {
      if (SBStrUtils.__Global.StringEqualsIgnoreCase (oldName, "INBOX")) {
         c (newName);
      }
      else {
         a (oldName, newName);
      }
   }
   /// <summary>
   /// Opens a mailbox with SELECT. It follows the same order as f(name): the old state is cleared
   /// only after SelectBox succeeds.
   /// </summary>
   public void h (String name) {
      c ();
      try {
         ac.SelectBox (name);
         e ();
         akm = new sbx200b2 (name);
         akm.a (ac.MailBoxState);
         SBIMAPClient.TElIMAPMailBoxState state = ac.StatusBox (name, 2);
         try {
            akm.k (state.UnseenMessages);
         }
         finally {
            FreeAndNil (ref state);
         }
      } catch (Exception ex) {
         sbx200h1.a (ex);
      }
   }
   /// <summary>
   /// Removes flags and then adds them for one UID. The response is cleared before each Store, so
   /// only the last Store's FLAGS result updates the cached entry. The recent and unseen counters
   /// follow bit changes: setting bit 32 on a message that lacked it lowers the unseen count by
   /// one. When both masks are 0, nothing is sent or changed.
   /// </summary>
   public void a (int uid, int flagsToAdd, int flagsToRemove) {
      c ();
      d ();
      SBIMAPClient.TElIMAPFetchResponse response = new SBIMAPClient.TElIMAPFetchResponse (true);
      try {
         if (flagsToRemove != 0) {
            response.Clear ();
            ac.Store (uid, uid, true, SBIMAPClient.TSBIMAPStoreFlagsOperation.imapRemoveFlags, sbx200ip.d (flagsToRemove), false, response);
         }
         if (flagsToAdd != 0) {
            response.Clear ();
            ac.Store (uid, uid, true, SBIMAPClient.TSBIMAPStoreFlagsOperation.imapAddFlags, sbx200ip.d (flagsToAdd), false, response);
         }
         if (akr.get_Count () == 0 ? false : response.Count == 1) {
            int index = a (uid);
            if (index >= 0) {
               sbx200g2 message = akr.a (index);
               bool wasRecent = !((message.p () & 16) == 0);
               bool wasSeen = !((message.p () & 32) == 0);
               SBIMAPClient.TElIMAPFetchResponseItem flagsItem = response.Get (0).GetByName ("FLAGS");
               if (flagsItem != null) {
                  message.a (sbx200ip.a (flagsItem.Flags));
                  if (wasRecent ? (message.p () & 16) == 0 : false) {
                     akm.h (akm.r () - 1);
                  }
                  if (!wasRecent ? !((message.p () & 16) == 0) : false) {
                     akm.h (akm.r () + 1);
                  }
                  if (wasSeen ? (message.p () & 32) == 0 : false) {
                     akm.k (akm.t () + 1);
                  }
                  if (!wasSeen ? !((message.p () & 32) == 0) : false) {
                     akm.k (akm.t () - 1);
                  }
               }
            }
         }
      }
      finally {
         FreeAndNil (ref response);
      }
   }
   /// <summary>
   /// Plain accessors that return the internal objects themselves, so callers edit the live
   /// collections and the cached lists.
   /// </summary>
   public sbx200t v () {
      sbx200t result = ald;
      return result;
   }
   public sbx200t w () {
      sbx200t result = alf;
      return result;
   }
   public sbx200bi x () {
      sbx200bi result = aky;
      return result;
   }
   public sbx200b2 aa () {
      sbx200b2 result = akm;
      return result;
   }
   public sbx200t ab () {
      sbx200t result = y;
      return result;
   }
   public sbx200ab ad () {
      sbx200ab result = z;
      return result;
   }
   public sbx200ac ag () {
      sbx200ac result = alg;
      return result;
   }
   public sbx200b3 an () {
      sbx200b3 result = akp;
      return result;
   }
   public sbx200b4 ao () {
      sbx200b4 result = akq;
      return result;
   }
   public sbx200b5 ap () {
      sbx200b5 result = akr;
      return result;
   }
   public String aq () {
      String result = aks;
      return result;
   }
   public sbx200ad @as () {
      sbx200ad result = akz;
      return result;
   }
   public sbx200t at () {
      sbx200t result = ala;
      return result;
   }
   public sbx200b6 au () {
      sbx200b6 result = akt;
      return result;
   }
   public sbx200ae av () {
      sbx200ae result = alb;
      return result;
   }
   public sbx200af ay () {
      sbx200af result = alc;
      return result;
   }
   public sbx200t a6 () {
      sbx200t result = alh;
      return result;
   }
   public String a7 () {
      String result = k;
      return result;
   }
   /// <summary>
   /// Setters for collections and akq follow one rule. Passing the same reference does nothing;
   /// null frees the field; any other value fills the field's own instance through its a method (g
   /// for akq), creating that instance if needed, instead of storing the caller's reference.
   /// </summary>
   public void a (sbx200t value) {
      if (value == ald) {
         return ;
      }
      if (value == null) {
         FreeAndNil (ref ald);
      }
      else {
         if (ald == null) {
            ald = new sbx200t ();
         }
         ald.a (value);
      }
   }
   public void b (sbx200t value) {
      if (value == alf) {
         return ;
      }
      if (value == null) {
         FreeAndNil (ref alf);
      }
      else {
         if (alf == null) {
            alf = new sbx200t ();
         }
         alf.a (value);
      }
   }
   public void c (sbx200t value) {
      if (value == y) {
         return ;
      }
      if (value == null) {
         FreeAndNil (ref y);
      }
      else {
         if (y == null) {
            y = new sbx200t ();
         }
         y.a (value);
      }
   }
   public void a (sbx200ab value) {
      if (value == z) {
         return ;
      }
      if (value == null) {
         FreeAndNil (ref z);
      }
      else {
         if (z == null) {
            z = new sbx200ab ();
         }
         z.a (value);
      }
   }
   public void a (sbx200ac value) {
      if (value == alg) {
         return ;
      }
      if (value == null) {
         FreeAndNil (ref alg);
      }
      else {
         if (alg == null) {
            alg = new sbx200ac ();
         }
         alg.a (value);
      }
   }
   public void a (sbx200b4 value) {
      if (value == akq) {
         return ;
      }
      if (value == null) {
         FreeAndNil (ref akq);
      }
      else {
         if (akq == null) {
            akq = new sbx200b4 ();
         }
         akq.g ((sbx200ge) value);
      }
   }
   /// <summary>
   /// Password setter. It is also applied to a live client; Login only reads it again on the next
   /// b(address, port).
   /// </summary>
   public void i (String value) {
      aks = value;
      if (ac != null) {
         ac.Password = value;
      }
   }
   public void d (sbx200t value) {
      if (value == alh) {
         return ;
      }
      if (value == null) {
         FreeAndNil (ref alh);
      }
      else {
         if (alh == null) {
            alh = new sbx200t ();
         }
         alh.a (value);
      }
   }
   /// <summary>
   /// Username setter. It is also pushed to a live client, and b(address, port) applies it before
   /// Login.
   /// </summary>
   public void j (String value) {
      k = value;
      if (ac != null) {
         ac.Username = value;
      }
   }
}
}
