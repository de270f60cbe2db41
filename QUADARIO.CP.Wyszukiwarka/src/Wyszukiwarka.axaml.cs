/*
 * Avalonia view that takes its view model from the Splat locator, or creates one, and while active
 * binds the Search text box to the view model's Search property in both directions.
 */
using ReactiveUI.Avalonia;
using QUADARIO.CP.Wyszukiwarka;
using ReactiveUI;
using Splat;
using System.Reactive.Disposables;

namespace QUADARIO.CP.Wyszukiwarka
{
    public partial class Wyszukiwarka : ReactiveUserControl<WyszukiwarkaViewModel>
    {
        public Wyszukiwarka() 
        {
            if (Avalonia.Controls.Design.IsDesignMode)
            {
                Avalonia.Controls.Design.SetDataContext(this, new WyszukiwarkaViewModel());
            }
            InitializeComponent();

            // The ??= keeps any view model already assigned, and a new one is built only when the
            // locator returns none.
            ViewModel ??= Locator.Current.GetService<WyszukiwarkaViewModel>() ?? new WyszukiwarkaViewModel();

            this.WhenActivated(disposables =>
            {
                this.Bind(ViewModel, vm => vm.Search, view => view.Search.Text).DisposeWith(disposables);
            });
        }

      
    }
}
