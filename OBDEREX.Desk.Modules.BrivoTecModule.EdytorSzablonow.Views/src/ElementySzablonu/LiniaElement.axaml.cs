/*
 * Shows and edits a single line element of a template. The constructor attaches a view model, and
 * each activation links the view's fields to it. Editable inputs are bound both ways, while
 * read-only labels mirror the same values one way, so an edit in an input appears in its matching
 * label.
 */
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using ReactiveUI;
using Splat;
using System.Reactive.Disposables;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.ElementySzablonu
{
    public partial class LiniaElement : ReactiveUserControl<LiniaElementViewModel>
    {
        public LiniaElement()
        {
            InitializeComponent();

            // In design mode a plain instance is created instead of asking the service locator;
            // ??= leaves any view model already assigned untouched.
            if (Design.IsDesignMode)
            {
                ViewModel ??= new LiniaElementViewModel();
            }
            else
            {
                // The ! only silences the nullable warning: if no LiniaElementViewModel is
                // registered, ViewModel stays null.
                ViewModel ??= Locator.Current.GetService<LiniaElementViewModel>()!;
            }

            // The bindings are made in the activation callback, so they are set up each time the
            // control is activated, not at construction.
            this.WhenActivated(HandleActivation);
        }

        private void HandleActivation(CompositeDisposable disposables)
        {
            this.OneWayBind(ViewModel, vm => vm.FragmentType, v => v.Typ.Content);

            this.Bind(ViewModel, vm => vm.FragmentName, v => v.FragmentName.Text);
            this.OneWayBind(ViewModel, vm => vm.FragmentName, v => v.Nazwa.Content);

            this.Bind(ViewModel, vm => vm.Description, v => v.Description.Text);
            this.OneWayBind(ViewModel, vm => vm.Description, v => v.Opis.Content);

            // The view model holds positions as int while the Wartosc editor works in decimal, so
            // each two-way bind converts with IntToDecimal toward the view and DecimalToInt back.
            this.Bind(ViewModel, vm => vm.StartPositionX, v => v.StartPositionX.Wartosc,
                NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
            this.OneWayBind(ViewModel, vm => vm.StartPositionX, v => v.PositionX.Content);

            this.Bind(ViewModel, vm => vm.StartPositionY, v => v.StartPositionY.Wartosc,
                NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
            this.OneWayBind(ViewModel, vm => vm.StartPositionY, v => v.PositionY.Content);

            // The ending positions and the line thickness have editors only, with no read-only
            // label bound to them.
            this.Bind(ViewModel, vm => vm.EndingPositionX, v => v.EndingPositionX.Wartosc,
                NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
            this.Bind(ViewModel, vm => vm.EndingPositionY, v => v.EndingPositionY.Wartosc,
                NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);

            this.Bind(ViewModel, vm => vm.LineThickness, v => v.LineThickness.Wartosc,
                NumericFunctionHelper.IntToDecimal, NumericFunctionHelper.DecimalToInt);
        }
    }
}
