/*
 * Avalonia view for a QR-code template element that takes its view model from the designer or the
 * service locator and, once activated, binds its controls to it. Some view-model values are edited
 * through two-way bindings and also mirrored into label controls through one-way bindings. All
 * bindings are disposed when the view deactivates.
 */
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using Avalonia;
using ReactiveUI;
using Splat;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Layout;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.ElementySzablonu
{
    public partial class KodQRElement : ReactiveUserControl<KodQrElementViewModel>
    {
        public KodQRElement()
        {
            InitializeComponent();
            if (Design.IsDesignMode)
            {
                // ??= keeps any view model already assigned; in design mode one is built directly
                // instead of asking the locator.
                ViewModel ??= new KodQrElementViewModel();
            }
            else
            {
                // With no registration for this type, GetService returns null and ViewModel stays
                // null.
                ViewModel ??= Locator.Current.GetService<KodQrElementViewModel>();
            }
            // HandleActivation runs on every activation; the disposables collection is disposed on
            // deactivation, removing each binding added to it.
            this.WhenActivated(HandleActivation);
        }

        private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
        {
            this.OneWayBind(ViewModel, vm => vm.DostepneModele, v => v.Model.ItemsSource).DisposeWith(disposables);
            this.Bind(ViewModel, vm => vm.WybranyModel, v => v.Model.Wartosc).DisposeWith(disposables);

            this.Bind(ViewModel, vm => vm.Content, v => v.Content.Text).DisposeWith(disposables);

            this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Typ.Content).DisposeWith(disposables);

            this.Bind(ViewModel, vm => vm.FragmentName, v => v.FragmentName.Text).DisposeWith(disposables);
            this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.Nazwa.Content).DisposeWith(disposables);

            this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text).DisposeWith(disposables);
            this.OneWayBind(ViewModel, vm => vm.Description, v => v.Opis.Content).DisposeWith(disposables);

            // The view model holds positions as int while the numeric control's Wartosc is
            // decimal, so the first converter applies toward the view and the second back.
            this.Bind(ViewModel, vm => vm.StartPositionX, v => v.StartPositionX.Wartosc, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt).DisposeWith(disposables);
            this.OneWayBind(ViewModel, vm => vm.StartPositionX, v => v.PositionX.Content).DisposeWith(disposables);

            this.Bind(ViewModel, vm => vm.StartPositionY, v => v.StartPositionY.Wartosc, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt).DisposeWith(disposables);
            this.OneWayBind(ViewModel, vm => vm.StartPositionY, v => v.PositionY.Content).DisposeWith(disposables);

            this.Bind(ViewModel, vm => vm.Scale, v => v.Scale.Wartosc).DisposeWith(disposables);
        }
    }
}
