/*
 * Holds client-side mail data. MailFolder keeps a folder's name, flags and message counters, which
 * are filled from an IMAP mailbox state. MailMessage keeps the headers, bodies, address lists and
 * attachments of one message, and two ObjectList subclasses collect entries. MailMessage owns its
 * address, header and attachment lists: setters and Assign copy contents into them rather than
 * sharing references, and Destroy releases them. Address headers enter as strings through
 * ParseAddressList or ParseAddress and become MailAddress objects, and FormatAddressList and
 * FormatAddress turn them back into comma-separated header text with named groups. Reset returns
 * each object to its defaults but keeps its owned lists.
 */
using System;
using System.IO;
using SBIMAPClient;

namespace SBXEWSClient
{
  /// <summary>
  /// Holds the state of one folder. Every counter is a bare int, copied from a TElIMAPMailBoxState
  /// or set through the internal setters, with no validation or range check.
  /// </summary>
  public class MailFolder : BaseObject
  {

    /*! \cond PRIVATE */

    protected internal int _Flags;
    /// <summary>
    /// _Name is kept apart from the state fields: Reset never touches it, so LoadFromState and
    /// Assign(null) keep the folder's name.
    /// </summary>
    protected internal string _Name;
    protected internal int _NextUID;
    protected internal int _PermanentFlags;
    protected internal bool _ReadOnly;
    protected internal int _RecentMessages;
    protected internal int _TotalMessages;
    protected internal int _UIDValidity;
    protected internal int _UnseenMessages;

    /// <summary>
    /// Zeroes flags and counters and clears the read-only mark. The constructor and LoadFromState
    /// call it before copying, so any field that is not copied ends up at zero rather than stale.
    /// </summary>
    protected internal void Reset()
    {
      this._Flags = 0;
      this._NextUID = 0;
      this._PermanentFlags = 0;
      this._ReadOnly = false;
      this._RecentMessages = 0;
      this._TotalMessages = 0;
      this._UIDValidity = 0;
      this._UnseenMessages = 0;
    }

    /// <summary>
    /// Replaces the whole folder state. Everything is reset first, so a null State leaves the
    /// folder zeroed with only its name. Flag sets are converted to this class's int encoding by
    /// FlagsConverter.FromIMAPFlags. _UnseenMessages is not copied here and stays at the zero Reset
    /// gave it; UpdateFromState is the method that carries that count.
    /// </summary>
    protected internal void LoadFromState(TElIMAPMailBoxState State)
    {
      this.Reset();
      if (State == null)
        return;

      this._Flags = FlagsConverter.FromIMAPFlags(State.Flags);
      this._NextUID = State.NextUID;
      this._PermanentFlags = FlagsConverter.FromIMAPFlags(State.PermanentFlags);
      // The state reports write access, so the value is inverted: ReadWrite true gives _ReadOnly
      // false.
      this._ReadOnly = !State.ReadWrite;
      this._RecentMessages = State.RecentMessages;
      this._TotalMessages = State.TotalMessages;
      this._UIDValidity = State.UIDValidity;
    }

    /// <summary>
    /// Refreshes only the counters and UID values, leaving flags, permanent flags, the read-only
    /// mark and the name as they were. Unlike LoadFromState it does not reset first, and a null
    /// State changes nothing.
    /// </summary>
    protected internal void UpdateFromState(TElIMAPMailBoxState State)
    {
      if (State == null)
        return;

      this._NextUID = State.NextUID;
      this._RecentMessages = State.RecentMessages;
      this._TotalMessages = State.TotalMessages;
      this._UIDValidity = State.UIDValidity;
      this._UnseenMessages = State.UnseenMessages;
    }

    /// <summary>
    /// These internal setters assign without checks; the public NextUID, RecentMessages,
    /// TotalMessages, UIDValidity and UnseenMessages properties route through them.
    /// </summary>
    protected internal void SetNextUID(int Value)
    {
      this._NextUID = Value;
    }

    protected internal void SetRecentMessages(int Value)
    {
      this._RecentMessages = Value;
    }

    protected internal void SetTotalMessages(int Value)
    {
      this._TotalMessages = Value;
    }

    protected internal void SetUIDValidity(int Value)
    {
      this._UIDValidity = Value;
    }

    protected internal void SetUnseenMessages(int Value)
    {
      this._UnseenMessages = Value;
    }


    /*! \endcond */

    public MailFolder()
    {
      // The name starts as Helpers.EmptyString() and the counters start at zero. The named
      // constructor runs this constructor first and then overwrites the name.
      this._Name = Helpers.EmptyString();
      this.Reset();
    }

    public MailFolder(string Name)
        : this()
    {
      this._Name = Name;
    }

    public override void Destroy()
    {
      base.Destroy();
    }

    /// <summary>
    /// Copies every field, name included, from another MailFolder. A null Source resets the
    /// counters but keeps the current name. A Source of another type is handed to
    /// Helpers.RaiseInvalidAssign before any field is copied.
    /// </summary>
    public override void Assign(BaseObject Source)
    {
      if (Source == null)
      {
        this.Reset();
        return;
      }

      if (!(Source is MailFolder)) { Helpers.RaiseInvalidAssign(); }
      base.Assign(Source);
      this._Flags = (Source as MailFolder)._Flags;
      this._Name = (Source as MailFolder)._Name;
      this._NextUID = (Source as MailFolder)._NextUID;
      this._PermanentFlags = (Source as MailFolder)._PermanentFlags;
      this._ReadOnly = (Source as MailFolder)._ReadOnly;
      this._RecentMessages = (Source as MailFolder)._RecentMessages;
      this._TotalMessages = (Source as MailFolder)._TotalMessages;
      this._UIDValidity = (Source as MailFolder)._UIDValidity;
      this._UnseenMessages = (Source as MailFolder)._UnseenMessages;
    }

    /// <summary>
    /// Returns a new blank folder, not a copy of this one.
    /// </summary>
    public override BaseObject CreateInstance()
    {
      BaseObject Result = new MailFolder();
      return Result;
    }

    public int GetFlags()
    {
      int Result = this._Flags;
      return Result;
    }

    public string GetName()
    {
      string Result = this._Name;
      return Result;
    }

    public int GetNextUID()
    {
      int Result = this._NextUID;
      return Result;
    }

    public int GetPermanentFlags()
    {
      int Result = this._PermanentFlags;
      return Result;
    }

    public bool GetReadOnly()
    {
      bool Result = this._ReadOnly;
      return Result;
    }

    public int GetRecentMessages()
    {
      int Result = this._RecentMessages;
      return Result;
    }

    public int GetTotalMessages()
    {
      int Result = this._TotalMessages;
      return Result;
    }

    public int GetUIDValidity()
    {
      int Result = this._UIDValidity;
      return Result;
    }

    public int GetUnseenMessages()
    {
      int Result = this._UnseenMessages;
      return Result;
    }

    /// <summary>
    /// Reads through GetName but writes the field directly, with no null or empty check.
    /// </summary>
    public string Name
    {
      get { return this.GetName(); }
      set { this._Name = value; }
    }

    /// <summary>
    /// NextUID and UIDValidity are write-only as properties; read them with GetNextUID and
    /// GetUIDValidity.
    /// </summary>
    public int NextUID
    {
      set { this.SetNextUID(value); }
    }

    public int RecentMessages
    {
      get { return this.GetRecentMessages(); }
      set { this.SetRecentMessages(value); }
    }

    public int TotalMessages
    {
      get { return this.GetTotalMessages(); }
      set { this.SetTotalMessages(value); }
    }

    public int UIDValidity
    {
      set { this.SetUIDValidity(value); }
    }

    public int UnseenMessages
    {
      get { return this.GetUnseenMessages(); }
      set { this.SetUnseenMessages(value); }
    }
  }

  /// <summary>
  /// Collection of folder entries built on ObjectList storage.
  /// </summary>
  public class MailFolderList : ObjectList, System.Collections.IList
  {

    /*! \cond PRIVATE */

    protected internal MailFolderEntry GetItem(int Index)
    {
      // The as cast yields null when the object at Index is not a MailFolderEntry, so callers get
      // null rather than an exception for a mismatched entry.
      MailFolderEntry Result = this.GetObject(Index) as MailFolderEntry;
      return Result;
    }


    /*! \endcond */

    public MailFolderList()
    {
    }

    public override void Destroy()
    {
      base.Destroy();
    }
  }

  /// <summary>
  /// One mail message kept as plain fields. Text headers and bodies are strings, address headers
  /// live in owned MailAddressList objects, the sender is a single MailAddress, and attachments are
  /// held in a MailAttachmentList.
  /// </summary>
  public class MailMessage : BaseObject
  {

    /*! \cond PRIVATE */

    protected internal MailAttachmentList _Attachments;
    /// <summary>
    /// Any owned list field can become null after its setter or Assign receives null. For that
    /// reason, every method here that reads one either checks for null or recreates the list first.
    /// </summary>
    protected internal MailAddressList _Bcc;
    protected internal MailAddressList _Cc;
    protected internal string _Comments;
    /// <summary>
    /// Stored as a DateTime; the Date property converts it to and from text through Helpers.
    /// </summary>
    protected internal DateTime _Date;
    protected internal bool _DeliveryReceipt;
    protected internal MailAddressList _From;
    protected internal string _HtmlText;
    protected internal string _Id;
    protected internal string _InReplyTo;
    protected internal string _MessageId;
    protected internal string _MessageSource;
    protected internal MailHeaderList _OtherHeaders;
    protected internal string _PlainText;
    /// <summary>
    /// Kept within 0..4 by SetPriority; Reset sets it to 2.
    /// </summary>
    protected internal int _Priority;
    protected internal bool _ReadReceipt;
    protected internal string _References;
    protected internal MailAddressList _ReplyTo;
    protected internal string _ReturnPath;
    protected internal MailAddress _Sender;
    protected internal MailAddressList _SendTo;
    protected internal string _Subject;

    /// <summary>
    /// Wraps raw bytes in a new attachment and appends it, creating the list if a setter had
    /// dropped it. If SetData throws, the half-built attachment is released and the exception
    /// rethrown, so the list never gains that entry. The return value is whatever AddObject reports
    /// for the new entry.
    /// </summary>
    protected internal int AddAttachmentData(byte[] Data)
    {
      if (this._Attachments == null)
        this._Attachments = new MailAttachmentList();

      MailAttachment attachment = new MailAttachment();
      object obj;
      try
      {
        attachment.SetData(Data);
      }
      catch (Exception)
      {
        obj = attachment;
        Helpers.FreeAndNil(ref obj);
        attachment = (MailAttachment)obj;
        throw;
      }
      int Result = this._Attachments.AddObject((object)attachment);
      return Result;
    }

    protected internal int AddAttachmentFile(string FileName)
    {
      MailAttachment attachment;
      byte[] data;
      // The whole file is read into memory first. The stream is released in finally even when
      // reading fails, and nothing is added to the message until the read has succeeded.
      Stream stream = FileUtils.OpenRead(FileName);
      object obj;
      try
      {
        data = SBStreams.__Global.StreamReadAll(stream);
      }
      finally
      {
        obj = stream;
        Helpers.FreeAndNil(ref obj);
        stream = (Stream)obj;
      }

      if (this._Attachments == null)
        this._Attachments = new MailAttachmentList();

      attachment = new MailAttachment();
      try
      {
        // The path and the bytes go to the attachment together. As in AddAttachmentData, a failure
        // here releases the attachment and rethrows.
        attachment.SetFileData(FileName, data);
      }
      catch (Exception)
      {
        obj = attachment;
        Helpers.FreeAndNil(ref obj);
        attachment = (MailAttachment)obj;
        throw;
      }
      int Result = this._Attachments.AddObject((object)attachment);
      return Result;
    }

    protected internal int AddImageAttachment(string ContentId, byte[] Data)
    {
      if (this._Attachments == null)
        this._Attachments = new MailAttachmentList();

      // Builds an inline image through the MailAttachment(true) constructor. Content id, data,
      // size and a generic image content type are set in that order, and any failure releases the
      // attachment and rethrows.
      MailAttachment attachment = new MailAttachment(true);
      object obj;
      try
      {
        attachment.SetContentId(ContentId);
        attachment.SetData(Data);
        // Size follows the data length and falls back to 0 for null: 1024 bytes give size 1024,
        // null gives 0.
        attachment.SetSize((long)(Data != null ? Data.Length : 0));
        attachment.SetContentType("image");
      }
      catch (Exception)
      {
        obj = attachment;
        Helpers.FreeAndNil(ref obj);
        attachment = (MailAttachment)obj;
        throw;
      }
      int Result = this._Attachments.AddObject((object)attachment);
      return Result;
    }

    /// <summary>
    /// Returns every scalar field to its default. It empties the owned lists and the sender in
    /// place without releasing them, so objects handed out by the list properties stay attached to
    /// this message.
    /// </summary>
    protected internal void Reset()
    {
      _Comments = Helpers.EmptyString();
      _Date = Helpers.EmptyDateTime();
      _DeliveryReceipt = false;
      _HtmlText = Helpers.EmptyString();
      _Id = Helpers.EmptyString();
      _InReplyTo = Helpers.EmptyString();
      _MessageId = Helpers.EmptyString();
      _MessageSource = Helpers.EmptyString();
      _PlainText = Helpers.EmptyString();
      // The default, 2, is the middle of the 0..4 range SetPriority accepts.
      _Priority = 2;
      _ReadReceipt = false;
      _References = Helpers.EmptyString();
      _ReturnPath = Helpers.EmptyString();
      _Subject = Helpers.EmptyString();
      if (_Attachments != null)
        _Attachments.Clear();

      if (_Bcc != null)
        _Bcc.Clear();

      if (_Cc != null)
        _Cc.Clear();

      if (_From != null)
        _From.Clear();

      if (_OtherHeaders != null)
        _OtherHeaders.Clear();

      if (_ReplyTo != null)
        _ReplyTo.Clear();
      if (_Sender != null)
        _Sender.Clear();

      if (_SendTo != null)
        _SendTo.Clear();

    }

    /// <summary>
    /// Renders one address for a header. A null or empty address gives an empty string, and an
    /// address with no display name is returned bare. Otherwise the name is quoted and the address
    /// bracketed, so name Ann with address a@b gives "Ann" &lt;a@b&gt;.
    /// </summary>
    protected internal string FormatAddress(MailAddress Address)
    {
      string Result;
      if ((Address != null ? Address.IsEmpty() : true))
      {
        Result = Helpers.EmptyString();
        return Result;
      }

      if (Helpers.IsEmpty(Address.GetDisplayName()))
      {
        Result = Address.GetAddress();
        return Result;
      }

      Result = "\"" + Address.GetDisplayName() + "\" <" + Address.GetAddress() + ">";
      return Result;
    }

    /// <summary>
    /// Rebuilds a header value from a list, grouping members by group name. Addresses without a
    /// group go into the bucket added first, so they always lead; named groups follow in order of
    /// first appearance. For a (no group), b (group Team) and c (no group) the result is a, c,
    /// "Team": b; with each address written by FormatAddress. A null list gives an empty string.
    /// </summary>
    protected internal string FormatAddressList(MailAddressList Addresses)
    {
      string Result = Helpers.EmptyString();
      if (Addresses == null)
        return Result;

      SBStringList.TElStringList groups = new SBStringList.TElStringList();
      object obj;
      try
      {
        // The group lookup is set to ignore case, so group names that differ only in case are
        // meant to share one bucket.
        groups.CaseSensitive = false;
        // The empty-named bucket is added up front. If it ends with no members it contributes
        // nothing, because its list is empty and no separator has been written yet.
        groups.AddObject("", new SBLists.ArrayList());
        int addressCount = Addresses.Count;
        for (int i = 0; i < addressCount; i++)
        {
          MailAddress address = Addresses.GetItem(i);
          // Each address lands in the bucket whose name matches its group; a new bucket is added
          // the first time a group name is seen.
          int index = groups.IndexOf(address.GetGroup());
          SBLists.ArrayList members;
          if (index >= 0)
            members = (groups.get_Objects(index) as SBLists.ArrayList);
          else
          {
            members = new SBLists.ArrayList();
            groups.AddObject(address.GetGroup(), members);
          }

          members.Add(address);
        }

        int groupCount = groups.Count;
        for (int i = 0; i < groupCount; i++)
        {
          // A separator is written before a bucket only when something has already been written,
          // so an empty leading bucket does not produce a leading comma.
          if (!Helpers.IsEmpty(Result))
            Result += ", ";

          string groupName = groups[i];
          bool isGroup = !Helpers.IsEmpty(groupName);
          // Named groups follow the header group form: quoted name, a colon, the members, then the
          // semicolon added below.
          if (isGroup)
            Result = Result + "\"" + groupName + "\": ";

          SBLists.ArrayList members = (groups.get_Objects(i) as SBLists.ArrayList);
          string list = Helpers.EmptyString();
          int memberCount = members.Count;
          for (int j = 0; j < memberCount; j++)
          {
            if (!Helpers.IsEmpty(list))
              list += ", ";

            list += this.FormatAddress((members[j] as MailAddress));
          }

          // The bucket's slot is cleared before its ArrayList is released, so the string list no
          // longer points at it when the finally block releases the string list.
          groups.set_Objects(i, null);
          obj = members;
          Helpers.FreeAndNil(ref obj);
          members = (SBLists.ArrayList)obj;
          Result += list;
          if (isGroup)
            Result += ";";
        }

      }
      finally
      {
        obj = groups;
        Helpers.FreeAndNil(ref obj);
        groups = (SBStringList.TElStringList)obj;
      }

      return Result;
    }

    /// <summary>
    /// Parses a single address into an existing MailAddress. A failed parse raises error 1048577
    /// before the address is written, so the target keeps its old content. The parser is released
    /// in every case.
    /// </summary>
    protected internal void ParseAddress(string Value, MailAddress Address)
    {
      AddressParser parser = new AddressParser();
      try
      {
        if (!parser.Parse(Value))
          Helpers.RaiseError(1048577, "Invalid mail address");

        Address.SetDisplayName(parser.Alias);
        Address.SetAddress(parser.Address);
      }
      finally
      {
        object obj = parser;
        Helpers.FreeAndNil(ref obj);
        parser = (AddressParser)obj;
      }
    }

    /// <summary>
    /// Parses a header string into MailAddress objects that replace the list's content. Parse
    /// status 0 or 1 is accepted and any other status raises error 1048577. The list is cleared
    /// only after that check, so invalid input leaves the old addresses in place.
    /// </summary>
    protected internal void ParseAddressList(string Value, MailAddressList Addresses)
    {
      SBMIME.TElMailAddressList parsed = new SBMIME.TElMailAddressList();
      try
      {
        int status = parsed.Parse(Value);
        if (status != 0 && status != 1)
          Helpers.RaiseError(1048577, "Invalid mail address");

        Addresses.Clear();
        // Ungrouped addresses are added first and group members after them, which matches the
        // order in which FormatAddressList writes them back.
        int addressCount = parsed.Count;
        for (int i = 0; i < addressCount; i++)
        {
          SBMIME.TElMailAddress source = parsed.GetAddress(i);
          MailAddress address = new MailAddress(source.Address);
          address.SetDisplayName(source.Alias);
          Addresses.AddObject((object)address);
        }

        int groupCount = parsed.GroupsCount;
        // Each member of a named group becomes its own MailAddress carrying the group's name, so
        // the grouping is kept for FormatAddressList.
        for (int i = 0; i < groupCount; i++)
        {
          SBMIME.TElMailAddressGroup group = parsed.GetGroup(i);
          int memberCount = group.AddressesCount;
          for (int j = 0; j < memberCount; j++)
          {
            SBMIME.TElMailAddress source = group[j];
            MailAddress address = new MailAddress(source.Address);
            address.SetDisplayName(source.Alias);
            address.SetGroup(group.Name);
            Addresses.AddObject((object)address);
          }
        }

      }
      finally
      {
        object obj = parsed;
        Helpers.FreeAndNil(ref obj);
        parsed = (SBMIME.TElMailAddressList)obj;
      }
    }


    /*! \endcond */

    public override BaseObject CreateInstance()
    {
      // Returns a new empty message rather than a copy.
      BaseObject Result = new MailMessage();
      return Result;
    }

    /// <summary>
    /// Every owned list and the sender are allocated before Reset. A fresh message therefore has no
    /// null fields, and Reset has real objects to clear.
    /// </summary>
    public MailMessage()
    {
      _Attachments = new MailAttachmentList();
      _Bcc = new MailAddressList();
      _Cc = new MailAddressList();
      _From = new MailAddressList();
      _OtherHeaders = new MailHeaderList();
      _ReplyTo = new MailAddressList();
      _Sender = new MailAddress();
      _SendTo = new MailAddressList();
      this.Reset();
    }

    /// <summary>
    /// Empties the message, then releases each owned object and writes back the reference
    /// FreeAndNil leaves. The base class is destroyed last.
    /// </summary>
    public override void Destroy()
    {
      this.Reset();
      object obj = _SendTo;
      Helpers.FreeAndNil(ref obj);
      _SendTo = (MailAddressList)obj;
      obj = _Sender;
      Helpers.FreeAndNil(ref obj);
      _Sender = (MailAddress)obj;
      obj = _ReplyTo;
      Helpers.FreeAndNil(ref obj);
      _ReplyTo = (MailAddressList)obj;
      obj = _OtherHeaders;
      Helpers.FreeAndNil(ref obj);
      _OtherHeaders = (MailHeaderList)obj;
      obj = _From;
      Helpers.FreeAndNil(ref obj);
      _From = (MailAddressList)obj;
      obj = _Cc;
      Helpers.FreeAndNil(ref obj);
      _Cc = (MailAddressList)obj;
      obj = _Bcc;
      Helpers.FreeAndNil(ref obj);
      _Bcc = (MailAddressList)obj;
      obj = _Attachments;
      Helpers.FreeAndNil(ref obj);
      _Attachments = (MailAttachmentList)obj;
      base.Destroy();
    }

    /// <summary>
    /// Copies another message field by field. A null Source only resets, which empties the owned
    /// lists but keeps them. A Source of a different type is handed to Helpers.RaiseInvalidAssign.
    /// </summary>
    public override void Assign(BaseObject Source)
    {
      if (Source == null)
      {
        this.Reset();
        return;
      }

      if (!(Source is MailMessage)) { Helpers.RaiseInvalidAssign(); }
      base.Assign(Source);
      MailMessage other = Source as MailMessage;
      this._Comments = other._Comments;
      // The date is copied through DateTimeClone rather than by plain assignment.
      this._Date = SBUtils.__Global.DateTimeClone(other._Date);
      this._DeliveryReceipt = other._DeliveryReceipt;
      this._HtmlText = other._HtmlText;
      this._Id = other._Id;
      this._InReplyTo = other._InReplyTo;
      this._MessageId = other._MessageId;
      this._MessageSource = other._MessageSource;
      this._PlainText = other._PlainText;
      this._Priority = other._Priority;
      this._ReadReceipt = other._ReadReceipt;
      this._References = other._References;
      this._ReturnPath = other._ReturnPath;
      this._Subject = other._Subject;
      // Each owned list mirrors the source's. If the source's list is null, this one is released
      // as well. Otherwise it is created when missing and filled through its own Assign, so this
      // message keeps its own list objects.
      object obj;
      if (other._Attachments == null)
      {
        obj = this._Attachments;
        Helpers.FreeAndNil(ref obj);
        this._Attachments = (MailAttachmentList)obj;
      }
      else
      {
        if (this._Attachments == null)
          this._Attachments = new MailAttachmentList();

        this._Attachments.Assign(other._Attachments);
      }

      if (other._Bcc == null)
      {
        obj = this._Bcc;
        Helpers.FreeAndNil(ref obj);
        this._Bcc = (MailAddressList)obj;
      }
      else
      {
        if (this._Bcc == null)
          this._Bcc = new MailAddressList();

        this._Bcc.Assign(other._Bcc);
      }

      if (other._Cc == null)
      {
        obj = this._Cc;
        Helpers.FreeAndNil(ref obj);
        this._Cc = (MailAddressList)obj;
      }
      else
      {
        if (this._Cc == null)
          this._Cc = new MailAddressList();

        this._Cc.Assign(other._Cc);
      }

      if (other._From == null)
      {
        obj = this._From;
        Helpers.FreeAndNil(ref obj);
        this._From = (MailAddressList)obj;
      }
      else
      {
        if (this._From == null)
          this._From = new MailAddressList();

        this._From.Assign(other._From);
      }

      if (other._OtherHeaders == null)
      {
        obj = this._OtherHeaders;
        Helpers.FreeAndNil(ref obj);
        this._OtherHeaders = (MailHeaderList)obj;
      }
      else
      {
        if (this._OtherHeaders == null)
          this._OtherHeaders = new MailHeaderList();

        this._OtherHeaders.Assign(other._OtherHeaders);
      }

      if (other._ReplyTo == null)
      {
        obj = this._ReplyTo;
        Helpers.FreeAndNil(ref obj);
        this._ReplyTo = (MailAddressList)obj;
      }
      else
      {
        if (this._ReplyTo == null)
          this._ReplyTo = new MailAddressList();

        this._ReplyTo.Assign(other._ReplyTo);
      }

      if (other._Sender == null)
      {
        obj = this._Sender;
        Helpers.FreeAndNil(ref obj);
        this._Sender = (MailAddress)obj;
      }
      else
      {
        if (this._Sender == null)
          this._Sender = new MailAddress();

        // The sender is a single MailAddress and is copied through the BaseObject Assign overload.
        this._Sender.Assign((BaseObject)other._Sender);
      }

      if (other._SendTo == null)
      {
        obj = this._SendTo;
        Helpers.FreeAndNil(ref obj);
        this._SendTo = (MailAddressList)obj;
      }
      else
      {
        if (this._SendTo == null)
          this._SendTo = new MailAddressList();

        this._SendTo.Assign(other._SendTo);
      }

    }

    /// <summary>
    /// Counts all attachments, inline or not; a null list counts as 0.
    /// </summary>
    public int GetAttachmentCount()
    {
      int Result;
      if (_Attachments == null)
        Result = 0;
      else
        Result = _Attachments.Count;

      return Result;
    }

    /// <summary>
    /// Address getters build a fresh header string from the list on every call, so edits made
    /// through BccList and the other list properties show up here.
    /// </summary>
    public string GetBcc()
    {
      string Result = this.FormatAddressList(_Bcc);
      return Result;
    }

    public string GetCc()
    {
      string Result = this.FormatAddressList(_Cc);
      return Result;
    }

    public string GetComments()
    {
      string Result = _Comments;
      return Result;
    }

    /// <summary>
    /// Converts the stored DateTime to text with Helpers.DateTimeToString on each call.
    /// </summary>
    public string GetDate()
    {
      string Result = Helpers.DateTimeToString(_Date);
      return Result;
    }

    public bool GetDeliveryReceipt()
    {
      bool Result = _DeliveryReceipt;
      return Result;
    }

    public string GetFrom()
    {
      string Result = this.FormatAddressList(_From);
      return Result;
    }

    public string GetHtmlText()
    {
      string Result = _HtmlText;
      return Result;
    }

    public string GetId()
    {
      string Result = _Id;
      return Result;
    }

    public string GetInReplyTo()
    {
      string Result = _InReplyTo;
      return Result;
    }

    public string GetMessageId()
    {
      string Result = _MessageId;
      return Result;
    }

    public string GetMessageSource()
    {
      string Result = _MessageSource;
      return Result;
    }

    public string GetPlainText()
    {
      string Result = _PlainText;
      return Result;
    }

    public int GetPriority()
    {
      int Result = _Priority;
      return Result;
    }

    public bool GetReadReceipt()
    {
      bool Result = _ReadReceipt;
      return Result;
    }

    public string GetReferences()
    {
      string Result = _References;
      return Result;
    }

    public string GetReplyTo()
    {
      string Result = this.FormatAddressList(_ReplyTo);
      return Result;
    }

    public string GetReturnPath()
    {
      string Result = _ReturnPath;
      return Result;
    }

    public string GetSender()
    {
      string Result = this.FormatAddress(_Sender);
      return Result;
    }

    public string GetSendTo()
    {
      string Result = this.FormatAddressList(_SendTo);
      return Result;
    }

    public string GetSubject()
    {
      string Result = _Subject;
      return Result;
    }

    /// <summary>
    /// Returns true as soon as one attachment is not inline. It returns false for a null or empty
    /// list, or when every attachment is inline.
    /// </summary>
    public bool HasRegularAttachments()
    {
      if (_Attachments == null || _Attachments.Count == 0)
        return false;

      int count = _Attachments.Count;
      for (int i = 0; i < count; i++)
      {
        if (!_Attachments.GetItem(i).IsInline())
          return true;
      }

      return false;
    }

    /// <summary>
    /// Mirrors HasRegularAttachments, returning true as soon as one inline attachment is found.
    /// </summary>
    public bool HasInlineAttachments()
    {
      if (_Attachments == null || _Attachments.Count == 0)
        return false;

      int count = _Attachments.Count;
      for (int i = 0; i < count; i++)
      {
        if (_Attachments.GetItem(i).IsInline())
          return true;
      }

      return false;
    }

    /// <summary>
    /// Copies Value's content into the owned list instead of keeping the reference. Passing the
    /// list already held does nothing, so setting the Attachments getter's own result back changes
    /// nothing. Null releases the owned list.
    /// </summary>
    public void SetAttachments(MailAttachmentList Value)
    {
      if (Value == _Attachments)
        return;

      if (Value == null)
      {
        object obj = _Attachments;
        Helpers.FreeAndNil(ref obj);
        _Attachments = (MailAttachmentList)obj;
      }
      else
      {
        if (_Attachments == null)
          _Attachments = new MailAttachmentList();

        _Attachments.Assign(Value);
      }

    }

    /// <summary>
    /// Address-string setters share one pattern: empty input clears the list, and anything else
    /// replaces its content through ParseAddressList. If SetBccList(null) had dropped the list, a
    /// new empty one is created first, so it exists even when parsing then raises.
    /// </summary>
    public void SetBcc(string Value)
    {
      if (_Bcc == null)
        _Bcc = new MailAddressList();

      if (Helpers.IsEmpty(Value))
        _Bcc.Clear();
      else
        this.ParseAddressList(Value, _Bcc);

    }

    /// <summary>
    /// List setters share one pattern: the same reference does nothing, null releases the owned
    /// list, and any other value has its content copied into the owned list.
    /// </summary>
    public void SetBccList(MailAddressList Value)
    {
      if (Value == _Bcc)
        return;

      if (Value == null)
      {
        object obj = _Bcc;
        Helpers.FreeAndNil(ref obj);
        _Bcc = (MailAddressList)obj;
      }
      else
      {
        if (_Bcc == null)
          _Bcc = new MailAddressList();

        _Bcc.Assign(Value);
      }

    }

    public void SetCc(string Value)
    {
      if (_Cc == null)
        _Cc = new MailAddressList();

      if (Helpers.IsEmpty(Value))
        _Cc.Clear();
      else
        this.ParseAddressList(Value, _Cc);

    }

    public void SetCcList(MailAddressList Value)
    {
      if (Value == _Cc)
        return;

      if (Value == null)
      {
        object obj = _Cc;
        Helpers.FreeAndNil(ref obj);
        _Cc = (MailAddressList)obj;
      }
      else
      {
        if (_Cc == null)
          _Cc = new MailAddressList();

        _Cc.Assign(Value);
      }

    }

    public void SetComments(string Value)
    {
      _Comments = Value;
    }

    /// <summary>
    /// The text is converted by Helpers.StringToDateTime; what it accepts, and what it does with
    /// bad input, depends on that helper.
    /// </summary>
    public void SetDate(string Value)
    {
      _Date = Helpers.StringToDateTime(Value);
    }

    public void SetDeliveryReceipt(bool Value)
    {
      _DeliveryReceipt = Value;
    }

    public void SetFrom(string Value)
    {
      if (_From == null)
        _From = new MailAddressList();

      if (Helpers.IsEmpty(Value))
        _From.Clear();
      else
        this.ParseAddressList(Value, _From);

    }

    public void SetFromList(MailAddressList Value)
    {
      if (Value == _From)
        return;

      if (Value == null)
      {
        object obj = _From;
        Helpers.FreeAndNil(ref obj);
        _From = (MailAddressList)obj;
      }
      else
      {
        if (_From == null)
          _From = new MailAddressList();

        _From.Assign(Value);
      }

    }

    public void SetHtmlText(string Value)
    {
      _HtmlText = Value;
    }

    public void SetId(string Value)
    {
      _Id = Value;
    }

    public void SetInReplyTo(string Value)
    {
      _InReplyTo = Value;
    }

    public void SetMessageId(string Value)
    {
      _MessageId = Value;
    }

    public void SetOtherHeaders(MailHeaderList Value)
    {
      if (Value == _OtherHeaders)
        return;

      if (Value == null)
      {
        object obj = _OtherHeaders;
        Helpers.FreeAndNil(ref obj);
        _OtherHeaders = (MailHeaderList)obj;
      }
      else
      {
        if (_OtherHeaders == null)
          _OtherHeaders = new MailHeaderList();

        _OtherHeaders.Assign(Value);
      }

    }

    public void SetPlainText(string Value)
    {
      _PlainText = Value;
    }

    /// <summary>
    /// Accepts 0 through 4 only; the condition reads as Value &lt; 0 or Value &gt; 4. For 5 or -1,
    /// Helpers.RaiseError is called with 1048580, while 0 and 4 pass the check and are stored.
    /// </summary>
    public void SetPriority(int Value)
    {
      if ((Value >= 0 ? Value > 4 : true))
        Helpers.RaiseError(1048580, "Unsupported mail message priority");

      _Priority = Value;
    }

    public void SetReadReceipt(bool Value)
    {
      _ReadReceipt = Value;
    }

    public void SetReferences(string Value)
    {
      _References = Value;
    }

    public void SetReplyTo(string Value)
    {
      if (_ReplyTo == null)
        _ReplyTo = new MailAddressList();

      if (Helpers.IsEmpty(Value))
        _ReplyTo.Clear();
      else
        this.ParseAddressList(Value, _ReplyTo);

    }

    public void SetReplyToList(MailAddressList Value)
    {
      if (Value == _ReplyTo)
        return;

      if (Value == null)
      {
        object obj = _ReplyTo;
        Helpers.FreeAndNil(ref obj);
        _ReplyTo = (MailAddressList)obj;
      }
      else
      {
        if (_ReplyTo == null)
          _ReplyTo = new MailAddressList();

        _ReplyTo.Assign(Value);
      }

    }

    public void SetReturnPath(string Value)
    {
      _ReturnPath = Value;
    }

    /// <summary>
    /// The sender is one address, so ParseAddress is used instead of the list parser. Empty input
    /// clears the existing MailAddress rather than releasing it.
    /// </summary>
    public void SetSender(string Value)
    {
      if (_Sender == null)
        _Sender = new MailAddress();

      if (Helpers.IsEmpty(Value))
        _Sender.Clear();
      else
        this.ParseAddress(Value, _Sender);

    }

    /// <summary>
    /// Applies the same copy-in pattern as the list setters to the single sender address.
    /// </summary>
    public void SetSenderAddress(MailAddress Value)
    {
      if (Value == _Sender)
        return;

      if (Value == null)
      {
        object obj = _Sender;
        Helpers.FreeAndNil(ref obj);
        _Sender = (MailAddress)obj;
      }
      else
      {
        if (_Sender == null)
          _Sender = new MailAddress();

        _Sender.Assign((BaseObject)Value);
      }

    }

    public void SetSendTo(string Value)
    {
      if (_SendTo == null)
        _SendTo = new MailAddressList();

      if (Helpers.IsEmpty(Value))
        _SendTo.Clear();
      else
        this.ParseAddressList(Value, _SendTo);

    }

    public void SetSendToList(MailAddressList Value)
    {
      if (Value == _SendTo)
        return;

      if (Value == null)
      {
        object obj = _SendTo;
        Helpers.FreeAndNil(ref obj);
        _SendTo = (MailAddressList)obj;
      }
      else
      {
        if (_SendTo == null)
          _SendTo = new MailAddressList();

        _SendTo.Assign(Value);
      }

    }

    public void SetSubject(string Value)
    {
      _Subject = Value;
    }

    /// <summary>
    /// The list properties return the owned object itself, so callers can edit it in place. Their
    /// setters copy content in and never adopt the caller's object.
    /// </summary>
    public MailAttachmentList Attachments
    {
      get { return _Attachments; }
      set { this.SetAttachments(value); }
    }

    public MailAddressList BccList
    {
      get { return _Bcc; }
      set { this.SetBccList(value); }
    }

    public MailAddressList CcList
    {
      get { return _Cc; }
      set { this.SetCcList(value); }
    }

    public string Comments
    {
      get { return this.GetComments(); }
      set { this.SetComments(value); }
    }

    /// <summary>
    /// Date is exchanged as text, while the DateTime stays internal.
    /// </summary>
    public string Date
    {
      get { return this.GetDate(); }
      set { this.SetDate(value); }
    }

    public bool DeliveryReceipt
    {
      get { return this.GetDeliveryReceipt(); }
      set { this.SetDeliveryReceipt(value); }
    }

    public MailAddressList FromList
    {
      get { return _From; }
      set { this.SetFromList(value); }
    }

    public string HtmlText
    {
      get { return this.GetHtmlText(); }
      set { this.SetHtmlText(value); }
    }

    public string Id
    {
      get { return this.GetId(); }
      set { this.SetId(value); }
    }

    public string InReplyTo
    {
      get { return this.GetInReplyTo(); }
      set { this.SetInReplyTo(value); }
    }

    public string MessageId
    {
      get { return this.GetMessageId(); }
      set { this.SetMessageId(value); }
    }

    /// <summary>
    /// No setter exists; within this class the value changes only through Reset and Assign.
    /// </summary>
    public string MessageSource
    {
      get { return this.GetMessageSource(); }
    }

    public MailHeaderList OtherHeaders
    {
      get { return _OtherHeaders; }
      set { this.SetOtherHeaders(value); }
    }

    public string PlainText
    {
      get { return this.GetPlainText(); }
      set { this.SetPlainText(value); }
    }

    /// <summary>
    /// Setting Priority runs the 0..4 check in SetPriority.
    /// </summary>
    public int Priority
    {
      get { return this.GetPriority(); }
      set { this.SetPriority(value); }
    }

    public bool ReadReceipt
    {
      get { return this.GetReadReceipt(); }
      set { this.SetReadReceipt(value); }
    }

    public string References
    {
      get { return this.GetReferences(); }
      set { this.SetReferences(value); }
    }

    public MailAddressList ReplyToList
    {
      get { return _ReplyTo; }
      set { this.SetReplyToList(value); }
    }

    public string ReturnPath
    {
      get { return this.GetReturnPath(); }
      set { this.SetReturnPath(value); }
    }

    /// <summary>
    /// Exposes the owned MailAddress itself, while GetSender returns the formatted string.
    /// </summary>
    public MailAddress SenderAddress
    {
      get { return _Sender; }
      set { this.SetSenderAddress(value); }
    }

    public MailAddressList SendToList
    {
      get { return _SendTo; }
      set { this.SetSendToList(value); }
    }

    public string Subject
    {
      get { return this.GetSubject(); }
      set { this.SetSubject(value); }
    }
  }

  /// <summary>
  /// Collection of message entries built on ObjectList storage.
  /// </summary>
  public class MailMessageList : ObjectList, System.Collections.IList
  {

    /*! \cond PRIVATE */

    protected internal MailMessageEntry GetItem(int Index)
    {
      // Returns null when the stored object is not a MailMessageEntry.
      MailMessageEntry Result = this.GetObject(Index) as MailMessageEntry;
      return Result;
    }


    /*! \endcond */

    public MailMessageList()
    {
    }

    public override void Destroy()
    {
      base.Destroy();
    }
  }
}
