/*
 * Shows a text component's name and value in two text controls, two-way bound to its view model,
 * and creates a default view model when none is set before activation.
 */
namespace EdytorSzablonow.Views.EditorComponents
{
	using ReactiveUI;

	using System.Diagnostics.CodeAnalysis;
	using System.Reactive.Disposables;

	using Material.Icons;

	using Avalonia.Controls;
	using Avalonia.Markup.Xaml;
	using ReactiveUI.Avalonia;

	using EdytorSzablonow.ViewModels.Components;

	public partial class TextComponent : ReactiveUserControl<TextComponentViewModel>
	{
		public TextComponent()
		{
			InitializeComponent();

			if (ViewModel == null)
			{
				ViewModel = new TextComponentViewModel();
			}

			// Bindings are made on each activation and released through the disposables on
			// deactivation.
			this.WhenActivated(this.HandleActivation);
		}

		private void HandleActivation(CompositeDisposable disposables)
		{
			this.Bind(this.ViewModel, vm => vm.Nazwa, v => v.Nazwa.Text).DisposeWith(disposables);
			this.Bind(this.ViewModel, vm => vm.Wartosc, v => v.Wartosc.Text).DisposeWith(disposables);
		}
	}
}
