using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Core.Containers;
using OBDEREX.Desk.ViewModels;
using OBDEREX.Desk.Views.Windows;
using QUADARIO.Module.Common.Base;
using Splat;

namespace OBDEREX.Desk.Core;

/// <summary>
/// The application: tray icon and show / hide / exit through <see cref="ApplicationViewModel"/>;
/// shows the main window and hands the start's arguments to the argument consumers.
/// </summary>
public partial class App : AppBase<App>
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        base.OnFrameworkInitializationCompleted();
        Init().ContinueWith(t => Logger.Error(t.Exception, "Init"), TaskContinuationOptions.OnlyOnFaulted);
    }

    public override async Task OnFrameworkInitializationStart()
    {
        AutofacAvaloniaContainerModule.ConfigureAutofac();
        var applicationViewModel = Locator.Current.GetService<ApplicationViewModel>();
        DataContext = applicationViewModel;
        await applicationViewModel!.ShowUi.Execute();
        var popup = Locator.Current.GetService<PowiadomieniaWindow>();
        if (popup != null)
        {
            popup.ViewModel = Locator.Current.GetService<PowiadomieniaWindowViewModel>();
            // It listens from the start but shows only with the first message.
            popup.ViewModel!.Activator.Activate();
        }

        var arguments = Locator.Current.GetService<IArgumentsService>();
        await (arguments?.Args(ArgumentsContainer.StartupArguments) ?? Task.CompletedTask);
    }
}
