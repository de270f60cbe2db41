using System;
using Avalonia;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.Properties;

/// <summary>
/// Zakres licznikowy.
/// </summary>
public partial class InputRangeProperty : ReactiveUserControl<InputRangePropertyViewModel>
{
    #region Constructors (1)

    /// <summary>
    /// Konstruktor bezparametryczny.
    /// </summary>
    public InputRangeProperty()
    {
        // The markup switches the language and editor classes from IsInLanguageMode by reflection
        // binding.
        InitializeComponent();

        this.WhenActivated(HandleActivation);
    }

    #endregion Constructors

    #region Methods (2)

    // Private Methods (1) 

    /// <summary>
    /// Bindowanie przy otwarciu okna.
    /// </summary>
    private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // The view model builds its value list and ClearStartAndStop on its own activation, after
        // the template's bindings read them; announcing them again lets the list show the value
        // and the clear button get its command.
        ViewModel?.RaisePropertyChanged(nameof(InputRangePropertyViewModel.Value));
        ViewModel?.RaisePropertyChanged(nameof(InputRangePropertyViewModel.ClearStartAndStop));
    }

    // Private Methods (1) 

    /// <summary>
    /// Warunki konwersji.
    /// </summary>
    private Decimal? ConversionHint(int arg)
    {
        // A failed parse leaves value at zero, so this returns zero rather than null.
        Decimal.TryParse(arg.ToString(), out Decimal value);
        return value;
    }

    
    #endregion Methods
}
