/*
 * Code-behind that fills the Tabs control from the view model's Tabs collection once the view is
 * activated.
 */
using System.Reactive.Disposables;
using Avalonia.Markup.Xaml;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;
using OBDEREX.Desk.ViewModels.Controls;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views;

public partial class EdytorSzablonowMainView : ReactiveRoutableUserControlBase<EdytorSzablonuMainViewModel>
{
    public EdytorSzablonowMainView()
    {
        InitializeComponent();
        // Bindings wait for activation because ViewModel may not be set yet while the constructor
        // runs.
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        // One-way: changes to vm.Tabs update ItemsSource, and the control never writes back.
        this.OneWayBind(ViewModel, vm => vm.Tabs, v => v.Tabs.ItemsSource);
    }
}
