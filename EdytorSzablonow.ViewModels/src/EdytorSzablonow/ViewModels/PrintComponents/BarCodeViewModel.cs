/*
 * View model for a barcode print component that serializes its option name, bar size and bar scale
 * through DataMember properties. HandleBeforeActivatedCommon installs a logging Ustawienia
 * command. On each activation it runs the base CompositeActivate and then builds the Delete, Up,
 * Down, Clear and Copy commands. Those commands only publish this view model on the ReactiveUI
 * MessageBus under a contract string per action, and the subscribers do the work. Clone builds a
 * new instance carrying this one's languages and sizes, a cloned aggregate and cloned component
 * types.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Runtime.Serialization;
using EdytorSzablonow.ViewModels.Components;
using EdytorSzablonow.ViewModels.Interfaces;
using EdytorSzablonow.ViewModels.PrintComponents.Base;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using ReactiveUI;

namespace EdytorSzablonow.ViewModels.PrintComponents;

[DataContract]
public class BarCodeViewModel : PrintComponentViewModelBase<BarCodeViewModel>, ICloneable
{
    [DataMember]
    public string NameOfOption
    {
        get => _nameOfOption;
        set => this.RaiseAndSetIfChanged(ref _nameOfOption, value);
    }

    /// <summary>
    /// Default option name, kept until a value is set; Clone appends " (kopia) " and the current
    /// local date and time to whatever name is current.
    /// </summary>
    private string _nameOfOption = "Kod Kreskowy standardowy (1) Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)Kod Kreskowy standardowy (1)";

    protected override void HandleBeforeActivatedCommon()
    {
        // Replaces the no-op command from the property initializer with one that logs; the
        // argument passed to the command is ignored.
        Ustawienia = ReactiveCommand.Create<BarCodeViewModel>(LogUstawienia);
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        CompositeActivate(disposables);

        // Each command sends the view model it is given on MessageBus.Current under a fixed
        // contract string, so nothing happens unless a subscriber listens for that exact string;
        // the commands are rebuilt on every activation and are not added to disposables.
        Delete = ReactiveCommand.Create<BarCodeViewModel>(vm => { MessageBus.Current.SendMessage(vm, "DeleteBarCodeViewModel"); });
        Up = ReactiveCommand.Create<BarCodeViewModel>(vm => { MessageBus.Current.SendMessage(vm, "UpBarCodeViewModel"); });
        Down = ReactiveCommand.Create<BarCodeViewModel>(vm => { MessageBus.Current.SendMessage(vm, "DownBarCodeViewModel"); });

        Clear = ReactiveCommand.Create<BarCodeViewModel>(vm => { MessageBus.Current.SendMessage(vm, "ClearBarCodeViewModel"); });

        Copy = ReactiveCommand.Create<BarCodeViewModel>(vm => { MessageBus.Current.SendMessage(vm, "CopyBarCodeViewModel"); });
    }

    public ReactiveCommand<BarCodeViewModel, Unit> Copy { get; set; }

    public ReactiveCommand<BarCodeViewModel, Unit> Clear { get; set; }

    public ReactiveCommand<BarCodeViewModel, Unit> Down { get; set; }

    public ReactiveCommand<BarCodeViewModel, Unit> Up { get; set; }

    public ReactiveCommand<BarCodeViewModel, Unit> Delete { get; set; }

    [DataMember]
    public decimal RozmiarKreski
    {
        get => _rozmiarKreski;
        set => this.RaiseAndSetIfChanged(ref _rozmiarKreski, value);
    }

    [DataMember]
    public double SkalaKreski
    {
        get => _skalaKreski;
        // Within this class only Clone assigns this, so otherwise it keeps its default of 1.
        private set => this.RaiseAndSetIfChanged(ref _skalaKreski, value);

    }

    /// <summary>
    /// Starts as a no-op so the command is non-null before HandleBeforeActivatedCommon replaces it.
    /// </summary>
    public ReactiveCommand<BarCodeViewModel, Unit> Ustawienia { get; set; } = ReactiveCommand.Create<BarCodeViewModel>(bc => { });

    private decimal _rozmiarKreski = 1;

    private double _skalaKreski = 1;

    /// <summary>
    /// Method is implementation of interface ICloneable which provides DeepCopy object
    /// </summary>
    public object Clone()
    {
        // Languages gets a new list holding the same element references, not copies of them.
        // Agregat is cloned through its own Clone, and the "as" cast leaves null if the result is
        // not an InputAggregateViewModel. Commands are not copied; the new object builds its own
        // when activated.
        var copyBarCodeViewModel = new BarCodeViewModel();
        copyBarCodeViewModel.Languages = new();
        copyBarCodeViewModel.Languages.Clear();
        copyBarCodeViewModel.Languages.AddRange(Languages.Select(x => x).ToArray());
        // Example: "Kod A" becomes "Kod A (kopia) " followed by DateTime.Now.ToString() in the
        // current culture's format.
        copyBarCodeViewModel.NameOfOption = NameOfOption + " (kopia) " + DateTime.Now.ToString();
        copyBarCodeViewModel.SkalaKreski = SkalaKreski;
        copyBarCodeViewModel.RozmiarKreski = RozmiarKreski;
        copyBarCodeViewModel.Agregat = Agregat.Clone() as InputAggregateViewModel;
        // The foreach casts every element to ICloneable, so an element that is not ICloneable
        // throws InvalidCastException; null elements are skipped and the clones go into the new
        // instance's Types.
        foreach (ICloneable element in Types)
            if (element is not null)
                copyBarCodeViewModel.Types.Add(element.Clone() as IComponent);

        return copyBarCodeViewModel;
    }

    private void LogUstawienia(BarCodeViewModel bc)
    {
        Logger.Information("Ustawienia from BarCodeViewModel");
    }
}
