/*
 * Hosts the template editor screen as a ReactiveUI view. On each activation it hands the preview,
 * editor and tree sub-view-models to the matching child controls, keeps the tree's visibility and
 * the toggle button's content in sync both ways, and wires that button's command.
 */
#pragma warning disable CS0105

using Avalonia.Controls;
using ReactiveUI.Avalonia;
using EdytorSzablonow.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;

namespace EdytorSzablonow.Views
{
    public partial class NewEdytorSzablonowView : ReactiveUserControl<NewEdytorSzablonowViewModel>
    {
        public NewEdytorSzablonowView()
        {
            this.InitializeComponent();

            // Only the designer gets a fresh view model here; at runtime ViewModel must be
            // assigned from outside, or the bindings have nothing to read.
            if (Avalonia.Controls.Design.IsDesignMode)
            {
                ViewModel = new NewEdytorSzablonowViewModel();
            }

            // Registered after InitializeComponent, so the named controls used by HandleActivation
            // already exist.
            this.WhenActivated(HandleActivation);
        }

        /// <summary>
        /// Bindings go into disposables so deactivation disposes them; the next activation binds again.
        /// </summary>
        private void HandleActivation(CompositeDisposable disposables)
        {
            this.OneWayBind(ViewModel, x => x.CodePreview, x => x.CodePreviewControl.ViewModel).DisposeWith(disposables);
            this.OneWayBind(ViewModel, x => x.CodeEditor, x => x.CodeEditorControl.ViewModel).DisposeWith(disposables);
            this.OneWayBind(ViewModel, x => x.Tree, x => x.TreeControl.ViewModel).DisposeWith(disposables);
            // Two-way, so a visibility change made on the control also writes back to TreeIsOpen.
            this.Bind(ViewModel, x => x.TreeIsOpen, x => x.TreeControl.IsVisible).DisposeWith(disposables);
            this.BindCommand(ViewModel, x => x.TreeOpenCloseButton, x => x.TreeOpenCloseButton).DisposeWith(disposables);
            this.Bind(ViewModel, x => x.TreeOpenCloseButtonContent, x => x.TreeOpenCloseButton.Content).DisposeWith(disposables);
        }
    }
}
