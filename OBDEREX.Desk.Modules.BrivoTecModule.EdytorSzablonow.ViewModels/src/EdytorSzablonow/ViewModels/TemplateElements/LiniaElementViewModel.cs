/*
 * Line element of a print template as the editor holds it. Beyond the base element's start
 * position, it keeps an end point, a thickness, a horizontal flag and its own Id.
 * HandleBeforeActivatedCommon fills in a new element's defaults, and HandleActivationCommon adds
 * position subscriptions on top of the base activation.
 */
using System.Reactive.Disposables;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;

public class LiniaElementViewModel
    : ElementSzablonuViewModel<LiniaElementViewModel>, ILineTemplateObject, IIdentityViewModel
{
    private int endingPositionX;
    private int endingPositionY;
    private int lineThickness;
    private string id;
    private bool isHorizontal;

    public int EndingPositionX
    {
        get => endingPositionX;
        set => this.RaiseAndSetIfChanged(ref endingPositionX, value);
    }

    public int EndingPositionY
    {
        get => endingPositionY;
        set => this.RaiseAndSetIfChanged(ref endingPositionY, value);
    }

    /// <summary>
    /// A plain int with no range check here; a new line starts at 1.
    /// </summary>
    public int LineThickness
    {
        get => lineThickness;
        set => this.RaiseAndSetIfChanged(ref lineThickness, value);
    }

    /// <summary>
    /// This Id hides the base element's Id, and the setter writes both, so code reading the element
    /// through the base type sees the same value. They stay equal only while every assignment goes
    /// through this property.
    /// </summary>
    public string Id
    {
        get => id;
        set
        {
            this.RaiseAndSetIfChanged(ref id, value);
            base.Id = value;
        }
    }

    /// <summary>
    /// The value is only stored and announced; nothing in this class reads it.
    /// </summary>
    public bool IsHorizontal
    {
        get => isHorizontal;
        set => this.RaiseAndSetIfChanged(ref isHorizontal, value);
    }

    /// <summary>
    /// Runs once, when the element is made: a new GUID Id, a zero-length line at the origin,
    /// thickness 1 and not horizontal. A loaded element's values are set after this.
    /// </summary>
    protected override void HandleBeforeActivatedCommon()
    {
        base.HandleBeforeActivatedCommon();
        // This goes through the hiding Id setter above, so the GUID lands in both fields.
        Id = Guid.NewGuid().ToString(); ;
        FragmentName = "Linia";
        FragmentType = "Linia";
        Description = "Linia";
        StartPositionX = 0;
        StartPositionY = 0;
        EndingPositionX = 0;
        EndingPositionY = 0;
        LineThickness = 1;
        IsHorizontal = false;
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);
        this.WhenAnyValue(x => x.StartPositionX)
            .Subscribe(x =>
            {
                if(x > EndingPositionX)
                {
                    x = EndingPositionX - 1;
                }
            });

        this.WhenAnyValue(x => x.StartPositionX, x => x.StartPositionY, x => x.EndingPositionX,
            x => x.EndingPositionY)
            .Subscribe(x =>
            {
                if(x.Item1 >= x.Item3)
                {
                    x.Item3 = x.Item1 + 1;
                }

                if(x.Item2 >= x.Item4)
                {
                    x.Item4 = x.Item2 + 1;
                }
            });

    }
}
