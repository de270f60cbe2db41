/*
 * Edits one box element of a print template. Header labels show its type, start position, name and
 * description read-only. Input controls edit the name, description, start and end coordinates and
 * line thickness through two-way bindings. The integer coordinates and thickness pass through
 * converters because the numeric inputs hold decimals. Copy and remove buttons run view-model
 * commands, and all bindings are made in the activation handler after the XAML is loaded.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.TemplateElements;

using System.Reactive.Disposables;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using ReactiveUI;

public partial class BoxElement : ReactiveUserControl<BoxElementViewModel>
{
    public BoxElement()
    {
        // Only the designer previewer gets a default view model, so its bindings have data to
        // show.
        if (Design.IsDesignMode)
            ViewModel = new BoxElementViewModel();

        this.InitializeComponent();
        // The bindings need the named controls that InitializeComponent creates, so registration
        // comes after it.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Type.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionX,
                        v => v.PositionInfoX.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionY,
                        v => v.PositionInfoY.Content);
        // FragmentName feeds both the editable text box and the header label, so typing a name
        // updates the label too.
        this.Bind(ViewModel, vm => vm.FragmentName, v => v.Name.Text);
        this.OneWayBind(ViewModel, vm => vm.FragmentName,
                        v => v.TemplateElementName.Content);
        // Description likewise feeds both the expander content and the editable text box below.
        this.OneWayBind(ViewModel, vm => vm.Description,
                        v => v.ExpanderData.Content);
        this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);
        // IntToDecimal converts the view model value for the control, and DecimalToInt converts
        // the control's value back; the same pair serves all five numeric fields.
        this.Bind(ViewModel, vm => vm.StartPositionX, v => v.StartPositionX.Value,
                  NumericFunctionHelper.IntToDecimal,
                  NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.StartPositionY, v => v.StartPositionY.Value,
                  NumericFunctionHelper.IntToDecimal,
                  NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.EndingPositionX, v => v.EndingPositionX.Value,
                  NumericFunctionHelper.IntToDecimal,
                  NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.EndingPositionY, v => v.EndingPositionY.Value,
                  NumericFunctionHelper.IntToDecimal,
                  NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.LineThickness, v => v.LineThickness.Value,
                  NumericFunctionHelper.IntToDecimal,
                  NumericFunctionHelper.DecimalToInt);
        // The view's Id is passed as the command parameter for both the copy and the remove
        // button.
        this.BindCommand(ViewModel, vm => vm.CopyTemplateElementCommand, v => v.KopiujButton, v => v.Id);
        this.BindCommand(ViewModel, vm => vm.RemoveTemplateElementCommand, v => v.UsunButton, v => v.Id);
    }
}
