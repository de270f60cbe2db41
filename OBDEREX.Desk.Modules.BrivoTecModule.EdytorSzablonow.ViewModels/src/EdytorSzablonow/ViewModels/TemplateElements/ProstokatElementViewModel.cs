/*
 * Rectangle element of a print template, defined by the base start corner, an end corner and a
 * border thickness. After HandleBeforeActivatedCommon sets the defaults, activation keeps the end
 * corner strictly beyond the start on both axes.
 */
using System.Reactive.Disposables;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;

public class ProstokatElementViewModel
    : ElementSzablonuViewModel<ProstokatElementViewModel>, IRectangleTemplateObject
{
    private int endingPositionX;
    private int endingPositionY;
    private int lineThickness;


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

    public int LineThickness
    {
        get => lineThickness;
        set => this.RaiseAndSetIfChanged(ref lineThickness, value);
    }

    /// <summary>
    /// Runs once, when the element is made: a zero-size rectangle at the origin with thickness 1 and
    /// a new GUID Id. A loaded element's values are set after this.
    /// </summary>
    protected override void HandleBeforeActivatedCommon()
    {
        base.HandleBeforeActivatedCommon();
        Id = Guid.NewGuid().ToString(); ;
        FragmentName = "Prostokąt";
        FragmentType = "Prostokąt";
        Description = "Prostokąt";
        StartPositionX = 0;
        StartPositionY = 0;
        EndingPositionX = 0;
        EndingPositionY = 0;
        LineThickness = 1;
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);
        // Whenever any coordinate changes, an end that is not greater than its start is moved to
        // start + 1. A new rectangle at 0,0,0,0 thus becomes 0,0 to 1,1 on activation. Moving
        // StartPositionX to 50 while EndingPositionX is 40 sets EndingPositionX to 51. Each write
        // re-enters this handler, which stops once both ends lie past their starts.
        this.WhenAnyValue(x => x.StartPositionX, x => x.StartPositionY, x => x.EndingPositionX, x => x.EndingPositionY)
               .Subscribe(x =>
               {
                   if (x.Item1 >= x.Item3)
                   {
                       EndingPositionX = x.Item1 + 1;
                   }

                   if (x.Item2 >= x.Item4)
                   {
                       EndingPositionY = x.Item2 + 1;
                   }
               });

    }
}
