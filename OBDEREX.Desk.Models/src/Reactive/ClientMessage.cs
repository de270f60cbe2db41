/*
 * Message model for the client UI whose source-generated properties raise change notifications.
 * The public constructor validates both enum arguments, then watches Id, Title and Message. Any of
 * these changes refreshes Updated, and an Id change also resets Created. DynamicData's
 * WhenValueChanged emits the current value on subscribe, so both dates are set once during
 * construction.
 */
using System.ComponentModel;

using DynamicData.Binding;

using OBDEREX.Desk.Models.Enums;

using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace OBDEREX.Desk.Models.Reactive;

public partial class ClientMessage : ReactiveObject
{
    [Reactive] private string _id;

    /// <summary>
    /// The factory receives an instance built by the private constructor, which skips enum
    /// validation and the date subscriptions. Callers get whatever the factory returns.
    /// </summary>
    public static ClientMessage Create(Func<ClientMessage, ClientMessage> factory) => factory(new ClientMessage());

    [Reactive] private string _title = string.Empty;
    [Reactive] private EzdSystemType _systemCategory = EzdSystemType.UNKNOWN;

    [Reactive] private string _message = string.Empty;

    [Reactive] private string[] _messages = [];

    [Reactive] private DateTime _created = DateTime.Now;

    [Reactive] private DateTime _updated = DateTime.Now;

    [Reactive] private IcoType _ico = IcoType.DEFAULT;

    private ClientMessage()
    {
    }

    public ClientMessage(EzdSystemType systemCategory, IcoType ico)
    {
        // Enum.IsDefined rejects integers cast to the enum that match no named member, which the
        // parameter type alone would let through.
        if (!Enum.IsDefined(typeof(EzdSystemType), systemCategory))
        {
            throw new InvalidEnumArgumentException(nameof(systemCategory), (int)systemCategory,
                typeof(EzdSystemType));
        }

        if (!Enum.IsDefined(typeof(IcoType), ico))
        {
            throw new InvalidEnumArgumentException(nameof(ico), (int)ico, typeof(IcoType));
        }

        Ico = ico;
        SystemCategory = systemCategory;
        this.WhenValueChanged(x => x.Id).Subscribe(_ =>
        {
            UpdateDate();
            Created = DateTime.Now;
        });
        this.WhenValueChanged(x => x.Title).Subscribe(_ => { UpdateDate(); });
        this.WhenValueChanged(x => x.Message).Subscribe(_ => { UpdateDate(); });
    }

    private void UpdateDate() => Updated = DateTime.Now;
    /// <summary>
    /// Messages are joined with " ,", so Title "T", Message "M" and Messages ["a","b"] give "T M a
    /// ,b".
    /// </summary>
    public override string ToString() => $"{Title} {Message} {string.Join(" ,", Messages)}";
}
