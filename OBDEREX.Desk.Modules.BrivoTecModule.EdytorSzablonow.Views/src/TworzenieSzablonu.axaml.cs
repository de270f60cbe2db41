/*
 * Avalonia view that obtains its view model in the constructor (built directly in the designer,
 * resolved from the Splat locator at run time) and links it to the named controls once activated.
 * Binding waits for activation, after InitializeComponent has created those controls.
 */
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Validation.Extensions;
using Splat;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views
;

public partial class TworzenieSzablonu:ReactiveUserControl<TworzenieSzablonuViewModel>
{
	public TworzenieSzablonu()
	{
		InitializeComponent();

		if(Design.IsDesignMode)
		{
			// ??= keeps any view model already assigned; the designer builds a fresh instance
			// instead of a locator lookup.
			ViewModel??=new TworzenieSzablonuViewModel();
		}
		else
		{
			ViewModel??=Splat.Locator.Current.GetService<TworzenieSzablonuViewModel>();
		}

		this.WhenActivated(HandleActivation);
	}

	private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
	{
		this.OneWayBind(ViewModel,
			vm => vm.DostepneTypSzablonow,
			v => v.TypSzablonu.ItemsSource);

		this.Bind(ViewModel, vm => vm.Com.NazwaSzablonu, v => v.NazwaSzablonu.Text);
		// NazwaSzablonuError shows validation messages for NazwaSzablonu.
		this.BindValidation(ViewModel, vm => vm.Com.NazwaSzablonu, v => v.NazwaSzablonuError.Text);

		this.Bind(ViewModel, vm => vm.Com.WybranyTypSzablonu, v => v.TypSzablonu.Wartosc);

		this.Bind(ViewModel, vm => vm.Com.WysokoscEtykiety, v => v.WysokoscEtykiety.Wartosc);

		this.Bind(ViewModel, vm => vm.Com.SzerokoscEtykiety, v => v.SzerokoscEtykiety.Wartosc);

		// Kontener is enabled only while TypySzablonyObecne is true.
		this.Bind(ViewModel, vm => vm.TypySzablonyObecne, v => v.Kontener.IsEnabled);
	}
}
