/*
 * Code-behind for a template element view that picks up its view model and, on each activation,
 * ties its editors and read-only labels to it. Text properties bind two-way to editors and one-way
 * to matching labels. Integer view-model properties pass through numeric converters to reach the
 * editors' decimal values.
 */
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using ReactiveUI;
using Splat;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Autofac.Core;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;

namespace Obderex.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.ElementySzablonu;

public partial class ProstokatElement : ReactiveUserControl<ProstokatElementViewModel>
{
    public ProstokatElement()
    {
        InitializeComponent();

        if (Avalonia.Controls.Design.IsDesignMode)
        {
            // The designer runs without the DI container, so a fresh view model is built directly;
            // ??= keeps any view model already assigned.
            ViewModel ??= new ProstokatElementViewModel();

        }
        else
        {
            // Here we get the view model managed by the DI container.
            ViewModel ??= Locator.Current.GetService<ProstokatElementViewModel>();
        }

        // Bindings are created in the activation callback, so they are made only once the control
        // is active.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        // The type is only displayed, so it has no two-way editor.
        this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Typ.Content);
        this.Bind(ViewModel, vm => vm.FragmentName, v => v.FragmentName.Text);
        this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.Nazwa.Content);
        this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);
        this.OneWayBind(ViewModel, vm => vm.Description, v => v.Opis.Content);
        // IntToDecimal turns the view model's int into the editor's decimal Wartosc, and
        // DecimalToInt converts edits back.
        this.Bind(ViewModel, vm => vm.StartPositionX, v =>
            v.StartPositionX.Wartosc, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        // The label mirrors the same StartPositionX value, so edits made in the editor show up
        // here too.
        this.OneWayBind(ViewModel, vm => vm.StartPositionX, v => v.PositionX.Content);
        this.Bind(ViewModel, vm => vm.StartPositionY, v => 
            v.StartPositionY.Wartosc, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        this.OneWayBind(ViewModel, vm => vm.StartPositionY, v => v.PositionY.Content);
        // The ending coordinates and line thickness have editors but no mirroring label.
        this.Bind(ViewModel, vm => vm.EndingPositionX, v =>
            v.EndingPositionX.Wartosc, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.EndingPositionY, v =>
            v.EndingPositionY.Wartosc, NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        this.Bind(ViewModel, vm => vm.LineThickness, v => v.LineThickness.Wartosc,
            NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);

    }
}
