/*
 * Mirrors the shared ComContainer into read-only text properties for display. While the tab is
 * active, each change to the name, type or size in Com is copied into NazwaSzablonu, TypSzablonu
 * and the size strings. The nested model and the file picker are created along with the view model
 * and are not replaced on activation.
 */
using System;
using System.Globalization;
using System.Reactive.Disposables;
using OBDEREX.Desk.ViewModels.Controls;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

/// <summary>
/// The wizard's description tab (written from its callers: 027's KreowanieSzablonu view and
/// EdytorSzablonuMainViewModel): the nested TworzenieSzablonu model, the shared Com, the template's
/// name, type and size as text, and the picker of a file to load.
/// </summary>
public class KreowanieSzablonuViewModel : ActivatableViewModelBase<KreowanieSzablonuViewModel>
{
    private ComContainer _com;
    private TworzenieSzablonuViewModel _tworzenieSzablonuViewModel = new();
    private string _nazwaSzablonu;
    private string _typSzablonu;
    private string _szerokoscSzablonu;
    private string _wysokoscSzablonu;

    public ComContainer Com
    {
        get => _com;
        set => this.RaiseAndSetIfChanged(ref _com, value);
    }

    public TworzenieSzablonuViewModel TworzenieSzablonuViewModel
    {
        get => _tworzenieSzablonuViewModel;
        set => this.RaiseAndSetIfChanged(ref _tworzenieSzablonuViewModel, value);
    }

    public WybieraczPlikuViewModel WybieraczPlikuViewModel { get; } = new();

    public string NazwaSzablonu
    {
        get => _nazwaSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _nazwaSzablonu, value);
    }

    /// <summary>
    /// The chosen type's display name.
    /// </summary>
    public string TypSzablonu
    {
        get => _typSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _typSzablonu, value);
    }

    public string SzerokoscSzablonu
    {
        get => _szerokoscSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _szerokoscSzablonu, value);
    }

    public string WysokoscSzablonu
    {
        get => _wysokoscSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _wysokoscSzablonu, value);
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);
        // Com is created on first activation only if no caller has set it. A Com set later is
        // still followed, because WhenAnyValue on a chained path subscribes again when Com
        // changes.
        Com ??= new ComContainer();

        this.WhenAnyValue(x => x.Com.NazwaSzablonu).Subscribe(x => NazwaSzablonu = x).DisposeWith(disposables);
        // A null type gives a null TypSzablonu instead of throwing.
        this.WhenAnyValue(x => x.Com.WybranyTypSzablonu).Subscribe(x => TypSzablonu = x?.Name).DisposeWith(disposables);
        // Sizes use the current culture, so 50.5 shows as 50,5 under Polish settings. The mirrors
        // keep their last text after deactivation disposes the subscriptions.
        this.WhenAnyValue(x => x.Com.SzerokoscEtykiety).Subscribe(x => SzerokoscSzablonu = x.ToString(CultureInfo.CurrentCulture)).DisposeWith(disposables);
        this.WhenAnyValue(x => x.Com.WysokoscEtykiety).Subscribe(x => WysokoscSzablonu = x.ToString(CultureInfo.CurrentCulture)).DisposeWith(disposables);
    }
}
