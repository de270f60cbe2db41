/*
 * Code-behind for a ReactiveUI Avalonia control that previews label code as an image. It links
 * view-model properties to named XAML controls: the image and its size, the density, size and
 * provider pickers, the progress bar and the message lists. The constructor loads the XAML, seeds
 * sample code when shown in the designer, then registers HandleActivation. On each activation the
 * helper methods add bindings one area at a time. Two-way Bind is used where the user picks or
 * changes a value, and OneWayBind is used for option lists and computed values.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using QUADARIO.CP.PrinterPreview.Models;
using ReactiveUI;

namespace QUADARIO.CP.PrinterPreview;

public partial class CodePreview : ReactiveUserControl<CodePreviewViewModel>
{
    public CodePreview()
    {
        // Must run before any binding, because it fills the named control fields that the bindings
        // read.
        InitializeComponent();
        if (Design.IsDesignMode)
        {
            // ??= keeps a view model the designer has already set and creates one only when there
            // is none, so the sample code always has a target.
            ViewModel ??= new CodePreviewViewModel();
            ViewModel.ZplCode = """
                                ^XA
                                ^FO100,100^BY3
                                ^BCN,72,Y,Y,Y,N
                                ^FD123456^FS
                                ^XZ
                                """;
        }
        // Bindings are created on each activation and released through the passed
        // CompositeDisposable on deactivation, so every binding added here must call
        // DisposeWith(disposables).
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        ImageBinding(disposables);
        DesityBindings(disposables);
        WidthAndHeightBinding(disposables);
        ProvidersBindings(disposables);
        ProgressPanelBindings(disposables);

        
        // Two-way, so a visibility change made on ViewPanel is also written back into IsVisible.
        this.Bind(ViewModel, vm => vm.IsVisible, v=> v.ViewPanel.IsVisible) 
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.ImageSize, v=>v.SizeOfImage.Content) 
            .DisposeWith(disposables);
        
        // The same Messages collection feeds both Errors and ErrorsNotVisible further down.
        this.OneWayBind(ViewModel,vm=>vm.Messages, v=>v.Errors.ItemsSource)
            .DisposeWith(disposables);
        
        // ImageBorder is shown only while IsCodeValid is true.
        this.OneWayBind(ViewModel,vm=>vm.IsCodeValid, v=>v.ImageBorder.IsVisible)
            .DisposeWith(disposables);
        
        this.OneWayBind(ViewModel,vm=>vm.Messages, v=>v.ErrorsNotVisible.ItemsSource)
            .DisposeWith(disposables);
    }

    private void ProgressPanelBindings(CompositeDisposable disposables)
    {
        this.Bind(ViewModel, vm => vm.Progression, v => v.Progression.Value)
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.IsLoading, v => v.Progression.IsVisible)
            .DisposeWith(disposables);
        // Minimum and Maximum are one-way, so only the view model sets the bar's range, while
        // Value stays two-way.
        this.OneWayBind(ViewModel, vm => vm.ProgressionMaximum, v => v.Progression.Maximum)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.ProgressionMinimum, v => v.Progression.Minimum)
            .DisposeWith(disposables);
    }

    private void ProvidersBindings(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, vm => vm.ProvidersOptions, v => v.Providers.ItemsSource)
            .DisposeWith(disposables);
        // A two-way selection lets a pick in the ComboBox update the view model and a view-model
        // change move the ComboBox.
        this.Bind(ViewModel, vm => vm.SelectedProviderOption, v => v.Providers.SelectedItem)
            .DisposeWith(disposables);
    }

    private void WidthAndHeightBinding(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, vm => vm.WidthAndHeightOptions, v => v.WidthAndHeight.ItemsSource)
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.WidthAndHeight, v => v.WidthAndHeight.SelectedItem)
            .DisposeWith(disposables);
    }

    private void ImageBinding(CompositeDisposable disposables)
    {
        // All image properties are one-way, because the Image control only displays what the view
        // model produces.
        this.OneWayBind(ViewModel, vm => vm.ImageFromBinding, v => v.Image.Source)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.ImageWidth, v => v.Image.Width)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.ImageHeight, v => v.Image.Height)
            .DisposeWith(disposables);
        this.OneWayBind(ViewModel, vm => vm.Stretch, v => v.Image.Stretch)
            .DisposeWith(disposables);
    }

    private void DesityBindings(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, vm => vm.DensityOptions, v => v.Density.ItemsSource)
            .DisposeWith(disposables);
        this.Bind(ViewModel, vm => vm.Density, v => v.Density.SelectedItem)
            .DisposeWith(disposables);
    }
}
