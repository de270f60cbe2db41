/*
 * Defines the view for a line element in the template editor and connects its controls to a
 * LineElementViewModel. When the view activates, it binds labels one way, binds editable fields
 * both ways, converts numeric fields with NumericFunctionHelper, and attaches the copy and remove
 * commands to their buttons.
 */
using System;
using System.CodeDom.Compiler;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.TemplateElements;

public partial class LineElement : ReactiveUserControl<LineElementViewModel>
{
    public LineElement()
    {
        // In the designer, a fresh view model is created so the preview has a ViewModel to bind
        // to.
        if (Design.IsDesignMode)
        {
            ViewModel = new LineElementViewModel();
        }

        InitializeComponent();
        // HandleActivation runs on activation, after InitializeComponent has created the named
        // controls it binds to.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
    {
		this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Type.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionX, v => v.PositionInfoX.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionY, v => v.PositionInfoY.Content);

        this.Bind(ViewModel, vm => vm.FragmentName, v => v.Name.Text);
        // The same name is edited in the text box and mirrored in the header label through the
        // view model.
        this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.TemplateElementName.Content);
        this.OneWayBind(ViewModel, vm => vm.Description, v => v.ExpanderData.Content);
        this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);

        // The first converter maps the view model value to the control's Value, and the second
        // maps it back.
        this.Bind(ViewModel, vm => vm.StartPositionX, v => v.StartPositionX.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);

        this.Bind(ViewModel, vm => vm.StartPositionY, v => v.StartPositionY.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        
        this.Bind(ViewModel, vm => vm.EndingPositionX, v => v.EndingPositionX.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        
        this.Bind(ViewModel, vm => vm.EndingPositionY, v => v.EndingPositionY.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        
        this.Bind(ViewModel, vm => vm.LineThickness, v => v.LineThickness.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);

        this.Bind(ViewModel, vm => vm.Horizontal, v => v.Horizontal.IsChecked);
		
        // Each command gets the view's Id as its parameter.
        this.BindCommand(ViewModel, vm => vm.CopyTemplateElementCommand, v => v.KopiujButton, v => v.Id);
        this.BindCommand(ViewModel, vm => vm.RemoveTemplateElementCommand, v => v.UsunButton, v => v.Id);
    }
}
