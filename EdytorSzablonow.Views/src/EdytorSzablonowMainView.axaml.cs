/*
 * Avalonia view for a template editor that connects its controls to EdytorSzablonowMainViewModel
 * through ReactiveUI. The constructor supplies a view model and registers a handler that scrolls
 * the element list to its last item. Most bindings are created in HandleActivation each time the
 * view activates, and they are released through that activation's CompositeDisposable. One Code
 * property feeds both the code editor and the preview. Validation bindings send the view model's
 * rule errors to dedicated error controls.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Input;
using ReactiveUI.Avalonia;
using Avalonia.Threading;
using DynamicData.Binding;
using EdytorSzablonow.ViewModels;
using EdytorSzablonow.ViewModels.Components;
using EdytorSzablonow.ViewModels.Models;
using EdytorSzablonow.ViewModels.PrintComponents;
using QUADARIO.Module.Common.Base;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using QUADARIO.CP.CodeEditor;
using ReactiveUI;
using ReactiveUI.Validation.Extensions;
using Serilog;
using Splat;

namespace EdytorSzablonow.Views;

public partial class EdytorSzablonowMainView : ReactiveRoutableUserControlIMenuBase<EdytorSzablonowMainViewModel>
{
    public EdytorSzablonowMainView()
    {
        InitializeComponent();
        
        // ??= keeps a view model that is already assigned. When the Splat locator has no
        // registration, a fresh instance is used instead.
        ViewModel ??= Locator.Current.GetService<EdytorSzablonowMainViewModel>() ?? new EdytorSzablonowMainViewModel();

        this.WhenActivated(HandleActivation);
        // This handler is registered once in the constructor, outside WhenActivated, so it is not
        // tied to the activation disposables.
        this.BindInteraction(ViewModel, model => model.ScrollToBottom, async input =>
        {
            
            // Posting at Background priority delays the scroll until pending work such as the
            // layout of a newly added item has run, so the last item can be found.
            Dispatcher.UIThread.Post( () => { Elementy.ScrollIntoView(Elementy.Items[Elementy.Items.Count-1]); }, DispatcherPriority.Background);
            // SetOutput completes the interaction with Unit, which lets the view model's Handle
            // call finish.
            input.SetOutput(Unit.Default);
            await Task.CompletedTask;
        });
    }
    private void HandleActivation(CompositeDisposable disposables)
    {
        // The editor and preview view models are created on every activation, before the Code
        // bindings below write into their properties.
        Code.ViewModel = new CodeEditorViewModel()
        {
            Active = true,
        };
        
        Preview.ViewModel = new();

        this.OneWayBind(ViewModel, vm => vm.WybraneElemenyKomponentuNazwa, v => v.WybraneElemenyKomponentuNazwa.Text).DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.WybraneElemenyKomponentu, v => v.WybraneElemenyKomponentu.ItemsSource).DisposeWith(disposables);
        
        // CzySzablonWczytany enables adding, naming and choosing a type only once a template is
        // loaded.
        this.OneWayBind(ViewModel, vm => vm.CzySzablonWczytany, v => v.Dodaj.IsEnabled).DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.CzySzablonWczytany, v => v.NazwaSzablonu.IsEnabled).DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.CzySzablonWczytany, v => v.TypySzablonu.IsEnabled).DisposeWith(disposables);

        // Both bindings share vm.Code, so an edit in the editor updates vm.Code, and that change
        // then reaches the preview's ZplCode.
        this.Bind(ViewModel, vm => vm.Code, v => v.Code.ViewModel.Code).DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.Code, v => v.Preview.ViewModel.ZplCode).DisposeWith(disposables);

        
        this.OneWayBind(ViewModel, vm => vm.Elementy, v => v.Elementy.ItemsSource).DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.SzablonyNaDysku, v => v.SzablonyNaDysku.ItemsSource).DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.SelectedSzablonZDysku, v => v.SzablonyNaDysku.SelectedItem).DisposeWith(disposables);
        
        // The binding follows the WybranyKomponent property chain and writes the text back into
        // that component's NameOfOption.
        this.Bind(ViewModel, vm => vm.WybranyKomponent.NameOfOption, v => v.WybranyKomponentNazwa.Text).DisposeWith(disposables);

        this.Bind(ViewModel, vm => vm.NazwaZaznaczonegoSzablonu, v => v.NazwaSzablonu.Text).DisposeWith(disposables);

        #region command menu
        
        
        this.BindCommandMenu(disposables);
        
        #endregion
        
        BindNazwaSzablonuOrazValidation(disposables);

        BindTypySzablonowOrazValidation(disposables);
        
        GlobalnaValidacja(disposables);
        
        this.BindCommand(ViewModel, vm => vm.NowySzablon, v => v.NowySzablon).DisposeWith(disposables);
        this.BindCommand(ViewModel, vm => vm.ZapiszSzablon, v => v.ZapiszSzablon).DisposeWith(disposables);
        this.BindCommand(ViewModel, vm => vm.WczytajSzablon, v => v.WczytajSzablon).DisposeWith(disposables);
        


        this.OneWayBind(ViewModel, vm => vm.Languages, v => v.TrybWydruku.ItemsSource).DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.SelectedLanguage, v => v.TrybWydruku.SelectedItem).DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.WczytanySzablon, v => v.WczytanySzablon.Content).DisposeWith(disposables);
        
    }
    
    void BindCommandMenu(CompositeDisposable disposables)
    {
    }

    void BindTypySzablonowOrazValidation(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, vm => vm.TypySzablonow, v => v.TypySzablonu.ItemsSource).DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.WybranyTypSzablonu, v => v.TypySzablonu.SelectedItem).DisposeWith(disposables);
        
        // Both validation bindings target TypySzablonuError, so errors for the list and for the
        // selection appear in one control.
        this.BindValidation(ViewModel, vm => vm.TypySzablonow, v => v.TypySzablonuError.ValidationError).DisposeWith(disposables);
        this.BindValidation(ViewModel, vm => vm.WybranyTypSzablonu, v => v.TypySzablonuError.ValidationError).DisposeWith(disposables);
    }

    void BindNazwaSzablonuOrazValidation(CompositeDisposable disposables)
    {
        this.BindValidation(ViewModel, vm => vm.NazwaZaznaczonegoSzablonu, v => v.NazwaSzablonuError.ValidationError).DisposeWith(disposables);
    }

    private void GlobalnaValidacja(CompositeDisposable disposables)
    {
        // The design area stays enabled only while IsValid is true.
        this.Bind(ViewModel, vm => vm.IsValid, v => v.ProjektowanieSzablonu.IsEnabled).DisposeWith(disposables);
        // This overload collects every validation message from the view model into Error.Text.
        this.BindValidation(ViewModel, view => view.Error.Text).DisposeWith(disposables);
    }
}
