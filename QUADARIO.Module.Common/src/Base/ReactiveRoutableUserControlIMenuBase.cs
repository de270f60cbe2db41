/*
 * Adds no behavior to ReactiveRoutableUserControlBase. It only provides a separate base type with
 * the same routable view-model constraints.
 */
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Common.Providers;
using ReactiveUI;

namespace QUADARIO.Module.Common.Base;

public abstract class ReactiveRoutableUserControlIMenuBase<TModel> : ReactiveRoutableUserControlBase<TModel> 
    where TModel : ReactiveObject, IRoutableViewModel, new()
{
    protected ReactiveRoutableUserControlIMenuBase()
    {
    }
}
