/*
 * A reactive view model for one desk menu entry, where every property raises change notifications
 * through ReactiveUI. Setting Name also derives all three icon paths from it, and the constructor
 * creates the activator used for view activation.
 */
using ReactiveUI;

namespace QUADARIO.Module.Common.Models;

public class DeskMenuItem : ReactiveObject, IActivatableViewModel
{
    /// <summary>
    /// Name and the icon paths stay null until Name is first set.
    /// </summary>
    private string _name = null!;
    private DeskMenuItemType _id;
    private bool _locked;
    private string _viewTitle = null!;
    private string _ico = null!;
    private string _icoStandard = null!;
    private string _icoActive = null!;
    private bool _isSearchable;

    #region PrivateProperties
    public DeskMenuItemType Id
    {
        get => _id;
        set => this.RaiseAndSetIfChanged(ref _id, value);
    }
    public bool Locked
    {
        get => _locked;
        set => this.RaiseAndSetIfChanged(ref _locked, value);
    }
    public string Name
    {
        get => _name;
        set
        {
            this.RaiseAndSetIfChanged(ref _name, value);
            // Example: Name "Home" gives Ico and IcoStandard ".../Assets/Home.svg" and IcoActive
            // ".../Assets/Home_active.svg". These are written on every set, even when Name did not
            // change, and they overwrite any icon paths set directly.
            IcoStandard = "avares://OBDEREX.Desk.Assets/Assets/" + value + ".svg";
            IcoActive = "avares://OBDEREX.Desk.Assets/Assets/" + value + "_active.svg";
            Ico = "avares://OBDEREX.Desk.Assets/Assets/" + value + ".svg";

        }
    }
    public string ViewTitle
    {
        get => _viewTitle;
        set => this.RaiseAndSetIfChanged(ref _viewTitle, value);
    }
    public string Ico
    {
        get => _ico;
        set => this.RaiseAndSetIfChanged(ref _ico, value);
    }
    public string IcoStandard
    {
        get => _icoStandard;
        set => this.RaiseAndSetIfChanged(ref _icoStandard, value);
    }
    public string IcoActive
    {
        get => _icoActive;
        set => this.RaiseAndSetIfChanged(ref _icoActive, value);
    }
    public bool IsSearchable
    {
        get => _isSearchable;
        set => this.RaiseAndSetIfChanged(ref _isSearchable, value);
    }
    #endregion
    public bool IsVisible
    {
        get => _isVisible;
        set => this.RaiseAndSetIfChanged(ref _isVisible, value);
    }
    public ViewModelActivator Activator { get; }
    /// <summary>
    /// This starts as true, while the other flags start as false.
    /// </summary>
    private bool _isVisible = true;
    public DeskMenuItem()
    {
        Activator = new ViewModelActivator();
    }

}
