/*
 * Base class for the editor's template elements. It holds an element's position, fragment name,
 * type, description and Id, and each setter raises a ReactiveUI change notification through
 * RaiseAndSetIfChanged. Comparison looks only at the Id, and copying is handed to
 * TemplateElementViewModelHelper.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Helpers;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;

public abstract class ElementSzablonuViewModel<TTemplateObjectViewModel> : ActivatableViewModelBase<TTemplateObjectViewModel>,
    IPrintTemplateObject, OBDEREX.Desk.Abstraction.Interfaces.IListElement
    where TTemplateObjectViewModel : class, IPrintTemplateObject
{
    /// <summary>
    /// These fields are protected so derived elements can write them directly, but a direct write
    /// skips RaiseAndSetIfChanged, so bound views are not told of the change.
    /// </summary>
    protected int startPositionX;
    protected int startPositionY;
    protected string fragmentName = null!;
    protected string fragmentType;
    protected string description = null!;
    protected string id = null!;

    public int StartPositionX
    {
        get => startPositionX;
        set => this.RaiseAndSetIfChanged(ref startPositionX, value);
    }

    public int StartPositionY
    {
        get => startPositionY;
        set => this.RaiseAndSetIfChanged(ref startPositionY, value);
    }

    public string FragmentName
    {
        get => fragmentName;
        set => this.RaiseAndSetIfChanged(ref fragmentName, value);
    }

    public string FragmentType
    {
        get => fragmentType;
        set => this.RaiseAndSetIfChanged(ref fragmentType, value);
    }

    public string Description
    {
        get => description;
        set => this.RaiseAndSetIfChanged(ref description, value);
    }

    public string Id
    {
        get => id;
        set => this.RaiseAndSetIfChanged(ref id, value);
    }

    #region ICloneable implement

    /// <summary>
    /// Returns 1 when both elements have the same Id, 0 when the Ids differ, and -1 for null or any
    /// other type. For example, Ids "a" and "a" give 1, and "a" and "b" give 0, so the result is a
    /// match test rather than an ordering.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is ElementSzablonuViewModel<TTemplateObjectViewModel> templateElement)
        {
            return Id == templateElement.Id ? 1 : 0;
        }

        return -1;
    }

    public object Clone()
    {
        // The helper receives this element and builds the copy that is returned as an object.
        return TemplateElementViewModelHelper.CopyTemplateElement(this);
    }

    #endregion
}
