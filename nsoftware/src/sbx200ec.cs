/*
 * Wraps a PGP writer so that files, streams, folders, strings and byte ranges can be encrypted,
 * signed, encrypted and signed, or clear-text signed. Every public operation follows the same
 * path. It checks its arguments, then calls b() to rebuild the encrypting and signing keyrings
 * from the selected key lists and choose the encryption type. It then hands the work to the writer
 * and passes any exception to sbx200h1.a with an operation-specific message. The writer's
 * passphrase, progress and temporary-stream events are wired in the constructor to handlers that
 * forward to the owner (bgc) when one is present. Named string settings in a7 and a8 are mapped
 * onto the typed accessors, and any other name goes to the base class.
 */
using System;
using System.IO;
[sbx200hn("PGPWriter", 516, "")]
public class sbx200ec : sbx200hz
{
  /// <summary>
  /// The owner receives passphrase and progress callbacks. It is set only when the constructor's
  /// owner is an sbx200eb; otherwise it stays null and both handlers do nothing.
  /// </summary>
  protected sbx200eb bgc;
  /// <summary>
  /// The constructor points the writer's EncryptingKeys at bgj and its SigningKeys at bgk, so
  /// filling those keyrings in b() is what supplies keys to the writer.
  /// </summary>
  protected SBPGP.TElPGPWriter bgd;
  protected sbx200aa bge;
  /// <summary>
  /// Internal public-key selection list; its entries are read in b() through bl() and av().
  /// </summary>
  protected sbx200d7 bgf;
  /// <summary>
  /// Returned by the getter; it is either bgf or null and never the caller's own object.
  /// </summary>
  protected sbx200d7 bgg;
  /// <summary>
  /// Internal secret-key selection list; its entries are read in b() through bk() and av().
  /// </summary>
  protected sbx200d7 bgh;
  /// <summary>
  /// Either bgh or null, kept in the same way as bgg.
  /// </summary>
  protected sbx200d7 bgi;
  /// <summary>
  /// Keyring of encrypting keys, cleared and refilled by every call to b().
  /// </summary>
  protected SBPGPKeys.TElPGPKeyring bgj;
  /// <summary>
  /// Keyring of signing keys, cleared and refilled by every call to b().
  /// </summary>
  protected SBPGPKeys.TElPGPKeyring bgk;
  /// <summary>
  /// Folder in which the temporary-stream handler creates temp.tar.
  /// </summary>
  protected string bgl;
  /// <summary>
  /// Passphrase requests allowed per key; the constructor sets 3, and 0 removes the limit.
  /// </summary>
  protected int bgm;
  /// <summary>
  /// Requests still allowed for the key named in bgo; reset to bgm whenever a different key asks.
  /// </summary>
  protected int bgn;
  /// <summary>
  /// Key id of the most recent passphrase request; b() empties it so each operation starts a fresh
  /// count.
  /// </summary>
  protected string bgo;
  protected string bgp;
  /// <summary>
  /// Collects the full names of the entries under folderPath whose FileType equals 1 and appends
  /// them to files. Existing items in files are kept.
  /// </summary>
  protected void a(string folderPath, SBStringList.TElStringList files)
  {
    SBDiskFSAdapter.TElDiskFileSystemAdapter adapter = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
    SBCustomFSAdapter.TElVFSEntryInformationList entries = default;
    try
    {
      if (!adapter.DirectoryExists(folderPath))
      {
        // The existence check runs before enumeration, so a missing folder is reported with its
        // own message rather than an enumeration result code.
        sbx200hu.b(27262977, "The source folder does not exist");
      }
      // A non-zero result is passed on together with the enumeration message.
      int result = adapter.EnumDirectoryEntries(folderPath, "*", true, out entries);
      if (result != 0)
      {
        sbx200hu.b(result, "Failed to enumerate directory");
      }
      for (int index = 0; index < entries.Count; index++)
      {
        if ((int) entries[index].FileType == 1)
        {
          files.Add(entries[index].FullName);
        }
      }
    }
    finally
    {
      // The finally block runs on success and on failure, so both the adapter and the entry list
      // go through sbx200hu.a. The returned reference is stored back each time.
      object obj = adapter;
      sbx200hu.a(ref obj);
      adapter = (SBDiskFSAdapter.TElDiskFileSystemAdapter) obj;
      obj = entries;
      sbx200hu.a(ref obj);
      entries = (SBCustomFSAdapter.TElVFSEntryInformationList) obj;
    }
  }

  /// <summary>
  /// Prepares the writer for one operation. The primary keys of the enabled entries in bgf and bgh
  /// are copied into bgj and bgk. Each key and subkey is then enabled only if its id was listed by
  /// an entry, and the encryption type is chosen from the public-key result and the first
  /// passphrase.
  /// </summary>
  protected void b()
  {
    sbx200ec self = this;
    KeyIdFilter filter = default;
    // Clearing the last key id means the first passphrase request of this operation resets the
    // attempt counter, even for the key that asked last time.
    bgo = "";
    bgj.Clear();
    bgk.Clear();
    filter.Ids = new SBStringList.TElStringList();
    try
    {
      for (int index = 0; index < bgf.get_Count(); index++)
      {
        // An entry counts only if it holds a key, that key is enabled, and it is a public key or
        // public subkey. Entries failing any of these add nothing to the keyring or the id list.
        if (bgf.b(index).bl() != null && bgf.b(index).bl().Enabled && (bgf.b(index).bl() is SBPGPKeys.TElPGPPublicKey || bgf.b(index).bl() is SBPGPKeys.TElPGPPublicSubkey))
        {
          if (bgf.b(index).bl() is SBPGPKeys.TElPGPPublicKey)
          {
            bgj.AddPublicKey((SBPGPKeys.TElPGPPublicKey) bgf.b(index).bl());
          }
          else
          {
            // For a subkey the whole primary key is added. ApplyFilter later enables the subkey
            // and disables the primary if only the subkey's id was listed.
            bgj.AddPublicKey(((SBPGPKeys.TElPGPPublicSubkey) bgf.b(index).bl()).Supkey);
          }
          // The id list is kept free of duplicates, so two entries naming the same key still
          // enable only one matching key.
          if (filter.Ids.IndexOf(bgf.b(index).av()) < 0)
          {
            filter.Ids.Add(bgf.b(index).av());
          }
        }
      }
      // The flag is reset here, and only the public-key ApplyFilter overload can set it back to
      // true.
      filter.HasEncryptionKey = false;
      for (int index = 0; index < bgj.PublicCount; index++)
      {
        // Example: the id list holds "A", and the keyring has primary P with subkey A. P is
        // disabled, A is enabled and removed from the list, and HasEncryptionKey becomes true.
        ApplyFilter(ref filter, bgj[index]);
        for (int subIndex = 0; subIndex < bgj[index].SubkeyCount; subIndex++)
        {
          ApplyFilter(ref filter, bgj[index][subIndex]);
        }
      }
      // The list is cleared between the public and secret passes, so public ids cannot enable
      // secret keys.
      filter.Ids.Clear();
      for (int index = 0; index < bgh.get_Count(); index++)
      {
        if (bgh.b(index).bk() != null && bgh.b(index).bk().Enabled && (bgh.b(index).bk() is SBPGPKeys.TElPGPSecretKey || bgh.b(index).bk() is SBPGPKeys.TElPGPSecretSubkey))
        {
          if (bgh.b(index).bk() is SBPGPKeys.TElPGPSecretKey)
          {
            bgk.AddSecretKey((SBPGPKeys.TElPGPSecretKey) bgh.b(index).bk());
          }
          else
          {
            bgk.AddSecretKey(((SBPGPKeys.TElPGPSecretSubkey) bgh.b(index).bk()).Supkey);
          }
          if (filter.Ids.IndexOf(bgh.b(index).av()) < 0)
          {
            filter.Ids.Add(bgh.b(index).av());
          }
        }
      }
      for (int index = 0; index < bgk.SecretCount; index++)
      {
        // The secret overload never touches HasEncryptionKey, so selected signing keys do not
        // change the encryption type chosen below.
        ApplyFilter(ref filter, bgk.get_SecretKeys(index));
        for (int subIndex = 0; subIndex < bgk.get_SecretKeys(index).SubkeyCount; subIndex++)
        {
          ApplyFilter(ref filter, bgk.get_SecretKeys(index)[subIndex]);
        }
      }
    }
    finally
    {
      // The id list is released in finally, so it goes through sbx200hu.a even if adding or
      // filtering keys throws.
      object obj = filter.Ids;
      sbx200hu.a(ref obj);
      filter.Ids = (SBStringList.TElStringList) obj;
    }
    // With at least one enabled public key, an empty first passphrase gives etPublicKey and a
    // non-empty one gives etBoth. With no public key, etPassphrase is used whatever the passphrase
    // is.
    if (filter.HasEncryptionKey)
    {
      if (self.ba() == "")
      {
        bgd.EncryptionType = SBPGP.TSBPGPEncryptionType.etPublicKey;
      }
      else
      {
        bgd.EncryptionType = SBPGP.TSBPGPEncryptionType.etBoth;
      }
    }
    else
    {
      bgd.EncryptionType = SBPGP.TSBPGPEncryptionType.etPassphrase;
    }
    // Runs only after the keyrings and encryption type are set, so it receives the writer in its
    // final configuration.
    self.a(0, "PGPWriter.AfterPrepareWriter.PGPWriter", bgd);
  }

  /// <summary>
  /// Handles the writer's passphrase request for a secret key. Requests for the same key are
  /// counted against bgm, and the owner is asked through FireKeyPassphraseNeeded while attempts
  /// remain. When none remain, the operation is cancelled.
  /// </summary>
  protected void a(object sender, SBPGPKeys.TElPGPCustomSecretKey key, ref string passphrase, ref bool cancel)
  {
    if (bgc != null)
    {
      string keyId = SBPGPUtils.__Global.KeyID2Str(key.KeyID(), true);
      // A request for a different key than the previous one restarts the count at bgm.
      if (!SBStrUtils.__Global.StringEquals(bgo, keyId, true))
      {
        bgo = keyId;
        bgn = bgm;
      }
      // Example with bgm 3: the same key asks four times, bgn goes 3 to 2 to 1 to 0, and the
      // fourth request finds bgn 0 and cancels. With bgm 0 the owner is always asked, even though
      // bgn keeps falling below zero.
      if (bgm == 0 || bgn > 0)
      {
        bgn--;
        string userName;
        // The user name comes from the first user id of the key's public key, or for a subkey from
        // its primary's public key. An empty string is used when either is missing or has no user
        // ids.
        if (key is SBPGPKeys.TElPGPSecretKey && (((SBPGPKeys.TElPGPSecretKey)key).PublicKey != null) && (((SBPGPKeys.TElPGPSecretKey)key).PublicKey.UserIDCount > 0))
        {
          userName = ((SBPGPKeys.TElPGPSecretKey)key).PublicKey.get_UserIDs(0).Name;
        }
        else if (key is SBPGPKeys.TElPGPSecretSubkey && (((SBPGPKeys.TElPGPSecretSubkey)key).Supkey != null) && (((SBPGPKeys.TElPGPSecretSubkey)key).Supkey.PublicKey != null) && (((SBPGPKeys.TElPGPSecretSubkey)key).Supkey.PublicKey.UserIDCount > 0))
        {
          userName = ((SBPGPKeys.TElPGPSecretSubkey)key).Supkey.PublicKey.get_UserIDs(0).Name;
        }
        else
        {
          userName = "";
        }
        // The ref values are copied into array holders so the owner's handler can replace them.
        // They are read back after the event fires.
        string[] passphraseHolder = sbx200hu.o(passphrase);
        bool[] cancelHolder = sbx200hu.a(cancel);
        bgc.FireKeyPassphraseNeeded(keyId, userName, key is SBPGPKeys.TElPGPSecretKey, passphraseHolder, cancelHolder);
        passphrase = sbx200hu.a(passphraseHolder);
        cancel = sbx200hu.a(cancelHolder);
      }
      else
      {
        cancel = true;
      }
    }
  }

  /// <summary>
  /// Forwards writer progress to the owner. The owner can set cancel through the array holder;
  /// without an owner, cancel is returned unchanged.
  /// </summary>
  protected void a(object sender, long processed, long total, ref bool cancel)
  {
    if (bgc != null)
    {
      bool[] cancelHolder = sbx200hu.a(cancel);
      bgc.FireProgress(processed, total, cancelHolder);
      cancel = sbx200hu.a(cancelHolder);
    }
  }

  /// <summary>
  /// Supplies the writer's temporary stream as a temp.tar file inside the bgl folder. Setting
  /// freeOnExit to true hands disposal of that stream to the writer.
  /// </summary>
  protected void a(object sender, ref Stream stream, ref bool freeOnExit)
  {
    stream = sbx200h1.c(SBStrUtils.__Global.PathConcatenate(bgl, "temp.tar"));
    freeOnExit = true;
  }

  public bool c()
  {
    bool value = bgd.Armor;
    return value;
  }

  public void a(bool value)
  {
    bgd.Armor = value;
  }

  public bool d()
  {
    bool value = bgd.Compress;
    return value;
  }

  public void b(bool value)
  {
    bgd.Compress = value;
  }

  public string e()
  {
    // The writer's algorithm value is converted to and from a string through sbx200ja.
    string value = sbx200ja.c(bgd.CompressionAlgorithm);
    return value;
  }

  public void a(string value)
  {
    bgd.CompressionAlgorithm = sbx200ja.a(value);
  }

  public int g()
  {
    int value = bgd.CompressionLevel;
    return value;
  }

  public void a(int value)
  {
    bgd.CompressionLevel = value;
  }

  public string i()
  {
    string value = bgd.ArmorBoundary;
    return value;
  }

  public void b(string value)
  {
    bgd.ArmorBoundary = value;
  }

  public string m()
  {
    string value = bgd.ArmorHeaders.Text;
    return value;
  }

  public void c(string value)
  {
    bgd.ArmorHeaders.Text = value;
  }

  public string n()
  {
    string value = bgd.Filename;
    return value;
  }

  public void d(string value)
  {
    bgd.Filename = value;
  }

  /// <summary>
  /// Returns the internal list or null, never the object that was passed to the setter.
  /// </summary>
  public sbx200d7 o()
  {
    sbx200d7 value = bgg;
    return value;
  }

  /// <summary>
  /// A non-null value is given to bgf, and bgg then refers to bgf. Null empties bgf and sets bgg to
  /// null. Passing the object the getter returned is a no-op because it equals bgg.
  /// </summary>
  public void a(sbx200d7 value)
  {
    if (value != bgg)
    {
      if (value != null)
      {
        bgf.a(value);
        bgg = bgf;
      }
      else
      {
        bgf.Clear();
        bgg = null;
      }
    }
  }

  public sbx200d7 p()
  {
    sbx200d7 value = bgi;
    return value;
  }

  /// <summary>
  /// Same pattern as the public-key list setter, using bgh and bgi.
  /// </summary>
  public void b(sbx200d7 value)
  {
    if (value != bgi)
    {
      if (value != null)
      {
        bgh.a(value);
        bgi = bgh;
      }
      else
      {
        bgh.Clear();
        bgi = null;
      }
    }
  }

  public string q()
  {
    string value = sbx200ja.g(bgd.HashAlgorithm);
    return value;
  }

  public void e(string value)
  {
    bgd.HashAlgorithm = sbx200ja.c(value);
  }

  /// <summary>
  /// Only the first writer passphrase is exposed; an empty list reads as an empty string.
  /// </summary>
  public string r()
  {
    string value;
    if (bgd.Passphrases.Count > 0)
    {
      value = bgd.Passphrases[0];
    }
    else
    {
      value = "";
    }
    return value;
  }

  /// <summary>
  /// Replaces the first passphrase, or adds one to an empty list; any later passphrases are left as
  /// they are. b() reads this value through ba() to choose between etPublicKey and etBoth.
  /// </summary>
  public void f(string value)
  {
    if (bgd.Passphrases.Count > 0)
    {
      bgd.Passphrases[0] = value;
    }
    else
    {
      bgd.Passphrases.Add(value);
    }
  }

  public int s()
  {
    // The protection, buffering-method and timestamp values are converted between their writer
    // types and plain int or string through the sbx200ja and sbx200hu helpers.
    int value = sbx200ja.a(bgd.Protection);
    return value;
  }

  public void b([sbx200ht("PGPProtectionType")] int value)
  {
    bgd.Protection = sbx200ja.e(value);
  }

  public string t()
  {
    string value = sbx200ja.f(bgd.SymmetricKeyAlgorithm);
    return value;
  }

  public void g(string value)
  {
    bgd.SymmetricKeyAlgorithm = sbx200ja.b(value);
  }

  public bool u()
  {
    bool value = bgd.InputIsText;
    return value;
  }

  public void c(bool value)
  {
    bgd.InputIsText = value;
  }

  public string v()
  {
    string value = sbx200hu.b(bgd.Timestamp);
    return value;
  }

  public void h(string value)
  {
    bgd.Timestamp = sbx200hu.s(value);
  }

  public string w()
  {
    string value = bgp;
    return value;
  }

  public void i(string value)
  {
    bgp = value;
  }

  public int x()
  {
    int value = sbx200ja.a(bgd.SignBufferingMethod);
    return value;
  }

  public void c(int value)
  {
    bgd.SignBufferingMethod = sbx200ja.d(value);
  }

  public bool aa()
  {
    bool value = bgd.UseOldPackets;
    return value;
  }

  public void d(bool value)
  {
    bgd.UseOldPackets = value;
  }

  public bool ab()
  {
    bool value = bgd.UseNewFeatures;
    return value;
  }

  public void e(bool value)
  {
    bgd.UseNewFeatures = value;
  }

  public bool ad()
  {
    bool value = bgd.TextCompatibilityMode;
    return value;
  }

  public void f(bool value)
  {
    bgd.TextCompatibilityMode = value;
  }

  public bool ag()
  {
    bool value = bgd.UndefInputLength;
    return value;
  }

  public void g(bool value)
  {
    bgd.UndefInputLength = value;
  }

  public bool an()
  {
    bool value = bgd.PreserveFilePaths;
    return value;
  }

  public void h(bool value)
  {
    bgd.PreserveFilePaths = value;
  }

  public string ao()
  {
    string value = bgl;
    return value;
  }

  public void j(string value)
  {
    bgl = value;
  }

  public int ap()
  {
    int value = bgm;
    return value;
  }

  /// <summary>
  /// Takes effect when the next key asks for a passphrase, because bgn is reloaded from bgm only
  /// when the key id changes.
  /// </summary>
  public void d(int value)
  {
    bgm = value;
  }

  public sbx200aa aq()
  {
    sbx200aa value = bge;
    return value;
  }

  /// <summary>
  /// Reads the extra named settings handled here. Name comparisons go through StringEquals with
  /// true as the third argument, and names not matched fall through to base.a7.
  /// </summary>
  protected override string a7(string name)
  {
    sbx200ec self = this;
    string result;
    if (SBStrUtils.__Global.StringEquals(name, "SignBufferingMethod", true))
    {
      // Each branch reads through the protected accessors below, which forward to the public ones.
      // For example, SignBufferingMethod goes through @as, x and then the writer.
      result = base.f(self.@as());
    }
    else if (SBStrUtils.__Global.StringEquals(name, "UseOldPackets", true))
    {
      result = self.ai(self.at());
    }
    else if (SBStrUtils.__Global.StringEquals(name, "UseNewFeatures", true))
    {
      result = self.ai(self.au());
    }
    else if (SBStrUtils.__Global.StringEquals(name, "TextCompatibilityMode", true))
    {
      result = self.ai(self.av());
    }
    else if (SBStrUtils.__Global.StringEquals(name, "UndefInputLength", true))
    {
      result = self.ai(self.ay());
    }
    else if (SBStrUtils.__Global.StringEquals(name, "PreserveFilePaths", true))
    {
      result = self.ai(self.a6());
    }
    else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
    {
      result = self.bl(self.a7());
    }
    else if (SBStrUtils.__Global.StringEquals(name, "PasswordAttempts", true))
    {
      result = base.f(self.a8());
    }
    else
    {
      result = base.a7(name);
    }
    return result;
  }

  /// <summary>
  /// Writes the same named settings. For each recognised name the current value is read first and
  /// passed to the conversion together with the text, and the result goes to the matching protected
  /// setter.
  /// </summary>
  protected override void a8(string name, string value)
  {
    sbx200ec self = this;
    if (SBStrUtils.__Global.StringEquals(name, "SignBufferingMethod", true))
    {
      self.f((int) self.a(value, (long) self.@as()));
    }
    else if (SBStrUtils.__Global.StringEquals(name, "UseOldPackets", true))
    {
      self.i(self.b(value, self.at()));
    }
    else if (SBStrUtils.__Global.StringEquals(name, "UseNewFeatures", true))
    {
      self.j(self.b(value, self.au()));
    }
    else if (SBStrUtils.__Global.StringEquals(name, "TextCompatibilityMode", true))
    {
      self.k(self.b(value, self.av()));
    }
    else if (SBStrUtils.__Global.StringEquals(name, "UndefInputLength", true))
    {
      self.l(self.b(value, self.ay()));
    }
    else if (SBStrUtils.__Global.StringEquals(name, "PreserveFilePaths", true))
    {
      self.m(self.b(value, self.a6()));
    }
    else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
    {
      // TempPath goes through bm and k(string), so it ends up in bgl and is used by the next
      // temporary stream.
      self.k(self.bm(value));
    }
    else if (SBStrUtils.__Global.StringEquals(name, "PasswordAttempts", true))
    {
      self.g((int) self.a(value, (long) self.a8()));
    }
    else
    {
      base.a8(name, value);
    }
  }

  /// <summary>
  /// Each protected accessor from here down to g(int) only forwards to its public counterpart, so
  /// the checks and conversions stay in one place.
  /// </summary>
  protected int @as()
  {
    sbx200ec self = this;
    int value = self.x();
    return value;
  }

  protected void f(int value)
  {
    sbx200ec self = this;
    self.c(value);
  }

  protected bool at()
  {
    sbx200ec self = this;
    bool value = self.aa();
    return value;
  }

  protected void i(bool value)
  {
    sbx200ec self = this;
    self.d(value);
  }

  protected bool au()
  {
    sbx200ec self = this;
    bool value = self.ab();
    return value;
  }

  protected void j(bool value)
  {
    sbx200ec self = this;
    self.e(value);
  }

  protected bool av()
  {
    sbx200ec self = this;
    bool value = self.ad();
    return value;
  }

  protected void k(bool value)
  {
    sbx200ec self = this;
    self.f(value);
  }

  protected bool ay()
  {
    sbx200ec self = this;
    bool value = self.ag();
    return value;
  }

  protected void l(bool value)
  {
    sbx200ec self = this;
    self.g(value);
  }

  protected bool a6()
  {
    sbx200ec self = this;
    bool value = self.an();
    return value;
  }

  protected void m(bool value)
  {
    sbx200ec self = this;
    self.h(value);
  }

  protected string a7()
  {
    sbx200ec self = this;
    string value = self.ao();
    return value;
  }

  protected void k(string value)
  {
    sbx200ec self = this;
    self.j(value);
  }

  protected int a8()
  {
    sbx200ec self = this;
    int value = self.ap();
    return value;
  }

  protected void g(int value)
  {
    sbx200ec self = this;
    self.d(value);
  }

  /// <summary>
  /// Builds the internal lists and keyrings, connects the keyrings to the writer, and subscribes
  /// the three handlers. The a overload chosen for each event is picked by that event's delegate
  /// signature.
  /// </summary>
  public sbx200ec(object owner, object data) : base (owner, data)
  {
    if (owner is sbx200eb)
    {
      bgc = (sbx200eb) owner;
    }
    bgf = new sbx200d7();
    bgh = new sbx200d7();
    // bgg and bgi start as the internal lists rather than null, so the getters return empty lists
    // until they are set.
    bgg = bgf;
    bgi = bgh;
    bgj = new SBPGPKeys.TElPGPKeyring(null);
    bgk = new SBPGPKeys.TElPGPKeyring(null);
    bge = new sbx200aa();
    bgd = new SBPGP.TElPGPWriter(null);
    bgd.EncryptingKeys = bgj;
    bgd.SigningKeys = bgk;
    bgd.OnKeyPassphrase += a;
    bgd.OnProgress += a;
    bgd.OnTemporaryStream += a;
    bgl = "";
    bgp = "";
    // Three passphrase requests per key are allowed by default.
    bgm = 3;
  }

  /// <summary>
  /// Passes the writer, both lists, both keyrings and bge through sbx200hu.a, storing each result
  /// back, and only then calls base.a9. The writer is handled before the keyrings it refers to.
  /// </summary>
  public override void a9()
  {
    object obj = bgd;
    sbx200hu.a(ref obj);
    bgd = (SBPGP.TElPGPWriter) obj;
    obj = bgf;
    sbx200hu.a(ref obj);
    bgf = (sbx200d7) obj;
    obj = bgh;
    sbx200hu.a(ref obj);
    bgh = (sbx200d7) obj;
    obj = bgj;
    sbx200hu.a(ref obj);
    bgj = (SBPGPKeys.TElPGPKeyring) obj;
    obj = bgk;
    sbx200hu.a(ref obj);
    bgk = (SBPGPKeys.TElPGPKeyring) obj;
    obj = bge;
    sbx200hu.a(ref obj);
    bge = (sbx200aa) obj;
    base.a9();
  }

  /// <summary>
  /// Encrypts one file to another using the keys and passphrase selected at call time.
  /// </summary>
  [sbx200hr("EncryptFile")]
  public void a(string sourceFile, string destFile)
  {
    sbx200ec self = this;
    // The argument checks run before the try, so their reports are not wrapped by the "Failed to
    // encrypt the file" handler.
    if (sbx200hu.u(sourceFile))
    {
      sbx200hu.b(1048577, "The source filename is empty");
    }
    if (sbx200hu.u(destFile))
    {
      sbx200hu.b(1048577, "The destination filename is not set");
    }
    if (!File.Exists(sourceFile))
    {
      sbx200hu.b(27262977, "The source file does not exist");
    }
    try
    {
      // b() is inside the try, so errors raised while preparing the keyrings are reported with the
      // same message as errors from the writer.
      self.b();
      bgd.EncryptFile(sourceFile, destFile);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to encrypt the file");
    }
  }

  [sbx200hr("SignFile")]
  public void a(string sourceFile, string destFile, bool detached)
  {
    sbx200ec self = this;
    if (sbx200hu.u(sourceFile))
    {
      sbx200hu.b(1048577, "The source filename is empty");
    }
    if (sbx200hu.u(destFile))
    {
      sbx200hu.b(1048577, "The destination filename is not set");
    }
    if (!File.Exists(sourceFile))
    {
      sbx200hu.b(27262977, "The source file does not exist");
    }
    try
    {
      self.b();
      bgd.SignFile(sourceFile, destFile, detached);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to sign the file");
    }
  }

  [sbx200hr("EncryptAndSignFile")]
  public void b(string sourceFile, string destFile)
  {
    sbx200ec self = this;
    if (sbx200hu.u(sourceFile))
    {
      sbx200hu.b(1048577, "The source filename is empty");
    }
    if (sbx200hu.u(destFile))
    {
      sbx200hu.b(1048577, "The destination filename is not set");
    }
    if (!File.Exists(sourceFile))
    {
      sbx200hu.b(27262977, "The source file does not exist");
    }
    try
    {
      self.b();
      bgd.EncryptAndSignFile(sourceFile, destFile);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to encrypt and sign the file");
    }
  }

  [sbx200hr("ClearTextSignFile")]
  public void c(string sourceFile, string destFile)
  {
    sbx200ec self = this;
    if (sbx200hu.u(sourceFile))
    {
      sbx200hu.b(1048577, "The source filename is empty");
    }
    if (sbx200hu.u(destFile))
    {
      sbx200hu.b(1048577, "The destination filename is not set");
    }
    if (!File.Exists(sourceFile))
    {
      sbx200hu.b(27262977, "The source file does not exist");
    }
    try
    {
      self.b();
      bgd.ClearTextSignFile(sourceFile, destFile);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to sign the file");
    }
  }

  [sbx200hr("EncryptStream")]
  public void a(Stream inputStream, Stream outputStream)
  {
    sbx200ec self = this;
    if (inputStream == null)
    {
      sbx200hu.b(1048577, "No input stream provided");
    }
    if (outputStream == null)
    {
      sbx200hu.b(1048577, "No output stream provided");
    }
    try
    {
      self.b();
      Stream input = inputStream;
      Stream output = outputStream;
      bgd.Encrypt(input, output, 0);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to encrypt the file");
    }
  }

  [sbx200hr("SignStream")]
  public void a(Stream inputStream, Stream outputStream, bool detached)
  {
    sbx200ec self = this;
    if (inputStream == null)
    {
      sbx200hu.b(1048577, "No input stream provided");
    }
    if (outputStream == null)
    {
      sbx200hu.b(1048577, "No output stream provided");
    }
    try
    {
      self.b();
      Stream input = inputStream;
      Stream output = outputStream;
      bgd.Sign(input, output, detached, 0);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to sign the file");
    }
  }

  [sbx200hr("EncryptAndSignStream")]
  public void b(Stream inputStream, Stream outputStream)
  {
    sbx200ec self = this;
    if (inputStream == null)
    {
      sbx200hu.b(1048577, "No input stream provided");
    }
    if (outputStream == null)
    {
      sbx200hu.b(1048577, "No output stream provided");
    }
    try
    {
      self.b();
      Stream input = inputStream;
      Stream output = outputStream;
      bgd.EncryptAndSign(input, output, 0);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to encrypt and sign the file");
    }
  }

  [sbx200hr("ClearTextSignStream")]
  public void c(Stream inputStream, Stream outputStream)
  {
    sbx200ec self = this;
    if (inputStream == null)
    {
      sbx200hu.b(1048577, "No input stream provided");
    }
    if (outputStream == null)
    {
      sbx200hu.b(1048577, "No output stream provided");
    }
    try
    {
      self.b();
      Stream input = inputStream;
      Stream output = outputStream;
      bgd.ClearTextSign(input, output, 0);
    }
    catch (Exception ex)
    {
      sbx200h1.a(ex, "Failed to sign the file");
    }
  }

  [sbx200hr("EncryptFolder")]
  public void d(string sourceFolder, string destFile)
  {
    sbx200ec self = this;
    if (sbx200hu.u(sourceFolder))
    {
      sbx200hu.b(1048577, "The source folder name is empty");
    }
    if (sbx200hu.u(destFile))
    {
      sbx200hu.b(1048577, "The destination filename is not set");
    }
    // The list is created before the outer try, so the finally block releases it even when folder
    // enumeration fails.
    SBStringList.TElStringList files = new SBStringList.TElStringList();
    try
    {
      // Enumeration sits outside the inner try. A missing or unreadable folder is therefore not
      // wrapped with "Failed to encrypt the folder" and goes straight through the finally block.
      self.a(sourceFolder, files);
      try
      {
        self.b();
        bgd.EncryptFiles(files, null, destFile, null);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to encrypt the folder");
      }
    }
    finally
    {
      object obj = files;
      sbx200hu.a(ref obj);
      files = (SBStringList.TElStringList) obj;
    }
  }

  [sbx200hr("SignFolder")]
  public void e(string sourceFolder, string destFile)
  {
    sbx200ec self = this;
    if (sbx200hu.u(sourceFolder))
    {
      sbx200hu.b(1048577, "The source folder name is empty");
    }
    if (sbx200hu.u(destFile))
    {
      sbx200hu.b(1048577, "The destination filename is not set");
    }
    SBStringList.TElStringList files = new SBStringList.TElStringList();
    try
    {
      self.a(sourceFolder, files);
      try
      {
        self.b();
        bgd.SignFiles(files, null, destFile, null);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to sign the folder");
      }
    }
    finally
    {
      object obj = files;
      sbx200hu.a(ref obj);
      files = (SBStringList.TElStringList) obj;
    }
  }

  [sbx200hr("EncryptAndSignFolder")]
  public void f(string sourceFolder, string destFile)
  {
    sbx200ec self = this;
    if (sbx200hu.u(sourceFolder))
    {
      sbx200hu.b(1048577, "The source folder name is empty");
    }
    if (sbx200hu.u(destFile))
    {
      sbx200hu.b(1048577, "The destination filename is not set");
    }
    SBStringList.TElStringList files = new SBStringList.TElStringList();
    try
    {
      self.a(sourceFolder, files);
      try
      {
        self.b();
        bgd.EncryptAndSignFiles(files, null, destFile, null);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to encrypt and sign the file");
      }
    }
    finally
    {
      object obj = files;
      sbx200hu.a(ref obj);
      files = (SBStringList.TElStringList) obj;
    }
  }

  [sbx200hr("EncryptString")]
  public string l(string text)
  {
    sbx200ec self = this;
    byte[] data;
    byte[] result;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      data = SBStrUtils.__Global.StrToUTF8(text);
      SBStreams.__Global.StreamWrite(input, data);
      // The input is rewound to 0 after writing; otherwise the writer would start reading at the
      // end and see no data.
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.Encrypt(input, output, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to encrypt data");
      }
      // The output is read and decoded after the inner catch, so this runs whenever sbx200h1.a
      // returns instead of throwing.
      result = SBStreams.__Global.StreamReadAll(output);
      return SBStrUtils.__Global.UTF8ToStr(result);
    }
    finally
    {
      // Both memory streams go through sbx200hu.a in finally, so they are handled on the return
      // path as well as on failure.
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  [sbx200hr("SignString")]
  public string a(string text, bool detached)
  {
    sbx200ec self = this;
    byte[] data;
    byte[] result;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      data = SBStrUtils.__Global.StrToUTF8(text);
      SBStreams.__Global.StreamWrite(input, data);
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.Sign(input, output, detached, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to sign data");
      }
      result = SBStreams.__Global.StreamReadAll(output);
      return SBStrUtils.__Global.UTF8ToStr(result);
    }
    finally
    {
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  [sbx200hr("EncryptAndSignString")]
  public string m(string text)
  {
    sbx200ec self = this;
    byte[] data;
    byte[] result;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      data = SBStrUtils.__Global.StrToUTF8(text);
      SBStreams.__Global.StreamWrite(input, data);
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.EncryptAndSign(input, output, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to encrypt and sign data");
      }
      result = SBStreams.__Global.StreamReadAll(output);
      return SBStrUtils.__Global.UTF8ToStr(result);
    }
    finally
    {
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  [sbx200hr("ClearTextSignString")]
  public string n(string text)
  {
    sbx200ec self = this;
    byte[] data;
    byte[] result;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      data = SBStrUtils.__Global.StrToUTF8(text);
      SBStreams.__Global.StreamWrite(input, data);
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.ClearTextSign(input, output, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to sign data");
      }
      result = SBStreams.__Global.StreamReadAll(output);
      return SBStrUtils.__Global.UTF8ToStr(result);
    }
    finally
    {
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  [sbx200hr("Encrypt")]
  public byte[] a(byte[] buffer, int offset, int count)
  {
    sbx200ec self = this;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      // Only the given range is copied into the input stream, which is then rewound so the writer
      // reads it from its first byte.
      SBStreams.__Global.StreamWrite(input, buffer, offset, count);
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.Encrypt(input, output, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to encrypt data");
      }
      return SBStreams.__Global.StreamReadAll(output);
    }
    finally
    {
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  [sbx200hr("Sign")]
  public byte[] a(byte[] buffer, int offset, int count, bool detached)
  {
    sbx200ec self = this;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      SBStreams.__Global.StreamWrite(input, buffer, offset, count);
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.Sign(input, output, detached, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to sign data");
      }
      return SBStreams.__Global.StreamReadAll(output);
    }
    finally
    {
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  [sbx200hr("EncryptAndSign")]
  public byte[] b(byte[] buffer, int offset, int count)
  {
    sbx200ec self = this;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      SBStreams.__Global.StreamWrite(input, buffer, offset, count);
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.EncryptAndSign(input, output, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to encrypt and sign data");
      }
      return SBStreams.__Global.StreamReadAll(output);
    }
    finally
    {
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  [sbx200hr("ClearTextSign")]
  public byte[] c(byte[] buffer, int offset, int count)
  {
    sbx200ec self = this;
    MemoryStream input = new MemoryStream();
    MemoryStream output = new MemoryStream();
    try
    {
      SBStreams.__Global.StreamWrite(input, buffer, offset, count);
      SBStreams.__Global.SetStreamPosition(input, 0);
      try
      {
        self.b();
        bgd.ClearTextSign(input, output, 0);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex, "Failed to sign data");
      }
      return SBStreams.__Global.StreamReadAll(output);
    }
    finally
    {
      object obj = input;
      sbx200hu.a(ref obj);
      input = (MemoryStream) obj;
      obj = output;
      sbx200hu.a(ref obj);
      output = (MemoryStream) obj;
    }
  }

  /// <summary>
  /// Returns the first passphrase; b() compares it with an empty string to choose between
  /// etPublicKey and etBoth.
  /// </summary>
  public string ba()
  {
    sbx200ec self = this;
    string value = self.r();
    return value;
  }

  /// <summary>
  /// Enables a public key or subkey only if its id string is in filter.Ids. The id is removed once
  /// used, so a second key with the same id is disabled. Any match sets HasEncryptionKey.
  /// </summary>
  private static void ApplyFilter(ref KeyIdFilter filter, SBPGPKeys.TElPGPCustomPublicKey key)
  {
    // The id is formatted with KeyID2Str using the same second argument for every key, so list
    // entries must be in that form to match.
    string keyId = SBPGPUtils.__Global.KeyID2Str(key.KeyID(), true);
    int position = filter.Ids.IndexOf(keyId);
    if (position >= 0)
    {
      key.Enabled = true;
      filter.Ids.RemoveAt(position);
      filter.HasEncryptionKey = true;
    }
    else
    {
      key.Enabled = false;
    }
  }

  /// <summary>
  /// Secret-key version of the filter; it enables and removes matches in the same way but leaves
  /// HasEncryptionKey unchanged.
  /// </summary>
  private static void ApplyFilter(ref KeyIdFilter filter, SBPGPKeys.TElPGPCustomSecretKey key)
  {
    string keyId = SBPGPUtils.__Global.KeyID2Str(key.KeyID(), true);
    int position = filter.Ids.IndexOf(keyId);
    if (position >= 0)
    {
      key.Enabled = true;
      filter.Ids.RemoveAt(position);
    }
    else
    {
      key.Enabled = false;
    }
  }

  /// <summary>
  /// Filter state passed by ref to ApplyFilter. Ids is a list object and would be shared anyway,
  /// but without ref the HasEncryptionKey flag set inside ApplyFilter would be lost.
  /// </summary>
  private struct KeyIdFilter
  {
    public SBStringList.TElStringList Ids;
    public bool HasEncryptionKey;
  }
}
