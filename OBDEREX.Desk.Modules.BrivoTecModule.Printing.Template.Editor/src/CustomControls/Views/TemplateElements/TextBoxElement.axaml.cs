/*
 * Shows and edits one text element of a print template. The constructor supplies a sample view
 * model in the designer, loads the markup and defers all wiring to activation. On activation the
 * rotation and font-size lists are filled, then the view model's properties are bound to the
 * controls, partly two-way and partly as read-only labels. The copy and remove buttons run
 * view-model commands with this view's Id as parameter.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Chrome;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.TemplateElements;

/// <summary>
/// Okno edycji tekstu.
/// </summary>
public partial class TextBoxElement : ReactiveUserControl<TextBoxElementViewModel>
{
    #region Constructors (1)
    /// <summary>
    /// Konstruktor bezparametryczny.
    /// </summary>
    public TextBoxElement()
    {
        // The designer supplies no view model, so a fresh one gives the previewer something to
        // bind to.
        if (Design.IsDesignMode)
            ViewModel = new TextBoxElementViewModel();

        // This creates the named controls that HandleActivation fills and binds.
        InitializeComponent();

        this.WhenActivated(HandleActivation);
    }

    #endregion Constructors

    #region Methods (1)

    // Private Methods (1) 

    /// <summary>
    /// WhenActivated.
    /// </summary>
    /// <param name="disposables">Dyspozycja.</param>
    private void HandleActivation(CompositeDisposable disposables)
    {
        // The item lists are filled before the SelectedItem bindings below, so the current
        // rotation and font size have matching items to select.
        Rotation.ItemsSource = IRotatibleTemplateObject.Rotations;
        FontSize.ItemsSource = IFontSizeTemplateObject.FontSizes;

        #region Bindings (17)
        this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Type.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionX, v => v.PositionInfoX.Content);
        this.OneWayBind(ViewModel, vm => vm.StartPositionY, v => v.PositionInfoY.Content);
        // The view model holds int positions and the inputs hold decimals, so the helper converts
        // in each direction.
        this.Bind(ViewModel, vm => vm.StartPositionX, v => v.StartPositionX.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.StartPositionY, v => v.StartPositionY.Value, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.FontSize, v => v.FontSize.SelectedItem);
        this.Bind(ViewModel, vm => vm.Rotation, v => v.Rotation.SelectedItem);
        this.Bind(ViewModel, vm => vm.Content, v => v.TextValue.Text);
        this.Bind(ViewModel, vm => vm.IsBold, v => v.IsBold.IsChecked);
        this.Bind(ViewModel, vm => vm.IsMultiline, v => v.IsLineBreakable.IsChecked);
        this.Bind(ViewModel, vm => vm.IsReverse, v => v.IsReverse.IsChecked);
        this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);
        this.Bind(ViewModel, vm => vm.FragmentName, v => v.Name.Text);
        // The name edited in the Name field is echoed read-only in the element's header label.
        this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.TemplateElementName.Content);
        this.OneWayBind(ViewModel, vm => vm.Description, v => v.ExpanderData.Content);
        // Both buttons pass this view's Id to their commands, so the command knows which element
        // to copy or remove.
        this.BindCommand(ViewModel, vm => vm.CopyTemplateElementCommand, v => v.KopiujButton, v => v.Id);
        this.BindCommand(ViewModel, vm => vm.RemoveTemplateElementCommand, v => v.UsunButton, v => v.Id);

        #endregion Bindings
    }

    #endregion Methods
}
