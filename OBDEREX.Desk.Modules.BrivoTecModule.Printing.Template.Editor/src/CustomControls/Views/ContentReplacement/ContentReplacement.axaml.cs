/*
 * Shows one content replacement entry: its name, value and highlight marker are bound to the view
 * model, and the Required element is tinted when the entry is required.
 */
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.ContentReplacement;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.ContentReplacement;

public partial class ContentReplacement : ReactiveUserControl<ContentReplacementViewModel>
{
	public ContentReplacement()
	{
		if (Design.IsDesignMode)
		{
			ViewModel = new ContentReplacementViewModel();
		}
		InitializeComponent();
		this.WhenActivated(HandleActivation);
	}
	
	private void HandleActivation(CompositeDisposable disposables)
	{
		this.Bind(ViewModel, vm => vm.IsHighlighted, v => v.IsHighlighted.IsVisible);
		this.Bind(ViewModel, vm => vm.ReplacementName, v => v.ReplacementName.Content);
		this.Bind(ViewModel, vm => vm.ReplacementValue, v => v.ReplacementValue.Content);

		// Required is read once at activation and is not bound, so a later change to it leaves the
		// background as it was first set.
		if (ViewModel.Required)
		{
			Required.Background = Brushes.DarkGoldenrod;
		}
	}
}
