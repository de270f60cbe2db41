/*
 * Renders a live label preview for ZPL code typed by the user. On activation, HandleActivation
 * fills the option lists (densities, 225 label sizes and enabled providers) and wires reactive
 * pipelines. One pipeline checks the code with the parser and fills Messages and IsCodeValid.
 * Another sets IsVisible by the ^XA…^XZ wrapper. The main one throttles changes of code, density,
 * size and provider, substitutes placeholders, asks the selected provider for image bytes and
 * turns them into a Bitmap. Progress steps go through ThreadProgression, are copied to Progression
 * on the UI thread and drive IsLoading, and all subscriptions end when the view deactivates.
 */
using Avalonia.Media.Imaging;
using BinaryKits.Zpl.Viewer;
using DynamicData;
using DynamicData.Binding;
using QUADARIO.CP.Abstraction;
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.CP.PrinterPreview.Models;
using QUADARIO.CP.PrinterPreview.Parsers;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using Splat;
using OBDEREX.Desk.Models.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Media;
using SkiaSharp;
using BinaryKits.Zpl.Label;
using OBDEREX.Desk.Common.Settings;

namespace QUADARIO.CP.PrinterPreview;

public class CodePreviewViewModel : ReactiveObject, IActivatableViewModel
{
	private string _zplCode = string.Empty;
	private Bitmap _imageFromBinding;
	private double _imageWidth;
	private double _imageHeight;
	private DensityToDpi _density;
	private WidthAndHeightWithMiara _widthAndHeight;
	private ReactiveKeyValueString _selectedProviderOption;
	private IZplProvider _selectedProvider;
	private double _progression;
	/// <summary>
	/// Shown until a label size with positive inches is selected, after which the WidthAndHeight
	/// subscription rewrites it.
	/// </summary>
	private string _imageSize = "0x0";
	private Stretch _stretch = Stretch.Uniform;
	private double _threadProgression;
	private double _progressionMinimum;
	private double _progressionMaximum = 100;
    private string _displayText;
    private bool _isVisible = true;
    private bool _isLoading ;
    private bool _isCodeValid = true;
    private IMessageGroupClient _messageGroupClient;


    public string ZplCode
	{
		get => _zplCode;
		set => this.RaiseAndSetIfChanged(ref _zplCode, value);
	}

    public Bitmap ImageFromBinding
    {
	    get => _imageFromBinding;
	    set => this.RaiseAndSetIfChanged(ref _imageFromBinding, value);
    }
    public double ImageWidth
    {
	    get => _imageWidth;
	    set => this.RaiseAndSetIfChanged(ref _imageWidth, value);
    }

    public double ImageHeight
    {
	    get => _imageHeight;
	    set => this.RaiseAndSetIfChanged(ref _imageHeight, value);
    }

    public string ImageSize
    {
	    get => _imageSize;
	    set => this.RaiseAndSetIfChanged(ref _imageSize, value);
    }
    public DensityToDpi Density
    {
	    get => _density;
	    set => this.RaiseAndSetIfChanged(ref _density, value);
    }

    public WidthAndHeightWithMiara WidthAndHeight
    {
		get => _widthAndHeight;
		set => this.RaiseAndSetIfChanged(ref _widthAndHeight, value);
	}

    public Stretch Stretch
    {
	    get => _stretch;
	    set => this.RaiseAndSetIfChanged(ref _stretch, value);
    }

    public ReactiveKeyValueString SelectedProviderOption
    {
	    get => _selectedProviderOption;
	    set => this.RaiseAndSetIfChanged(ref _selectedProviderOption, value);
    }

    /// <summary>
    /// Private and set only from SelectedProviderOption by matching Id; a key with no matching
    /// provider leaves it null, which the render pipeline's filter then rejects.
    /// </summary>
    private IZplProvider SelectedProvider
    {
	    get => _selectedProvider;
	    set => this.RaiseAndSetIfChanged( ref _selectedProvider ,value );
    }

    public double Progression
    {
	    get => _progression;
	    set => this.RaiseAndSetIfChanged(ref _progression, value);
    }

    public bool IsLoading { get => _isLoading; set => this.RaiseAndSetIfChanged(ref _isLoading, value); }
    /// <summary>
    /// Written from pipeline steps that may run off the UI thread; its changes are copied into
    /// Progression on the main scheduler, so bind the view to Progression, not to this.
    /// </summary>
    private double ThreadProgression
    {
	    get => _threadProgression;
	    set => this.RaiseAndSetIfChanged(ref _threadProgression, value);
    }

    public double ProgressionMaximum
    {
	    get => _progressionMaximum;
	    set => this.RaiseAndSetIfChanged(ref _progressionMaximum, value);
    }

    public double ProgressionMinimum
    {
	    get => _progressionMinimum;
	    set => this.RaiseAndSetIfChanged(ref _progressionMinimum, value);
    }

    public bool IsVisible
    {
	    get => _isVisible;
	    set => this.RaiseAndSetIfChanged(ref _isVisible, value);
    }

    public string DisplayText
    {
	    get => _displayText;
	    set => this.RaiseAndSetIfChanged(ref _displayText, value);
    }

    
    public bool IsCodeValid
    {
	    get => _isCodeValid;
	    set => this.RaiseAndSetIfChanged(ref _isCodeValid, value);
    }


    public ObservableCollectionExtended<DensityToDpi> DensityOptions { get; set; }

	public ObservableCollectionExtended<WidthAndHeightWithMiara> WidthAndHeightOptions { get; set; }

    public ObservableCollectionExtended<ReactiveKeyValueString > ProvidersOptions { get; set; }

    public ObservableCollectionExtended<string> Messages { get; set; }

    private List<IZplProvider> Providers { get; }

    private ILogger Logger { get; set; }

    public ViewModelActivator Activator { get; }= new();

    private IZplEplParser _parser;
    /// <summary>
    /// Resolved lazily from Splat by the concrete ZplEplParser type, not the interface, on first
    /// use.
    /// </summary>
    private IZplEplParser Parser => _parser??=Locator.Current.GetService<ZplEplParser>();
    
    public IMessageGroupClient MessageGroupClient => _messageGroupClient??= Locator.Current.GetService<IMessageGroupClient>();

    /// <summary>
    /// Providers are resolved once per view model, sorted by DisplayOrder and kept only if
    /// IsEnabled() returns true; the pipelines are registered per activation through WhenActivated.
    /// </summary>
    public CodePreviewViewModel()
    {
        
        Providers = Locator.Current.GetServices<IZplProvider>()
            .OrderBy(z => z.DisplayOrder)
            .Where(x => x.IsEnabled())
            .ToList()??new List<IZplProvider>();
        Logger = Locator.Current.GetService<ILogger>();
        
        this.WhenActivated(HandleActivation);
    }

	public void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // The collections are recreated on each activation; since they are plain auto-properties,
        // the RaisePropertyChanged calls below are what make bound views pick up the new
        // instances.
        WidthAndHeightOptions = new ObservableCollectionExtended<WidthAndHeightWithMiara>();
        DensityOptions = new ObservableCollectionExtended<DensityToDpi>();
        ProvidersOptions = new ObservableCollectionExtended<ReactiveKeyValueString>();
        SelectedProvider = Providers.FirstOrDefault();

		DesityProvider = Locator.Current.GetService<IDensityProvider>();
        DensityOptions.AddRange(DesityProvider?.GetDensityOptions() ?? new List<DensityToDpi>());
        // Falls back to the first listed density when no provider is registered or it has no
        // default.
        Density = DesityProvider?.DefaultDensity ?? DensityOptions.FirstOrDefault();

        ProvidersOptions = new ObservableCollectionExtended<ReactiveKeyValueString>(Providers.Select(x => new ReactiveKeyValueString(x.Id, $"{x.Name} {x.Description}")));
        SelectedProviderOption = ProvidersOptions.FirstOrDefault();

        Messages = new ObservableCollectionExtended<string>();
        this.RaisePropertyChanged(nameof(WidthAndHeightOptions));
        this.RaisePropertyChanged(nameof(DensityOptions));
        this.RaisePropertyChanged(nameof(ProvidersOptions));
        this.RaisePropertyChanged(nameof(Messages));
        
        // WhenAnyValue emits the current, just created empty collection at once, so on each
        // activation this fills the 225 sizes and selects 3x2 inches as the default when that size
        // is present.
        this.WhenAnyValue(x => x.WidthAndHeightOptions)
            .Where(x => (x?.Any()??false)==false)
            .Select(x =>ReturnMiary())
            .Subscribe(x =>
            {
                WidthAndHeightOptions.AddRange(x);
                var w=WidthAndHeightOptions.FirstOrDefault(y=>y.Width.Inches==3 && y.Height.Inches==2);
                if(w is not null) WidthAndHeight = w;
            }).DisposeWith(disposables);



        // IsLoading follows Progression: true only strictly between 0 and 100.
        this.WhenAnyValue(x =>x.Progression)
            .Select(x => x is > 0 and < 100)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
	            IsLoading = x;
            }).DisposeWith(disposables);

        // Maps the chosen option back to its provider by Id.
        this.WhenAnyValue(x => x.SelectedProviderOption)
	        .Where(x=>x is not null)
	        .Select(x=>x.Key)
	        .Subscribe(x=>
	        {
		        SelectedProvider= Providers.FirstOrDefault(y=>y.Id==x);
	        }).DisposeWith(disposables);
        


        // Only sizes with both dimensions positive reach the image properties; ImageSize reports
        // the size in millimetres, pixels and the size's own text form.
        this.WhenAnyValue(x => x.WidthAndHeight)
	        .Where(x => x is not null && x.Width is not null && x.Height is not null && x.Width.Inches > 0 && x.Height.Inches > 0)
	        .Subscribe(x =>
            {
	            ImageWidth = x?.Width.Pixels ?? 0;
	            ImageHeight = x?.Height.Pixels ?? 0;
                ImageSize = $"{x?.Width.Milimeters}x{x?.Height.Milimeters} mm or {ImageWidth}x{ImageHeight} pixels or {x} inch";

            }).DisposeWith(disposables);
        
        // Marshals progress written inside the render pipeline onto the UI thread.
        this.WhenPropertyChanged(x => x.ThreadProgression)
	        .ObserveOn(RxApp.MainThreadScheduler)
	        .Subscribe(x =>
	        {
		        Progression = x.Value;
	        }).DisposeWith(disposables);

              // Waits one second after the last edit before deciding visibility; empty code leaves
              // IsVisible unchanged, while non-empty code without the ^XA start and ^XZ end hides
              // the preview and sets the notice text.
              this.WhenAnyValue(x => x.ZplCode)
            .Throttle(TimeSpan.FromSeconds(1))
            .Where(x=>!string.IsNullOrEmpty(x))
			.Select(x => x.Trim().StartsWith("^XA") && x.Trim().EndsWith("^XZ"))
			.ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(x =>
            {
                IsVisible = x;
                DisplayText = "Podgląd dostępny tylko w języku zpl";
            }).DisposeWith(disposables);

            // Concat waits for each parse to finish before taking the next, so results arrive in
            // edit order; Item1 true means the code parsed, otherwise Item2 pairs line keys with
            // error texts shown in Messages.
            this.WhenAnyValue(x => x.ZplCode)
	            .Select(x => Parser?.ParseWithErrorLines(x))
	            .Concat()
	            .Subscribe(x =>
	            {
		            Messages.Clear();
		            if (x is null) return;
		            if (x.Item1)
		            {
			            IsCodeValid = true;
			            Messages.Clear();
			            return;
		            }

		            IsCodeValid = false;
		            Messages.AddRange(x.Item2.Select(a => $"Error: Line:{a.Key} - {a.Value}"));

	            }).DisposeWith(disposables);
        
        // Progress is set to 0 on every change and to 10 once the input passes the filter. The
        // throttle length is read from the provider selected when the pipeline is built,
        // defaulting to 1500 ms. IsCodeValid is checked after the throttle, and Concat renders one
        // request at a time in order. Empty or null byte results and undecodable images are
        // dropped without changing the shown bitmap.
        this.WhenAnyValue
	            (x => x.ZplCode, x => x.Density, x => x.WidthAndHeight, x=>x.SelectedProvider)
	            .Do(x=>ThreadProgression=0)
	            .Where(x => !string.IsNullOrEmpty(x.Item1.Trim()) && x.Item1.Trim().StartsWith("^XA") && x.Item1.Trim().EndsWith("^XZ")
		                    && x.Item2 is not null && x.Item3 is not null && x.Item4 is not null)
	            .Do(x=>ThreadProgression=10)
	            .Throttle(TimeSpan.FromMilliseconds(SelectedProvider?.Throttle??1500))
	            .Where(x=>IsCodeValid)
	            .Do(x=>ThreadProgression=30)
                .Select(x => Observable.FromAsync(() => LabelClient(x.Item1, x.Item2, x.Item3, x.Item4)))
                .Concat()
                .Where(x=>x is not null && x.Length > 0)
                .Do(x=>ThreadProgression=50)
				.Select(LoadFromBytes)
                .Where(x => x is not null)
                .Do(x=>ThreadProgression=90)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(bitmap =>
				{
					// The previous bitmap is disposed before the new one is assigned, so the view
					// model owns every bitmap it places in ImageFromBinding.
					ImageFromBinding?.Dispose();
					ImageFromBinding = bitmap;
                    ThreadProgression=100;
                }, exception =>
                {
	                // An error ends this subscription under Rx rules, so no further previews
	                // render until the view is activated again.
	                ThreadProgression = 0;
                    MessageGroupClient?.SendError("Error while loading image", exception.Message);
                    Logger?.Write($"Error while loading image {exception}", LogLevel.Error);
                }, () =>
                {
                    ThreadProgression = 100;
                }).DisposeWith(disposables);
    }

    

    /// <summary>
    /// Builds every combination of 1 to 15 inches for width and height, 15 × 15 = 225 entries.
    /// Millimetres are inches × 25.4 rounded to two decimals, for example 3 inches gives 76.2 mm.
    /// </summary>
    private List<WidthAndHeightWithMiara> ReturnMiary()
    {
        
        var currentWidthAndHeight = new List<WidthAndHeightWithMiara>();
        var ratio = 25.4;
        for (var i = 1; i < 16; i++)
        {
            for (var j = 1; j < 16; j++)
            {
                var one = new WidthAndHeightWithMiara();
                one.Width = new MiaraInchesMilimiters { Inches = i, Milimeters = Math.Round(i * ratio,2,MidpointRounding.ToEven) };
                one.Height = new MiaraInchesMilimiters { Inches = j, Milimeters = Math.Round(j * ratio,2,MidpointRounding.ToEven) };
                currentWidthAndHeight.Add(one);
            }
        }

        return currentWidthAndHeight;
    }
    
	public IDensityProvider DesityProvider { get; set; }
    
	/// <summary>
	/// Returns null for any data the Bitmap constructor cannot decode, and the caller filters those
	/// nulls out.
	/// </summary>
	public Bitmap LoadFromBytes(byte[] data)
    {
	    try
	    {
		    return new Bitmap(new MemoryStream(data));
	    }
	    catch (Exception e)
	    {
		    return null;
	    }
    }

    /// <summary>
    /// Placeholders are replaced before parsing, so the parser and the provider both see the
    /// substituted code. A failed parse or any exception yields null, which the pipeline drops;
    /// exceptions are also reported through MessageGroupClient.
    /// </summary>
    private async Task<byte[]> LabelClient(string code, DensityToDpi density, WidthAndHeightWithMiara widthAndHeight, IZplProvider provider)
    {
	    try
	    {

            var previewCode = Replacer(code);

            if (!await Parser?.Parse(previewCode))
            {
                return null;
            }

            return await provider?.GetBitmapAsync(previewCode, density, widthAndHeight);
	    }
	    catch (Exception e)
	    {
	        await MessageGroupClient.SendErrorAsync("Error while loading image", e.Message);
	        return null;
	    }
	}

    /// <summary>
    /// Fills placeholders with sample values: fixed texts, a random count from 1 to 999 because
    /// Next's upper bound is exclusive, and the current year.
    /// </summary>
    private static string Replacer(string code)
    {
        var rand = new Random();
        return code
            .Replace("@Znak@", "znak sprawy")
            .Replace("@ZPLFont@", "^CFD20,12")
            .Replace("@LiczbaDokumentow@", rand.Next(1,1000).ToString())
            .Replace("@Rocznik@", DateTime.Now.Year.ToString());
    }
}
