/*
 * A reactive, data-contract notification. Id, Title, Message, Messages, Created and Updated are
 * DataMember properties; the brush, icon path, icon bitmap and MessagesEnabled are not, so they
 * are left out of serialization. Each property raises change notifications, and the constructor
 * gives every new instance a GUID string as its Id.
 */
using Avalonia.Media;
using Avalonia.Media.Imaging;
using ReactiveUI;
using System;
using System.Runtime.Serialization;

namespace QUADARIO.Module.Common.Models;

[DataContract]
public class MessageViewModel : ReactiveObject, IActivatableView
{
    private string _id = null!;
    [DataMember]
    public string Id
    {
        get => _id;
        set => this.RaiseAndSetIfChanged(ref _id, value);
    }

    private string _title = "";
    [DataMember]
    public string Title
    {
        get => _title;
        set => this.RaiseAndSetIfChanged(ref _title, value);
    }

    private string _message = "";
    [DataMember]
    public string Message
    {
        get => _message;
        set => this.RaiseAndSetIfChanged(ref _message, value);
    }

    /// <summary>
    /// This starts as an empty array rather than null, so it can be enumerated without a null
    /// check.
    /// </summary>
    private string[] _messages = Array.Empty<string>();
    [DataMember]
    public string[] Messages
    {
        get => _messages;
        set => this.RaiseAndSetIfChanged(ref _messages, value);
    }

    private DateTime _created;
    [DataMember]
    public DateTime Created
    {
        get => _created;
        set => this.RaiseAndSetIfChanged(ref _created, value);
    }

    private DateTime _updated;
    [DataMember]
    public DateTime Updated
    {
        get => _updated;
        set => this.RaiseAndSetIfChanged(ref _updated, value);
    }

    /// <summary>
    /// Light gray until it is set.
    /// </summary>
    private IBrush _leftInfoBrush = Brushes.LightGray;
    public IBrush LeftInfoBrush{
        get => _leftInfoBrush;
        set => this.RaiseAndSetIfChanged(ref _leftInfoBrush, value);
    }

    private string _icoPath;
    public string IcoPath
    {
        get => _icoPath;
        set => this.RaiseAndSetIfChanged(ref _icoPath, value);
    }

    private Bitmap _icoObject;
    public Bitmap IcoObject
    {
        get => _icoObject;
        set => this.RaiseAndSetIfChanged(ref _icoObject, value);
    }

    private bool _messagesEnabled;

    public bool MessagesEnabled
    {
        get => _messagesEnabled;
        set => this.RaiseAndSetIfChanged(ref _messagesEnabled, value);
    }

    public MessageViewModel()
    {
        // Id is still null at this point, so the GUID is always assigned, in its 36-character
        // hyphenated form.
        Id ??= $"{Guid.NewGuid()}";
    }
}
