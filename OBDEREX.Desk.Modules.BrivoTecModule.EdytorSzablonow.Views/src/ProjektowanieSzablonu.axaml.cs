/*
 * Avalonia view for designing a label template that, once activated, ties its named controls to a
 * ReactiveUI view model. It binds the element list with two-way selection, the metatag list, the
 * name, type and size fields, the copy and remove buttons, and the menu entries that add barcode,
 * QR, text, rectangle and line elements.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.MetaTags;
using ReactiveUI;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views;

public partial class ProjektowanieSzablonu : ReactiveUserControl<ProjektowanieSzablonuViewModel>
{
    public ProjektowanieSzablonu()
    {
        InitializeComponent();
        // Bindings are made in the activation callback, not here, so they are set up each time the
        // control is activated.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, vm => vm.Elementy, v => v.Elementy.ItemsSource);
        // SelectedItem is typed object; the back converter uses as, so any selection that is not
        // an IListElement reaches AktywnyElement as null.
        this.Bind(ViewModel, vm => vm.AktywnyElement, v => v.Elementy.SelectedItem,
            (IListElement x) => x,
            (object x) => x as IListElement);
        this.OneWayBind(ViewModel, vm => vm.MetaTagi, v => v.Metatagi.ItemsSource);
        // Name, width and height are bound through the Com object, while the type is bound
        // directly on the view model.
        this.Bind(ViewModel, vm => vm.Com.NazwaSzablonu, v => v.Nazwa.Wartosc);
        this.Bind(ViewModel, vm => vm.Typ, v => v.Typ.Wartosc);
        this.Bind(ViewModel, vm => vm.Com.SzerokoscEtykiety, v => v.Szerokosc.Wartosc);
        this.Bind(ViewModel, vm => vm.Com.WysokoscEtykiety, v => v.Wysokosc.Wartosc);

        // BindCommand also ties each control's enabled state to the command's CanExecute.
        this.BindCommand(ViewModel, vm => vm.Copy_Command, v => v.Kopiuj);
        this.BindCommand(ViewModel, vm => vm.Remove_Command, v => v.Usun);
        this.BindCommand(ViewModel, vm => vm.BarCode_AddCommand, v => v.Menu_KodKreskowy);
        this.BindCommand(ViewModel, vm => vm.QRCode_AddCommand, v => v.Menu_KodQR);
        this.BindCommand(ViewModel, vm => vm.Text_AddCommand, v => v.Menu_PoleTekstowe);
        this.BindCommand(ViewModel, vm => vm.Rectangle_AddCommand, v => v.Menu_Prostokat);
        this.BindCommand(ViewModel, vm => vm.Line_AddCommand, v => v.Menu_Linia);
    }
}
