using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Consts;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;

/// <summary>
/// Editable QR code element of a print template. The chosen entry in DostepneModele is what drives
/// the Model string.
/// </summary>
public class KodQrElementViewModel
    : ElementSzablonuViewModel<KodQrElementViewModel>, IQRCodeTemplateObject
{
    private ValueObject _wybranyModel;

    private string model;
    private double scale;
    private string content;
    private string fragmentType;
    private string description;

    public ObservableCollectionExtended<ValueObject> DostepneModele { get; set; }


    public ValueObject WybranyModel
    {
        get => _wybranyModel;
        set => this.RaiseAndSetIfChanged(ref _wybranyModel, value);
    }

    public string Model
    {
        get => model;
        set => this.RaiseAndSetIfChanged(ref model, value);
    }

    public double Scale
    {
        get => scale;
        set => this.RaiseAndSetIfChanged(ref scale, value);
    }

    public string Content
    {
        get => content;
        set => this.RaiseAndSetIfChanged(ref content, value);
    }

    public string FragmentType
    {
        get => fragmentType;
        set
        {
            this.RaiseAndSetIfChanged(ref fragmentType, value);
            base.FragmentType = value;
        }
    }

    public string Description
    {
        get => description;
        set
        {
            this.RaiseAndSetIfChanged(ref description, value);
            base.Description = value;
        }
    }



    /// <summary>
    /// This runs once, when the element is made, and sets the identity, names and position to their
    /// defaults; a loaded element's values are set after this. Id gets a fresh GUID.
    /// </summary>
    protected override void HandleBeforeActivatedCommon()
    {
        base.HandleBeforeActivatedCommon();
        Id = Guid.NewGuid().ToString(); ;
        FragmentName = "Kod QR";
        FragmentType = "Kod QR";
        Description = "Kod QR";
        StartPositionX = 0;
        StartPositionY = 0;

        // A new option list is built from QRModel.Models for each element, and its items are new
        // instances every time.
        DostepneModele = ValueObject.KonwertujKolekcje(QRModel.Models);
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);

        // When the list is non-empty and nothing is selected yet, the loaded or else the first model
        // is picked. A selection made earlier is kept, and an empty list leaves WybranyModel null.
        this.WhenAnyValue(x => x.DostepneModele)
            .Where(x => x != null && x.Any())
            .Log(this, "DostepneModele")
            .Subscribe(x =>
            {
                Logger.Debug("aktywacja danych");
                if (WybranyModel == null)
                {
                    Logger.Debug("Zaznaczam");
                    WybranyModel = x.FirstOrDefault(m => m.Value == Model) ?? x.FirstOrDefault();
                    Logger.Debug(WybranyModel?.Value ?? "Nie ma");
                    Logger.Debug("Zaznaczone {WybranyModel}", WybranyModel);
                }
            });

        // Null selections are filtered out, so clearing WybranyModel leaves the last Model string
        // in place.
        this.WhenAnyValue(x => x.WybranyModel)
           .Where(x => x != null)
           .Log(this, "WybranyModel")
           .Subscribe(x =>
           {
               Logger.Debug("Zmiana modelu");
               Model = x.Value;
           });


    }



}
