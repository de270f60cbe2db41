/*
 * In the designer only, registers the views of this assembly with Splat and creates a default
 * TModel, so a previewed control has a view model. At runtime the constructor does nothing.
 */
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Common.Providers;
using ReactiveUI;
using Splat;

namespace QUADARIO.Module.Common.Base;

public abstract class ReactiveRoutableUserControlBase<TModel> : ReactiveUserControlBase<TModel> where TModel : ReactiveObject, IRoutableViewModel, new()
{
    public ReactiveRoutableUserControlBase()
    {
        if (Design.IsDesignMode)
        {
            // GetExecutingAssembly is the assembly containing this base class, not the assembly of
            // the derived view.
            Locator.CurrentMutable.RegisterViewsForViewModels(System.Reflection.Assembly.GetExecutingAssembly());
                
            Logger.Verbose("Ctor Design creating view {FullName} ViewModelIsNull:{ViewModelIsNull}",typeof(TModel).FullName, ViewModel == null!);
            if (ViewModel == null!)
            {
                ViewModel ??= new TModel();
            }
            Logger.Verbose("Ctor view {FullName} ViewModelIsNull:{ViewModelIsNull}",typeof(TModel).FullName, ViewModel == null!);
        }            
    }
}
