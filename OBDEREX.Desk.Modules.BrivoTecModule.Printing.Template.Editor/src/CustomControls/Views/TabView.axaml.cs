/*
 * Fills the tab's list control with items from the view model's SourceOfControls, bound one way
 * each time the view is activated.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views;

using System.Reactive.Disposables;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using ReactiveUI;

public partial class TabView : ReactiveUserControl<TabViewModel>
    {
        public TabView()
        {
            // Only the designer previewer gets a default view model, so the preview has something
            // to bind to.
            if (Design.IsDesignMode) ViewModel = new TabViewModel();
            this.InitializeComponent();
            this.WhenActivated(HandleActivation);
        }
        
        private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
        {
            // The binding is disposed when the view deactivates, so a later activation binds again
            // without stacking subscriptions.
            this.OneWayBind(ViewModel, vm => vm.SourceOfControls,
                            v => v.SourceOfControls.ItemsSource)
                .DisposeWith(disposables);
        }
    }
