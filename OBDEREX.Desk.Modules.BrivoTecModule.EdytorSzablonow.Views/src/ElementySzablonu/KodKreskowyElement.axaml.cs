/*
 * Hosts the editing panel for one template element: the constructor obtains a view model, and each
 * activation wires its properties to the named controls in the markup. Editable fields use two-way
 * bindings. Several values are also mirrored one-way into read-only labels, so edits show up there
 * through the view model. Numeric properties go through helper converters because the numeric
 * editors hold decimals.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ReactiveUI.Avalonia;
using Avalonia.Threading;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using ReactiveUI;
using Splat;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.ElementySzablonu;

public partial class KodKreskowyElement : ReactiveUserControl<KodKreskowyElementViewModel>
{
    public KodKreskowyElement()
    {
        this.InitializeComponent();

        // In the designer the view model is constructed directly; at runtime it comes from Splat's
        // Locator. With the null-forgiving operator, a missing registration leaves ViewModel null
        // rather than throwing here.
        if (Design.IsDesignMode)
        {
            ViewModel ??= new KodKreskowyElementViewModel();
        }
        else
        {
            ViewModel ??= Locator.Current.GetService<KodKreskowyElementViewModel>()!;
        }

        // Bindings are created on each activation and disposed through disposables on deactivation, so
        // re-attaching the view does not stack duplicate bindings.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        // The list of rotations is only read from the view model, while the chosen rotation is
        // bound two-way below.
        this.OneWayBind(ViewModel, vm => vm.DostepneRotacje, v => v.Rotation.ItemsSource)
            .DisposeWith(disposables);

        this.Bind(ViewModel, vm => vm.WybranaRotacja, v => v.Rotation.Wartosc)
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.Content, v => v.Content.Text)
            .DisposeWith(disposables);

        this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Typ.Content)
            .DisposeWith(disposables);
        // FragmentName feeds both the editable text box and the Nazwa label. Typing updates the
        // view model, which then refreshes the label; Description and Opis follow the same
        // pattern.
        this.Bind(ViewModel, vm => vm.FragmentName, v => v.FragmentName.Text)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.Nazwa.Content)
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.Description, v => v.Opis.Content)
            .DisposeWith(disposables);

        // The int property is shown as a decimal and converted back on edit, so a StartPositionX
        // of 12 appears as 12.
        this.Bind(ViewModel, vm => vm.StartPositionX, v => v.StartPositionX.Wartosc,
                NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.StartPositionX, v => v.PositionX.Content)
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.StartPositionY, v => v.StartPositionY.Wartosc,
                NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.StartPositionY, v => v.PositionY.Content)
            .DisposeWith(disposables);

        // Double properties use the double/decimal converter pair instead.
        this.Bind(ViewModel, vm => vm.BarHeight, v => v.BarHeight.Wartosc,
                NumericFunctionHelper.DoubleToDecimal, NumericFunctionHelper.DecimalToDouble)
            .DisposeWith(disposables);
        // Scale has no converter, so its view model type must already match the editor's value
        // type.
        this.Bind(ViewModel, vm => vm.Scale, v => v.Scale.Wartosc)
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.NarrowBarWidth, v => v.NarrowBarWidth.Wartosc,
                NumericFunctionHelper.DoubleToDecimal, NumericFunctionHelper.DecimalToDouble)
            .DisposeWith(disposables);
    }
}
