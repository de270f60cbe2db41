/*
 * Code-behind for a routable view that, while active, ties its named controls to the view model
 * with ReactiveUI bindings. The list shows the view model's Types one way. Selection, the selected
 * type's name and description, and the line-number toggle sync both ways. Each binding is disposed
 * when the view deactivates.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views
{
    public partial class
        CombineLanguageWithModelView : ReactiveRoutableUserControlBase<CombineLanguageWithModelViewModel>
    {
        public CombineLanguageWithModelView()
        {
            InitializeComponent();
            // Bindings are made on each activation, so they exist only while the view is shown.
            this.WhenActivated(HandleActivation);
        }

        public IRoutableViewModel GetViewModel() => ViewModel;

        public Type GetViewModelType() => typeof(CombineLanguageWithModelViewModel);

        private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
        {
            this.OneWayBind(
                    ViewModel,

                    vm => vm.Types,

                    view => view.Properties.ItemsSource)
                .DisposeWith(disposables);

            this.Bind(
                    ViewModel,

                    vm => vm.SelectedType,

                    view => view.Properties.SelectedItem)
                .DisposeWith(disposables);

            // These paths run through SelectedType, so the text boxes follow the item picked in
            // the list and edits write back into it.
            this.Bind(
                    ViewModel,

                    vm => vm.SelectedType.Name,

                    view => view.NazwaKonfiguracji.Text)
                .DisposeWith(disposables);

            this.Bind(
                    ViewModel,

                    vm => vm.SelectedType.Opis,

                    view => view.Opis.Text)
                .DisposeWith(disposables);

            this.Bind(
                    ViewModel,

                    vm => vm.EditorConfig.ShowLineNumbers,

                    view => view.ShowLineNumbers.IsChecked)
                .DisposeWith(disposables);
        }
    }
}
