/*
 * Connects the template creator screen to its TemplateCreatorViewModel through ReactiveUI. The
 * constructor loads the markup and registers HandleActivation, which runs on each activation. It
 * creates two-way bindings for editable values, one-way bindings for read-only texts, lists and
 * visibility, and command bindings for the add, save and read buttons. Every binding is added to
 * the activation's CompositeDisposable, so all of them are released on deactivation. After
 * binding, the handler fills the element-type and template-type pickers from helper lists.
 */
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;

public partial class TemplateCreatorView : ReactiveRoutableUserControlBase<TemplateCreatorViewModel>
{
    public TemplateCreatorView()
    {
        // Only the designer previewer gets a view model created here; at runtime this constructor
        // leaves ViewModel unset.
        if (Design.IsDesignMode)
        {
            ViewModel = new TemplateCreatorViewModel();
        }

        InitializeComponent();
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        this.Bind(ViewModel, vm => vm.ElementType, v => v.TypyKontrolek.SelectedItem)
            .DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.ContentReplacements, v => v.ContentReplacements.ItemsSource)
            .DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.TemplateElements, v => v.TemplateElements.ItemsSource)
            .DisposeWith(disposables);

        // The numeric control's Value is decimal while the view model holds an int, so
        // IntToDecimal converts toward the control and DecimalToInt converts user edits back.
        this.Bind(ViewModel, vm => vm.DesignHeight, v => v.DesignHeight.Value,
            NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt).DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.DesignHeight, v => v.DesignHeightValue.Text).DisposeWith(disposables);

        this.Bind(ViewModel, vm => vm.DesignWidth, v => v.DesignWidth.Value,
            NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt).DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.DesignWidth, v => v.DesignWidthValue.Text).DisposeWith(disposables);

        this.Bind(ViewModel, vm => vm.IsContentTabAvailable, v => v.VisiblitySettings.IsEnabled).DisposeWith(disposables);

        this.Bind(ViewModel, vm => vm.TemplateType, v => v.TemplateType.Wartosc).DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.TemplateType, v => v.TemplateTypeValue.Text).DisposeWith(disposables);

        this.Bind(ViewModel, vm => vm.TemplateElements.Count, v => v.Count.Content).DisposeWith(disposables);

        this.Bind(ViewModel, vm => vm.CanSaveTemplate, v => v.SaveTemplateButton.IsEnabled).DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.ShowWarning, v => v.Warning.IsVisible).DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.TemplateName, v => v.TemplateNameValue.Text).DisposeWith(disposables);


        this.BindCommand(ViewModel, vm => vm.AddTemplateElementCommand, v => v.AddElementButton).DisposeWith(disposables);

        this.BindCommand(ViewModel, vm => vm.SaveTemplateCommand, v => v.SaveTemplateButton).DisposeWith(disposables);

        this.BindCommand(ViewModel, vm => vm.ReadTemplateCommand, v => v.ReadTemplateButton).DisposeWith(disposables);


        this.OneWayBind(ViewModel, vm => vm.ValidationErrors, v => v.ErrorValues.Text).DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.ValidationTitle, v => v.ValidationTitle.Text).DisposeWith(disposables);

        TypyKontrolek.ItemsSource = TemplateElementHelper.Elements;
        // Style priority ranks below local values and bindings, so index 0 serves only as a
        // default until the SelectedItem binding to ElementType supplies a value.
        TypyKontrolek.SetValue(SelectingItemsControl.SelectedIndexProperty, 0, BindingPriority.Style);

        // This list is assigned again on every activation, like the element-type list above.
        TemplateType.ItemsSource = ContentReplacementsHelper.GetTemplateTypes();
    }
}
