/*
 * Edits a Code128 barcode template element. Text fields, numeric spinners and a rotation list are
 * bound to the element's view model, and labels mirror its position, name, description and scale.
 * Two buttons send the element's Id to the copy and remove commands. All bindings are created when
 * the control is activated.
 */
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.TemplateElements;

#region snippet_Code128Element
public partial class Code128Element : ReactiveUserControl<Code128ElementViewModel>
{
	public Code128Element()
	{
		// The designer supplies no view model, so an empty one is created to let the preview
		// render.
		if (Design.IsDesignMode)
		{
			ViewModel = new Code128ElementViewModel();
		}
		InitializeComponent();
		this.WhenActivated(HandleActivation);
	}

	private void HandleActivation(CompositeDisposable disposables)
	{
		// The list is filled before the SelectedItem binding below, so the view model's Rotation
		// can be matched against these items.
		Rotation.ItemsSource = IRotatibleTemplateObject.Rotations;

		this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Type.Content);
		this
			.OneWayBind(
				ViewModel,
				vm => vm.StartPositionX,
				v => v.PositionInfoX.Content);
		this
			.OneWayBind(
				ViewModel,
				vm => vm.StartPositionY,
				v => v.PositionInfoY.Content);
		this.Bind(ViewModel, vm => vm.FragmentName, v => v.Name.Text);

		this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.TemplateElementName.Content);
		this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);
		// The spinner's Value is decimal, so the converters turn the integer position into a
		// decimal for display and back into an int on edit.
		this
			.Bind(
				ViewModel,
				vm => vm.StartPositionX,
				v => v.StartPositionX.Value,
				NumericFunctionHelper.IntToDecimal,
				NumericFunctionHelper.DecimalToInt);
		this
			.Bind(
				ViewModel,
				vm => vm.StartPositionY,
				v => v.StartPositionY.Value,
				NumericFunctionHelper.IntToDecimal,
				NumericFunctionHelper.DecimalToInt);
		this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);
		this
			.Bind(
				ViewModel,
				vm => vm.NarrowBarWidth,
				v => v.NarrowBar.Value,
				NumericFunctionHelper.DoubleToDecimal,
				NumericFunctionHelper.DecimalToDouble);
		this.Bind(ViewModel, vm => vm.Rotation, v => v.Rotation.SelectedItem);
		this.OneWayBind(ViewModel, vm => vm.Description, v => v.ExpanderData.Content);
		this.Bind(ViewModel, vm => vm.Scale, v => v.Skala.Value);

		// The Id is passed as the command parameter, so the command acts on this element.
		this
			.BindCommand(
				ViewModel,
				vm => vm.CopyTemplateElementCommand,
				v => v.KopiujButton,
				vm => vm.Id);
		this
			.BindCommand(
				ViewModel,
				vm => vm.RemoveTemplateElementCommand,
				v => v.UsunButton,
				vm => vm.Id);

		this.OneWayBind(ViewModel, vm => vm.Scale, v => v.SkalaWartosc.Content);
		this.Bind(ViewModel, vm => vm.Content, v => v.TextValue.Text);
	}
}
#endregion
