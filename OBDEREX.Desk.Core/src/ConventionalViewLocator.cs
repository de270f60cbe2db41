/*
 * Maps a view model to its view by type name, then asks the Autofac container for an instance; if
 * that fails, it falls back to a registered IViewFor of the view model's type.
 */
using System;
using Autofac;
using ReactiveUI;

namespace OBDEREX.Desk.Core;

/// <summary>
/// Finds a view model's view by name: "...ViewModels.XViewModel" -> "...Views.XView" (or "XView"
/// in the same namespace), resolved from the container.
/// </summary>
public class ConventionalViewLocator : IViewLocator
{
    public IContainer Container { get; set; }

    public IViewFor ResolveView<T>(T viewModel, string contract = null)
    {
        if (viewModel == null)
        {
            return null;
        }

        var vmType = viewModel.GetType();
        var name = vmType.FullName!;
        // MainViewModel in App.ViewModels gives App.ViewModels.MainView, which is tried first as
        // App.Views.MainView; a name without the ViewModel suffix gets View appended.
        var viewName = name.EndsWith("ViewModel") ? name[..^"Model".Length] : name + "View";
        foreach (var candidate in new[] { viewName.Replace(".ViewModels.", ".Views."), viewName })
        {
            var viewType = vmType.Assembly.GetType(candidate) ?? FindInLoadedAssemblies(candidate);
            // A type that exists but is not registered, or a missing Container, moves on to the
            // next candidate; null comes back when nothing resolves.
            if (viewType != null && Container?.ResolveOptional(viewType) is IViewFor view)
            {
                return view;
            }
        }

        var generic = typeof(IViewFor<>).MakeGenericType(vmType);
        return Container?.ResolveOptional(generic) as IViewFor;
    }

    private static Type FindInLoadedAssemblies(string fullName)
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            var type = assembly.GetType(fullName);
            if (type != null)
            {
                return type;
            }
        }

        return null;
    }
}
