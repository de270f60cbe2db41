/*
 * Text box element of a print template, with content, font size, rotation, and bold, multiline and
 * reverse flags. Rotation and FontSize are stored as strings, while the editor picks from
 * DostepneRotacje and DostepneCzcionki through the WybranaRotacja and WybranaCzcionka objects. On
 * activation, one subscription per list chooses the option that matches the stored string. A
 * second subscription per selection writes the chosen Value back into that string, so the two
 * sides stay linked while the element is active.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Consts;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;

public class PoleTekstoweElementViewModel
    : ElementSzablonuViewModel<PoleTekstoweElementViewModel>, ITextBoxTemplateObject, IIdentityViewModel
{
    /// <summary>
    /// These are the selected option objects. On activation they are derived from Rotation and
    /// FontSize, and from then on they drive those strings.
    /// </summary>
    private ValueObject wybranaRotacja;
    private ValueObject wybranaCzcionka;
    private bool isBold;
    private bool isMultiline;
    private bool isReverse;
    private string rotation;

    private string content;
    private string fontSize;


    /// <summary>
    /// Each element builds both lists once, in HandleBeforeActivatedCommon, from
    /// Rotations.RotationOptions and FontSizes.FontSizeOptions.
    /// </summary>
    public ObservableCollectionExtended<ValueObject> DostepneRotacje { get; set; }

    public ObservableCollectionExtended<ValueObject> DostepneCzcionki { get; set; }

    public ValueObject WybranaRotacja
    {
        get => wybranaRotacja;
        set => this.RaiseAndSetIfChanged(ref wybranaRotacja, value);
    }

    public ValueObject WybranaCzcionka
    {
        get => wybranaCzcionka;
        set => this.RaiseAndSetIfChanged(ref wybranaCzcionka, value);
    }

    public bool IsBold
    {
        get => isBold;
        set => this.RaiseAndSetIfChanged(ref isBold, value);
    }

    public bool IsMultiline
    {
        get => isMultiline;
        set => this.RaiseAndSetIfChanged(ref isMultiline, value);
    }

    public bool IsReverse
    {
        get => isReverse;
        set => this.RaiseAndSetIfChanged(ref isReverse, value);
    }

    /// <summary>
    /// This string, not WybranaRotacja, is what the template object exposes.
    /// HandleBeforeActivatedCommon does not set it, so a new element holds null here until a
    /// selection is written back.
    /// </summary>
    public string Rotation
    {
        get => rotation;
        set => this.RaiseAndSetIfChanged(ref rotation, value);
    }

    public string Content
    {
        get => content;
        set => this.RaiseAndSetIfChanged(ref content, value);
    }

    public string FontSize
    {
        get => fontSize;
        set => this.RaiseAndSetIfChanged(ref fontSize, value);
    }

    /// <summary>
    /// Runs once, when the element is made: its identity, position and style flags start at their
    /// defaults and it gets a new GUID Id; a loaded element's values are set after this.
    /// </summary>
    protected override void HandleBeforeActivatedCommon()
    {
        base.HandleBeforeActivatedCommon();
        Id = Guid.NewGuid().ToString(); ;
        FragmentName = "Pole tekstowe";
        FragmentType = "Pole tekstowe";
        Description = "Pole tekstowe";
        StartPositionX = 0;
        StartPositionY = 0;
        IsMultiline = false;
        IsReverse = false;
        IsBold = false;

        // The option lists have to be assigned before WhenAnyValue subscribes. The initial emission
        // then sees a populated list and can set the default.
        DostepneRotacje = ValueObject.KonwertujKolekcje(Rotations.RotationOptions);
        DostepneCzcionki = ValueObject.KonwertujKolekcje(FontSizes.FontSizeOptions);
    }

    /// <summary>
    /// All subscriptions made here are tied to disposables, so they end on deactivation.
    /// </summary>
    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);

        // A null list is skipped. An empty list leaves the selection null. A selection that
        // already exists is never replaced; a loaded element's rotation is chosen.
        this.WhenAnyValue(x => x.DostepneRotacje)
               .Subscribe(x =>
               {
                   if (x == null)
                   {
                       Logger.Debug("Wychodzę z rotacji ");
                       return;
                   }
                   Logger.Debug("aktywacja danych");
                   if (WybranaRotacja == null && x.Any())
                   {
                       Logger.Debug("Zaznaczam");
                       // A loaded Rotation equal to one option's Value selects that option. A
                       // Rotation that matches no option's Value falls back to the first option.
                       WybranaRotacja = x.FirstOrDefault(r => r.Value == Rotation) ?? x.FirstOrDefault();
                       Logger.Debug(WybranaRotacja?.Value ?? "Nie ma");
                       Logger.Debug("Zaznaczone {WybranaRotacja}", WybranaRotacja);
                   }
               }).DisposeWith(disposables);

        // WhenAnyValue emits the current value on subscribe, so right after the selection above is
        // made, this writes it back. On a new element whose Rotation matches no option, Rotation
        // becomes the first option's Value. A null selection leaves Rotation as it was.
        this.WhenAnyValue(x => x.WybranaRotacja)
               .Subscribe(x =>
               {
                   if (x == null)
                   {
                       Logger.Debug("Wychodzę z wskazania ");
                       return;
                   }
                   Rotation = x.Value;
               }).DisposeWith(disposables);


        this.WhenAnyValue(x => x.DostepneCzcionki)
               .Subscribe(x =>
               {
                   if (x == null)
                   {
                       Logger.Debug("Wychodzę z rotacji ");
                       return;
                   }
                   Logger.Debug("aktywacja danych");
                   if (WybranaCzcionka == null && x.Any())
                   {
                       Logger.Debug("Zaznaczam");
                       // Matching uses exact string equality. For example, a stored FontSize of
                       // "10.0" does not match an option "10", so the first option is taken
                       // instead.
                       WybranaCzcionka = x.FirstOrDefault(f => f.Value == FontSize) ?? x.FirstOrDefault();
                       Logger.Debug(WybranaCzcionka?.Value ?? "Nie ma");
                       Logger.Debug("Zaznaczone {WybranaCzcionka}", WybranaCzcionka);
                   }
               }).DisposeWith(disposables);

        this.WhenAnyValue(x => x.WybranaCzcionka)
               .Subscribe(x =>
               {
                   if (x == null)
                   {
                       Logger.Debug("Wychodzę z wskazania ");
                       return;
                   }
                   // As with Rotation, FontSize is overwritten with the chosen option's Value on
                   // every selection change, including the first emission after activation.
                   FontSize = x.Value;
               }).DisposeWith(disposables);
    }



}
