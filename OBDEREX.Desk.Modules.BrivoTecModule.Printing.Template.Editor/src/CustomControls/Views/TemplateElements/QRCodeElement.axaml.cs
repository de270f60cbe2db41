/*
 * Avalonia view for a QR code template element that ties its controls to a QRCodeElementViewModel
 * once activated. It fills a model picker from the static IQRCodeTemplateObject.QRModels list.
 * Editable fields get two-way bindings, while labels show the same values through one-way
 * bindings. Copy and remove buttons pass the element's Id to view-model commands.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using ReactiveUI;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.TemplateElements;

public partial class QRCodeElement : ReactiveUserControl<QRCodeElementViewModel>
{
    public QRCodeElement()
    {
        // In the designer no view model is supplied, so one is created before the controls are
        // built to give the preview data.
        if (Design.IsDesignMode)
        {
            ViewModel = new QRCodeElementViewModel();
        }
        
        InitializeComponent();
        
        // HandleActivation runs on each activation, which is when the bindings are made.
        this.WhenActivated(HandleActivation);
    }
    
    private void HandleActivation(CompositeDisposable disposables)
    {
        // The items are set before SelectedItem is bound so the bound Model has entries to be
        // matched against.
        QRModel.ItemsSource = IQRCodeTemplateObject.QRModels;
        
        this.Bind(ViewModel, vm => vm.Model, v => v.QRModel.SelectedItem);
        // Runs after the two-way binding, so the second QRModels entry is written back to the view
        // model's Model only when no model has been chosen yet.
        if (ViewModel?.Model == null)
        {
            QRModel.SelectedIndex = 1;
        }
        
        this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Type.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionX, v => v.PositionInfoX.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionY, v => v.PositionInfoY.Content);
        this.Bind(ViewModel, vm => vm.FragmentName, v => v.Name.Text);
        this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.TemplateElementName.Content);
        this.OneWayBind(ViewModel, vm => vm.Description, v => v.ExpanderData.Content);
        this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);
        // The position fields hold decimal values, so the helpers convert the view model's int
        // positions both ways.
        this.Bind(ViewModel, vm => vm.StartPositionX, v => v.StartPositionX.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.StartPositionY, v => v.StartPositionY.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        // Scale is bound without a converter, so its type is used as the control gives it.
        this.Bind(ViewModel, vm => vm.Scale, v => v.Skala.Value);
        this.OneWayBind(ViewModel, vm => vm.Scale, v => v.SkalaWartosc.Content);
        this.Bind(ViewModel, vm => vm.Content, v => v.TextValue.Text);
        
        // Both buttons pass the view model's Id as the command parameter.
        this.BindCommand(ViewModel, vm => vm.CopyTemplateElementCommand, v=> v.KopiujButton, x => x.Id);
        this.BindCommand(ViewModel, vm => vm.RemoveTemplateElementCommand, v => v.UsunButton, x => x.Id);
    }
}
