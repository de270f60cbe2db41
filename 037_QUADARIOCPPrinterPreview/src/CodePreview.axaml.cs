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
        InitializeComponent();
        // Only the designer gets a sample view model; an existing one is kept, and the ZPL snippet
        // gives the preview something to render.
        if (Design.IsDesignMode)
        {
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
        // DisposeWith(obj).
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable obj)
    {
        ImageBinding(obj);
        DesityBindings(obj);
        WidthAndHeightBinding(obj);
        ProvidersBindings(obj);
        ProgressPanelBindings(obj);

        
        // The XAML binds the "ZPL only" notice and ErrorsNotVisible to the negation of
        // ViewPanel.IsVisible, so this one flag switches between the preview and the notice.
        this.Bind(ViewModel, vm => vm.IsVisible, v=> v.ViewPanel.IsVisible) 
            .DisposeWith(obj);
        this.Bind(ViewModel, vm => vm.ImageSize, v=>v.SizeOfImage.Content) 
            .DisposeWith(obj);
        
        // Messages also feeds ErrorsNotVisible; only one of the two lists is shown at a time.
        this.OneWayBind(ViewModel,vm=>vm.Messages, v=>v.Errors.ItemsSource)
            .DisposeWith(obj);
        
        // Invalid code hides just the image, keeping the size and error rows visible.
        this.OneWayBind(ViewModel,vm=>vm.IsCodeValid, v=>v.ImageBorder.IsVisible)
            .DisposeWith(obj);
        
        this.OneWayBind(ViewModel,vm=>vm.Messages, v=>v.ErrorsNotVisible.ItemsSource)
            .DisposeWith(obj);
    }

    private void ProgressPanelBindings(CompositeDisposable obj)
    {
        this.Bind(ViewModel, vm => vm.Progression, v => v.Progression.Value)
            .DisposeWith(obj);
        this.Bind(ViewModel, vm => vm.IsLoading, v => v.Progression.IsVisible)
            .DisposeWith(obj);
        this.OneWayBind(ViewModel, vm => vm.ProgressionMaximum, v => v.Progression.Maximum)
            .DisposeWith(obj);
        this.OneWayBind(ViewModel, vm => vm.ProgressionMinimum, v => v.Progression.Minimum)
            .DisposeWith(obj);
    }

    private void ProvidersBindings(CompositeDisposable obj)
    {
        this.OneWayBind(ViewModel, vm => vm.ProvidersOptions, v => v.Providers.ItemsSource)
            .DisposeWith(obj);
        this.Bind(ViewModel, vm => vm.SelectedProviderOption, v => v.Providers.SelectedItem)
            .DisposeWith(obj);
    }

    private void WidthAndHeightBinding(CompositeDisposable obj)
    {
        this.OneWayBind(ViewModel, vm => vm.WidthAndHeightOptions, v => v.WidthAndHeight.ItemsSource)
            .DisposeWith(obj);
        this.Bind(ViewModel, vm => vm.WidthAndHeight, v => v.WidthAndHeight.SelectedItem)
            .DisposeWith(obj);
    }

    private void ImageBinding(CompositeDisposable obj)
    {
        this.OneWayBind(ViewModel, vm => vm.ImageFromBinding, v => v.Image.Source)
            .DisposeWith(obj);
        this.OneWayBind(ViewModel, vm => vm.ImageWidth, v => v.Image.Width)
            .DisposeWith(obj);
        this.OneWayBind(ViewModel, vm => vm.ImageHeight, v => v.Image.Height)
            .DisposeWith(obj);
        this.OneWayBind(ViewModel, vm => vm.Stretch, v => v.Image.Stretch)
            .DisposeWith(obj);
    }

    private void DesityBindings(CompositeDisposable obj)
    {
        this.OneWayBind(ViewModel, vm => vm.DensityOptions, v => v.Density.ItemsSource)
            .DisposeWith(obj);
        this.Bind(ViewModel, vm => vm.Density, v => v.Density.SelectedItem)
            .DisposeWith(obj);
    }
}
